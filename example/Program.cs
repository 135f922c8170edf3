/*
 * Finds a public key by label on the token in the first slot that has one, reads its attributes
 * and prints each as type, length and hex value. Main walks the usual PKCS#11 order: initialize,
 * list slots, open a session, log in, search, read attributes, then log out and close. Check and
 * Fail turn every failed step into a PKCS11Exception, so Main has one exit path for errors, and
 * the finally block tears the module down on every path.
 */
using System;
using System.Runtime.InteropServices;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.LowLevelAPI80;
using ZalmeVel;

using InteropAttribute = Net.Pkcs11Interop.LowLevelAPI80.CK_ATTRIBUTE;

/// <summary>
/// Reads the attributes of a public key on a PKCS#11 token and prints them.
/// Usage: example &lt;pin&gt; &lt;key label&gt; [module path]
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        // Exit codes are 2 for bad usage, 1 for any PKCS#11 or load error, and 0 on success.
        if (args.Length < 2)
        {
            Console.Error.WriteLine("Usage: dotnet run --project example -- <pin> <key label> [module path]");
            return 2;
        }

        string module = args.Length > 2 ? args[2] : "/usr/lib/softhsm/libsofthsm2.so";

        // Pkcs11Interop opens the module through "libdl", which Debian has only as libdl.so.2.
        NativeLibrary.SetDllImportResolver(typeof(Pkcs11Library).Assembly,
            (name, assembly, path) => name == "libdl" ? NativeLibrary.Load("libdl.so.2") : IntPtr.Zero);

        Pkcs11Library library = null;

        try
        {
            library = new Pkcs11Library(module);
            Check(library.C_Initialize(null), "C_Initialize");

            // The first call passes a null array to learn the count, and the second fills an array
            // of that size; true limits the list to slots with a token present.
            ulong slotCount = 0;
            Check(library.C_GetSlotList(true, null, ref slotCount), "C_GetSlotList");
            if (slotCount == 0)
            {
                Fail(PKCS11ReturnCode.CKR_NO_SLOTS, "No token found");
            }
            ulong[] slots = new ulong[slotCount];
            Check(library.C_GetSlotList(true, slots, ref slotCount), "C_GetSlotList");

            ulong session = 0;
            // Without CKF_RW_SESSION the session is read-only, which is enough for a search and
            // reading attributes.
            Check(library.C_OpenSession(slots[0], CKF.CKF_SERIAL_SESSION, IntPtr.Zero, IntPtr.Zero, ref session), "C_OpenSession");
            byte[] pin = ConvertUtils.Utf8StringToBytes(args[0]);
            Check(library.C_Login(session, CKU.CKU_USER, pin, (ulong)pin.Length), "C_Login");

            InteropAttribute[] search =
            {
                CkaUtils.CreateAttribute(CKA.CKA_CLASS, CKO.CKO_PUBLIC_KEY),
                CkaUtils.CreateAttribute(CKA.CKA_LABEL, args[1])
            };
            // At most one handle is fetched, so if several public keys share the label, the first
            // the module returns is used.
            ulong[] found = new ulong[1];
            ulong foundCount = 0;
            Check(library.C_FindObjectsInit(session, search, (ulong)search.Length), "C_FindObjectsInit");
            Check(library.C_FindObjects(session, found, 1, ref foundCount), "C_FindObjects");
            Check(library.C_FindObjectsFinal(session), "C_FindObjectsFinal");
            // CreateAttribute put both values in unmanaged memory, so they are freed by hand once
            // the search is finished.
            UnmanagedMemory.Free(ref search[0].value);
            UnmanagedMemory.Free(ref search[1].value);
            if (foundCount == 0)
            {
                Fail(PKCS11ReturnCode.CKR_NO_OBJECT_MATCH, "No public key labelled '" + args[1] + "'");
            }

            ZalmeVel.CK_ATTRIBUTE[] attributes = PKCS11CKAUtils.createPublicKeyAttributesTemplate();
            PKCS11ReturnCode rv = PKCS11CKAUtils.getObjectAttributeValues(new PKCS11Wrapper(library), (uint)session, (uint)found[0], attributes);
            if (rv != PKCS11ReturnCode.CKR_OK)
            {
                // Fail throws, and the finally block does not free these buffers, so they are
                // destroyed first.
                PKCS11CKAUtils.destroyAttributes(ref attributes);
                Fail(rv, "getObjectAttributeValues failed");
            }

            foreach (ZalmeVel.CK_ATTRIBUTE attribute in attributes)
            {
                byte[] value = new byte[attribute.ulValueLen];
                Marshal.Copy(attribute.pValue, value, 0, value.Length);
                // The type is cast to CKA so it prints under its Pkcs11Interop name, since the
                // numbers match; the name is left-aligned in 19 characters and the length
                // right-aligned in 4.
                Console.WriteLine("{0,-19} {1,4} bytes: {2}", (CKA)attribute.type, attribute.ulValueLen, Convert.ToHexString(value));
            }

            rv = PKCS11CKAUtils.destroyAttributes(ref attributes);
            if (rv != PKCS11ReturnCode.CKR_OK)
            {
                Fail(rv, "destroyAttributes failed");
            }
            library.C_Logout(session);
            library.C_CloseSession(session);
            return 0;
        }
        catch (PKCS11Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
        catch (UnmanagedException ex)
        {
            Console.Error.WriteLine(new PKCS11Exception(ex.Message + " " + module, PKCS11ReturnCode.CKR_NO_LIBRARY_LOADED).Message);
            return 1;
        }
        finally
        {
            // This also runs after return 0; library is still null if the constructor threw.
            library?.C_Finalize(IntPtr.Zero);
            library?.Dispose();
        }
    }

    /// <summary>
    /// The native code is cast to PKCS11ReturnCode by number, so the exception names the same code
    /// the module returned.
    /// </summary>
    static void Check(CKR rv, string step)
    {
        if (rv != CKR.CKR_OK)
        {
            Fail((PKCS11ReturnCode)rv, step + " failed");
        }
    }

    /// <summary>
    /// This always throws, so code after a Fail call in Main runs only when its condition is false.
    /// </summary>
    static void Fail(PKCS11ReturnCode code, string text)
    {
        throw new PKCS11Exception(text, code);
    }
}
