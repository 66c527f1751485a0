// Stand-in for namespaces of the framework's architecture layer (outside the project) that the project
// imports: the default-service mark, and a type in each namespace it imports without naming its types.
namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>Marks a service that replaces the framework's service of the same id.</summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class DefaultServiceAttribute : System.Attribute
    {
        public DefaultServiceAttribute(bool isDefault)
        {
            IsDefault = isDefault;
        }

        public bool IsDefault { get; private set; }
    }

    /// <summary>Marks a public field of a brick that holds a port the brick offers to the others.</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class ProvidedPort : System.Attribute
    {
    }
}

namespace ArchitectureLayer.Architecture.Exceptions
{
    public class ArchitectureException : System.Exception
    {
        public ArchitectureException(string message) : base(message) { }
    }
}

namespace ArchitectureLayer.Architecture.Bricks { public static class Imported { } }
namespace ArchitectureLayer.Architecture.Common { public static class Imported { } }
namespace ArchitectureLayer.Envs { public static class Imported { } }
namespace ArchitectureLayer.Kernel { public static class Imported { } }
namespace ArchitectureLayer.Model { public static class Imported { } }
namespace ArchitectureLayer.Model.DataInterfaces { public static class Imported { } }
namespace ArchitectureLayer.UICommons { public static class Imported { } }
namespace ArchitectureLayer.FunctionalLayer.CommonParameters { public static class Imported { } }
namespace ArchitectureLayer.Tools.Xml { internal class Imported { } }
namespace ArchitectureLayer.Tools.Logs { internal class Imported { } }
namespace ArchitectureLayer.Interfaces { internal class Imported { } }
namespace ArchitectureLayer.ElementFolding { internal class Imported { } }
namespace ArchitectureLayer.HMILinkage { internal class Imported { } }
namespace ArchitectureLayer.Operators { internal class Imported { } }
namespace ArchitectureLayer.Valorizations { internal class Imported { } }
namespace ArchitectureLayer.Common.Exceptions { internal class Imported { } }
