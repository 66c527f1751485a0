/*
 * Defines compile-time string paths that address drive parameters as "|"-separated segments, each
 * a tag and a name joined by "#". Most paths are the shared drive-identification prefix with one
 * "ATB#" segment appended. The supported-values paths add a further "PPT#" segment to an attribute
 * path.
 */
namespace ZephyrInformationTopologyPanel
{
    public class Constants
    {
        /// <summary>
        /// This is exactly the leading part of PATH_CURRENT_DRIVE_IDENTIFICATION. Its trailing "|"
        /// lets further segments be appended directly.
        /// </summary>
        internal const string TOPOLOGY_PROVIDER_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";
        /// <summary>
        /// The trailing "|" is what separates this prefix from every "ATB#" segment concatenated
        /// onto it below. Dropping it would merge segments in all derived constants.
        /// </summary>
        internal const string PATH_CURRENT_DRIVE_IDENTIFICATION = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";
        internal const string SUPPLY_TRANSIENT_CURRENT_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_In";

        #region Path of measures to update
        internal const string LINE_VOLTAGE_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_ULN";
        internal const string NOMINAL_CURRENT_RATING_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_ICL";
        internal const string MAX_SUPPLY_VOLTAGE_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Supply Voltage";
        internal const string REFERENCE_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Reference";
        internal const string FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Firmware Version";
        internal const string SOFTWARE_VERSION = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Software Version";
        #endregion

        #region Paths of property list
        /// <summary>
        /// The "|" is added here because the attribute paths, unlike the prefix, do not end with a
        /// separator.
        /// </summary>
        internal const string PROPERTY_DEVICE_REFERENCES_LIST = REFERENCE_SELECTED_ITEM_PATH + "|PPT#SupportedValues";
        internal const string PROPERTY_FIRMWARE_VERSION_LIST = FIRMWARE_VERSION_SELECTED_ITEM_PATH + "|PPT#SupportedValues";
        #endregion

        #region Attributes path
        /// <summary>
        /// Spaces and dots, as in "Internal Card 1 Info.Version", are part of the segment name text
        /// itself.
        /// </summary>
        internal const string ATTRIBUTE_DRIVE_SERIAL_NUMBER = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Product serial number";
        internal const string ATTRIBUTE_DRIVE_VENDOR_NAME = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Vendor name";
        internal const string ATTRIBUTE_CONTROL_BOARD_VERSION = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Internal Card 1 Info.Version";
        internal const string ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Internal Card 1 Info.Serial number";
        internal const string ATTRIBUTE_POWER_BOARD_VERSION = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Internal Card 2 Info.Version";
        internal const string ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Internal Card 2 Info.Serial number";
        #endregion
    }
}
