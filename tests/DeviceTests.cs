/*
 * These tests drive the plug-in through HostSetup against the in-memory driver. They check that
 * script ids select the script of version 1 or 2, and that a read decodes a hand-built bank image
 * into the temp model. A write must pack the active curves into the bank, relock it, and read back
 * as the same settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace FeatureCctMultiChannel.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void GetScriptServesV1AndV2OnBank0xC105()
        {
            var setup = new HostSetup(1);

            var v1 = Assert.IsType<CctMultiChannelScriptV1>(setup.Plugin.GetScript(CctMultiChannelScriptId.FeatureCctMultiChannelV1, setup.Driver));
            var v2 = Assert.IsType<CctMultiChannelScriptV2>(setup.Plugin.GetScript(CctMultiChannelScriptId.FeatureCctMultiChannelV2, setup.Driver));

            Assert.Equal((10, 30), (v1.NumberMaxCurves, v2.NumberMaxCurves));
            Assert.Equal(new List<ushort> { HostSetup.Bank }, v1.UsedMemoryBanks());
            Assert.Equal(new List<ushort> { HostSetup.Bank }, v2.UsedMemoryBanks());
            // An unknown script id gives null rather than an exception.
            Assert.Null(setup.Plugin.GetScript("Other", setup.Driver));
        }

        [Theory]
        [InlineData(1, 10)]
        [InlineData(2, 30)]
        public void ReadConfigurationFillsTheTempModelFromAddress4(int version, int slots)
        {
            var setup = new HostSetup(version);
            // The four 0xFF bytes lie before address 4 and must be skipped. The rest are
            // big-endian 0x0A8C = 2700, 0x1964 = 6500 and 0x0FA0 = 4000, the efficacies 90 and 80,
            // and the count 3.
            var bytes = new List<byte> { 0xFF, 0xFF, 0xFF, 0xFF, 0x0A, 0x8C, 0x19, 0x64, 0x0F, 0xA0, 90, 80, 3 };
            for (var i = 0; i < slots; i++)
            {
                var value = 2000 + i * 100;
                // Each slot is 4 bytes: the big-endian value, then the warm and cold percentages.
                // For example, i = 5 gives 2500 as 0x09, 0xC4, then 5 and 95.
                bytes.AddRange(new[] { (byte)(value >> 8), (byte)value, (byte)i, (byte)(100 - i) });
            }

            // The driver refuses writes to a locked bank, so the image is written between unlock
            // and lock.
            setup.Driver.UnlockMemoryBank(HostSetup.Bank, null);
            setup.Driver.WriteMemoryBank(HostSetup.Bank, 0, bytes.ToArray(), null);
            setup.Driver.LockMemoryBank(HostSetup.Bank, null);

            setup.Handler.ReadConfiguration();

            var read = setup.ReadModel;
            Assert.Equal((2700, 6500, 4000, 90, 80, 3),
                (read.MinCctValue.Value, read.MaxCctValue.Value, read.CctValue.Value,
                 (int)read.WarmEfficacy.Value, (int)read.ColdEfficacy.Value, read.NumberOfActiveCurves.Value));
            // Every slot is compared, not only the three counted as active.
            Assert.Equal(Enumerable.Range(0, slots).Select(i => (2000 + i * 100, i, 100 - i)),
                read.CctCurves.Parameters.Take(slots).Select(curve => (curve.CctCurveValueParameter.Value,
                    (int)curve.WarmPercentageParameter.Value, (int)curve.ColdPercentageParameter.Value)));
            // The read lands in TempModel only, so Model keeps its initial 0.
            Assert.Equal(0, setup.Model.MinCctValue.Value);
        }

        [Fact]
        public void WriteConfigurationPacksTheActiveCurvesAndLocksTheBank()
        {
            var setup = new HostSetup(2);
            HostSetup.Set(setup.Model, 2700, 6500, 4000, (3000, 100, 0), (4000, 50, 50), (5000, 0, 100));
            setup.Model.WarmEfficacy.Value = 90;
            setup.Model.ColdEfficacy.Value = 80;

            setup.Handler.WriteConfiguration();

            // The first four bytes stay 0 because nothing is written below address 4. The curves
            // follow as 0x0BB8 = 3000, 0x0FA0 = 4000 and 0x1388 = 5000.
            var expected = new byte[]
            {
                0, 0, 0, 0, 0x0A, 0x8C, 0x19, 0x64, 0x0F, 0xA0, 90, 80, 3,
                0x0B, 0xB8, 100, 0, 0x0F, 0xA0, 50, 50, 0x13, 0x88, 0, 100, 0
            };
            Assert.Equal(expected, setup.Driver.ReadMemoryBank(HostSetup.Bank, 0, expected.Length, null));
            // The rejected write shows the bank was locked again after writing.
            Assert.Throws<InvalidOperationException>(() => setup.Driver.WriteMemoryBank(HostSetup.Bank, 4, new byte[1], null));

            setup.Handler.ReadConfiguration();
            Assert.True(setup.Model.EqualsViewModelFromDevice(setup.ReadModel, true, true));
        }
    }
}
