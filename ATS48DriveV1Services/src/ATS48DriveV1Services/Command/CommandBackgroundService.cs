/*
 * Background command service bound to the owning device brick under a fixed service name. When
 * executed, it looks up the environment parameter model and the device-module parameter model
 * through the kernel's element provider by their path keys. It then reports its outcome as a
 * one-element object array holding true.
 */
using System;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ATS48DriveV1Services.Properties;
using FunctionsManager.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture.Filters;

namespace ATS48DriveV1Services.Command
{
    class CommandBackgroundService : CommandBaseService
    {
        /// <summary>
        /// Element-provider keys use '#' separators, while attribute paths use '|' to step through
        /// model, configuration, parameter and attribute levels.
        /// </summary>
        private const string MDL_ENVIRONMENT_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string DEVICE_MODULE_PROVIDER = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
	private const string COMMAND_PANEL_RESET_ALLOWED_ATTRIBUTE_PATH = "MDL#Environment|CFG#CommandStates|PRM#Command.ResetAllowed|ATB#command.state";
        private const string STATE_FAULT_RESET_ALLOWED_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#FaultResetAllowed|ATB#value";
        private const string SERVICE_ID = "CommandBackgroundService";

	private BooleanAttribute ATBResetCommandAllowed;
        
	private bool firstLoop = true;

        public CommandBackgroundService(IDeviceBrick serviceOwner): base("CommandBackgroundService", serviceOwner) {
        }
    
        /// <summary>
        /// Returns { true } whatever the lookups yield; callers read the outcome from index 0.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            ParametersManagerBrick environmentModel = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MDL_ENVIRONMENT_PATH);
            ParametersManagerBrick moduleModel = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(DEVICE_MODULE_PROVIDER);

            bool result = true;
            return new object[] { result };
        }
    }
}
