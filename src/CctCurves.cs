/*
 * Groups a colour-temperature value in kelvin with warm and cold percentages into one curve entry
 * that acts as a single parameter. The three children live both in typed fields and in
 * _parameters, keyed by their CctMultiChannelParameters names. Validity, clipping, validation,
 * serialization and equality all walk that dictionary. A change raised by any child is forwarded
 * as a status change of the whole curve, and both constructors fill the dictionary before
 * subscribing to those changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureCctMultiChannel
{
    public partial class CctCurves : Parameter
    {
        #region Parameters

        /// <summary>
        /// Holds the same three objects as the typed fields, keyed by name. Equals looks up each
        /// key in the other curve's dictionary, and adding an existing key a second time would
        /// throw.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        private readonly Parameter<int> _cctCurveValue =
            new Parameter<int>(CctMultiChannelParameters.CctCurveValue, Strings.CctCurveValueName) { Unit = FeatureGenericStrings.ViewModel_Kelvin };

        private readonly Parameter<byte> _warmPercentage = new Parameter<byte>(CctMultiChannelParameters.WarmPercentage,
            Strings.WarmPercentageName) { Unit = FeatureGenericStrings.ViewModel_Percentage };

        private readonly Parameter<byte> _coldPercentage = new Parameter<byte>(CctMultiChannelParameters.ColdPercentage,
            Strings.ColdPercentageName) { Unit = FeatureGenericStrings.ViewModel_Percentage };

        #endregion Parameters

        #region Constructor

        /// <summary>
        /// Creates a curve from the three field parameters.
        /// </summary>
        public CctCurves() : base(CctMultiChannelParameters.CctCurves, Strings.CctCurvesText)
        {
            _parameters.Add(CctMultiChannelParameters.CctCurveValue, _cctCurveValue);
            _parameters.Add(CctMultiChannelParameters.WarmPercentage, _warmPercentage);
            _parameters.Add(CctMultiChannelParameters.ColdPercentage, _coldPercentage);

            RegisterParametersEvents();
        }

        /// <summary>
        /// Copy constructor used by Clone; it keeps the name and readable name of other and builds
        /// its children from clones of other's children.
        /// </summary>
        public CctCurves(CctCurves other) : base(other.Name, other.ReadableName)
        {
            DeregisterParametersEvents();

            // These assignments replace the children created by the field initializers, and each
            // cast expects Clone to return the same typed parameter.
            _cctCurveValue = (Parameter<int>)other.CctCurveValueParameter.Clone();
            _warmPercentage = (Parameter<byte>)other.WarmPercentageParameter.Clone();
            _coldPercentage = (Parameter<byte>)other.ColdPercentageParameter.Clone();

            _parameters.Add(CctMultiChannelParameters.CctCurveValue, _cctCurveValue);
            _parameters.Add(CctMultiChannelParameters.WarmPercentage, _warmPercentage);
            _parameters.Add(CctMultiChannelParameters.ColdPercentage, _coldPercentage);

            // Subscribing comes last because RegisterParametersEvents only reaches children
            // already in the dictionary.
            RegisterParametersEvents();
        }

        #endregion Constructor

        #region Properties

        public Parameter<int> CctCurveValueParameter
        {
            get => _cctCurveValue;
        }

        public Parameter<byte> WarmPercentageParameter
        {
            get => _warmPercentage;
        }

        public Parameter<byte> ColdPercentageParameter
        {
            get => _coldPercentage;
        }

        public override bool IsValid
        {
            // True only when every child is valid; once one child is invalid, && skips the
            // remaining IsValid calls, so an invalid warm percentage yields false whatever the
            // cold one holds.
            get => _parameters.Values.Aggregate(true, (current, parameter) => current && parameter.IsValid); 
        }

        #endregion Properties

        #region Methods

        public override string ToString()
        {
            var output = string.Empty;

            // Writes one Name:Value line per child, formatted with the invariant culture so the
            // text does not change with regional settings.
            output += CctCurveValueParameter.Name + ":" + CctCurveValueParameter.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
            output += WarmPercentageParameter.Name + ":" + WarmPercentageParameter.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
            output += ColdPercentageParameter.Name + ":" + ColdPercentageParameter.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;

            return output;
        }

        public override object Clone()
        {
            return new CctCurves(this);
        }

        /// <summary>
        /// Clamps each child first, then rebuilds this curve's status and message from the children
        /// so they reflect the clipped values.
        /// </summary>
        public override void Clip()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            // The item carries only the readable name, with one serialized entry per child in the
            // dictionary's enumeration order.
            var serializedFeatureItemData = new SerializedFeatureItemData(ReadableName, "", "", null);

            foreach (var parameter in _parameters.Values)
            {
                serializedFeatureItemData.ItemValues.Add(parameter.Serialize());
            }

            return serializedFeatureItemData;
        }

        /// <summary>
        /// Same order as Clip: the children validate first, so the combined status is built from
        /// fresh results.
        /// </summary>
        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }


        /// <summary>
        /// Does nothing when other is null or not a curve; otherwise copies child by child, so this
        /// curve keeps its own child objects and the event subscriptions on them.
        /// </summary>
        public override void Copy(Parameter other)
        {
            var castedOther = other as CctCurves;

            if (castedOther == null)
            {
                return;
            }

            CctCurveValueParameter.Copy(castedOther.CctCurveValueParameter);
            WarmPercentageParameter.Copy(castedOther.WarmPercentageParameter);
            ColdPercentageParameter.Copy(castedOther.ColdPercentageParameter);
        }

        public override bool Equals(Parameter other)
        {
            var castedOther = other as CctCurves;

            if (castedOther == null)
            {
                return false;
            }

            var areEqual = true;
            foreach (var parameter in _parameters)
            {
                // Looks up the matching child by key and ANDs the child comparisons; for example,
                // equal CCT values with different warm percentages leave areEqual false.
                areEqual &= parameter.Value.Equals(castedOther._parameters[parameter.Key]);
            }

            return areEqual;
        }

        #endregion Methods

        #region Event handlers

        /// <summary>
        /// Whatever changed in a child, listeners of this curve are told only that its status
        /// property changed.
        /// </summary>
        private void Parameter_ParameterChanged(object sender, ParameterChangedEventArgs parameterChangedEventArgs)
        {
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.StatusProperty);
        }

        #endregion Event handlers

        #region Private

        private void RegisterParametersEvents()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged += Parameter_ParameterChanged;
            }
        }

        private void DeregisterParametersEvents()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged -= Parameter_ParameterChanged;
            }
        }
        #endregion Private
    }
}
