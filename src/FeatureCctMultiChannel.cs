using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureCctMultiChannel
{
    /// <summary> 
    /// The API for feature CCT multi-channel.
    /// </summary>
    public class FeatureCctMultiChannel : IFeaturePlugin
    {

        #region Properties

        /// <summary>
        /// Gets the feature identifier of feature CCT multi-channel.
        /// </summary>
        public string FeatureId => FeatureSet.CctMultiChannel.FeatureId;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the script related to feature CCT multi-channel.
        /// </summary>
        /// <param name="scriptId">The script identifier.</param>
        /// <param name="commManager">The communication interface.</param>
        /// <param name="specialParametersObject">The special parameters.</param>
        /// <returns></returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager,
            object specialParametersObject = null)
        {
            // Only the two known script versions are served; any other identifier gives null.
            if (scriptId == CctMultiChannelScriptId.FeatureCctMultiChannelV1)
            {
                return new CctMultiChannelScriptV1(commManager);
            }

            if (scriptId == CctMultiChannelScriptId.FeatureCctMultiChannelV2)
            {
                return new CctMultiChannelScriptV2(commManager);
            }

            return null;
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="readableName">The readable name.</param>
        /// <param name="specialParametersObject">The special parameters.</param>
        /// <returns></returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null,
            string readableName = null, object specialParametersObject = null)
        {
            // The feature id and short name always come from FeatureSet and never from the
            // optional arguments, which are not used.
            return new CctMultiChannelViewModel(FeatureSet.CctMultiChannel.FeatureId,
                                       FeatureSet.CctMultiChannel.ShortName,
                                       featureVersion);
        }

        /// <summary>
        /// Gets the feature data handler.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="featureSet">The feature set.</param>
        /// <param name="privilegesData">The privileges data.</param>
        /// <returns></returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null,
            PrivilegesData privilegesData = null)
        {

            // The "as" cast gives null when the view model is of another type, so the handler
            // receives null rather than an exception.
            return new CctMultiChannelDataHandler(viewModel as CctMultiChannelViewModel);
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <param name="properties">The device properties.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="readNode">The read network node.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Throws when the view model is null or not a CctMultiChannelViewModelData; the read
            // node is not used.
            CctViewModelInitializer.InitializeViewModel(properties, viewModel);
        }


        #endregion Methods
    }
}
