using System;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Cache;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using ATS48DriveV1Services.Common;


namespace ATS48DriveV1Services.Connect
{
    /// <summary>
    /// Service restoring the offline state of the device after the connected mode
    /// </summary>
    public class AfterConnectedModeV1 : TransfertService
    {
        /// <summary>
        /// Element path of the parameters-manager brick that holds the connection states.
        /// </summary>
        private const string BRICK_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Disconnect timeout in milliseconds, passed to ProtocolsManager.Disconnect.
        /// </summary>
        private const int TIME_OUT = 30000; //30s
        protected DeviceBrick m_SystemDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="AfterConnectedModeV1"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public AfterConnectedModeV1(IDeviceBrick serviceOwner)
            : base("AfterConnectedMode",serviceOwner)
        {
            // Direct cast: the owner must be a DeviceBrick, or the constructor throws.
            m_SystemDevice = (DeviceBrick)serviceOwner;
        }

        /// <summary>
        /// Executes device service operation.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            ParametersManagerBrick modelEnv = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);
            IAttribute connexionStatus = modelEnv.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");

            // The status holds VisualizationId while protections are relocked and the link is
            // dropped, and is set to NoFlagsState only afterwards.
            ChangeState(connexionStatus, (uint)ModelState.VisualizationId);
            // Runs recursively over the whole sub-device tree.
            ProtectionRelock(device);

            // Disconnect communication only when communication is started
            Disconnect();

            ChangeState(connexionStatus, (uint)ModelState.NoFlagsState);

            // Set the status ContinueInLockedMode and remove the nvm file
            IAttribute attribute = modelEnv.GetElement(
                "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ContinueInLockedMode")
                as IAttribute;

            // Tabs and functions are re-enabled only when ContinueInLockedMode was set; the flag
            // is always reset to false afterwards.
            if (attribute.AsBoolean())
            {
                RemoveContinueInLockedMode();
            }

            attribute.ChangeFrom(this, false);
            // Always reports true, whatever Disconnect returned.
            return new object[] { true };
        }

        /// <summary>
        /// Remove the file and enable basic tab
        /// </summary>
        private void RemoveContinueInLockedMode()
        {
            IAttribute attribute = null;
            if (systemDevice != null)
            {
                attribute = systemDevice.ParametersManager.GetModel("Topology")
                .GetConfiguration("System_Current").GetSubConfiguration("Drive_Current")
                .GetParameter("Drive_Identification").GetAttribute("Drive_IsStandardMode");
            }
            

            // "NO" also enables the parameters list and fault tabs; any other value enables only
            // the topology and operate tabs.
            if (attribute.AsString().Equals("NO"))
            {
                // No control
                kernel.ServicesManager.ExecuteInternalService(
                "DeviceView.TabsPanel.EnableTab", new object[] { "System", "TopologyTabPage", true });

                kernel.ServicesManager.ExecuteInternalService(
                    "DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "OperateTab", true });

                // enable the ParametersListTabPage
                kernel.ServicesManager.ExecuteInternalService(
                        "DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "ParametersListTabPage", true });

                // enable the FaultTabPage
                kernel.ServicesManager.ExecuteInternalService(
                        "DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "FaultTabPage", true });


                // Enable Import/Export factory settings
                m_SystemDevice.FunctionManager.EnableFunctions(new string[] { "RefreshConfiguration", "DialogBoxFunction_FactorySettingsPanelId" });// @Mantis 23652          
            }
            else
            {
                //force standard detected drive
                kernel.ServicesManager.ExecuteInternalService(
                "DeviceView.TabsPanel.EnableTab", new object[] { "System", "TopologyTabPage", true });

                kernel.ServicesManager.ExecuteInternalService(
                        "DeviceView.TabsPanel.EnableTab", new object[] { "DEV#Drive", "OperateTab", true });

                // Enable Import/Export factory settings
                m_SystemDevice.FunctionManager.EnableFunctions(new string[] { "RefreshConfiguration", "DialogBoxFunction_FactorySettingsPanelId" });// @Mantis 23652          
            }
        }

        /// <summary>
        /// Relocks the protection on the device and its sub-devices.
        /// </summary>
        /// <param name="device"></param>
        private void ProtectionRelock(IDeviceBrick device)
        {
            // Devices without the relock service are skipped, but their children are still
            // visited.
            if (device.SynchronousServiceExists("ATS48ProtectionRelock"))
            {
                device.ExecuteSynchronousDeviceService("ATS48ProtectionRelock", null);
            }

            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                ProtectionRelock(subDevice);
            }
        }

        #region Tool Methods

        /// <summary>
        /// Disconnect the device with the communication.
        /// </summary>
        /// <returns>bool true = OK. false = KO.</returns>
        private bool Disconnect()
        {
            // Disconnect the communication
            bool result = false;
            string connectionId = string.Empty;

            ParametersManagerBrick modelEnv = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);
            IAttribute connectionAttribute = modelEnv.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#DeviceConnexionId|PRM#connexionId|ATB#value");
            connectionId = connectionAttribute.AsString();
            // An empty id means no connection was started, so nothing is disconnected and false is
            // returned.
            if (!string.IsNullOrEmpty(connectionId))
            {
                this.systemDevice.ProtocolsManager.Disconnect(new object[] { connectionId, TIME_OUT });
                // Clearing the id makes a second call do nothing. The result reflects this
                // clearing, not the disconnect itself.
                result = connectionAttribute.ChangeFromString(this, "");
            }

            return result;
        }
        #endregion
    }
}
