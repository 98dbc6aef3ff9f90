/*
 * Prepares a multi-channel view model after creation. For feature versions above 1 it raises the
 * active-curve limit to 30 and pads the curve list to 30 entries. Each new entry copies the ranges
 * and values of the first curve.
 */
using System;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureCctMultiChannel
{
    internal static class CctViewModelInitializer
    {
        private const int NUMBER_MAX_CURVES = 30;

        #region Methods
        /// <summary>
        /// Rejects a null model with ArgumentException and a model of another type with
        /// InvalidCastException naming its FeatureId, then delegates to the typed overload.
        /// </summary>
        internal static void InitializeViewModel(IDeviceProperties properties, FeatureViewModel model)
        {
            if (model == null)
            {
                throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
            }

            if (!(model is CctMultiChannelViewModelData castedModel))
            {
                throw new InvalidCastException(string.Format(
                    FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
            }

            InitializeViewModel(castedModel);

        }
        private static void InitializeViewModel(CctMultiChannelViewModelData model)
        {
            if (model.FeatureVersion <= 1)
            {
                return;
            }

            model.NumberOfActiveCurves.Max = NUMBER_MAX_CURVES;

            // First throws InvalidOperationException when the list is empty, so version 2 and
            // later need at least one curve already present.
            var firstElement = model.CctCurves.Parameters.First();

            // With 4 existing curves the loop starts at 5 and adds 26 curves, reaching 30; with 30
            // or more, nothing is added.
            var curveNumber = model.CctCurves.Parameters.Count + 1;
            while (curveNumber <= NUMBER_MAX_CURVES)
            {
                // Nested initializers without new set Min, Max and Value on the child objects the
                // CctCurves constructor already created.
                model.CctCurves.Parameters.Add(new CctCurves()
                {
                    CctCurveValueParameter =
                    {
                        Min = firstElement.CctCurveValueParameter.Min,
                        Max = firstElement.CctCurveValueParameter.Max,
                        Value = firstElement.CctCurveValueParameter.Value
                    },
                    WarmPercentageParameter =
                    {
                        Min = firstElement.WarmPercentageParameter.Min,
                        Max = firstElement.WarmPercentageParameter.Max,
                        Value = firstElement.WarmPercentageParameter.Value
                    },
                    ColdPercentageParameter =
                    {
                        Min = firstElement.ColdPercentageParameter.Min,
                        Max = firstElement.ColdPercentageParameter.Max,
                        Value = firstElement.ColdPercentageParameter.Value
                    }
                });

                curveNumber++;
            }
        }
        #endregion Methods

    }
}
