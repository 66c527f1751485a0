// Stand-in for namespaces of the framework's parameters manager (outside the project) that the project
// imports without naming their types: a type in each.
namespace ParametersManager.Texts { public static class Imported { } }
namespace ParametersManager.DatatypeTools.Datatypes { public static class Imported { } }
namespace ParametersManager.SelectorTools.Generator { public static class Imported { } }
namespace ParametersManager.Valorizations.DefinitionAmendment { public static class Imported { } }
namespace ParametersManager.DAPI.Routable { public static class Imported { } }
// imports without using a type of them.
namespace ParametersManager.Valorizations.Lists { internal class Imported { } }
namespace ParametersManager.Valorizations.ParametersGroups { internal class Imported { } }
namespace ParametersManager.Valorizations.Bricks { internal class Imported { } }
namespace ParametersManager.Valorizations.Property { internal class Imported { } }
namespace ParametersManager.Model { internal class Imported { } }
namespace ParametersManager.Architecture.Filters { internal class Imported { } }
namespace ParametersManager.MarkupPublicInterfaces { internal class Imported { } }
namespace ParametersManager.IO { internal class Imported { } }
namespace ParametersManager.Valorizations.Parameters.Enums { internal class Imported { } }

namespace ParametersManager.Valorizations.Cache
{
    /// <summary>The model's states as the environment's ConnexionStatus reads them: no flags is OFFLINE, visualization DISCONNECTING.</summary>
    public enum ModelState : uint
    {
        NoFlagsState = 0,
        VisualizationId = 3
    }
}
namespace ParametersManager.Units { internal class Imported { } }
namespace ParametersManager.Imaging { internal class Imported { } }
namespace ParametersManager.Valorizations.Help { internal class Imported { } }
namespace ParametersManager.Valorizations.Items.Enums { internal class Imported { } }
namespace ParametersManager.Valorizations.Attributes.Bool { internal class Imported { } }
namespace ParametersManager.Valorizations.Attributes.RawAttributes { internal class Imported { } }
namespace ParametersManager.Valorizations.Attributes.Sequences { internal class Imported { } }
namespace ParametersManager.Valorizations.Attributes.Singles { internal class Imported { } }
namespace ParametersManager.Valorizations.Attributes.Links { internal class Imported { } }
namespace ParametersManager.Valorizations.Attributes.Selection { internal class Imported { } }
namespace ParametersManager.Valorizations.Attributes.Standard.Text { internal class Imported { } }
