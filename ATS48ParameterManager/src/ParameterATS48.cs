/*
 * Holds the fixed strings used to reach the device's parameter data: path prefixes into the device
 * parameter model, the mnemonics of single parameters, the text values some status parameters can
 * take, group identifiers and attribute names. Nothing here is computed at run time except one
 * path, which the compiler joins from other constants. Callers build a full path by appending a
 * mnemonic or group identifier to one of the prefixes, then pick an attribute of the found element
 * by one of the attribute names. All members are const, so their values are copied into every
 * assembly that uses them, which must be rebuilt after a value changes.
 */
using ParaMgr = ParametersManager.Valorizations;
using ARA = ArchitectureLayer.Architecture;
using SysDev = SystemDevice;
using FctMgr = FunctionsManager.Functions;
using System;

namespace ATS48ParameterManager
{
   /// <summary>
   /// Only constants are declared. The class is public and not static, so an instance can be
   /// created, but it holds no state; every member is reached through the type name.
   /// </summary>
   public class ParameterATS48
   {
      #region Constants

      /// <summary>
      /// Configuration name placed inside DEVICE_PARAMETER_PATH. Because the path is also a const,
      /// changing this value changes the parameter path too.
      /// </summary>
      public const string CONFIGURATION_RAM = "ActualData";
      /// <summary>
      /// Prefix for group lookups that ends with "GRP#", so a group identifier is appended
      /// directly, with no separator. For example, DEVICE_GROUP_PATH + MONITORING_GROUP_ID gives
      /// "MDL#DeviceParameters|GRP#ActiveMonitoringParameterList".
      /// </summary>
      public const string DEVICE_GROUP_PATH = "MDL#DeviceParameters|GRP#";
      /// <summary>
      /// Parameter path prefix with the configuration name between the "CFG#" and "|PRM#" segments.
      /// For example, DEVICE_PARAMETER_PATH + ACC gives
      /// "MDL#DeviceParameters|CFG#ActualData|PRM#ACC". The trailing "PRM#" means a mnemonic is
      /// appended without any separator.
      /// </summary>
      public const string DEVICE_PARAMETER_PATH = "MDL#DeviceParameters|CFG#" + CONFIGURATION_RAM + "|PRM#";
      #region Mnemonics

      /// <summary>
      /// Each C# name is in upper case, but the string it holds keeps the exact case of the device
      /// mnemonic, and the two can differ. Always pass the constant rather than retyping its name
      /// as a string, since the lookup text is the value, not the identifier.
      /// </summary>
      public const string AC2 = "AC2";
      public const string ACC = "ACC";
      /// <summary>
      /// Example of a name and value that differ in case: the name is ADD, but the text sent to a
      /// lookup is "Add". "ADD" typed by hand would not be the same string.
      /// </summary>
      public const string ADD = "Add";
      public const string AO = "AO";
      public const string AOI = "AOI";
      public const string AOR = "AOR";
      public const string ARS = "ArS";
      public const string ASC = "ASC";
      public const string ATST = "ATST";
      public const string BRC = "brC";
      public const string BST = "bSt";
      public const string CKS = "CKS";
      public const string CLP = "CLP";
      public const string CMD = "CMD";
      public const string CMD6 = "CMD6";
      public const string CMI = "CMI";
      public const string CNF = "CNF";
      public const string COD = "COD";
      public const string COS = "COS";
      public const string CSC = "CSC";
      public const string CTPI = "CTPI";
      public const string DE2 = "dE2";
      public const string DEC = "dEC";
      public const string DF1 = "DF1";
      public const string DF2 = "DF2";
      public const string DFT = "DFT";
      public const string DLT = "dLt";
      public const string DP1 = "DP1";
      /// <summary>
      /// A name with the "_W" suffix holds a mnemonic string that is distinct from its unsuffixed
      /// partner, for example "DP1" and "DP1_W". Each one therefore names its own entry and is
      /// looked up separately.
      /// </summary>
      public const string DP1_W = "DP1_W";
      public const string DP2 = "DP2";
      public const string DP2_W = "DP2_W";
      public const string DP3 = "DP3";
      public const string DP3_W = "DP3_W";
      public const string DP4 = "DP4";
      public const string DP4_W = "DP4_W";
      public const string DP5 = "DP5";
      public const string DP5_W = "DP5_W";
      public const string EBA = "EbA";
      /// <summary>
      /// Several constants share one line here. Each is still a separate member whose value matches
      /// its name exactly.
      /// </summary>
      public const string EC01 = "EC01"; public const string EC02 = "EC02";
      public const string EC03 = "EC03"; public const string EC04 = "EC04";
      public const string EC05 = "EC05"; public const string EC06 = "EC06";
      public const string EC07 = "EC07"; public const string EC08 = "EC08";
      public const string EC09 = "EC09"; public const string EC10 = "EC10";
      public const string EC11 = "EC11"; public const string EC12 = "EC12";
      public const string EC13 = "EC13"; public const string EC14 = "EC14";
      public const string EC15 = "EC15"; public const string EC16 = "EC16";
      public const string EC17 = "EC17"; public const string EC18 = "EC18";
      public const string EC19 = "EC19";
      public const string ED2 = "Ed2";
      public const string EDC = "EdC";
      public const string EEPS = "EEPS";
      public const string EP01 = "EP01"; public const string EP02 = "EP02";
      public const string EP03 = "EP03"; public const string EP04 = "EP04";
      public const string EP05 = "EP05"; public const string EP06 = "EP06";
      public const string EP07 = "EP07"; public const string EP08 = "EP08";
      /// <summary>
      /// The declarations follow string sort order rather than numeric order, so EP1 sits between
      /// EP09 and EP10. When adding a mnemonic, search for it by name before declaring it, or it
      /// may be declared twice.
      /// </summary>
      public const string EP09 = "EP09"; public const string EP1 = "EP1";
      public const string EP1_W = "EP1_W"; public const string EP10 = "EP10";
      public const string EP11 = "EP11"; public const string EP12 = "EP12";
      public const string EP13 = "EP13"; public const string EP14 = "EP14";
      public const string EP15 = "EP15"; public const string EP16 = "EP16";
      public const string EP17 = "EP17"; public const string EP18 = "EP18";
      public const string EP19 = "EP19"; public const string EP2 = "EP2";
      public const string EP2_W = "EP2_W"; public const string EP20 = "EP20";
      public const string EP21 = "EP21"; public const string EP22 = "EP22";
      public const string EP23 = "EP23"; public const string EP24 = "EP24";
      public const string EP25 = "EP25"; public const string EP26 = "EP26";
      public const string EP27 = "EP27"; public const string EP28 = "EP28";
      public const string EP29 = "EP29"; public const string EP3 = "EP3";
      public const string EP3_W = "EP3_W"; public const string EP30 = "EP30";
      public const string EP31 = "EP31"; public const string EP32 = "EP32";
      public const string EP33 = "EP33"; public const string EP34 = "EP34";
      public const string EP35 = "EP35"; public const string EP36 = "EP36";
      public const string EP37 = "EP37"; public const string EP38 = "EP38";
      public const string EP39 = "EP39"; public const string EP4 = "EP4";
      public const string EP4_W = "EP4_W"; public const string EP40 = "EP40";
      public const string EP41 = "EP41"; public const string EP42 = "EP42";
      public const string EP43 = "EP43"; public const string EP44 = "EP44";
      public const string EP45 = "EP45"; public const string EP46 = "EP46";
      public const string EP47 = "EP47"; public const string EP48 = "EP48";
      public const string EP49 = "EP49";
      public const string EP5 = "EP5"; public const string EP5_W = "EP5_W";
      public const string EP50 = "EP50";
      public const string ETA = "EtA";
      public const string ETA6 = "ETA6";
      public const string ETI = "ETI";
      public const string ETI2 = "ETI2";
      public const string ETT6 = "ETT6";
      /// <summary>
      /// These values are written as whole words in mixed case, for example "FaultCMD", unlike the
      /// short codes around them. A lookup must match this exact spelling.
      /// </summary>
      public const string FAULTCMD = "FaultCMD";
      public const string FAULTCODECMD = "FaultCodeCMD";
      public const string FCS = "FCS";
      public const string FMU = "FMU";
      public const string FOR = "For";
      public const string FRC = "FrC";
      public const string HD1 = "HD1"; public const string HD1_W = "HD1_W";
      public const string HD2 = "HD2"; public const string HD2_W = "HD2_W";
      public const string HD3 = "HD3"; public const string HD3_W = "HD3_W";
      public const string HD4 = "HD4"; public const string HD4_W = "HD4_W";
      public const string HD5 = "HD5"; public const string HD5_W = "HD5_W";
      public const string ICL = "IcL";
      public const string IDN = "IDN";
      public const string IL2 = "IL2";
      public const string ILT = "ILt";
      public const string IN = "In";
      public const string IN2 = "In2";
      public const string IOL = "IOL";
      public const string IOLI = "IOLI";
      public const string IPR = "IPr";
      public const string IPUN = "IPUN";
      public const string IPUP = "IPUP";
      public const string IPVN = "IPVN";
      public const string IPVP = "IPVP";
      public const string IPWN = "IPWN";
      public const string IPWP = "IPWP";
      public const string KBD = "KBD";
      public const string KEY = "KEY";
      public const string KSW = "KSW";
      public const string KWH = "KWH";
      public const string LAP = "LAP";
      public const string LCR = "LCr";
      public const string LD1 = "LD1"; public const string LD2 = "LD2";
      public const string LFT = "LFt";
      public const string LI3 = "LI3"; public const string LI4 = "LI4";
      public const string LIA = "LIA"; public const string LIC = "LIC";
      public const string LIE = "LIE"; public const string LIH = "LIH";
      public const string LII = "LII"; public const string LIL = "LIL";
      public const string LIR = "LIR"; public const string LIS = "LIS";
      public const string LIT = "LIT";
      public const string LO1 = "LO1"; public const string LO2 = "LO2";
      public const string LO4 = "LO4";
      public const string LOC = "LOC";
      public const string LPR = "LPr";
      public const string LSC = "LSC";
      public const string LTR = "Ltr";
      public const string LUL = "LUL";
      public const string NCD = "NCD";
      public const string OIL = "OIL";
      public const string OIL6 = "OIL6";
      public const string OLB = "OLB";
      public const string PCT = "PCt";
      public const string PFT = "PFT";
      public const string PH1 = "PH1";
      public const string PHE = "PHE";
      public const string PHF1 = "PHF1"; public const string PHF2 = "PHF2";
      public const string PHF3 = "PHF3"; public const string PHF4 = "PHF4";
      public const string PHF5 = "PHF5";
      public const string PHL = "PHL";
      public const string PHP = "PHP";
      public const string PHR = "PHr";
      public const string PTC = "PtC";
      public const string PWMI = "PWMI";
      public const string R1 = "r1";
      public const string R3 = "r3";
      public const string RAZI = "RAZI";
      public const string RETE = "RETE";
      public const string RNT = "rnt";
      public const string RNTT = "RNTT";
      public const string RPR = "rPr";
      public const string RTH = "rtH";
      /// <summary>
      /// The trailing underscore is part of both the name and the value, so the mnemonic is "RUN_"
      /// and not "RUN". The same holds for STP_.
      /// </summary>
      public const string RUN_ = "RUN_";
      public const string SST = "SSt";
      public const string STA = "STA";
      public const string STATUSCMD = "StatusCMD";
      public const string STP_ = "STP_";
      public const string STY = "StY";
      public const string SUP = "SUP";
      public const string SYTE = "SYTE";
      public const string TBR = "tbr";
      public const string TBS = "tbS";
      public const string THP = "tHP";
      public const string THR = "tHr";
      public const string TI2 = "tI2";
      public const string TIG = "tIG";
      public const string TIME = "TIME";
      public const string TL2 = "tL2";
      public const string TLI = "tLI";
      public const string TLP = "tLP";
      public const string TLS = "tLS";
      public const string TOL = "tOL";
      public const string TPR = "tPr";
      public const string TQ0 = "tQ0";
      public const string TQ2 = "tQ2";
      public const string TSP = "TSP";
      public const string TUL = "tUL";
      public const string ULL = "ULL";
      public const string ULL6 = "ULL6";
      public const string ULN = "Uln";
      public const string VCAL = "VCAL";
      public const string VER = "VER";
      public const string VFD = "VFD";
      public const string VGP = "VGP";
      public const string VMA = "VMA";
      public const string VSP = "VSP";
      #endregion

      #region Preheating State
      /// <summary>
      /// A state code rather than a mnemonic; it is a value to compare a parameter's text value
      /// against, not a key to look an element up by.
      /// </summary>
      public const string STATE_PREHEATING_IN_PROGRESS = "HEA";
      #endregion

      #region ETA status
      /// <summary>
      /// These are text values of a status parameter, not mnemonics. Some repeat a mnemonic string
      /// exactly: ETA_ACC and ACC both hold "ACC", ETA_DEC and DEC both hold "dEC", and ETA_TBS and
      /// TBS both hold "tbS". Code that only compares strings cannot tell which role is meant, so
      /// the role depends on where the constant is used.
      /// </summary>
      public const string ETA_ACC = "ACC";
      public const string ETA_BRL = "brL";
      public const string ETA_CLI = "CLI";
      public const string ETA_DEC = "dEC";
      public const string ETA_NLP = "nLP";
      public const string ETA_NST = "nSt";
      public const string ETA_RDY = "rdY";
      public const string ETA_RUN = "rUn";
      public const string ETA_TBS = "tbS";

      /// <summary>
      /// Set apart from the other status values above, and stored in upper case unlike most of
      /// them. A case-sensitive comparison against "Flt" or "flt" would not match.
      /// </summary>
      public const string ETA_FLT = "FLT";
      #endregion

      #region LFT code
      /// <summary>
      /// Fault code values, all stored as three upper-case letters. They are matched as text, so
      /// the exact case matters in any equality test.
      /// </summary>
      public const string LFT_NOF = "NOF";
      public const string LFT_INH = "INH";
      public const string LFT_INF = "INF";
      public const string LFT_OCF = "OCF";
      public const string LFT_PIF = "PIF";
      public const string LFT_SLF = "SLF";
      public const string LFT_ETF = "ETF";
      public const string LFT_STF = "STF";
      public const string LFT_USF = "USF";
      public const string LFT_PHF = "PHF";
      public const string LFT_OHF = "OHF";
      public const string LFT_LRF = "LRF";
      public const string LFT_OLF = "OLF";
      public const string LFT_FRF = "FRF";
      public const string LFT_OLC = "OLC";
      public const string LFT_EEF = "EEF";
      public const string LFT_CFI = "CFI";
      public const string LFT_OTF = "OTF";
      public const string LFT_CFF = "CFF";
      public const string LFT_CLF = "CLF";
      #endregion
      #region Group's mnemos
      /// <summary>
      /// Upload group.
      /// </summary>
      public const string UPLOAD_GROUP_ID = "ModbusSL_UploadDevice";
      /// <summary>
      /// Monitoring group.
      /// </summary>
      public const string MONITORING_GROUP_ID = "ActiveMonitoringParameterList";
      /// <summary>
      /// Monitoring group when the motor is running.
      /// </summary>
      public const string MOTOR_RUNNING_GROUP = "MotorRunning_State";
      /// <summary>
      /// Parameters' synchronization group (reference parameters).
      /// </summary>
      public const string PARAMETERS_SYNCHRO_GROUP_ID = "ModbusSL_ParametersSynchro";
      /// <summary>
      /// Factory settings group.
      /// </summary>
      public const string FACTORY_SETTINGS_GROUP_ID = "ModbusSL_FactorySettings";
      /// <summary>
      /// Group identifiers with the same "ModbusSL_" form as the documented groups above. Like the
      /// others, they are appended to DEVICE_GROUP_PATH to build a group path.
      /// </summary>
      public const string DOWNLOAD_GROUP_ID = "ModbusSL_DownloadDevice";
      public const string STATUSBARMESS_GROUP_ID = "StatusBarMessage";
      public const string OPERATE_SETTING_GROUP_ID = "OperateSettingParameters";
      public const string OPERATE_MONITORING_GROUP_ID = "OperateMonitoringParameters";
      public const string OPERATE_SETTING_DEFAULT_GROUP_ID = "OperateSettingSupportedDefaultParameters";
      public const string OPERATE_IO_GROUP_ID = "OperateIOParameters";
      // Operate groups
      public const string OPERATE_SETTING_SUPPORT_GROUP_ID = "OperateSettingSupportedParameters";
      /// <summary>
      /// Paired with OPERATE_MONITORING_GROUP_ID; the two identifiers differ only by "Supported" in
      /// the string, so each names its own group. The setting groups follow the same pattern, with
      /// a third variant that adds "Default".
      /// </summary>
      public const string OPERATE_MONITORING_SUPPORT_GROUP_ID = "OperateMonitoringSupportedParameters";
      public const string OPERATE_IO_LI_GROUP_ID = "OperateIOLIParameters";
      public const string OPERATE_IO_OUTPUT_GROUP_ID = "OperateIOOutputParameters";
      #endregion

      #region Attribute's Names
      /// <summary>
      /// Attribute names used to pick one attribute inside a parameter element. The value need not
      /// follow the constant name: AttAddressName holds "mbAddress" and AttEditingName holds the
      /// lower-case "editing", so lookups must use the stored strings.
      /// </summary>
      public const string AttAddressName = "mbAddress";
      public const string AttBooleanFalseName = "BooleanFalse";
      public const string AttBooleanTrueName = "BooleanTrue";
      public const string AttDecimalNbName = "DecimalNb";
      public const string AttDispMaxValueName = "DisplayedMaxValue";
      public const string AttDispMinValueName = "DisplayedMinValue";
      public const string AttDispValueName = "DisplayedValue";
      public const string AttEditingName = "editing";
      public const string AttFactValueName = "FactoryValue";
      public const string AttLongLabelName = "LongLabel";
      public const string AttMaxValueName = "MaxValue";
      public const string AttMinValueName = "MinValue";
      public const string AttMnemoName = "Mnemo";
      public const string AttPenValueName = "PenValue";
      public const string AttProtectionName = "Protection";
      public const string AttShortLabelName = "ShortLabel";
      public const string AttUnitIdName = "UnitId";
      public const string AttUnitLabelName = "UnitLabel";
      public const string AttUserFactName = "UserFactoryValue";
      public const string AttValueName = "Value";
      public const string AttVisibilityName = "Visibility";
      public const string AttOperateVisibleName = "OperateVisible";
      /// <summary>
      /// Unlike its neighbours these two names lack the "Name" suffix, but they are used the same
      /// way: each value is the attribute's name, for example "ReadOnly".
      /// </summary>
      public const string AttReadOnly = "ReadOnly";
      public const string AttRegisterBit = "RegisterBit";
      #endregion
      #endregion

   }
}
