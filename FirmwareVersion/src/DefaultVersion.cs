/*
 * Sets the drive's current firmware version attribute to an alternate value taken from the
 * parameter model. DoExecute calls GetFirmwareVersionAttrib, which finds the parameter manager
 * brick by model path and resolves the firmware version attribute. It then reads the
 * "SupportedValues" list of the attribute's parent parameter and copies its second entry into the
 * attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using SysDevArchitecture = RENLAVO.SysDev.Architecture;

namespace FirmwareVersion
{
    public class DefaultVersion : SynchronousService
    {
        private const string SERVICE_ID = "ZephyrDefaultFirmwareVersion";

        private const string PARAM_UdP_Path = "MDL#DeviceParameters|CFG#UTIL|PRM#UdP";
        private const string MODEL_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        private const string ATTRIBUTE_PATH_FIRMARE_VERSION =
            "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";
        
        private readonly SysDevArchitecture.DeviceBrick deviceBrick;
        private IParameter iParameterUdP;
        private IAttribute attributeFirmwareVersion;

        public DefaultVersion(SysDevArchitecture.IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            // The owner must be a concrete DeviceBrick, otherwise this cast throws
            // InvalidCastException.
            deviceBrick = (SysDevArchitecture.DeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The result is true whatever GetFirmwareVersionAttrib does; it reports no outcome of
            // the lookup.
            object[] results = {true};
            
            GetFirmwareVersionAttrib();
            
            return results;
        }

        /// <summary>  
        /// Get the attribute ATTRIBUTE_PATH_FIRMARE_VERSION instance  
        /// using the path of architecture layer .  
        /// </summary>  
        private void GetFirmwareVersionAttrib()
        {
            ParametersManagerBrick managerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            attributeFirmwareVersion = managerBrick.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_FIRMARE_VERSION);

            // get alternate version
            IElement paramElement = attributeFirmwareVersion.Parent;
            // The attribute's parent is assumed to be a parameter, and the cast throws if it is
            // not.
            IParameter param = (IParameter)paramElement;
            IExtendedAttribute extendedAttribute = param.GetAttribute("Drive_Firmware Version");
            // The "as" cast yields null when the property is not a list of strings, and the
            // attribute is then left unchanged.
            ListOfStringsAttribute listAttribute = extendedAttribute.GetProperty("SupportedValues") as ListOfStringsAttribute;

            if (listAttribute != null)
            {
                IList values = listAttribute.AsList();

                // Index 1 needs at least two entries, so with ["A", "B"] the attribute becomes
                // "B", and a one-entry list changes nothing.
                if (values != null && values.Count > 1)
                {
                    attributeFirmwareVersion.ChangeFrom(this, values[1]);
                }
            }
        }
    }
}
