/*
 * Writes every parameter of each model's "ModbusSL_DownloadDevice" group, and of its subgroups
 * depth-first, to the device through the shared communication service, as one synchronous service
 * run. DoExecute drives the run: it fills the status-bar labels, moves the connection-status
 * attribute through connecting, connected, disconnecting and disconnected, and brackets each group
 * with writes of TRANSFER_PROTECTION and NO_TRANSFER to the Transfer parameter.
 * LaunchDownloadFromGroup calls DownloadOneParameter for each parameter and NotifyProgress after
 * each success, which updates the progress-bar attribute and raises an OnProgress event built from
 * one XML document made in the constructor. A failed group stops that group's download and opens a
 * modal danger screen, and the run returns a one-element array holding the overall success flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Interfaces;
using ArchitectureLayer.Services;
using CommunicationService;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ServiceToolsFactory;
using DD.ProtMgr.Architecture;
using ZephyrDriveV1Services.Properties;

namespace ZephyrDriveV1Services.Download
{
    /// <summary>
    /// Class DownloadDrivev1, provide download service (temporary in 2 phases)
    /// </summary>
    [DefaultService(true)]
    public class DownloadDrivev1 : SynchronousService
    {
        /// <summary>
        /// Written to the Transfer parameter before each group and again at a group's midpoint,
        /// right after NO_TRANSFER, so protection is briefly lifted and restored partway through a
        /// long group.
        /// </summary>
        private const ushort TRANSFER_PROTECTION = 0x5452;      // blocks all writing
        private const ushort NO_TRANSFER = 0x4E54;              // allows all writing

        protected const string _SynchronizedAttributeParametersManagerPath = @"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        // warning label attribute path in status bar DTM
        private const string WARNINGLABEL_PATH = @"MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text";
        // UploadOperation label attribute path in status bar DTM
        private const string CURRENTOPERATION_LABEL = @"MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        // progress bar attribute path in status bar DTM
        private const string PROGRESSBARVALUE_PATH = @"MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";

        /// <summary>
        /// Resolved at the start of each DoExecute from the root device's extra-data manager;
        /// NotifyProgress uses progressBarValueAttribute, so it depends on DoExecute having set it
        /// first.
        /// </summary>
        private StringAttribute warningLabelAttribute;
        private StringAttribute currentOperationLabelAttribute;
        private Int16Attribute progressBarValueAttribute;

        #region Constants

        private const string BRICK_PATH = @"ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        private const string CONNECTION_STATUS_ATTRIBUT_PATH = @"MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// <summary>
        /// Written in the order CONNECTING, CONNECTED, then DISCONNECTING and DISCONNECTED in the
        /// finally block of each run.
        /// </summary>
        private const uint CONNECTING_STATE = 0x02;
        private const uint CONNECTED_STATE = 0x01;
        private const uint DISCONNECTING_STATE = 0x03;
        private const uint DISCONNECTED_STATE = 0;

        #region OnProgress notification (SetServicesPropertiesXML)

        private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
        private const string progressTitle = "Downloading parameters...";

#pragma warning restore 1591

        private const string TITLE_ATTRIBUTE_NAME = "title";
        private const string PERCENT_ATTRIBUTE_NAME = "percent";

        #endregion
        #region TR/Transfer

        private const string PARAM_TR_VALUE = @"MDL#DeviceParameters|CFG#UTIL|PRM#Transfer|ATB#Value";
        private const string PARAM_TR_Path = @"MDL#DeviceParameters|CFG#UTIL|PRM#Transfer";

        #endregion

        private const string _FunctionNameDisplayComplexDialogBox = "DisplayComplexDialogBox";
        private const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";
        /// <summary>
        /// index in the user data array of the user choice
        /// </summary>
        public const int _UserChoiceIndex = 0;

        private const string _TransferInterruptionDangerScreenGuiId = "TransferInterruptionDangerScreen";
 

        #endregion

        #region Member fields

        private readonly DeviceBrick systemDevice;
        private readonly IDeviceBrick device;
        /// <summary>
        /// Built once in the constructor and reused; every progress notification overwrites the
        /// same two attributes and sends the document's InnerXml, so two runs overlapping on one
        /// instance would share this document.
        /// </summary>
        private XmlElement onProgressElement;
        private XmlDocument progressDocument;

        /// <summary>
        /// Obtained on the first run only and kept for later runs; EndExecute also disconnects it.
        /// </summary>
        private ICommunicationService communicationService;

        /// <summary>
        /// Cached on first use by GetTransferParameter; both DoExecute and the midpoint toggle in
        /// LaunchDownloadFromGroup write through it.
        /// </summary>
        private IParameter iParameterTR;

        UInt32EnumAttribute attributeTR = null;
        

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor of SynchronousService
        /// </summary>
        /// <param name="serviceOwner">The owner of the service</param>
        public DownloadDrivev1(IDeviceBrick serviceOwner)
            : base("DownloadDevice", serviceOwner)
        {
            this.device = serviceOwner;
            this.progressDocument = new XmlDocument();
            // Once NotifyProgress fills in the values, InnerXml has the form <OnProgress
            // title="..." percent="..." />.
            onProgressElement = progressDocument.CreateElement(@"OnProgress");
            progressDocument.AppendChild(onProgressElement);
            XmlAttribute titleAttribute = progressDocument.CreateAttribute(TITLE_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(titleAttribute);
            XmlAttribute percentAttribute = progressDocument.CreateAttribute(PERCENT_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(percentAttribute);
            // The owner must be a DeviceBrick or the casts throw InvalidCastException;
            // systemDevice is the top of the owner's parent chain and supplies the status-bar
            // attributes.
            systemDevice = (((DeviceBrick)GetRootDevice((DeviceBrick)serviceOwner)));


        }


        /// <summary>
        /// get the device root in the device tree
        /// </summary>
        /// <param name="deviceBrick">a device in the tree</param>
        /// <returns>the root of the tree</returns>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick rootDevice;

            // Climbs ParentDevice until it is null or the device is its own parent, so a
            // self-parented root ends the loop; for A under B under parentless C the result is C.
            for (rootDevice = deviceBrick; ((rootDevice.ParentDevice != null) && (rootDevice.ParentDevice != rootDevice)); rootDevice = rootDevice.ParentDevice)
            {
            }
            return rootDevice;
        }
        #endregion
        #region Overrided methods
        /// <summary>
        /// Implements the execution of the service
        /// </summary>
        /// <param name="arguments">The arguments given to the method Execute of the synchronous service</param>
        /// <returns>The returned objects as the result of the service synchronous method</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            
            // Labels are set before anything is written, so the status bar shows the operation for
            // the whole run.
            currentOperationLabelAttribute = (StringAttribute)this.systemDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);
            warningLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(WARNINGLABEL_PATH);
            currentOperationLabelAttribute.ChangeFromString(this, Resources.DownloadParameters);
            warningLabelAttribute.ChangeFromString(this, Resources.Upload_Warning);
            progressBarValueAttribute = (Int16Attribute)systemDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH);


            // The connection-status attribute comes from the parameters manager brick found at
            // BRICK_PATH, not from the owner device.
            ParametersManagerBrick brick = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);

            IAttribute connectedAtt = brick.parameterManagerPort.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            // The connection state is reported on every run; later runs reuse the instance.
            ChangeState(connectedAtt, CONNECTING_STATE);
            if (this.communicationService == null)
            {
                GetCommunicationServiceInstance();
            }
            ChangeState(connectedAtt, CONNECTED_STATE);


            bool result = true;
            try
            {
                IParametersManagerPort parametersManager = device.ParametersManager;
                IList<IModel> models = parametersManager.GetModels();
                // The connection is rechecked once per run, before any model is visited.
                if (communicationService != null) { communicationService.RecheckConnection(); }
                foreach (IModel model in models)
                {
                    // Only models holding this group are downloaded; if no model has it, nothing
                    // is written and the run returns true.
                    IGroup groupModbusSL_DownloadDevice = model.GetGroup("ModbusSL_DownloadDevice");

                    if (groupModbusSL_DownloadDevice != null)
                    {
                        // Both lookups run only on first use; iParameterTR has to be resolved
                        // before LaunchDownloadFromGroup, whose midpoint toggle writes it.
                        GetTransferParameter();
                        InitializeTransfer();
                        communicationService.WriteParameter(iParameterTR, TRANSFER_PROTECTION);
                        // Once false, result stays false for the rest of the run; the dialog is
                        // shown for the group that failed.
                        bool groupResult = LaunchDownloadFromGroup(groupModbusSL_DownloadDevice);
                        result &= groupResult;
                        // Written whether the group succeeded or not, so protection is lifted even
                        // after a failed group; an exception thrown while downloading skips this
                        // write.
                        communicationService.WriteParameter(iParameterTR, NO_TRANSFER);
                        if (!groupResult)
                        {
                            // The dialog receives a single userData element, false; the user's
                            // choice it returns is not used here.
                            DisplayModalDialogBox(_TransferInterruptionDangerScreenGuiId, false);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when the download throws, so the status moves to disconnecting and, if
                // Disconnect returns normally, to disconnected.
                ChangeState(connectedAtt, DISCONNECTING_STATE);
                communicationService.Disconnect();
                ChangeState(connectedAtt, DISCONNECTED_STATE);
            }


            // free the header
            currentOperationLabelAttribute.ChangeFromString(this, String.Empty);
            // Reached only when no exception leaves the try block; progress goes back to "0" and
            // both labels to empty.
            progressBarValueAttribute.ChangeFromString(this, @"0");
            warningLabelAttribute.ChangeFromString(this, String.Empty);

            

            return new object[] {result};
        }

        /// <summary>
        /// mandatory
        /// </summary>
        public override void EndExecute()
        {
            // Guarded because the service can end without any run having obtained the
            // communication service.
            if (communicationService != null)
            {
                communicationService.Disconnect();
            }
            base.EndExecute();
        }

        #endregion
        #region Private methods

        private void GetCommunicationServiceInstance()
        {
            communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(device);
        }

        private void InitializeTransfer()
        {
            if (attributeTR == null)
            {
                attributeTR = (UInt32EnumAttribute)device.ParametersManager.GetAttribute(PARAM_TR_VALUE);
            }
        }

        private void GetTransferParameter()
        {
            if (iParameterTR == null)
            {
                iParameterTR = device.ParametersManager.GetElement(PARAM_TR_Path) as IParameter;
            }
        }


        private bool LaunchDownloadFromGroup(IGroup group)
        {
            bool result = true;
            // Counts only this group's own parameters; each subgroup recounts and restarts column
            // at 1, so the progress bar starts again for every subgroup.
            int numberOfElements = group.GetParameters().Count;
            int column = 1;
            foreach (IParameter parameter in group.GetParameters())
            {
                result &= DownloadOneParameter(parameter);
                // The first failed write returns at once, skipping the remaining parameters, the
                // progress update and all subgroups.
                if (!result)
                {
                    return false;
                }
                // column is the number of parameters written so far; with 40 parameters the first
                // call reports 1*100/40 = 2 percent and the last reports 100.
                NotifyProgress(progressTitle, (uint)numberOfElements, (uint)column);
                column++;
                // Tested after the increment, so with 40 parameters the toggle follows the 19th
                // write (column 20 == 40/2); with 1 to 3 parameters the half is 0 or 1, which
                // column never equals here, so no toggle happens.
                if (column == numberOfElements/2)
                {
                    communicationService.WriteParameter(iParameterTR, NO_TRANSFER);
                    communicationService.WriteParameter(iParameterTR, TRANSFER_PROTECTION);
                }
            }
            // Reached only when every direct parameter succeeded; a failing subgroup makes the
            // result false but later subgroups are still processed.
            foreach (IGroup onegroup in group.GetSubgroups())
            {
                result &= LaunchDownloadFromGroup(onegroup);
            }

            return result;
        }


        private bool DownloadOneParameter(IParameter parameter)
        {
            
            const string VALUE_ATTRIBUTE = @"Value";
            IAttribute attrib = parameter.GetAttribute(VALUE_ATTRIBUTE);

            // Sends the parameter with its "Value" attribute; the returned flag is the success of
            // this single write.
            return communicationService.WriteParameter(parameter, attrib);
        }

        #endregion
        #region Private methods
        /// <summary>
        /// De change l'état en parametre synchro en modbus
        /// </summary>
        /// <param name="connectedAtt">l'attribut d'état de connection</param>
        /// <param name="state">la valeur a mettre dans l'attribut</param>
        private void ChangeState(IAttribute connectedAtt, uint state)
        {
            connectedAtt.ChangeFrom(this, state);
        }

        /// <summary>
        /// Notifies about the progress using events on services
        /// </summary>
        /// <param name="title">the title</param>
        /// <param name="total">the total</param>
        /// <param name="current">the current</param>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            // compute percent
            ushort wPercent = 0;
            // Also covers total 0, which would otherwise divide by zero: any current then gives
            // 100.
            if (current >= total)
            {
                wPercent = 100;
            }
            else
            {
                // Integer division truncates, e.g. current 7 of total 30 gives 700/30 = 23.
                wPercent = (ushort)((current * 100) / total);
            }
            onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = wPercent.ToString(CultureInfo.InvariantCulture);
            
            progressBarValueAttribute.ChangeFrom(this, wPercent.ToString());
            // Listeners get the XML as a string, so later changes to the shared element do not
            // alter an event already sent.
            kernel.ServicesManager.NotifyEvent("OnProgress", progressDocument.InnerXml);
        }
        #endregion
        #region protected methodss

        /// <summary>
        /// Displays a modaldialogbox
        /// </summary>
        /// <param name="panelId">the panel meta data id</param>
        ///<param name="userData">user's data</param>
        /// <returns>user's choice when closed</returns>
        public int DisplayModalDialogBox(string panelId, params object[] userData)
        {
            int choice = 0;
            // Only the first functions manager brick is used; with none, no dialog is shown and 0
            // is returned.
            IList<FunctionsManagerBrick> functionsManagerBricks = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
            if (functionsManagerBricks.Count > 0)
            {
                FunctionsManagerBrick functionsManagerBrick = functionsManagerBricks[0];
                object[] functionResult = (object[])functionsManagerBrick.DisplayComplexDialogBoxNoBorder(panelId, userData);
                // The brick's result must be an object array whose element 0 is an int, or the
                // casts throw.
                choice = (int)functionResult[_UserChoiceIndex];
            }

            return choice;
        }
        #endregion
    }
}
