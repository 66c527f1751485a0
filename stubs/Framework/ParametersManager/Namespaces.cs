// Stand-in for namespaces of the framework's parameters manager (outside the project) that the project
// imports without using a type of them.
namespace ParametersManager.Valorizations.Lists { internal class Imported { } }
namespace ParametersManager.Valorizations.ParametersGroups { internal class Imported { } }
namespace ParametersManager.Valorizations.Bricks { internal class Imported { } }
namespace ParametersManager.Valorizations.Property { internal class Imported { } }
