/*
 * Removes the drive's protection password through a retry loop. ExecuteFunction suspends parameter
 * synchronization, shows the removal dialog on a worker thread, and waits on the shared ModalParam
 * until the user confirms or cancels. A confirmed entry is checked for format and compared with
 * the stored password; on a match, the password is replaced by writing "0". A mismatch or a bad
 * format sets a bit in errorMask, which the next dialog display receives. The loop ends on cancel
 * or after a successful write, and synchronization is then restored.
 */
using System;
using System.Collections.Generic;

using DD.Common.PropertyTypes;
using DD.Common.Services;
using DD.Common.Utils.Base;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Backup;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Device.Function_Verbs.Core.Attributes;
using RENLAVO.SysDev.FileOps;
using RENLAVO.SysDev.FileOps.Verbs.Core.Attributes;
using ATS48ParameterManager;
using System.Threading;
using DD.HMI.HWS.NavigationSystem;
using ATS48ProtectionUtilities;

using ATS48ProtectionRemovePassword.Properties;
using DD.FM;
using ATS48SystemServices.Common;


namespace ATS48Protection
{
    public class ATS48ProtectionRemovePassword : FunctionService
    {

        public const string _FunctionModelId = "RemovePasswordService";
        private readonly IDeviceBrick deviceBrick;
        private IATS48ParameterManagerPort ATS48ParamMng;
        private readonly FunctionsManagerBrick functionManager;
        private readonly ATS48ProtectionManager ATS48ProtectionManager;
        /// <summary>
        /// Error bits from RemoveDialogBox, read by ShowDialogBox on the dialog thread; reset to 0
        /// at the start of each run and for each confirmed entry.
        /// </summary>
        private int errorMask;
        /// <summary>
        /// Last entered text, handed back to the next dialog display together with errorMask.
        /// </summary>
        private string currentPassword;

        public ATS48ProtectionRemovePassword(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _FunctionModelId, serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionManager = deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATS48#FunctionModule#FunctionModule.DD.UserFunctions");
            ATS48ProtectionManager = new ATS48ProtectionManager(deviceBrick);
            ATS48ProtectionManager.RegisterLockStatus();
        }

        protected override bool ExecuteFunction()
        {
            bool newPasswordDefined = false;
            errorMask = 0;
            // Stays suspended for the whole dialog loop and is restored only after the loop ends.
            ATS48ProtectionManager.SuspendParameterSynchro();

            ATS48FactorySettings.DeferredCloseDialogBox.ModalParam modalParam = new ATS48FactorySettings.DeferredCloseDialogBox.ModalParam(RemoveDialogBox.ModalResult.mrOk);

            do
            {
                // A new thread is started for each attempt, and this thread blocks on
                // BeforeClosing until the dialog has put a result in modalParam.
                Thread threadDlgBox = new Thread(ShowDialogBox);
                threadDlgBox.Start(modalParam);
                modalParam.BeforeClosing.WaitOne();

                // A null result, or any result other than mrOk such as a cancel, goes to the else
                // branch, which ends the loop.
                if (modalParam.Result != null && (RemoveDialogBox.ModalResult)modalParam.Result == RemoveDialogBox.ModalResult.mrOk)
                {
                    errorMask = 0;
                    currentPassword = (string)(((object[])modalParam.Param)[0]);

                    bool passwordIsValid = ATS48ProtectionUtilities.ATS48ProtectionUtilities.IsValidPassword(currentPassword);
                    if (passwordIsValid)
                    {
                        UInt16 entryPassword = Convert.ToUInt16(currentPassword);
                        UInt16 storedPassword = ATS48ProtectionManager.ReadPassword();

                        // When the stored value is 1, the entry is written first and read back, so
                        // the comparison below then matches whatever was written.
                        if (storedPassword == 1)
                        {
                            ATS48ProtectionManager.WritePassword(currentPassword);
                            storedPassword = ATS48ProtectionManager.ReadPassword();
                        }

                        if (storedPassword == entryPassword)
                        {
                            // Writing "0" removes the password, and only the success of this write
                            // ends the loop. A failed write shows the failure box and then reopens
                            // the dialog.
                            newPasswordDefined = ATS48ProtectionManager.WritePassword("0");
                            if (newPasswordDefined)
                            {
                                CommonMessageBox.ShowModal(
 new MsgConf(MsgIco.Information, MsgStyle.App, MsgBt.Ok, Resources.TITLE_DIALOG_BOX), new List<string> { Resources.PROTECTION_PASSWORD_DELETION_SUCCESSFULL }, this.kernel);
                            }
                            else
                            {
                                CommonMessageBox.ShowModal(
new MsgConf(MsgIco.Information, MsgStyle.App, MsgBt.Ok, Resources.TITLE_DIALOG_BOX), new List<string> { Resources.PROTECTION_PASSWORD_DELETION_FAILED }, this.kernel);
                            }

                        }
                        else
                        {
                            // Leaves newPasswordDefined false, so the dialog reopens and shows
                            // this error.
                            errorMask |= RemoveDialogBox.PREVIOUS_PASSWORD_INCORRECT;
                        }
                    }
                    else
                    {
                        errorMask |= RemoveDialogBox.PREVIOUS_PASSWORD_FORMAT_INCORRECT;
                    }
                }
                else
                {
                    newPasswordDefined = true;
                }

                // Lets the dialog thread finish closing, and Join waits for it to exit before the
                // next attempt starts another one.
                modalParam.CloseDialogBox.Set();
                threadDlgBox.Join();

            } while (!newPasswordDefined);

            ATS48ProtectionManager.RestoreParameterSynchro();

            // Returns true whether the password was removed or the user cancelled.
            return true;
        }
                
        private void ShowDialogBox(object param)
        {
            // The array order is error mask, entered text, then ModalParam, and
            // RemoveDialogBox.SetUserData relies on this to find the ModalParam at index 2.
            functionManager.DisplayComplexDialogBox("RemovePasswordServiceId", new object[] { errorMask, currentPassword, param });
        }        
    }
}
