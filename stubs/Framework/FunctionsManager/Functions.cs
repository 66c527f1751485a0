// Stand-in for the framework's FunctionsManager namespaces (outside the project).
namespace FunctionsManager.Functions
{
    /// <summary>The identifier of a function (a menu entry) within its group.</summary>
    public class FunctionId
    {
        public string Group { get; set; }
        public string Id { get; set; }
    }
}

namespace FunctionsManager.Architecture { public static class Imported { } }
namespace FunctionsManager.UserLevel { public static class Imported { } }
namespace FunctionsManager.Services.Enum { internal class Imported { } }
