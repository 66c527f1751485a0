// Stand-in for the framework's element paths (outside the project): "<element id>|MDL#...|..." reaches an
// element of the models of the parameters-manager brick with that element id.
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Elements
{
    public static class ElementPath
    {
        public static IElement GetElement(string fullPath, IKernel kernel)
        {
            int bar = fullPath.IndexOf('|');
            if (bar < 0)
                return null;
            ParametersManagerBrick brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(fullPath.Substring(0, bar));
            return brick == null ? null : brick.GetElement(fullPath.Substring(bar + 1));
        }

        public static IAttribute GetAttribute(string fullPath, IKernel kernel)
        {
            return GetElement(fullPath, kernel) as IAttribute;
        }
    }
}
