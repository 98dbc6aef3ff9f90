// Stand-in for the lighting driver itself: it keeps its memory banks as bytes in memory.
// Banks start locked; a write to a locked bank is refused.
using System;
using System.Collections.Generic;
using CommLayer;
using NetworkLayout;

namespace Driver
{
    public class MemoryBankDriver : ICommunicationManager
    {
        private readonly Dictionary<ushort, byte[]> _banks = new Dictionary<ushort, byte[]>();

        private readonly HashSet<ushort> _unlockedBanks = new HashSet<ushort>();

        /// <summary>
        /// Gives the stored bytes from the address on; bytes never written read as 0.
        /// </summary>
        public byte[] ReadMemoryBank(ushort bank, int address, int length, NetworkNode node)
        {
            var data = new byte[length];
            if (_banks.TryGetValue(bank, out var stored) && address < stored.Length)
            {
                Array.Copy(stored, address, data, 0, Math.Min(length, stored.Length - address));
            }

            return data;
        }

        public void WriteMemoryBank(ushort bank, int address, byte[] data, NetworkNode node)
        {
            if (!_unlockedBanks.Contains(bank))
            {
                throw new InvalidOperationException($"Memory bank 0x{bank:X4} is locked.");
            }

            _banks.TryGetValue(bank, out var stored);
            stored ??= Array.Empty<byte>();
            if (stored.Length < address + data.Length)
            {
                Array.Resize(ref stored, address + data.Length);
            }

            data.CopyTo(stored, address);
            _banks[bank] = stored;
        }

        public void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _unlockedBanks.Add(bank);
        }

        public void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _unlockedBanks.Remove(bank);
        }
    }
}
