/*
 * Checks the format of PKCS11Exception messages and that the numbers of PKCS11ReturnCode and
 * CK_ATTRIBUTE_TYPE match Pkcs11Interop's CKR and CKA. A message is the optional text with a full
 * stop, then the code's name, its eight-digit hex number and its description.
 */
using System;
using Net.Pkcs11Interop.Common;
using Xunit;
using ZalmeVel;

public class PKCS11ExceptionTests
{
    [Fact]
    public void MessageJoinsTextAndCode()
    {
        Assert.Equal("Bad template. PKCS11 Error Code: CKR_ARGUMENTS_BAD (0x00000007) One or more arguments to the fucntion are invalid.",
            new PKCS11Exception("Bad template", PKCS11ReturnCode.CKR_ARGUMENTS_BAD).Message);
        // Without a code the exception uses CKR_GENERAL_ERROR.
        Assert.Equal("Failed. PKCS11 Error Code: CKR_GENERAL_ERROR (0x00000005) A general error has occurred.",
            new PKCS11Exception("Failed").Message);
    }

    [Fact]
    public void MessageOfCodeAloneCoversNativeUnnamedAndUnsupportedCodes()
    {
        // 0x1B8 is what a module returns for CKR_PIN_TOO_WEAK.
        Assert.Equal("PKCS11 Error Code: CKR_PIN_TOO_WEAK (0x000001B8) The specified PIN is too weak.",
            new PKCS11Exception((PKCS11ReturnCode)0x1B8u).Message);
        // A number with no named member prints in decimal with an empty description.
        Assert.Equal("PKCS11 Error Code: 511 (0x000001FF) .",
            new PKCS11Exception((PKCS11ReturnCode)0x1FFu).Message);
        Assert.Equal("PKCS11 Error Code: CKR_MAX_RETURN_VALUE (0x800003FC) Unsupported error code, no description available.",
            new PKCS11Exception(PKCS11ReturnCode.CKR_MAX_RETURN_VALUE).Message);
    }

    [Fact]
    public void CodesAndAttributeTypesHaveTheNumbersOfThePKCS11Headers()
    {
        // Only codes whose names CKR also has are compared; the rest are skipped.
        foreach (PKCS11ReturnCode code in Enum.GetValues<PKCS11ReturnCode>())
        {
            if (Enum.TryParse(code.ToString(), out CKR standard))
            {
                Assert.Equal((uint)standard, (uint)code);
            }
        }
        foreach (CK_ATTRIBUTE_TYPE type in Enum.GetValues<CK_ATTRIBUTE_TYPE>())
        {
            // CKA_VDA_INVALID and names without the CKA_ prefix are left out of the comparison.
            if (type.ToString().StartsWith("CKA_") && type != CK_ATTRIBUTE_TYPE.CKA_VDA_INVALID)
            {
                Assert.Equal((ulong)Enum.Parse<CKA>(type.ToString()), (ulong)type);
            }
        }
    }
}
