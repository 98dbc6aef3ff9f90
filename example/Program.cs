// Plays the host's part: loads the plug-in, joins it to the driver stand-in and runs each job once.
using System;
using System.Linq;
using Driver;
using FeatureCctMultiChannel;
using FeatureGenerics.Interfaces;
using Plugin = FeatureCctMultiChannel.FeatureCctMultiChannel;

// The plug-in is used only through the host's interface, as the host would use it. The concrete
// types appear only where the casts below need them.
IFeaturePlugin plugin = new Plugin();
// Asks for the model of feature version 2.
var model = (CctMultiChannelViewModelData)plugin.GetViewModel(2);
// Passes no device properties and no read node, so the model is set up without a connected device.
plugin.InitializeViewModel(null, model);
Console.WriteLine($"View model '{model.ReadableName}' version {model.FeatureVersion}: " +
                  $"{model.CctCurves.Parameters.Count} curves, up to {model.NumberOfActiveCurves.Max} active");

var driver = new MemoryBankDriver();
var script = plugin.GetScript(CctMultiChannelScriptId.FeatureCctMultiChannelV2, driver);
var handler = plugin.GetDataHandler(model);
// The base handler's setter hooks HandleFeatureDataReceived to the script's DataReceived. It must
// run before ReadConfiguration, or the finished read never reaches the handler.
handler.Script = script;
handler.ErrorMessage += (message, exception) => Console.WriteLine($"Error: {message}");
// Single throws unless the script reports exactly one memory bank.
Console.WriteLine($"Script {script.GetType().Name} on memory bank 0x{script.UsedMemoryBanks().Single():X4}");

model.MinCctValue.Value = 2700;
model.MaxCctValue.Value = 6500;
model.CctValue.Value = 4000;
model.NumberOfActiveCurves.Value = 3;
(int Value, byte Warm, byte Cold)[] curves = { (3000, 100, 0), (4500, 50, 50), (6000, 0, 100) };
// Only the first three curve slots are filled, matching the three active curves set above.
for (var i = 0; i < curves.Length; i++)
{
    model.CctCurves.Parameters[i].CctCurveValueParameter.Value = curves[i].Value;
    model.CctCurves.Parameters[i].WarmPercentageParameter.Value = curves[i].Warm;
    model.CctCurves.Parameters[i].ColdPercentageParameter.Value = curves[i].Cold;
}

// Checks each parameter against its Min and Max, then runs the model's ValidateModelDelegate if
// one is set.
model.Validate();
Console.WriteLine($"Settings: range {model.MinCctValue.Value}..{model.MaxCctValue.Value} K, CCT {model.CctValue.Value} K, " +
                  $"{model.NumberOfActiveCurves.Value} active curves; valid: {model.IsValid}");

handler.WriteConfiguration();
// The settings start at address 4: 9 bytes of range, CCT, efficacies and count, then 4 bytes per
// active curve. With 3 curves that is 9 + 12 = 21 bytes.
var bank = driver.ReadMemoryBank(0xC105, 4, 9 + 4 * model.NumberOfActiveCurves.Value, null);
Console.WriteLine($"Written to the driver: {BitConverter.ToString(bank)}");

// The base clones Model into TempModel first, so the read fills the clone and leaves model
// untouched.
handler.ReadConfiguration();
var read = (CctMultiChannelViewModelData)handler.TempModel;
Console.WriteLine($"Read back: range {read.MinCctValue.Value}..{read.MaxCctValue.Value} K, CCT {read.CctValue.Value} K, " +
                  $"{read.NumberOfActiveCurves.Value} active curves");
Console.WriteLine($"Driver holds the settings: {model.EqualsViewModelFromDevice(read, true, true)}");

var fileHandler = (IFileDataHandler)handler;
var data = fileHandler.GetFeatureData(fileHandler.IsDataValidForSaving());
Console.WriteLine($"Saved feature data version {data.FeatureVersion}: {string.Join(", ", data.ItemData.Keys)}");
// A null result counts as a failed load in the check below.
var loaded = fileHandler.SetFeatureData(data, true, true);
Console.WriteLine($"Loaded back equal to the settings: {loaded != null && model.EqualsViewModelFromDevice(loaded, true, true)}");
