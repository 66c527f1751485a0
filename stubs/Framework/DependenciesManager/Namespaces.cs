// Stand-in for namespaces of the framework's dependencies manager (outside the project) that the project
// imports without naming their types.
namespace DependenciesManager.Dependencies.Paths.Attributes { internal class Imported { } }
