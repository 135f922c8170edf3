namespace ZalmeVel
{
    /// <summary>
    /// Key types with their numbers from the PKCS#11 headers.
    /// </summary>
    public enum CK_KEY_TYPE : uint
    {
        CKK_RSA = 0x00000000,
    }
}
