/*
 * Tests saving and loading the feature's data tables through the data handler. A setup is filled
 * with a range, a CCT value and curves, and validated. Its GetFeatureData output is then checked
 * table by table, or fed back into SetFeatureData on a fresh setup of the same or another version.
 * Each test builds its own HostSetup instances, so the error messages counted in Errors come only
 * from that setup's handler. The loading cases cover a validated clone, refused inputs, version 1
 * data in a version 2 model, and loading without configuration.
 */
using System.Linq;
using Utility;
using Xunit;

namespace FeatureCctMultiChannel.Tests
{
    public class FileDataTests
    {
        private static readonly CctMultiChannelDescription Names = FeatureSet.CctMultiChannel;

        private static HostSetup SavedSetup(int version)
        {
            var setup = new HostSetup(version);
            HostSetup.Set(setup.Model, 2700, 6500, 4000, (3000, 100, 0), (4000, 50, 50), (5000, 0, 100));
            return setup;
        }

        [Fact]
        public void GetFeatureDataGivesTheThreeTablesOfAValidModel()
        {
            var setup = SavedSetup(2);
            // Validate runs before IsDataValidForSaving, as in the invalid-model test, so the
            // parameter statuses match the values just set.
            setup.Model.Validate();
            Assert.True(setup.Handler.IsDataValidForSaving());

            var data = setup.Handler.GetFeatureData(true);

            Assert.Equal((Names.FeatureId, 2), (data.FeatureId, data.FeatureVersion));
            var defaults = data.ItemData[Names.DefaultValues].FeatureData.Rows[0];
            // The default-values row holds minimum, maximum, CCT value, warm efficacy and cold
            // efficacy in that order; the efficacies are bytes and keep their defaults 117 and
            // 100.
            Assert.Equal(new object[] { 2700, 6500, 4000, (byte)117, (byte)100 }, defaults.ItemArray);
            Assert.Equal(3, data.ItemData[Names.NumberOfCctCurves].FeatureData.Rows[0][Names.NumberOfCctCurves]);
            var curves = data.ItemData[Names.CurveRecords].FeatureData.Rows;
            // All 30 curves of the version 2 model are written although only three are active; row
            // 1 is the second curve set above.
            Assert.Equal(30, curves.Count);
            Assert.Equal(new object[] { 4000, (byte)50, (byte)50 }, curves[1].ItemArray);
            // With false as the argument, no tables are produced.
            Assert.Empty(setup.Handler.GetFeatureData(false).ItemData);
            Assert.Empty(setup.Errors);
        }

        [Fact]
        public void AnInvalidModelIsNotSaved()
        {
            var setup = new HostSetup(2);
            // A minimum of 7000 above the maximum of 6000 makes the model invalid, so saving is
            // refused and the handler reports exactly one error.
            HostSetup.Set(setup.Model, 7000, 6000, 6500, (6500, 100, 0));
            setup.Model.Validate();

            Assert.False(setup.Handler.IsDataValidForSaving());
            Assert.Empty(setup.Handler.GetFeatureData(true).ItemData);
            Assert.Single(setup.Errors);
        }

        [Fact]
        public void SetFeatureDataGivesAValidatedCloneWithTheDataValues()
        {
            var data = SavedSetup(2).Handler.GetFeatureData(true);
            var setup = new HostSetup(2);

            var loaded = (CctMultiChannelViewModelData)setup.Handler.SetFeatureData(data, true, true);

            Assert.True(SavedSetup(2).Model.EqualsViewModelFromDevice(loaded, true, true));
            Assert.Equal(0, setup.Model.MinCctValue.Value);

            // A minimum of 7000 above the stored maximum of 6500 is still loaded but marked
            // invalid, so SetFeatureData validates the clone rather than refusing it.
            data.ItemData[Names.DefaultValues].FeatureData.Rows[0][Names.MinCctValue] = 7000;
            loaded = (CctMultiChannelViewModelData)setup.Handler.SetFeatureData(data, true, true);
            Assert.False(loaded.MinCctValue.IsValid);
        }

        [Fact]
        public void SetFeatureDataRefusesDataItCannotLoad()
        {
            var setup = new HostSetup(2);

            // Each of the four inputs is refused with null and one error: a missing curve table, a
            // curve count of 31, a version newer than the version 2 script, and version 1 data
            // with no curve rows.
            var missingTable = SavedSetup(2).Handler.GetFeatureData(true);
            missingTable.ItemData.Remove(Names.CurveRecords);
            var tooManyCurves = SavedSetup(2).Handler.GetFeatureData(true);
            tooManyCurves.ItemData[Names.NumberOfCctCurves].FeatureData.Rows[0][Names.NumberOfCctCurves] = 31;
            var newerVersion = SavedSetup(2).Handler.GetFeatureData(true);
            newerVersion.FeatureVersion = 3;
            var noCurves = SavedSetup(1).Handler.GetFeatureData(true);
            noCurves.ItemData[Names.CurveRecords].FeatureData.Rows.Clear();

            Assert.Null(setup.Handler.SetFeatureData(missingTable, true, true));
            Assert.Null(setup.Handler.SetFeatureData(tooManyCurves, true, true));
            Assert.Null(setup.Handler.SetFeatureData(newerVersion, true, true));
            Assert.Null(setup.Handler.SetFeatureData(noCurves, true, true));
            Assert.Equal(4, setup.Errors.Count);
        }

        [Fact]
        public void Version1DataLoadsIntoAVersion2ModelAs30Curves()
        {
            // Version 1 data carries 10 curves. Loaded into version 2, it becomes 30: 3000, 4000
            // and 5000 as set, the untouched default 2700, and curves 10 to 29 copied from curve
            // 0's value of 3000, so the result still validates.
            var data = SavedSetup(1).Handler.GetFeatureData(true);
            var setup = new HostSetup(2);

            var loaded = (CctMultiChannelViewModelData)setup.Handler.SetFeatureData(data, true, true);

            Assert.Equal(30, loaded.CctCurves.Parameters.Count);
            Assert.Equal(new[] { 3000, 4000, 5000, 2700 },
                loaded.CctCurves.Parameters.Take(4).Select(curve => curve.CctCurveValueParameter.Value));
            Assert.All(loaded.CctCurves.Parameters.Skip(10), curve => Assert.Equal(3000, curve.CctCurveValueParameter.Value));
            Assert.True(loaded.IsValid);
        }

        [Fact]
        public void SetFeatureDataWithoutConfigurationKeepsTheValues()
        {
            var data = SavedSetup(2).Handler.GetFeatureData(true);
            var setup = new HostSetup(2);

            // With the last argument false, the returned model equals the setup's untouched
            // default model, so the data's settings are not taken over.
            var loaded = setup.Handler.SetFeatureData(data, true, false);

            Assert.True(setup.Model.EqualsViewModelFromDevice(loaded, true, true));
        }
    }
}
