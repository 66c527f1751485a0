/*
 * Asynchronous system-level refresh that hands its work to the drive. BeforeRun picks the single
 * sub-device and initialises its synchronous RefreshConfigurationDevice service, OnRun executes
 * that service, and AfterRun ends it. The three calls share the currentDevice field, so OnRun and
 * AfterRun depend on BeforeRun having run first. Nothing from the device's reply reaches the
 * caller, since AfterRun returns an empty array.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace ATS48SystemServices.Connect
{
    internal class RefreshConfigurationProduct : AsynchronousService, IAsynchronousServiceLauncher
    {
        #region Attribut

        private const string REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationSystem";
        private const string FUNCTION_MANAGER_BRICK_PATH = "ATS48#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string DISCONNECT_FUNCTION = "Disconnect";
        private const string SUB_REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationDevice";
        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// Set by BeforeRun and reused by OnRun and AfterRun.
        /// </summary>
        private IDeviceBrick currentDevice;
        #endregion

        public RefreshConfigurationProduct(IDeviceBrick serviceOwner) : base(REFRESH_CONFIGURATION_SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #region Method

        public override bool BeforeRun(params object[] arguments)
        {
            bool result = false;
            // Works only with exactly one sub-device; with zero or several, BeforeRun returns
            // false.
            if (this.systemDevice.SubDevices != null && this.systemDevice.SubDevices.Count == 1)
            {
                foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
                {
                    this.currentDevice = device;
                    if (!this.currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    {
                        // If the device lacks the service, BeforeRun returns false without
                        // initialising anything.
                        break;
                    }
                    result = this.currentDevice.InitSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, new object[0]);
                    break;
                }
            }
            return result;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Ends the device service regardless of the interrupted flag.
            this.currentDevice.EndSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, new object[0]);
            return new object[0];
        }

        protected override void OnRun(params object[] arguments)
        {
            object[] returned = this.currentDevice.ExecuteSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, null);
            // A reply counts as success only if its first element is a bool set to true; a null,
            // empty or non-bool reply gives false.
            bool historyResult = returned != null && returned.Length > 0 && returned[0] is bool && (bool)returned[0];

            if (returned != null && returned.Length > 0)
            {
                bool success = (bool)returned[0];
            }
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result)
        {
        }

        #endregion

    }
}
