/*
 * Base class for this drive's command services. It keeps the owning device brick, a ServiceTool
 * built from that brick, and a communication service that is fetched lazily from the service-tools
 * factory. Subclasses can write control words in two ways. The WriteCommand overloads connect the
 * ServiceTool, run a write service through the protocols manager, then disconnect.
 * SetControlCommand and GetControlCommand go through the communication service instead. EndExecute
 * disconnects the communication service, if one was created, before handing over to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using ParametersManager.Units;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ZephyrDriveV1Services.Properties;
using ArchitectureLayer.Services;
using System.Globalization;
using CommunicationService;
using ServiceToolsFactory;
using RENLAVO.SysDev.Architecture;
using DD.ProtMgr.Architecture;
using ParametersManager.Valorizations.Model;
namespace ZephyrDriveV1Services.Command
{
    internal abstract class CommandBaseService : SynchronousService
    {
        protected const string _ConnectedDataId = "ConnectedData";
        private const string SERVICE_WRITE_PARAMETER = "WRITE_PARAMETER";
        private const string ATTRIBUTE_MB_ADDRESS = "mbAddress";
        private const int TIME_OUT = 30000;
        private const string SERVICE_WRITE_MULTIPLE_PARAMETERS = "WRITE_MULTIPLE_PARAMETERS";

        internal IParameter iParameterCtrL;
        internal IAttribute ctrlParam;

        private readonly RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;
        /// <summary>
        /// Static, so one communication service instance is shared by every instance of every
        /// subclass once any of them reads CommunicationService. EndExecute disconnects it but does
        /// not set it back to null.
        /// </summary>
        private static ICommunicationService communicationService;
        private ServiceTool serviceTool;


        protected CommandBaseService(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
            // The owner must be an IDeviceBrick. Any other owner makes this cast throw
            // InvalidCastException before the ServiceTool is created.
            deviceBrick = (IDeviceBrick)serviceOwner;
            serviceTool = new ServiceTool(deviceBrick);
        
        }

        /// <summary>
        /// Created on first read and reused afterwards. Code that uses the field directly
        /// (GetControlCommand, EndExecute) sees null until this getter has run once.
        /// </summary>
        protected ICommunicationService CommunicationService
        {
            get
            {
                if (communicationService == null)
                {
                    communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
                }

                return communicationService;
            }
        }

        protected IDeviceBrick DeviceBrickOwner
        {
            get
            {
                return deviceBrick;
            }
        }

        /// <summary>
        /// Looks up the CtrL parameter and its Value attribute once; later calls do nothing while
        /// iParameterCtrL is set. The path must resolve to an IParameter, otherwise the as-cast
        /// gives null and GetAttribute throws.
        /// </summary>
        protected void GetCtrLParameters()
        {
            if (iParameterCtrL == null && deviceBrick != null)
            {
                iParameterCtrL = deviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#COP|PRM#CtrL") as IParameter;
                ctrlParam = iParameterCtrL.GetAttribute("Value");
            }
        }

        protected ushort GetControlCommand()
        {
            object ctrlUint16 = 0;
            // Reads through the field rather than the property. Without a prior
            // CommunicationService access the read is skipped and the initial 0 is parsed.
            if (communicationService != null)
            {
                communicationService.ReadParameter(CommandConstants.MBADDRESS_CONTROL_COMMAND, ref ctrlUint16);
            }

            // The text of the read value is parsed as hexadecimal, e.g. "1A" gives 26. Text that
            // is not hex throws FormatException.
            return ushort.Parse(ctrlUint16.ToString(), NumberStyles.HexNumber);
        }

        protected bool SetControlCommand(ushort value)
        {
            // The value is sent as decimal text, e.g. 2 becomes "2".
            return CommunicationService.WriteParameter(CommandConstants.MBADDRESS_CONTROL_REGISTER, value.ToString());
        }

        public override void EndExecute()
        {
            if (communicationService != null)
            {
                communicationService.Disconnect();
            }
            
            base.EndExecute();
        }

        protected bool WriteCommand(IParameter param, ushort value)
        {
            bool status = false;
            
            serviceTool.Connect();
            // A null or empty ConnectionId means Connect opened no link. In that case nothing is
            // written, no disconnect is made and false is returned.
            if (!string.IsNullOrEmpty(serviceTool.ConnectionId))
            {
                try
                {
                    // The register number is taken from the first two bytes of the mbAddress
                    // attribute in machine byte order. The value is sent as four lowercase hex
                    // digits, e.g. 2 becomes "0002".
                    object[] returns = deviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER,
                        serviceTool.ConnectionId,                                          
                        BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),      // mbAdress
                        value.ToString("x4"),
                        TIME_OUT);                                          

                    // The write counts as done only when the service returns at least one result
                    // and the text of the first one equals the connection id.
                    status = (returns != null && returns.Length > 0 && returns[0].ToString() == serviceTool.ConnectionId);
                }
                catch (System.Exception exc)
                {
                    // Any exception from the protocol call is reported as false, and the
                    // disconnect below still runs.
                    status = false;
                }

                serviceTool.Disconnect();                
            }

            return status;
        }

        protected bool WriteCommand(string value)
        {
            bool status = false;
            ushort cmd = 0; ;
            byte[] ctrlBytes = null;
            // Only decimal text in 0..65535 is accepted, e.g. "2". Anything else leaves ctrlBytes
            // null, so nothing is sent and false is returned.
            if (ushort.TryParse(value, out cmd))
            {
                ctrlBytes = BitConverter.GetBytes(cmd);
            }

            // Connect runs even when parsing failed, and Disconnect below runs in every case.
            serviceTool.Connect();
            if (ctrlBytes != null && !string.IsNullOrEmpty(serviceTool.ConnectionId))
            {
                // The round trip through bytes gives back the parsed number unchanged.
                ushort data = BitConverter.ToUInt16(ctrlBytes, 0);
                try
                {
                    // The value goes to the control register as a one-item list of decimal text,
                    // sent through the multiple-write service.
                    IList<string> dataList = new List<string>(){data.ToString()};
                    object[] returns = deviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_MULTIPLE_PARAMETERS,
                        serviceTool.ConnectionId,                                          
                        CommandConstants.MBADDRESS_CONTROL_REGISTER,
                        dataList, 
                        TIME_OUT);                                          

                    status = (returns != null && returns.Length > 0 && returns[0].ToString() == serviceTool.ConnectionId);
                }
                catch (System.Exception exc)
                {
                    status = false;
                }
            }

            serviceTool.Disconnect();
            return status;
        }

    }

}
