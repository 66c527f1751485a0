/*
 * Defines string constants: '|'-separated paths into a drive parameter model under a
 * Topology/Drive_Temp/Drive_Identification branch, plus three short property identifiers. The
 * paths nest: each one is a longer form of an earlier one, so editing a shared segment means
 * editing every path that contains it.
 */
using System;

namespace ZephyrTopologyPanel
{
    public class Constants
    {
        #region Invariants

        internal const string INVARIANT_EMPTY_ITEM = "empty";
        /// <summary>
        /// Root prefix ending with '|'; every longer path below starts with this exact text
        /// followed by the MDL#Topology segment.
        /// </summary>
        internal const string TOPOLOGY_PROVIDER_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";
        /// <summary>
        /// The trailing '|' lets an ATB# attribute segment follow directly, as in the selected-item
        /// paths below.
        /// </summary>
        internal const string PATH_TMP_DRIVE_IDENTIFICATION = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|";
        /// <summary>
        /// Each supported-values path is the matching selected-item path with
        /// "|PPT#SupportedValues" appended, so the two must change together.
        /// </summary>
        internal const string REFERENCE_ITEMS_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues";
        internal const string FIRMWARE_VERSION_ITEMS_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues";
        internal const string REFERENCE_SELECTED_ITEM_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference";
        /// <summary>
        /// Attribute names such as "Drive_Firmware Version" contain spaces that are part of the
        /// path text.
        /// </summary>
        internal const string FIRMWARE_VERSION_SELECTED_ITEM_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version";
        internal const string SUPPLY_SELECTED_ITEM_VOLTAGE_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Supply Voltage";
        internal const string NOMINAL_SELECTED_ITEM_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_In";
        internal const string NOMINAL_CURRENT_SELECTED_ITEM_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_ICL";
        internal const string LINE_VOLTAGE_SELECTED_ITEM_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_ULN";

        //Identificadores
        internal const string IDENTIFIER_COMBO_ITEMS = "Items";
        internal const string IDENTIFIER_COMBO_SELECTED_ITEM = "SelectedItem";
        internal const string IDENTIFIER_TEXTBOX_TEXT = "Text";
        #endregion Invariants
    }
}
