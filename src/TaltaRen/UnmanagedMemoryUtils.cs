using System;
using System.Runtime.InteropServices;

namespace TaltaRen
{
    /// <summary>
    /// Allocates, fills and frees the unmanaged blocks that attribute values live in.
    /// </summary>
    public static class UnmanagedMemoryUtils
    {
        /// <summary>
        /// Returns a new block of size bytes, or IntPtr.Zero when no memory can be had.
        /// </summary>
        public static IntPtr AllocateMemory(int size)
        {
            try
            {
                return Marshal.AllocHGlobal(size);
            }
            catch (OutOfMemoryException)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Frees the block and sets the pointer to IntPtr.Zero.
        /// </summary>
        public static void FreeMemory(ref IntPtr pointer)
        {
            Marshal.FreeHGlobal(pointer);

            pointer = IntPtr.Zero;
        }

        /// <summary>
        /// Copies the first length bytes of data into the block.
        /// </summary>
        public static void WriteToMemoryBlock(IntPtr pointer, int length, byte[] data)
        {
            Marshal.Copy(data, 0, pointer, length);
        }
    }
}
