// Stand-in for the host program's communication, device, network and utility layers
// (namespaces CommLayer, CommLayerInterface, DeviceLayerInterface, NetworkLayout, Utility):
// only the types and members that the plug-in uses.
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Reaches the memory banks of a driver on the network.
    /// </summary>
    public interface ICommunicationManager
    {
        byte[] ReadMemoryBank(ushort bank, int address, int length, NetworkNode node);

        void WriteMemoryBank(ushort bank, int address, byte[] data, NetworkNode node);

        void UnlockMemoryBank(ushort bank, NetworkNode node);

        void LockMemoryBank(ushort bank, NetworkNode node);
    }

    /// <summary>
    /// The answer of a driver to a request.
    /// </summary>
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }
}

namespace CommLayerInterface
{
    public enum ReadWriteStatus
    {
        Reading,
        Writing
    }
}

namespace DeviceLayerInterface
{
    /// <summary>
    /// The properties of the connected device.
    /// </summary>
    public interface IDeviceProperties
    {
    }
}

namespace NetworkLayout
{
    /// <summary>
    /// A driver on the network.
    /// </summary>
    public class NetworkNode
    {
    }
}

namespace Utility
{
    /// <summary>
    /// The names that identify a feature.
    /// </summary>
    public class FeatureDescription
    {
        public string FeatureId { get; init; }

        public string ShortName { get; init; }
    }

    /// <summary>
    /// The names of feature CCT multi-channel: its node, tables and columns.
    /// </summary>
    public sealed class CctMultiChannelDescription : FeatureDescription
    {
        public string Values => "Values";

        public string DefaultValues => "DefaultValues";

        public string MinCctValue => "MinCctValue";

        public string MaxCctValue => "MaxCctValue";

        public string CctValue => "CctValue";

        public string WarmEfficacy => "WarmEfficacy";

        public string ColdEfficacy => "ColdEfficacy";

        public string NumberOfCctCurves => "NumberOfCctCurves";

        public string CurveRecords => "CurveRecords";

        public string CurveValue => "CurveValue";

        public string WarmPercentage => "WarmPercentage";

        public string ColdPercentage => "ColdPercentage";
    }

    public static class FeatureSet
    {
        public static CctMultiChannelDescription CctMultiChannel { get; } =
            new CctMultiChannelDescription { FeatureId = "CctMultiChannel", ShortName = "CCT Multi-Channel" };
    }
}
