/*
 * Defines the common shape of a CCT multi-channel feature script. The constructor registers three
 * empty DataTables in FeatureData. ReadValues and WriteValues empty those tables, then hand a
 * subclass's device access to QueueAction along with the node and a Reading or Writing status.
 * Subclasses decide how the bytes travel, and the reply handler they supply fills the tables.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

namespace FeatureCctMultiChannel
{
    public abstract class CctMultiChannelScript : FeatureScript
    {
        /// <summary>
        /// Subclasses supply the memory access; in V1, ReadValuesData passes HandleValuesData to
        /// ReadMemoryBank as the reply callback, and that handler is what fills the tables built
        /// below.
        /// </summary>
        protected abstract void ReadValuesData(NetworkNode node);
        protected abstract void WriteValuesData(byte[] values, NetworkNode node);
        protected abstract void HandleValuesData(CommunicationMessage message);

        protected CctMultiChannelScript(ICommunicationManager commManager) : base(commManager)
        {
            // Each table is stored in FeatureData under the same key as its own name. Rows are
            // later added by position, so reordering these columns would shift values into the
            // wrong fields.
            var defaultValuesTable = new DataTable(FeatureSet.CctMultiChannel.DefaultValues);
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.MinCctValue, typeof(int));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.MaxCctValue, typeof(int));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.CctValue, typeof(int));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.WarmEfficacy, typeof(byte));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.ColdEfficacy, typeof(byte));
            FeatureData.Add(FeatureSet.CctMultiChannel.DefaultValues, defaultValuesTable);

            var numberOfCurvesTable = new DataTable(FeatureSet.CctMultiChannel.NumberOfCctCurves);
            numberOfCurvesTable.Columns.Add(FeatureSet.CctMultiChannel.NumberOfCctCurves, typeof(int));
            FeatureData.Add(FeatureSet.CctMultiChannel.NumberOfCctCurves, numberOfCurvesTable);

            var curveRecordsTable = new DataTable(FeatureSet.CctMultiChannel.CurveRecords);
            curveRecordsTable.Columns.Add(FeatureSet.CctMultiChannel.CurveValue, typeof(int));
            curveRecordsTable.Columns.Add(FeatureSet.CctMultiChannel.WarmPercentage, typeof(byte));
            curveRecordsTable.Columns.Add(FeatureSet.CctMultiChannel.ColdPercentage, typeof(byte));
            FeatureData.Add(FeatureSet.CctMultiChannel.CurveRecords, curveRecordsTable);
        }

        public void ReadValues(NetworkNode node)
        {
            // All three tables are emptied before QueueAction is called, so rows from an earlier
            // read don't sit beside the rows the next reply adds.
            FeatureData[FeatureSet.CctMultiChannel.NumberOfCctCurves].Clear();
            FeatureData[FeatureSet.CctMultiChannel.DefaultValues].Clear();
            FeatureData[FeatureSet.CctMultiChannel.CurveRecords].Clear();
            QueueAction(() => ReadValuesData(node), FeatureSet.CctMultiChannel.Values, ReadWriteStatus.Reading, node);
        }

        public void WriteValues(byte[] values, NetworkNode node)
        {
            // The tables are cleared for a write too, so after a write FeatureData holds no values
            // until a read refills them.
            FeatureData[FeatureSet.CctMultiChannel.NumberOfCctCurves].Clear();
            FeatureData[FeatureSet.CctMultiChannel.DefaultValues].Clear();
            FeatureData[FeatureSet.CctMultiChannel.CurveRecords].Clear();
            QueueAction(() => WriteValuesData(values, node), FeatureSet.CctMultiChannel.Values, ReadWriteStatus.Writing, node);
        }
    }
}
