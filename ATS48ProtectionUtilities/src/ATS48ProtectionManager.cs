using System;
using ArchitectureLayer.Services;
using ATS48ParameterManager;
using CommunicationService;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

namespace ATS48ProtectionUtilities
{
    /// <summary>
    /// The password of a drive: its COD register read and written over Modbus, the COD and KEY values of
    /// its model, and the parameters' synchronisation paused while a password is being handled.
    /// </summary>
    public class ATS48ProtectionManager
    {
        private const string PARAMETERS_SYNCHRO = "ParametersSynchro";
        private const string CONNEXION_STATUS = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private readonly IDeviceBrick deviceBrick;
        private bool synchroSuspended;

        /// <summary>The Value attributes of COD and KEY in the drive's model, once RegisterLockStatus ran.</summary>
        public IAttribute parameterCOD;
        public IAttribute parameterKEY;

        public ATS48ProtectionManager(IDeviceBrick deviceBrick)
        {
            this.deviceBrick = deviceBrick;
        }

        /// <summary>Finds the attributes that hold the drive's lock code: COD and KEY.</summary>
        public void RegisterLockStatus()
        {
            parameterCOD = deviceBrick.ParametersManager.GetAttribute(ParameterATS48.DEVICE_PARAMETER_PATH + ParameterATS48.COD + "|ATB#" + ParameterATS48.AttValueName);
            parameterKEY = deviceBrick.ParametersManager.GetAttribute(ParameterATS48.DEVICE_PARAMETER_PATH + ParameterATS48.KEY + "|ATB#" + ParameterATS48.AttValueName);
        }

        public bool IsConnected()
        {
            IAttribute status = deviceBrick.ParentDevice.ExtraDataParametersManager.GetAttribute(CONNEXION_STATUS);
            return status != null && status.AsString() == "ONLINE";
        }

        /// <summary>The COD register of the drive (1 while locked), offline the COD of its model; 0 when it cannot be read.</summary>
        public UInt16 ReadPassword()
        {
            UInt16 value = 0;
            if (!IsConnected())
                return Convert.ToUInt16(parameterCOD.AsObject());
            ICommunicationService tool = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
            if (tool != null)
            {
                tool.ReadParameter(ParameterATS48.COD, ref value);
                tool.Disconnect();
            }
            return value;
        }

        /// <summary>
        /// Writes the code (decimal text) to the COD register of the drive, offline to COD and KEY of its model;
        /// "0" removes the password.
        /// </summary>
        public bool WritePassword(string password)
        {
            bool result = false;
            if (!IsConnected())
                return parameterCOD.ChangeFrom(this, password) & parameterKEY.ChangeFrom(this, password);
            ICommunicationService tool = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
            if (tool != null)
            {
                result = tool.WriteParameter(ParameterATS48.COD, Convert.ToUInt16(password));
                tool.Disconnect();
            }
            return result;
        }

        /// <summary>Stops the system device's ParametersSynchro loop if it runs.</summary>
        public void SuspendParameterSynchro()
        {
            DeviceBrick system = (DeviceBrick)deviceBrick.ParentDevice;
            AsynchronousWork synchro = system.GetService<AsynchronousWork>(PARAMETERS_SYNCHRO);
            synchroSuspended = synchro != null && synchro.IsRunning;
            if (synchroSuspended)
                system.StopAsynchronousDeviceService(PARAMETERS_SYNCHRO);
        }

        /// <summary>Starts the loop again if SuspendParameterSynchro stopped it.</summary>
        public void RestoreParameterSynchro()
        {
            if (synchroSuspended)
                deviceBrick.ParentDevice.ExecuteAsynchronousDeviceService(PARAMETERS_SYNCHRO, null, new object[] { SystemDeviceBrick.ParametersSynchroWaitTime });
            synchroSuspended = false;
        }
    }
}
