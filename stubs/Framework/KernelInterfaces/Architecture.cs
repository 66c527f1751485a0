// Stand-in for the framework's kernel interfaces (outside the project): the functional port that a brick
// offers to the others, and the user levels.
namespace KernelInterfaces.Architecture
{
    public delegate void IReleasingHandler(IFunctionalPort releasingFunctionalPort);

    public enum UserLevel
    {
        Customer,
        WorkbenchOperationUser
    }

    public interface IFunctionalPort
    {
        event IReleasingHandler Releasing;
    }
}

namespace KernelInterfaces.Licensing { internal class Imported { } }
namespace KernelInterfaces.ArchitectureElements { internal class Imported { } }
namespace KernelInterfaces.Architecture.UICommunicationProtocol.GUIInterfacesServices { internal class Imported { } }
