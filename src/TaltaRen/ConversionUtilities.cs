using System;
using System.Text;

namespace TaltaRen
{
    /// <summary>
    /// Turns values into the byte form that an attribute's unmanaged buffer holds.
    /// </summary>
    public static class ConversionUtilities
    {
        /// <summary>
        /// A CK_BBOOL: one byte, 1 for true and 0 for false.
        /// </summary>
        public static byte[] boolToByteArray(bool value)
        {
            return new byte[] { (byte)(value ? 1 : 0) };
        }

        /// <summary>
        /// Four bytes in the machine's byte order.
        /// </summary>
        public static byte[] Int32ToByteArray(int value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Four bytes in the machine's byte order.
        /// </summary>
        public static byte[] UInt32ToByteArray(uint value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// ASCII bytes; a character outside ASCII becomes '?'.
        /// </summary>
        public static byte[] UTF8StringToASCIIByteArray(string value)
        {
            return Encoding.ASCII.GetBytes(value);
        }

        public static byte[] UTF8StringToByteArray(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }
    }
}
