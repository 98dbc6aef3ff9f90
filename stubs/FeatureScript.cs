// Stand-in for the host program's feature script base (namespace FeatureGenerics.Scripts): it runs
// a script's actions at once, where the host queues them, and talks to the driver through the
// communication manager.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureGenerics.Scripts
{
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;

        protected FeatureScript(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        /// <summary>
        /// Raised with the name of each finished read.
        /// </summary>
        public event Action<string> DataReceived;

        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public DataTable GetData(string name)
        {
            return FeatureData[name];
        }

        public abstract List<ushort> UsedMemoryBanks();

        protected void QueueAction(Action action, string name, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status == ReadWriteStatus.Reading)
            {
                DataReceived?.Invoke(name);
            }
        }

        protected void ReadMemoryBank(ushort bank, int address, int length, Action<CommunicationMessage> callback,
            NetworkNode node)
        {
            callback(new CommunicationMessage { Data = _commManager.ReadMemoryBank(bank, address, length, node) });
        }

        protected void WriteMemoryBank(ushort bank, int address, byte[] data, NetworkNode node)
        {
            _commManager.WriteMemoryBank(bank, address, data, node);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.UnlockMemoryBank(bank, node);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.LockMemoryBank(bank, node);
        }
    }
}
