/*
 * Runs a repeating synchronisation over the system's sub-devices. BeforeRun must succeed first,
 * taking its int from the first argument. Each DoOneStep then executes the synchronous service on
 * every sub-device that offers it, one after another in the dictionary's order. AfterRun ends the
 * service on the same set of sub-devices.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace ATS48SystemServices.ParametersSynchro
{
    /// <summary>
    /// Loop service. Each step runs the "ParametersSynchro" service on every sub-device that offers
    /// it.
    /// </summary>
    public class ParametersSynchroService : AsynchronousServiceLoop
    {
        #region Attribut
        private const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";
        /// <summary>
        /// This is the owning device. DoOneStep and AfterRun enumerate its SubDevices without a
        /// null check, so it must have them.
        /// </summary>
        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// Holds the device currently visited in a loop. It is overwritten on every iteration in
        /// both DoOneStep and AfterRun.
        /// </summary>
        private IDeviceBrick currentDevice;
        private const int WAIT_TIME = 100;
        #endregion

        public ParametersSynchroService(IDeviceBrick serviceOwner) : base(PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #region Method

        public override bool BeforeRun(params object[] arguments)
        {
            bool result = false;
            // The first argument must be an int, which is passed to ChangeWaitTime. Without it
            // BeforeRun returns false.
            if (arguments != null && arguments.Length > 0 && arguments[0] is int)
            {
                this.ChangeWaitTime((int)arguments[0]);
                result = true;
            }
            return result;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // The service is ended on every sub-device that offers it, as DoOneStep runs it there.
            foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = device;
                if (this.currentDevice.SynchronousServiceExists(PARAMETERS_SYNCHRO_SERVICE_ID))
                {
                    this.currentDevice.EndSynchronousDeviceService(PARAMETERS_SYNCHRO_SERVICE_ID, new object[0]);
                }
            }
            return new object[0];
        }

        protected override void DoOneStep()
        {
            object[] returned;
            foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = device;
                if (this.currentDevice.SynchronousServiceExists(PARAMETERS_SYNCHRO_SERVICE_ID))
                {
                    // The service is executed with null arguments. This class makes no Init call
                    // before it.
                    returned = this.currentDevice.ExecuteSynchronousDeviceService(PARAMETERS_SYNCHRO_SERVICE_ID, null);
                    // Only a one-element reply is read. Its element is cast to bool, which throws
                    // if it holds another type.
                    if (returned != null && returned.Length == 1)
                    {
                        bool result = (bool)returned[0];
                    }
                }
            }
        }

        #endregion
    }
}
