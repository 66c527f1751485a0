/*
 * Uploads a device tree as an asynchronous service. BeforeRun clears the result flag. OnRun walks
 * the owner and its sub-devices depth-first, calling each one's UploadDevice synchronous service
 * through the kernel's message executor. AfterRun returns the combined flag as a one-element
 * array. A device without that service counts as a success.
 */
using RENLAVO.SysDev.Architecture;

namespace ZephyrSystemServices.Connect
{
    public class UploadProduct : ArchitectureLayer.Services.AsynchronousServiceSingle
    {
        private const string SERVICE_ID = "UploadSystem";
        private readonly IDeviceBrick systemDevice;
        private bool uploadSuceeded;

        public UploadProduct(IDeviceBrick serviceOwner) : base(SERVICE_ID, (ArchitectureLayer.Services.IServiceOwner)serviceOwner)
        {
            systemDevice = serviceOwner;
        }
        public override bool BeforeRun(params object[] arguments)
        {
            // A run interrupted before its upload finishes reports failure, not the last run's result.
            uploadSuceeded = false;
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { uploadSuceeded };
        }

        protected override void OnRun(params object[] arguments)
        {
            uploadSuceeded = LaunchUpload(systemDevice);
        }

        /** 
         * Fonctional recursivity parcours of all the devices. 
         **/
        private bool LaunchUpload(IDeviceBrick device)
        {

            object[] success = new object[] { true };

            if (device.SynchronousServiceExists("UploadDevice"))
            {
                ExecSyncService exec = device.ExecuteSynchronousDeviceService;
                object result = kernel.MessageExecutor.Execute(exec, "UploadDevice");

                // A null or empty reply counts as failure. Otherwise only element 0 is read, and
                // it must be a bool or the cast below throws.
                if (result != null && ((object[])result).Length > 0)
                {
                    success = (object[])result;
                }
                else
                {
                    success = new object[] { false };
                }
            }

            bool everythingOk = (bool)success[0];

            foreach (IDeviceBrick sub in device.SubDevices.Values)
            {
                // The & in &= does not short-circuit, so every sub-device is still uploaded after
                // an earlier failure.
                everythingOk &= LaunchUpload(sub);
            }

            return everythingOk;
        }

        /// <summary>
        /// Its signature matches ExecuteSynchronousDeviceService, so that method can be handed to
        /// the message executor as a delegate.
        /// </summary>
        delegate object[] ExecSyncService(string serviceId, params object[] arguments);

    }
}
