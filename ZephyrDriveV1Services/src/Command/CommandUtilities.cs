using System;
using System.Collections;

namespace ZephyrDriveV1Services.Command
{
    /// <summary>
    /// The class implements to convert command bite to ushort
    /// </summary>
    public static class CommandUtilities
    {
        /// <summary>
        /// Method to convert uint16 to bytes
        /// </summary>
        /// <param name="value">Uint16</param>
        /// <returns>Byte Array</returns>
        public static Byte[] GetBytes(ushort value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Method to set the Bit
        /// </summary>
        /// <param name="commandWord">The command word</param>
        /// <param name="index">Index of the bit</param>
        /// <param name="value">Value of the bit</param>
        /// <returns>The command word with the bit set</returns>
        public static ushort SetBit(ushort commandWord, int index, bool value)
        {
            // BitArray index 0 is bit 0 of the first byte. With little-endian byte order this is
            // the least significant bit. Example: SetBit(0x0001, 15, true) gives 0x8001.
            byte[] bytes = BitConverter.GetBytes(commandWord);
            byte[] newBytes = null;
            BitArray bitArray = new BitArray(bytes);

            // check for the index is less than the count
            if (bitArray.Count > index)
            {
                bitArray.Set(index, value);
                // The array is sized per bit (16), but CopyTo fills only the first two bytes,
                // which are all GetUInt16 reads.
                newBytes = new Byte[bitArray.Count];
                bitArray.CopyTo(newBytes, 0);
            }
            return newBytes != null ? GetUInt16(newBytes) : commandWord;
        }

        /// <summary>
        /// Method to get the Bit
        /// </summary>
        /// <param name="commandWord">The command word</param>
        /// <param name="index">Index of the bit</param>
        /// <returns>Value of the bit</returns>
        public static bool GetBit(ushort commandWord, int index)
        {
            bool value = false;
            byte[] bytes = BitConverter.GetBytes(commandWord);

            BitArray bitArray = new BitArray(bytes);

            // Check for the index is less than the count
            if (bitArray.Count > index)
            {
                value = bitArray.Get(index);
            }
            return value;
        }

        /// <summary>
        /// Method to convert uint16 from bytes
        /// </summary>
        /// <param name="value">Byte Array</param>
        /// <returns>Uint16</returns>
        public static ushort GetUInt16(byte[] value)
        {
            // Needs at least two bytes and reads the first two in machine byte order.
            return BitConverter.ToUInt16(value, 0);
        }

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <param name="bits">The bits</param>
        /// <returns>return bytes</returns>
        public static Byte[] GetBytes(BitArray bits)
        {
            // One byte is allocated per bit. CopyTo packs eight bits per byte, so only the first
            // (Count+7)/8 bytes are filled and the rest stay zero.
            byte[] byteArray = new byte[bits.Count];
            bits.CopyTo(byteArray, 0);
            return byteArray;
        }
    }
}
