/*
 * Defines the string paths that address drive-identification values in a parameter model, as
 * '|'-separated segments tagged MDL#, CFG#, PRM#, ATB# or PPT#. Full paths begin with the provider
 * path; the shorter forms leave it off and start at the MDL# segment. The class is public but
 * every member is internal, so code outside this assembly sees the type and none of its values.
 */
namespace ATS48InformationTopologyPanel
{
    /// <summary>
    /// Set of parameter needed to extract or write complete information.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Prefix that every full path in this class starts with.
        /// </summary>
        internal const string TOPOLOGY_PROVIDER_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        /// <summary>
        /// Relative path ending in '|', so an attribute segment can be appended directly: this plus
        /// "ATB#Drive_ULN", with the provider path and a '|' in front, gives the line-voltage path
        /// below.
        /// </summary>
        internal const string PATH_TOPOLOGY_IDENT = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";
        /// <summary>
        /// Equals the provider path, a '|', and the relative identification path above.
        /// </summary>
        internal const string PATH_CURRENT_DRIVE_IDENTIFICATION = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";

        /// <summary>
        /// Full paths to single attributes under the identification parameter, one ATB# segment
        /// each.
        /// </summary>
        internal const string SUPPLY_TRANSIENT_CURRENT_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_In";
        internal const string LINE_VOLTAGE_SELECTED_ITEM_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_ULN";
        internal const string NOMINAL_CURRENT_RATING_ITEM_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_ICL";
        internal const string MAX_SUPPLY_VOLTAGE_ITEM_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Supply Voltage";
        internal const string REFERENCE_SELECTED_ITEM_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference";
        internal const string FIRMWARE_VERSION_SELECTED_ITEM_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";

        /// <summary>
        /// Relative forms: the provider path plus '|' plus one of these gives the matching full
        /// path, e.g. the firmware one gives the global firmware path.
        /// </summary>
        internal const string SOFTWARE_VERSION = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Software Version";
        internal const string FIRMWARE_VERSION = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";

        /// <summary>
        /// The firmware path here holds the same text as the firmware selected-item path above.
        /// </summary>
        internal const string GLOBAL_PATH_SOFTWARE_VERSION = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Software Version";
        internal const string GLOBAL_PATH_FIRMWARE_VERSION = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";

        /// <summary>
        /// Same text as the reference and firmware attribute paths with "|PPT#SupportedValues"
        /// appended, addressing a property of that attribute rather than its value.
        /// </summary>
        internal const string PROPERTY_DEVICE_REFERENCES_LIST = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues";
        internal const string PROPERTY_FIRMWARE_VERSION_LIST = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues";

        /// <summary>
        /// Card 1 and Card 2 attributes come in matching version and serial-number pairs; the
        /// attribute text includes spaces and a dot.
        /// </summary>
        internal const string ATTRIBUTE_CONTROL_BOARD_VERSION = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 1 Info.Version"; 
        internal const string ATTRIBUTE_POWER_BOARD_VERSION = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 2 Info.Version";
        internal const string ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 1 Info.Serial number"; 
        internal const string ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 2 Info.Serial number";
        internal const string ATTRIBUTE_DRIVE_SERIAL_NUMBER = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Product serial number";
        internal const string ATTRIBUTE_DRIVE_VENDOR_NAME = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Vendor name";
            
    }
}
