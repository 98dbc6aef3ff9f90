using FeatureCctMultiChannel;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

/// <summary>
/// Class containing validations which needs to be applied on <see cref="CctMultiChannelViewModelData"/> type of model so that it remains
/// in valid state at all time.
/// </summary>
internal static class CctModelRules
{
	/// <summary>
	/// Validate <see cref="CctMultiChannelViewModelData"/> min/max CCT values, the CCT value and the active CCT curves.
	/// </summary>
	/// <param name="viewModel">Concrete <see cref="CctMultiChannelViewModelData"/> instance</param>
	/// <exception cref="ArgumentException">Exception will be thrown when concrete type does mot match</exception>
	internal static void ValidateModel(FeatureViewModel viewModel)
	{
		if (viewModel == null)
		{
			throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
		}

		CctMultiChannelViewModelData concreteViewModel = viewModel as CctMultiChannelViewModelData;

		if (concreteViewModel == null)
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(CctMultiChannelViewModel).Name));
		}

		if (concreteViewModel.IsValid)
		{
			// Bounds are read once here, but the CCT check below reads the properties again, so an
			// inverted range also flags the CCT value unless it equals both bounds.
			int min = concreteViewModel.MinCctValue.Value;
			int max = concreteViewModel.MaxCctValue.Value;

			// Equal bounds are allowed; only a strictly larger minimum marks both fields.
			if (min > max)
			{
				concreteViewModel.MinCctValue.StatusMessage = Strings.ResourceTextM;
				concreteViewModel.MinCctValue.Status = ParameterStatus.Error;
				concreteViewModel.MaxCctValue.StatusMessage = Strings.ResourceTextL;
				concreteViewModel.MaxCctValue.Status = ParameterStatus.Error;
			}

			// A CCT value outside the range gets its message and its error status on CctValue.
			if (concreteViewModel.CctValue.Value < concreteViewModel.MinCctValue.Value || concreteViewModel.CctValue.Value > concreteViewModel.MaxCctValue.Value)
			{
				concreteViewModel.CctValue.StatusMessage = Strings.ResourceTextK;
				concreteViewModel.CctValue.Status = ParameterStatus.Error;
			}

			// Curve checks run on every pass through this block, even when the range above was
			// flagged.
			ValidateCctCurves(concreteViewModel);
			ValidateCctCurveOrder(concreteViewModel);
		}
	}

	/// <summary>
	/// Bring <see cref="CctMultiChannelViewModelData.MinCctValue"/> and the CCT value back into range and validate the model afterwards.
	/// </summary>
	/// <param name="viewModel">Concrete <see cref="CctMultiChannelViewModelData"/> instance</param>
	/// <exception cref="ArgumentException">Exception will be thrown when concrete type does mot match</exception>
	internal static void ClampCctValues(FeatureViewModel viewModel)
	{
		if (viewModel == null)
		{
			throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
		}

		CctMultiChannelViewModelData concreteViewModel = viewModel as CctMultiChannelViewModelData;

		if (concreteViewModel == null)
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(CctMultiChannelViewModel).Name));
		}

		// When the range is inverted only the minimum is moved, reset to its own lower limit
		// rather than to the maximum, and both errors are cleared.
		if (concreteViewModel.MinCctValue.Value > concreteViewModel.MaxCctValue.Value)
		{
			concreteViewModel.MinCctValue.Value = concreteViewModel.MinCctValue.Min;
			concreteViewModel.MinCctValue.Status = ParameterStatus.Valid;
			concreteViewModel.MaxCctValue.Status = ParameterStatus.Valid;
		}

		// Runs after the range fix so the value is clamped against the corrected minimum. Example:
		// min 3000, max 6500, CCT 2700 becomes 3000.
		if (concreteViewModel.CctValue.Value < concreteViewModel.MinCctValue.Value)
		{
			concreteViewModel.CctValue.Value = concreteViewModel.MinCctValue.Value;
			concreteViewModel.CctValue.Status = ParameterStatus.Valid;
		}

		// The upper clamp comes second, so the maximum wins if the range is still inverted.
		if (concreteViewModel.CctValue.Value > concreteViewModel.MaxCctValue.Value)
		{
			concreteViewModel.CctValue.Value = concreteViewModel.MaxCctValue.Value;
			concreteViewModel.CctValue.Status = ParameterStatus.Valid;
		}

		// Re-validation can mark errors again; clamping does not promise a clean model.
		ValidateModel(concreteViewModel);
	}

	/// <summary>
	/// Validate the warm/cold percentages and the CCT curve values of the active <see cref="CctCurves"/>.
	/// </summary>
	/// <param name="concreteViewModel">Concrete <see cref="CctMultiChannelViewModelData"/> instance</param>
	/// <remarks>We are not generating exception over here</remarks>
	private static void ValidateCctCurves(CctMultiChannelViewModelData concreteViewModel)
	{
		FeatureGenerics.ViewModel.ParameterList<CctCurves> curves = concreteViewModel.CctCurves.Parameters;

		// Only the first NumberOfActiveCurves entries are checked; inactive curves keep whatever
		// status they have.
		for (int index = 0; index < concreteViewModel.NumberOfActiveCurves.Value; index++)
		{
			CctCurves curve = curves[index];

			// Warm and cold shares may total at most 100; both fields get the same message so
			// either one can be edited.
			if (curve.ColdPercentageParameter.Value + curve.WarmPercentageParameter.Value > 100)
			{
				curve.WarmPercentageParameter.StatusMessage = Strings.ResourceTextR;
				curve.WarmPercentageParameter.Status = ParameterStatus.Error;
				curve.ColdPercentageParameter.StatusMessage = Strings.ResourceTextR;
				curve.ColdPercentageParameter.Status = ParameterStatus.Error;
			}

			// A value below the minimum is reported only as too low; the above-maximum check is
			// skipped for that curve.
			if (curve.CctCurveValueParameter.Value < concreteViewModel.MinCctValue.Value)
			{
				curve.CctCurveValueParameter.StatusMessage = Strings.ResourceTextJ;
				curve.CctCurveValueParameter.Status = ParameterStatus.Error;
			}
			else if (curve.CctCurveValueParameter.Value > concreteViewModel.MaxCctValue.Value)
			{
				curve.CctCurveValueParameter.StatusMessage = Strings.ResourceTextI;
				curve.CctCurveValueParameter.Status = ParameterStatus.Error;
			}
		}
	}

	/// <summary>
	/// Validate that the CCT curve values of the active curves are strictly increasing.
	/// </summary>
	/// <param name="concreteViewModel">Concrete <see cref="CctMultiChannelViewModelData"/> instance</param>
	private static void ValidateCctCurveOrder(CctMultiChannelViewModelData concreteViewModel)
	{
		// With zero active curves there is nothing to order.
		if (concreteViewModel.NumberOfActiveCurves.Value >= 1)
		{
			// The highest curve value seen so far, starting at 0 so the first curve must be
			// positive.
			int highestCurveValue = 0;

			// Generate maximum of CCT value of active curve for validation.
			FeatureGenerics.ViewModel.ParameterList<CctCurves> curves = concreteViewModel.CctCurves.Parameters;

			for (int index = 0; index < concreteViewModel.NumberOfActiveCurves.Value; index++)
			{
				// Equal neighbours fail as well, so the values must strictly increase. Example:
				// 3000, 3000, 4000 flags the second curve.
				if (curves[index].CctCurveValueParameter.Value <= highestCurveValue)
				{
					curves[index].CctCurveValueParameter.StatusMessage = Strings.ResourceTextE;
					curves[index].CctCurveValueParameter.Status = ParameterStatus.Error;
				}

				// Taking the maximum means one high value also flags every later curve below it.
				// Example: 3000, 6000, 4000, 5000 flags the last two.
				highestCurveValue = Math.Max(curves[index].CctCurveValueParameter.Value, highestCurveValue);
			}
		}
	}
}
