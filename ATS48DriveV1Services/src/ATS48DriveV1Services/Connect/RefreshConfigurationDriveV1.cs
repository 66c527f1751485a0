/*
 * Uploads from the device every parameter group named ModbusSL_ParametersSynchro found in the
 * device's models, while driving status attributes held in the system device's extra data.
 * DoExecute sets the status label, obtains or rechecks the communication service and uploads each
 * group. On full success it clears the label, resets the progress bar to 0 and disconnects.
 * Whatever the upload result, it writes the current time to the setting panel status attribute and
 * returns a one-element array with the combined result.
 */
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ArchitectureLayer.Services;
using ATS48DriveV1Services.Common;
using ATS48DriveV1Services.Properties;
using ParametersManager.Valorizations.Configurations;
using Linker;
using ATS48DriveV1Services.Command;
using ATS48ParameterManager;
using System.Windows.Forms;
using ParametersManager.Valorizations.Parameters;

namespace ATS48DriveV1Services.Connect
{
    /// <summary>
    /// Refresh configuration of device CD and the communication problem port.
    /// </summary>
    class RefreshConfigurationDriveV1 : TransfertService
    {
        /// <summary>
        /// System device path
        /// </summary>
        private const string BRICK_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// List of parameters which haven't to be updated.
        /// </summary>
        private List<string> exclusionParamList;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">parent</param>
        public RefreshConfigurationDriveV1(IDeviceBrick serviceOwner)
            : base("RefreshConfigurationDevice", serviceOwner)
        {
            // The exclusion list is only created here, and nothing is added to it.
            InitializeExclusionList();
        }
        
        #region Service entry point when invoke by the command management service.
        /// <summary>
        /// Uploads the synchronized parameters from the device.
        /// </summary>
        /// <returns>True if the upload succeeded.</returns>
        protected override object[] DoExecute(params Object[] arguments)
        {
            IGroup group;
            bool bResult = true;
            
            // These casts throw InvalidCastException if the attributes found have another type.
            progressBarValueAttribute = (Int16Attribute)systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value");
            currentOperationLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text");
            this.currentOperationLabelAttribute.ChangeFromString(this, ATS48DriveV1Services.Properties.Resources.UPLOADING_PARAMETERS);
            
            ParametersManagerBrick PMbrick = this.kernel.ElementsProvider.GetElement <ParametersManagerBrick>(BRICK_PATH);

            IAttribute connexionStatus = PMbrick.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");

            IAttribute attrCommunicationStatus = PMbrick.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationStatus|PRM#CommunicationLost|ATB#value");
            IAttribute attrTime = PMbrick.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#SettingPanelStatus|ATB#value");

            // When no communication service exists yet, the connection status is set to connecting
            // before the instance is requested and to connected after the call returns.
            if (this.communicationService == null)
            {
                ChangeState(connexionStatus, ConstantATS48.CONNECTING_STATE);
                transfertTool.GetCommunicationServiceInstance();
                ChangeState(connexionStatus, ConstantATS48.CONNECTED_STATE);
            }
            if (this.communicationService != null)
            {
                // An existing or newly obtained service is asked to recheck its connection before
                // any upload.
                communicationService.RecheckConnection();
            }
            IList<IModel> allModel = device.ParametersManager.GetModels();
            foreach (IModel model in allModel)
            {
                group = model.GetGroup("ModbusSL_ParametersSynchro");
                if (group != null)
                {  
                    // The &= operator still evaluates the upload for every group, so one failed
                    // group makes the result false without stopping the others. Models with no
                    // such group are skipped, and if there are none at all the result stays true.
                    bResult &= transfertTool.LaunchUploadFromGroup(group);
                }
            }
            // After a failed upload, the label, the progress bar and the connection are left as
            // they are.
            if (bResult)
            {
                this.currentOperationLabelAttribute.ChangeFromString(this, String.Empty);
                this.progressBarValueAttribute.ChangeFromString(this, "0");

                if (this.communicationService != null)
                {
                    transfertTool.Disconnect();
                }
            }
            
            if (attrTime != null)
            {
                // Local time in 24-hour form, for example 14:05:09, is written even when the
                // upload failed.
                DateTime nowTime = DateTime.Now;
                string format = "HH:mm:ss";
                string theNow = nowTime.ToString(format);
                attrTime.ChangeFromString(this, theNow);
            }
            return new object[] { bResult };
        }
        #endregion

        #region Exclusion list

        /// <summary>
        /// Initializes the exclusion list with parameter which mustn't be updated when 
        /// StaticData and ConnectedData computed.
        /// </summary>
        private void InitializeExclusionList()
        {
            // The null guard lets a second call keep the existing list.
            if (exclusionParamList == null)
            {
                this.exclusionParamList = new List<string>();
            }
        }
        #endregion
    }
}
