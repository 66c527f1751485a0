/*
 * Provides the shared base for ATS48 synchronous services that talk to the drive. The constructor
 * resolves several objects and hands them to a TransfertTool: the owning device, the root system
 * device found by climbing parents, the ATS48 parameter manager and the status-bar progress
 * attribute. Subclasses reach the tool's communication service through a property. Helpers read
 * the ONLINE connection state and write attributes only when their string form differs. Further
 * helpers publish progress to the progress bar and as an OnProgress event, and run the protection
 * unlock and relock services over a whole device tree.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommunicationService;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Modules.Kernel;
using GUILibraryInterfaces.Extensions;
using ParametersManager.Valorizations.Attributes;
using System.Xml;
using System.Resources;

namespace ATS48DriveV1Services.Common
{
    /// <summary>
    /// Abstract: subclasses pass their service id and do the work; onProgressElement and
    /// progressDocument are not assigned here, so a subclass must set them before calling
    /// NotifyProgress.
    /// </summary>
    [DefaultService(true)]
    public abstract class TransfertService : SynchronousService
    {
        #region Constants

        /// <summary>
        /// Position of the user's answer in the array returned by the dialog box.
        /// </summary>
        public const int _UserChoiceIndex = 0;
        protected const string TITLE_ATTRIBUTE_NAME = "title";
        protected const string PERCENT_ATTRIBUTE_NAME = "percent";
        private const string _FunctionNameDisplayComplexDialogBox = "DisplayComplexDialogBox";

        /// <summary>
        /// String format for error message
        /// 0 -> the device caption
        /// 1 -> the device instance UID
        /// </summary>
        private const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";

        /// <summary>
        /// Datapool identifier for transfer interruption danger Screen 
        /// </summary>
        private const string _TransferInterruptionDangerScreenGuiId = "TransferInterruptionDangerScreen";

        #endregion

        #region Protected and Private Fields

        protected StringAttribute currentOperationLabelAttribute;
        protected Int16Attribute progressBarValueAttribute;
        protected StringAttribute warningLabelAttribute;
        protected readonly DeviceBrick systemDevice;
        protected readonly IDeviceBrick device;
        protected XmlElement onProgressElement;
        protected XmlDocument progressDocument;
        protected TransfertTool transfertTool;
        protected ATS48ParameterManager.IATS48ParameterManagerPort ATS48ParamMng;

        #endregion

        #region Constructor

        protected TransfertService(string serviceId, IDeviceBrick serviceOwner)
            : base(serviceId, serviceOwner)
        {
            device = serviceOwner;
            // The root device is resolved before the progress attribute below because that
            // attribute is read from the root's extra data parameters.
            systemDevice = (DeviceBrick)GetRootDevice((DeviceBrick)serviceOwner);
            ATS48ParamMng = (ATS48ParameterManager.IATS48ParameterManagerPort)serviceOwner.ParametersManager;
            progressBarValueAttribute = (Int16Attribute)systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value");
            // The tool receives the same device, root device, parameter manager and progress
            // attribute instance that this class keeps.
            transfertTool = new TransfertTool(device, systemDevice, ATS48ParamMng, progressBarValueAttribute);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Can be null; callers test it and ask the tool for an instance when needed.
        /// </summary>
        protected ICommunicationService communicationService
        {
          get { return transfertTool.CommunicationService; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Climbs ParentDevice until it is null or points back to the same device, so a
        /// self-parented device is treated as the root and the loop cannot spin on it.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick _currentDevice = deviceBrick;

            while (_currentDevice.ParentDevice != null && _currentDevice.ParentDevice != _currentDevice)
                _currentDevice = _currentDevice.ParentDevice;

            return _currentDevice;
        }

        /// <summary>
        /// Exact, case-sensitive comparison: any other text, including a different letter case,
        /// counts as not connected.
        /// </summary>
        protected bool CheckConStatus()
        {
            IAttribute connectedAtt = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");

            string connexionStatus = connectedAtt.AsString();
            bool isConnected = (connexionStatus.Equals("ONLINE"));
            return isConnected;
        }

        /// <summary>
        /// Compares string forms so an unchanged value causes no ChangeFrom call.
        /// </summary>
        protected void ChangeState(IAttribute connectedAtt, object state)
        {
            if (connectedAtt.AsString() != state.ToString())
            {
                connectedAtt.ChangeFrom(this, state);
            }
        }

        /// <summary>
        /// Same rule as the other overload, but finds the attribute by mnemonic in the ATS48
        /// parameter manager and does nothing when the mnemonic is unknown.
        /// </summary>
        protected void ChangeState(string attName, object state)
        {
            var connectedAtt = (IAttribute)ATS48ParamMng.GetElementByMnemo(attName);
            if (connectedAtt != null)
            {
                if (connectedAtt.AsString() != state.ToString())
                {
                    connectedAtt.ChangeFrom(this, state);
                }
            }
        }

        /// <summary>
        /// Centralization of display of the modal dialog box upload and download dangerous 
        /// </summary>
        /// <param name="panelId">Id of the DangerScreen</param>
        /// <param name="userData"></param>
        /// <returns>
        /// The user choice
        /// </returns>
        public int DisplayModalDialogBox(string panelId, params object[] userData)
        {

            // Stays 0 when no functions manager brick exists, so the caller then sees choice 0.
            int result = 0;

            var functionsManagers = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();

            if (functionsManagers.Count > 0)
            {
                FunctionsManagerBrick functionsManagerBrick = functionsManagers[0];
                // The dialog shown is the one named by the transfer interruption constant;
                // userData is wrapped as one element, so the dialog gets a single array argument.
                var userChoice = functionsManagerBrick.DisplayComplexDialogBox(_TransferInterruptionDangerScreenGuiId, new object[] { userData });

                // Verification of choice
                result = (int)userChoice[_UserChoiceIndex];

            }

            return result;
        }

        protected void NotifyProgress(string title, uint total, uint current)
        {
            // Current at or above total gives 100, which also covers total 0 and avoids dividing
            // by zero; otherwise integer division, e.g. current 50 of total 200 gives 5000 / 200 =
            // 25.
            ushort percent = 0;
            if (current >= total)
            {
                percent = 100;
            }
            else
            {
                percent = (ushort)((current * 100) / total);
            }

            // onProgressElement must already carry title and percent attributes; the whole
            // progressDocument is then sent as the event payload.
            onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = percent.ToString(CultureInfo.InvariantCulture);

            progressBarValueAttribute.ChangeFrom(this, percent.ToString());
            kernel.ServicesManager.NotifyEvent("OnProgress", progressDocument.InnerXml);
        }

        /// <summary>
        /// Launch the protection unlock service on the device and its sub-devices
        /// </summary>
        /// <param name="device"></param>
        /// <param name="currentAction"></param>
        /// <returns></returns>
        protected object[] ProtectionUnlock(IDeviceBrick device, int currentAction)
        {
            // Defaults to success when the device has no unlock service.
            object[] result = { true };

            if (device.SynchronousServiceExists("ATS48ProtectionUnlock"))
            {
                result = device.ExecuteSynchronousDeviceService("ATS48ProtectionUnlock", new object[] { currentAction });
            }

            // Launching  services for sub-devices
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                // Sub-device results are discarded and each sub-device is called whatever the
                // parent returned; only the top device's answer is returned.
                ProtectionUnlock(subDevice, currentAction);
            }

            return result;
        }

        /// <summary>
        /// Mirrors ProtectionUnlock: relocks the device, then each sub-device depth-first, passing
        /// no arguments and ignoring results.
        /// </summary>
        protected void ProtectionRelock(IDeviceBrick device)
        {
            // Launching  services for main device
            if (device.SynchronousServiceExists("ATS48ProtectionRelock"))
            {
                device.ExecuteSynchronousDeviceService("ATS48ProtectionRelock", null);
            }

            // Launching  services for sub-devices
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                ProtectionRelock(subDevice);
            }
        }

        #endregion
    }
}
