using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ArchitectureLayer.Tools.Logs;
using CommunicationService;
using RENLAVO.SysDev.Architecture;
using ModbusServices.CommonServices;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations;
using ServiceToolsFactory;
using System;

namespace ZephyrDriveV1Services.Common
{
    public class SpecialWriteParameters : SynchronousService
    {
        private const string SERVICE_ID = "ZephyrSpecialWriteParameters";
        const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        const string PARAM_CONNECTION_STATUS = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private readonly DeviceBrick deviceBrick;

        private  IAttribute connexionAttribute = null;
        private bool isOnlineMode = false;
        /// <summary>
        /// The service tool.
        /// </summary>
        private ICommunicationService communicationService;


        
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="serviceOwner"></param>
        public SpecialWriteParameters(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        { 
            this.deviceBrick = (DeviceBrick)serviceOwner;
        }
        
        /// <summary>
        /// Write parameter from drive to pda or pda to drive.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns>An array of object holding the result.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {

            object[] functionResult = new object[1];
            functionResult[0] = false;

            if (arguments == null)
            {
                return functionResult;
            }

            if (arguments.Length > 0)
            {
                // isOnlineMode must be set before GetCommunicationServiceInstance, which creates a
                // service only when the working protocol is the Modbus one.
                GetOnlineMode();

                // Quit if not connected
                if (!GetConnectionStatus())
                {
                    return functionResult;
                }
                // communicationService is kept between calls, so an instance created on an earlier
                // call is still used even if the protocol has changed since.
                GetCommunicationServiceInstance();

                // Only an IParameter is written; any other first argument leaves the result false.
                IParameter param = arguments[0] as IParameter; //this code is for modbus

                if (communicationService != null && param != null)
                {

                
                    communicationService.RecheckConnection();

                    IAttribute valueAttribute = param.GetAttribute("Value");
                    functionResult[0] = communicationService.WriteParameter(param, valueAttribute);

                    // Each write opens a connection through RecheckConnection and closes it right
                    // afterwards, so no connection is held between calls.
                    communicationService.Disconnect();
                }
            }
            return functionResult;
        }
        /// <summary>
        /// Determines online mode
        /// </summary>
        private void GetOnlineMode()
        {
            var workingPhysicalProtocol =
                deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol();
            isOnlineMode = (workingPhysicalProtocol == MODBUS_ID);

        }
        /// <summary>
        /// Determines if we are CONNECTED
        /// </summary>
        /// <returns>True if connected with the drive else false.</returns>
        private bool GetConnectionStatus()
        {
            DeviceBrick rootDevice = (DeviceBrick)GetRootDevice();
            connexionAttribute = rootDevice.ExtraDataParametersManager.GetAttribute(PARAM_CONNECTION_STATUS);
            // The attribute is fetched again on every call so that the status reflects the current
            // state and not a cached one.
            return (connexionAttribute != null) && (connexionAttribute.AsString() == "ONLINE");
        }
        /// <summary>
        /// Determines root device.
        /// </summary>
        /// <returns></returns>
        private IDeviceBrick GetRootDevice()
        {
            IDeviceBrick device = this.deviceBrick;
            while (device.ParentDevice != null
                   && device.ParentDevice != device)
            {
                device = device.ParentDevice;
            }
            return device;
        }

        /// <summary>
        /// Determines if we are "really connected" to the drive
        /// </summary>
        /// <returns></returns>
        private bool IsConnected()
        {
            string status = connexionAttribute.AsString();
            return status.Equals("ONLINE");
        }


        /// <summary>
        /// Determines connection type and creates proper IServiceTools object accordingly.
        /// </summary>
        private void GetCommunicationServiceInstance()
        {

            if (isOnlineMode)
            {
                communicationService =
                    ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
            }
           
        }
    }
}
