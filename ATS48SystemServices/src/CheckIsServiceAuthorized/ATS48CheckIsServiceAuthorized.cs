/*
 * Adds custom authorization checks for the connect and disconnect command services of the owning
 * device brick. Connect is refused in synchro mode while the motor-running, current-injection or
 * forced-local flags are set, and every refusal shows a modal error box. An accepted connect
 * clears a set FCS flag. Disconnect is accepted at once, with flags cleared, when an FCS is in
 * progress, the protocol is in timeout or communication is lost. Otherwise the user is asked
 * through a borderless safety screen. The isPanelShown field joins the two checks: an answer of
 * "1" suppresses the screen on later disconnect checks until the next connect check resets it.
 */
using System;
using System.Collections.Generic;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Texts;
using ArchitectureLayer.Architecture;

namespace ATS48SystemServices.CheckIsServiceAuthorized
{
    public class ATS48CheckIsServiceAuthorized : RENLAVO.SysDev.System.CheckIsServiceAuthorized
    {
        //parameters and attributes paths
        private const string MODEL_PATH = "ATS48#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// These three paths address attributes in the device brick's extra-data parameter manager,
        /// and the constructor resolves them once.
        /// </summary>
        private string FCSDone = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#FCSInProgress|ATB#value";
        private const string commStatus = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationStatus|PRM#CommunicationLost|ATB#value";
        private string CTRLdone = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#CTRLState|ATB#value";

        //booleans
        private bool serviceInitatialzed;
        private bool isPanelShown;

        //parameters and attributes
        
        private BooleanAttribute parameterFCSdone;
        private IDeviceBrick deviceBrick;
        private IAttribute attribConnectionLost;
        private ParametersManager.Architecture.ParametersManagerBrick provider;
        private IAttribute ctrlDone;


        //constructor
        public ATS48CheckIsServiceAuthorized(IArchitectureElement serviceOwner)
            : base(serviceOwner)
        {
            // The owner must implement IDeviceBrick, otherwise this cast throws
            // InvalidCastException.
            deviceBrick = (IDeviceBrick)serviceOwner;

            //connexion and disconnection cases
            base.AddCustomizedServiceAutorization("ConnectCommandService", ChecksGatingOnStates);
            base.AddCustomizedServiceAutorization("DisconnectCommandService", DisplaySafetyDialog);

            // The cast throws if the attribute at this path is not a BooleanAttribute.
            parameterFCSdone = (BooleanAttribute)deviceBrick.ExtraDataParametersManager.GetAttribute(FCSDone); //get the boolean FCSDone
            attribConnectionLost = deviceBrick.ExtraDataParametersManager.GetAttribute(commStatus); //get Communication status

            ctrlDone = deviceBrick.ExtraDataParametersManager.GetAttribute(CTRLdone); //get CTRLstate
        }

        /// <summary>
        /// Starts from Accepted and can only turn it into Refused; outside synchro mode the connect
        /// is always accepted.
        /// </summary>
        RENLAVO.SysDev.System.ServiceResult ChecksGatingOnStates(string serviceId, params object[] serviceArgs)
        {
            RENLAVO.SysDev.System.ServiceResult status = RENLAVO.SysDev.System.ServiceResult.Accepted;
            isPanelShown = false; //reset the panel "besoin" graphic
            if (systemDevice.IsInSynchroMode)
            {
                if (motorRunning.AsBoolean() || currentInjection.AsBoolean() || forcedLocal.AsBoolean())
                {
                    status = RENLAVO.SysDev.System.ServiceResult.Refused;
                }       
            }
           
            if (status == RENLAVO.SysDev.System.ServiceResult.Accepted)
            {
                if (parameterFCSdone.AsBoolean())
                {
                    // A leftover FCS flag from an earlier session is cleared on every accepted
                    // connect, so the disconnect check does not treat the new session as still in
                    // FCS.
                    parameterFCSdone.ChangeFrom(this, false);
                }

                status = RENLAVO.SysDev.System.ServiceResult.Accepted;
            }

            // Only the synchro-mode refusal reaches this branch.
            if (status != RENLAVO.SysDev.System.ServiceResult.Accepted)
            {
                DD.FM.Architecture.IFunctionsProvider ifm = systemDevice.functionManager;
                DD.FM.MsgConf conf = new DD.FM.MsgConf(DD.FM.MsgIco.Error, DD.FM.MsgStyle.ModalApp, DD.FM.MsgBt.OC, Properties.Resources.AUTHORIZED_OPERATION_HEADER);                
                ifm.DisplayMessageDialogBox(conf, new List<string>() { Properties.Resources.AUTHORIZED_OPERATION_TEXT});
            }

            return status;
        }

       
        /// <summary>
        /// Returns Accepted unless the safety screen answers "0".
        /// </summary>
        RENLAVO.SysDev.System.ServiceResult DisplaySafetyDialog(string serviceId, params object[] serviceArgs)
        {
            
            RENLAVO.SysDev.System.ServiceResult status = RENLAVO.SysDev.System.ServiceResult.Accepted;
            // The dialog is skipped when an FCS is in progress, the protocol is in timeout, or the
            // communication is lost; in those cases disconnect is always accepted.
            if (parameterFCSdone.AsBoolean() || systemDevice.ProtocolsManager.IsInTimeout() || attribConnectionLost.AsBoolean())
            { 
                // This is cleared even when the branch was entered only because of a timeout or
                // lost communication.
                parameterFCSdone.ChangeFrom(this, false);
                if (ctrlDone.AsBoolean())
                {
                    ctrlDone.ChangeFrom(this, false);
                    // Only a set CTRL state is cleared here, and only then is the command mode
                    // screen reopened with false.
                    systemDevice.functionManager.DisplayComplexDialogBox("CommandModeScreenId", new object[] {false});
                }
                return RENLAVO.SysDev.System.ServiceResult.Accepted;
            }
            

            object[] answer = null;
                       
            // Once the panel has been answered with "1", answer stays null and the check accepts
            // without asking again.
            if (!isPanelShown)
            { 
                answer = systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("InactiveSafetyScreenId", new object[] { false }); //display popup screen and block UI behind
            }

            //action performed depending on the chosen answer
            if (answer != null && answer[0].ToString() == "0")
            {               
                // An answer of "0" refuses the disconnect; any answer other than "0" or "1" leaves
                // it accepted.
                status = RENLAVO.SysDev.System.ServiceResult.Refused;
            }
            else if (answer != null && answer[0].ToString() == "1")
            {                
                // Status stays Accepted; the flag only prevents the screen from being shown again.
                isPanelShown = true;
            }
            return status; //not called if yes clicked, system deal the answer directly
        }
    }
}
