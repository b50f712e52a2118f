/*
 * Reads an XML licence file, rebuilds the exact string its RSA signature covers, checks that
 * signature with a built-in public key, and turns the listed features into a dictionary of option
 * keys. initialize must run first, since it stores the file path and loads the key into the RSA
 * provider that verifySignature uses. CheckOption builds a fresh instance each time. It trusts the
 * file only when the file verifies and matches the system serial number, and otherwise falls back
 * to options implied by the device variant. WriteVariant compares an option list with the stored
 * variant and can only lower it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using Microsoft.Win32;
using Halloween;
using SverkerDLL.CANOpen;

namespace SverkerDLL
{
    /// <summary>
    /// The License class is responsible for reading the License file, check 
    /// check the options sent in as argument and verify the integrity of the 
    /// license file. 
    /// </summary>
    public class License
    {
        /// <summary>The ERROR_CODES enum are used on the state returned by the method: 
        /// GetOptionList_FromLicenseFile.
        /// FILE_OK = 0, Valid license file, everything is OK.
        /// WRONG_SERIAL_NUMBER = 1, Serial number doesn't match system serialnumber.
        /// CORRUPT_FILE = 2 Return if file is corrupted.
        /// </summary>
        public enum ERROR_CODES
        {
            FILE_OK = 0,
            WRONG_SERIAL_NUMBER = 1,
            CORRUPT_FILE = 2,
            // CANNOT_CREAT_FILE means nothing was read; the other two are the names the licence
            // screen uses.
            CANNOT_CREAT_FILE = 3,
            /// <summary>
            /// These aliases share their values with FILE_OK and WRONG_SERIAL_NUMBER, so comparing
            /// against either name of a pair gives the same result.
            /// </summary>
            NO_ERROR = FILE_OK,
            NOT_THIS_DEVICE = WRONG_SERIAL_NUMBER
        };

        /// <summary>
        /// Filled by GetOptionList_FromLicenseFile and handed out by
        /// GetLicenseSignedHashAndFeatureList; each read resets both strings first.
        /// </summary>
        private string StrSignedhash = "";
        /// <summary>
        /// Holds the signed text: the serial, a slash, then the feature names joined by plus signs.
        /// For example, serial 123 with MAIN and RAMP gives "123/MAIN+RAMP". Any single character
        /// change breaks the signature check.
        /// </summary>
        private string StrFeatureCollection = "";

        #region Constants

        // application ids
        private const string OPTION_MAIN = "MAIN";
        /// <summary>
        /// These are the feature names expected in the file. EnableFeature turns several of them
        /// into shorter dictionary keys such as PR_F or SEQR; only MAIN, RAMP and VIEWER keep their
        /// own name as the key.
        /// </summary>
        private const string OPTION_PREFAULT = "PREFAULT-FAULT";
        private const string OPTION_PREFAULT_MTT = "PREFAULT-FAULT-MTT";
        private const string OPTION_PREFAULT_MTT_REFERENCE = "PREFAULT-FAULT-MTT-REFERENCE";
        private const string OPTION_RAMP = "RAMP";
        private const string OPTION_SEQUENCE = "SEQUENCER";
        private const string OPTION_CTMAG = "CTMAG";
        private const string OPTION_EASY_IMEPEDANCE = "IMPEDANCE";
        private const string OPTION_VIEWER = "VIEWER";

        private const string OPTION_MAIN_LONG_NAME = "MAIN";
        private const string OPTION_PREFAULT_LONG_NAME = "PREFAULT-FAULT";
        private const string OPTION_PREFAULT_MTT_LONG_NAME = "PREFAULT-FAULT-MTT";
        private const string OPTION_PREFAULT_MTT_REFERENCE_LONG_NAME = "PREFAULT-FAULT-MTT-REFERENCE";
        /// <summary>
        /// Long names are what GetOptionName returns for a dictionary key; RAMP and CTMAG are the
        /// only ones whose long name differs from the file name.
        /// </summary>
        private const string OPTION_RAMP_LONG_NAME = "RAMPING";
        private const string OPTION_SEQUENCE_LONG_NAME = "SEQUENCER";
        private const string OPTION_CTMAG_LONG_NAME = "CT MAGNETIZATION";
        private const string OPTION_EASY_IMEPEDANCE_LONG_NAME = "IMPEDANCE";
        private const string OPTION_VIEWER_LONG_NAME = "VIEWER";



        // file paths

        private const string modStr = "tKhZbHzIchpNy6f52jhA84qcrHnv1VVE55HO8ZYtfWidNSJE6N3cvXAPGhSW+VTclxurzlyV0QDYcT42R9cvbOH2BUtZTNc+mm2mSmtKy3oS+tdsudRy+EAp5yI+lGWDsO1/s8H/k8T+BCQJUZl4PHetxKz45+AzOn+S4qA6/BU=";
        /// <summary>
        /// The modulus and exponent are Base64 text decoded in readKey; changing either makes every
        /// existing signature fail to verify.
        /// </summary>
        private const string expStr = "AQAB";

        /// <summary>
        /// LocalLicensePath exposes this path, and it is the file that both
        /// GetLicenseSignedHashAndFeatureList and CheckOption read.
        /// </summary>
        private const string LICENSE_FILE_PATH = "\\SDMemory\\LicenseFile.xml";
        private const string HD_LicenseFile = "\\Hard Disk\\LicenseFile.xml";
        #endregion
        #region Member variables

        // private variables
        RSACryptoServiceProvider RSA;
        RSAParameters RSAKeyInfo;
        private string licenseFileName;
        /// <summary>
        /// Set only when a serialnumber element is read, so it keeps its value from an earlier read
        /// on the same instance.
        /// </summary>
        private string serialNumberInLicenseFile;


        #endregion

        #region Init


        /// <summary>
        /// Read property of LocalLicensePath. 
        /// </summary>
        /// <example>How to get the path.
        /// <code>
        /// licFile = License.LocalLicensePath;
        /// </code>
        /// </example>
        static public string LocalLicensePath { get { return LICENSE_FILE_PATH; } }
        /// <summary>
        /// Initialize the license file and check if decryption of crypto works as expected. 
        /// </summary>
        /// <param name="licenseFile">The license file that is going to be decrypted.</param>
        /// <returns>Returns true if the file can be decrypted.</returns>
        public bool initialize(string licenseFile)
        {
            // The file is not opened here; a missing file is found only by LicenseFileExists or
            // when the XML reader is created.
            licenseFileName = licenseFile;

            RSAKeyInfo = new RSAParameters();
            RSA = new RSACryptoServiceProvider();

            // A new provider is created on each call, so calling initialize again replaces any key
            // loaded before.
            return readKey();
        }

        /// <summary>
        /// Check if license fil exists
        /// </summary>
        /// <returns></returns>
        public bool LicenseFileExists()
        {
            // Before initialize the stored name is null, and File.Exists returns false for null.
            return System.IO.File.Exists(licenseFileName);
        }

        /// <summary>
        /// Serial number readen from license file
        /// </summary>
        public string SerialNo
        {
            get { return serialNumberInLicenseFile; }
        }

        /// <summary>
        /// Set Signed Hash and feature list string from license file
        /// </summary>
        /// <param name="SignedHash"></param>
        /// <param name="FeatureList"></param>
        public void GetLicenseSignedHashAndFeatureList(ref string SignedHash, ref string FeatureList)
        {
            Dictionary<string, bool> options;
            License.ERROR_CODES licenseFileResponse = ERROR_CODES.CORRUPT_FILE;

            // SD-memory secure area
            if (initialize(LocalLicensePath))
            {
                options = GetOptionList_FromLicenseFile(out licenseFileResponse);
                // Both strings are cleared on a null list or on any response other than FILE_OK.
                // So callers receive values only from a file that verified, matched this system's
                // serial and enabled at least one option.
                if ((options == null) || (licenseFileResponse != License.ERROR_CODES.FILE_OK))
                {
                    // License file does not exist in the LOCAL License memory, empty for security
                    StrFeatureCollection = null;
                    StrSignedhash = null;
                }
            }
            else
            {
                // empty for security
                StrFeatureCollection = null;
                StrSignedhash = null;
            }

            SignedHash = StrSignedhash;
            FeatureList = StrFeatureCollection;
        }


        /// <summary>
        /// Reads the License File, decrypts it and stores 
        /// </summary>
        /// <param name="licenseFileResponse"></param>
        /// <returns></returns>
        public Dictionary<string, bool> GetOptionList_FromLicenseFile(out ERROR_CODES licenseFileResponse)
        {
            Dictionary<string, bool> optionList = new Dictionary<string, bool>();
            // Every early return below leaves this as CORRUPT_FILE, including a failed signature
            // and a file with no known feature.
            licenseFileResponse = ERROR_CODES.CORRUPT_FILE;

            string serialNo = "";

            // first serial numner fron Register key, inly use canOpen if no serial number exist
            if ( (SYSTEM_SETTINGS.SYSTEM_SERIAL_NUMBER != null) && (SYSTEM_SETTINGS.SYSTEM_SERIAL_NUMBER != "") )
            {
                serialNo = SYSTEM_SETTINGS.SYSTEM_SERIAL_NUMBER;
            }
            else
            {
                serialNo = CanOpenManager.Instance.GetSystemSerialNumber();
            }

            try
            {
                // Reset on each call so text from an earlier read cannot leak into the signed
                // string.
                StrFeatureCollection = "";
                StrSignedhash = "";
                // read features from xml-file
                XmlTextReader textReader = new XmlTextReader(licenseFileName);
                // With no resolver, external references in the file, such as a DTD, are not
                // fetched.
                textReader.XmlResolver = null;


                while (textReader.Read())
                {
                    if (textReader.NodeType == XmlNodeType.Element)
                    {
                        if (textReader.Name == "serialnumber")
                        {
                            // Read moves from the start tag to its text node, whose Value is the
                            // element's content.
                            textReader.Read();
                            serialNumberInLicenseFile = textReader.Value.ToString();
                            // A serialnumber element restarts the signed string and drops any
                            // feature read before it, so the serial has to come first in the file.
                            StrFeatureCollection = serialNumberInLicenseFile + "/";
                        }
                        else if (textReader.Name == "feature")
                        {
                            textReader.Read();
                            // Every feature text goes into the signed string, including names
                            // EnableFeature does not know, so unknown features are still covered
                            // by the signature.
                            StrFeatureCollection = StrFeatureCollection + textReader.Value.ToString() + "+";
                            // A repeated known feature makes Dictionary.Add throw, and the catch
                            // below turns that into a null result.
                            EnableFeature(textReader.Value, optionList);

                        }
                        else if (textReader.Name == "featurecollection")
                        {
                            // just indicate that it's an option collection part, but no need for special actions
                            textReader.Read();
                        }
                        else if (textReader.Name == "signedhash")
                        {
                            textReader.Read();
                            StrSignedhash = textReader.Value.ToString();
                        }
                    }
                }
                textReader.Close();

                // Drops the trailing plus sign, or the slash when there are no features. If
                // neither a serial nor a feature was read, the length is 0 and Substring throws,
                // which also ends in a null return.
                StrFeatureCollection = StrFeatureCollection.Substring(0, StrFeatureCollection.Length - 1);

                // Bad Base64 in the signed hash throws FormatException out of verifySignature and
                // lands in the catch, while a mismatch returns false; both give null.
                if (!verifySignature(this.StrSignedhash, this.StrFeatureCollection))
                {
                    this.StrSignedhash = null;
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

            // A valid signature with no recognised feature still counts as corrupt.
            if (optionList.Count() == 0)
            {
                return null;
            }

            // The comparison is exact and case-sensitive. A signed file for another serial still
            // returns its options, flagged WRONG_SERIAL_NUMBER.
            if (serialNumberInLicenseFile.Equals(serialNo))
            {
                licenseFileResponse = ERROR_CODES.FILE_OK;
            }
            else
            {
                licenseFileResponse = ERROR_CODES.WRONG_SERIAL_NUMBER;
            }

            return optionList;
        }



        /// <summary>
        /// Reads the RSA key info (modulus and exponent) from the constant strings and imports
        /// them to the RSA provider. 
        /// </summary>
        /// <returns>Returns true if the key is readed corectly.</returns>
        private bool readKey()
        {
            // Bad Base64 or a rejected key makes this return false instead of throwing, and
            // initialize passes that result on.
            try
            {
                //c# RSA initiations
                RSAKeyInfo.Modulus = Convert.FromBase64String(modStr);
                RSAKeyInfo.Exponent = Convert.FromBase64String(expStr);
                RSA.ImportParameters(RSAKeyInfo);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Verify that signature is valid, using signedData string.
        /// </summary>
        /// <param name="signature">Signed hash before converion to base64</param>
        /// <param name="signedData">Feature string</param>
        /// <returns>returns true if signature is valid</returns>
        public bool verifySignature(string signature, string signedData)
        {
            // FromBase64String throws on malformed input, and this overload does not catch it, so
            // callers must.
            byte[] SignatureData = Convert.FromBase64String(signature);
            return verifySignature(SignatureData, signedData);
        }

        /// <summary>
        /// Verify that signature is valid, using signedData string.
        /// </summary>
        /// <param name="signature">Signed hash before converion to base64</param>
        /// <param name="signedData">Feature string</param>
        /// <returns>returns true if signature is valid</returns>
        /// 
        public bool verifySignature(byte[] signature, string signedData)
        {
            // ASCII encoding turns any non-ASCII character into a question mark, so the signer
            // must have hashed the same ASCII bytes.
            byte[] signedBytes = Encoding.ASCII.GetBytes(signedData);
            try
            {
                // VerifyData hashes the bytes with SHA-1 and checks the signature against that
                // hash using the imported public key; errors are written to the console and
                // reported as false.
                if (RSA.VerifyData(signedBytes, "SHA1", signature))
                {
                    return true;
                }
                return false;
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
                return false;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Maps a dictionary key made by EnableFeature back to a display name; unknown keys give an
        /// empty string.
        /// </summary>
        public static string GetOptionName(string applicationId)
        {
            switch (applicationId)
            {
                case OPTION_MAIN: return OPTION_MAIN_LONG_NAME;
                case "PR_F": return OPTION_PREFAULT_LONG_NAME;
                case OPTION_RAMP: return OPTION_RAMP_LONG_NAME;
                case "SEQR": return OPTION_SEQUENCE_LONG_NAME;
                case "CT_M": return OPTION_CTMAG_LONG_NAME;
                case "IMPE": return OPTION_EASY_IMEPEDANCE_LONG_NAME;
                case OPTION_VIEWER: return OPTION_VIEWER_LONG_NAME;
                case "PR_F_MTT": return OPTION_PREFAULT_MTT_LONG_NAME;
                case "PR_F_MTT_REFERENCE": return OPTION_PREFAULT_MTT_REFERENCE_LONG_NAME;
            }

            return "";
        }

        static public string USBLicensePath { get { return HD_LicenseFile; } }

        /// <summary>
        /// Feature names not listed here are ignored, so they neither enable an option nor raise an
        /// error.
        /// </summary>
        private static void EnableFeature(string value, Dictionary<string, bool> optionList)
        {
            switch (value)
            {
                case OPTION_MAIN:
                    optionList.Add(OPTION_MAIN, true);
                    break;
                case OPTION_PREFAULT:
                    optionList.Add("PR_F", true);
                    break;
                case OPTION_RAMP:
                    optionList.Add(OPTION_RAMP, true);
                    break;
                case OPTION_SEQUENCE:
                    optionList.Add("SEQR", true);
                    break;
                case OPTION_CTMAG:
                    optionList.Add("CT_M", true);
                    break;
                case OPTION_EASY_IMEPEDANCE:
                    optionList.Add("IMPE", true);
                    break;
                case OPTION_VIEWER:
                    optionList.Add(OPTION_VIEWER, true);
                    break;
                case OPTION_PREFAULT_MTT:
                    optionList.Add("PR_F_MTT", true);
                    break;
                case OPTION_PREFAULT_MTT_REFERENCE:
                    optionList.Add("PR_F_MTT_REFERENCE", true);
                    break;
            }
        }




        #endregion

        #region static methods

        /// <summary>
        /// Function used to check if the license contains a certain option.
        /// </summary>
        /// <param name="appId">The option to check.</param>
        /// <returns>returns a bool. If true the option exists, else the option doesn't exist or the license file is invalid.</returns>
        public static bool CheckOption(string appId)
        {
            string fileName = "License.cs";
            string debugHeader = fileName + ": ";
            string debugMsgStr = "";
            // first check license file, then use variant
            License license = new License();
            // A new instance is made on each call, so every check reads and verifies the file
            // again.
            if (license.initialize(LocalLicensePath) && license.LicenseFileExists())
            {
                License.ERROR_CODES licenseFileResponse = ERROR_CODES.CORRUPT_FILE;
                Dictionary<string, bool> optionList = license.GetOptionList_FromLicenseFile(out licenseFileResponse);

                // Any response other than FILE_OK, including a wrong serial number, is logged and
                // falls through to the variant check.
                if (licenseFileResponse != License.ERROR_CODES.FILE_OK)
                {
                    debugMsgStr = debugHeader + "CheckOption ( " + appId + " ). Response: " + licenseFileResponse.ToString();
                    Logger.LoggW(debugMsgStr);
                }
                else if ((optionList == null) || (optionList.Count() == 0))
                {
                    debugMsgStr = debugHeader + "OptionList is null or optionList.Count() == 0";
                    Logger.LoggW(debugMsgStr);
                }
                else
                {
                    bool permission = false;
                    // Once the file is accepted, its list alone decides; a key missing from it
                    // returns false without consulting the variant.
                    if (optionList.TryGetValue(appId, out permission))
                    {
                        return permission;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            debugMsgStr = debugHeader + ". Something wrong with the license file. Check appId with variant";
            Logger.LoggW(debugMsgStr);
            // Reached on a failed key load, a missing file, a bad response or an empty list.
            return CheckOptions_Variant(appId);
        }

        private static bool CheckOptions_Variant(string appId)
        {
            // GetOptionList_FromVariant always adds MAIN, so the empty test mainly guards against
            // a null list.
            Dictionary<string, bool> optionList = GetOptionList_FromVariant();
            bool permission = false;

            if ((optionList == null) || (optionList.Count() == 0))
            {
                return false;
            }

            if (optionList.TryGetValue(appId, out permission))
            {
                return permission;
            }
            else
            {
                return false;
            }
        }

        public static Dictionary<string, bool> GetOptionList_FromVariant()
        {
            Dictionary<string, bool> optionList = new Dictionary<string, bool>();

            SystemSettings.VARIANT variantNr;
            CanOpenManager cm = CanOpenManager.Instance;

            // The variant number read over CANopen is cast straight to the enum, and UNINITIALIZED
            // is treated as BASIC.
            variantNr = (SystemSettings.VARIANT)cm.GetSystemVariantNr();
            if (variantNr == SystemSettings.VARIANT.UNINITIALIZED)
            {
                variantNr = SystemSettings.VARIANT.BASIC;
            }

            // Options are cumulative: MAIN and PR_F for every variant, RAMP, SEQR and CT_M for any
            // variant other than BASIC, and IMPE only for EXTENDED. For example, ADVANCED yields
            // MAIN, PR_F, RAMP, SEQR and CT_M. VIEWER is never granted this way.
            optionList.Add(OPTION_MAIN, true);

            if (variantNr != SystemSettings.VARIANT.UNINITIALIZED)
            {
                optionList.Add("PR_F", true);	// 'PREFAULT-FAULT'
            }
            if ((variantNr != SystemSettings.VARIANT.BASIC) && (variantNr != SystemSettings.VARIANT.UNINITIALIZED))
            {
                optionList.Add(OPTION_RAMP, true);		// 'RAMP'
                optionList.Add("SEQR", true);	// 'SEQUENCER'
                optionList.Add("CT_M", true);		// 'CTMAG'
            }
            if (variantNr == SystemSettings.VARIANT.EXTENDED)
            {
                optionList.Add("IMPE", true);	//'IMPEDANCE'
            }

            return optionList;
        }

        /// <summary>
        /// Works out which variant the option list supports and lowers the referenced variant to
        /// it, returning true only when the value was changed.
        /// </summary>
        private static bool VariantDownGrade(Dictionary<string, bool> optionList, ref int variant)
        {
            if (variant == (int)SystemSettings.VARIANT.UNINITIALIZED)
            {
                return false;
            }

            bool main = false,
                prefault = false,
                ramp = false,
                sequencer = false,
                ctmag = false,
                easyimpedance = false,
                sysVariant = false;

            int licVariant = (int)SystemSettings.VARIANT.UNINITIALIZED;

            // A missing key leaves its flag false, because TryGetValue sets the out value to its
            // default.
            optionList.TryGetValue(OPTION_MAIN, out main);
            optionList.TryGetValue("PR_F", out prefault);
            optionList.TryGetValue(OPTION_RAMP, out ramp);
            optionList.TryGetValue("SEQR", out sequencer);
            optionList.TryGetValue("CT_M", out ctmag);
            optionList.TryGetValue("IMPE", out easyimpedance);

            // All six options mean EXTENDED, the same set without IMPE means ADVANCED, and
            // anything less means BASIC; VIEWER plays no part.
            if (main && prefault != false && ramp != false && sequencer != false && ctmag != false && easyimpedance != false)
            {
                licVariant = (int)SystemSettings.VARIANT.EXTENDED;
            }
            else if (main && prefault != false && ramp != false && sequencer != false && ctmag != false)
            {
                licVariant = (int)SystemSettings.VARIANT.ADVANCED;
            }
            else
            {
                licVariant = (int)SystemSettings.VARIANT.BASIC;
            }

            // Only downgrades happen. EXTENDED drops to whatever the list supports, ADVANCED or 2
            // drop only to BASIC, and any other stored value is left alone. For example, EXTENDED
            // with a list lacking IMPE becomes ADVANCED, and the method returns true.
            if (variant == licVariant)
            {
                return false;
            }
            else if (variant == (int)SystemSettings.VARIANT.EXTENDED)
            {
                variant = licVariant;
                return true;
            }
            else if (variant == (int)SystemSettings.VARIANT.ADVANCED || variant == 2)
            {
                if (licVariant == (int)SystemSettings.VARIANT.BASIC)
                {
                    variant = licVariant;
                    return true;
                }
            }

            return false;
        }

        public static void WriteVariant(Dictionary<string, bool> optionList)
        {
            CanOpenManager canOpenManager = CanOpenManager.Instance;
            int variant = canOpenManager.GetSystemVariantNr();
            // Nothing is written when the list does not call for a lower variant.
            if (!VariantDownGrade(optionList, ref variant))
            {
                return;
            }

            if (canOpenManager.GetApplicationStatus("IO"))
            {
                if (canOpenManager.GetApplicationStatus("IO"))
                {
                    // The new variant is stored only if this write returns 0, and the version is
                    // read only if the store also returns 0.
                    int y = canOpenManager.SetSystemVariantNr(variant);
                    if (y == 0)
                    {
                        y = canOpenManager.Store("IO", 1);
                        if (y == 0)
                        {
                            uint dummy = 0;
                            canOpenManager.GetVersion("IO", ref dummy, 1);
                        }
                    }
                }
            }
            else
            {
                if (canOpenManager.GetApplicationStatus("IO"))
                {
                    uint dummy = 0;
                    canOpenManager.GetVersion("IO", ref dummy, 1);
                }
            }

        }
        #endregion
    }
}
