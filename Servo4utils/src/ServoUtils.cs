using System;
using System.Collections.Generic;
using System.Globalization;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using System.IO;
using System.Text.RegularExpressions;

namespace Servo4utils
{
    /// <summary>
    /// Static helpers for argument checks, device lookup, integer and Modbus address conversion,
    /// attribute type queries and firmware version text.
    /// </summary>
    public class ServoUtils
    {

        #region déclaration

        /// <summary>
        /// Accepts an optional P or p, then 1 to 3 digits, a dot and 1 to 3 digits, with
        /// surrounding blanks allowed; for example "P12.5" or " 3.40 ".
        /// </summary>
        private static readonly Regex Px_yyRegex = new Regex(@"^\s*[pP]?(?<ADDRESS>\d{1,3})\.(?<SUBADDRESS>\d{1,3})\s*$");

        /// <summary>
        /// The whole string must be hex digits, and an empty string does not match.
        /// </summary>
        private static readonly Regex onlyHexaChars = new Regex(@"\A\b[0-9a-fA-F]+\b\Z");

        private const string ADDRESS = "ADDRESS";
        private const string SUBADDRESS = "SUBADDRESS";

        #endregion

        #region public methods

        /// <summary>
        /// Méthode utilitaire de traversal des arguments de type object[]
        /// Evite les checkCast dans les signatures des méthodes handlers
        /// </summary>
        /// <typeparam name="TypeToCheck"></typeparam>
        /// <param name="arguments"></param>
        /// <param name="defaultValue"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static TypeToCheck CheckArgumentAs<TypeToCheck>(object[] arguments, TypeToCheck defaultValue, int index)
        {
            // An index outside the array, a null array or an element of another type all give the
            // default, so callers never get a cast exception.
            if (arguments != null && arguments.Length > index && index>=0 && arguments[index] is TypeToCheck)
            {
                return (TypeToCheck)arguments[index];
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Retourne la device à partir de son idSevice
        /// </summary>
        /// <param name="kernel">Kernel du système</param>
        /// <param name="deviceId">Identifiant de la device </param>
        /// <returns></returns>
        public static DeviceBrick GetDevice(IKernel kernel, string deviceId)
        {
            //l'identifiant des device peut être un identifiant court pour les RTDevices ou sous la forme DEV#IdDevice pour les autres devices (DAP,DARP,Drive)
            IList<DeviceBrick> listDevice = kernel.ElementsProvider.GetElements<DeviceBrick>();
            foreach (DeviceBrick tempDevice in listDevice)
            {
                // An id matches either as given or with the "DEV#" prefix added, so short and
                // prefixed forms both find the device; the first match wins.
                if (tempDevice.DeviceId == ("DEV#" + deviceId) || tempDevice.DeviceId == deviceId)
                {
                    return tempDevice;
                }
            }
            // Null when no loaded device matches.
            return null;
        }

        /// <summary>
        /// Retourne les device presentent dans le dictionnaire sous la forme ￠ partir de deviceIds 
        /// </summary>
        /// <param name="kernel">Kernel du système</param>
        /// <param name="deviceIds">Identifiant des devices </param>
        /// <returns></returns>
        public static Dictionary<string, DeviceBrick> GetDevices(IKernel kernel, params string[] deviceIds)
        {
            var deviceResult = new Dictionary<string, DeviceBrick>();
            IList<DeviceBrick> listDevice = kernel.ElementsProvider.GetElements<DeviceBrick>();

            foreach (DeviceBrick tempDevice in listDevice)
            {
                // Ids with no loaded device are simply absent from the result, so callers must
                // check for a key instead of expecting one entry per id.
                foreach (string tempdeviceId in deviceIds)
                {
                    if (tempDevice.DeviceId == ("DEV#" + tempdeviceId) || tempDevice.DeviceId == tempdeviceId)
                    {
                        // Add throws if two loaded devices match the same requested id, since the
                        // key would be duplicated.
                        deviceResult.Add(tempdeviceId, tempDevice);
                        break;
                    }
                }
            }
            return deviceResult;
        }

        /// <summary>
        /// Get Int64 value of an integer in any Servo4@ format (Decimal, Hex by 'h12', Binary by 'b00101111') .
        /// </summary>
        /// <param name="value">dynamic.</param>
        /// <param name="culture">CultureInfo.</param>
        /// <returns>ConvertToInt64Result : (bool) Success /(Int64) Value.</returns>
        public static ConvertToInt64Result GetInt64Value(object value, CultureInfo culture)
        {
            long resulttemp = 0;
            bool success = false;
            try
            {
                if (value != null)
                {
                    // Text after an "h" is read as hex and text after a "b" as binary; other
                    // values go to Convert.ToInt64 in the given culture. A failure returns Success
                    // false with Value 0.
                    string text = (value is string) ? ((string)value).Trim() : string.Empty;
                    if (text.StartsWith("h", StringComparison.Ordinal))
                        resulttemp = Convert.ToInt64(text.Substring(1), 16);
                    else if (text.StartsWith("b", StringComparison.Ordinal))
                        resulttemp = Convert.ToInt64(text.Substring(1), 2);
                    else
                        resulttemp = Convert.ToInt64(value, culture);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                DebugOutput.WriteDebug("Could not convert '" + (value ?? "null") + "' to Int64");
                DebugOutput.WriteException(ex);
            }
            return new ConvertToInt64Result(success, resulttemp);
        }
        
        /// <summary>
        /// Get Int64 value of an integer in any Servo4@ format (Decimal, hexa by 'h12', binary by 'b00101111') in InvariantCulture.
        /// </summary>
        /// <param name="value">dynamic.</param>
        /// <returns>Int64.</returns>
        public static ConvertToInt64Result GetInt64ValueInvariant(object value)
        {
            return GetInt64Value(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Check if a Device is present in the Kernel ( has been scanned ? ).
        /// </summary>
        /// <param name="kernel">Kernel where checking.</param>
        /// <param name="deviceId">deviceId.</param>
        /// <returns>bool.</returns>
        public static bool IsDeviceLoaded(IKernel kernel, string deviceId)
        {
            // Looks up the id exactly as given, with no "DEV#" prefix, unlike GetDevice.
            return kernel.ElementsProvider.ContainsElement(deviceId);
        }

        /// <summary>
        /// Convert the inner Modbus address format into PDO PZ4 address format (0.\2).
        /// </summary>
        /// <param name="ModbusAdress">Modbus input</param>
        /// <param name="IdxSid">PDO IdxSid output</param>
        /// <returns>True if Success / False if not</returns>
        public static bool ModbusToIdxSid(UInt16 ModbusAdress, out string IdxSid)
        {
            try
            {
                // The high byte holds the index plus one and the low byte holds twice the
                // subindex; for example 0x0304 gives Idx 3 and Sid 2, written "2.2".
                UInt16 Idx = (UInt16)((ModbusAdress & 0xFF00) >> 8);
                UInt16 Sid = (UInt16)((ModbusAdress & 0xFF) >> 1);
                // A high byte of 0 has no valid index, so the text shows "??" and the call reports
                // failure.
                if ( Idx > 0 )
                {
                    IdxSid = (Idx - 1) + "." + Sid;
                    return true;
                }
                else
                {
                    IdxSid = "??." + Sid;
                    return false;
                }
            }
            catch
            {
                // Fallback text if anything in the conversion throws.
                IdxSid = "??.??";
                return false;
            }
        }

        /// <summary>
        /// Get Px_y val from ModbusAddress
        /// </summary>
        /// <param name="ModbusAdress">Modbus address</param>
        /// <param name="IdxSid">Px_y</param>
        /// <returns></returns>
        public static bool ModbusToPx_y(UInt16 ModbusAdress, out string IdxSid)
        {
            bool success = ModbusToIdxSid(ModbusAdress, out IdxSid);
            // The "P" prefix is added even when the conversion failed, so callers get "P??.n" text
            // with a false result.
            IdxSid = "P" + IdxSid;
            return success;
        }

        /// <summary>
        /// Convert PDO PZ4 address format (0.\2) into inner Modbus address format(0xFF00 \ 0xFE).
        /// </summary>
        /// <param name="IdxSid">PDO IdxSid input</param>
        /// <param name="modbusAddress">Modbus output</param>
        /// <returns>True if success/False if not</returns>
        public static bool SidToModbusAddress(string IdxSid, out string modbusAddress)
        {
            bool success = false;
            modbusAddress = "";
            try
            {
                if (!string.IsNullOrEmpty(IdxSid))
                {
                    Match myMatch = Px_yyRegex.Match(IdxSid);
                    // Only whole-string matches count, and the result is the decimal text of the
                    // address.
                    if (myMatch.Success && myMatch.Length == IdxSid.Length)
                    {
                        ushort Address;
                        ushort Subaddress = 0;
                        
                        success = ushort.TryParse(myMatch.Groups[ADDRESS].Value, out Address) &&
                                  ushort.TryParse(myMatch.Groups[SUBADDRESS].Value, out Subaddress);

                        // An index above 254 or a subindex above 127 does not fit the address, so the
                        // output string stays empty even though success is still true, and callers
                        // should check modbusAddress as well.
                        if (success && Address < 0xFF && Subaddress <= 0x7F)
                        {
                            // Inverse of ModbusToIdxSid: "2.2" gives ((2+1)<<8)+4 = 772, which is
                            // 0x0304.
                            modbusAddress = (((Address + 1) << 8) + (Subaddress * 2)).ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Teste s'il y a au minimum un car actif dans String et s'il ne contient que des caracteres hexa
        /// </summary>
        /// <param name="test"></param>
        /// <returns>False if not all the chars are hexa</returns>
        public static bool OnlyHexInString(String test)
        {
            // Regex.IsMatch throws on a null string.
            if (onlyHexaChars.IsMatch(test) == true)
                return true;
            else    
                return false;
        }


        /// <summary>
        /// Check if an attribute is signed
        /// </summary>
        /// <param name="Attribute">Attribute</param>
        /// <returns></returns>
        public static bool IsAttributeSigned(IAttribute Attribute)
        {
            // choix 1 : le data type est dans un enum ou un mixed
            AbstractEnumType DataTypeEnum = Attribute.DataType as AbstractEnumType;
            AbstractMixedType DataTypeMixed = Attribute.DataType as AbstractMixedType;

            // choix 2 : KeyNumMask attributes
            RegisterBaseAttribute RegisterAttribute = Attribute as RegisterBaseAttribute;

            // choix 3 : The general data type
            IDataType DataTypeToTest;

            if (DataTypeEnum != null)
            {
                DataTypeToTest = DataTypeEnum.GetInternalType();
            }
            else
                if (DataTypeMixed != null)
                {
                    DataTypeToTest = DataTypeMixed.GetInternalType();
                }
                else
                    if (RegisterAttribute != null)
                    {
                        DataTypeToTest = RegisterAttribute.Value.DataType;
                    }
                    else
                    {
                        DataTypeToTest = Attribute.DataType;
                    }

            // Signedness comes only from the type id: any id not starting with "U" counts as
            // signed, including non-numeric ids.
            return ((!(DataTypeToTest.Id).StartsWith("U")) ? true : false);
        }


        /// <summary>
        /// Get the attribute bitness
        /// </summary>
        /// <param name="Attribute">Attribute</param>
        /// <returns></returns>
        public static UInt16 GetBitnessOfAttribute(IAttribute Attribute)
        {
            // Default value (Bool)
            UInt16 iNb = 0;

            // choix 1 : le data type est dans un enum ou un mixed
            AbstractEnumType DataTypeEnum = Attribute.DataType as AbstractEnumType;
            AbstractMixedType DataTypeMixed = Attribute.DataType as AbstractMixedType;

            // choix 2 : if attribute is a RegisterType
            RegisterBaseAttribute RegisterAttribute = Attribute as RegisterBaseAttribute;

            // choix 3 : pas d'enum pas de mixed
            IDataType DataTypeToTest;

            if (DataTypeEnum != null)
            {
                DataTypeToTest = DataTypeEnum.GetInternalType();
            }
            else
                if (DataTypeMixed != null)
                {
                    DataTypeToTest = DataTypeMixed.GetInternalType();
                }
                else
                    if (RegisterAttribute != null)
                    {
                        DataTypeToTest = RegisterAttribute.Value.DataType;
                    }
                    else
                    {
                        DataTypeToTest = Attribute.DataType;
                    }


            // The checks go from widest to narrowest, so an id containing "64" never falls through
            // to the "16" or "8" tests.
            if (DataTypeToTest.Id.Contains("64"))
            {
                iNb = 64;
            }
            else
                if (DataTypeToTest.Id.Contains("32"))
                {
                    iNb = 32;
                }
                else
                    if (DataTypeToTest.Id.Contains("16"))
                    {
                        iNb = 16;
                    }
                    else
                        if (DataTypeToTest.Id.Contains("8"))
                        {
                            iNb = 8;
                        }
            
            return iNb;
        }


        /// <summary>
        /// Copy device module chracteristics to drive parameters
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="moduleReferenceParameter"></param>
        /// <param name="partOfAttributeNameToReplace"></param>
        /// <param name="stringUseToReplaceInAttributeName"></param>
        /// <param name="attributeNameInTheDriveUsedForJoin"></param>
        public static void CopyDeviceModuleCharacteristicsToDriveParameters(IKernel kernel, IParameter moduleReferenceParameter, string partOfAttributeNameToReplace, string stringUseToReplaceInAttributeName, string attributeNameInTheDriveUsedForJoin)
        {
            if (moduleReferenceParameter != null && moduleReferenceParameter is IParameter)
            {
                DebugOutput.WriteDebug("CopyModuleCharacteristicsToDriveParameters : ModuleName=" + moduleReferenceParameter.Id);

                // The drive parameter model is looked up by this fixed element id in the kernel
                // domain; without it the call does nothing.
                String MyNameId = kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel";


                if (kernel.ElementsProvider.ContainsElement(MyNameId) == true)
                {
                    var manager = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MyNameId).parameterManagerPort;

                    if (manager != null)
                    {
                        Dictionary<string, IExtendedAttribute> mapTargetAttributes = new Dictionary<string, IExtendedAttribute>();
 
                        // Both the EEPROM and RAM configurations are scanned, and either one may
                        // be missing.
                        IConfiguration[] tabOfIConfiguration = new IConfiguration[2] { manager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#EEPROM") as IConfiguration,
                                                                                       manager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#RAM") as IConfiguration};
                     
                        foreach (IConfiguration tempIConfiguration in tabOfIConfiguration)
                        {
                            if (tempIConfiguration != null)
                            {
                                foreach (IParameter tempIParameter in tempIConfiguration.GetParameters())
                                {
                                    // Every parameter in these configurations must have the join
                                    // attribute, because its value is dereferenced without a null
                                    // check.
                                    String valueToJoin = tempIParameter.GetAttribute(attributeNameInTheDriveUsedForJoin).AsString();
                                    if (valueToJoin.StartsWith(stringUseToReplaceInAttributeName) == true)
                                    {
                                        IExtendedAttribute tempAttribute = tempIParameter.GetAttribute("Value");
                                        if (tempAttribute != null)
                                        {
                                            // Add throws if two parameters share the same join
                                            // value, even across EEPROM and RAM.
                                            mapTargetAttributes.Add(valueToJoin, tempAttribute);
                                        }
                                    }
                                }
                            }
                        }

                        Dictionary<string, string> mapSourceAttributes = new Dictionary<string, string>();

                        IExtendedAttribute MyAttributeOneOfTheParameters = moduleReferenceParameter.GetAttribute("Characteristics");
                        if (MyAttributeOneOfTheParameters != null)
                        {
                            foreach (IAttribute tempAttributeProperty in MyAttributeOneOfTheParameters.GetProperties())
                            {
                                // Property ids are rewritten so they line up with drive join
                                // values; for example, with "Mod" replaced by "Drv", property
                                // "Mod_Speed" becomes key "Drv_Speed".
                                if (tempAttributeProperty.Id.Contains(partOfAttributeNameToReplace) == true && tempAttributeProperty.AsString() != null)
                                {
                                    mapSourceAttributes.Add(tempAttributeProperty.Id.Replace(partOfAttributeNameToReplace, stringUseToReplaceInAttributeName), tempAttributeProperty.AsString());
                                }
                            }
                        }


                        foreach (KeyValuePair<string, IExtendedAttribute> targetAttribute in mapTargetAttributes)
                        {
                            string sourceAttributeValue;
                            // Drive values with no matching module property keep their current
                            // value.
                            if (mapSourceAttributes.TryGetValue(targetAttribute.Key, out sourceAttributeValue))
                            {
                                targetAttribute.Value.ChangeFrom(null, sourceAttributeValue);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Get txt from a firmware number and version
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <param name="revisionNumberRequired"></param>
        /// <returns></returns>
        public static string GetFirmwareVersionFormatted(string firmwareVersion, bool revisionNumberRequired)
        {
            var sFirmwareVersion = string.Empty;

            // Takes the text after the first "V", or the whole string when there is none; for
            // example "ABC V1.2.3" gives the parts 1, 2 and 3.
            string str = firmwareVersion.Substring(firmwareVersion.IndexOf('V') + 1);
            string[] strArray = str.Split('.');
            // Fewer than two dotted parts gives an empty string.
            if (strArray.Length > 1)
            {
                string sMajVersion = strArray[0];
                string sMinVersion = strArray[1];
                // A missing revision is written as "xx", so "V1.2" with the revision required
                // gives "V1.2.xx".
                string sRevision = strArray.Length > 2 ? strArray[2] : "xx";
                if (revisionNumberRequired)
                {
                    sFirmwareVersion = string.Format("V{0}.{1}.{2}", sMajVersion, sMinVersion, sRevision);
                }
                else
                {
                    sFirmwareVersion = string.Format("V{0}.{1}", sMajVersion, sMinVersion);
                }
            }
            return sFirmwareVersion;
        }


        /// <summary>
        /// Get extra version tag
        /// </summary>
        /// <param name="dtmPath">dtm file path</param>
        /// <returns>the tag version of the firmware</returns>
        public static string ExtraVersion(string dtmPath)
        {
            string VersionString = string.Empty;
            try
            {
                // The tag file sits in a "data" folder next to the file at the given path; a
                // missing file or a read error gives an empty string.
                string strFile = Path.GetDirectoryName(dtmPath) + "\\data\\extra.tag";
                if (File.Exists(strFile))
                {
                    VersionString = File.ReadAllText(strFile).Trim();
                }
            }
            catch (Exception ex)
            {
                DebugOutput.WriteException(ex);
            }
            return VersionString;
        }

        /// <summary>
        /// Get txt from firmware version
        /// </summary>
        /// <param name="sFirmwareNumberAndVersion"></param>
        /// <param name="withRevisionNumber"></param>
        /// <returns>version in text format</returns>
        public static string GetFirmwareVersion(string sFirmwareNumberAndVersion, bool withRevisionNumber)
        {
            // The search is case sensitive and ordinal, so a lowercase "v" is not treated as the
            // version start.
            int index = sFirmwareNumberAndVersion.IndexOf("V", StringComparison.Ordinal);

            if (index <= -1)
            {
                return string.Empty;
            }
            return GetFirmwareVersionFormatted(sFirmwareNumberAndVersion.Substring(index), withRevisionNumber);
        }


        /// <summary>
        /// Get firmware number without the version
        /// </summary>
        /// <param name="sFirmwareNumberAndVersion"></param>
        /// <returns>Firmware number in text format</returns>
        public static string GetFirmwareNumber(string sFirmwareNumberAndVersion)
        {
            int index = sFirmwareNumberAndVersion.IndexOf("V", StringComparison.Ordinal);

            if (index <= -1)
            {
                return string.Empty;
            }
            // Everything before the first "V", which keeps any trailing blank; for example "ABC
            // V1.2" gives "ABC ".
            return sFirmwareNumberAndVersion.Substring(0, index);
        }
        #endregion
    }
}
