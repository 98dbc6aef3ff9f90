namespace FeatureCctMultiChannel
{
    public static class CctMultiChannelScriptId
    {
        #region Properties

        /// <summary>
        /// The script of version 1, with 10 curve slots; version 2 has 30.
        /// </summary>
        public static string FeatureCctMultiChannelV1 => "FeatureCctMultiChannelV1";

        public static string FeatureCctMultiChannelV2 => "FeatureCctMultiChannelV2";

        #endregion Properties
    }
}
