/*
 * Holds the string keys the panel uses with its Linker: model paths built from '#'-tagged segments
 * joined by '|', and the property names that tell a combo's item-list link apart from its
 * selection link.
 */
namespace ATS48TopologyPanel
{
    public class Constants
    {
        #region INVARIANT 
        /// <summary>
        /// Model list entries equal to this marker are left out when a combo list is filled.
        /// </summary>
        internal const string INVARIANT_EMPTY_ITEM = "empty";
        #endregion
		
		#region PATH 
        /// <summary>
        /// Every path starts with this provider prefix. The drive-identification path appends the
        /// MDL, CFG and PRM segments, and each widget path then adds one ATB segment.
        /// </summary>
        internal const string TOPOLOGY_PROVIDER_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";
        /// <summary>
        /// Selected-value paths end at the ATB segment. List paths add a PPT#SupportedValues
        /// segment after the attribute, so REFERENCE_ITEMS_PATH equals REFERENCE_SELECTED_ITEM_PATH
        /// + "|PPT#SupportedValues".
        /// </summary>
        internal const string PATH_TMP_DRIVE_IDENTIFICATION = TOPOLOGY_PROVIDER_PATH +
                                       "MDL#Topology|" +
                                        "CFG#Drive_Temp|" +
                                        "PRM#Drive_Identification|";
		// Reference widget
        internal const string REFERENCE_ITEMS_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
                                            "ATB#Drive_Reference|" +
                                        "PPT#SupportedValues";
		// Firmware version widget
		internal const string FIRMWARE_VERSION_ITEMS_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
                                                                "ATB#Drive_Firmware Version|" +
                                            "PPT#SupportedValues";
		
        // Reference widget
        internal const string REFERENCE_SELECTED_ITEM_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
                                            "ATB#Drive_Reference";

		// Firmware version widget
		internal const string FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
                                                                        "ATB#Drive_Firmware Version";
                                                                    
        internal const string SUPPLY_SELECTED_ITEM_VOLTAGE_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
                                                                        "ATB#Drive_Supply Voltage";		
																		
		internal const string NOMINAL_SELECTED_ITEM_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
                                                                "ATB#Drive_In";
																
        internal const string NOMINAL_CURRENT_SELECTED_ITEM_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
                                                                        "ATB#Drive_ICL";   	
																
    	internal const string LINE_VOLTAGE_SELECTED_ITEM_PATH = PATH_TMP_DRIVE_IDENTIFICATION +
    		                                                    "ATB#Drive_ULN";
        #endregion
		
	    #region COMBO INDENTIFIER
        /// <summary>
        /// Property names stored in an Identifier; NotificationLinkedDataHasChanged compares
        /// against them to decide whether a combo receives a full list or one selection.
        /// </summary>
        internal const string IDENTIFIER_COMBO_ITEMS = "Items";
        internal const string IDENTIFIER_COMBO_SELECTED_ITEM = "SelectedItem";
        #endregion  
		
	    #region TEXTBOX INDENTIFIER
        internal const string IDENTIFIER_TEXTBOX_TEXT = "Text";
        #endregion  
	}
	
}
