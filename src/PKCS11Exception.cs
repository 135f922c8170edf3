/*
 * Carries a PKCS#11 return code and optional text, and builds the reported message from both each
 * time Message is read. The text is kept in a field instead of being passed to the base
 * constructor, so Message is the only place the two are combined. returnCode exposes the raw code
 * for callers that branch on it.
 */
using System;

using HSUtils;

namespace ZalmeVel
{
    public class PKCS11Exception : Exception
    {
        protected string _errorMessage;
        protected PKCS11ReturnCode _value;

        public PKCS11Exception(string message)
        {
            _errorMessage = message;
            // Text-only construction still needs a code for Message and returnCode, so it defaults
            // to CKR_GENERAL_ERROR.
            _value = PKCS11ReturnCode.CKR_GENERAL_ERROR;
        }

        public PKCS11Exception(PKCS11ReturnCode value)
        {
            // With empty text, Message starts directly with the code line and has no ". " prefix.
            _errorMessage = string.Empty;
            _value = value;
        }

        public PKCS11Exception(string message, PKCS11ReturnCode value)
        {
            _errorMessage = message;
            _value = value;
        }

        public override string Message
        {
            get
            {
                string localMessage = string.Empty;
                PKCS11ReturnCode tempValue = _value;

                if (!(string.IsNullOrEmpty(_errorMessage)))
                { localMessage = _errorMessage + ". "; }

                if ((uint)tempValue < 0)
                {
                    tempValue = (PKCS11ReturnCode)Math.Abs((int)tempValue);
                }

                // Only codes below CKR_MAX_RETURN_VALUE get a description from ToStringValue; codes
                // at or above it get the fixed "Unsupported" text instead.
                if (tempValue < PKCS11ReturnCode.CKR_MAX_RETURN_VALUE)
                {
                    // X8 gives eight upper-case hex digits, zero padded, so a code whose value is
                    // 5 prints as (0x00000005), between the enum name and ToStringValue's
                    // description.
                    localMessage += "PKCS11 Error Code: "
                    + tempValue.ToString()
                    + " (0x"
                    + ((uint)tempValue).ToString("X8")
                    + ") "
                    + tempValue.ToStringValue()
                    + ".";
                }
                else
                {
                    localMessage += "PKCS11 Error Code: "
                    + tempValue.ToString()
                    + " (0x"
                    + ((uint)tempValue).ToString("X8")
                    + ") " + "Unsupported error code, no description available.";
                }

                return localMessage;
            }
        }

        public PKCS11ReturnCode returnCode
        {
            get { return _value; }
        }
    }
}
