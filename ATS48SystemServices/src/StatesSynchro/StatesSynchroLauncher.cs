/*
 * Runs the sub-device's "StatesSynchro" synchronous service in a loop and mirrors its success into
 * the CommunicationLost attribute. BeforeRun sets the wait time to 200 and initializes the service
 * on the sub-device. This happens only when exactly one sub-device exists and it offers the
 * service. DoOneStep runs the service on each sub-device and records the outcome, and AfterRun
 * ends the service on currentDevice. currentDevice is state shared by BeforeRun, DoOneStep and
 * AfterRun.
 */
using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Exceptions;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture.Attributes;
using DD.ProtMgr.Exceptions;

namespace ATS48SystemServices.StatesSynchro
{
    [DefaultService(true)]
    public class StatesSynchroLauncher : AsynchronousServiceLoop, IAsynchronousServiceLauncher
    {
        private const string SERVICE_ID = "StatesSynchro";

        private const string FUNCTION_MANAGER_BRICK_PATH = "ATS48#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string DISCONNECT_FUNCTION = "Disconnect";
        private BooleanAttribute parameterStopAttribute;
        private readonly IDeviceBrick systemDevice;

        private const string BRICK_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private BooleanAttribute commStatusAttribute;
        private IDeviceBrick currentDevice;
        string FCSState = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value";

        public StatesSynchroLauncher(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
            // The cast throws if the FCS suspend attribute is not a BooleanAttribute.
            parameterStopAttribute = (BooleanAttribute)this.systemDevice.ExtraDataParametersManager.GetAttribute(FCSState);
        }        

        public override bool BeforeRun(params object[] arguments)
        {
            bool result = false;
            ChangeWaitTime(200);
             // Zero or several sub-devices leave the result false without initializing anything.
             if (systemDevice.SubDevices != null && systemDevice.SubDevices.Count == 1)
             {
                 foreach (IDeviceBrick subDevice in systemDevice.SubDevices.Values)
                 {
                     currentDevice = subDevice;
                     // A sub-device without the service ends the loop with result false.
                     if (!(currentDevice.SynchronousServiceExists(SERVICE_ID)))
                     {
                         break;
                     }
                     result = currentDevice.InitSynchronousDeviceService(SERVICE_ID, arguments);
                     break;
                 }
             }

            return result;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            //fermeture de la connexion lors de la deconnexion 
            currentDevice.EndSynchronousDeviceService(SERVICE_ID, new object[] { });
            // Always reports { true }, whether or not the loop was interrupted.
            return new object[] { true };            
        }

        protected override void DoOneStep()
        {
            
            bool connectionSuccess = false;
            // With several sub-devices, currentDevice and the communication status end up
            // reflecting the last one.
            foreach (IDeviceBrick subDevice in systemDevice.SubDevices.Values)
            {
                currentDevice = subDevice;
                connectionSuccess = LaunchStatesSynchroServices(subDevice);
                SetCommunicationStatus(connectionSuccess);
                if (!connectionSuccess)
                {
                    kernel.ElementsProvider.GetElement<DD.FM.Architecture.FunctionsManagerBrick>(FUNCTION_MANAGER_BRICK_PATH);
                }
            }
        }
        private bool LaunchStatesSynchroServices(IDeviceBrick device)
        {
            bool result = false;
            if (device.SynchronousServiceExists(SERVICE_ID))
            {
                object[] serviceResult = device.ExecuteSynchronousDeviceService(SERVICE_ID, null);
                // Only a bool first element counts; a null, empty or non-bool result is treated as
                // a failed connection.
                result = (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] is bool) ? (bool)serviceResult[0] : false;
            }

            return result;
        }

        /// <summary>
        /// Empty implementation of the launcher callback; finished services need no handling here.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        private void SetCommunicationStatus(bool success)
        {
            // The attribute is looked up on first use; if the lookup yields no BooleanAttribute,
            // it stays null and is retried on the next step.
            if (commStatusAttribute == null)
            {
                ParametersManager.Architecture.ParametersManagerBrick prov = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(BRICK_PATH);
                commStatusAttribute = prov.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationStatus|PRM#CommunicationLost|ATB#value") as BooleanAttribute;
            }

            if (commStatusAttribute != null)
            {
                // CommunicationLost is kept equal to !success and written only on change. For
                // example, success true with the value false is left alone, while success false
                // with the value false writes true.
                if (!commStatusAttribute.AsBoolean().Equals(!success))
                {
                    commStatusAttribute.ChangeFrom(this, !success);
                }
            }
        }
    }
}
