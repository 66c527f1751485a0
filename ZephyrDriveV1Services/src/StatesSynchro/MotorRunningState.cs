/*
 * On each run the service looks up the MotorRunning_State group, then reads the connection status
 * and the MotorRunning flag from the root device's extra-data parameters. It passes their combined
 * result to UpdateReadWriteState, which sets the ReadOnly property of every parameter in the group
 * except the skipped ones. Which parameters are skipped depends on the dLtA and SSC values in the
 * owner's own parameters. The group, the root device and the dLtA attribute are kept once they are
 * found, so later runs skip those lookups.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ZephyrDriveV1Services.StatesSynchro
{
    /// <summary>
    /// Sets the ReadOnly property of the MotorRunning_State parameters. They are read-only only
    /// while the drive is online and the motor runs.
    /// </summary>
    public class MotorRunningState : SynchronousService
    {
        /// <summary>
        /// StatesSynchroDrivev1 looks for this id with SynchronousServiceExists and runs the
        /// service after each control-command update, so both places must use the same text.
        /// </summary>
        private const string SERVICE_ID = "MotorRunningService";

        private const string GROUP_MOTORRUNNING_SETTINGS = "MotorRunning_State";
        private const string MODEL_DEVICE_PARAMETERS = "DeviceParameters";
        private readonly DeviceBrick deviceBrick;

        private IParametersManagerPort devicePm;
        private DeviceBrick systemBrick;

        private IGroup motorRunningGroup;
        private UInt32EnumAttribute attributeDLtA = null;
        private UInt32EnumAttribute attributeSSC = null;

        private const string PARAM_CONNECTION_STATUS = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string PARAM_MOTOR_RUNNING_STATUS = "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";
        private const string PARAM_dLtA_VALUE = "MDL#DeviceParameters|CFG#Conf|PRM#dLtA|ATB#Value";
        private const string PARAM_SSC_VALUE = "MDL#DeviceParameters|CFG#Adj|PRM#SSC|ATB#Value";

        private List<string> exclusionParamList;


        public MotorRunningState(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // The owner must be a DeviceBrick, because this cast throws InvalidCastException for
            // any other IDeviceBrick.
            deviceBrick = (DeviceBrick)serviceOwner;
            devicePm = deviceBrick.ParametersManager;

            // The dLtA and SSC attributes are read here once. Later, only dLtA is looked up again
            // while it is null.
            InitializeExclusionList();
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The single returned value is false on every path, including a run that updates
            // parameters.
            var rst = new object[1];
            rst[0] = false;
            // The group lookup is retried on each run until it is found.
            if (motorRunningGroup == null)
            {
                motorRunningGroup = GetMotorRunningGroup();
            }
            if (motorRunningGroup == null)
            {
                // Without the group, no parameter is changed.
                return rst;
            }

            bool motorRunningState = false;

            if (GetConnectionStatus() && GetMotorRunningState())
            {
                motorRunningState = true;
            }
            // This call also runs with false, so going offline or stopping the motor makes the
            // group's parameters writable again.
            UpdateReadWriteState(motorRunningState);

            return rst;
        }


        private IGroup GetMotorRunningGroup()
        {
            IModel model = deviceBrick.parametersManager.GetModel(MODEL_DEVICE_PARAMETERS);
            return model.GetGroup(GROUP_MOTORRUNNING_SETTINGS);
        }


        private bool GetConnectionStatus()
        {
            bool result = false;
            if (systemBrick == null)
            {
                // The root device is cached after the first lookup.
                systemBrick = (DeviceBrick)GetRootDevice();
            }
            if (systemBrick != null)
            {
                var connectionStatus = systemBrick.ExtraDataParametersManager.GetAttribute(PARAM_CONNECTION_STATUS);
                if (connectionStatus != null)
                {
                    var status = connectionStatus.AsString();
                    // A missing attribute or empty text counts as offline.
                    if (!string.IsNullOrEmpty(status))
                    {
                        // The comparison is case-sensitive, so "online" counts as offline.
                        result = status.Equals("ONLINE");
                    }
                }
            }
            return result;
        }

        private bool GetMotorRunningState()
        {
            bool result = false;
            if (systemBrick == null)
            {
                // This method shares the cached root device with GetConnectionStatus, and
                // whichever runs first fills it.
                systemBrick = (DeviceBrick)GetRootDevice();
            }
            if (systemBrick != null)
            {
                var motorRunning = systemBrick.ExtraDataParametersManager.GetAttribute(PARAM_MOTOR_RUNNING_STATUS);
                if (motorRunning != null)
                {
                    result = motorRunning.AsBoolean();
                }
            }
            return result;
         }
       
        private IDeviceBrick GetRootDevice()
        {
            var device = deviceBrick;
            // The walk stops at a device whose parent is null or is the device itself, so a
            // self-parented device counts as the root.
            while (device.ParentDevice != null && device.ParentDevice != device)
            {
                device = device.ParentDevice;
            }
            return device;
        }

        private void InitializeExclusionList()
        {
            // Narrower than the upload exclusion list: bSt and EdC are not skipped here.
            exclusionParamList = new List<string> { "SSC", "SPCU", "PHr" };
            if (deviceBrick != null)
            {
                // A non-null attribute of another type makes this cast throw. A null result leaves
                // the field null.
                attributeDLtA = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(PARAM_dLtA_VALUE);
                attributeSSC = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(PARAM_SSC_VALUE);
            }
        }

        private void UpdateReadWriteState(bool IsReadOnly)
        {
            var paramList = motorRunningGroup.GetParameters();
            bool IsDLT = IsConnectionTypeDLT();

            foreach (IParameter param in paramList)
            {
                // When dLtA is 1, these parameters are left with their current ReadOnly value.
                if (IsDLT && exclusionParamList.Contains(param.Id))
                {
                    continue;
                }

                var attrRo = param.GetAttribute("Value").GetProperty("ReadOnly");

                // Exception SPCU:
                //  if SSC=0 then SPCU  read only
                //  if SSC=1 then allow SPCU modif
                if (param.Id == "SPCU" && attributeSSC != null && (UInt32)attributeSSC.AsObject() == 1)
                {
                    continue;
                }


                // Written only when the text differs. bool.ToString gives "True" or "False", and
                // the comparison is case-sensitive.
                if (attrRo != null && !attrRo.AsString().Equals(IsReadOnly.ToString()))
                {
                    // The value is written as text, "True" or "False", through ChangeFromString.
                    attrRo.ChangeFromString(this, IsReadOnly.ToString());
                }
            }

        }

        private bool IsConnectionTypeDLT()
        {
            if (attributeDLtA == null)
            {
                // A dLtA attribute missing at construction is looked up again here on each call
                // until it is found.
                attributeDLtA = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(PARAM_dLtA_VALUE);
            }
            // Only the value 1 counts as the DLT connection type.
            if (attributeDLtA != null && (UInt32)attributeDLtA.AsObject() == 1)
            {
                return true;
            }
            return false;
        }
    }
}
