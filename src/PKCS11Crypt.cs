using System;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;

namespace ZalmeVel
{
    /// <summary>
    /// Holds the object identifier strings as public static fields in dotted-decimal form, grouped
    /// by the arc they belong to.
    /// </summary>
    public class PKCS11Crypt
    {
        /// <summary>
        /// Creating an instance is never needed, since every member shown is static.
        /// </summary>
        public PKCS11Crypt() { }

        #region Public Keys
        // ----------------- PUBLIC KEYS -----------------
        #region PKCS RSA
        // Original Microsoft ASN preprocessor definitions
        /// <summary>PKCS OID</summary>
        public static string szOID_RSA = "1.2.840.113549";

        /// <summary>PKCS OID</summary>
        public static string szOID_PKCS = "1.2.840.113549.1";

        /// <summary>PKCS OID Hash</summary>
        public static string szOID_RSA_HASH = "1.2.840.113549.2";

        /// <summary>PKCS OID Encrypt</summary>
        public static string szOID_RSA_ENCRYPT = "1.2.840.113549.3";

        /// <summary>PKCS OID 1</summary>
        public static string szOID_PKCS_1 = "1.2.840.113549.1.1";

        /// <summary>PKCS OID 2</summary>
        public static string szOID_PKCS_2 = "1.2.840.113549.1.2";

        /// <summary>PKCS OID 3</summary>
        public static string szOID_PKCS_3 = "1.2.840.113549.1.3";

        /// <summary>PKCS OID 4</summary>
        public static string szOID_PKCS_4 = "1.2.840.113549.1.4";

        /// <summary>PKCS OID 5</summary>
        public static string szOID_PKCS_5 = "1.2.840.113549.1.5";

        /// <summary>PKCS OID 6</summary>
        public static string szOID_PKCS_6 = "1.2.840.113549.1.6";

        /// <summary>PKCS OID 7</summary>
        public static string szOID_PKCS_7 = "1.2.840.113549.1.7";

        /// <summary>PKCS OID 8</summary>
        public static string szOID_PKCS_8 = "1.2.840.113549.1.8";

        /// <summary>PKCS OID 9</summary>
        public static string szOID_PKCS_9 = "1.2.840.113549.1.9";

        /// <summary>PKCS OID 10</summary>
        public static string szOID_PKCS_10 = "1.2.840.113549.1.10";

        /// <summary>PKCS OID 12</summary>
        public static string szOID_PKCS_12 = "1.2.840.113549.1.12";

        /* PKCS #1 OIDs */
        /// <summary>PKCS OID PublicKey RSA</summary>
        public static string szOID_RSA_RSA = "1.2.840.113549.1.1.1";

        /// <summary>PKCS OID md2 RSA Digest</summary>
        public static string szOID_RSA_MD2RSA = "1.2.840.113549.1.1.2";

        /// <summary>PKCS OID md4 RSA Digest</summary>
        public static string szOID_RSA_MD4RSA = "1.2.840.113549.1.1.3";

        /// <summary>PKCS OID md5 RSA Digest</summary>
        public static string szOID_RSA_MD5RSA = "1.2.840.113549.1.1.4";

        /// <summary>PKCS OID sha1 RSA Digest</summary>
        public static string szOID_RSA_SHA1RSA = "1.2.840.113549.1.1.5";

        /// <summary>PKCS OID set rsa Encryption</summary>
        public static string szOID_RSA_SETOAEP_RSA = "1.2.840.113549.1.1.6";

        /// <summary>PKCS OID RSAES OAEP</summary>
        public static string szOID_RSAES_OAEP = "1.2.840.113549.1.1.7";

        /// <summary>PKCS OID RSA MG F1</summary>
        public static string szOID_RSA_MGF1 = "1.2.840.113549.1.1.8";

        /// <summary>PKCS OID RSA Specified</summary>
        public static string szOID_RSA_PSPECIFIED = "1.2.840.113549.1.1.9";

        /// <summary>PKCS OID RSA SSA PSS</summary>
        public static string szOID_RSA_SSA_PSS = "1.2.840.113549.1.1.10";

        /// <summary>SHA256 with RSA encryption</summary>
        /// <remarks><b>RFC 3447</b>: sha256withRSAEncryption OBJECT IDENTIFIER ::= {pkcs-1 11}</remarks>
        public static string szOID_RSA_SHA256RSA = "1.2.840.113549.1.1.11";

        /// <summary>SHA384 with RSA encryption</summary>
        /// <remarks><b>RFC 3447</b>: sha384withRSAEncryption OBJECT IDENTIFIER ::= {pkcs-1 12}</remarks>
        public static string szOID_RSA_SHA384RSA = "1.2.840.113549.1.1.12";

        /// <summary>SHA512 with RSA encryption</summary>
        /// <remarks><b>RFC 3447</b>: sha512withRSAEncryption OBJECT IDENTIFIER ::= {pkcs-1 13}</remarks>
        public static string szOID_RSA_SHA512RSA = "1.2.840.113549.1.1.13";

        /// <summary>PKCS OID DH RSA</summary>
        public static string szOID_RSA_DH = "1.2.840.113549.1.3.1";

        /* PKCS #7 OIDs */
        /// <summary>PKCS OID RSA data</summary>
        public static string szOID_RSA_data = "1.2.840.113549.1.7.1";

        /// <summary>PKCS OID RSA Signed Data</summary>
        public static string szOID_RSA_signedData = "1.2.840.113549.1.7.2";

        /// <summary>PKCS OID RSA Enveloped Data</summary>
        public static string szOID_RSA_envelopedData = "1.2.840.113549.1.7.3";

        /// <summary>PKCS OID RSA Signed and Enveloped Data</summary>
        public static string szOID_RSA_signEnvData = "1.2.840.113549.1.7.4";

        /// <summary>PKCS OID RSA Digest Data</summary>
        public static string szOID_RSA_digestedData = "1.2.840.113549.1.7.5";

        /// <summary>PKCS OID RSA Hashed Data</summary>
        public static string szOID_RSA_hashedData = "1.2.840.113549.1.7.5";

        /// <summary>PKCS OID RSA Encrypted Data</summary>
        public static string szOID_RSA_encryptedData = "1.2.840.113549.1.7.6";

        /* PKCS #9 OIDs */
        /// <summary>PKCS OID PKCS 9 Email Address</summary>
        public static string szOID_RSA_emailAddr = "1.2.840.113549.1.9.1";

        /// <summary>PKCS OID RSA unstructured Name</summary>
        public static string szOID_RSA_unstructName = "1.2.840.113549.1.9.2";

        /// <summary>PKCS OID RSA Content Type</summary>
        public static string szOID_RSA_contentType = "1.2.840.113549.1.9.3";

        /// <summary>PKCS OID RSA Message Digest</summary>
        public static string szOID_RSA_messageDigest = "1.2.840.113549.1.9.4";

        /// <summary>PKCS OID RSA Signing Time</summary>
        public static string szOID_RSA_signingTime = "1.2.840.113549.1.9.5";

        /// <summary>PKCS OID RSA Counter Signature</summary>
        public static string szOID_RSA_counterSign = "1.2.840.113549.1.9.6";

        /// <summary>PKCS OID RSA Challenge Password</summary>
        public static string szOID_RSA_challengePwd = "1.2.840.113549.1.9.7";

        /// <summary>PKCS OID RSA unstructured Address</summary>
        public static string szOID_RSA_unstructAddr = "1.2.840.113549.1.9.8";

        /// <summary>PKCS OID RSA Extended Certificate Attributes</summary>
        public static string szOID_RSA_extCertAttrs = "1.2.840.113549.1.9.9";

        /// <summary>PKCS 9 certificate extension attribute ID</summary>
        public static string szOID_RSA_certExtensions = "1.2.840.113549.1.9.14";

        /// <summary>Extended Attribute that encodes the list of SMIME Capabilities of the signer.</summary>
        public static string szOID_RSA_SMIMECapabilities = "1.2.840.113549.1.9.15";

        /// <summary>PKCS OID RSA Prefer Signed Data</summary>
        public static string szOID_RSA_preferSignedData = "1.2.840.113549.1.9.15.1";

        /* TimeStampToken Attribute */
        /// <summary>PKCS OID timestamp token</summary>
        /// <remarks>cryptography.stanford.edu says : TST implements RFC3161 TimeStampToken</remarks>
        public static string szOID_TIMESTAMP_TOKEN = "1.2.840.113549.1.9.16.1.4";

        /// <summary>RFC3161 counter sign</summary>
        public static string szOID_RFC3161_counterSign = "1.3.6.1.4.1.311.3.3.1";

        /// <summary>Indicates the cryptographic algorithms for which signing using ESDH is authorized. This field is a profile of the capabilities attribute.</summary>
        public static string szOID_RSA_SMIMEalg = "1.2.840.113549.1.9.16.3";

        /// <summary>Indicates the cryptographic algorithms for which signing using ESDH is authorized. This field is a profile of the capabilities attribute.</summary>
        public static string szOID_RSA_SMIMEalgESDH = "1.2.840.113549.1.9.16.3.5";

        /// <summary>Indicates the cryptographic algorithms for which key wrap using CMS 3DES is authorized.</summary>
        public static string szOID_RSA_SMIMEalgCMS3DESwrap = "1.2.840.113549.1.9.16.3.6";

        /// <summary>Indicates the cryptographic algorithms for which key wrap using CMS RC2 is authorized.</summary>
        public static string szOID_RSA_SMIMEalgCMSRC2wrap = "1.2.840.113549.1.9.16.3.7";
        /* Digest Algorithms */
        /// <summary>PKCS OID md2 Signing Method</summary>
        public static string szOID_RSA_MD2 = "1.2.840.113549.2.2";

        /// <summary>PKCS OID md4 Signing Method</summary>
        public static string szOID_RSA_MD4 = "1.2.840.113549.2.4";

        /// <summary>PKCS OID md5 Signing Method</summary>
        public static string szOID_RSA_MD5 = "1.2.840.113549.2.5";

        /* Encryption Algorithms */
        /// <summary>PKCS OID RC2 CBC</summary>
        public static string szOID_RSA_RC2CBC = "1.2.840.113549.3.2";

        /// <summary>PKCS OID RC4 Key</summary>
        public static string szOID_RSA_RC4 = "1.2.840.113549.3.4";

        /// <summary>PKCS OID 3DES CBC</summary>
        public static string szOID_RSA_DES_EDE3_CBC = "1.2.840.113549.3.7";

        /// <summary>PKCS OID RC5 cbc pad</summary>
        public static string szOID_RSA_RC5_CBCPad = "1.2.840.113549.3.9";

        /* ANSI X9.42 and X9.57 OIDs */
        /// <summary>ANSI X9.42 OID</summary>
        public static string szOID_ANSI_X942 = "1.2.840.10046";

        /// <summary>ANSI X9.42 Diffie-Hellman</summary>
        public static string szOID_ANSI_X942_DH = "1.2.840.10046.2.1";

        /// <summary>ANSI X9.57 OID</summary>
        public static string szOID_X957 = "1.2.840.10040";

        /// <summary>ANSI X9.57 DSA</summary>
        public static string szOID_X957_DSA = "1.2.840.10040.4.1";

        /// <summary>ANSI X9.57 DSA with SHA1</summary>
        public static string szOID_X957_SHA1DSA = "1.2.840.10040.4.3";

        /// <summary>EC asn1 block for public key</summary>
        public static string szOID_ECC_PUBLIC_KEY = "1.2.840.10045.2.1";

        /*  Elliptic Curve OIDs*/
        /// <summary>OID of Elliptic Curve curve P-256</summary>
        public static string szOID_ECC_CURVE_P256 = "1.2.840.10045.3.1.7";

        /// <summary>OID of Elliptic Curve curve P-384</summary>
        public static string szOID_ECC_CURVE_P384 = "1.3.132.0.34";

        /// <summary>OID of Elliptic Curve curve P-521</summary>
        public static string szOID_ECC_CURVE_P521 = "1.3.132.0.35";

        /// <summary>EC Digital signature algorithm using SHA1</summary>
        public static string szOID_ECDSA_SHA1 = "1.2.840.10045.4.1";

        /// <summary>EC digital signature algorithm</summary>
        public static string szOID_ECDSA_SPECIFIED = "1.2.840.10045.4.3";

        /// <summary>ECDSA with SHA256</summary>
        public static string szOID_ECDSA_SHA256 = "1.2.840.10045.4.3.2";

        /// <summary>ECDSA with SHA384</summary>
        public static string szOID_ECDSA_SHA384 = "1.2.840.10045.4.3.3";

        /// <summary>ECDSA with SHA512</summary>
        public static string szOID_ECDSA_SHA512 = "1.2.840.10045.4.3.4";

        // HighAssurance Elements OIDs
        /// <summary>AES 128 CBC</summary>
        public static string szOID_NIST_AES128_CBC = "2.16.840.1.101.3.4.1.2";

        /// <summary>AES 192 CBC</summary>
        public static string szOID_NIST_AES192_CBC = "2.16.840.1.101.3.4.1.22";

        /// <summary>AES 256 CBC</summary>
        public static string szOID_NIST_AES256_CBC = "2.16.840.1.101.3.4.1.42";

        /// <summary>AES 128 WRAP</summary>
        public static string szOID_NIST_AES128_WRAP = "2.16.840.1.101.3.4.1.5";

        /// <summary>AES 192 WRAP</summary>
        public static string szOID_NIST_AES192_WRAP = "2.16.840.1.101.3.4.1.25";

        /// <summary>AES 256 WRAP</summary>
        public static string szOID_NIST_AES256_WRAP = "2.16.840.1.101.3.4.1.45";

        /// <summary>Diffie-Hellman SHA-1 key derivation</summary>
        public static string szOID_DH_SINGLE_PASS_STDDH_SHA1_KDF = "1.3.133.16.840.63.0.2";

        /// <summary>Diffie-Hellman SHA-256 key derivation</summary>
        /// <remark><i>Source oid.missouri.edu</i></remark>
        public static string szOID_DH_SINGLE_PASS_STDDH_SHA256_KDF = "1.3.132.1.11.1";

        /// <summary>Diffie-Hellman SHA-384 key derivation</summary>
        /// <remark><i>Source oid.missouri.edu</i></remark>
        public static string szOID_DH_SINGLE_PASS_STDDH_SHA384_KDF = "1.3.132.1.11.2";

        //Algorithm OIDs
        // Public OIW Algorithm OIDs.
        /// <summary>DS OID</summary>
        public static string szOID_DS = "2.5";

        /// <summary>DC Algorithm</summary>
        public static string szOID_DSALG = "2.5.8";

        /// <summary>DC Algorithm CRPT</summary>
        public static string szOID_DSALG_CRPT = "2.5.8.1";

        /// <summary>DC Algorithm Hash</summary>
        public static string szOID_DSALG_HASH = "2.5.8.2";

        /// <summary>Algorith DC Sign</summary>
        public static string szOID_DSALG_SIGN = "2.5.8.3";

        /// <summary>Algorith DC RSA</summary>
        public static string szOID_DSALG_RSA = "2.5.8.1.1";

        // Microsoft OIW Open Systems Initiative
        /// <summary>OIW OID</summary>
        public static string szOID_OIW = "1.3.14";

        /// <summary>OIW security OID</summary>
        public static string szOID_OIWSEC = "1.3.14.3.2";

        /// <summary>OIW security OID md4 RSA</summary>
        public static string szOID_OIWSEC_md4RSA = "1.3.14.3.2.2";

        /// <summary>OIW security OID md5 RSA</summary>
        public static string szOID_OIWSEC_md5RSA = "1.3.14.3.2.3";

        /// <summary>OIW security OID md4 RSA</summary>
        public static string szOID_OIWSEC_md4RSA2 = "1.3.14.3.2.4";

        /// <summary>OIW security OID des ECB</summary>
        public static string szOID_OIWSEC_desECB = "1.3.14.3.2.6";

        /// <summary>OIW security OID des CBC</summary>
        public static string szOID_OIWSEC_desCBC = "1.3.14.3.2.7";

        /// <summary>OIW security OID des OFB</summary>
        public static string szOID_OIWSEC_desOFB = "1.3.14.3.2.8";

        /// <summary>OIW security OID des CFB</summary>
        public static string szOID_OIWSEC_desCFB = "1.3.14.3.2.9";

        /// <summary>OIW security OID des MAC</summary>
        public static string szOID_OIWSEC_desMAC = "1.3.14.3.2.10";

        /// <summary>OIW security OID RSA Sign</summary>
        public static string szOID_OIWSEC_rsaSign = "1.3.14.3.2.11";

        /// <summary>OIW security OID Digital Signature Algorithm</summary>
        public static string szOID_OIWSEC_dsa = "1.3.14.3.2.12";

        /// <summary>OIW security OID shaDSA</summary>
        public static string szOID_OIWSEC_shaDSA = "1.3.14.3.2.13";

        /// <summary>OIW security OID mdc 2 RSA</summary>
        public static string szOID_OIWSEC_mdc2RSA = "1.3.14.3.2.14";

        /// <summary>OIW security OID sha RSA</summary>
        public static string szOID_OIWSEC_shaRSA = "1.3.14.3.2.15";

        /// <summary>OIW security OID dh Common Modulus</summary>
        public static string szOID_OIWSEC_dhCommMod = "1.3.14.3.2.16";

        /// <summary>OIW security OID des ede</summary>
        public static string szOID_OIWSEC_desEDE = "1.3.14.3.2.17";

        /// <summary>OIW security OID sha1</summary>
        public static string szOID_OIWSEC_sha = "1.3.14.3.2.18";

        /// <summary>OIW security OID mdc 2</summary>
        public static string szOID_OIWSEC_mdc2 = "1.3.14.3.2.19";

        /// <summary>OIW security OID DS Common</summary>
        public static string szOID_OIWSEC_dsaComm = "1.3.14.3.2.20";

        /// <summary>OIW security OID DS Common SHA</summary>
        public static string szOID_OIWSEC_dsaCommSHA = "1.3.14.3.2.21";

        /// <summary>OIW security OID RSA Encryption Key Exchange Algorithm</summary>
        public static string szOID_OIWSEC_rsaXchg = "1.3.14.3.2.22";

        /// <summary>OIW security OID Hash Seal</summary>
        public static string szOID_OIWSEC_keyHashSeal = "1.3.14.3.2.23";

        /// <summary>OIW security OID MD 2 RSA Sign</summary>
        public static string szOID_OIWSEC_md2RSASign = "1.3.14.3.2.24";

        /// <summary>OIW security OID MD 5 RSA Sign</summary>
        public static string szOID_OIWSEC_md5RSASign = "1.3.14.3.2.25";

        /// <summary>OIW security OID SHA1</summary>
        public static string szOID_OIWSEC_sha1 = "1.3.14.3.2.26";

        /// <summary>OIW security OID SHA1 DS A</summary>
        public static string szOID_OIWSEC_dsaSHA1 = "1.3.14.3.2.27";

        /// <summary>OIW security OID SHA 1 DS A Common</summary>
        public static string szOID_OIWSEC_dsaCommSHA1 = "1.3.14.3.2.28";

        /// <summary>OIW security OID SHA RSA SIGN</summary>
        public static string szOID_OIWSEC_sha1RSASign = "1.3.14.3.2.29";

        /// <summary>OIW Directory usage OID</summary>
        public static string szOID_OIWDIR = "1.3.14.7.2";

        /// <summary>OIW CRPT usage OID</summary>
        public static string szOID_OIWDIR_CRPT = "1.3.14.7.2.1";

        /// <summary>OIW Hash usage OID</summary>
        public static string szOID_OIWDIR_HASH = "1.3.14.7.2.2";

        /// <summary>OIW Sign usage OID</summary>
        public static string szOID_OIWDIR_SIGN = "1.3.14.7.2.3";

        /// <summary>OIW Directory Hash MD 2</summary>
        public static string szOID_OIWDIR_md2 = "1.3.14.7.2.2.1";

        /// <summary>OIW Directory MD 2 RSA</summary>
        public static string szOID_OIWDIR_md2RSA = "1.3.14.7.2.3.1";

        // INFOSEC Algorithm OIDs
        /// <summary>INFOSEC OID</summary>
        public static string szOID_INFOSEC = "2.16.840.1.101.2.1";

        /// <summary>INFOSEC SDNS Signature</summary>
        public static string szOID_INFOSEC_sdnsSignature = "2.16.840.1.101.2.1.1.1";

        /// <summary>INFOSEC MOSAIC Signature</summary>
        public static string szOID_INFOSEC_mosaicSignature = "2.16.840.1.101.2.1.1.2";

        /// <summary>INFOSEC SDNS Confidentiality</summary>
        public static string szOID_INFOSEC_sdnsConfidentiality = "2.16.840.1.101.2.1.1.3";

        /// <summary>INFOSEC MOSAIC Confidentiality</summary>
        public static string szOID_INFOSEC_mosaicConfidentiality = "2.16.840.1.101.2.1.1.4";

        /// <summary>INFOSEC SDNS Integrity</summary>
        public static string szOID_INFOSEC_sdnsIntegrity = "2.16.840.1.101.2.1.1.5";

        /// <summary>INFOSEC MOSAIC Integrity</summary>
        public static string szOID_INFOSEC_mosaicIntegrity = "2.16.840.1.101.2.1.1.6";

        /// <summary>INFOSEC SDNS Token Protection</summary>
        public static string szOID_INFOSEC_sdnsTokenProtection = "2.16.840.1.101.2.1.1.7";

        /// <summary>INFOSEC MOSAIC Token Protection</summary>
        public static string szOID_INFOSEC_mosaicTokenProtection = "2.16.840.1.101.2.1.1.8";

        /// <summary>INFOSEC SDNS Key Management</summary>
        public static string szOID_INFOSEC_sdnsKeyManagement = "2.16.840.1.101.2.1.1.9";

        /// <summary>INFOSEC MOSAIC Key Management</summary>
        public static string szOID_INFOSEC_mosaicKeyManagement = "2.16.840.1.101.2.1.1.10";

        /// <summary>INFOSEC SDNS KM or Sig</summary>
        public static string szOID_INFOSEC_sdnsKMandSig = "2.16.840.1.101.2.1.1.11";

        /// <summary>INFOSEC MOSAIC KM or Sign</summary>
        public static string szOID_INFOSEC_mosaicKMandSig = "2.16.840.1.101.2.1.1.12";

        /// <summary>INFOSEC Suite A Signature</summary>
        public static string szOID_INFOSEC_SuiteASignature = "2.16.840.1.101.2.1.1.13";

        /// <summary>INFOSEC Suite A Conf</summary>
        public static string szOID_INFOSEC_SuiteAConfidentiality = "2.16.840.1.101.2.1.1.14";

        /// <summary>INFOSEC Suite A Integrety</summary>
        public static string szOID_INFOSEC_SuiteAIntegrity = "2.16.840.1.101.2.1.1.15";

        /// <summary>INFOSEC suite A token protection</summary>
        public static string szOID_INFOSEC_SuiteATokenProtection = "2.16.840.1.101.2.1.1.16";

        /// <summary>INFOSEC suite A provisional key mgngt</summary>
        public static string szOID_INFOSEC_SuiteAKeyManagement = "2.16.840.1.101.2.1.1.17";

        /// <summary>INFOSEC suite A Key Management Sign</summary>
        public static string szOID_INFOSEC_SuiteAKMandSig = "2.16.840.1.101.2.1.1.18";

        /// <summary>INFOSEC Mosaic Updated Signature</summary>
        public static string szOID_INFOSEC_mosaicUpdatedSig = "2.16.840.1.101.2.1.1.19";

        /// <summary>INFOSEC Mosaic Key management updated</summary>
        public static string szOID_INFOSEC_mosaicKMandUpdSig = "2.16.840.1.101.2.1.1.20";

        /// <summary>INFOSEC Mosaic Integrit updated</summary>
        public static string szOID_INFOSEC_mosaicUpdatedInteg = "2.16.840.1.101.2.1.1.21";
        #endregion

        #region OIDs of Hashing algorithms
        /// <summary>
        /// SHA-256 digest algorithm identifier under the NIST hash-algorithm arc
        /// 2.16.840.1.101.3.4.2.
        /// </summary>
        public static string szOID_NIST_sha256 = "2.16.840.1.101.3.4.2.1";

        /// <summary>
        /// SHA-384 digest algorithm identifier, the next sibling of SHA-256 under the same arc.
        /// </summary>
        public static string szOID_NIST_sha384 = "2.16.840.1.101.3.4.2.2";

        /// <summary>
        /// SHA-512 digest algorithm identifier, the third entry under the same NIST hash arc.
        /// </summary>
        public static string szOID_NIST_sha512 = "2.16.840.1.101.3.4.2.3";
        #endregion
        // ----------------- END PUBLIC KEYS -----------------
        #endregion
    }
}
