/*
 * Asks the user for a new protection password and stores it either in the connected device or in
 * the offline parameter set. ExecuteFunction suspends parameter synchronization and opens the
 * dialog on a worker thread through the functions manager. It then blocks until the dialog signals
 * that it is about to close. On an OK result it writes the password through the protection manager
 * when connected, or into the COD and KEY attributes when offline, and shows a success or failure
 * message. Only after that does it release the dialog, join the worker thread and restore
 * synchronization.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DD.Dev.Element;
using DD.Dev.Elements;
using DD.FM;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using Resources = ATS48Protection.Properties.Resources;
using ATS48SystemServices.Common;
using ParametersManager.Valorizations.Attributes;
using ATS48ProtectionUtilities;
using ATS48FactorySettings;


namespace ATS48Protection

{
    /// <summary>
    /// Create the protection password of the device
    /// </summary>
    /// <remarks>
    /// The functionService belonges to ATS48ProtectionCreatePassword
    /// </remarks>
    public class ATS48ProtectionCreatePassword : RENLAVO.SysDev.Device.FunctionService
    {
        //=========================================================================
        //      Ressources privees
        //=========================================================================

        #region Ressources privees
        //attributs
        //---------
        /// <summary>
        /// The identifier "CreatePasswordService" identifys the functionService CreatePasswordService.
        /// </summary>
        public const string _FunctionModelId = "CreatePasswordService";
        /// <summary>
        /// Protocol identifier that IsOnlineMode compares with the device's working physical
        /// protocol.
        /// </summary>
        internal const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        /// <summary>
        /// The service owner, cast once in the constructor; it supplies the kernel and the
        /// protocols manager.
        /// </summary>
        private readonly DeviceBrick                             deviceBrick;        
        private readonly ATS48ParameterManager.IATS48ParameterManagerPort parameterManager;
        
        /// <summary>
        /// Per-service protection manager that handles the connection check, password write, lock
        /// status and synchronization suspension.
        /// </summary>
        private readonly ATS48ProtectionManager                             ATS48ProtectionManager;
        private readonly FunctionsManagerBrick              functionManager;

        #endregion

        //=========================================================================
        //      Constructeur
        //=========================================================================

        #region Constructeur
        /// <summary>
        /// CreatePasswordService constructor.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public ATS48ProtectionCreatePassword(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _FunctionModelId, serviceOwner)
        {
            // The cast throws if the owner is not a DeviceBrick, so this service can only be
            // attached to a device brick.
            this.deviceBrick = (DeviceBrick)serviceOwner;            

            // The functions manager is found by a fixed element path, and ShowDialogBox depends on
            // it to display the dialog.
            this.functionManager = this.deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATS48#FunctionModule#FunctionModule.DD.UserFunctions");
            
            // ATS48ProtectionManager
            this.ATS48ProtectionManager   = new ATS48ProtectionManager(this.deviceBrick);
            // Lock status registration happens once, when the service is built, not on each
            // execution.
            this.ATS48ProtectionManager.RegisterLockStatus();
            
        }

        #endregion

        //=========================================================================
        //      Methodes Privees
        //=========================================================================

        #region Methodes Privees
        protected override bool ExecuteFunction()
        {
            // Stays false unless the dialog returns mrOk.
            bool result             =   false;
            string   passwordValue   =   null;
            bool writeResult = false;

            // Parameter synchronization stays suspended while the dialog is open and the password
            // is written. It is restored only after the dialog thread has been joined.
            this.ATS48ProtectionManager.SuspendParameterSynchro();
            // The ModalParam is shared with the dialog thread and carries the result, the entered
            // values and the two events used to hand control back and forth.
            DeferredCloseDialogBox.ModalParam modalParam = new DeferredCloseDialogBox.ModalParam(CreateDialogBox.ModalResult.mrOk);

            // The dialog runs on its own thread so that this thread can wait on BeforeClosing and
            // act before the dialog actually closes.
            Thread thread = new Thread(ShowDialogBox);
            thread.Start(modalParam);
            // Blocks until the dialog sets BeforeClosing; the dialog stays open until
            // CloseDialogBox is set below.
            modalParam.BeforeClosing.WaitOne();

            // A null result means the dialog delivered nothing, and the method then returns false.
            if (modalParam.Result != null)
            {
                if ((CreateDialogBox.ModalResult)modalParam.Result == CreateDialogBox.ModalResult.mrOk)
                {
                    // check result
                    passwordValue = (string)((object[])modalParam.Param)[0];
                    // When connected, the password goes straight to the device.
                    if (this.ATS48ProtectionManager.IsConnected())   // check online mode => send parameters to device
                    {
                        writeResult = this.ATS48ProtectionManager.WritePassword(passwordValue);
                    }
                    else  // offline mode
                    {
                        // Offline, the same password value is written into both the COD and the
                        // KEY attributes, with this service passed as the source of the change.
                        writeResult = ((ParametersManager.Valorizations.Attributes.Attribute)this.ATS48ProtectionManager.parameterCOD).ChangeFrom(this, passwordValue);
                        // Uses &=, which does not short-circuit, so KEY is still changed when COD
                        // failed, yet the combined result is true only if both succeed.
                        writeResult &= ((ParametersManager.Valorizations.Attributes.Attribute)this.ATS48ProtectionManager.parameterKEY).ChangeFrom(this, passwordValue);
                    }

                    // inform user
                    if (writeResult)
                    {
                        // success
                        MsgConf   msgConfiguration = new MsgConf(MsgIco.ICO_WARNING, MsgStyle.STYLE_CUSTOM, MsgBt.OK,
                                                                  Resources.PROTECTION_TITLE_CREATE_PASSWORD);
                        // The message text is passed in the custom list used with STYLE_CUSTOM.
                        List<string>    customBtn  =   new List<string>{ Resources.PROTECTION_PASSWORD_CREATION_SUCCESSFULL };
                        CommonMessageBox.ShowModal(msgConfiguration, customBtn, this.kernel);                        
                    }
                    else
                    {
                        // error 
                        MsgConf   msgConfiguration = new MsgConf  (MsgIco.ICO_WARNING, MsgStyle.STYLE_CUSTOM, MsgBt.OK, 
                                                                   Resources.PROTECTION_TITLE_CREATE_PASSWORD);
                        List<string>    customBtn  =   new List<string>{ Resources.PROTECTION_PASSWORD_CREATION_FAILED };
						CommonMessageBox.ShowModal(msgConfiguration, customBtn, this.kernel);
                    }

                    // An OK result returns true even when the write failed; the failure is
                    // reported only through the message box.
                    result  = true;
                }
                else
                {
                    // Any result other than mrOk, such as mrCancel, counts as not executed.
                    result  =   false;
                }
            }
            // Lets the dialog thread finish closing. This must come before Join, because the
            // thread would otherwise never end.
            modalParam.CloseDialogBox.Set();
            // Waits until DisplayComplexDialogBox has returned on the worker thread.
            thread.Join();
            // insert parameter module in notification pool
            this.ATS48ProtectionManager.RestoreParameterSynchro();

            return result;

        }

        private void ShowDialogBox(object param)
        {
            // Runs on the worker thread and passes the ModalParam on to the dialog. The dialog id
            // is the service id plus "Id", giving "CreatePasswordServiceId".
            this.functionManager.DisplayComplexDialogBox(ATS48ProtectionCreatePassword._FunctionModelId + "Id", param);
        }

        private bool IsOnlineMode()
        {
            string currentworkingPhysicalProtocolID = this.deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol();
            // Online means the working physical protocol equals MODBUS_ID, compared as an exact
            // string.
            return (currentworkingPhysicalProtocolID == MODBUS_ID);
        }
        #endregion
    }
}
