// Stand-in for the device-tool framework's architecture layer (outside the project): the kernel and
// element interfaces that the project calls.
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture
{
    /// <summary>An element of the architecture (a module, a brick), found by its id.</summary>
    public interface IArchitectureElement
    {
        string Id { get; }
    }

    /// <summary>Finds the loaded elements by id or by type.</summary>
    public interface IElementsProvider
    {
        object GetElement(string elementId);
        T GetElement<T>(string elementId) where T : class;
        IList<T> GetElements<T>() where T : class;
        bool ContainsElement(string elementId);
    }

    /// <summary>The framework kernel of one domain (one DTM).</summary>
    public interface IKernel
    {
        string DomainId { get; }
        IElementsProvider ElementsProvider { get; }
        string GetFullAbsoluteDataPath(string relativePath);
    }
}
