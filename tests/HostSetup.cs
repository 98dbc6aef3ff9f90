/*
 * Wires the plug-in together for tests as a host would. Each instance creates its own plug-in, a
 * memory-bank driver, the view model for one version, and that model's data handler with the
 * script for the version. The handler's error messages are collected in Errors. Set writes a
 * range, a CCT value and leading active curves into any model. OtherViewModel is a model of a
 * different type, used to test rejections.
 */
using System.Collections.Generic;
using Driver;
using FeatureGenerics.ViewModel;

namespace FeatureCctMultiChannel.Tests
{
    /// <summary>
    /// Joins the plug-in as the host does: view model, initialization, script on a driver, data handler.
    /// </summary>
    internal sealed class HostSetup
    {
        public const ushort Bank = 0xC105;

        public HostSetup(int version)
        {
            // The order matters: InitializeViewModel pads a version 2 model to 30 curves before
            // the handler is obtained for that model.
            Model = (CctMultiChannelViewModel)Plugin.GetViewModel(version);
            Plugin.InitializeViewModel(null, Model);
            Handler = (CctMultiChannelDataHandler)Plugin.GetDataHandler(Model);
            // Version 1 gets the V1 script; every other version gets the V2 script on this setup's
            // driver.
            Handler.Script = Plugin.GetScript(version == 1
                ? CctMultiChannelScriptId.FeatureCctMultiChannelV1
                : CctMultiChannelScriptId.FeatureCctMultiChannelV2, Driver);
            // Only the message is kept; the exception argument is dropped.
            Handler.ErrorMessage += (message, exception) => Errors.Add(message);
        }

        /// <summary>
        /// Property initializers run before the constructor body, so Plugin and Driver already
        /// exist when the constructor uses them.
        /// </summary>
        public FeatureCctMultiChannel Plugin { get; } = new FeatureCctMultiChannel();

        public MemoryBankDriver Driver { get; } = new MemoryBankDriver();

        public CctMultiChannelViewModel Model { get; }

        public CctMultiChannelDataHandler Handler { get; }

        public List<string> Errors { get; } = new List<string>();

        public CctMultiChannelViewModelData ReadModel => (CctMultiChannelViewModelData)Handler.TempModel;

        /// <summary>
        /// Sets the range, the CCT value and the active curves as (value, warm, cold).
        /// </summary>
        public static void Set(CctMultiChannelViewModelData model, int min, int max, int cct,
            params (int Value, byte Warm, byte Cold)[] curves)
        {
            model.MinCctValue.Value = min;
            model.MaxCctValue.Value = max;
            model.CctValue.Value = cct;
            // The active count equals the number of tuples. Curves after them keep their previous
            // values, so at most as many tuples as the model has curves may be passed.
            model.NumberOfActiveCurves.Value = curves.Length;
            for (var i = 0; i < curves.Length; i++)
            {
                model.CctCurves.Parameters[i].CctCurveValueParameter.Value = curves[i].Value;
                model.CctCurves.Parameters[i].WarmPercentageParameter.Value = curves[i].Warm;
                model.CctCurves.Parameters[i].ColdPercentageParameter.Value = curves[i].Cold;
            }
        }
    }

    /// <summary>
    /// A view model of another feature.
    /// </summary>
    internal sealed class OtherViewModel : FeatureViewModel
    {
        public OtherViewModel() : base("Other", "Other", 1, null)
        {
            InitializeParameterDictionary();
        }

        public override void InitializeParameterDictionary() => Parameters = new Dictionary<string, Parameter>();

        public override List<SerializedFeatureItemData> Serialize() => new List<SerializedFeatureItemData>();

        public override object Clone() => new OtherViewModel();

        /// <summary>
        /// Always false, so this model never equals any other.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) => false;
    }
}
