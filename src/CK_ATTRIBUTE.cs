using System;

namespace ZalmeVel
{
    /// <summary>
    /// One attribute of a PKCS#11 template: its type, a pointer to its value in unmanaged memory
    /// and the value's length in bytes.
    /// </summary>
    public struct CK_ATTRIBUTE
    {
        public CK_ATTRIBUTE_TYPE type;
        public IntPtr pValue;
        public uint ulValueLen;

        /// <summary>
        /// Drops the pointer and the length but keeps the type; it frees nothing.
        /// </summary>
        public void clear()
        {
            pValue = IntPtr.Zero;
            ulValueLen = 0;
        }
    }
}
