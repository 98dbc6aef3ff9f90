/*
 * Moves the CCT multi-channel settings between three forms: the feature view model, a FeatureData
 * of three named DataTables used for files, and a packed byte array sent through the script.
 * GetFeatureData builds the tables from Model. SetFeatureData checks and converts incoming tables
 * and reads them into a validated clone of Model, leaving Model itself untouched.
 * ReadConfiguration and WriteConfiguration hand script calls to the base ExecuteReadWriteFunction.
 * HandleFeatureDataReceived later copies the script's tables into TempModel, and writing packs
 * Model into bytes.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

namespace FeatureCctMultiChannel
{
    public class CctMultiChannelDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        /// Shift that takes the high byte of a 16-bit value; the low byte comes from masking with
        /// 0xFF. For example, 6500 (0x1964) becomes 0x19 then 0x64. Any bits above 16 are dropped.
        /// </summary>
        private const int FIRST_BYTE_SHIFT = 8;
        #region Construction

        /// <summary>
        /// Creates a new instance of the CctMultiChannelDataHandler class, its used
        /// to load and set configuration data, as well as loading configurator files
        /// and set values from those files to the table
        /// </summary>
        /// <param name="viewModel">Feature View Model</param>

        public CctMultiChannelDataHandler(FeatureViewModel viewModel)
            : base(viewModel, FeatureSet.CctMultiChannel)
        {

        }

        #endregion

        #region IFileDataHandler Members

        /// <summary>
        /// Hides the base property with a typed view; the explicit cast throws InvalidCastException
        /// if the base model is of another type.
        /// </summary>
        private new CctMultiChannelViewModelData TempModel { get { return (CctMultiChannelViewModelData)(base.TempModel); } }

        private new CctMultiChannelViewModelData Model { get { return (CctMultiChannelViewModelData)(base.Model); } }

        public bool IsDataValidForSaving()
        {
            // Only Model is checked, not TempModel.
            return base.Model.IsValid;
        }

        /// <summary>
        /// The returned FeatureData always carries id, extension and version. Its ItemData stays
        /// empty when the model is invalid or when allowSaving is false.
        /// </summary>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            // Create a new feature data instance with the universal variables, independent of which
            // data will be used
            FeatureData data = new FeatureData(FeatureSet.CctMultiChannel.FeatureId,
                                               base.Model.FeatureIdExtension,
                                               base.Model.FeatureVersion);

            // Check if the model is valid, if so write the contained data
            if (Model.IsValid)
            {
                if (allowSaving)
                {
                    // Create the new data table for variable values
                    DataTable defaultTable = new DataTable(Utility.FeatureSet.CctMultiChannel.DefaultValues);
                    // The default values are read back by column name, so these names must match
                    // the ones SetFeatureData and HandleFeatureDataReceived use.
                    defaultTable.Columns.Add(Utility.FeatureSet.CctMultiChannel.MinCctValue, typeof(int));
                    defaultTable.Columns.Add(Utility.FeatureSet.CctMultiChannel.MaxCctValue, typeof(int));
                    defaultTable.Columns.Add(Utility.FeatureSet.CctMultiChannel.CctValue, typeof(int));
                    defaultTable.Columns.Add(Utility.FeatureSet.CctMultiChannel.WarmEfficacy, typeof(byte));
                    defaultTable.Columns.Add(Utility.FeatureSet.CctMultiChannel.ColdEfficacy, typeof(byte));
                    defaultTable.Rows.Add(Model.MinCctValue.Value,
                                          Model.MaxCctValue.Value,
                                          Model.CctValue.Value,
                                          Model.WarmEfficacy.Value,
                                          Model.ColdEfficacy.Value);

                    // Create the new data table for number of active curve values
                    DataTable numberOfCurvesTable = new DataTable(FeatureSet.CctMultiChannel.NumberOfCctCurves);
                    numberOfCurvesTable.Columns.Add(Utility.FeatureSet.CctMultiChannel.NumberOfCctCurves, typeof(int));
                    numberOfCurvesTable.Rows.Add(Model.NumberOfActiveCurves.Value);

                    // Create the new data table for CCT curves
                    DataTable curveRecords = new DataTable(FeatureSet.CctMultiChannel.CurveRecords);
                    // Curve rows are read back by position (0 value, 1 warm, 2 cold), so this
                    // column order must not change.
                    curveRecords.Columns.Add(FeatureSet.CctMultiChannel.CurveValue, typeof(int));
                    curveRecords.Columns.Add(FeatureSet.CctMultiChannel.WarmPercentage, typeof(byte));
                    curveRecords.Columns.Add(FeatureSet.CctMultiChannel.ColdPercentage, typeof(byte));

                    // Add each variable element in the collection
                    ((List<CctCurves>)Model.CctCurves.Parameters).ForEach(x =>
                    {
                        curveRecords.Rows.Add(x.CctCurveValueParameter.Value,
                                              x.WarmPercentageParameter.Value,
                                              x.ColdPercentageParameter.Value);
                    });

                    // Add the settings data
                    var defaultItem = new FeatureItemData() { ItemName = FeatureSet.CctMultiChannel.DefaultValues, FeatureData = defaultTable };
                    data.ItemData.Add(defaultItem.ItemName, defaultItem);

                    // Add the settings data
                    var numberOfCurvesItem = new FeatureItemData() { ItemName = FeatureSet.CctMultiChannel.NumberOfCctCurves, FeatureData = numberOfCurvesTable };
                    data.ItemData.Add(numberOfCurvesItem.ItemName, numberOfCurvesItem);

                    // Add the configuration data
                    var curveRecordsItem = new FeatureItemData() { ItemName = FeatureSet.CctMultiChannel.CurveRecords, FeatureData = curveRecords };
                    data.ItemData.Add(curveRecordsItem.ItemName, curveRecordsItem);
                }
            }
            else
            {
                // On an invalid model an error is raised and the header-only data is still
                // returned.
                var msg = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
                InvokeErrorMessage(msg, null);
            }

            return data;
        }

        #endregion

        #region IDataHandler Members
        public override void ReadConfiguration()
        {
            // The feature name passed here is the one HandleFeatureDataReceived matches when the
            // script's data arrives.
            base.ExecuteReadWriteFunction(() => { ReadConfigurationValues(); },
                                                  FeatureSet.CctMultiChannel.Values);
        }

        public override void WriteConfiguration()
        {
            base.ExecuteReadWriteFunction(() => { WriteConfigurationValues(); },
                                                  FeatureSet.CctMultiChannel.Values);
        }

        public override void HandleFeatureDataReceived(string featureName)
        {

            // Any other feature name is ignored.
            if (featureName == FeatureSet.CctMultiChannel.Values)
            {
                var defaultData = base.Script.GetData(FeatureSet.CctMultiChannel.DefaultValues);
                // Only row 0 is used; an empty table throws on Rows[0].
                TempModel.MinCctValue.Value = defaultData.Rows[0].Field<int>(FeatureSet.CctMultiChannel.MinCctValue);
                TempModel.MaxCctValue.Value = defaultData.Rows[0].Field<int>(FeatureSet.CctMultiChannel.MaxCctValue);
                TempModel.CctValue.Value = defaultData.Rows[0].Field<int>(FeatureSet.CctMultiChannel.CctValue);
                TempModel.WarmEfficacy.Value = defaultData.Rows[0].Field<byte>(FeatureSet.CctMultiChannel.WarmEfficacy);
                TempModel.ColdEfficacy.Value = defaultData.Rows[0].Field<byte>(FeatureSet.CctMultiChannel.ColdEfficacy);

                var curveNumber = base.Script.GetData(FeatureSet.CctMultiChannel.NumberOfCctCurves);
                TempModel.NumberOfActiveCurves.Value = curveNumber.Rows[0].Field<int>(FeatureSet.CctMultiChannel.NumberOfCctCurves);

                var curvesData = base.Script.GetData(FeatureSet.CctMultiChannel.CurveRecords);

                // Overwriting existing parameters

                for (int i = 0; i < curvesData.Rows.Count; i++)
                {
                    // Row i overwrites parameter i by column position. Extra rows beyond the
                    // parameter count fail on the index. Missing rows leave the later parameters
                    // unchanged. The unboxing casts need the cells to hold exactly int and byte.
                    TempModel.CctCurves.Parameters[i].CctCurveValueParameter.Value = (int)curvesData.Rows[i][0];
                    TempModel.CctCurves.Parameters[i].WarmPercentageParameter.Value = (byte)curvesData.Rows[i][1];
                    TempModel.CctCurves.Parameters[i].ColdPercentageParameter.Value = (byte)curvesData.Rows[i][2];
                }
            }
        }

        /// <summary>
        /// Every failure raises an error message and returns null. Success returns a validated
        /// clone, and the current Model is never modified here.
        /// </summary>
        public FeatureViewModel SetFeatureData(FeatureData data,
                                               bool allowLoadingEnabled,
                                               bool allowLoadingConfiguration)
        {
            // All three items must be present before any table is read.
            if (!data.ItemData.ContainsKey(Utility.FeatureSet.CctMultiChannel.DefaultValues) ||
                !data.ItemData.ContainsKey(Utility.FeatureSet.CctMultiChannel.NumberOfCctCurves) ||
                !data.ItemData.ContainsKey(Utility.FeatureSet.CctMultiChannel.CurveRecords))
            {
                var msg = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
                InvokeErrorMessage(msg, null);
                return null;
            }

            var values = (CctMultiChannelViewModelData)this.Model.Clone();
            FeatureItemData itemData = data.ItemData[Utility.FeatureSet.CctMultiChannel.NumberOfCctCurves];
            // This checks the raw, not-yet-converted count against the model's limit. For example,
            // with a Max of 8, a file stating 10 curves is rejected.
            if ((int)itemData.FeatureData.Rows[0][Utility.FeatureSet.CctMultiChannel.NumberOfCctCurves] > values.NumberOfActiveCurves.Max)
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
                return null;
            }

            // The target version is the model's own. Every later read uses data, so whatever
            // ConvertData leaves in it is what gets loaded.
            int version = base.Model.FeatureVersion;
            IFeatureConversion conversion = new CctDataConverter();
            if (conversion.ConversionPossible(data, version))
            {
                var warnings = new List<string>();
                try
                {
                    conversion.ConvertData(data, version, warnings);
                }
                catch (Exception)
                {
                    // Any exception from the conversion is reported as invalid loaded data.
                    InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
                    return null;
                }
            }
            else
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_UnsupportedDataVersion, FeatureId, data.FeatureVersion), null);
                return null;
            }

            // Without this flag, the result is the clone of the current Model, validated but
            // otherwise unchanged.
            if (allowLoadingConfiguration)
            {
                FeatureItemData item = data.ItemData[FeatureSet.CctMultiChannel.DefaultValues];
                values.MinCctValue.Value = (int)item.FeatureData.Rows[0][Utility.FeatureSet.CctMultiChannel.MinCctValue];
                values.MaxCctValue.Value = (int)item.FeatureData.Rows[0][Utility.FeatureSet.CctMultiChannel.MaxCctValue];
                values.CctValue.Value = (int)item.FeatureData.Rows[0][Utility.FeatureSet.CctMultiChannel.CctValue];
                values.WarmEfficacy.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.CctMultiChannel.WarmEfficacy];
                values.ColdEfficacy.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.CctMultiChannel.ColdEfficacy];
                item = data.ItemData[FeatureSet.CctMultiChannel.NumberOfCctCurves];
                values.NumberOfActiveCurves.Value = (int)item.FeatureData.Rows[0][Utility.FeatureSet.CctMultiChannel.NumberOfCctCurves];
                item = data.ItemData[FeatureSet.CctMultiChannel.CurveRecords];
                // The curve container is built from the table and then copied into the clone, not
                // assigned.
                values.CctCurves.Copy(CreateListOfCctCurvesList(item.FeatureData));
            }

            // Validation runs on the returned copy; its outcome is not checked here.
            values.Validate();
            return values;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clones the current curves so the parameter count and limits come from Model. It then
        /// reads one table row per parameter, so the table needs at least that many rows.
        /// </summary>
        private ContainerParameter<CctCurves> CreateListOfCctCurvesList(DataTable data)
        {
            var curves = (ContainerParameter<CctCurves>)Model.CctCurves.Clone();

            for (int i = 0; i < curves.Parameters.Count; ++i)
            {
                curves.Parameters[i].CctCurveValueParameter.Value = (int)data.Rows[i][0];

                // Convert.ToByte accepts any convertible numeric cell, unlike the int unboxing
                // above. It throws OverflowException for values outside 0 to 255.
                curves.Parameters[i].WarmPercentageParameter.Value = Convert.ToByte(data.Rows[i][1]);

                curves.Parameters[i].ColdPercentageParameter.Value = Convert.ToByte(data.Rows[i][2]);
            }

            return curves;
        }

        /// <summary>
        /// Layout: six bytes of big-endian min, max and current CCT, one byte each for warm and
        /// cold efficacy, one byte for the curve count, then four bytes per active curve. For
        /// example, 3 active curves give 9 + 12 = 21 bytes, with curves at offsets 9, 13 and 17.
        /// </summary>
        private byte[] PackDataForWriting(CctMultiChannelViewModelData model)
        {
            int curveCounter;

            byte[] bytes = new byte[9 + (model.NumberOfActiveCurves.Value * 4)];

            bytes[0] = (byte)((model.MinCctValue.Value >> FIRST_BYTE_SHIFT) & 0xFF);
            bytes[1] = (byte)((model.MinCctValue.Value) & 0xFF);
            bytes[2] = (byte)((model.MaxCctValue.Value >> FIRST_BYTE_SHIFT) & 0xFF);
            bytes[3] = (byte)((model.MaxCctValue.Value) & 0xFF);
            bytes[4] = (byte)((model.CctValue.Value >> FIRST_BYTE_SHIFT) & 0xFF);
            bytes[5] = (byte)((model.CctValue.Value) & 0xFF);
            bytes[6] = model.WarmEfficacy.Value;
            bytes[7] = model.ColdEfficacy.Value;

            // The count is truncated to one byte.
            bytes[8] = (byte)(model.NumberOfActiveCurves.Value);

            int offset = 9;
            // Only the first NumberOfActiveCurves parameters are packed, so that count must not
            // exceed the number of parameters.
            for (curveCounter = 0; curveCounter < model.NumberOfActiveCurves.Value; curveCounter++)
            {
                var cctValue = model.CctCurves.Parameters[curveCounter].CctCurveValueParameter.Value;

                // Each curve stores its CCT value high byte first, followed by the warm and cold
                // percentages.
                bytes[offset + 0] = (byte)((cctValue >> FIRST_BYTE_SHIFT) & 0xFF);
                bytes[offset + 1] = (byte)((cctValue) & 0xFF);
                bytes[offset + 2] = model.CctCurves.Parameters[curveCounter].WarmPercentageParameter.Value;
                bytes[offset + 3] = model.CctCurves.Parameters[curveCounter].ColdPercentageParameter.Value;
                offset += 4;
            }

            return bytes;
        }

        private void ReadConfigurationValues()
        {
            // The base script must be a CctMultiChannelScript, or the cast throws.
            var script = (CctMultiChannelScript)base.Script;
            script.ReadValues(base.ReadNode);
        }

        private void WriteConfigurationValues()
        {
            var script = (CctMultiChannelScript)base.Script;
            // Model, not TempModel, is what gets packed and written.
            script.WriteValues(PackDataForWriting(Model), base.WriteNode);
        }

        #endregion

    }
}
