/*
 * Decides whether a window may close. DoExecute walks from the owning system device's parameter
 * manager down to the ApplicativeStates configuration. Only when all of those pieces and the
 * IsEditing attribute exist does it call ManageCloseAction, which reads the control-active and
 * motor-running attributes. An active control shows an error dialog and refuses the close;
 * otherwise the close is allowed. The caller gets the outcome as a pair of result text and
 * message.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Properties;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using System;
using Tools.Log;
using System.Collections.Generic;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
        [DefaultService(true)]
    public class CloseDTMWindowService : SynchronousService
    {
        /// <summary>
        /// These attribute paths use the parameter manager's MDL/CFG/PRM/ATB segment form and are
        /// looked up again on each call rather than cached.
        /// </summary>
        protected const string CONTROL_ACTIVE_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
        protected const string motorRunningAttPath = "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";
        private const string STATE_RUNNING = "MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state";
        private const string DIRECT_MODE = "DIRECT_MODE";
        private const string SERVICE_ID = "CloseDTMWindowService";
        private SystemDeviceBrick systemDevice;

        /// <summary>
        /// Refreshed by DoExecute each time the ApplicativeStates configuration is found.
        /// </summary>
        private IAttribute dtmMode;

        /// <summary>
        /// basic constructor of CloseDTMWindowService
        /// </summary>
        public CloseDTMWindowService(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // The cast gives null when the owner is not a SystemDeviceBrick, and DoExecute then
            // returns a refusal without reading any parameter.
            systemDevice = serviceOwner as SystemDeviceBrick;
        }

        /// <summary>
        /// This service manage the close button event.
        /// </summary>
        /// <param name="arguments">service arguments.</param>
        /// <returns>[0]: true (ok to close) /false (not ok to close) [1]: message</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Starts as a refusal, so a missing manager, model, configuration or IsEditing
            // attribute below makes the result "False".
            bool resultClose = false;
            string message = string.Empty;

            if (systemDevice != null && systemDevice.extraDataParametersManager != null && systemDevice.functionManager != null)
            {                
                var extraDataPMModel = systemDevice.extraDataParametersManager.GetModel("ExtraDataPM");
                var environmentModel = systemDevice.extraDataParametersManager.GetModel("Environment");
                if (extraDataPMModel != null && environmentModel != null)
                {
                    IConfiguration stateConfiguration = environmentModel.GetConfiguration("ApplicativeStates");
                    if (stateConfiguration != null)
                    {
                        // get the attribute IsEditing
                        IExtendedAttribute isEditingStatus = stateConfiguration.GetAttribute("IsEditing");
                        dtmMode = stateConfiguration.GetAttribute("DtmMode");
                        if (isEditingStatus != null)
                        {
                            IAttribute isPs3FdtAttribute = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt");
                            bool closeUI = true;
                            if (isPs3FdtAttribute != null)
                            {
                                // When the IsPS3Fdt attribute is absent, closeUI stays true; when
                                // it reads true, closeUI becomes false.
                                closeUI = !isPs3FdtAttribute.AsBoolean();
                            }

                            resultClose = ManageCloseAction(arguments, isEditingStatus, ref message, closeUI);
                        }
                    }
                }
            }

            // The result goes back as bool text ("True" or "False"), not as a boolean, so callers
            // must compare or parse the string.
            return new object[] { resultClose.ToString(), message };
        }

        #region Private methods


        private bool ManageCloseAction(object[] arguments, IAttribute isEditingStatus, ref string message, bool closeUI)
        {
            IAttribute ctrlActiveAtt = systemDevice.extraDataParametersManager.GetAttribute(CONTROL_ACTIVE_STATE);
            IAttribute motorRunningAtt = systemDevice.extraDataParametersManager.GetAttribute(motorRunningAttPath);

            // A missing attribute counts as false, so a path that does not resolve never blocks
            // closing.
            bool ctrlActive = ctrlActiveAtt != null && ctrlActiveAtt.AsBoolean();
            bool motorRunning = motorRunningAtt != null && motorRunningAtt.AsBoolean();


            // Example: with control active and motor running, the motor-running message is shown
            // and false is returned; with control inactive, true is returned whatever the motor
            // state.
            if (ctrlActive)
            {                
                // An OK-only error dialog; only the message text differs between the two branches
                // below.
                MsgConf msg = new MsgConf() { buttonsList = MsgStyle.OK, iconType = MsgIco.Error, title = Resources.Close_Window_Title};
                if (motorRunning)
                {
                    systemDevice.functionManager.DisplayMessageDialogBox(msg, new List<string>() { Resources.Message_MotorRunning});
                }
                else
                {
                    systemDevice.functionManager.DisplayMessageDialogBox(msg, new List<string>() { Resources.Message_CommandActive });
                }

                return false;
            }

            return true;
        }
        #endregion
    }
}
