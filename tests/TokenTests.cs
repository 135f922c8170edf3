using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.LowLevelAPI80;
using Xunit;
using ZalmeVel;

using InteropAttribute = Net.Pkcs11Interop.LowLevelAPI80.CK_ATTRIBUTE;

/// <summary>
/// A SoftHSM2 token in a temporary folder, with a session open, an RSA public key and a
/// sensitive AES key on it.
/// </summary>
public class TokenFixture : IDisposable
{
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// Each fixture gets a fresh folder as its token directory; Dispose deletes it along with
    /// everything the token wrote.
    /// </summary>
    public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Only the modulus is kept. The key object is built from it so that reads can be compared byte
    /// for byte.
    /// </summary>
    public readonly byte[] Modulus = RSA.Create(1024).ExportParameters(false).Modulus;
    public readonly Pkcs11Library Library;
    public readonly ulong Session;
    public readonly ulong PublicKey;
    public readonly ulong SecretKey;

    public TokenFixture()
    {
        // Pkcs11Interop opens the module through "libdl", which Debian has only as libdl.so.2.
        NativeLibrary.SetDllImportResolver(typeof(Pkcs11Library).Assembly,
            (name, assembly, path) => name == "libdl" ? NativeLibrary.Load("libdl.so.2") : IntPtr.Zero);

        // The module reads SOFTHSM2_CONF through libc's getenv, which Environment does not reach.
        string conf = Path.Combine(Folder, "softhsm2.conf");
        File.WriteAllText(conf, "directories.tokendir = " + Folder + "\nobjectstore.backend = file\n");
        setenv("SOFTHSM2_CONF", conf, 1);
        // The tool gets the same configuration through its own environment, so it initializes the
        // token in the same folder.
        ProcessStartInfo init = new ProcessStartInfo("softhsm2-util", "--init-token --free --label test --pin 1234 --so-pin 5678");
        init.Environment["SOFTHSM2_CONF"] = conf;
        init.RedirectStandardOutput = true;
        using (Process process = Process.Start(init))
        {
            process.WaitForExit();
            // A failed initialization fails every test that uses the fixture.
            Assert.Equal(0, process.ExitCode);
        }

        Library = new Pkcs11Library("/usr/lib/softhsm/libsofthsm2.so");
        Assert.Equal(CKR.CKR_OK, Library.C_Initialize(null));
        ulong slotCount = 0;
        Assert.Equal(CKR.CKR_OK, Library.C_GetSlotList(true, null, ref slotCount));
        ulong[] slots = new ulong[slotCount];
        Assert.Equal(CKR.CKR_OK, Library.C_GetSlotList(true, slots, ref slotCount));
        // Read-write is needed for C_CreateObject and C_GenerateKey. No login follows, so the
        // secret key is created with CKA_PRIVATE false.
        Assert.Equal(CKR.CKR_OK, Library.C_OpenSession(slots[0], CKF.CKF_SERIAL_SESSION | CKF.CKF_RW_SESSION, IntPtr.Zero, IntPtr.Zero, ref Session));

        // CKA_TOKEN is not set, so this is a session object, gone when the session closes.
        InteropAttribute[] template =
        {
            CkaUtils.CreateAttribute(CKA.CKA_CLASS, CKO.CKO_PUBLIC_KEY),
            CkaUtils.CreateAttribute(CKA.CKA_KEY_TYPE, CKK.CKK_RSA),
            CkaUtils.CreateAttribute(CKA.CKA_MODULUS, Modulus),
            CkaUtils.CreateAttribute(CKA.CKA_PUBLIC_EXPONENT, new byte[] { 0x01, 0x00, 0x01 }),
            CkaUtils.CreateAttribute(CKA.CKA_ID, new byte[] { 0x42 }),
            CkaUtils.CreateAttribute(CKA.CKA_LABEL, "test key")
        };
        Assert.Equal(CKR.CKR_OK, Library.C_CreateObject(Session, template, (ulong)template.Length, ref PublicKey));
        // The buffers are freed once the object exists; the template is not read again.
        Free(template);

        // A 16-byte AES key marked sensitive: its CKA_VALUE is refused, while CKA_VALUE_LEN can
        // still be read.
        InteropAttribute[] secret = { CkaUtils.CreateAttribute(CKA.CKA_VALUE_LEN, 16ul), CkaUtils.CreateAttribute(CKA.CKA_SENSITIVE, true), CkaUtils.CreateAttribute(CKA.CKA_PRIVATE, false) };
        CK_MECHANISM mechanism = CkmUtils.CreateMechanism(CKM.CKM_AES_KEY_GEN);
        Assert.Equal(CKR.CKR_OK, Library.C_GenerateKey(Session, ref mechanism, secret, (ulong)secret.Length, ref SecretKey));
        Free(secret);
    }

    static void Free(InteropAttribute[] template)
    {
        for (int i = 0; i < template.Length; i++)
        {
            UnmanagedMemory.Free(ref template[i].value);
        }
    }

    /// <summary>
    /// The session closes before C_Finalize and the library is disposed after it. The folder goes
    /// last, once the module no longer uses it.
    /// </summary>
    public void Dispose()
    {
        Library.C_CloseSession(Session);
        Library.C_Finalize(IntPtr.Zero);
        Library.Dispose();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Every test that talks to the token stands here: the module is one per process.
/// </summary>
public class TokenTests : IClassFixture<TokenFixture>
{
    readonly TokenFixture _token;

    public TokenTests(TokenFixture token)
    {
        _token = token;
    }

    [Fact]
    public void GetObjectAttributeValuesReadsThePublicKey()
    {
        ZalmeVel.CK_ATTRIBUTE[] attributes = PKCS11CKAUtils.createPublicKeyAttributesTemplate();

        // The template order is CLASS, TOKEN, PRIVATE, MODULUS, PUBLIC_EXPONENT, ID, LABEL, hence
        // indexes 0 to 6. CLASS comes back as an 8-byte CK_ULONG.
        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.getObjectAttributeValues(new PKCS11Wrapper(_token.Library), (uint)_token.Session, (uint)_token.PublicKey, attributes));
        Assert.Equal(BitConverter.GetBytes((ulong)CKO.CKO_PUBLIC_KEY), PKCS11CKAUtilsTests.Read(attributes[0]));
        // TOKEN is false because the key is a session object.
        Assert.Equal(new byte[] { 0 }, PKCS11CKAUtilsTests.Read(attributes[1]));
        Assert.Equal(_token.Modulus, PKCS11CKAUtilsTests.Read(attributes[3]));
        Assert.Equal(new byte[] { 0x01, 0x00, 0x01 }, PKCS11CKAUtilsTests.Read(attributes[4]));
        Assert.Equal(new byte[] { 0x42 }, PKCS11CKAUtilsTests.Read(attributes[5]));
        Assert.Equal("test key", Encoding.ASCII.GetString(PKCS11CKAUtilsTests.Read(attributes[6])));

        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.destroyAttributes(ref attributes));
        Assert.All(attributes, a => Assert.Equal(IntPtr.Zero, a.pValue));
    }

    [Fact]
    public void GetObjectAttributeValuesReadsAroundRefusedTypesAndReportsBadCalls()
    {
        PKCS11Wrapper wrapper = new PKCS11Wrapper(_token.Library);
        ZalmeVel.CK_ATTRIBUTE[] attributes = PKCS11CKAUtils.createAllAttributesTemplate();

        // A null wrapper is refused with CKR_BAD_FUNCTION before anything is read.
        Assert.Equal(PKCS11ReturnCode.CKR_BAD_FUNCTION, PKCS11CKAUtils.getObjectAttributeValues(null, (uint)_token.Session, (uint)_token.PublicKey, attributes));

        // A public key lacks most of the listed types; those it has are still read.
        Assert.Equal(PKCS11ReturnCode.CKR_ATTRIBUTE_TYPE_INVALID, PKCS11CKAUtils.getObjectAttributeValues(wrapper, (uint)_token.Session, (uint)_token.PublicKey, attributes));
        Assert.Equal(_token.Modulus, PKCS11CKAUtilsTests.Read(attributes.First(a => a.type == CK_ATTRIBUTE_TYPE.CKA_MODULUS)));
        // A refused type keeps no buffer.
        Assert.Equal(IntPtr.Zero, attributes.First(a => a.type == CK_ATTRIBUTE_TYPE.CKA_PRIVATE_EXPONENT).pValue);
        // Read and unread entries can be destroyed together.
        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.destroyAttributes(ref attributes));

        // A sensitive key's value is refused; its length is still read.
        ZalmeVel.CK_ATTRIBUTE[] secret = { new() { type = CK_ATTRIBUTE_TYPE.CKA_VALUE }, new() { type = CK_ATTRIBUTE_TYPE.CKA_VALUE_LEN } };
        // CKR_ATTRIBUTE_SENSITIVE is returned, yet VALUE_LEN is still read as 8 bytes holding 16.
        Assert.Equal(PKCS11ReturnCode.CKR_ATTRIBUTE_SENSITIVE, PKCS11CKAUtils.getObjectAttributeValues(wrapper, (uint)_token.Session, (uint)_token.SecretKey, secret));
        Assert.Equal(IntPtr.Zero, secret[0].pValue);
        Assert.Equal(BitConverter.GetBytes(16ul), PKCS11CKAUtilsTests.Read(secret[1]));
        Assert.Equal(PKCS11ReturnCode.CKR_OK, PKCS11CKAUtils.destroyAttributes(ref secret));
    }
}
