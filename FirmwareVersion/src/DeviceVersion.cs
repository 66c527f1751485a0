using System;
using System.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using SysDevArchitecture = RENLAVO.SysDev.Architecture;

/// <summary>  
/// Service which deliver the firmware version of the device connected online. </summary>  
namespace FirmwareVersion
{
    public class DeviceVersion : SynchronousService
    {
        private const string SERVICE_ID = "ZephyrDeviceFirmwareVersion";

        private const string PARAM_UdP_Path = "MDL#DeviceParameters|CFG#UTIL|PRM#UdP";
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string PARAM_CONNECTION_STATUS = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string MODEL_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";

        private const string ATTRIBUTE_PATH_FIRMARE_VERSION =
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version";

        private readonly SysDevArchitecture.DeviceBrick deviceBrick;
        private IParameter iParameterUdP;
        private bool isOnlineMode;
        private CommunicationService.ICommunicationService communicationService;
        private IAttribute connexionAttribute;
        private IAttribute attributeFirmwareVersion;

        public DeviceVersion(SysDevArchitecture.IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (SysDevArchitecture.DeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The single result is true only when the Modbus read of the UdP parameter reports
            // success.
            object[] results = {false};

            GetUdPParameters();
            GetFirmwareVersionAttrib();
            GetOnlineMode();
            GetCommunicationServiceInstance();
            GetConnectionStatus();
            // The steps must run in this order, because GetFirmwareOnline depends on the fields
            // set by the calls above it. GetCommunicationServiceInstance reads isOnlineMode, so it
            // has to come after GetOnlineMode.
            results[0] = GetFirmwareOnline();

            return results;
        }

        /// <summary>  
        /// Get the UdP parameter.  
        /// </summary>  
        private void GetUdPParameters()
        {
            iParameterUdP = deviceBrick.ParametersManager.GetElement(PARAM_UdP_Path) as IParameter;
        }

        /// <summary>  
        /// Get the attribute ATTRIBUTE_PATH_FIRMARE_VERSION instance  
        /// using the path of deviceBrick .  
        /// </summary>  
        private void GetFirmwareVersionAttrib()
        {
            ParametersManagerBrick managerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            attributeFirmwareVersion = managerBrick.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_FIRMARE_VERSION);
        }

        /// <summary>  
        /// Get the physical protocol used in the communication service.  
        /// The protocol has to be MODBUS  
        /// </summary>  
        private void GetOnlineMode()
        {
            string protocolId = deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol();
            // Online mode means only that the working physical protocol matches the Modbus
            // identifier. It says nothing about whether a device is actually connected.
            isOnlineMode = (protocolId == MODBUS_ID);
        }

        /// <summary>  
        /// Get the communication status : online or offline.  
        /// It is based on the path of deviceBrick.  
        /// </summary>  
        private void GetConnectionStatus()
        {
            // The connection status is stored on the root device of the hierarchy, not on this
            // brick.
            SysDevArchitecture.DeviceBrick rootDevice = (SysDevArchitecture.DeviceBrick)GetRootDevice();
            connexionAttribute = rootDevice.ExtraDataParametersManager.GetAttribute(PARAM_CONNECTION_STATUS);
        }

        /// <summary>  
        /// Get the root device using parent device.  
        /// </summary>  
        private SysDevArchitecture.IDeviceBrick GetRootDevice()
        {
            SysDevArchitecture.IDeviceBrick device = deviceBrick;

            // The loop stops at a device with no parent, or at one that names itself as its own
            // parent, so a self-reference cannot make it run forever.
            while (device.ParentDevice != null && device.ParentDevice != device)
            {
                device = device.ParentDevice;
            }

            return device;
        }

        /// <summary>  
        /// Check the communication status online.  
        /// </summary>  
        private bool IsConnected()
        {
            string connexionStatus = connexionAttribute.AsString();
            // The comparison is ordinal and case-sensitive, and it throws if the attribute's
            // string is null.
            return connexionStatus.Equals("ONLINE");
        }

        /// <summary>  
        /// Get the communication service instance using the deviceBrick.  
        /// </summary>  
        private void GetCommunicationServiceInstance()
        {
            if (isOnlineMode)
            {
                communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
            }
        }

        /// <summary>  
        /// read iParameterUdP using the service communication, if the  
        /// service is in Zephyr mode and read the attribute attributeFirmwareVersion.  
        /// In fact the values is in the parameter but not the attribute  
        /// due to this mode Zephyr(reading from there bits).  
        /// Get the parameter's value and update attribute attributeFirmwareVersion  
        /// using the method ChangeFrom.  
        /// </summary>  
        private bool GetFirmwareOnline()
        {
            bool isOk = false;
            ushort value = 0;

            // communicationService stays null unless the working protocol is Modbus. In that case
            // nothing is read and the result remains false.
            if (communicationService != null && iParameterUdP != null)
            {
                // The connection is rechecked before reading and closed right after, so every call
                // opens and ends its own exchange with the drive.
                communicationService.RecheckConnection();
                isOk = communicationService.ReadParameter(iParameterUdP, ref value);
                // UpdateVersion runs even when ReadParameter returns false, so value may still be
                // 0. That gives the string "0", which the length check in UpdateVersion rejects.
                UpdateVersion(value);
                communicationService.Disconnect();
            }

            return isOk;
        }

        /// <summary>  
        /// format the version value, update attributeFirmwareVersion with  
        /// the formatted value.  
        /// </summary>  
        private void UpdateVersion(ushort value)
        {
            string versionString = value.ToString();

            if (!string.IsNullOrEmpty(versionString) && versionString.Length >= 4 && attributeFirmwareVersion != null)
            {
                // Only the first four digits are used, so a value of 1234 becomes "V1.2IE34" and
                // any further digits are dropped. A value below 1000 gives fewer than four digits
                // and is skipped, which leaves the attribute unchanged.
                versionString = string.Format("V{0}.{1}IE{2}",
                    versionString.Substring(0, 1),
                    versionString.Substring(1, 1),
                    versionString.Substring(2, 2));

                attributeFirmwareVersion.ChangeFrom(this, versionString);
            }
        }

    }
}
