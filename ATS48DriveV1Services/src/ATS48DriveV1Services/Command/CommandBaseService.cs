using ArchitectureLayer.Services;
using ATS48DriveV1Services.Common;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using System;

namespace ATS48DriveV1Services.Command
{
    /// <summary>
    /// Base of all command service on ATS48.
    /// </summary>
    abstract class CommandBaseService : TransfertService
    {
        protected const string _ConnectedDataId = "ConnectedData";
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="serviceId">service identifier</param>
        /// <param name="serviceOwner">service owner</param>
        protected CommandBaseService(String serviceId, IServiceOwner serviceOwner)
            : base(serviceId, (IDeviceBrick)serviceOwner)
        {
            // Read once at construction, from the extra-data model.
            ctrlParam = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");

        }

        internal IAttribute ctrlParam;
        
        #region Communication Layer for each command


        /// <summary>
        /// Initializes the communication with the device.
        /// </summary>
        /// <returns>True if communication can be initialized</returns>
        public bool InitCommunication()
        {
            // The service instance is fetched only while the connection status check passes. The
            // return value reports whether a service exists afterwards.
            if (CheckConStatus())
            {
                if (this.communicationService == null)
                {
                    transfertTool.GetCommunicationServiceInstance();
                }
            }
            return (this.communicationService != null);
        }
        /// <summary>
        /// Release communication mechanism.
        /// </summary>
        public void ReleaseCommunication()
        {
            if (this.communicationService != null)
            {
                transfertTool.Disconnect();
            }
            // EndExecute runs even when there was no communication service to disconnect.
            base.EndExecute();
        }

        #endregion

        /// <summary>
        /// Write parameter CMI
        /// </summary>
        /// <param name="value">Value corresponding to CMI</param>
        protected bool WriteParamCMI(UInt16 value)
        {
            bool result = false;
            // Unlike WriteCommand, the first flag is false here.
            result = transfertTool.WriteParameter("CMI", value, false, false);
            return result;
        }

        /// <summary>
        /// Allow to display string command
        /// </summary>
        /// <param name="value">value in string</param>
        /// <returns>bool</returns>
        protected bool WriteCommand(string value)
        {
            bool result = false;
            UInt16 dataAsInt = 0;
            byte[] dataAsByte = null;
            // Non-numeric or out-of-range text, such as "-1", "65536" or "", leaves dataAsByte
            // null, and the method returns false without writing. The byte round trip gives back
            // the parsed value unchanged.
            if (UInt16.TryParse(value, out dataAsInt))
            {
                dataAsByte = BitConverter.GetBytes(dataAsInt);
            }
            if (dataAsByte != null)
            {
                UInt16 valueToWrite = BitConverter.ToUInt16(dataAsByte, 0);
                result = WriteCommand(valueToWrite);
            }
            return result;
        }
        /// <summary>
        /// Write command
        /// </summary>
        /// <param name="value">the word to write</param>
        protected bool WriteCommand(UInt16 value)
        {
            bool result = false;
            result = transfertTool.WriteParameter("CMD", value, true, false);
            return result;
        }
        
        /// <summary>
        /// Send Inactive Request command
        /// </summary>
        protected bool SendCommandInactiveReq()
        {
            bool result = false;
		    // Bits 15, 12, 8 and 4 give 37136 (0x9110), which is written through WriteCommand to
		    // CMD.
		    UInt16 valCMD = 0;
            //Bit CMDSBFIX force to True
            valCMD = CommandUtilities.SetBit(valCMD, 15, true);
			//Bit CMDSBT force to True
            valCMD = CommandUtilities.SetBit(valCMD, 12, true);
			//Bit CMDSFF force to True
            valCMD = CommandUtilities.SetBit(valCMD, 8, true);
			//Bit CMDSQST force to True   
            valCMD = CommandUtilities.SetBit(valCMD, 4, true);
			
		    result = WriteCommand(valCMD); 
		    if(result)
		    {
                // valCMI starts at 0, so clearing bits leaves 0 and CMI receives 0. This write runs
                // only if the CMD write succeeded.
                UInt16 valCMI = 0;
                valCMI = CommandUtilities.SetBit(valCMI, ConstantATS48.CMI_PREHEATING_MOTOR, false);
                valCMI = CommandUtilities.SetBit(valCMI, ConstantATS48.CMI_FAULT_INHIBITION, false);
                valCMI = CommandUtilities.SetBit(valCMI, ConstantATS48.CMI_SWITCHING_MOTOR, false);
 			    result = transfertTool.WriteParameter("CMI", valCMI, false, false); 
		    }
            return result;
        }

        /// <summary>
        /// Command send by BOX
        /// </summary>
        protected bool SendCommandActiveReq(UInt16 valCMI)
        {
            bool result = false;
            // Bits 15, 12, 4 and 1 give 36882 (0x9012), the same word SendResetCommand forces.
            UInt16 valCMD = 0;
            //Force bit CMDREF to true to say that control is in BOX
            valCMD = CommandUtilities.SetBit(valCMD, 15, true);
            //reset bit CMDREC to True to acknowledge the status of STY
            //Warning p61 of the remote control, DECLAR is ope genuinely with the rising edge of CMDREC
            valCMD = CommandUtilities.SetBit(valCMD, 12, true);
            //CMDSFF force to False
            valCMD = CommandUtilities.SetBit(valCMD, 8, false);
            //Force CMDCMI
            valCMD = CommandUtilities.SetBit(valCMD, 1, true);
            //Force CMDREFINT
            valCMD = CommandUtilities.SetBit(valCMD, 4, true);

            result = WriteCommand(valCMD);

            // CMI bits 10, 11 and 5 are cleared only after the CMD write succeeds. The other bits
            // of valCMI are kept.
            if (result)
            {
                valCMI = CommandUtilities.SetBit(valCMI, ConstantATS48.CMI_PREHEATING_MOTOR, false);
                valCMI = CommandUtilities.SetBit(valCMI, ConstantATS48.CMI_FAULT_INHIBITION, false);
                valCMI = CommandUtilities.SetBit(valCMI, ConstantATS48.CMI_SWITCHING_MOTOR, false);
                result = WriteParamCMI(valCMI);
            }
            return result;
        }
        
        /// <summary>
        /// Send Run Stop command
        /// </summary>
        /// <param name="cmd">value of CMD</param>
        /// <returns>result</returns>
        protected bool SendRunStopCommand(bool cmd)
        {
            //reset preheating command
            SendPreheatingCommand(false);
            // The result of the preheating reset is ignored. Bit 12 is then set by
            // read-modify-write and read back to confirm the device kept it.
            UInt16 value = 0;
            bool result = transfertTool.ReadParameter("CMD", ref value);
            if (!result)
                return false;
            value = CommandUtilities.SetBit(value, ConstantATS48.CMD_STOP, cmd);
            result = WriteCommand(value);
            if (!result)
                return false;
            result = transfertTool.ReadParameter("CMD", ref value);
            if (!result)
                return false;
            //check if it has been set
            if (CommandUtilities.GetBit(value, ConstantATS48.CMD_STOP) != cmd)
                result = false;
            return result;
        }

         /// <summary>
        /// Send Preheating command
        /// </summary>
        /// <returns>result</returns>
        protected bool SendPreheatingCommand()
        {
            // Toggles CMI bit 10 from its current device value, so two calls restore the original
            // state.
            bool result = false;
            UInt16 value = 0;

            result = transfertTool.ReadParameter("CMI", ref value);
            if (!result)
                return false;

            bool bvalue = CommandUtilities.GetBit(value, ConstantATS48.CMI_PREHEATING_MOTOR);
            value = CommandUtilities.SetBit(value, ConstantATS48.CMI_PREHEATING_MOTOR, !bvalue);
            result = WriteParamCMI(value);
            if (!result)
                return false;
            return result;
        }

        /// <summary>
        /// Send Preheating command
        /// </summary>
        /// <param name="active">value of PRENDPROT</param>
        /// <returns>result</returns>
        protected bool SendPreheatingCommand(bool active)
        {
            // Writes only when bit 10 differs. When the bit already matches, the result of the
            // read alone is returned.
            bool result = false;
            UInt16 value = 0;

            result = transfertTool.ReadParameter("CMI", ref value);
            if (!result)
                return false;
            bool bvalue = CommandUtilities.GetBit(value, ConstantATS48.CMI_PREHEATING_MOTOR);
            if (bvalue != active)
            {
                value = CommandUtilities.SetBit(value, ConstantATS48.CMI_PREHEATING_MOTOR, active);
                result = WriteParamCMI(value);
                if (!result)
                    return false;
            }
            return result;
        }

        /// <summary>
        /// Send Reset Command
        /// </summary>
        /// <returns>result</returns>
        protected bool SendResetCommand()
        {
            UInt16 value = 0;
            bool result = transfertTool.ReadParameter("CMD", ref value);
            if (!result)
            {
                return false;
            }
            // Forces CMD to 0x9012 when it differs. Only the next write decides the returned
            // result.
            if(!value.Equals(Convert.ToUInt16("0x9012", 16)))
            {
                result = WriteCommand(Convert.ToUInt16("0x9012", 16));
            }

            // The bits are set on the word read before the forced write. For example, a read of 0
            // yields 4240 (0x1090: bits 12, 7 and 4).
            value = CommandUtilities.SetBit(value, 12, true);
            value = CommandUtilities.SetBit(value, ConstantATS48.CMD_RESET_DEFAUT, true);
            value = CommandUtilities.SetBit(value, 4, true);
            result = WriteCommand(value);
            if (!result)
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// Send Freewheel Command
        /// </summary>
        /// <returns>result</returns>
        protected bool SendFreewheelCommand()
        {
            //reset preheating command
            SendPreheatingCommand(false);

            UInt16 value = 0;
            bool result = transfertTool.ReadParameter("CMD", ref value);
            if (!result)
                return false;
            
            // Bit 4 is written cleared, then set together with bit 12, so the device sees it go
            // from 0 to 1 across two writes. Only the second write decides the result.
            value = CommandUtilities.SetBit(value, ConstantATS48.CMD_FREEWHEEL_REQ, false);
            result = WriteCommand(value);

            value = CommandUtilities.SetBit(value, ConstantATS48.CMD_STOP, true);
            value = CommandUtilities.SetBit(value, ConstantATS48.CMD_FREEWHEEL_REQ, true);
            result = WriteCommand(value);
            if (!result)
                return false;
            return result;
        }

        /// <summary>
        /// Sends Inhibit Fault command request
        /// </summary>
        /// <param name="active">True to activate the command</param>
        protected bool SendInhibitFaultCommand(bool active)
        {
            bool result;
            UInt16 value = 0;
            result = transfertTool.ReadParameter("CMI", ref value);
            if (!result)
                return false;
            // Read-modify-write of CMI bit 11, followed by a read-back. If the device did not keep
            // the bit, the method returns false.
            value = CommandUtilities.SetBit(value, ConstantATS48.CMI_FAULT_INHIBITION, active);
            result = WriteParamCMI(value);
            if (!result)
                return false;
            result = transfertTool.ReadParameter("CMI", ref value);
            if (!result)
                return false;
            if (CommandUtilities.GetBit(value, ConstantATS48.CMI_FAULT_INHIBITION) != active)
                result = false;
            return result;
        }

        /// <summary>
        /// Send switching motor command
        /// </summary>
        /// <returns>result</returns>
        protected bool SendMotorSwitchingCommand()
        {
            bool result = false;
            UInt16 value = 0;

            result = transfertTool.ReadParameter("CMI", ref value);
            if (!result)
                return false;

            // Toggles CMI bit 5 from its current device value, in the same way as the preheating
            // toggle.
            bool bvalue = CommandUtilities.GetBit(value, ConstantATS48.CMI_SWITCHING_MOTOR);
            value = CommandUtilities.SetBit(value, ConstantATS48.CMI_SWITCHING_MOTOR, !bvalue);
            result = WriteParamCMI(value);
            if (!result)
                return false;
            return result;
        }
    }
}
