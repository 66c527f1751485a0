/*
 * Reads a group of device parameters through a communication service and stores values that
 * changed, spreading the group over three calls. The constructor finds the first model holding the
 * ModbusSL_ParametersSynchro group, the root device's suspendDuringFCS parameter and the exclusion
 * list. DoExecute reports false unless the group, that parameter and a communication service all
 * exist. Each call reads the next third of the group, skipping excluded ids when dLtA is 1.
 * EndExecute disconnects and restarts the rotation at the first third.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Parameters;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Tools.Xml;
using System.Windows.Forms;
using ArchitectureLayer;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Imaging;
using ParametersManager.Valorizations;
using CommunicationService;
using ServiceToolsFactory;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Items.Enums;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ZephyrDriveV1Services.ParametersSynchro
{
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]

    public class ParametersSynchroDrivev1 : SynchronousService
    {
        const string SERVICE_ID = "ParametersSynchro";

        const string GROUP_PARAMETERS_SYNCHRO = "ModbusSL_ParametersSynchro";
        const string PARAM_dLtA_VALUE = "MDL#DeviceParameters|CFG#Conf|PRM#dLtA|ATB#Value";

        private readonly IDeviceBrick deviceBrick;
        private readonly DeviceBrick rootDevice;

        private ICommunicationService communicationService;

        private IAttribute suspendDuringFCS;
        private readonly IGroup currentGroup;
        private readonly IParameter suspendDuringFCSParam;
        private List<string> exclusionParamList;

        /// <summary>
        /// Rotation state. It starts at Set1 as the enum default and moves one step per DoExecute,
        /// cycling Set1, Set2, Set3.
        /// </summary>
        private SynchroSet synchroSets;
        private UInt32EnumAttribute attributeDLtA;

        // Defines which set of parameters is currently requested.
        private enum SynchroSet
        {
            Set1,
            Set2,
            Set3
        }

        public ParametersSynchroDrivev1(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner;

            IList<IModel> parameterModels = deviceBrick.ParametersManager.GetModels();

            // The loop stops at the first model that has the group. If no model has it,
            // currentGroup stays null and DoExecute never synchronises.
            foreach (IModel parameterModel in parameterModels)
            {
                this.currentGroup = parameterModel.GetGroup(GROUP_PARAMETERS_SYNCHRO);

                if (currentGroup != null)
                {
                    break;
                }
            }

            rootDevice = (DeviceBrick)GetRootDevice();
            suspendDuringFCSParam = (IParameter)rootDevice.ExtraDataParametersManager.GetElement("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS");
            InitializeExclusionList();
        }

        #region Private

        // Determines root device.
        private IDeviceBrick GetRootDevice()
        {
            IDeviceBrick device = this.deviceBrick;
            // The self-parent check ends the walk at a device that is its own parent; without it,
            // such a device would make the loop run forever.
            while (device.ParentDevice != null && device.ParentDevice != device)
            {
                device = device.ParentDevice;
            }
            return device;
        }

        // Sets IServiceTools basing on device type.
        private void GetCommunicationServiceInstance()
        {
            communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
        }

        // Parameter synchronisation.
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] functionResult = new object[1];
            bool result = false;

            // The service is created lazily and kept across calls, including after EndExecute has
            // disconnected it.
            if (communicationService == null)
            {
                GetCommunicationServiceInstance();
            }

            if ((communicationService != null) && (currentGroup != null) && (suspendDuringFCSParam != null))
            {
                suspendDuringFCS = suspendDuringFCSParam.GetAttribute("value");
                result = true;

                // While suspendDuringFCS is true, nothing is read but the result stays true. The
                // cast requires the attribute to hold a boxed bool.
                if (!(bool)suspendDuringFCS.AsObject())
                {
                    communicationService.RecheckConnection();
                    IList<IParameter> parameterList = GetParametersByPartition(currentGroup.GetParameters());

                    foreach (IParameter parameterElem in parameterList)
                    {
                        // A parameter is skipped only when its id is in exclusionParamList and the
                        // connection is DLT; otherwise it is read.
                        if (!(exclusionParamList.Contains(parameterElem.Id) && IsConnectionTypeDLT()))
                        {
                            ushort value = 0;

                            // One failed read makes the whole batch report failure.
                            bool read = communicationService.ReadParameter(parameterElem, ref value);
                            result &= read;

                            if (read)
                            {
                                IAttribute attribute = parameterElem.GetAttribute("Value");

                                // The string forms are compared, so ChangeFrom runs only when the
                                // read value differs from the stored one.
                                if ((attribute != null) && !Object.Equals(attribute.AsString(), value.ToString()))
                                {
                                    // The ushort read from the device is passed as the new value,
                                    // not its string form.
                                    attribute.ChangeFrom(this, value);
                                }

                            }
                        }
                    }
                }
            }
            functionResult[0] = result;
            return functionResult;
        }

        // Disconnects from device.
        public override void EndExecute()
        {
            synchroSets = SynchroSet.Set1;

            if (communicationService != null)
            {
                communicationService.Disconnect();
            }

            base.EndExecute();
        }

        // Get parameters by partition.
        private IList<IParameter> GetParametersByPartition(ICollection<IParameter> parameterList)
        {
            int remainderParam;
            // Example: 10 parameters give quotient 3 and remainder 1. Set1 takes indexes 0-2, Set2
            // takes 3-5, and Set3 takes 6-9. With fewer than 3 parameters, Set1 and Set2 are empty
            // and Set3 holds them all.
            int quotientParam = Math.DivRem(parameterList.Count, 3, out remainderParam);
            List<IParameter> parameterSplitList = new List<IParameter>(parameterList);
            IParameter[] resultArray = null;

            switch (synchroSets)
            {
                case SynchroSet.Set1:
                    resultArray = new IParameter[quotientParam];
                    parameterSplitList.CopyTo(0, resultArray, 0, quotientParam);
                    synchroSets = SynchroSet.Set2;
                    break;

                case SynchroSet.Set2:
                    resultArray = new IParameter[quotientParam];
                    parameterSplitList.CopyTo(quotientParam, resultArray, 0, quotientParam);
                    synchroSets = SynchroSet.Set3;
                    break;

                case SynchroSet.Set3:
                    // The last third also takes the remainder, so every parameter is read once per
                    // full cycle of three calls.
                    resultArray = new IParameter[quotientParam + remainderParam];
                    parameterSplitList.CopyTo(quotientParam * 2, resultArray, 0, quotientParam + remainderParam);
                    synchroSets = SynchroSet.Set1;
                    break;

                default:
                    break;
            }

            IList<IParameter> parameterResult = null;
            if (resultArray != null)
            {
                parameterResult = new List<IParameter>(resultArray);
            }

            return parameterResult;
        }

        // To initialize exclusion parameter list.
        private void InitializeExclusionList()
        {
            if (exclusionParamList == null)
            {
                exclusionParamList = new List<string>();
            }

            // These ids are skipped only on DLT connections; see IsConnectionTypeDLT.
            exclusionParamList.Add("bSt");
            exclusionParamList.Add("SSC");
            exclusionParamList.Add("SPCU");
            exclusionParamList.Add("PHr");
            exclusionParamList.Add("EdC");

            if (deviceBrick != null)
            {
                // The attribute is cached here, and IsConnectionTypeDLT retries the lookup while
                // it is still null.
                attributeDLtA = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(PARAM_dLtA_VALUE);
            }
        }

        // Check if connection type is DLT or COM.
        private bool IsConnectionTypeDLT()
        {
            if (attributeDLtA == null)
            {
                attributeDLtA = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(PARAM_dLtA_VALUE);
            }
            // Only the value 1 counts as DLT. The cast requires the attribute to hold a boxed
            // UInt32.
            if ((attributeDLtA != null) && ((UInt32)attributeDLtA.AsObject() == 1))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
