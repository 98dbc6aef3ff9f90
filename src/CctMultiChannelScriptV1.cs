/*
 * Implements the feature over one memory bank. A read fetches a single block starting at
 * START_ADDR, holding the default values, a curve count and a fixed number of curve slots, and the
 * reply handler splits it into the base class's three tables. A write sends the caller's bytes to
 * the same address between an unlock and a lock of the bank. Overriding NumberMaxCurves changes
 * how big that block is.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureCctMultiChannel
{
    public class CctMultiChannelScriptV1 : CctMultiChannelScript
    {
        private const int NUMBER_MAX_CURVES = 10;

        // Start Address
        private const ushort FEATURE_MB = 0x0000C105;
        private const byte START_ADDR = 0x04;

        private const int FIRST_BYTE_SHIFT = 8;

        // Step values
        private const int STEP_CCT_VALUE = 0x01;
        private const int STEP_WARM_PERCENTAGE = 0x02;
        private const int STEP_COLD_PERCENTAGE = 0x03;

        // Number of bytes
        private const int NUMBER_OF_BYTES_DEFAULT_VALUES = 0x08;
        private const int NUMBER_OF_BYTES_PER_CURVES_VALUES = 0x04;
        private const int NUMBER_OF_BYTES_NUMBER_OF_CURVES_VALUE = 0x01;

        public CctMultiChannelScriptV1(ICommunicationManager commManager) : base(commManager)
        {
        }

        /// <summary>
        /// Sets both the read size and how many curve records the handler parses; the two stay in
        /// step because both are computed from this property.
        /// </summary>
        public virtual int NumberMaxCurves => NUMBER_MAX_CURVES;

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { FEATURE_MB };
        }

        protected override void ReadValuesData(NetworkNode node)
        {
            // With 10 slots this is 8 + 1 + 40 = 49 bytes, indices 0 to 48. The byte cast keeps
            // results correct only up to 61 slots, since 8 + 1 + 61 * 4 = 253.
            var readSize = (byte)(NUMBER_OF_BYTES_DEFAULT_VALUES + NUMBER_OF_BYTES_NUMBER_OF_CURVES_VALUE + NumberMaxCurves * NUMBER_OF_BYTES_PER_CURVES_VALUES);
            ReadMemoryBank(FEATURE_MB, START_ADDR, readSize, HandleValuesData, node);
        }

        protected override void WriteValuesData(byte[] values, NetworkNode node)
        {
            // The bank is unlocked, written and relocked in that order, and values is sent exactly
            // as given.
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, START_ADDR, values, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void HandleValuesData(CommunicationMessage message)
        {
            // This is the index of the last byte read. With 10 slots it is 48, so the loop reads
            // records at 9, 13 and so on up to 45, ten in all.
            var lastByteIndex = NumberMaxCurves * NUMBER_OF_BYTES_PER_CURVES_VALUES + NUMBER_OF_BYTES_DEFAULT_VALUES;

            // Two-byte values are big-endian: bytes 0x0B and 0xB8 give (11 << 8) + 184 = 3000.
            var min = (message.Data[0] << FIRST_BYTE_SHIFT) + message.Data[1];
            var max = (message.Data[2] << FIRST_BYTE_SHIFT) + message.Data[3];
            var cct = (message.Data[4] << FIRST_BYTE_SHIFT) + message.Data[5];
            var warmIntensity = message.Data[6];
            var coldIntensity = message.Data[7];

            FeatureData[FeatureSet.CctMultiChannel.DefaultValues].Rows.Add(min, max, cct, warmIntensity, coldIntensity);

            // The count is stored as read; the loop below parses every slot up to NumberMaxCurves
            // regardless of it.
            var numberOfCurves = message.Data[8];
            FeatureData[FeatureSet.CctMultiChannel.NumberOfCctCurves].Rows.Add(numberOfCurves);

            var dataIndex = NUMBER_OF_BYTES_DEFAULT_VALUES + NUMBER_OF_BYTES_NUMBER_OF_CURVES_VALUE;
            while (dataIndex <= lastByteIndex)
            {
                var curveValue = (message.Data[dataIndex] << FIRST_BYTE_SHIFT) + message.Data[dataIndex + STEP_CCT_VALUE];
                var warmPercentage = message.Data[dataIndex + STEP_WARM_PERCENTAGE];
                var coldPercentage = message.Data[dataIndex + STEP_COLD_PERCENTAGE];

                FeatureData[FeatureSet.CctMultiChannel.CurveRecords].Rows.Add(curveValue, warmPercentage, coldPercentage);
                dataIndex += NUMBER_OF_BYTES_PER_CURVES_VALUES;
            }
        }
    }
}
