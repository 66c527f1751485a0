// Stand-in for the framework's device bricks (outside the project): the system device at the root of
// the device tree and the devices under it, with their parameters managers and functions.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using DD.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ProtocolsManager.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    public interface IDeviceBrick : IArchitectureElement, IServiceOwner
    {
        string DeviceId { get; }
        IKernel Kernel { get; }
        IDeviceBrick ParentDevice { get; }
        Dictionary<string, IDeviceBrick> SubDevices { get; }
        IParametersManagerPort ParametersManager { get; }
        IParametersManagerPort ExtraDataParametersManager { get; }
        IProtocolsManagerPort ProtocolsManager { get; }
        bool SynchronousServiceExists(string serviceId);
        bool InitSynchronousDeviceService(string serviceId, object[] arguments);
        object[] ExecuteSynchronousDeviceService(string serviceId, object[] arguments);
        void EndSynchronousDeviceService(string serviceId, object[] arguments);
        bool AsynchronousServiceExists(string serviceId);
        bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher launcher, object[] arguments);
    }

    /// <summary>
    /// A device. Its module-list entry names the bricks it is joined to, by element id below the domain:
    /// &lt;ParametersManager element="..."/&gt;, &lt;ProtocolsManager element="..."/&gt;, &lt;ParentDevice element="..."/&gt; (none
    /// for the system device), and its services, &lt;Service assembly class/&gt;, each created with the device as
    /// owner and registered under the id it gives its base class (and under its alias="..." when given), and its
    /// functions, &lt;Function assembly class/&gt;, each created with the device as owner and registered with the
    /// function manager. The system
    /// device's check of service authorizations ("CheckIsServiceAuthorized"), if any, may refuse a service's
    /// initialization.
    /// </summary>
    public class DeviceBrick : Brick, IDeviceBrick
    {
        protected XmlElement configuration;
        public IParametersManagerPort parametersManager;
        public IParametersManagerPort extraDataParametersManager;
        public IProtocolsManagerPort protocolsManager;
        private readonly Dictionary<string, object> services = new Dictionary<string, object>();

        public string DeviceId { get; private set; }
        public DeviceBrick ParentDevice { get; private set; }
        IDeviceBrick IDeviceBrick.ParentDevice { get { return ParentDevice; } }
        public Dictionary<string, IDeviceBrick> SubDevices { get; private set; }
        public IParametersManagerPort ParametersManager { get { return parametersManager; } }
        public IParametersManagerPort ExtraDataParametersManager { get { return extraDataParametersManager; } }
        public IProtocolsManagerPort ProtocolsManager { get { return protocolsManager; } }

        /// <summary>The function manager of the system device at the root.</summary>
        public IFunctionsProvider FunctionManager { get { return ((SystemDeviceBrick)GetRootDevice()).functionManager; } }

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
            protocolsManager = Linked<ProtocolsManagerBrick>("ProtocolsManager");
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
            {
                object instance = ArchitectureLayer.Architecture.Kernel.CreateInstance(service.GetAttribute("assembly"), service.GetAttribute("class"), this);
                RegisterService(instance);
                if (service.HasAttribute("alias"))
                    services[service.GetAttribute("alias")] = instance;
            }
            foreach (XmlElement function in configuration.SelectNodes("Function"))
                ((FunctionsManagerBrick)FunctionManager).RegisterFunction((RENLAVO.SysDev.Device.FunctionService)ArchitectureLayer.Architecture.Kernel.CreateInstance(function.GetAttribute("assembly"), function.GetAttribute("class"), this));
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
            RENLAVO.SysDev.System.CheckIsServiceAuthorized authorization = ((DeviceBrick)GetRootDevice()).GetService<RENLAVO.SysDev.System.CheckIsServiceAuthorized>("CheckIsServiceAuthorized");
            if (authorization != null && authorization.IsServiceAuthorized(serviceId, arguments) == RENLAVO.SysDev.System.ServiceResult.Refused)
                return false;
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

        /// <summary>Runs a synchronous service (initialization, execution, end); null when absent or refused.</summary>
        public object[] RunSynchronousService(string serviceId, params object[] arguments)
        {
            if (!SynchronousServiceExists(serviceId) || !InitSynchronousDeviceService(serviceId, arguments))
                return null;
            object[] result = ExecuteSynchronousDeviceService(serviceId, arguments);
            EndSynchronousDeviceService(serviceId, arguments);
            return result;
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

    /// <summary>The context the frame opens the DTM in.</summary>
    public enum FdtDtmContextPhase
    {
        OfflineProject,
        Configuration
    }

    /// <summary>
    /// The root device. Besides a device's links it names &lt;ExtraDataParametersManager element="..."/&gt; and
    /// &lt;FunctionManager element="..."/&gt;.
    /// </summary>
    public class SystemDeviceBrick : DeviceBrick
    {
        public IFunctionsProvider functionManager;
        public DependenciesEngine.DependencyGroups dependenciesEngine = new DependenciesEngine.DependencyGroups();

        public event TopologyApplied TopologyApplied;

        public bool IsInSynchroMode { get; set; }

        /// <summary>True once the project's topology is read, when the bricks start.</summary>
        public bool IsTopologyInitialized { get; private set; }

        public override void Start()
        {
            IsTopologyInitialized = true;
        }

        public override void PrepareToInitialize()
        {
            base.PrepareToInitialize();
            ParametersManagerBrick extraData = Linked<ParametersManagerBrick>("ExtraDataParametersManager");
            extraDataParametersManager = extraData == null ? null : extraData.parameterManagerPort;
            functionManager = Linked<FunctionsManagerBrick>("FunctionManager");
        }

        /// <summary>
        /// Registers its services, then the framework's drive service launchers of the ids it has no service for, and
        /// the framework's parameters-manager services when it has none of its own.
        /// </summary>
        protected override void Initializing()
        {
            base.Initializing();
            AddDependencyGroups();
            if (GetService<object>(global::ParametersManager.Services.ParametersManagerServices.ServiceIdentifier) == null)
                RegisterService(new global::ParametersManager.Services.ParametersManagerServices(this));
            foreach (DriveServiceLauncher launcher in new[]
            {
                new DriveServiceLauncher(this, "RefreshConfigurationSystem", "RefreshConfigurationDevice", true),
                new DriveServiceLauncher(this, "StatesSynchro", "StatesSynchro", false),
                new DriveServiceLauncher(this, "ParametersSynchro", "ParametersSynchro", false),
                new DriveServiceLauncher(this, "Monitoring", "Monitoring", false)
            })
                if (GetService<object>(launcher.ServiceId) == null)
                    RegisterService(launcher);
        }

        /// <summary>Adds the dependency groups of the rules files its entry names, &lt;Dependencies file="..."/&gt;, over its models.</summary>
        private void AddDependencyGroups()
        {
            foreach (XmlElement dependencies in configuration.SelectNodes("Dependencies"))
            {
                XmlDocument rules = new XmlDocument();
                rules.Load(kernel.GetFullAbsoluteDataPath(this, dependencies.GetAttribute("file")));
                dependenciesEngine.AddGroup(rules.DocumentElement, parametersManager);
            }
        }

        /// <summary>
        /// Goes online: checks the drive on the line against the project (any drive matches when there is no
        /// check), writes its identification into the topology, chooses the drive's module (GetDevicesModulesToLoad,
        /// when present), checks the project data and whether the drive allows operations, prepares the drives,
        /// marks the environment ONLINE, then starts the refresh of the configuration, the synchronisation loops and
        /// the drives' monitoring loop (each service when present). False when the drive does not match, no module
        /// fits it or a step refuses.
        /// </summary>
        public bool Connect()
        {
            object[] check = RunSynchronousService("CheckPhysicalTopology");
            bool matched = check != null ? (bool)check[0] : !SynchronousServiceExists("CheckPhysicalTopology");
            RunSynchronousService("UpdateTopologyFromPhysical", matched);
            if (!matched)
                return false;
            object[] module = RunSynchronousService("GetDevicesModulesToLoad");
            if (module != null && module.Length == 0)
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Failed, "No device module fits the drive found.");
                return false;
            }
            RunSynchronousService("CheckCompatibilityData");
            if (Refused(RunSynchronousService("CheckOperationAllowed")))
                return false;
            foreach (DeviceBrick drive in SubDevices.Values)
                if (Refused(drive.RunSynchronousService("BeforeConnectedMode")))
                    return false;
            SetConnexionStatus(ConnectedState.Connected);
            IsInSynchroMode = true;
            foreach (string loop in new[] { "RefreshConfigurationSystem", "StatesSynchro", "Monitoring" })
                if (AsynchronousServiceExists(loop))
                    ExecuteAsynchronousDeviceService(loop, null, new object[0]);
            if (AsynchronousServiceExists("ParametersSynchro") && SubDevices.Values.Any(d => d.SynchronousServiceExists("ParametersSynchro")))
                ExecuteAsynchronousDeviceService("ParametersSynchro", null, new object[] { ParametersSynchroWaitTime });
            return true;
        }

        /// <summary>Goes offline: stops the loops and the refresh, lets the drives end their connected mode, marks the environment OFFLINE.</summary>
        public void Disconnect()
        {
            foreach (string loop in new[] { "Monitoring", "ParametersSynchro", "StatesSynchro", "RefreshConfigurationSystem" })
                if (AsynchronousServiceExists(loop))
                    StopAsynchronousDeviceService(loop);
            IsInSynchroMode = false;
            foreach (DeviceBrick drive in SubDevices.Values)
                drive.RunSynchronousService("AfterConnectedMode");
            SetConnexionStatus(ConnectedState.Disconnected);
        }

        public const int ParametersSynchroWaitTime = 500;

        /// <summary>The environment's connection status (ONLINE, OFFLINE, DISTURBED), in its extra-data parameters manager.</summary>
        public const string ConnexionStatusPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private void SetConnexionStatus(ConnectedState state)
        {
            IAttribute status = extraDataParametersManager == null ? null : extraDataParametersManager.GetAttribute(ConnexionStatusPath);
            if (status != null)
                status.ChangeFrom(this, (uint)state);
        }

        private static bool Refused(object[] result)
        {
            return result != null && result.Length > 0 && result[0] is bool && !(bool)result[0];
        }

        /// <summary>Tells the bricks that a topology has been applied to the project.</summary>
        public void ApplyTopology()
        {
            if (TopologyApplied != null)
                TopologyApplied();
        }

        /// <summary>
        /// Copies the edited (temporary) topology into the project's current one, or back. In its Topology model
        /// a configuration X_Temp holds the edit of X_Current: each attribute of its parameters goes to the
        /// attribute of the same id in the parameter of the same id there.
        /// </summary>
        public void CopyTopology(bool toCurrent)
        {
            IModel topology = parametersManager.GetModel("Topology");
            foreach (IConfiguration temp in ((Element)topology).SelfAndBelow().OfType<IConfiguration>().Where(c => c.Id.EndsWith("_Temp")))
            {
                IConfiguration current = topology.GetConfiguration(temp.Id.Substring(0, temp.Id.Length - "_Temp".Length) + "_Current");
                foreach (IParameter parameter in temp.GetParameters())
                {
                    IParameter twinParameter = current == null ? null : current.GetParameter(parameter.Id);
                    foreach (IAttribute attribute in parameter.GetAttributes().Values)
                    {
                        IAttribute twin = twinParameter == null ? null : twinParameter.GetAttribute(attribute.Id);
                        if (twin != null)
                            (toCurrent ? twin : attribute).ChangeFrom(this, (toCurrent ? attribute : twin).AsObject());
                    }
                }
            }
        }
    }

    /// <summary>
    /// The framework's system service of that id, unless the DTM gives its own: it runs the drive service of
    /// its drive id on every drive that offers it (initialized, executed, then ended), once or at each step
    /// of a loop (an int argument gives the wait time).
    /// </summary>
    public class DriveServiceLauncher : AsynchronousServiceLoop
    {
        private readonly SystemDeviceBrick systemDevice;
        private readonly string driveServiceId;
        private readonly bool once;
        private List<DeviceBrick> drives = new List<DeviceBrick>();

        public DriveServiceLauncher(SystemDeviceBrick systemDevice, string serviceId, string driveServiceId, bool once) : base(serviceId, systemDevice)
        {
            this.systemDevice = systemDevice;
            this.driveServiceId = driveServiceId;
            this.once = once;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            if (arguments.Length > 0 && arguments[0] is int)
                ChangeWaitTime((int)arguments[0]);
            drives = systemDevice.SubDevices.Values.OfType<DeviceBrick>()
                .Where(d => d.SynchronousServiceExists(driveServiceId) && d.InitSynchronousDeviceService(driveServiceId, new object[0])).ToList();
            return drives.Count > 0;
        }

        protected override void DoOneStep()
        {
            drives.ForEach(d => d.ExecuteSynchronousDeviceService(driveServiceId, null));
            if (once)
                interrupted = true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            drives.ForEach(d => d.EndSynchronousDeviceService(driveServiceId, new object[0]));
            return new object[] { true };
        }
    }
}
