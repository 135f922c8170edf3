/*
 * Names the 32-bit unsigned return codes of a PKCS#11 (Cryptoki) interface and attaches a readable
 * message to each member through a StringValue attribute. The members fall into two numeric
 * spaces. The standard codes run from 0x00000000 up to 0x00000200. Codes at or above 0x80000000
 * begin with CKR_VENDOR_DEFINED and continue with the wrapper's own results from 0x800003E9
 * upward. CKR_MAX_RETURN_VALUE closes the list as the largest value, and the type holds no state
 * or logic beyond these constants and their attributes.
 */
using HSUtils;

namespace ZalmeVel
{
    /// <summary>
    /// The uint base type lets 0x80000000 and the wrapper codes above it be declared as plain
    /// constants, since they would not fit a signed int base. default(PKCS11ReturnCode) is 0, which
    /// is CKR_OK, so a field of this type that is never assigned reads as success. Casting any uint
    /// to this type succeeds even when no member has that value, and such a value has neither a
    /// name nor a StringValue message.
    /// </summary>
    public enum PKCS11ReturnCode : uint
    {
         /* cryptoki return values */
         [StringValue("The function excecuted successfully")]
         CKR_OK                          =  0x00000000,
         [StringValue("The callback method has been cancelled")]
         CKR_CANCEL                      =  0x00000001,
         [StringValue("Insufficient memory to perform the requested function")]
         CKR_HOST_MEMORY                 =  0x00000002,
         [StringValue("The specified slot ID is not valid")]
         CKR_SLOT_ID_INVALID             =  0x00000003,
         /// <summary>
         /// Values are not contiguous, so a range between two members is not fully named. For
         /// example, 0x00000004 lies between CKR_SLOT_ID_INVALID (3) and CKR_GENERAL_ERROR (5) and
         /// has no member.
         /// </summary>
         [StringValue("A general error has occurred")]
         CKR_GENERAL_ERROR               =  0x00000005,
         [StringValue("The requested function could not be performed")]
         CKR_FUNCTION_FAILED             =  0x00000006,
         [StringValue("One or more arguments to the fucntion are invalid")]
         CKR_ARGUMENTS_BAD               =  0x00000007,
         [StringValue("No events to return")]
         CKR_NO_EVENT                    =  0x00000008,
         [StringValue("Need to create threads")]
         CKR_NEED_TO_CREATE_THREADS      =  0x00000009,
         [StringValue("The locking requested by the application for thread-safety is not available")]
         CKR_CANT_LOCK                   =  0x0000000A,
         /// <summary>
         /// Attribute codes fill 0x10 through 0x13 without gaps, and CKR_ACTION_PROHIBITED follows
         /// at 0x1B. A range test over 0x10 to 0x1F would therefore cover five members and eleven
         /// unnamed values.
         /// </summary>
         [StringValue("An attempt was made to set a value for an attribute which may not be set by the application, or which may not be modified by the application")]
         CKR_ATTRIBUTE_READ_ONLY         =  0x00000010,
         [StringValue("An attempt was made to obtain the value of an attribute of an object which cannot be satisfied because the object is either sensitive or unextractable")]
         CKR_ATTRIBUTE_SENSITIVE         =  0x00000011,
         [StringValue("An invalid attribute type was specified in the template")]
         CKR_ATTRIBUTE_TYPE_INVALID      =  0x00000012,
         [StringValue("An invalid value was specified for a particular attribute in the template")]
         CKR_ATTRIBUTE_VALUE_INVALID     =  0x00000013,
         [StringValue("The requested action is prohibited")]
         CKR_ACTION_PROHIBITED           =  0x0000001B,
         /// <summary>
         /// The data, encrypted-data and signature groups share one layout: the general invalid
         /// code ends in 0 and its length-based variant ends in 1. This gives the pairs 0x20/0x21,
         /// 0x40/0x41 and 0xC0/0xC1.
         /// </summary>
         [StringValue("The plaintext input data to a cryptographic operation is invalid")]
         CKR_DATA_INVALID                =  0x00000020,
         [StringValue("The plaintext input data to a cryptographic operation has a bad length")]
         CKR_DATA_LEN_RANGE              =  0x00000021,
         /// <summary>
         /// Device codes are the contiguous block 0x30 through 0x32.
         /// </summary>
         [StringValue("Some problem has occurred with the token and/or slot.")]
         CKR_DEVICE_ERROR                =  0x00000030,
         [StringValue("The token does not have sufficient memory to perform the requested function")]
         CKR_DEVICE_MEMORY               =  0x00000031,
         [StringValue("The token was removed from its slot during the execution of the function")]
         CKR_DEVICE_REMOVED              =  0x00000032,
         [StringValue("The encrypted input to a decryption operation has been determined to be invalid ciphertext")]
         CKR_ENCRYPTED_DATA_INVALID      =  0x00000040,
         [StringValue("The ciphertext input to a decryption operation has been determined to be invalid ciphertext solely on the basis of its length")]
         CKR_ENCRYPTED_DATA_LEN_RANGE    =  0x00000041,
         /// <summary>
         /// Function codes use 0x50 and 0x51, then jump to CKR_FUNCTION_NOT_SUPPORTED at 0x54,
         /// leaving 0x52 and 0x53 unnamed.
         /// </summary>
         [StringValue("The function was canceled in mid-execution")]
         CKR_FUNCTION_CANCELED           =  0x00000050,
         [StringValue("There is currently no function executing in parallel in the specified session")]
         CKR_FUNCTION_NOT_PARALLEL       =  0x00000051,
         [StringValue("The requested function is not supported by this Cryptoki library")]
         CKR_FUNCTION_NOT_SUPPORTED      =  0x00000054,
         /// <summary>
         /// Key codes start at 0x60 and continue from 0x62 through 0x6A without gaps, so 0x61 is
         /// the only unnamed value in that span.
         /// </summary>
         [StringValue("The specified key handle is not valid")]
         CKR_KEY_HANDLE_INVALID          =  0x00000060,
         [StringValue("The supplied key's size is outside the range of key sizes that it can handle")]
         CKR_KEY_SIZE_RANGE              =  0x00000062,
         [StringValue("The specified key is not the correct type of key to use with the specified mechanism")]
         CKR_KEY_TYPE_INCONSISTENT       =  0x00000063,
         [StringValue("An extraneous key was supplied to the function")]
         CKR_KEY_NOT_NEEDED              =  0x00000064,
         [StringValue("One of the keys specified is not the same key that was being used in the original saved session")]
         CKR_KEY_CHANGED                 =  0x00000065,
         [StringValue("The session state cannot be restored because the function needs to be supplied with one or more keys that were being used in the original saved session")]
         CKR_KEY_NEEDED                  =  0x00000066,
         [StringValue("The value of the specified key cannot be digested for some reason")]
         CKR_KEY_INDIGESTIBLE            =  0x00000067,
         [StringValue("An attempt has been made to use a key for a cryptographic purpose that the key's attributes are not set to allow it to do")]
         CKR_KEY_FUNCTION_NOT_PERMITTED  =  0x00000068,
         [StringValue("Although the specified private or secret key does not have its CKA_UNEXTRACTABLE attribute set to CK_TRUE, Cryptoki (or the token) is unable to wrap the key as requested")]
         CKR_KEY_NOT_WRAPPABLE           =  0x00000069,
         [StringValue("The specified private or secret key can't be wrapped because its CKA_UNEXTRACTABLE attribute is set to CK_TRUE")]
         CKR_KEY_UNEXTRACTABLE           =  0x0000006A,
         /// <summary>
         /// Mechanism codes are 0x70 and 0x71. The next member, CKR_OBJECT_HANDLE_INVALID, sits at
         /// 0x82, so 0x72 through 0x81 have no names.
         /// </summary>
         [StringValue("An invalid mechanism was specified to the cryptographic operation")] 
         CKR_MECHANISM_INVALID           =  0x00000070,
         [StringValue("Invalid parameters were supplied to the mechanism specified to the cryptographic operation")]
         CKR_MECHANISM_PARAM_INVALID     =  0x00000071,
         [StringValue("The specified object handle is not valid")]
         CKR_OBJECT_HANDLE_INVALID       =  0x00000082,
         [StringValue("There is already an active operation (or combination of active operations) which prevents Cryptoki from activating the specified operation")]
         CKR_OPERATION_ACTIVE            =  0x00000090,
         [StringValue("There is no active operation of an appropriate type in the specified session")]
         CKR_OPERATION_NOT_INITIALIZED   =  0x00000091,
         /// <summary>
         /// PIN codes fill 0xA0 through 0xA4, but CKR_PIN_TOO_WEAK is declared much later at 0x1B8.
         /// A test limited to the 0xA0 block would not include it.
         /// </summary>
         [StringValue("The specified PIN is incorrect")]
         CKR_PIN_INCORRECT               =  0x000000A0,
         [StringValue("The specified PIN has invalid characters in it")]
         CKR_PIN_INVALID                 =  0x000000A1,
         [StringValue("The specified PIN is too long or too short")]
         CKR_PIN_LEN_RANGE               =  0x000000A2,
         [StringValue("The specified PIN has expired")]
         CKR_PIN_EXPIRED                 =  0x000000A3,
         [StringValue("The specified PIN is locked, and cannot be used")]
         CKR_PIN_LOCKED                  =  0x000000A4,
         /// <summary>
         /// Session codes span 0xB0 through 0xB8 with 0xB2 unnamed. The last three, 0xB6 to 0xB8,
         /// each describe an open session that blocks the requested action.
         /// </summary>
         [StringValue("The session was closed during the execution of the function")]
         CKR_SESSION_CLOSED              =  0x000000B0,
         [StringValue("The attempt to open a session failed, either because the token has too many sessions already open, or because the token has too many read/write sessions already open")]
         CKR_SESSION_COUNT               =  0x000000B1,
         [StringValue("The specified session handle was invalid at the time that the function was invoked")]
         CKR_SESSION_HANDLE_INVALID      =  0x000000B3,
         [StringValue("The specified token does not support parallel sessions")]
         CKR_SESSION_PARALLEL_NOT_SUPPORTED =  0x000000B4,
         [StringValue("The specified session was unable to accomplish the desired action because it is a read-only session")]
         CKR_SESSION_READ_ONLY           =  0x000000B5,
         [StringValue("A session with the token is already open, and so the token cannot be initialized")]
         CKR_SESSION_EXISTS              =  0x000000B6, 
         [StringValue("A read-only session already exists, and so the SO cannot be logged in")]
         CKR_SESSION_READ_ONLY_EXISTS    =  0x000000B7, 
         [StringValue("A read/write SO session already exists, and so a read-only session cannot be opened")]  
         CKR_SESSION_READ_WRITE_SO_EXISTS=  0x000000B8, 
         [StringValue("The provided signature/MAC is invalid")]
         CKR_SIGNATURE_INVALID           =  0x000000C0,
         [StringValue("The provided signature/MAC can be seen to be invalid solely on the basis of its length")]
         CKR_SIGNATURE_LEN_RANGE         =  0x000000C1,
         /// <summary>
         /// Template codes are 0xD0 and 0xD1, and token codes follow as the contiguous block 0xE0
         /// through 0xE2.
         /// </summary>
         [StringValue("The template specified for creating an object is incomplete, and lacks some necessary attributes")]
         CKR_TEMPLATE_INCOMPLETE         =  0x000000D0,
         [StringValue("The template specified for creating an object has conflicting attributes")]
         CKR_TEMPLATE_INCONSISTENT       =  0x000000D1,
         [StringValue("The token was not present in its slot at the time that the function was invoked")]
         CKR_TOKEN_NOT_PRESENT           =  0x000000E0,
         [StringValue("The Cryptoki library and/or slot does not recognize the token in the slot")]
         CKR_TOKEN_NOT_RECOGNIZED        =  0x000000E1,
         [StringValue("The requested action could not be performed because the token is write-protected")]
         CKR_TOKEN_WRITE_PROTECTED       =  0x000000E2,
         /// <summary>
         /// Unwrapping-key codes 0xF0 to 0xF2 follow the same order as wrapping-key codes 0x113 to
         /// 0x115: handle invalid, then size out of range, then type inconsistent. Each unwrapping
         /// code is therefore its wrapping counterpart minus 0x23.
         /// </summary>
         [StringValue("The key handle specified to be used to unwrap another key is not valid")]
         CKR_UNWRAPPING_KEY_HANDLE_INVALID = 0x000000F0, 
         [StringValue("Unable to unwrap because the supplied key's size is outside the range of key sizes that it can handle")]
         CKR_UNWRAPPING_KEY_SIZE_RANGE    =  0x000000F1,
         [StringValue("The type of the key specified to unwrap another key is not consistent with the mechanism specified for unwrapping")]
         CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT = 0x000000F2,
         /// <summary>
         /// User codes form the contiguous block 0x100 through 0x105.
         /// </summary>
         [StringValue("The specified user cannot be logged into the session, because it is already logged into the session")]
         CKR_USER_ALREADY_LOGGED_IN      =  0x00000100,
         [StringValue("The appropriate user (or an appropriate user) is not logged in")]
         CKR_USER_NOT_LOGGED_IN          =  0x00000101,
         [StringValue("The user's PIN has not yet been initialized")]
         CKR_USER_PIN_NOT_INITIALIZED    =  0x00000102,
         [StringValue("invalid value was specified")]
         CKR_USER_TYPE_INVALID            =  0x00000103,
         [StringValue("It indicates that the specified user cannot be logged into the session, because another user is already logged into the session")]
         CKR_USER_ANOTHER_ALREADY_LOGGED_IN =0x00000104,
         [StringValue("An attempt was made to have more distinct users simultaneously logged into the token than the token and / or library permits")]
         CKR_USER_TOO_MANY_TYPES         =  0x00000105,
         /// <summary>
         /// Wrapped-key codes are 0x110 and 0x112, so 0x111 has no member. The wrapping-key block
         /// then begins directly at 0x113.
         /// </summary>
         [StringValue("The provided wrapped key is not valid.")]
         CKR_WRAPPED_KEY_INVALID         =  0x00000110,
         [StringValue("The provided wrapped key can be seen to be invalid solely on the basis of its length")]
         CKR_WRAPPED_KEY_LEN_RANGE       =  0x00000112,                  
         [StringValue("The key handle specified to be used to wrap another key is not valid")]
         CKR_WRAPPING_KEY_HANDLE_INVALID =  0x00000113, 
         [StringValue("The supplied wrapping key's size is outside the range of key sizes that it can handle")]
         CKR_WRAPPING_KEY_SIZE_RANGE     =  0x00000114,
         [StringValue("The type of the key specified to wrap another key is not consistent with the mechanism specified for wrapping")]
         CKR_WRAPPING_KEY_TYPE_INCONSISTENT = 0x00000115,
         /// <summary>
         /// From here each step of 0x10 opens a small block on one topic: random generator at 0x120
         /// and 0x121, domain parameters at 0x130, curves at 0x140, and buffer size at 0x150.
         /// </summary>
         [StringValue("The token's random number generator does not accept seeding from an application")]
         CKR_RANDOM_SEED_NOT_SUPPORTED   =  0x00000120,
         [StringValue("The specified token doesn't have a random number generator")]
         CKR_RANDOM_NO_RNG               =  0x00000121,
         [StringValue("Invalid or unsupported domain parameters were supplied to the function")]
         CKR_DOMAIN_PARAMS_INVALID       =  0x00000130,
         [StringValue("This curve is not supported by this token")]
         CKR_CURVE_NOT_SUPPORTED         =  0x00000140,
        /* Others */
         [StringValue("The output of the function is too large to fit in the supplied buffer")]
         CKR_BUFFER_TOO_SMALL            =  0x00000150,
         /// <summary>
         /// Saved-state, sensitive-information and unsaveable-state codes each take a block of
         /// their own, at 0x160, 0x170 and 0x180.
         /// </summary>
         [StringValue("The supplied saved cryptographic operations state is invalid, and so it cannot be restored to the specified session")]
         CKR_SAVED_STATE_INVALID         =  0x00000160,
         [StringValue("The information requested could not be obtained because the token considers it sensitive, and is not able or willing to reveal it")]
         CKR_INFORMATION_SENSITIVE       =  0x00000170,
         [StringValue("The cryptographic operations state of the specified session cannot be saved for some reason")]
         CKR_STATE_UNSAVEABLE            =  0x00000180,
        /// <summary>
        /// Library initialization codes are the pair 0x190 and 0x191, and the mutex codes 0x1A0 and
        /// 0x1A1 follow with the same not-yet/already-style pairing.
        /// </summary>
        [StringValue("The function cannot be executed because the Cryptoki library has not yet been initialized")]
        CKR_CRYPTOKI_NOT_INITIALIZED    = 0x00000190,
         [StringValue("The Cryptoki library has already been initialized ")]
         CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x00000191,
         [StringValue("The mutex object is invalid")]
         CKR_MUTEX_BAD                   =  0x000001A0,
         [StringValue("The mutex supplied to the mutex-unlocking function was not locked")]
         CKR_MUTEX_NOT_LOCKED            =  0x000001A1,
        /// <summary>
        /// The 0x1B0 block holds 0x1B0 and 0x1B1, skips 0x1B2 to 0x1B4, and resumes with five
        /// members from 0x1B5 through 0x1B9.
        /// </summary>
        [StringValue("The library requests a new PIN to be supplied.")] 
        CKR_NEW_PIN_MODE                =  0x000001B0,
        [StringValue("The supplied OTP was correct but indicated a larger than normal drift in the token's internal state")]
        CKR_NEXT_OTP                    =  0x000001B1,
        [StringValue("An iterative algorithm (for key pair generation, domain parameter generation etc.) failed because we have exceeded the maximum number of iterations")]      
        CKR_EXCEEDED_MAX_ITERATIONS     =  0x000001B5,
        [StringValue("A FIPS 140-2 power-up self-test or conditional self-test failed. The token entered an error state")]
        CKR_FIPS_SELF_TEST_FAILED       =  0x000001B6,
        [StringValue("The Cryptoki library could not load a dependent shared library")]
        CKR_LIBRARY_LOAD_FAILED         =  0x000001B7,
        [StringValue("The specified PIN is too weak")]
        CKR_PIN_TOO_WEAK                =  0x000001B8,
        [StringValue("The public key fails a public key validation")]
        CKR_PUBLIC_KEY_INVALID           = 0x000001B9,
        /// <summary>
        /// CKR_FUNCTION_REJECTED at 0x200 is the highest member below the vendor base, so no member
        /// has a value from 0x201 through 0x7FFFFFFF.
        /// </summary>
        [StringValue("The signature request is rejected")]
        CKR_FUNCTION_REJECTED           =  0x00000200,
        /// <summary>
        /// 0x80000000 sets only the top bit. Every member declared after it also has that bit set,
        /// so testing the top bit of the uint value separates these codes from all standard codes
        /// above, each of which is 0x200 or less.
        /// </summary>
        [StringValue("Vendor defined error base")]
        CKR_VENDOR_DEFINED              =  0x80000000,

        /* Other */
        // PKCS#11 Wrapper Return Codes
        [StringValue("No cryptoki library loaded")]
        CKR_NO_LIBRARY_LOADED = 0X800003E9,
        /// <summary>
        /// Wrapper codes start at 0x800003E9, which is 0x80000000 plus 1001, and rise by exactly
        /// one per member. They reach 0x800003FB, which is the base plus 1019, giving nineteen
        /// codes with no gaps.
        /// </summary>
        [StringValue("No cryptoki library loaded")]
        CKR_LIBRARY_ALREADY_LOADED = 0X800003EA,
        /// <summary>
        /// The function-list pair 0x800003EB and 0x800003EC repeats the not-yet/already shape of
        /// the library-load pair just before it, at 0x800003E9 and 0x800003EA.
        /// </summary>
        [StringValue("Cryptoki function list not initialized")]
        CKR_FUNCTION_LIST_NOT_INITIALIZED = 0X800003EB,
        [StringValue("Cryptoki function list already initialized")]
        CKR_FUNCTION_LIST_ALREADY_INITIALIZED = 0X800003EC,
        [StringValue("Bad function list")]
        CKR_BAD_FUNCTION_LIST = 0X800003ED,
        [StringValue("Bad function")]
        CKR_BAD_FUNCTION = 0X800003EE,
        [StringValue("Token is empty")]
        CKR_EMPTY_CARD = 0X800003EF,
        /// <summary>
        /// Search-related codes are not adjacent: CKR_INVALID_SEARCH is 0x800003F0,
        /// CKR_NO_OBJECT_MATCH is 0x800003F2 and CKR_IGNORE_SEARCH_RESULT is 0x800003FA.
        /// </summary>
        [StringValue("Invalid search")]
        CKR_INVALID_SEARCH = 0X800003F0,
        [StringValue("Failed to perform conversion")]
        CKR_BAD_CONVERSION = 0X800003F1,
        [StringValue("No object match detected")]
        CKR_NO_OBJECT_MATCH = 0X800003F2,
        [StringValue("Attribute not found")]
        CKR_ATTRIB_NOT_FOUND = 0X800003F3,
        [StringValue("Unsupported Cryptoki version encountered")]
        CKR_UNSUPPORTED_CRYPTOKI_VERSION = 0X800003F4,
        /// <summary>
        /// CKR_NO_SLOTS is 0x800003F5, the base plus 1013. It sits between the version code at
        /// 0x800003F4 and the service code at 0x800003F6.
        /// </summary>
        [StringValue("No available slots detected")]
        CKR_NO_SLOTS = 0X800003F5,
        [StringValue("Service unavailable")]
        CKR_SERVICE_UNAVAILABLE = 0X800003F6,
        [StringValue("Content Already exists")]
        CKR_ALREADY_EXISTS = 0X800003F7,
        [StringValue("Available Space Exhausted")]
        CKR_SPACE_EXHAUSTED = 0X800003F8,
        [StringValue("Smart Card does not contain multiple applets")]
        CKR_NO_MUTIPLE_APPLETS = 0X800003F9,
        [StringValue("Search result ingnored")]
        CKR_IGNORE_SEARCH_RESULT = 0X800003FA,
        /// <summary>
        /// CKR_DATA_TRANSMISSION_FAILURE at 0x800003FB is the highest code that reports a result.
        /// CKR_MAX_RETURN_VALUE follows one above it at 0x800003FC and is larger than every other
        /// member, so every declared code compares below it, though not every value below it has a
        /// name.
        /// </summary>
        [StringValue("Data transmission failure")]
        CKR_DATA_TRANSMISSION_FAILURE = 0X800003FB,

        /* MAX */
        [StringValue("MAX RETURN VALUE")]
        CKR_MAX_RETURN_VALUE = 0X800003FC,
    }
}
