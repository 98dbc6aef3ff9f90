/*
 * Holds the settings of a multi-channel CCT feature: minimum, maximum and current CCT values, warm
 * and cold efficacy, a count of active curves, and a container of curve entries, each with a CCT
 * value and warm and cold percentages. Every typed property reads its entry from the Parameters
 * dictionary, so that dictionary must be built before any value is set. The public constructor
 * then applies defaults. The private copy constructor skips the defaults and takes its values from
 * base.Copy instead. Validation and clamping are handed to CctModelRules through the base-class
 * delegates.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;

namespace FeatureCctMultiChannel
{
    public class CctMultiChannelViewModelData : FeatureViewModel
    {
        /// <summary>
        /// These channel bounds become the range of NumberOfActiveCurves, and the maximum also sets
        /// how many curve entries SetDefaultValues creates.
        /// </summary>
        private const int MIN_NUMBER_CHANNELS_SUPPORTED = 1;

        private const int MAX_NUMBER_CHANNELS_SUPPORTED = 10;

        // Number of curves active by default
        private const int DEFAULT_NUMBER_ACTIVE_CHANNELS = 1;

		// Default parameter values
		private const int VALUE_CCT_CURVE = 2700;
		/// <summary>
		/// Curve CCT values are stored as int but limited to the UInt16 range, 0 to 65535.
		/// </summary>
		private const int MAX_VALUE_CCT_CURVE = UInt16.MaxValue;
		private const int MIN_VALUE_CCT_CURVE = 0;
		/// <summary>
		/// Each new curve starts fully warm, at 100 percent warm and 0 percent cold.
		/// </summary>
		private const byte DEFAULT_WARM_PERCENTAGE_VALUE = 100;
		private const byte MIN_WARM_PERCENTAGE_VALUE = 0;
		private const byte MAX_WARM_PERCENTAGE_VALUE = 100;
		private const byte DEFAULT_COLD_PERCENTAGE_VALUE = 0;
		private const byte MIN_COLD_PERCENTAGE_VALUE = 0;
		private const byte MAX_COLD_PERCENTAGE_VALUE = 100;

		// Default ranges
		private const int MINCCTVALUE_MIN = 0;
		private const int MINCCTVALUE_MAX = UInt16.MaxValue;
		/// <summary>
		/// MinCctValue starts at 0 and MaxCctValue starts at 65535, so the default window spans the
		/// whole range.
		/// </summary>
		private const int MINCCTVALUE_VALUE = 0;

		private const int MAXCCTVALUE_MIN = 0;
		private const int MAXCCTVALUE_MAX = UInt16.MaxValue;
		private const int MAXCCTVALUE_VALUE = UInt16.MaxValue;

		private const int CCTVALUE_MIN = 0;
		private const int CCTVALUE_MAX = UInt16.MaxValue;
		private const int CCTVALUE_VALUE = 0;

		/// <summary>
		/// Both efficacy parameters allow the full byte range, 0 to 255.
		/// </summary>
		private const byte WARMEFFICACY_MIN = byte.MinValue;
		private const byte WARMEFFICACY_MAX = byte.MaxValue;
		private const byte WARMEFFICACY_VALUE = 117;

		private const byte COLDEFFICACY_MIN = byte.MinValue;
		private const byte COLDEFFICACY_MAX = byte.MaxValue;
		private const byte COLDEFFICACY_VALUE = 100;

		// Initializes a new object of type CctMultiChannelViewModelData with default values
		public CctMultiChannelViewModelData(string featureId, string readableName,
            int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
			// InitializeParameterDictionary must run first: SetDefaultValues reads through the
			// property getters, and they index Parameters, which would otherwise lack the keys.
			InitializeParameterDictionary();
			SetDefaultValues();

			// Validation and correction are handed to CctModelRules, whose rules are applied
			// through these delegates.
			ValidateModelDelegate = new ViewModelValidator.ValidateModel(CctModelRules.ValidateModel);
			CorrectModelDelegate = new ViewModelValidator.CorrectModel(CctModelRules.ClampCctValues);
		}

		// Initializes a new object of type CctMultiChannelViewModelData by copying one that already exists
		private CctMultiChannelViewModelData(CctMultiChannelViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
			// The dictionary is rebuilt with fresh Parameter objects before base.Copy fills in the
			// source model's values. SetDefaultValues is not called, so every range and curve the
			// clone has comes from base.Copy.
			InitializeParameterDictionary();
			ValidateModelDelegate = new ViewModelValidator.ValidateModel(CctModelRules.ValidateModel);
			CorrectModelDelegate = new ViewModelValidator.CorrectModel(CctModelRules.ClampCctValues);
			// This calls base.Copy directly rather than the Copy override, so cloning does not
			// raise InvokeViewModelChanged.
			base.Copy(model);
		}

        public Parameter<int> MinCctValue
        {
            // Each getter casts the dictionary entry to its typed form, so a key registered with a
            // different parameter type fails here with an InvalidCastException.
            get { return (Parameter<int>)Parameters[CctMultiChannelParameters.MinCctValue]; }
        }

        public Parameter<int> MaxCctValue
        {
            get { return (Parameter<int>)Parameters[CctMultiChannelParameters.MaxCctValue]; }
        }

        public Parameter<int> CctValue
        {
            get { return (Parameter<int>)Parameters[CctMultiChannelParameters.CctValue]; }
        }

        public Parameter<byte> WarmEfficacy
        {
            get { return (Parameter<byte>)Parameters[CctMultiChannelParameters.WarmEfficacy]; }
        }

        public Parameter<byte> ColdEfficacy
        {
            get { return (Parameter<byte>)Parameters[CctMultiChannelParameters.ColdEfficacy]; }
        }

        public Parameter<int> NumberOfActiveCurves
        {
            get { return (Parameter<int>)Parameters[CctMultiChannelParameters.NumberOfActiveCurves]; }
        }

        public ContainerParameter<CctCurves> CctCurves
        {
            get { return (ContainerParameter<CctCurves>)Parameters[CctMultiChannelParameters.CctCurves]; }
        }

		// Sets each parameter to its default value and fills the curve list.
		private void SetDefaultValues()
		{
			// The feature is marked as having an enable setting.
			HasEnabled = true;

			MinCctValue.Min = MINCCTVALUE_MIN;
			MinCctValue.Max = MINCCTVALUE_MAX;
			MinCctValue.Value = MINCCTVALUE_VALUE;
			CctValue.Min = CCTVALUE_MIN;
			CctValue.Max = CCTVALUE_MAX;
			CctValue.Value = CCTVALUE_VALUE;

			WarmEfficacy.Min = WARMEFFICACY_MIN;
			WarmEfficacy.Max = WARMEFFICACY_MAX;
			WarmEfficacy.Value = WARMEFFICACY_VALUE;
			ColdEfficacy.Min = COLDEFFICACY_MIN;
			ColdEfficacy.Max = COLDEFFICACY_MAX;
			ColdEfficacy.Value = COLDEFFICACY_VALUE;

			MaxCctValue.Min = MAXCCTVALUE_MIN;
			MaxCctValue.Max = MAXCCTVALUE_MAX;
			MaxCctValue.Value = MAXCCTVALUE_VALUE;

			// The active-curve count may range from 1 to 10 and defaults to 1.
			NumberOfActiveCurves.Min = MIN_NUMBER_CHANNELS_SUPPORTED;
			NumberOfActiveCurves.Max = MAX_NUMBER_CHANNELS_SUPPORTED;
			NumberOfActiveCurves.Value = DEFAULT_NUMBER_ACTIVE_CHANNELS;

			// All 10 curve entries are created no matter how many are active. NumberOfActiveCurves
			// only limits how many are compared in EqualsViewModelFromDevice.
			for (int i = 0; i < MAX_NUMBER_CHANNELS_SUPPORTED; i++)
			{
				CctCurves.Parameters.Add(new CctCurves
				{
					CctCurveValueParameter = { Min = MIN_VALUE_CCT_CURVE, Max = MAX_VALUE_CCT_CURVE, Value = VALUE_CCT_CURVE },
					WarmPercentageParameter = { Min = MIN_WARM_PERCENTAGE_VALUE, Max = MAX_WARM_PERCENTAGE_VALUE, Value = DEFAULT_WARM_PERCENTAGE_VALUE },
					ColdPercentageParameter = { Min = MIN_COLD_PERCENTAGE_VALUE, Max = MAX_COLD_PERCENTAGE_VALUE, Value = DEFAULT_COLD_PERCENTAGE_VALUE }
				});
			}
		}

        public override List<SerializedFeatureItemData> Serialize()
        {
            var viewModelList = new List<SerializedFeatureItemData>();

            // Everything is packed into one item named after ReadableName, with empty strings and
            // null for the other fields. It holds one serialized value per dictionary entry.
            var serializedFeatureItem = new SerializedFeatureItemData(ReadableName, "", "", null);

            foreach (var p in Parameters)
            {
                serializedFeatureItem.ItemValues.Add(p.Value.Serialize());
            }
            viewModelList.Add(serializedFeatureItem);
            return viewModelList;
        }

		// Clone a new object of type CctMultiChannelViewModelData by copying one that already exists
        public override object Clone()
        {
            return new CctMultiChannelViewModelData(this);
        }

		// Compares two objects of type FeatureViewModel
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as CctMultiChannelViewModelData;

            // Any model that is not a CctMultiChannelViewModelData, including null, gives false at
            // once.
            var returnValue = model != null;
            if (!returnValue)
            {
                return returnValue;
            }

            // The version check and the parameter-count check always apply. The enable flag and
            // the configuration are compared only when the caller asks for them.
            returnValue &= FeatureVersion == model.FeatureVersion;
            returnValue &= Parameters.Count == other.Parameters.Count;

            if (compareEnable)
            {
                returnValue &= HasEnabled == model.HasEnabled;
            }
            if (compareConfiguration)
            {
                returnValue &= FeatureEnabled == model.FeatureEnabled;
                // Curves are left out of the general parameter comparison and checked one by one
                // below. Only the first NumberOfActiveCurves.Value entries of this model are
                // compared. For example, with 3 active curves, indices 0 to 2 are checked and
                // differences in curves 3 to 9 are ignored.
                returnValue &= ParametersAreEqualExcept(new List<string>() { CctMultiChannelParameters.CctCurves }, model);
                for (int i = 0; i < NumberOfActiveCurves.Value; i++)
                {
                    returnValue &= CctCurves.Parameters[i].Equals(model.CctCurves.Parameters[i]);
                }
            }

            return returnValue;
        }

		// Copy the parameters of one model to another of type CctMultiChannelViewModelData
        public override void Copy(FeatureViewModel model)
        {
            // The hard cast throws an InvalidCastException if the model is some other
            // FeatureViewModel type.
            var featureModel = (CctMultiChannelViewModelData)model;

            base.Copy(featureModel);

            // Listeners are notified only after base.Copy has transferred all values.
            InvokeViewModelChanged(true);
        }

        /// <summary>
        /// Initializes a new parameter dictionary for the current view model. In order to properly validate the data, all the parameters need to added to the dictionary.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Each call replaces the whole dictionary with fresh parameters and discards earlier
            // values. That is why the constructors call SetDefaultValues or base.Copy afterwards.
            // Only the three CCT parameters get the Kelvin unit.
            Parameters = new Dictionary<string, Parameter>
            {
                {
                    CctMultiChannelParameters.MinCctValue, new Parameter<int>(CctMultiChannelParameters.MinCctValue,
                        Strings.MinCctValueText) {Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Kelvin }
                },
                {
                    CctMultiChannelParameters.MaxCctValue, new Parameter<int>(CctMultiChannelParameters.MaxCctValue,
                        Strings.MaxCctValueText) {Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Kelvin }
                },
                {
                    CctMultiChannelParameters.CctValue, new Parameter<int>(CctMultiChannelParameters.CctValue,
                        Strings.CctValueText) {Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Kelvin }
                },
                {
                    CctMultiChannelParameters.WarmEfficacy, new Parameter<byte>(CctMultiChannelParameters.WarmEfficacy,
                        Strings.WarmEfficacyText) {}
                },
                {
                    CctMultiChannelParameters.ColdEfficacy, new Parameter<byte>(CctMultiChannelParameters.ColdEfficacy,
                        Strings.ColdEfficacyText) {}
                },
                {
                    CctMultiChannelParameters.NumberOfActiveCurves, new Parameter<int>(CctMultiChannelParameters.NumberOfActiveCurves,
                        Strings.NumberOfActiveCurvesText) {}
                },
                {
                    CctMultiChannelParameters.CctCurves, new ContainerParameter<CctCurves>(CctMultiChannelParameters.CctCurves,
                        Strings.CctCurvesText) {}
                }
            };
        }
    }
}
