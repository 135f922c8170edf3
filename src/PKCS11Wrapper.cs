using Net.Pkcs11Interop.LowLevelAPI80;

using InteropAttribute = Net.Pkcs11Interop.LowLevelAPI80.CK_ATTRIBUTE;

namespace ZalmeVel
{
    /// <summary>
    /// Thin wrapper of a PKCS#11 module that the caller has loaded and initialized through
    /// Pkcs11Interop. It opens no sessions and logs in to nothing of its own.
    /// </summary>
    public class PKCS11Wrapper
    {
        protected Pkcs11Library _library;

        public PKCS11Wrapper(Pkcs11Library library)
        {
            _library = library;
        }

        /// <summary>
        /// Hands the first count entries to the module's C_GetAttributeValue and copies each length
        /// it reports back into the caller's entries; a value lands in the buffer that pValue points
        /// at. The module's code is returned as it is, since the numbers are the same.
        /// </summary>
        public PKCS11ReturnCode C_GetAttributeValue(uint hSession, uint hObject, CK_ATTRIBUTE[] attributes, uint count)
        {
            InteropAttribute[] template = new InteropAttribute[count];

            for (int iLoop = 0; iLoop < count; iLoop++)
            {
                template[iLoop].type = (ulong)attributes[iLoop].type;
                template[iLoop].value = attributes[iLoop].pValue;
                template[iLoop].valueLen = attributes[iLoop].ulValueLen;
            }

            uint retVal = (uint)_library.C_GetAttributeValue(hSession, hObject, template, count);

            for (int iLoop = 0; iLoop < count; iLoop++)
            {
                attributes[iLoop].ulValueLen = (uint)template[iLoop].valueLen;
            }

            return (PKCS11ReturnCode)retVal;
        }
    }
}
