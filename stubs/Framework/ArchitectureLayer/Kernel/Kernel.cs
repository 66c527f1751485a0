// Stand-in for the device-tool framework's kernel (outside the project): boots one domain from the
// module list in a DTM's unpacked data folder and hands out its elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Kernel
{
    public class Kernel : IKernel, IElementsProvider
    {
        public const string ModulesFile = "Modules.xml";

        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();
        private readonly List<string> order = new List<string>();

        public string DomainId { get; private set; }
        public string DataPath { get; private set; }
        public IElementsProvider ElementsProvider { get { return this; } }

        public Kernel(string domainId, string dataPath)
        {
            DomainId = domainId;
            DataPath = dataPath;
        }

        /// <summary>Reads the module list of the data folder; each brick is created from its assembly and class.</summary>
        public void Boot()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(DataPath, ModulesFile));
            foreach (XmlElement module in doc.DocumentElement.SelectNodes("Module"))
            {
                foreach (XmlElement brick in module.SelectNodes("Brick"))
                {
                    string id = DomainId + "#" + module.GetAttribute("id") + "#" + brick.GetAttribute("id");
                    AddElement(id, CreateInstance(brick.GetAttribute("assembly"), brick.GetAttribute("class")));
                }
            }
        }

        public static object CreateInstance(string assemblyName, string className)
        {
            string dir = Path.GetDirectoryName(typeof(Kernel).Assembly.Location);
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(Path.Combine(dir, assemblyName + ".dll"));
            return Activator.CreateInstance(assembly.GetType(className, true));
        }

        public void AddElement(string elementId, object element)
        {
            elements[elementId] = element;
            order.Add(elementId);
        }

        public string GetFullAbsoluteDataPath(string relativePath)
        {
            return Path.Combine(DataPath, relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        public object GetElement(string elementId)
        {
            object element;
            return elements.TryGetValue(elementId, out element) ? element : null;
        }

        public T GetElement<T>(string elementId) where T : class
        {
            return GetElement(elementId) as T;
        }

        public IList<T> GetElements<T>() where T : class
        {
            return order.Select(id => elements[id]).OfType<T>().ToList();
        }

        public bool ContainsElement(string elementId)
        {
            return elements.ContainsKey(elementId);
        }
    }
}
