// Stand-in for the host program's feature view model base (namespace FeatureGenerics.ViewModel).
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.Validator;

namespace FeatureGenerics.ViewModel
{
    public abstract class FeatureViewModel : ICloneable
    {
        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised when a parameter changes or the model was copied.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public Dictionary<string, Parameter> Parameters { get; protected set; }

        public bool HasEnabled { get; set; }

        public bool FeatureEnabled { get; set; }

        public bool IsValid => Parameters.Values.All(parameter => parameter.IsValid);

        public ViewModelValidator.ValidateModel ValidateModelDelegate { get; set; }

        /// <summary>
        /// The host calls this to correct a model that its user edited.
        /// </summary>
        public ViewModelValidator.CorrectModel CorrectModelDelegate { get; set; }

        public abstract void InitializeParameterDictionary();

        public abstract List<SerializedFeatureItemData> Serialize();

        public abstract object Clone();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        /// <summary>
        /// Validates each parameter, then the model as a whole.
        /// </summary>
        public void Validate()
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.Validate();
            }

            ValidateModelDelegate?.Invoke(this);
        }

        public virtual void Copy(FeatureViewModel model)
        {
            HasEnabled = model.HasEnabled;
            FeatureEnabled = model.FeatureEnabled;
            foreach (var parameter in Parameters)
            {
                parameter.Value.Copy(model.Parameters[parameter.Key]);
            }
        }

        public bool ParametersAreEqualExcept(List<string> excludedKeys, FeatureViewModel other)
        {
            return Parameters.Where(parameter => !excludedKeys.Contains(parameter.Key))
                             .All(parameter => parameter.Value.Equals(other.Parameters[parameter.Key]));
        }

        public void InvokeViewModelChanged(bool changed)
        {
            ViewModelChanged?.Invoke(this, changed);
        }

        public void SubscribeEvents()
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.ParameterChanged += Parameter_ParameterChanged;
            }
        }

        public void UnsubscribeEvents()
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.ParameterChanged -= Parameter_ParameterChanged;
            }
        }

        private void Parameter_ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            InvokeViewModelChanged(true);
        }
    }
}
