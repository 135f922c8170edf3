/*
 * Tests PKCS11CKAUtils: creating single attributes from each value type, refusing bad arguments,
 * destroying attributes in plain and nullable arrays, and the two template factories. Every
 * attribute that a test creates with a value is destroyed again, either through AssertCreated or
 * destroyAttributes. Read is public because the RSA key tests use it to dump template contents.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;
using ZalmeVel;

public class PKCS11CKAUtilsTests
{
    /// <summary>
    /// The bytes that an attribute's unmanaged buffer holds, as far as ulValueLen reaches.
    /// </summary>
    public static byte[] Read(CK_ATTRIBUTE attribute)
    {
        // The copy runs for exactly ulValueLen bytes, so the length must match the buffer behind
        // pValue.
        byte[] value = new byte[attribute.ulValueLen];
        Marshal.Copy(attribute.pValue, value, 0, value.Length);
        return value;
    }

    /// <summary>
    /// This checks the result code, the type, the length and the bytes, then frees the buffer
    /// through a local copy so that no case leaves memory behind.
    /// </summary>
    static void AssertCreated(PKCS11ReturnCode rv, CK_ATTRIBUTE? attribute, CK_ATTRIBUTE_TYPE type, params byte[] expected)
    {
        Assert.Equal(PKCS11ReturnCode.CKR_OK, rv);
        CK_ATTRIBUTE created = attribute.Value;
        Assert.Equal(type, created.type);
        Assert.Equal((uint)expected.Length, created.ulValueLen);
        Assert.Equal(expected, Read(created));
        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.destroyAttribute(ref created));
    }

    [Fact]
    public void CreateAttributeCopiesEachValueIntoUnmanagedMemory()
    {
        CK_ATTRIBUTE? attribute;

        AssertCreated(PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_SIGN, true, out attribute), attribute, CK_ATTRIBUTE_TYPE.CKA_SIGN, 0x01);
        AssertCreated(PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_SIGN, false, out attribute), attribute, CK_ATTRIBUTE_TYPE.CKA_SIGN, 0x00);
        // -2 as a four-byte integer is FE FF FF FF in two's complement, with the low byte first.
        AssertCreated(PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_VALUE_LEN, -2, out attribute), attribute, CK_ATTRIBUTE_TYPE.CKA_VALUE_LEN, 0xFE, 0xFF, 0xFF, 0xFF);
        // 0x01020304 is expected as 04 03 02 01, so these integer cases assume little-endian byte
        // order.
        AssertCreated(PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_MODULUS_BITS, 0x01020304u, out attribute), attribute, CK_ATTRIBUTE_TYPE.CKA_MODULUS_BITS, 0x04, 0x03, 0x02, 0x01);
        // ASCII cannot hold é and writes '?' (0x3F) in its place, while UTF-8 below gives it two
        // bytes, C3 A9, making the value four bytes long.
        AssertCreated(PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_LABEL, "Clé", Encoding.ASCII, out attribute), attribute, CK_ATTRIBUTE_TYPE.CKA_LABEL, 0x43, 0x6C, 0x3F);
        AssertCreated(PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_LABEL, "Clé", Encoding.UTF8, out attribute), attribute, CK_ATTRIBUTE_TYPE.CKA_LABEL, 0x43, 0x6C, 0xC3, 0xA9);

        byte[] id = { 0x0A, 0x0B, 0x0C };
        PKCS11ReturnCode rv = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ID, id, out attribute);
        // Changing the caller's array after creation must not change the attribute, which shows it
        // holds its own copy.
        id[0] = 0xFF;
        AssertCreated(rv, attribute, CK_ATTRIBUTE_TYPE.CKA_ID, 0x0A, 0x0B, 0x0C);

        // Without a value, the attribute has a type but no buffer and a zero length, so there is
        // nothing to free.
        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ID, out attribute));
        Assert.Equal(IntPtr.Zero, attribute.Value.pValue);
        Assert.Equal(0u, attribute.Value.ulValueLen);
    }

    [Fact]
    public void CreateAttributeRefusesBadArgumentsWithNoAttribute()
    {
        CK_ATTRIBUTE? attribute;

        Assert.Equal(PKCS11ReturnCode.CKR_ARGUMENTS_BAD, PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_LABEL, null, Encoding.ASCII, out attribute));
        Assert.Null(attribute);
        // A UTF8Encoding made with new, which differs from Encoding.UTF8, is refused.
        Assert.Equal(PKCS11ReturnCode.CKR_ARGUMENTS_BAD, PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_LABEL, "label", new UTF8Encoding(), out attribute));
        Assert.Null(attribute);
        Assert.Equal(PKCS11ReturnCode.CKR_ARGUMENTS_BAD, PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ID, (byte[])null, out attribute));
        Assert.Null(attribute);
        // In every refusal the out attribute is null, so the caller has nothing to destroy.
        Assert.Equal(PKCS11ReturnCode.CKR_ATTRIBUTE_TYPE_INVALID, PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_VDA_INVALID, true, out attribute));
        Assert.Null(attribute);
    }

    /// <summary>
    /// destroyAttributes clears pointer and length in the caller's own array but keeps each type,
    /// and it accepts an entry that never had a buffer.
    /// </summary>
    [Fact]
    public void DestroyAttributesClearsEveryEntryInTheCallersArray()
    {
        PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ID, new byte[] { 1, 2 }, out CK_ATTRIBUTE? id);
        PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_SIGN, true, out CK_ATTRIBUTE? sign);
        PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_MODULUS, out CK_ATTRIBUTE? empty);

        CK_ATTRIBUTE[] attributes = { id.Value, sign.Value, empty.Value };
        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.destroyAttributes(ref attributes));
        Assert.All(attributes, a => Assert.Equal(IntPtr.Zero, a.pValue));
        Assert.All(attributes, a => Assert.Equal(0u, a.ulValueLen));
        Assert.Equal(new[] { CK_ATTRIBUTE_TYPE.CKA_ID, CK_ATTRIBUTE_TYPE.CKA_SIGN, CK_ATTRIBUTE_TYPE.CKA_MODULUS }, attributes.Select(a => a.type));

        PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ID, new byte[] { 1, 2 }, out id);
        // The nullable overload skips null entries and leaves them null.
        CK_ATTRIBUTE?[] nullable = { id, null };
        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.destroyAttributes(ref nullable));
        Assert.Equal(IntPtr.Zero, nullable[0].Value.pValue);
        Assert.Equal(0u, nullable[0].Value.ulValueLen);
        Assert.Equal(CK_ATTRIBUTE_TYPE.CKA_ID, nullable[0].Value.type);
        Assert.Null(nullable[1]);
    }

    [Fact]
    public void DestroyRefusesNullArguments()
    {
        CK_ATTRIBUTE[] attributes = null;
        CK_ATTRIBUTE?[] nullable = null;
        CK_ATTRIBUTE? attribute = null;

        Assert.Equal(PKCS11ReturnCode.CKR_ARGUMENTS_BAD, PKCS11CKAUtils.destroyAttributes(ref attributes));
        Assert.Equal(PKCS11ReturnCode.CKR_ARGUMENTS_BAD, PKCS11CKAUtils.destroyAttributes(ref nullable));
        Assert.Equal(PKCS11ReturnCode.CKR_ARGUMENTS_BAD, PKCS11CKAUtils.destroyAttribute(ref attribute));
    }

    /// <summary>
    /// Each call returns a fresh array, so filling and destroying one template leaves the others
    /// untouched.
    /// </summary>
    [Fact]
    public void TemplatesAreNewArraysOfTheListedTypesWithoutBuffers()
    {
        CK_ATTRIBUTE[] publicKey = PKCS11CKAUtils.createPublicKeyAttributesTemplate();
        CK_ATTRIBUTE[] all = PKCS11CKAUtils.createAllAttributesTemplate();

        Assert.NotSame(publicKey, PKCS11CKAUtils.createPublicKeyAttributesTemplate());
        Assert.NotSame(all, PKCS11CKAUtils.createAllAttributesTemplate());
        Assert.All(publicKey.Concat(all), a => Assert.Equal(IntPtr.Zero, a.pValue));
        Assert.All(publicKey.Concat(all), a => Assert.Equal(0u, a.ulValueLen));
        Assert.Equal(new[]
        {
            CK_ATTRIBUTE_TYPE.CKA_CLASS, CK_ATTRIBUTE_TYPE.CKA_TOKEN,
            CK_ATTRIBUTE_TYPE.CKA_PRIVATE, CK_ATTRIBUTE_TYPE.CKA_MODULUS,
            CK_ATTRIBUTE_TYPE.CKA_PUBLIC_EXPONENT, CK_ATTRIBUTE_TYPE.CKA_ID, CK_ATTRIBUTE_TYPE.CKA_LABEL
        }, publicKey.Select(a => a.type));
        // The full template has 71 entries; only its first five and its last are checked by type.
        Assert.Equal(71, all.Length);
        Assert.Equal(new[]
        {
            CK_ATTRIBUTE_TYPE.CKA_CLASS, CK_ATTRIBUTE_TYPE.CKA_TOKEN,
            CK_ATTRIBUTE_TYPE.CKA_PRIVATE, CK_ATTRIBUTE_TYPE.CKA_LABEL, CK_ATTRIBUTE_TYPE.CKA_APPLICATION
        }, all.Take(5).Select(a => a.type));
        Assert.Equal(CK_ATTRIBUTE_TYPE.CKA_UNWRAP_TEMPLATE, all[^1].type);
    }
}
