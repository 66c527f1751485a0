// Stand-in for namespaces of the framework's DD layer (outside the project) that the project imports
// without naming their types.
namespace DD.Common.PropertyTypes { public static class Imported { } }
namespace DD.Common.Services { public static class Imported { } }
namespace DD.Common.Utils.Base { public static class Imported { } }
namespace DD.Common.Controls { public static class Imported { } }
namespace DD.HMI.HWS.NavigationSystem { public static class Imported { } }
namespace DD.Dev.Element { public static class Imported { } }
namespace DD.Dev.Elements { public static class Imported { } }
