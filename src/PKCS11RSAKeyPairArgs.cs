namespace ZalmeVel
{
    /// <summary>
    /// What the RSA key-pair templates are built from. The flags are tested with HasFlag:
    /// CKA_ID | CKA_LABEL asks for the ID and the label, CKA_DECRYPT | CKA_SIGN for both usages
    /// of the private key.
    /// </summary>
    public struct PKCS11RSAKeyPairArgs
    {
        /// <summary>
        /// The modulus size in bits, for example 2048.
        /// </summary>
        public uint keySize;
        public CK_ATTRIBUTE_TYPE privateKeyFlags;
        public CK_ATTRIBUTE_TYPE publicKeyFlags;
        public CK_ATTRIBUTE_TYPE decryptSignFlags;
        public byte[] privateKeyID;
        public byte[] publicKeyID;
        public string privateKeyLabel;
        public string publicKeyLabel;
    }
}
