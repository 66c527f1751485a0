// Stand-in for a namespace of the framework's compiled models (outside the project) that the project
// imports without naming its types.
namespace CompiledModel { internal class Imported { } }
