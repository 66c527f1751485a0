using System;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using ATS48DriveV1Services.Common;
using RENLAVO.SysDev;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace ATS48DriveV1Services.StatesSynchro
{
    /// <summary>
    /// Service that sets the parameters of the motor running group read-only while the motor is running.
    /// </summary>
    public class MotorRunningState : TransfertService
    {
        /// <summary>
        /// Name of the model that holds the motor running group.
        /// </summary>
        private const string MODEL_DEVICE_PARAMETERS = "DeviceParameters";

        // @Mantis 19252
        private IGroup motorRunningGroup;
        /// <summary>
        /// Parameter Ids whose ReadOnly flag is never touched by this service; "Add" is the only
        /// entry.
        /// </summary>
        private List<string> exclusionParamList;

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorRunningState"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public MotorRunningState(IDeviceBrick serviceOwner)
            : base("MotorRunningService", serviceOwner)
        {
            InitializeExclusionList();
        }
        /// <summary>
        /// Executes device service operation.
        /// </summary>
        /// <param name="arguments">Optional arguments for service execution.</param>
        /// <returns>
        /// Operation return value.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Always returns false, whatever the motor state or outcome.
            object[] result = new object[1];
            result[0] = false;
            bool isMotorRunning = false;

            // When the connection check fails, the read-only state of the group stays as it was.
            if (CheckConStatus())
            {
                 IAttribute connexionStatus = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");

                    if (connexionStatus != null)
                    {  
                        // Disturbed or offline communication unlocks editing through this handler,
                        // independently of the periodic run; subscribed once.
                        connexionStatus.ValueChanged -= new IAttributeValueChangedHandler(connexionStatus_ValueChanged);
                        connexionStatus.ValueChanged += new IAttributeValueChangedHandler(connexionStatus_ValueChanged);
                    }

                    // @Mantis 19252
                    if (motorRunningGroup == null)
                    {
                        motorRunningGroup = GetMotorRunningGroup();
                    }

                    // Without the group there is nothing to lock.
                    if (motorRunningGroup == null)
                    {
                        return result;
                    }

                    // Check the new state 
                    if (GetMotorRunningState())
                    { 
                        isMotorRunning = true;
                    }

                    // A running motor makes the group read-only; a stopped motor or a missing
                    // state attribute makes it editable again.
                    UpdateReadWriteState(isMotorRunning);
            }

            return result;
        }


        /// <summary>
        /// To disable the parameters edition the moment the drive is set in adjustement mode (motor state is running)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        void connexionStatus_ValueChanged(object sender, IAttribute attribute)
        {
            // && binds tighter than ||, so each side checks null on its own. Any other status,
            // such as ONLINE, leaves the lock unchanged, as does a model without the group.
            if (motorRunningGroup != null && (attribute != null && attribute.AsString().Equals("DISTURBED") ||
                attribute != null && attribute.AsString().Equals("OFFLINE")))
            {
                // Motor state change to false. Because communication status become DESTURBED !
                UpdateReadWriteState(false);
            }
        }

        /// <summary>
        /// Get the motor running group
        /// </summary>
        /// <returns></returns>
        private IGroup GetMotorRunningGroup()
        {
            IModel model = device.ParametersManager.GetModel(MODEL_DEVICE_PARAMETERS);
            return model.GetGroup("MotorRunning_State");
        }
        /// <summary>
        /// Read the new state channel value 
        /// </summary>
        /// <returns></returns>
        private bool GetMotorRunningState()
        {
            bool result = false;
            IAttribute stateAttribute = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#DeviceStates|PRM#MotorRunning|ATB#value");
            if (stateAttribute != null)
            {
                // A missing state attribute counts as motor not running.
                result = stateAttribute.AsBoolean();
            }
            return result;
        }
        /// <summary>
        /// Create Exclusion list
        /// </summary>
        private void InitializeExclusionList()
        {
            exclusionParamList = new List<string> {"Add"};
        }
        /// <summary>
        /// Update acces state parameters
        /// </summary>
        /// <param name="IsReadOnly"></param>
        private void UpdateReadWriteState(bool IsReadOnly)
        {
            IList<IParameter> paramList = motorRunningGroup.GetParameters();

            foreach (IParameter param in paramList)
            {
                // Ids are matched by exact, case-sensitive comparison.
                if (!exclusionParamList.Contains(param.Id))
                {
                    IAttribute readWrite = param.GetAttribute("Value").GetProperty("ReadOnly");

                    // bool.ToString() gives "True" or "False". The flag is written only when its
                    // text differs, so repeated runs in the same state change nothing.
                    if (readWrite != null && !readWrite.AsString().Equals(IsReadOnly.ToString()))
                    {
                        readWrite.ChangeFromString(this, IsReadOnly.ToString());
                    }
                }
            }
        }
    }
}
