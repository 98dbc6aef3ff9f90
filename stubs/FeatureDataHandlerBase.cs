// Stand-in for the host program's feature data handler base (namespace FeatureGenerics.DataHandler).
using System;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureGenerics.DataHandler
{
    public abstract class FeatureDataHandlerBase
    {
        private readonly FeatureDescription _feature;

        private FeatureScript _script;

        protected FeatureDataHandlerBase(FeatureViewModel viewModel, FeatureDescription feature)
        {
            Model = viewModel;
            _feature = feature;
        }

        /// <summary>
        /// Raised with a message for the user and the exception behind it, if any.
        /// </summary>
        public event Action<string, Exception> ErrorMessage;

        public FeatureViewModel Model { get; }

        /// <summary>
        /// A clone of the model made at each read or write; a read from the device fills it.
        /// </summary>
        public FeatureViewModel TempModel { get; private set; }

        public string FeatureId => _feature.FeatureId;

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        /// <summary>
        /// Each finished read of the script set here is handed to HandleFeatureDataReceived.
        /// </summary>
        public FeatureScript Script
        {
            get => _script;
            set
            {
                if (_script != null)
                {
                    _script.DataReceived -= HandleFeatureDataReceived;
                }

                _script = value;
                if (_script != null)
                {
                    _script.DataReceived += HandleFeatureDataReceived;
                }
            }
        }

        public abstract void ReadConfiguration();

        public abstract void WriteConfiguration();

        public abstract void HandleFeatureDataReceived(string featureName);

        protected void ExecuteReadWriteFunction(Action action, string name)
        {
            TempModel = (FeatureViewModel)Model.Clone();
            action();
        }

        protected void InvokeErrorMessage(string message, Exception exception)
        {
            ErrorMessage?.Invoke(message, exception);
        }
    }

    /// <summary>
    /// The rights of the user.
    /// </summary>
    public class PrivilegesData
    {
    }
}
