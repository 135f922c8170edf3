/*
 * Builds RSA private and public key templates from one PKCS11RSAKeyPairArgs and checks each
 * attribute's type and bytes, in order. Flagged IDs and labels come first, then a fixed part for
 * each key. The last test checks the codes returned for an uninitialize that runs twice and for
 * initializing the base class.
 */
using System;
using System.Linq;
using Xunit;
using ZalmeVel;

public class PKCS11RSAKeyAttributesTests
{
    /// <summary>
    /// Each entry becomes "TYPE HEX" so that a whole template can be compared with one array.
    /// </summary>
    static string[] Contents(PKCS11RSAKeyAttributes key)
    {
        return key.getAttributes.Select(a => a.type + " " + Convert.ToHexString(PKCS11CKAUtilsTests.Read(a))).ToArray();
    }

    /// <summary>
    /// Both keys read the same args by ref, one initialized after the other; each must return
    /// CKR_OK.
    /// </summary>
    static (PKCS11RSAPrivateKeyAttributes, PKCS11RSAPublicKeyAttributes) Initialize(PKCS11RSAKeyPairArgs args)
    {
        PKCS11RSAPrivateKeyAttributes privateKey = new PKCS11RSAPrivateKeyAttributes();
        PKCS11RSAPublicKeyAttributes publicKey = new PKCS11RSAPublicKeyAttributes();

        Assert.Equal(PKCS11ReturnCode.CKR_OK, privateKey.initializeKeyAttributes(ref args));
        Assert.Equal(PKCS11ReturnCode.CKR_OK, publicKey.initializeKeyAttributes(ref args));
        return (privateKey, publicKey);
    }

    [Fact]
    public void KeyPairTemplatesHoldTheRequestedAttributes()
    {
        PKCS11RSAKeyPairArgs args = new PKCS11RSAKeyPairArgs
        {
            keySize = 2048,
            privateKeyFlags = CK_ATTRIBUTE_TYPE.CKA_ID | CK_ATTRIBUTE_TYPE.CKA_LABEL,
            publicKeyFlags = CK_ATTRIBUTE_TYPE.CKA_ID | CK_ATTRIBUTE_TYPE.CKA_LABEL,
            decryptSignFlags = CK_ATTRIBUTE_TYPE.CKA_DECRYPT | CK_ATTRIBUTE_TYPE.CKA_SIGN,
            privateKeyID = new byte[] { 0x01 },
            publicKeyID = new byte[] { 0x02 },
            privateKeyLabel = "priv",
            publicKeyLabel = "pub"
        };
        (PKCS11RSAPrivateKeyAttributes privateKey, PKCS11RSAPublicKeyAttributes publicKey) = Initialize(args);

        Assert.Equal(new[]
        {
            "CKA_ID 01",
            "CKA_LABEL 70726976", // "priv" in ASCII
            "CKA_TOKEN 01",
            "CKA_PRIVATE 01",
            "CKA_DECRYPT 01",
            "CKA_SIGN 01",
            "CKA_KEY_TYPE 00000000"
        }, Contents(privateKey));
        // keySize 2048 is 0x800, written as 00 08 00 00 with the low byte first; the public
        // exponent bytes stay fixed, and the ID and label are the public key's own.
        Assert.Equal(new[]
        {
            "CKA_ID 02",
            "CKA_LABEL 707562", // "pub" in ASCII
            "CKA_TOKEN 01",
            "CKA_MODIFIABLE 01",
            "CKA_ENCRYPT 01",
            "CKA_VERIFY 01",
            "CKA_KEY_TYPE 00000000",
            "CKA_MODULUS_BITS 00080000",
            "CKA_PUBLIC_EXPONENT 010001"
        }, Contents(publicKey));

        // Both templates are freed here so that their buffers do not outlive the test.
        Assert.Equal(PKCS11ReturnCode.CKR_OK, privateKey.uninitializeKeyAttributes());
        Assert.Equal(PKCS11ReturnCode.CKR_OK, publicKey.uninitializeKeyAttributes());
    }

    [Fact]
    public void UnflaggedIDAndLabelAreLeftOutAndUsagesWrittenAsGiven()
    {
        PKCS11RSAKeyPairArgs args = new PKCS11RSAKeyPairArgs
        {
            keySize = 1024,
            publicKeyFlags = CK_ATTRIBUTE_TYPE.CKA_ID | CK_ATTRIBUTE_TYPE.CKA_LABEL,
            decryptSignFlags = CK_ATTRIBUTE_TYPE.CKA_SIGN,
            privateKeyID = new byte[] { 0x01 },
            publicKeyID = new byte[] { 0x02 },
            privateKeyLabel = "priv"
        };
        (PKCS11RSAPrivateKeyAttributes privateKey, PKCS11RSAPublicKeyAttributes publicKey) = Initialize(args);

        // The private key has no flags, so it has neither ID nor label, and a usage missing from
        // decryptSignFlags is written as 00 instead of being left out.
        Assert.Equal(new[]
        {
            "CKA_TOKEN 01",
            "CKA_PRIVATE 01",
            "CKA_DECRYPT 00",
            "CKA_SIGN 01",
            "CKA_KEY_TYPE 00000000"
        }, Contents(privateKey));
        // The label flag is set but no label is given, so only the ID comes before the fixed part.
        Assert.Equal(new[] { CK_ATTRIBUTE_TYPE.CKA_ID, CK_ATTRIBUTE_TYPE.CKA_TOKEN }, publicKey.getAttributes.Take(2).Select(a => a.type));

        // Cleanup only; the return codes are not checked here.
        privateKey.uninitializeKeyAttributes();
        publicKey.uninitializeKeyAttributes();
    }

    [Fact]
    public void LifecycleErrorsAreReportedAsCodes()
    {
        // Only keySize is set, so no ID or label is asked for.
        PKCS11RSAKeyPairArgs args = new PKCS11RSAKeyPairArgs { keySize = 2048 };
        PKCS11RSAPublicKeyAttributes publicKey = new PKCS11RSAPublicKeyAttributes();
        publicKey.initializeKeyAttributes(ref args);

        Assert.Equal(PKCS11ReturnCode.CKR_OK, publicKey.uninitializeKeyAttributes());
        // A second uninitialize returns CKR_HOST_MEMORY instead of succeeding.
        Assert.Equal(PKCS11ReturnCode.CKR_HOST_MEMORY, publicKey.uninitializeKeyAttributes());
        // The base class refuses to initialize and returns CKR_BAD_FUNCTION.
        Assert.Equal(PKCS11ReturnCode.CKR_BAD_FUNCTION, new PKCS11RSAKeyAttributes().initializeKeyAttributes(ref args));
    }
}
