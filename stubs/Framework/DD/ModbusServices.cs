// Stand-in for the framework's default Modbus services (outside the project): the base of a device's
// synchronous Modbus services, and namespaces the project imports without naming their types.
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace DD.DefaultServicesModbus.Common
{
    /// <summary>A synchronous service of a device on the Modbus line.</summary>
    public abstract class CommonSyncMBService : SynchronousService
    {
        protected CommonSyncMBService(string serviceId, IDeviceBrick serviceOwner) : base(serviceId, serviceOwner) { }

        /// <summary>Reads the domain's Modbus transfer settings; the stand-in's line has none to read.</summary>
        protected void ReadTransferConfig(IKernel kernel)
        {
        }
    }
}

namespace DD.Linker.Communication.Modbus.Architecture { internal class Imported { } }
namespace ModbusServices.CommonServices { internal class Imported { } }
