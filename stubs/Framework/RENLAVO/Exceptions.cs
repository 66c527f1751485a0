// Stand-in for the framework's device exceptions namespace (outside the project), which ATS48SystemServices imports
// without naming its types.
namespace RENLAVO.SysDev.Exceptions { public static class Imported { } }
