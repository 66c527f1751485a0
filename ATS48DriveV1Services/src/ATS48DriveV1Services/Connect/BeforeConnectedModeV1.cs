/*
 * Runs before the device enters connected mode and first marks the connection status Connecting.
 * It aborts with a severe error when communication is downgraded to download-only; otherwise it
 * runs the protection unlock over the device tree and opens the protocol connection. The
 * connection id is written to the environment model and the status becomes Connected or
 * Disconnected, and any failure also resets synchronization to Unsynchronized. BeforeExecute must
 * run before DoExecute, because it caches the standard-mode attribute that the
 * continue-in-locked-mode step reads to decide which tabs and functions to disable.
 */
using System;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ATS48DriveV1Services.src;
using ParametersManager.Valorizations.Attributes;
using ATS48DriveV1Services.Properties;
using ParametersManager.Valorizations.Parameters;
using FunctionsManager.Architecture;
using RENLAVO.SysDev.Architecture;

namespace ATS48DriveV1Services.Connect
{
    public class BeforeConnectedModeV1 : SynchronousService
    {
        #region Private constants

        /// <summary>
        /// Use-case suffixes matched with EndsWith against CurrentUC; either one skips the
        /// protection unlock.
        /// </summary>
        private const string CONNECT_ACTION = "ConnectToDevice";

        private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";

        /// <summary>
        /// Compared with the working physical protocol id; on a match, the first value of the user
        /// connection info replaces the fixed 127 as the byte passed to Connect.
        /// </summary>
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        /// <summary>
        /// Timeout passed as the second argument of every Connect call.
        /// </summary>
        private const int TIME_OUT = 30000;

        /// <summary>
        /// Compared with DowngradedMode; it only matters when DowngradedCom is true.
        /// </summary>
        private const string _DOWNLOAD_ONLY_MODE = "DOWNLOAD_ONLY";

        #endregion

        /// <summary>
        /// Set by Connect to the first value of the connection answer, or to an empty string when
        /// the answer is null or empty.
        /// </summary>
        protected string m_ConnectionId;
        protected string m_ConnectionStatus;

        /// <summary>
        /// Set by the owner cast in the constructor; an owner of another type throws
        /// InvalidCastException there.
        /// </summary>
        protected RENLAVO.SysDev.Architecture.DeviceBrick m_SystemDevice;

        /// <summary>
        /// Stays null until BeforeExecute runs with a device; ApplyContinueInLockedMode
        /// dereferences it.
        /// </summary>
        protected IAttribute isStandardModeAttr;

        public BeforeConnectedModeV1(IDeviceBrick serviceOwner): base("BeforeConnectedMode", (IServiceOwner)serviceOwner)
        {
            m_SystemDevice = (RENLAVO.SysDev.Architecture.DeviceBrick)serviceOwner;
        }


        /// <summary>
        /// Caches the Drive_IsStandardMode attribute from the parent device's parameter manager
        /// before the base pre-execution step.
        /// </summary>
        public override bool BeforeExecute()
        {
            if (m_SystemDevice != null) {
                isStandardModeAttr = m_SystemDevice.ParentDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_IsStandardMode");
            }

            return base.BeforeExecute();
        }


        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = false;

            // Both defaults mean success, so a connect or create-online use case, where the unlock
            // is skipped, still goes on to Connect.
            bool unlockResult = true;

            // Perform unlock process .
            object[] unlockAnswer = new object[] { true };

            ParametersManagerBrick modelEnv = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            IAttribute connectedAtt = modelEnv.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            IAttribute synchronizedAtt = modelEnv.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            // Same brick key as modelEnv, resolved a second time for the CurrentUC lookup and the
            // downgrade checks.
            ParametersManagerBrick modelSysDevice = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            IAttribute currentUC = (IAttribute)modelSysDevice.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC");
            string currentAction = currentUC.AsString();
            // Connecting is set before any check, so even the download-only abort passes through
            // it before the final Disconnected.
            ChangeState(connectedAtt, (uint)ConnectedState.Connecting);

            //Check the configuration of download only mode
            if (DowngradedCom(modelSysDevice) && DowngradedMode(modelSysDevice) == _DOWNLOAD_ONLY_MODE)
            {
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Severe, Resources.ERROR_CONNECT_ABORTED_FIRMWARE_VERSION);
            }
            else
            {
                // Example: a CurrentUC ending in 'ConnectToDevice' skips the unlock and keeps the
                // default { true }; any other use case unlocks the device and all its sub-devices.
                if (!currentAction.EndsWith(CONNECT_ACTION) && ! currentAction.EndsWith(CREATE_ONLINE_ACTION))
                {
                    // activate the command specific functions
                    unlockAnswer = ProtectionUnlock(m_SystemDevice, (int)ConstantATS48.CurrentAction.Unlock);
                }
                // A null or empty unlock answer skips Connect entirely; result stays false and the
                // closing block disconnects.
                if (unlockAnswer != null && unlockAnswer.Length > 0)
                {
                    // Unboxing requires a bool at index 0; any other type throws
                    // InvalidCastException.
                    unlockResult = (bool)unlockAnswer[0];
                    connectedAtt.ChangeFrom(this, (uint)ConnectedState.Connecting);
                    if (unlockResult)
                    {
                        // Connect to the drive
                        result = this.Connect();
                    }
                    else
                    {
                        kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Severe, Resources.ERROR_CANNOT_UNLOCK);
                    }

                    // Status written after connecting: Connected when Connect returned true,
                    // Disconnected otherwise, including when the unlock failed.
                    uint conState = 0;
                    if (result)
                    {
                        conState = (uint)ConnectedState.Connected;
                    }
                    else
                    {
                        conState = (uint)ConnectedState.Disconnected;
                    }
                    ChangeState(connectedAtt, conState);
                    IAttribute continueLocked = (IAttribute)modelEnv.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ContinueInLockedMode");
                    // Checked whether or not Connect succeeded, as long as the unlock returned an
                    // answer.
                    if (continueLocked.AsBoolean())
                    {
                        ApplyContinueInLockedMode();
                    }
                }
            }
            // Every failing path, including the download-only abort, leaves the status Disconnected
            // and resets the Synchronized state to Unsynchronized.
            if (result == false)
            {
                ChangeState(connectedAtt, (uint)ConnectedState.Disconnected);
                // Reset the synchronized state
                ChangeState(synchronizedAtt, (uint)SynchronizationState.Unsynchronized);
            }

            return new object[] { result };
        }

        

        /// <summary>
        /// Non-standard mode ('NO') disables the topology, parameter list, fault and operate tabs,
        /// plus the refresh, factory-settings and password functions. Any other value disables only
        /// the topology and operate tabs and the refresh and factory-settings functions. Both
        /// branches bring the monitoring tab to the front.
        /// </summary>
        private void ApplyContinueInLockedMode()
        {
            if (isStandardModeAttr.AsString().Equals("NO"))
            {
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", new object[] { "System", "TopologyTabPage", false });
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "ParametersListTabPage", false });
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "FaultTabPage", false });
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "OperateTab", false });
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", new object[] { "DEV#Drive", "MonitoringTabPage" });
                m_SystemDevice.FunctionManager.DisableFunctions("RefreshConfiguration", 
                                                                "DialogBoxFunction_FactorySettingsPanelId", 
                                                                "CreatePasswordService", 
                                                                "ChangePasswordService", 
                                                                "RemovePasswordService");
            }else {
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", new object[] { "System", "TopologyTabPage", false });
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "OperateTab", false });
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", new object[] { "DEV#Drive", "MonitoringTabPage" });
                m_SystemDevice.FunctionManager.DisableFunctions("RefreshConfiguration",
                                                                "DialogBoxFunction_FactorySettingsPanelId");
            }
        }
        /// <summary>
        /// Returns true only when the protocol manager answers with a non-empty connection id and
        /// writing it to the connexionId attribute succeeds; a null m_SystemDevice yields false
        /// without connecting.
        /// </summary>
        private bool Connect()
        {
            bool result = false;
            ParametersManagerBrick modelEnv = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            if (m_SystemDevice != null)
            {
                string workingProtocol = m_SystemDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
                object[] connection;
                if (workingProtocol == MODBUS_SL_ID)
                {
                    object[] accessPoint = m_SystemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
                    // accessPoint[0] must hold a boxed byte; unboxing any other numeric type
                    // throws InvalidCastException.
                    connection = m_SystemDevice.ProtocolsManager.Connect(new Object[] { (byte)accessPoint[0], TIME_OUT });
                }
                else
                {
                    connection = m_SystemDevice.ProtocolsManager.Connect(new Object[] { (byte)127, TIME_OUT });
                }
                if (connection != null && connection.Length > 0)
                {
                    m_ConnectionId = (string)connection[0];
                    IAttribute connexionIdAttribute = modelEnv.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#DeviceConnexionId|PRM#connexionId|ATB#value");
                    // A returned but empty id leaves result false, so the caller marks the device
                    // Disconnected.
                    if (!string.IsNullOrEmpty(m_ConnectionId))
                    {
                        result = connexionIdAttribute.ChangeFromString(this, m_ConnectionId);
                    }
                }
                else
                {
                    m_ConnectionId = string.Empty;
                }
            }
            return result;
        }

        private void ChangeState(IAttribute connectedAtt, uint state)
        {
            connectedAtt.ChangeFrom(this, state);
        }
        /// <summary>
        /// Runs the ATS48ProtectionUnlock service on the device when it exists, then recurses into
        /// every sub-device. Only the top-level answer is returned, so sub-device answers do not
        /// affect the result, and a device without the service answers { true }.
        /// </summary>
        protected object[] ProtectionUnlock(RENLAVO.SysDev.Architecture.IDeviceBrick device, int currentAction)
        {
            object[] unlockResult = new object[] { true };

            if (device.SynchronousServiceExists("ATS48ProtectionUnlock"))
            {
                unlockResult = device.ExecuteSynchronousDeviceService("ATS48ProtectionUnlock", new object[] { currentAction });
            }

            foreach (IDeviceBrick subDev in device.SubDevices.Values)
            {
                ProtectionUnlock(subDev, currentAction);
            }

            return unlockResult;
        }

        //Check if configuration com  is downgraded
        private bool DowngradedCom(ParametersManagerBrick envPm)
        {
            // Read from the environment model passed in; together with DowngradedMode it decides
            // the download-only abort.
            IAttribute downgraded = (IAttribute)envPm.GetElement("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value");
            return downgraded.AsBoolean();
        }

        private string DowngradedMode(ParametersManagerBrick envPm)
        {
            // Returns the mode string that DoExecute compares with DOWNLOAD_ONLY.
            IAttribute downgradedMode = (IAttribute)envPm.GetElement("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value");
            return downgradedMode.AsString();
        }
       
    }
}
