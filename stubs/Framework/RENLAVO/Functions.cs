// Stand-in for the framework's device functions (outside the project): the base of a function that the
// function manager runs, and namespaces of the device layer that the project imports without naming their
// types.
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.Device
{
    /// <summary>
    /// A function of a device (a menu entry), listed as &lt;Function assembly class/&gt; in its device's entry of
    /// the module list: created with the device as owner and registered with the function manager under its
    /// function model id, which runs ExecuteFunction when the function is invoked.
    /// </summary>
    public abstract class FunctionService
    {
        protected IKernel kernel;

        public string FunctionModelId { get; private set; }

        protected FunctionService(string functionModelId, string serviceId, IArchitectureElement serviceOwner)
        {
            FunctionModelId = functionModelId;
            Brick brick = serviceOwner as Brick;
            kernel = brick == null ? null : brick.Kernel;
        }

        protected abstract bool ExecuteFunction();

        public bool Execute()
        {
            return ExecuteFunction();
        }
    }
}

namespace RENLAVO.SysDev.Device.Function_Verbs.Core.Attributes { public static class Imported { } }
namespace RENLAVO.SysDev.Backup { public static class Imported { } }
namespace RENLAVO.SysDev.FileOps { public static class Imported { } }
namespace RENLAVO.SysDev.FileOps.Verbs.Core.Attributes { public static class Imported { } }
