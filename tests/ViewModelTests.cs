/*
 * Tests the plug-in's view model on its own. The checks cover the defaults from GetViewModel and
 * the version-dependent padding by InitializeViewModel with its argument checks. They also cover
 * which differences EqualsViewModelFromDevice counts, Copy with its change events, the
 * independence of Clone, and the shape of Serialize and curve text.
 */
using System;
using System.Linq;
using Xunit;

namespace FeatureCctMultiChannel.Tests
{
    public class ViewModelTests
    {
        private readonly FeatureCctMultiChannel _plugin = new FeatureCctMultiChannel();

        [Fact]
        public void GetViewModelGivesTheDefaults()
        {
            // GetViewModel alone, without initialization, gives 10 curves at 2700 with 100 percent
            // warm, and one active curve.
            var model = (CctMultiChannelViewModelData)_plugin.GetViewModel(1);

            Assert.Equal(_plugin.FeatureId, model.FeatureId);
            Assert.Equal((0, 65535, 0, 117, 100, 1),
                (model.MinCctValue.Value, model.MaxCctValue.Value, model.CctValue.Value,
                 (int)model.WarmEfficacy.Value, (int)model.ColdEfficacy.Value, model.NumberOfActiveCurves.Value));
            Assert.Equal(10, model.CctCurves.Parameters.Count);
            Assert.All(model.CctCurves.Parameters, curve => Assert.Equal((2700, 100, 0),
                (curve.CctCurveValueParameter.Value, (int)curve.WarmPercentageParameter.Value, (int)curve.ColdPercentageParameter.Value)));
            model.Validate();
            Assert.True(model.IsValid);
        }

        [Fact]
        public void InitializeViewModelPadsOnlyVersion2To30ActiveCurves()
        {
            // A version 1 model stays at 10 curves after initialization, with at most 10 active.
            var version1 = new HostSetup(1).Model;
            Assert.Equal(10, version1.CctCurves.Parameters.Count);
            Assert.Equal(10, version1.NumberOfActiveCurves.Max);

            var model = (CctMultiChannelViewModelData)_plugin.GetViewModel(2);
            // Curve 0 is changed before initializing to show that the padding copies curve 0's
            // value into curves 10 to 29.
            model.CctCurves.Parameters[0].CctCurveValueParameter.Value = 3000;
            _plugin.InitializeViewModel(null, model);

            Assert.Equal(30, model.CctCurves.Parameters.Count);
            Assert.All(model.CctCurves.Parameters.Skip(10), curve => Assert.Equal(3000, curve.CctCurveValueParameter.Value));
            // Thirty values from 2000 to 4900 in steps of 100 strictly increase, and 50 plus 50
            // reaches the 100 percent limit exactly, so all 30 curves can be active and valid.
            HostSetup.Set(model, 0, 65535, 0,
                Enumerable.Range(0, 30).Select(i => (2000 + i * 100, (byte)50, (byte)50)).ToArray());
            model.Validate();
            Assert.True(model.IsValid);
        }

        [Fact]
        public void InitializeViewModelRejectsNullAndOtherModels()
        {
            // A null model raises ArgumentException; a model of another type fails its cast with
            // InvalidCastException.
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(null, null));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(null, new OtherViewModel()));
        }

        [Fact]
        public void EqualsViewModelFromDeviceComparesVersionSettingsAndActiveCurves()
        {
            var model = new HostSetup(2).Model;
            var other = (CctMultiChannelViewModelData)model.Clone();
            // Only one curve is active by default, so a change to curve 5 is ignored, while the
            // same change to curve 0 makes the models differ.
            other.CctCurves.Parameters[5].CctCurveValueParameter.Value = 9000;
            Assert.True(model.EqualsViewModelFromDevice(other, true, true));

            other.CctCurves.Parameters[0].CctCurveValueParameter.Value = 9000;
            Assert.False(model.EqualsViewModelFromDevice(other, true, true));

            other = (CctMultiChannelViewModelData)model.Clone();
            other.CctValue.Value = 4000;
            Assert.False(model.EqualsViewModelFromDevice(other, true, true));

            // Equal defaults of different versions still compare as unequal.
            Assert.False(model.EqualsViewModelFromDevice(new HostSetup(1).Model, true, true));
        }

        [Fact]
        public void CopyTakesTheSettingsOfAnotherModel()
        {
            var model = new HostSetup(2).Model;
            var other = new HostSetup(2).Model;
            HostSetup.Set(other, 2700, 6500, 4000, (3000, 100, 0), (5000, 0, 100));
            var changes = 0;
            model.ViewModelChanged += (sender, changed) => changes++;

            model.Copy(other);

            Assert.True(model.EqualsViewModelFromDevice(other, true, true));
            Assert.True(changes > 0);
        }

        [Fact]
        public void CopyRejectsAnotherModelAndStillRaisesChanges()
        {
            var model = new HostSetup(2).Model;
            var changes = 0;
            model.ViewModelChanged += (sender, changed) => changes++;

            // A failed Copy raises no change event, and the handler stays attached, so the later
            // value change is the single counted event.
            Assert.Throws<ArgumentException>(() => model.Copy(new OtherViewModel()));

            model.CctValue.Value = 4000;
            Assert.Equal(1, changes);
        }

        [Fact]
        public void CloneGivesAnEqualModelThatChangesApart()
        {
            var model = new HostSetup(2).Model;
            var clone = (CctMultiChannelViewModelData)model.Clone();
            Assert.True(model.EqualsViewModelFromDevice(clone, true, true));

            // Changing the clone's value and curve leaves the original at its defaults of 0 and
            // 2700.
            clone.CctValue.Value = 4000;
            clone.CctCurves.Parameters[0].CctCurveValueParameter.Value = 5000;

            Assert.Equal(0, model.CctValue.Value);
            Assert.Equal(2700, model.CctCurves.Parameters[0].CctCurveValueParameter.Value);
        }

        [Fact]
        public void SerializeGivesOneValuePerParameterAndACurvePrintsNameValueLines()
        {
            var model = new HostSetup(1).Model;

            var item = Assert.Single(model.Serialize());

            Assert.Equal(model.Parameters.Count, item.ItemValues.Count);
            var newLine = Environment.NewLine;
            // Each curve prints one name:value line per percentage and value, each ending with the
            // platform newline.
            Assert.Equal($"CCT:2700{newLine}Warm percentage:100{newLine}Cold percentage:0{newLine}",
                model.CctCurves.Parameters[0].ToString());
        }
    }
}
