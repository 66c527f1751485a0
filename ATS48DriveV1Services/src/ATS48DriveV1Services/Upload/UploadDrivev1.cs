/*
 * Uploads the drive's parameters into the project. It shows the upload warning and operation text
 * in the status bar, makes sure a communication service exists and runs the protection unlock. It
 * then launches the 'ModbusSL_UploadDevice' group of every device model that has one, and relocks.
 * The connection status moves through Connecting and Connected while communication is obtained,
 * and through Synchronizing to Disconnected in the finally block. Afterwards it stamps the
 * settings panel with the sync time, clears the status bar and returns true unless the unlock did
 * not succeed or a launched group failed.
 */
using ATS48DriveV1Services.Common;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ATS48DriveV1Services.Properties;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ATS48DriveV1Services.Upload {
    [DefaultServiceAttribute(true)]
    public class UploadDrivev1 : TransfertService {
        #region Private constants

        private const string BRICK_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        private const string PROGRESS_TITLE = "Uploading parameters...";

        #endregion

        private List<string> exclusionParamList;

        /// <summary>
        /// Constructor method
        /// </summary>
        public UploadDrivev1(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
                : base("UploadDevice", serviceOwner) {
            InitializeExclusionList();
        }

        /// <summary>
        /// DoExecute performs the service task
        /// </summary>
        protected override object[] DoExecute(params object[] arguments) {
            // Stays false unless the unlock succeeds; it then starts at true and only group
            // failures clear it.
            bool UploadDone = false;
            // Perform the protection unlock
            object[] unlockAnswer = new object[] { true };
            // The status bar attributes are kept in fields of the base service; the casts throw
            // InvalidCastException if the attributes have other types.
            currentOperationLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text");
            warningLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text");

            warningLabelAttribute.ChangeFromString(this, ATS48DriveV1Services.Properties.Resources.Upload_Warning);
            currentOperationLabelAttribute.ChangeFromString(this, ATS48DriveV1Services.Properties.Resources.UploadParameters);
            progressBarValueAttribute = (Int16Attribute)systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value");

            ParametersManagerBrick modelEnv = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);
            IAttribute connectedAtt = modelEnv.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            IAttribute currentUC = (IAttribute)modelEnv.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC");
            IAttribute settingPanelStatus = modelEnv.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#SettingPanelStatus|ATB#value");

            string currentAction = currentUC.AsString();

            // Connecting and Connected are set around obtaining the communication instance only
            // when none exists yet.
            if (communicationService == null) {
                ChangeState(connectedAtt, (uint)ConnectedState.Connecting);
                transfertTool.GetCommunicationServiceInstance();
                ChangeState(connectedAtt, (uint)ConnectedState.Connected);
            }
            try {
                ConstantATS48.CurrentAction action = ConstantATS48.CurrentAction.Upload;
                // Example: a CurrentUC ending in 'ConnectToDevice' or 'CreateProjectOnlineAction'
                // unlocks with the Connect action; any other use case unlocks with Upload.
                if (currentAction.EndsWith("ConnectToDevice") || currentAction.EndsWith("CreateProjectOnlineAction")) {
                    action = ConstantATS48.CurrentAction.Connect;
                }
                // activate the command specific functions
                unlockAnswer = ProtectionUnlock(device, (int)action);
                // A null or empty unlock answer reports the unlock error and skips both the upload
                // and the relock.
                if (unlockAnswer != null && unlockAnswer.Length > 0) {
                    bool unlockResult = (bool)unlockAnswer[0];
                    if (unlockResult) {
                        // set the label
                        currentOperationLabelAttribute.ChangeFromString(this, Resources.UploadParameters);
                        // Get all models of the device
                        IList<IModel> models = device.ParametersManager.GetModels();
                        // Initialize result
                        UploadDone = true;

                        // for each one, launch the group "ModbusSL_UploadDevice"
                        foreach (IModel model in models) {
                            IGroup group = model.GetGroup("ModbusSL_UploadDevice");

                            // Models without this group are skipped; if none has it, UploadDone
                            // stays true.
                            if (group != null) {
                                // launch upload
                                UploadDone &= transfertTool.LaunchUploadFromGroup(group, PROGRESS_TITLE);

                                // &= on bool does not short-circuit, so later groups still upload
                                // after a failure and the dialog appears again after each of them;
                                // one failure keeps UploadDone false.
                                if (!UploadDone) {
                                    DisplayModalDialogBox(PROGRESS_TITLE, new object[] { false });
                                }
                            }
                        }
                    }
                    else {
                        kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Severe, Resources.ERROR_CANNOT_UNLOCK);
                        currentOperationLabelAttribute.ChangeFromString(this, Resources.ERROR_CANNOT_UNLOCK);
                    }
                    // Relock runs after any answered unlock, whether it succeeded or failed.
                    ProtectionRelock(device);
                }
                else {
                    kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Severe, Resources.ERROR_CANNOT_UNLOCK);
                    currentOperationLabelAttribute.ChangeFromString(this, Resources.ERROR_CANNOT_UNLOCK);
                }
                // Update the synchronization date

                if (settingPanelStatus != null) {
                    DateTime currentDate = DateTime.Now;
                    string timeFormat = "HH:mm:ss";
                    string syncTime = currentDate.ToString(timeFormat);
                    settingPanelStatus.ChangeFromString(this, syncTime);
                }
            }

            finally {
                // Runs even if the upload throws; the disconnect and the
                // Synchronizing-to-Disconnected status change happen only when a communication
                // service is present.
                if (communicationService != null) {
                    ChangeState(connectedAtt, (uint)ConnectedState.Synchronizing);
                    transfertTool.Disconnect();
                    ChangeState(connectedAtt, (uint)ConnectedState.Disconnected);
                }
            }

            //clear the label
            currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
            // Status bar cleanup runs only on normal return; an exception escaping the try skips
            // it.
            progressBarValueAttribute.ChangeFromString(this, "0");
            warningLabelAttribute.ChangeFromString(this, string.Empty);
            return new object[] { UploadDone };
        }

        /// <summary>
        /// Creates the list only while it is null, so a second call keeps the existing list.
        /// </summary>
        private void InitializeExclusionList() {
            if (exclusionParamList == null) {
                exclusionParamList = new List<string>();
            }
        }
    }
}
