/*
 * Supplies the topology data used to choose the device module to load for the drive.
 * RegisterTopologyData adds two candidate modules under the same device-module attribute path. One
 * configuration expects expert mode and the other standard mode, and both accept the same 42 drive
 * references and the same firmware version string. After registering, it runs BeforeExecute, which
 * fills the drive's standard-mode identification attribute from the application switch-mode state
 * when that attribute is still empty, so the value the two configurations differ on gets a
 * default. The static configuration builders each return three topology parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Architecture;

namespace ATS48SystemServices.Common
{
    internal class ATS48GetDevicesModulesToLoad : GetDevicesModulesToLoad
    {
        private const string PATH_TMP_IDENTIFICATION = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|";
        /// <summary>
        /// Path templates in which {0} is replaced by the device name; with "Drive" this one
        /// becomes
        /// MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference.
        /// </summary>
        private const string REFERENCE_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Reference";
        private const string FIRMWARE_VERSION_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Firmware Version";
        private const string STANDARD_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_IsStandardMode";

        /// <summary>
        /// Device name substituted into the path templates.
        /// </summary>
        private const string DRIVE_ATS48 = "Drive";

        /// <summary>
        /// Attribute path shared by both registered modules.
        /// </summary>
        private const string DriveAts48_Path = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|ATB#DeviceModuleToLoad";

        /// <summary>
        /// Values written to, and expected in, the standard-mode attribute: YES for standard and NO
        /// for expert.
        /// </summary>
        private const string STANDARD_MODE = "YES";
        private const string EXPERT_MODE = "NO";

        public ATS48GetDevicesModulesToLoad(IDeviceBrick serviceOwner)
            : base(serviceOwner)
        {
        }

        protected override void RegisterTopologyData()
        {
            // The two modules differ only in the standard-mode value their configuration expects:
            // Drive.V1 expects NO and Drive.V1.Standard expects YES.
            this.topologyModulesList.Add(new TopologyModule("Drive.V1", DriveAts48_Path,
                                           new TopologyConfiguration(Drive_v1())));
            this.topologyModulesList.Add(new TopologyModule("Drive.V1.Standard", DriveAts48_Path,
                                           new TopologyConfiguration(Drive_v1_Standard())));            

            // Called right after registration, so the standard-mode attribute gets its default
            // here as well as whenever BeforeExecute is invoked later.
            BeforeExecute();
        }

        public override bool BeforeExecute()
        {


            // This path is the standard-mode template formatted with Drive, that is, the attribute
            // the two configurations test.
            ParametersManager.Valorizations.Attributes.IAttribute standardMode = this.systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsStandardMode");

            if (this.systemDevice != null)
            {
                // Read from the extra-data parameters manager, not the main one; if this attribute
                // is missing, the standard-mode attribute is left as it is.
                ParametersManager.Valorizations.Attributes.IAttribute expertOnly = this.systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SwitchMode");

                if (expertOnly != null)
                {

                    // Only an empty value is filled in; a value already set is kept.
                    if (standardMode.AsString() == string.Empty)
                    {
                        string result = expertOnly.AsString();
                        // Only the exact string EXPERT_ONLY selects expert mode (NO); any other
                        // switch-mode value, including an empty one, selects standard mode (YES).
                        if (result == "EXPERT_ONLY")
                        {
                            standardMode.ChangeFrom(this, EXPERT_MODE);
                        }
                        else
                        {
                            standardMode.ChangeFrom(this, STANDARD_MODE);
                        }
                    }
                }
            }

            // The base result is returned unchanged, whatever happened above.
            return base.BeforeExecute();
        }

        /// <summary>
        /// Builds the expert-mode configuration: the accepted reference strings (each rating in a Q
        /// and a Y variant), the firmware version V1.1IEXX and the standard-mode value NO, each
        /// tied to its identification attribute path.
        /// </summary>
        private static IEnumerable Drive_v1()
        {
            // Configuration of the module Drive ATS48V1
            List<string> drive_Reference = new List<string>
                                        {
                                            "ATS-48D17Q-",
                                            "ATS-48D17Y-",
                                            "ATS-48D22Q-",
                                            "ATS-48D22Y-",
                                            "ATS-48D32Q-",
                                            "ATS-48D32Y-",
                                            "ATS-48D38Q-",
                                            "ATS-48D38Y-",
                                            "ATS-48D47Q-",
                                            "ATS-48D47Y-",
                                            "ATS-48D62Q-",
                                            "ATS-48D62Y-",
                                            "ATS-48D75Q-",
                                            "ATS-48D75Y-",
                                            "ATS-48D88Q-",
                                            "ATS-48D88Y-",
                                            "ATS-48C11Q-",
                                            "ATS-48C11Y-",
                                            "ATS-48C14Q-",
                                            "ATS-48C14Y-",
                                            "ATS-48C17Q-",
                                            "ATS-48C17Y-",
                                            "ATS-48C21Q-",
                                            "ATS-48C21Y-",
                                            "ATS-48C25Q-",
                                            "ATS-48C25Y-",
                                            "ATS-48C32Q-",
                                            "ATS-48C32Y-",
                                            "ATS-48C41Q-",
                                            "ATS-48C41Y-",
                                            "ATS-48C48Q-",
                                            "ATS-48C48Y-",
                                            "ATS-48C59Q-",
                                            "ATS-48C59Y-",
                                            "ATS-48C66Q-",
                                            "ATS-48C66Y-",
                                            "ATS-48C79Q-",
                                            "ATS-48C79Y-",
                                            "ATS-48M10Q-",
                                            "ATS-48M10Y-",
                                            "ATS-48M12Q-",
                                            "ATS-48M12Y-",
                                        };

            // Single accepted firmware version; the same literal V1.1IEXX is the firmware string
            // written during identification in ATS48UpdateFromPhysical.
            List<string> drive_Version = new List<string> { "V1.1IEXX", };
            List<string> drive_Standard = new List<string> { EXPERT_MODE };

            List<TopologyParameter> parameters = new List<TopologyParameter>();

            // Example: with DRIVE_ATS48 the firmware template becomes
            // MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware
            // Version.
            string driver_Reference_path = string.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATS48);
            string driver_firmware_version = string.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATS48);
            string driver_standard = string.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATS48);

            parameters.Add(new TopologyParameter(driver_Reference_path, drive_Reference));
            parameters.Add(new TopologyParameter(driver_firmware_version, drive_Version));
            parameters.Add(new TopologyParameter(driver_standard, drive_Standard));

            // Returned in the order reference, firmware version, standard mode.
            return parameters;
        }

        /// <summary>
        /// Standard-mode counterpart of Drive_v1, with the same 42 references and firmware version
        /// but expecting YES in the standard-mode attribute.
        /// </summary>
        private static IEnumerable Drive_v1_Standard()
        {
            // Configuration of the module Drive ATS48V1 in standard mode
            List<string> drive_Reference = new List<string>
                                        {
                                            "ATS-48D17Q-",
                                            "ATS-48D17Y-",
                                            "ATS-48D22Q-",
                                            "ATS-48D22Y-",
                                            "ATS-48D32Q-",
                                            "ATS-48D32Y-",
                                            "ATS-48D38Q-",
                                            "ATS-48D38Y-",
                                            "ATS-48D47Q-",
                                            "ATS-48D47Y-",
                                            "ATS-48D62Q-",
                                            "ATS-48D62Y-",
                                            "ATS-48D75Q-",
                                            "ATS-48D75Y-",
                                            "ATS-48D88Q-",
                                            "ATS-48D88Y-",
                                            "ATS-48C11Q-",
                                            "ATS-48C11Y-",
                                            "ATS-48C14Q-",
                                            "ATS-48C14Y-",
                                            "ATS-48C17Q-",
                                            "ATS-48C17Y-",
                                            "ATS-48C21Q-",
                                            "ATS-48C21Y-",
                                            "ATS-48C25Q-",
                                            "ATS-48C25Y-",
                                            "ATS-48C32Q-",
                                            "ATS-48C32Y-",
                                            "ATS-48C41Q-",
                                            "ATS-48C41Y-",
                                            "ATS-48C48Q-",
                                            "ATS-48C48Y-",
                                            "ATS-48C59Q-",
                                            "ATS-48C59Y-",
                                            "ATS-48C66Q-",
                                            "ATS-48C66Y-",
                                            "ATS-48C79Q-",
                                            "ATS-48C79Y-",
                                            "ATS-48M10Q-",
                                            "ATS-48M10Y-",
                                            "ATS-48M12Q-",
                                            "ATS-48M12Y-",
                                        };

            List<string> drive_Version = new List<string> { "V1.1IEXX", };
            // This single value is the only difference from Drive_v1; editing one reference list
            // without the other would make the two modes accept different drives.
            List<string> drive_Standard = new List<string> { STANDARD_MODE };

            List<TopologyParameter> parameters = new List<TopologyParameter>();

            string driver_Reference_path = string.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATS48);
            string driver_firmware_version = string.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATS48);
            string driver_standard = string.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATS48);
                    
            parameters.Add(new TopologyParameter(driver_Reference_path, drive_Reference));
            parameters.Add(new TopologyParameter(driver_firmware_version, drive_Version));
            parameters.Add(new TopologyParameter(driver_standard, drive_Standard));

            return parameters;
        }
    }
}
