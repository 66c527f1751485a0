// Stand-in for the framework's device bricks (outside the project): the system device at the root of
// the device tree and the devices under it, with their parameters managers and functions.
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using ParametersManager.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    public interface IDeviceBrick : IArchitectureElement, IServiceOwner
    {
        string DeviceId { get; }
        IKernel Kernel { get; }
        IDeviceBrick ParentDevice { get; }
        Dictionary<string, IDeviceBrick> SubDevices { get; }
        IParametersManagerPort ParametersManager { get; }
        bool SynchronousServiceExists(string serviceId);
        bool InitSynchronousDeviceService(string serviceId, object[] arguments);
        object[] ExecuteSynchronousDeviceService(string serviceId, object[] arguments);
        void EndSynchronousDeviceService(string serviceId, object[] arguments);
        bool AsynchronousServiceExists(string serviceId);
        bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher launcher, object[] arguments);
    }

    /// <summary>
    /// A device. Its module-list entry names the bricks it is joined to, by element id below the domain:
    /// &lt;ParametersManager element="..."/&gt;, &lt;ParentDevice element="..."/&gt; (none for the system device), and its
    /// services, &lt;Service assembly class/&gt;, each created with the device as owner and registered under the
    /// id it gives its base class.
    /// </summary>
    public class DeviceBrick : Brick, IDeviceBrick
    {
        protected XmlElement configuration;
        public IParametersManagerPort parametersManager;
        private readonly Dictionary<string, object> services = new Dictionary<string, object>();

        public string DeviceId { get; private set; }
        public IDeviceBrick ParentDevice { get; private set; }
        public Dictionary<string, IDeviceBrick> SubDevices { get; private set; }
        public IParametersManagerPort ParametersManager { get { return parametersManager; } }

        public DeviceBrick()
        {
            SubDevices = new Dictionary<string, IDeviceBrick>();
        }

        protected override void Loading(XmlDocument doc)
        {
            configuration = doc.DocumentElement;
            DeviceId = configuration.HasAttribute("device") ? configuration.GetAttribute("device") : Id;
        }

        /// <summary>The element named by a child of the configuration, or null.</summary>
        protected T Linked<T>(string name) where T : class
        {
            XmlElement link = configuration.SelectSingleNode(name) as XmlElement;
            return link == null ? null : kernel.ElementsProvider.GetElement<T>(kernel.DomainId + "#" + link.GetAttribute("element"));
        }

        public override void PrepareToInitialize()
        {
            ParametersManagerBrick pm = Linked<ParametersManagerBrick>("ParametersManager");
            parametersManager = pm == null ? null : pm.parameterManagerPort;
            DeviceBrick parent = Linked<DeviceBrick>("ParentDevice");
            if (parent != null)
            {
                ParentDevice = parent;
                parent.SubDevices[DeviceId] = this;
            }
        }

        protected override void Initializing()
        {
            foreach (XmlElement service in configuration.SelectNodes("Service"))
                RegisterService(ArchitectureLayer.Architecture.Kernel.CreateInstance(service.GetAttribute("assembly"), service.GetAttribute("class"), this));
        }

        public void RegisterService(object service)
        {
            services[((Service)service).ServiceId] = service;
        }

        public T GetService<T>(string serviceId) where T : class
        {
            object service;
            return services.TryGetValue(serviceId, out service) ? service as T : null;
        }

        public bool SynchronousServiceExists(string serviceId)
        {
            return GetService<SynchronousService>(serviceId) != null;
        }

        public bool InitSynchronousDeviceService(string serviceId, object[] arguments)
        {
            return GetService<SynchronousService>(serviceId).BeforeExecute();
        }

        public object[] ExecuteSynchronousDeviceService(string serviceId, object[] arguments)
        {
            return GetService<SynchronousService>(serviceId).Execute(arguments);
        }

        public void EndSynchronousDeviceService(string serviceId, object[] arguments)
        {
            GetService<SynchronousService>(serviceId).EndExecute();
        }

        public bool AsynchronousServiceExists(string serviceId)
        {
            return GetService<AsynchronousWork>(serviceId) != null;
        }

        public bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher launcher, object[] arguments)
        {
            return GetService<AsynchronousWork>(serviceId).Start(launcher, arguments);
        }

        public void StopAsynchronousDeviceService(string serviceId)
        {
            GetService<AsynchronousWork>(serviceId).Stop();
        }

        public IDeviceBrick GetRootDevice()
        {
            IDeviceBrick device = this;
            while (device.ParentDevice != null)
                device = device.ParentDevice;
            return device;
        }
    }

    public delegate void TopologyApplied();

    /// <summary>
    /// The root device. Besides a device's links it names &lt;ExtraDataParametersManager element="..."/&gt; and
    /// &lt;FunctionManager element="..."/&gt;.
    /// </summary>
    public class SystemDeviceBrick : DeviceBrick
    {
        public IParametersManagerPort extraDataParametersManager;
        public IFunctionsProvider functionManager;

        public event TopologyApplied TopologyApplied;

        public IParametersManagerPort ExtraDataParametersManager { get { return extraDataParametersManager; } }
        public IFunctionsProvider FunctionManager { get { return functionManager; } }
        public bool IsInSynchroMode { get; set; }

        public override void PrepareToInitialize()
        {
            base.PrepareToInitialize();
            ParametersManagerBrick extraData = Linked<ParametersManagerBrick>("ExtraDataParametersManager");
            extraDataParametersManager = extraData == null ? null : extraData.parameterManagerPort;
            functionManager = Linked<FunctionsManagerBrick>("FunctionManager");
        }

        /// <summary>Tells the bricks that a topology has been applied to the project.</summary>
        public void ApplyTopology()
        {
            if (TopologyApplied != null)
                TopologyApplied();
        }
    }
}
