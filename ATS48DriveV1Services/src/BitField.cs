/*
 * Static helpers for single bits. Enable and Disable set or clear a bit in a byte passed by
 * reference and also return the new byte; IsTrue tests a bit in a byte, ushort or uint, and
 * IsFalse negates it for uint. An index past the type's width is not an error: Enable and Disable
 * return 0 without touching the byte, and IsTrue returns false, so IsFalse returns true.
 */
using System;


    public class BitField
	{
        public static Byte Disable(ref byte byValue, byte byIndex)
        {
            if (byIndex >= 8) return 0;

            // byIndex 3 gives mask 8, so Disable turns 0x09 into 0x01.
            uint iValue = (byte)(Math.Pow(2, byIndex));
            byValue = (byte)(byValue & ~Convert.ToByte(iValue));
            return byValue;
            
        }

        public static Byte Enable(ref byte byValue, byte byIndex)
        {
            if (byIndex >= 8) return 0;

            // byIndex 3 gives mask 8, so Enable turns 0x01 into 0x09.
            uint iValue = (byte)(Math.Pow(2, byIndex));
            byValue = (byte)(byValue | Convert.ToByte(iValue));
            return byValue;

        }

        public static bool IsFalse(uint iValue, byte byIndex)
        {
            return !IsTrue(iValue, byIndex);
        }

        /// <summary>
        /// The width is checked for the narrow type before widening, so index 8 on a byte gives
        /// false.
        /// </summary>
        public static bool IsTrue(byte byValue, byte byIndex)
        {
            if (byIndex >= 8) return false;
            return IsTrue((uint)byValue, byIndex);
        }

        public static bool IsTrue(ushort iValue, byte byIndex)
        {
            if (byIndex >= 16) return false;
            return IsTrue((uint)iValue, byIndex);
        }

        public static bool IsTrue(uint iValue, byte byIndex)
        {
            if (byIndex >= 32) return false;

            UInt32 iBit = (UInt32)(Math.Pow(2, byIndex));

            if ((iValue & iBit) == iBit)
                return true;

            return false;
        }


        /// <summary>
        /// Position 13 gives index 1 and bit 5, or bit 2 when reversed.
        /// </summary>
        public static void RetrievePosition(Int32 iPositionIn, ref Int32 iIndexOut, ref Int32 iOutBitPos, bool bReverse)
        {
            if (bReverse)
            {
                // reverse bit order : from 0 to 7 ---> from 7 to 0
                iOutBitPos = 7 - (iPositionIn % 8);
            }
            else
            {
                // normal order from 0 to 7
                iOutBitPos = iPositionIn % 8;
            }

            // Get The Array position of the attribute
            iIndexOut = iPositionIn / 8;
        }

	}
