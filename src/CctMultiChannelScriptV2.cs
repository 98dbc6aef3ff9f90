/*
 * Reuses the V1 layout and parsing with 30 curve slots, so a read covers 8 + 1 + 120 = 129 bytes.
 */
using CommLayer;

namespace FeatureCctMultiChannel
{
    public class CctMultiChannelScriptV2 : CctMultiChannelScriptV1
    {
        private const int NUMBER_MAX_CURVES = 30;

        public CctMultiChannelScriptV2(ICommunicationManager commManager) : base(commManager)
        {
        }

        public override int NumberMaxCurves => NUMBER_MAX_CURVES;
    }
}
