// Stand-in for the framework's system services (outside the project): the bases of the services that a
// DTM puts on its system device to identify the drive, choose the drive's module and authorize services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    public enum ServiceResult
    {
        Accepted,
        Refused
    }

    public enum CompatibilityTestResult
    {
        Unable_To_Compare,
        Passed
    }

    /// <summary>The configuration files a loader gives a box: file contents (hexadecimal text) by file id.</summary>
    public class LoaderConfigWrapper
    {
        public Dictionary<string, string> ConfigFiles { get; } = new Dictionary<string, string>();
    }

    /// <summary>What a loader gives the system services to configure the boxes: a configuration a box.</summary>
    public class DeviceStructure
    {
        public List<LoaderConfigWrapper> Configuration { get; } = new List<LoaderConfigWrapper>();
    }

    public static class HexaTool
    {
        /// <summary>"34120100" gives { 0x34, 0x12, 0x01, 0x00 }.</summary>
        public static byte[] HexaStringToByteArray(string hexa)
        {
            return Enumerable.Range(0, hexa.Length / 2).Select(i => Convert.ToByte(hexa.Substring(2 * i, 2), 16)).ToArray();
        }
    }

    /// <summary>
    /// Writes the identification of the drive on the line into the topology. Its argument says whether
    /// the drive matches the project (IsTopologyMatch); returns { UpdateTopologyData's result }.
    /// </summary>
    public abstract class UpdateTopologyFromPhysical : SynchronousService
    {
        protected IProtocolsManagerPort protocolsManager;
        protected IParametersManagerPort parametersManager;

        public bool IsTopologyMatch { get; private set; }

        protected UpdateTopologyFromPhysical(string serviceId, IServiceOwner serviceOwner) : base(serviceId, serviceOwner)
        {
            protocolsManager = ((IDeviceBrick)serviceOwner).ProtocolsManager;
            parametersManager = ((IDeviceBrick)serviceOwner).ParametersManager;
        }

        public abstract bool UpdateTopologyData(object[] updateTopoArguments);

        protected override object[] DoExecute(params object[] arguments)
        {
            IsTopologyMatch = arguments.Length > 0 && Convert.ToBoolean(arguments[0]);
            return new object[] { UpdateTopologyData(arguments) };
        }
    }

    public class TopologyParameter
    {
        public string AttributePath { get; private set; }
        public List<string> AcceptedValues { get; private set; }

        public TopologyParameter(string attributePath, List<string> acceptedValues)
        {
            AttributePath = attributePath;
            AcceptedValues = acceptedValues;
        }
    }

    public class TopologyConfiguration
    {
        public List<TopologyParameter> Parameters { get; private set; }

        public TopologyConfiguration(IEnumerable parameters)
        {
            Parameters = parameters.Cast<TopologyParameter>().ToList();
        }
    }

    public class TopologyModule
    {
        public string ModuleName { get; private set; }
        public string ResultAttributePath { get; private set; }
        public TopologyConfiguration Configuration { get; private set; }

        public TopologyModule(string moduleName, string resultAttributePath, TopologyConfiguration configuration)
        {
            ModuleName = moduleName;
            ResultAttributePath = resultAttributePath;
            Configuration = configuration;
        }
    }

    /// <summary>
    /// Chooses the device module to load: the first registered module whose topology parameters all hold
    /// an accepted value; writes its name into the module's result attribute and returns { name }, or { }
    /// when none fits.
    /// </summary>
    public abstract class GetDevicesModulesToLoad : SynchronousService
    {
        protected SystemDeviceBrick systemDevice;
        protected List<TopologyModule> topologyModulesList = new List<TopologyModule>();

        protected GetDevicesModulesToLoad(IDeviceBrick serviceOwner) : base("GetDevicesModulesToLoad", serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
            RegisterTopologyData();
        }

        protected abstract void RegisterTopologyData();

        protected override object[] DoExecute(params object[] arguments)
        {
            foreach (TopologyModule module in topologyModulesList)
                if (module.Configuration.Parameters.All(p => Holds(p.AttributePath, p.AcceptedValues)))
                {
                    systemDevice.ParametersManager.GetAttribute(module.ResultAttributePath).ChangeFrom(this, module.ModuleName);
                    return new object[] { module.ModuleName };
                }
            return new object[0];
        }

        private bool Holds(string path, List<string> acceptedValues)
        {
            IAttribute attribute = systemDevice.ParametersManager.GetAttribute(path);
            return attribute != null && acceptedValues.Contains(attribute.AsString());
        }
    }

    public delegate ServiceResult CustomizedServiceAuthorization(string serviceId, params object[] serviceArgs);

    /// <summary>
    /// Decides whether a device service may run: the check a DTM registers for its id, if any, runs before
    /// the service. Executed by id: { service id, its arguments... } -> { ServiceResult }.
    /// </summary>
    public class CheckIsServiceAuthorized : SynchronousService
    {
        private const string DeviceStates = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#";
        private readonly Dictionary<string, CustomizedServiceAuthorization> authorizations = new Dictionary<string, CustomizedServiceAuthorization>();

        protected SystemDeviceBrick systemDevice;
        protected IAttribute motorRunning;
        protected IAttribute currentInjection;
        protected IAttribute forcedLocal;

        public CheckIsServiceAuthorized(IArchitectureElement serviceOwner) : base("CheckIsServiceAuthorized", (IServiceOwner)serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
            motorRunning = systemDevice.ExtraDataParametersManager.GetAttribute(DeviceStates + "MotorRunning|ATB#value");
            currentInjection = systemDevice.ExtraDataParametersManager.GetAttribute(DeviceStates + "CurrentInjection|ATB#value");
            forcedLocal = systemDevice.ExtraDataParametersManager.GetAttribute(DeviceStates + "LocalModeForced|ATB#value");
        }

        protected void AddCustomizedServiceAutorization(string serviceId, CustomizedServiceAuthorization authorization)
        {
            authorizations[serviceId] = authorization;
        }

        public ServiceResult IsServiceAuthorized(string serviceId, object[] serviceArgs)
        {
            CustomizedServiceAuthorization authorization;
            return authorizations.TryGetValue(serviceId, out authorization) ? authorization(serviceId, serviceArgs) : ServiceResult.Accepted;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { IsServiceAuthorized((string)arguments[0], arguments.Skip(1).ToArray()) };
        }
    }
}
