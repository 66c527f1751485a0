// Stand-in for the device-tool framework's architecture layer (outside the project): the kernel of one
// domain, its modules and bricks, and the brick lifecycle that the project's bricks override.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Services;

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
        IArchitectureElement GetElement(string elementId);
        T GetElement<T>(string elementId) where T : class;
        IList<T> GetElements<T>() where T : class;
        bool ContainsElement(string elementId);
    }

    /// <summary>The framework kernel of one domain (one DTM).</summary>
    public interface IKernel
    {
        string DomainId { get; }
        IElementsProvider ElementsProvider { get; }
        ModulesManager ModulesManager { get; }
        ServicesManager ServicesManager { get; }
        MessageExecutor MessageExecutor { get; }
        KernelInterfaces.Architecture.UserLevel UserLevel { get; }
        string GetFullAbsoluteDataPath(IArchitectureElement owner, string relativePath);
    }

    public delegate void ArchitectureUpdatedHandler();

    /// <summary>A module of the module list: its bricks, by element id.</summary>
    public class Module : IArchitectureElement
    {
        private Dictionary<string, IArchitectureElement> loadedBricks = new Dictionary<string, IArchitectureElement>();

        public string Id { get; private set; }

        public Module(string id)
        {
            Id = id;
        }

        public IEnumerable<Brick> Bricks { get { return loadedBricks.Values.OfType<Brick>(); } }

        internal void Add(Brick brick)
        {
            loadedBricks[brick.Id] = brick;
        }
    }

    /// <summary>Loads the modules of the module list and runs their bricks through their lifecycle.</summary>
    public class ModulesManager
    {
        private Dictionary<string, IArchitectureElement> loadedModules = new Dictionary<string, IArchitectureElement>();
        private readonly Dictionary<IArchitectureElement, List<IArchitectureElement>> dependencies = new Dictionary<IArchitectureElement, List<IArchitectureElement>>();

        public IEnumerable<Module> Modules { get { return loadedModules.Values.OfType<Module>(); } }

        public IEnumerable<Brick> Bricks { get { return Modules.SelectMany(m => m.Bricks); } }

        /// <summary>The element initializes only after the ones it depends on.</summary>
        public void RegisterInitializationDependencies(IArchitectureElement element, List<IArchitectureElement> dependsOn)
        {
            dependencies[element] = dependsOn;
        }

        internal void Add(Module module)
        {
            loadedModules[module.Id] = module;
        }

        internal void Remove(Module module)
        {
            loadedModules.Remove(module.Id);
        }

        /// <summary>Bricks in module-list order, each after the bricks it registered as dependencies.</summary>
        internal List<Brick> InitializationOrder(IEnumerable<Brick> bricks)
        {
            List<Brick> ordered = new List<Brick>();
            foreach (Brick brick in bricks)
                Visit(brick, ordered, bricks.ToList());
            return ordered;
        }

        private void Visit(Brick brick, List<Brick> ordered, List<Brick> all)
        {
            if (ordered.Contains(brick))
                return;
            List<IArchitectureElement> before;
            if (dependencies.TryGetValue(brick, out before))
                foreach (Brick dependency in before.OfType<Brick>().Where(all.Contains))
                    Visit(dependency, ordered, all);
            if (!ordered.Contains(brick))
                ordered.Add(brick);
        }
    }

    /// <summary>A brick: an element of a module, created from the module list and run by the kernel.</summary>
    public abstract class Brick : IArchitectureElement
    {
        protected IKernel kernel;

        public string Id { get; private set; }
        public IKernel Kernel { get { return kernel; } }

        internal void Attach(string id, IKernel owner)
        {
            Id = id;
            kernel = owner;
        }

        internal void Load(XmlDocument doc) { Loading(doc); }
        internal void Initialize() { Initializing(); }
        internal void Release() { Releasing(); }

        protected virtual void Loading(XmlDocument doc) { }
        public virtual void PrepareToInitialize() { }
        protected virtual void Initializing() { }
        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void BeforeRelease() { }
        protected virtual void Releasing() { }
        protected virtual void LoadingData(XmlElement dataElement) { }
        protected virtual void Saving(XmlElement savedDataElement) { }
        protected virtual void OnLoadContext(XmlElement elementContext) { }
        protected virtual void PortInitialized(string consumedPortId, KernelInterfaces.Architecture.IFunctionalPort initializedFunctionalPort) { }
        protected virtual void PortReleasing(string consumedPortId, KernelInterfaces.Architecture.IFunctionalPort releasingFunctionalPort) { }
        protected virtual void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations) { }
        protected virtual void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList) { }
        protected virtual void RemoteDomainRemoved(string removedRemoteDomainId) { }
    }

    /// <summary>
    /// The kernel of one domain. Boot reads the module list (Modules.xml) of the data folder:
    /// &lt;Modules&gt;&lt;Module id&gt;&lt;Brick id assembly class&gt;...configuration...&lt;/Brick&gt;&lt;/Module&gt;&lt;/Modules&gt;.
    /// Element ids are &lt;domain&gt;#&lt;module&gt;#&lt;brick&gt;; the children of a Brick element are its configuration document.
    /// </summary>
    public class Kernel : IKernel, IElementsProvider
    {
        public const string ModulesFile = "Modules.xml";

        private ModulesManager modulesManager = new ModulesManager();
        private readonly Dictionary<string, IArchitectureElement> elements = new Dictionary<string, IArchitectureElement>();

        public event ArchitectureUpdatedHandler ArchitectureUpdated;

        public string DomainId { get; private set; }
        public string DataPath { get; private set; }
        public IElementsProvider ElementsProvider { get { return this; } }
        public ModulesManager ModulesManager { get { return modulesManager; } }
        public ServicesManager ServicesManager { get; private set; }
        public MessageExecutor MessageExecutor { get; private set; }
        public KernelInterfaces.Architecture.UserLevel UserLevel { get; set; }

        public Kernel(string domainId, string dataPath)
        {
            DomainId = domainId;
            DataPath = dataPath;
            ServicesManager = new ServicesManager(this);
            MessageExecutor = new MessageExecutor(this);
        }

        /// <summary>Loads every module of the module list.</summary>
        public void Boot()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(DataPath, ModulesFile));
            List<XmlElement> modules = doc.DocumentElement.SelectNodes("Module").Cast<XmlElement>().ToList();
            LoadModules(modules);
        }

        /// <summary>Creates the bricks of the modules, then runs Loading, PrepareToInitialize, Initializing and Start.</summary>
        public void LoadModules(IEnumerable<XmlElement> moduleElements)
        {
            List<Brick> added = new List<Brick>();
            List<XmlDocument> configurations = new List<XmlDocument>();
            foreach (XmlElement moduleElement in moduleElements)
            {
                Module module = new Module(DomainId + "#" + moduleElement.GetAttribute("id"));
                modulesManager.Add(module);
                elements[module.Id] = module;
                foreach (XmlElement brickElement in moduleElement.SelectNodes("Brick"))
                {
                    Brick brick = (Brick)CreateInstance(brickElement.GetAttribute("assembly"), brickElement.GetAttribute("class"));
                    brick.Attach(module.Id + "#" + brickElement.GetAttribute("id"), this);
                    module.Add(brick);
                    elements[brick.Id] = brick;
                    XmlDocument configuration = new XmlDocument();
                    configuration.AppendChild(configuration.ImportNode(brickElement, true));
                    added.Add(brick);
                    configurations.Add(configuration);
                }
            }
            for (int i = 0; i < added.Count; i++)
                added[i].Load(configurations[i]);
            added.ForEach(b => b.PrepareToInitialize());
            List<Brick> ordered = modulesManager.InitializationOrder(added);
            ordered.ForEach(b => b.Initialize());
            ordered.ForEach(b => b.Start());
            if (ArchitectureUpdated != null)
                ArchitectureUpdated();
        }

        /// <summary>Releases every brick: BeforeRelease, Releasing, then Stop.</summary>
        public void Release()
        {
            List<Brick> bricks = modulesManager.Bricks.Reverse().ToList();
            bricks.ForEach(b => b.BeforeRelease());
            bricks.ForEach(b => b.Release());
            bricks.ForEach(b => b.Stop());
            foreach (Module module in modulesManager.Modules.ToList())
                modulesManager.Remove(module);
            elements.Clear();
        }

        /// <summary>An instance of the class of the assembly in bin/ (the name with or without ".dll").</summary>
        public static object CreateInstance(string assemblyName, string className, params object[] arguments)
        {
            string dir = Path.GetDirectoryName(typeof(Kernel).Assembly.Location);
            string file = Path.Combine(dir, assemblyName.EndsWith(".dll") ? assemblyName : assemblyName + ".dll");
            return Activator.CreateInstance(System.Reflection.Assembly.LoadFrom(file).GetType(className, true), arguments);
        }

        public string GetFullAbsoluteDataPath(IArchitectureElement owner, string relativePath)
        {
            return Path.Combine(DataPath, relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        public IArchitectureElement GetElement(string elementId)
        {
            IArchitectureElement element;
            return elements.TryGetValue(elementId, out element) ? element : null;
        }

        public T GetElement<T>(string elementId) where T : class
        {
            return GetElement(elementId) as T;
        }

        public IList<T> GetElements<T>() where T : class
        {
            return elements.Values.OfType<T>().ToList();
        }

        public bool ContainsElement(string elementId)
        {
            return elements.ContainsKey(elementId);
        }
    }
}
