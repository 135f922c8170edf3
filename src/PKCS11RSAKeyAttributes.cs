/*
 * Builds the PKCS#11 attribute templates for an RSA key pair: one subclass fills the private half
 * and the other the public half, each from the same PKCS11RSAKeyPairArgs. Each attribute is made
 * by PKCS11CKAUtils.createAttribute and appended to a shared protected list, which getAttributes
 * copies out as an array. The calls run in order: initializeKeyAttributes once, then
 * getAttributes, then uninitializeKeyAttributes, which passes every entry to destroyAttribute and
 * sets the list to null. Failures are turned into a PKCS11ReturnCode and logged instead of being
 * thrown to the caller.
 */
using System;
using System.Collections;

using NLog;

namespace ZalmeVel
{
    public class PKCS11RSAKeyAttributes
    {
        /// <summary>
        /// Holds boxed CK_ATTRIBUTE values in the order they were added; it is null once
        /// uninitializeKeyAttributes has run.
        /// </summary>
        protected ArrayList _keyTemplate;
        /// <summary>
        /// Set to CKK_RSA in the constructor and written into each template as the CKA_KEY_TYPE
        /// value.
        /// </summary>
        protected uint _keyType;
        protected static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public PKCS11RSAKeyAttributes()
        {
            _keyType = (uint)CK_KEY_TYPE.CKK_RSA;
            _keyTemplate = new ArrayList();
        }

        /// <summary>
        /// The base class builds no template: it returns CKR_BAD_FUNCTION and leaves the list
        /// empty, so only the subclasses produce usable attributes.
        /// </summary>
        public virtual PKCS11ReturnCode initializeKeyAttributes(ref PKCS11RSAKeyPairArgs RSAKeyPairArgs)
        {
            return PKCS11ReturnCode.CKR_BAD_FUNCTION;
        }

        public virtual PKCS11ReturnCode uninitializeKeyAttributes()
        {
            PKCS11ReturnCode returnCode = PKCS11ReturnCode.CKR_OK;
            
            try
            {
                // Only this method sets the list to null, so a null list means the template was
                // already released, and the catch below reports that as CKR_HOST_MEMORY.
                if (_keyTemplate == null)
                {
                    throw new PKCS11Exception("Key Template ArrayList is null", PKCS11ReturnCode.CKR_HOST_MEMORY);
                }

                // Each entry goes through destroyAttribute and clear before the list itself is
                // emptied, while the entries are still reachable.
                for (int i = 0; i < _keyTemplate.Count; i++)
                {
                    CK_ATTRIBUTE currentAttribute = (CK_ATTRIBUTE)_keyTemplate[i];
                    PKCS11CKAUtils.destroyAttribute(ref currentAttribute);
                    currentAttribute.clear();
                }

                _keyTemplate.Clear();
                _keyTemplate = null;
            }
            catch (Exception ex)
            {
                string message = null;

                // The list is dropped on failure too, so partly released entries stay out of reach
                // of getAttributes; the null-conditional covers the case where the list was
                // already null.
                _keyTemplate?.Clear();
                _keyTemplate = null;

                // Because this is an exact type check, only PKCS11Exception keeps its own code;
                // any other exception, including a subclass of it, is reported as CKR_HOST_MEMORY.
                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    returnCode = (ex as PKCS11Exception).returnCode;
                    message = "PKCS#11 Exception Occurred - "
                        + ex.Message;
                }
                else
                {
                    returnCode = PKCS11ReturnCode.CKR_HOST_MEMORY;
                    message = "Exception Occurred - "
                        + ex.Message
                        + ".";
                }

                _logger.Error(message);
            }

            return returnCode;
        }

        /// <summary>
        /// ToArray with typeof(CK_ATTRIBUTE) works because boxing a non-null CK_ATTRIBUTE? stores a
        /// plain CK_ATTRIBUTE. The result is a new array in insertion order, and it needs a
        /// non-null list, so read it before uninitializeKeyAttributes.
        /// </summary>
        public virtual CK_ATTRIBUTE[] getAttributes
        {
            get { return _keyTemplate.ToArray(typeof(CK_ATTRIBUTE)) as CK_ATTRIBUTE[]; }
        }
    }

    public class PKCS11RSAPrivateKeyAttributes : PKCS11RSAKeyAttributes
    {
        private PKCS11RSAKeyPairArgs _keyArgs;

        public PKCS11RSAPrivateKeyAttributes() : base() { }

        /// <summary>
        /// Appends, in order, optional CKA_ID and CKA_LABEL, then CKA_TOKEN, CKA_PRIVATE,
        /// CKA_DECRYPT, CKA_SIGN and CKA_KEY_TYPE. With both optional flags set the template has 7
        /// entries, and without them 5. A failed createAttribute throws into the catch, which
        /// returns its code, and entries added before the failure stay in the list.
        /// </summary>
        public override PKCS11ReturnCode initializeKeyAttributes(ref PKCS11RSAKeyPairArgs keyArgs)
        {
            PKCS11ReturnCode returnCode = PKCS11ReturnCode.CKR_OK;
            CK_ATTRIBUTE? newAttribute = null;
            
            try
            {
                _keyArgs = keyArgs;

                if (_keyArgs.privateKeyFlags.HasFlag(CK_ATTRIBUTE_TYPE.CKA_ID))
                {
                    returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ID, _keyArgs.privateKeyID, out newAttribute);
                    if (returnCode != PKCS11ReturnCode.CKR_OK)
                    {
                        throw new PKCS11Exception("Failed to create 'CKA_ID' attribute", returnCode);
                    }
                    _keyTemplate.Add(newAttribute);
                }

                if (_keyArgs.privateKeyFlags.HasFlag(CK_ATTRIBUTE_TYPE.CKA_LABEL))
                {
                    // A set label flag with a null label adds nothing and is not an error; a
                    // non-null label is encoded as ASCII.
                    if (_keyArgs.privateKeyLabel != null)
                    {
                        returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_LABEL, _keyArgs.privateKeyLabel, System.Text.Encoding.ASCII, out newAttribute);
                        if (returnCode != PKCS11ReturnCode.CKR_OK)
                        {
                            throw new PKCS11Exception("Failed to create 'CKA_LABEL' attribute", returnCode);
                        }
                        _keyTemplate.Add(newAttribute);
                    }
                }

                // CKA_TOKEN and CKA_PRIVATE are always true, so the key is requested as a
                // persistent, private token object.
                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_TOKEN, true, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_TOKEN' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_PRIVATE, true, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_PRIVATE' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                // CKA_DECRYPT and CKA_SIGN are always present, each set true or false from
                // decryptSignFlags: with only CKA_SIGN flagged, the template carries
                // CKA_DECRYPT=false and CKA_SIGN=true.
                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_DECRYPT, _keyArgs.decryptSignFlags.HasFlag(CK_ATTRIBUTE_TYPE.CKA_DECRYPT), out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_DECRYPT' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_SIGN, _keyArgs.decryptSignFlags.HasFlag(CK_ATTRIBUTE_TYPE.CKA_SIGN), out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_SIGN' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_KEY_TYPE, _keyType, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_KEY_TYPE' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);
            }
            catch (Exception ex)
            {
                string message = null;

                // Same mapping as in uninitializeKeyAttributes, except that any other exception
                // becomes CKR_GENERAL_ERROR.
                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    returnCode = (ex as PKCS11Exception).returnCode;
                    message = "PKCS#11 Exception Occurred - "
                        + ex.Message;
                }
                else
                {
                    returnCode = PKCS11ReturnCode.CKR_GENERAL_ERROR;
                    message = "Exception Occurred - "
                        + ex.Message
                        + ".";
                }
                _logger.Error(message);
            }

            return returnCode;
        }
    }

    public class PKCS11RSAPublicKeyAttributes : PKCS11RSAKeyAttributes
    {
        private PKCS11RSAKeyPairArgs _keyArgs;
        private byte[] _publicExponent = null;

        public PKCS11RSAPublicKeyAttributes() : base() { }

        /// <summary>
        /// Builds the public half: optional CKA_ID and CKA_LABEL, then CKA_TOKEN, CKA_MODIFIABLE,
        /// CKA_ENCRYPT, CKA_VERIFY, CKA_KEY_TYPE, CKA_MODULUS_BITS and CKA_PUBLIC_EXPONENT, giving
        /// 7 to 9 entries. Unlike the private half, encrypt and verify are always true, and the key
        /// size and exponent go here because PKCS#11 key-pair generation reads the modulus length
        /// from the public template.
        /// </summary>
        public override PKCS11ReturnCode initializeKeyAttributes(ref PKCS11RSAKeyPairArgs keyArgs)
        {
            PKCS11ReturnCode returnCode = PKCS11ReturnCode.CKR_OK;
            CK_ATTRIBUTE? newAttribute = null;

            try
            {
                _keyArgs = keyArgs;
                // The public exponent is the same fixed three bytes for every key, and nothing in
                // keyArgs changes it.
                _publicExponent = new byte[3] { 0x01, 0x00, 0x01 };

                if (_keyArgs.publicKeyFlags.HasFlag(CK_ATTRIBUTE_TYPE.CKA_ID))
                {
                    returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ID, _keyArgs.publicKeyID, out newAttribute);
                    if (returnCode != PKCS11ReturnCode.CKR_OK)
                    {
                        throw new PKCS11Exception("Failed to create 'CKA_ID' attribute", returnCode);
                    }
                    _keyTemplate.Add(newAttribute);
                }

                if (_keyArgs.publicKeyFlags.HasFlag(CK_ATTRIBUTE_TYPE.CKA_LABEL))
                {
                    // As for the private key, a null label is skipped silently and a non-null one
                    // is encoded as ASCII.
                    if (_keyArgs.publicKeyLabel != null)
                    {
                        returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_LABEL, _keyArgs.publicKeyLabel, System.Text.Encoding.ASCII, out newAttribute);
                        if (returnCode != PKCS11ReturnCode.CKR_OK)
                        {
                            throw new PKCS11Exception("Failed to create 'CKA_LABEL' attribute", returnCode);
                        }
                        _keyTemplate.Add(newAttribute);
                    }
                }

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_TOKEN, true, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_TOKEN' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_MODIFIABLE, true, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_MODIFIABLE' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_ENCRYPT, true, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_ENCRYPT' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_VERIFY, true, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_VERIFY' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_KEY_TYPE, _keyType, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_KEY_TYPE' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                // keySize is passed as given, with no range check in this method.
                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_MODULUS_BITS, _keyArgs.keySize, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_MODULUS_BITS' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);

                returnCode = PKCS11CKAUtils.createAttribute(CK_ATTRIBUTE_TYPE.CKA_PUBLIC_EXPONENT, _publicExponent, out newAttribute);
                if (returnCode != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Failed to create 'CKA_PUBLIC_EXPONENT' attribute", returnCode);
                }
                _keyTemplate.Add(newAttribute);
            }
            catch (Exception ex)
            {
                string message = null;

                // Errors are mapped as in the private half: a PKCS11Exception keeps its own code
                // and anything else becomes CKR_GENERAL_ERROR. Partial entries remain in the list
                // for uninitializeKeyAttributes to release.
                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    returnCode = (ex as PKCS11Exception).returnCode;
                    message = "PKCS#11 Exception Occurred - "
                        + ex.Message;
                }
                else
                {
                    returnCode = PKCS11ReturnCode.CKR_GENERAL_ERROR;
                    message = "Exception Occurred - "
                        + ex.Message
                        + ".";
                }

                // Logs through a logger fetched on each call instead of the shared static one, so
                // the output goes to the logger named after this class, not after the base class.
                LogManager.GetCurrentClassLogger()?.Error(message);
            }

            return returnCode;
        }
    }
}
