using System;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.Interfaces;
using Utility;

namespace FeatureCctMultiChannel
{
    /// <summary>
    /// Brings saved feature data up to the version of the model; a file is never brought down.
    /// </summary>
    public class CctDataConverter : IFeatureConversion
    {
        private const int NUMBER_MAX_CURVES = 30;

        public bool ConversionPossible(FeatureData data, int version)
        {
            return data.FeatureVersion >= 1 && data.FeatureVersion <= version;
        }

        public void ConvertData(FeatureData data, int version, List<string> warnings)
        {
            if (!ConversionPossible(data, version))
            {
                throw new ArgumentException(string.Format(
                    FeatureGenericStrings.DataHandler_Error_UnsupportedDataVersion, data.FeatureId, data.FeatureVersion));
            }

            // Version 2 holds 30 curves: a version 1 table is padded with copies of its first row,
            // as CctViewModelInitializer pads the model's curves.
            if (data.FeatureVersion <= 1 && version > 1)
            {
                var curveRecords = data.ItemData[FeatureSet.CctMultiChannel.CurveRecords].FeatureData;
                var firstRow = curveRecords.Rows[0].ItemArray;
                while (curveRecords.Rows.Count < NUMBER_MAX_CURVES)
                {
                    curveRecords.Rows.Add(firstRow);
                }
            }

            data.FeatureVersion = version;
        }
    }
}
