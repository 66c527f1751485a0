/*
 * Abstract base for system-level synchronous services that pass their work on to a service of the
 * drive sub-device. The drive service id is fixed at construction. DoExecuteOnDevice finds the
 * drive, then checks, initialises, executes and ends that service in this order, returning its
 * reply to the derived class. The same arguments array is passed to every step.
 */
using RENLAVO.SysDev.Architecture;
using DD.ProtMgr.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Bricks;
using ArchitectureLayer.Architecture.Common;
using ArchitectureLayer.Architecture.Exceptions;
using ArchitectureLayer.Envs;
using ArchitectureLayer.Kernel;
using ArchitectureLayer.Model;
using ArchitectureLayer.Model.DataInterfaces;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture.Attributes;
using ProtocolsManager.Protocols.Filters;
using ProtocolsManager.Architecture;
using ProtocolsManager.Protocols;
using ParametersManager.DatatypeTools.Datatypes;
using ParametersManager.SelectorTools.Generator;
using ParametersManager.Valorizations.DefinitionAmendment;
using ParametersManager.DAPI.Routable;

namespace ATS48SystemServices.Connect
{
    public abstract class SynchronousConnectService : SynchronousService
    {
        /// <summary>
        /// Id of the service run on the drive, supplied by the derived class.
        /// </summary>
        private readonly string driveServiceId;
        protected SystemDeviceBrick systemDevice;
        protected IDeviceBrick driveDevice;

        protected SynchronousConnectService(string serviceId, IServiceOwner serviceOwner, string driveServiceId)
            : base(serviceId, serviceOwner)
        {
            this.driveServiceId = driveServiceId;
            this.systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        #region Method

        private void SetDriveDevice()
        {
            // A drive is taken only when the system has exactly one sub-device; otherwise
            // driveDevice keeps its previous value, which is null on the first call.
            if (this.systemDevice != null && this.systemDevice.SubDevices != null && this.systemDevice.SubDevices.Count == 1)
            {
                foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
                {
                    this.driveDevice = device;
                    break;
                }
            }
        }

        /// <summary>
        /// Execute the service of the drive device
        /// </summary>
        protected object[] DoExecuteOnDevice(object[] arguments)
        {
            // An empty array, not null, is returned when the drive, the service or its
            // initialisation is missing.
            object[] returned = new object[0];
            this.SetDriveDevice();
            if (this.driveDevice != null)
            {
                bool serviceExists = this.driveDevice.SynchronousServiceExists(this.driveServiceId);
                if (serviceExists)
                {
                    bool serviceInit = this.driveDevice.InitSynchronousDeviceService(this.driveServiceId, arguments);
                    if (serviceInit)
                    {
                        returned = this.driveDevice.ExecuteSynchronousDeviceService(this.driveServiceId, arguments);
                        // End is paired only with a successful Init; a failed Init skips both
                        // Execute and End.
                        this.driveDevice.EndSynchronousDeviceService(this.driveServiceId, arguments);
                    }
                }
            }
            return returned;
        }
        #endregion
    }
}
