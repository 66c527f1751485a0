// Stand-in for the framework's bus ports namespace (outside the project), imported by the project.
namespace ArchitectureLayer.Bus.Port { internal class Imported { } }
