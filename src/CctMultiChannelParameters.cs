/*
 * Supplies the fixed name strings used as parameter names and as the keys of a curve's child
 * dictionary; CctValue and CctCurveValue both return "CCT", so the text alone cannot tell those
 * two apart.
 */
namespace FeatureCctMultiChannel
{
    public static class CctMultiChannelParameters
    {
        #region Properties

        public static string MinCctValue => "Minimum";

        public static string MaxCctValue => "Maximum";

        public static string CctValue => "CCT";

        public static string WarmEfficacy => "Warm";

        public static string ColdEfficacy => "Cold";

        public static string CctCurves => "CCT Curves";

        public static string CctCurveValue => "CCT";

        public static string WarmPercentage => "Warm percentage";

        public static string ColdPercentage => "Cold percentage";

        public static string NumberOfActiveCurves => "Number of Active Curves";

        #endregion Properties
    }
}
