// Stand-in for the host program's generic feature framework (namespaces FeatureGenerics,
// FeatureGenerics.Validator, FeatureGenerics.Interfaces): the texts, the saved feature data,
// the validator delegates and the interfaces that a feature plug-in implements.
using System.Collections.Generic;
using System.Data;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public static string ViewModel_Kelvin => "K";

        public static string ViewModel_Percentage => "%";

        public static string ViewModel_ValueOutOfRange => "{0} must lie between {1} and {2}.";

        public static string Validator_ViewModelIsNull => "The view model is null.";

        public static string Validator_ViewModelTypeIncorrect => "The view model of feature {0} has an incorrect type.";

        public static string Validator_IncorrectModelProvided => "A model of type {0} was expected.";

        public static string DataHandler_Error_FeatureDataIsInvalid => "The data of feature {0} is invalid.";

        public static string DataHandler_Error_WhileLoadingFeatureValues => "The values of feature {0} could not be loaded.";

        public static string DataHandler_Error_LoadedDataIsNotValid => "The loaded data of feature {0} is not valid.";

        public static string DataHandler_Error_UnsupportedDataVersion => "Feature {0} does not support data version {1}.";
    }

    /// <summary>
    /// The saved data of one feature: its tables by item name.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }

        public int? FeatureIdExtension { get; }

        public int FeatureVersion { get; set; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }
}

namespace FeatureGenerics.Validator
{
    public static class ViewModelValidator
    {
        public delegate void ValidateModel(FeatureViewModel viewModel);

        public delegate void CorrectModel(FeatureViewModel viewModel);
    }
}

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// What the host asks of a feature plug-in.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null,
            object specialParametersObject = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null,
            PrivilegesData privilegesData = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
    }

    /// <summary>
    /// Moves a feature's settings between its view model and saved feature files.
    /// </summary>
    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureData GetFeatureData(bool allowSaving);

        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }

    /// <summary>
    /// Brings saved feature data to another feature version.
    /// </summary>
    public interface IFeatureConversion
    {
        bool ConversionPossible(FeatureData data, int version);

        void ConvertData(FeatureData data, int version, List<string> warnings);
    }

    /// <summary>
    /// The set of features of the device.
    /// </summary>
    public interface IFeatures
    {
    }
}
