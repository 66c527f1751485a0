/*
 * Helpers that treat a 16-bit word as bits: SetBit and GetBit go through a 16-entry BitArray built
 * from the word's bytes, and the byte helpers convert to and from that form.
 */
using System.Collections;
using System;

namespace ATS48DriveV1Services.Command
{
    public static class CommandUtilities
    {
        public static byte[] GetBytes(ushort value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Returns a copy of the word with one bit changed, e.g. SetBit(1, 3, true) gives 9 on a
        /// little-endian host; CopyTo packs the 16 bits into the first two bytes of a 16-byte
        /// array, and GetUInt16 reads those two.
        /// </summary>
        public static ushort SetBit(ushort commandWord, int index, bool value)
        {
            byte[] bytes = BitConverter.GetBytes(commandWord);
            byte[] bytesSet = null;
            //création d'un tableau de 16 bits
            BitArray ba = new BitArray(bytes);
            if (ba.Count >= index)
            {
                //modification du bit à l'index index
                ba.Set(index, value);
                //recopie du BitArray dans un tableau de 16 bytess
                bytesSet = new byte[ba.Count];
                ba.CopyTo(bytesSet, 0);
            }
            return GetUInt16(bytesSet);
        }

        public static bool GetBit(ushort commandWord, int index)
        {
            bool ReturnValue = false;
            byte[] bytes = BitConverter.GetBytes(commandWord);

            //création d'un tableau de 16 bits
            BitArray ba = new BitArray(bytes);
            if (ba.Count >= index)
            {
                ReturnValue = ba.Get(index);
            }

            return ReturnValue;
        }

        public static ushort GetUInt16(byte[] value)
        {
            return BitConverter.ToUInt16(value, 0);
        }

        /// <summary>
        /// The array gets one byte per bit, but CopyTo fills only one byte per eight bits, so the
        /// rest stay zero.
        /// </summary>
        public static byte[] GetBytes(BitArray bits)
        {
            byte[] bytes = new byte[bits.Count];
            bits.CopyTo(bytes, 0);
            return bytes;
        }
    }
}
