// Stand-in for the framework's log namespace (outside the project), which RENLAVO.SysDev.System imports without naming
// its types.
namespace Tools.Log { public static class Imported { } }
