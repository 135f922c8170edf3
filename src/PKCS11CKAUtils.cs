/*
 * Builds PKCS#11 attribute structs whose values sit in unmanaged memory, frees that memory again,
 * and reads attribute values of a token object through a PKCS11Wrapper. The value-taking
 * createAttribute overloads turn a bool, int, uint, string or byte array into bytes and hand them
 * to internalCreateAttribute, which allocates an unmanaged buffer and writes the bytes into it.
 * destroyAttribute and destroyAttributes release such buffers. The template builders return
 * attributes with no buffer, the shape getObjectAttributeValues needs for its first, length-only
 * call before it allocates and fills each value. Every public method except the template builders
 * reports through a PKCS11ReturnCode, turning caught exceptions into codes and logging them
 * through the one shared static logger.
 */
using System;
using System.Text;

using NLog;
using TaltaRen;
 

namespace ZalmeVel
{
    /// <summary>
    /// All members are static and the only state is the logger, so nothing needs to be set up
    /// before a call. An attribute handed out by a create method belongs to the caller until it is
    /// passed to a destroy method.
    /// </summary>
    public class PKCS11CKAUtils
    {
        /// <summary>
        /// Shared by every method. Failures are written here as Error entries and per-item problems
        /// in the batch methods as Warn entries, while the caller only ever sees the return code.
        /// </summary>
        protected static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        #region Public Methods for Creation and Destruction of Attributes
        /// <summary>
        /// Makes an attribute that carries only a type, with no buffer and zero length. Nothing is
        /// allocated, so destroying it later frees nothing. This is the shape a length query uses,
        /// where the token fills in ulValueLen.
        /// </summary>
        public static PKCS11ReturnCode createAttribute(CK_ATTRIBUTE_TYPE type, out CK_ATTRIBUTE? outAttrib)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;
            
            // Set before the try so the out parameter is assigned on every path. The create
            // methods leave it null whenever they return anything other than CKR_OK.
            outAttrib = null;
            
            try
            {
                outAttrib = new CK_ATTRIBUTE()
                {
                    type = type,
                    pValue = IntPtr.Zero,
                    ulValueLen = 0
                };
            }
            catch (Exception ex)
            {
                outAttrib = null;
                
                retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;
                
                _logger.Error("Exception Occurred - " + ex.Message + ".");
            }

            return retVal;

        }
        /// <summary>
        /// Encodes bVal with ConversionUtilities.boolToByteArray and stores those bytes in a new
        /// unmanaged buffer. On CKR_OK the caller owns that buffer and must release it with
        /// destroyAttribute or destroyAttributes.
        /// </summary>
        public static PKCS11ReturnCode createAttribute(CK_ATTRIBUTE_TYPE type, bool bVal, out CK_ATTRIBUTE? outAttrib)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;

            outAttrib = null;
            
            try
            {
                byte[] baVal = null;

                CK_ATTRIBUTE? attrib = null;

                baVal = ConversionUtilities.boolToByteArray(bVal);

                // A non-OK code from the internal step is rethrown as a PKCS11Exception so the
                // shared catch below logs it and returns that same code. For example,
                // CKA_VDA_INVALID comes back as CKR_ATTRIBUTE_TYPE_INVALID.
                retVal = internalCreateAttribute(type, baVal, out attrib);
                
                if (retVal != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Error occured while creating attribute", retVal);
                }
                
                // Assigned only after success, so a failed call never hands out a partly built
                // attribute.
                outAttrib = attrib;
            }
            catch (Exception ex)
            {
                outAttrib = null;

                string sException = null;
                
                // The type test is exact. Only a PKCS11Exception itself keeps its own return code;
                // any other exception, including a type derived from PKCS11Exception, becomes
                // CKR_GENERAL_ERROR.
                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;
                    
                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;
                    
                    sException = "Exception Occurred - " + ex.Message + ".";
                }
                
                _logger.Error(sException);
            }

            return retVal;

        }

        /// <summary>
        /// Same flow as the bool overload, but the bytes come from
        /// ConversionUtilities.Int32ToByteArray. Their layout and length are whatever that helper
        /// produces.
        /// </summary>
        public static PKCS11ReturnCode createAttribute(CK_ATTRIBUTE_TYPE type, int intVal, out CK_ATTRIBUTE? outAttrib)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;
            
            outAttrib = null;
            
            try
            {
                byte[] baVal = null;
                
                CK_ATTRIBUTE? attrib = null;

                baVal = ConversionUtilities.Int32ToByteArray(intVal);

                retVal = internalCreateAttribute(type, baVal, out attrib);
                
                if (retVal != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Error occured while creating attribute", retVal);
                }
                
                outAttrib = attrib;
            }
            catch (Exception ex)
            {
                outAttrib = null;

                string sException = null;
                
                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;
                    
                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;
                    
                    sException = "Exception Occurred - " + ex.Message + ".";
                }
                
                _logger.Error(sException);
            }

            return retVal;

        }

        /// <summary>
        /// Same flow again, with bytes from ConversionUtilities.UInt32ToByteArray instead of the
        /// signed converter.
        /// </summary>
        public static PKCS11ReturnCode createAttribute(CK_ATTRIBUTE_TYPE type, uint uintVal, out CK_ATTRIBUTE? outAttrib)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;
            
            outAttrib = null;
            
            try
            {
                byte[] baVal = null;
                
                CK_ATTRIBUTE? attrib = null;

                baVal = ConversionUtilities.UInt32ToByteArray(uintVal);

                retVal = internalCreateAttribute(type, baVal, out attrib);
                
                if (retVal != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Error occured while creating attribute", retVal);
                }
                
                outAttrib = attrib;
            }
            catch (Exception ex)
            {
                outAttrib = null;

                string sException = null;
                
                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;
                    
                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;
                    
                    sException = "Exception Occurred - " + ex.Message + ".";
                }
                
                _logger.Error(sException);
            }

            return retVal;

        }

        /// <summary>
        /// Converts strVal into bytes according to encode and stores them in a new unmanaged
        /// buffer. A null string fails with CKR_ARGUMENTS_BAD before any conversion. An empty
        /// string is not rejected here and goes to the converter as it is.
        /// </summary>
        public static PKCS11ReturnCode createAttribute(CK_ATTRIBUTE_TYPE type, string strVal, Encoding encode, out CK_ATTRIBUTE? outAttrib)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;
            
            outAttrib = null;
            
            try
            {
                byte[] baVal = null;
                
                CK_ATTRIBUTE? attrib = null;

                if (strVal == null)
                {
                    throw new PKCS11Exception("string argument is invalid", PKCS11ReturnCode.CKR_ARGUMENTS_BAD);
                }
                
                // Encoding does not overload ==, so this is a reference comparison: only the
                // Encoding.ASCII and Encoding.UTF8 instances themselves are accepted. Any other
                // encoding object, including a separately created UTF8Encoding, ends in
                // CKR_ARGUMENTS_BAD.
                if (encode == Encoding.ASCII)
                {
                    baVal = ConversionUtilities.UTF8StringToASCIIByteArray(strVal);
                }
                else if (encode == Encoding.UTF8)
                {
                    baVal = ConversionUtilities.UTF8StringToByteArray(strVal);
                }
                else
                {
                    // Unsupported encodings fail before the allocation step, so this path leaves
                    // nothing to free.
                    throw new PKCS11Exception("Encoding Type not supported.", PKCS11ReturnCode.CKR_ARGUMENTS_BAD);
                }

                retVal = internalCreateAttribute(type, baVal, out attrib);
                
                if (retVal != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Error occured while creating attribute", retVal);
                }
                
                outAttrib = attrib;
                
            }
            catch (Exception ex)
            {
                outAttrib = null;

                string sException = null;

                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }

        /// <summary>
        /// Passes value to internalCreateAttribute with no conversion. A null array is rejected
        /// here with CKR_ARGUMENTS_BAD and logged once by this catch.
        /// </summary>
        public static PKCS11ReturnCode createAttribute(CK_ATTRIBUTE_TYPE type, byte[] value, out CK_ATTRIBUTE? outAttrib)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;

            outAttrib = null;
            
            try
            {
                CK_ATTRIBUTE? attrib = null;
            
                if (value == null)
                {
                    throw new PKCS11Exception("byte array argument is invalid", PKCS11ReturnCode.CKR_ARGUMENTS_BAD);
                }

                retVal = internalCreateAttribute(type, value, out attrib);
                
                if (retVal != PKCS11ReturnCode.CKR_OK)
                {
                    throw new PKCS11Exception("Error occured while creating attribute", retVal);
                }
                
                outAttrib = attrib;
                
            }
            catch (Exception ex)
            {
                outAttrib = null;

                string sException = null;

                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }

        /// <summary>
        /// Frees every attribute in the array in place through destroyAttribute. It keeps going
        /// after a failure so one bad entry does not leave the rest allocated.
        /// </summary>
        public static PKCS11ReturnCode destroyAttributes(ref CK_ATTRIBUTE[] attributes)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;

            int iFailcount = 0;
            
            try
            {
                // A null array fails with CKR_ARGUMENTS_BAD and frees nothing. An empty array
                // loops zero times and returns CKR_OK.
                if (attributes == null)
                {
                    throw new PKCS11Exception("CKR_ATTRIBUTE array is invalid", PKCS11ReturnCode.CKR_ARGUMENTS_BAD);
                }

                // retVal is overwritten on each pass, so after the loop it only reflects the last
                // entry; the failure count, not retVal, decides the outcome.
                for (int iLoop = 0; iLoop < attributes.Length; iLoop++)
                {
                    // Passing the array element by ref lets destroyAttribute free and clear the
                    // entry inside the caller's array rather than a copy of it.
                    retVal = PKCS11CKAUtils.destroyAttribute(ref attributes[iLoop]);

                    if (retVal != PKCS11ReturnCode.CKR_OK)
                    {
                        iFailcount++;
                        _logger.Warn(String.Format("Failed to destroy Attribute Type {0}.", attributes[iLoop].type));
                    }

                }

                // Any failure turns the whole call into CKR_HOST_MEMORY, even if the last entry
                // succeeded. With two failures the message reads "Failed to destroy 2 attributes";
                // with one it reads "Failed to destroy 1 attribute".
                if (iFailcount > 0)
                {
                    throw new PKCS11Exception(String.Format("Failed to destroy {0} attribute{1}", iFailcount, iFailcount > 1 ? "s" : ""), PKCS11ReturnCode.CKR_HOST_MEMORY);
                }
                
            }
            catch (Exception ex)
            {
                string sException = null;

                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }

        /// <summary>
        /// Frees the unmanaged buffer of one attribute and clears it, acting on the caller's struct
        /// through ref. An entry whose pointer is already zero only gets cleared, such as one from
        /// the buffer-less createAttribute or one skipped by getObjectAttributeValues.
        /// </summary>
        public static PKCS11ReturnCode destroyAttribute(ref CK_ATTRIBUTE attribute)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;
            
            try
            {
                // The zero check keeps FreeMemory from being called for entries that never
                // received a buffer.
                if (attribute.pValue != IntPtr.Zero)
                {
                    UnmanagedMemoryUtils.FreeMemory(ref attribute.pValue);
                }
                
                attribute.clear();
                
            }
            catch (Exception ex)
            {
                string sException = null;
                
                // clear() runs here as well, so the attribute is cleared whether or not freeing
                // threw.
                attribute.clear();

                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }

        /*
         * the destroyAttributes will destroy the unmanaged memory allocated to each
         * non-null Attribute in the array and clear the Attribute
         */
        public static PKCS11ReturnCode destroyAttributes(ref CK_ATTRIBUTE?[] attributes)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;

            int iFailcount = 0;
            
            try
            {
                if (attributes == null)
                {
                    throw new PKCS11Exception("CKR_ATTRIBUTE array is invalid", PKCS11ReturnCode.CKR_ARGUMENTS_BAD);
                }

                for (int iLoop = 0; iLoop < attributes.Length; iLoop++)
                {
                    // Null entries are skipped and not counted. For [a, null, b], destroyAttribute
                    // is called twice and the result depends only on those two calls.
                    if (attributes[iLoop] != null)
                    {
                        // Resolves to the CK_ATTRIBUTE? overload, which writes the cleared value
                        // back into this array slot.
                        retVal = PKCS11CKAUtils.destroyAttribute(ref attributes[iLoop]);

                        if (retVal != PKCS11ReturnCode.CKR_OK)
                        {
                            iFailcount++;
                            // The element type is nullable, so its type field is read with ?. for
                            // the warning text.
                            _logger.Warn(String.Format("Failed to destroy Attribute Type {0}.", attributes[iLoop]?.type));
                        }
                    }
                }

                if (iFailcount > 0)
                {
                    throw new PKCS11Exception(String.Format("Failed to destroy {0} attribute{1}", iFailcount, iFailcount > 1 ? "s" : ""), PKCS11ReturnCode.CKR_HOST_MEMORY);
                }
                
            }
            catch (Exception ex)
            {
                string sException = null;

                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }

        /*
         * the destroyAttribute will destroy the unmanaged memory allocated to the
         * Attribute and clear the Attribute
         */
        public static PKCS11ReturnCode destroyAttribute(ref CK_ATTRIBUTE? attribute)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;
            
            try
            {
                // A null attribute gives CKR_ARGUMENTS_BAD. The nullable array overload filters
                // out nulls before calling, so it never reaches this branch.
                if (attribute == null)
                {
                    throw new PKCS11Exception("Attribute argument is invalid", PKCS11ReturnCode.CKR_ARGUMENTS_BAD);
                }

                // Value returns a copy of the struct, so the free and clear act on attrib and
                // reach the caller only when it is assigned back below. Without that assignment,
                // the caller would keep the old pointer after its memory was freed.
                CK_ATTRIBUTE attrib = attribute.Value;
                
                if (attrib.pValue != IntPtr.Zero)
                {
                    UnmanagedMemoryUtils.FreeMemory(ref attrib.pValue);
                }
                
                attrib.clear();

                attribute = attrib;
                
            }
            catch (Exception ex)
            {
                string sException = null;
                
                attribute?.clear();

                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }
       
        #endregion

        #region Public CKA operations
        
        
        /// <summary>
        /// Reads the requested attributes of object hObject in session hSession into attributes,
        /// allocating an unmanaged buffer for each value the token can supply. The caller owns
        /// those buffers and releases them with destroyAttributes, also after an error, since
        /// entries filled before a failure keep theirs.
        /// </summary>
        public static PKCS11ReturnCode getObjectAttributeValues(PKCS11Wrapper wrapper, uint hSession, uint hObject, CK_ATTRIBUTE[] attributes)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;
            // Result of each per-attribute second call, kept apart from retVal so the first-pass
            // code survives when every value is read.
            PKCS11ReturnCode rvAttribute = PKCS11ReturnCode.CKR_OK;
            

            // Holds a one-element copy of the current entry for each per-attribute call.
            CK_ATTRIBUTE[] tempAttribute = null;

            int failCount = 0;

            try
            {
                // A null wrapper or array is reported as CKR_BAD_FUNCTION here, not
                // CKR_ARGUMENTS_BAD as in the other methods.
                if (wrapper == null || attributes == null)
                {
                    throw new PKCS11Exception("One or more calling arguments is invalid", PKCS11ReturnCode.CKR_BAD_FUNCTION);
                }

                /*
                 * this will check for the validity of the attribute length of the specified object
                 as well the attribute length of the attribute array to be filled
                 */
                retVal = wrapper.C_GetAttributeValue(hSession, hObject, attributes, (uint)attributes.Length);
                
                // A type the object lacks or keeps sensitive does not stop the others: the token
                // still reports their lengths, and marks the refused ones unavailable. Any other
                // failure in the length-query pass aborts before anything is allocated.
                if (retVal != PKCS11ReturnCode.CKR_OK && retVal != PKCS11ReturnCode.CKR_ATTRIBUTE_TYPE_INVALID && retVal != PKCS11ReturnCode.CKR_ATTRIBUTE_SENSITIVE)
                {
                    // The token's own code is passed back so the caller sees why the length query
                    // failed. No buffer exists yet at this point, so there is nothing to free.
                    throw new PKCS11Exception("One or more calling arguments is invalid", retVal);
                }

    

                /*
                 * some attributes like name hash algorithm may require unmanaged memory allocation to obtain their value
                 * as such we will iterate through the attributes to be retrieved and allocate the necessary unmanaged memory
                 * to hold the value obtained.
                 */
                for (int iLoop = 0; iLoop < attributes.Length; iLoop++)
                {
                    // Entries that come back with length 0, or unavailable (CK_UNAVAILABLE_INFORMATION,
                    // uint.MaxValue here), get no buffer and no second call. Their pValue stays zero,
                    // so destroying them later is a no-op.
                    if (attributes[iLoop].ulValueLen > 0 && attributes[iLoop].ulValueLen != uint.MaxValue)
                    {
                        // The buffer has exactly the reported length: a CKA_LABEL reported as 5
                        // bytes gets 5 bytes. Its pointer is stored in the caller's array, which
                        // is how the value reaches the caller.
                        attributes[iLoop].pValue = UnmanagedMemoryUtils.AllocateMemory((int)attributes[iLoop].ulValueLen);
                        
                        // A zero pointer from the allocator aborts the whole read with
                        // CKR_HOST_MEMORY. Entries before this one keep their filled buffers, and
                        // entries after it keep a zero pointer.
                        if (attributes[iLoop].pValue == IntPtr.Zero)
                        {
                            throw new PKCS11Exception("Failed to allocated unmanaged memory", PKCS11ReturnCode.CKR_HOST_MEMORY);
                        }

                        //set the new attribute with the info
                        tempAttribute = new CK_ATTRIBUTE[]
                        {
                               attributes[iLoop]
                        };

                        //retrieve the attribute value
                        rvAttribute = wrapper.C_GetAttributeValue(hSession, hObject, tempAttribute, 1);

                        // Only the buffer is shared with tempAttribute, so the bytes the token
                        // writes land in the caller's entry, while that entry's length stays the
                        // one from the first pass. A failed read does not stop the loop: the new
                        // buffer is freed, the failure is counted and logged, and the next
                        // attribute is tried.
                        if (rvAttribute != PKCS11ReturnCode.CKR_OK)
                        {
                            failCount++;
                            
                            UnmanagedMemoryUtils.FreeMemory(ref attributes[iLoop].pValue);

                            _logger.Warn(new PKCS11Exception(String.Format("Failed to obtain Attribute Value for Attribute Type {0}",attributes[iLoop].type), rvAttribute).Message);


                        }
                    }
                }

                // Partial success is reported as CKR_ATTRIBUTE_VALUE_INVALID, or as the token's
                // CKR_ATTRIBUTE_TYPE_INVALID or CKR_ATTRIBUTE_SENSITIVE, not by throwing. The
                // caller must still check each entry's pointer to see which values were filled.
                if (failCount > 0)
                {
                    _logger.Warn("One or more attribute values could not be successfully retrieved.");
                    // Example: CKA_LABEL reported as 5, CKA_VALUE sensitive, CKA_ID as 0. The
                    // first pass returns CKR_ATTRIBUTE_SENSITIVE, and only CKA_LABEL gets a buffer
                    // and a second call. If that call succeeds the method returns
                    // CKR_ATTRIBUTE_SENSITIVE; if it fails, CKR_ATTRIBUTE_VALUE_INVALID.
                    retVal = PKCS11ReturnCode.CKR_ATTRIBUTE_VALUE_INVALID;
                }
            }
            catch (Exception ex)
            {
                // Unlike the create methods, this catch frees nothing already allocated. Those
                // buffers stay in attributes for the caller to destroy.
                string sException = null;

                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }

        #endregion
        /// <summary>
        /// Returns a new array of attribute types, each with a zero pointer and zero length, ready
        /// to pass to getObjectAttributeValues. A type the object lacks then comes back as
        /// CKR_ATTRIBUTE_TYPE_INVALID without stopping the other reads. Each call builds a fresh
        /// array, so one caller's fill and destroy never touch another caller's template.
        /// </summary>
        public static CK_ATTRIBUTE[] createAllAttributesTemplate()
        {
            CK_ATTRIBUTE[] retArray = null;
            try
            {
                retArray = new CK_ATTRIBUTE[]
                {
                    new CK_ATTRIBUTE()
                    {
                        // Zero pointer and zero length on every entry make the first
                        // C_GetAttributeValue call a pure length query rather than a copy.
                        type = CK_ATTRIBUTE_TYPE.CKA_CLASS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_TOKEN,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PRIVATE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_LABEL,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_APPLICATION,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_VALUE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_OBJECT_ID,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_CERTIFICATE_TYPE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ISSUER,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SERIAL_NUMBER,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_AC_ISSUER,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_OWNER,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ATTR_TYPES,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_TRUSTED,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_CERTIFICATE_CATEGORY,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_JAVA_MIDP_SECURITY_DOMAIN,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_URL,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_HASH_OF_SUBJECT_PUBLIC_KEY,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_HASH_OF_ISSUER_PUBLIC_KEY,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_NAME_HASH_ALGORITHM,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_CHECK_VALUE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_KEY_TYPE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SUBJECT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ID,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SENSITIVE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ENCRYPT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_DECRYPT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_WRAP,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_UNWRAP,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SIGN,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SIGN_RECOVER,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_VERIFY,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_VERIFY_RECOVER,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_DERIVE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_START_DATE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_END_DATE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_MODULUS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_MODULUS_BITS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PUBLIC_EXPONENT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PRIVATE_EXPONENT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PRIME_1,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PRIME_2,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_EXPONENT_1,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_EXPONENT_2,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_COEFFICIENT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PUBLIC_KEY_INFO,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PRIME,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SUBPRIME,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_BASE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PRIME_BITS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SUBPRIME_BITS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SUBPRIME_BITS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_VALUE_LEN,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_EXTRACTABLE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_LOCAL,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_NEVER_EXTRACTABLE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ALWAYS_SENSITIVE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_KEY_GEN_MECHANISM,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_VALUE_BITS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_MODIFIABLE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_COPYABLE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_DESTROYABLE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ECDSA_PARAMS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ECDSA_PARAMS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_EC_POINT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_SECONDARY_AUTH,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_AUTH_PIN_FLAGS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ALWAYS_AUTHENTICATE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_WRAP_WITH_TRUSTED,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_WRAP_TEMPLATE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_UNWRAP_TEMPLATE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                  
                };
            }
            catch (Exception ex)
            {
                // The template builders return null instead of a code on failure, so callers must
                // check for null before using the array.
                _logger.Error("Exception Occurred - " + ex.Message + ".");
                retArray = null;
            }

            return retArray;
        }

        /// <summary>
        /// A shorter template with the class, token and private flags, modulus, public exponent, id
        /// and label. Indexes follow this order, with CKA_CLASS at 0, CKA_MODULUS at 3 and
        /// CKA_LABEL at 6.
        /// </summary>
        public static CK_ATTRIBUTE[] createPublicKeyAttributesTemplate()
        {
            CK_ATTRIBUTE[] retArray = null;
            try
            {
                retArray = new CK_ATTRIBUTE[]
                {
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_CLASS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_TOKEN,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PRIVATE,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_MODULUS,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_PUBLIC_EXPONENT,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_ID,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    },
                    new CK_ATTRIBUTE()
                    {
                        type = CK_ATTRIBUTE_TYPE.CKA_LABEL,
                        pValue = IntPtr.Zero,
                        ulValueLen = 0
                    }
                };
            }
            catch (Exception ex)
            {
                // Same null-on-failure convention as the full template.
                _logger.Error("Exception Occurred - " + ex.Message + ".");
                retArray = null;
            }

            return retArray;
        }


        #region Internal Implementations
        /// <summary>
        /// The shared step behind the value-carrying createAttribute overloads. It checks the
        /// inputs, allocates value.Length bytes of unmanaged memory, writes value into it and
        /// returns an attribute that points to it. On CKR_OK that attribute holds the memory until
        /// destroyAttribute frees it.
        /// </summary>
        protected static PKCS11ReturnCode internalCreateAttribute(CK_ATTRIBUTE_TYPE type, byte[] value, out CK_ATTRIBUTE? attribute)
        {
            PKCS11ReturnCode retVal = PKCS11ReturnCode.CKR_OK;

            attribute = null;
            
            try
            {
                IntPtr pointer = IntPtr.Zero;

                uint ulValueLen = 0;

                // Null is rejected here as well as in the public overloads, so the check also
                // covers any other caller inside the class.
                if (value == null)
                {
                    throw new PKCS11Exception("byte array value is invalid", PKCS11ReturnCode.CKR_ARGUMENTS_BAD);
                }

                // CKA_VDA_INVALID is refused with CKR_ATTRIBUTE_TYPE_INVALID before anything is
                // allocated, so this failure leaves nothing to free.
                if (type == CK_ATTRIBUTE_TYPE.CKA_VDA_INVALID)
                {
                    throw new PKCS11Exception("Attrbute type can not be of type CKA_VDA_INVALID",PKCS11ReturnCode.CKR_ATTRIBUTE_TYPE_INVALID);
                }

                
                /*
                 * If a value is specified, then allocate unmanaged heap memory and set attribute appropriately,
                 * otherwise set the attribute pointer to IntPtrZero and set ulValue Len to 0
                 */
                if (value != null)
                {
                    // The buffer holds exactly value.Length bytes: a 3-byte array gives a 3-byte
                    // buffer and, below, ulValueLen 3.
                    pointer = UnmanagedMemoryUtils.AllocateMemory(value.Length);

                    UnmanagedMemoryUtils.WriteToMemoryBlock(pointer, value.Length, value);

                    // Convert.ToUInt32 of an array length cannot throw, because a length is never
                    // negative.
                    ulValueLen = Convert.ToUInt32(value.Length);
                }
                else
                {
                    pointer = IntPtr.Zero;
                
                    ulValueLen = 0;
                }

                // Built only after the buffer is written. This struct is then the sole holder of
                // the pointer, so dropping it without a destroy call leaves the memory allocated.
                attribute = new CK_ATTRIBUTE
                {
                    type = type,
                    pValue = pointer,
                    ulValueLen = ulValueLen
                };
            }
            catch (Exception ex)
            {
                string sException = null;

                attribute = null;

                // Same exact-type mapping as elsewhere: a PKCS11Exception keeps its code and
                // anything else becomes CKR_GENERAL_ERROR. The public overloads pass that code on
                // unchanged.
                if (ex.GetType() == typeof(PKCS11Exception))
                {
                    retVal = (ex as PKCS11Exception).returnCode;

                    sException = "PKCS#11 Exception Occurred - " + ex.Message;
                }
                else
                {
                    retVal = PKCS11ReturnCode.CKR_GENERAL_ERROR;

                    sException = "Exception Occurred - " + ex.Message + ".";
                }

                _logger.Error(sException);
            }

            return retVal;

        }
        #endregion
    }
}
