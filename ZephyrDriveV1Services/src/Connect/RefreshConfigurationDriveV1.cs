/*
 * Uploads device parameter values over Modbus into the parameter model and reports progress on the
 * status bar in the root device's extra data. BeforeExecute sets the uploading label, builds the
 * exclusion list and caches the dLtA attribute. DoExecute reads two register blocks (the Family1
 * and Family2 groups) with ReadMultipleParameter and copies each value into a parameter's Value
 * attribute. EndExecute clears the label, resets the progress bar to 0 and disconnects the
 * communication service. A fixed set of parameter ids is skipped when dLtA equals 1.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ZephyrDriveV1Services.Common;
using ZephyrDriveV1Services.Properties;
using System.Linq;
using System.Collections;
using DD.ProtMgr.Architecture;
using CommunicationService;
using ServiceToolsFactory;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ZephyrDriveV1Services.Connect
{
    internal class RefreshConfigurationDriveV1 : SynchronousService
    {
        private const string SERVICE_ID = "RefreshConfigurationDevice";
        private const string ACTION_ID = "RefreshParams";

        private const string PROGRESSBARVALUE_PATH = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        private const string WARNINGLABEL_PATH = "MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text";
        private const string CURRENTOPERATION_LABEL = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        private const string PARAM_dLtA_VALUE = "MDL#DeviceParameters|CFG#Conf|PRM#dLtA|ATB#Value";
        private const string GROUP_PARAMETERS_SYNCHRO = "ModbusSL_ParametersSynchro";

        private Int16Attribute progressBarValueAttribute;
        private StringAttribute warningLabelAttribute;
        private StringAttribute currentOperationLabelAttribute;

        private IProtocolsManagerPort protocolsManager;
        private DeviceBrick currentDevice;
        private readonly IDeviceBrick deviceBrick;
        private List<ParamsAddresses> paramsGroups;
        private readonly IGroup currentGroup;
        private CommunicationService.ICommunicationService communicationService;
        private List<string> exclusionParamList;

        private readonly DeviceBrick rootDevice;
        private UInt32EnumAttribute attributeDLtA = null;

        private readonly IGroup groupFamily1;
        private readonly IGroup groupFamily2;

        public RefreshConfigurationDriveV1(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner;
            var models = deviceBrick.ParametersManager.GetModels();

            // Old implementation groups this way: ie for Family1, ModbusSL_ParametersSynchro contained all parameters of all reg groups (1 read of each group)
            // baseline variable used by rest of code: currentGroup
            // present implementation: different modbus reg groups are splitted in ModbusSL_ParametersSynchro_FamilyX group (X=1..8?)
            // added variables: groupFamily1, groupFamily2 (currently, only family 1 & 2 used)

            foreach (IModel model in models)
            {
                // All three groups are reassigned for each model, and the loop stops at the first
                // model that has the synchro group, so the family groups come from that same
                // model. If no model has it, currentGroup stays null and DoExecute returns false.
                currentGroup = model.GetGroup(GROUP_PARAMETERS_SYNCHRO);
                groupFamily1 = model.GetGroup("ModbusSL_ParametersSynchro_Family1");
                groupFamily2 = model.GetGroup("ModbusSL_ParametersSynchro_Family2");

                if (currentGroup != null)
                {
                    break;
                }
            }

            // The topmost parent holds the status bar attributes used for progress and labels.
            rootDevice = (DeviceBrick)GetRootDevice();
        }


        public override bool BeforeExecute()
        {
            return Initialize();
        }

        private bool Initialize()
        {

            // The casts assume the status bar attributes are Int16 and String attributes; any
            // other type throws InvalidCastException. Initialize always returns true, so execution
            // is never refused here.
            progressBarValueAttribute = (Int16Attribute)rootDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH);
            currentOperationLabelAttribute = (StringAttribute)rootDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);

            currentOperationLabelAttribute.ChangeFromString(this, Resources.UPLOADING_PARAMETERS);

            InitializeExclusionList();
            return true;
        }



        protected override object[] DoExecute(params object[] arguments)
        {
            object[] rst = new object[1];

            // Fetched once per instance and kept for later runs.
            if(communicationService == null)
            {
                GetCommunicationServiceInstance();
            }

            bool status = false;
            // Without a communication service or synchro group, status stays false and nothing is
            // read.
            if (communicationService != null && currentGroup != null)
            {
                status = true;
                communicationService.RecheckConnection();

                // first set of parameters

                IList<IParameter> listParams1 = groupFamily1.GetParameters();
                // The count of the whole synchro group is the 100% mark for the progress bar,
                // while the progress indices come from the two family lists.
                int totalParameters = currentGroup.GetParameters().Count;       // used for % done UI update

                if (listParams1.Count > 0)
                {
                    IParameter param = listParams1[0];
                    List<ushort> data = new List<ushort>();
                    // Reads the block that starts at the first Family1 parameter into data,
                    // passing 0x0055 as the third argument.
                    status = communicationService.ReadMultipleParameter(param, ref data, 0x0055);

                    if (!status)
                    {
                        // On a failed first read, the extra-data connection state is reset and
                        // both the protocol connection and the communication service are closed
                        // before false is returned.
                        rst[0] = false;
                        Disconnect();
                        communicationService.Disconnect();
                        return rst;
                    }

                    for (int i = 0; i < listParams1.Count; i++)
                    {
                        IParameter paramG1 = listParams1[i];
                        // Excluded ids are skipped only when dLtA equals 1. A skipped parameter
                        // also skips its progress update.
                        if (exclusionParamList.Contains(paramG1.Id) && IsConnectionTypeDLT())
                        {
                            continue;
                        }
                        ushort emptyVal = 0;

                        IAttribute attribute = paramG1.GetAttribute("Value");
                        IAttribute mbAddrAttribute = paramG1.GetAttribute("mbAddress");
                        int regAddress = 0;
                        // mbAddress text that is not a number leaves regAddress at 0.
                        int.TryParse(mbAddrAttribute.AsString(), out regAddress);
                        if (attribute != null && !Equals(attribute.AsString(), emptyVal))
                        {
                            // The register address is the index into the read block, e.g.
                            // mbAddress 3 takes data[3]. An address at or beyond data.Count throws
                            // ArgumentOutOfRangeException.
                            attribute.ChangeFrom(this, data[regAddress]);
                        }
                        NotifyProgress(totalParameters, i);
                    }
                }

                // second set of parameters: group of single params

                IList<IParameter> params2Param = groupFamily2.GetParameters();
                if (params2Param.Count > 0)
                {
                    IParameter param2 = params2Param[0];
                    List<ushort> data = new List<ushort>();
                    status = communicationService.ReadMultipleParameter(param2, ref data, 0x0022);
                    if (!status)
                    {
                        // A failed second read returns false at once; closing the communication
                        // service is left to EndExecute.
                        rst[0] = false;
                        return rst;
                    }

                    for (int i = 0; i < params2Param.Count; i++)
                    {
                        IAttribute mbAddrAttribute;
                        int regToRead = i;
                        int regWritten = 0x101;
                        IParameter paramG2 = params2Param[regToRead];
                        mbAddrAttribute = paramG2.GetAttribute("mbAddress");
                        int regAddress = 0;
                        int.TryParse(mbAddrAttribute.AsString(), out regAddress);
                        // tabOffset only filters: parameters with mbAddress below 0x101 get no
                        // value. Those that pass take the value at their list position i, not at
                        // tabOffset, so the block order must match the Family2 list order.
                        int tabOffset = regAddress - regWritten;

                        if (exclusionParamList.Contains(paramG2.Id) && IsConnectionTypeDLT())
                        {
                            continue;
                        }
                        ushort emptyVal = 0;
                        IAttribute attribute;
                        attribute = paramG2.GetAttribute("Value");
                        if (attribute != null && tabOffset >= 0)
                        {

                            if (!Equals(attribute.AsString(), emptyVal))
                            {
                                attribute.ChangeFrom(this, data[regToRead]);
                            }
                        }
                        // Offsetting by the Family1 count continues the bar after the first block.
                        // For example, with 40 Family1 parameters the third Family2 one reports
                        // index 42.
                        NotifyProgress(totalParameters, regToRead + listParams1.Count);
                    }
                }

                // done

            }

            // False when there was no communication service or synchro group to upload with.
            rst[0] = status;
            return rst;
        }

        private void Disconnect()
        {
            // named values
            const int TIMEOUT = 30 * 1000; //30 sec
            // Resolves the system device's extra-data parameter model by its element id through
            // the kernel.
            var extraDataBrick = (ParametersManagerBrick)Kernel.ElementsProvider.GetElement("ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");

            var connectionAttr = extraDataBrick.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#DeviceConnexionId|PRM#connexionId|ATB#value");
            var commStatus = extraDataBrick.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationStatus|PRM#CommunicationLost|ATB#value");

            // Communication OK = CommunicationLost==false
            commStatus.ChangeFrom(this, false);     

            // The id is read before the attribute is cleared, so the matching protocol connection
            // can still be closed. An empty id means there is nothing to close.
            string connectId = connectionAttr.AsString();
            connectionAttr.ChangeFrom(this, string.Empty);

            // disconnect : guard clause
            if(!string.IsNullOrEmpty(connectId))
            {
                deviceBrick.ProtocolsManager.Disconnect(connectId, TIMEOUT);                
            }

        }


        private IDeviceBrick GetRootDevice()
        {
            var device = deviceBrick;
            while (device.ParentDevice != null && device.ParentDevice != device)
            {
                device = device.ParentDevice;
            }
            return device;
        }


        private void GetCommunicationServiceInstance()
        {
            communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
        }

        private void NotifyProgress(int total, int current)
        {
            ushort value = 0;

            // At or past the total the bar shows 100, which also covers a total of 0 without
            // dividing. Otherwise it is an integer percent, e.g. 50 of 200 gives 25.
            if (current >= total)
            {
                value = 100;
            }
            else
            {
                value = (ushort)(current * 100 / total);
            }
            progressBarValueAttribute.ChangeFromString(this, value.ToString());
        }

        public override void EndExecute()
        {
            currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
            progressBarValueAttribute.ChangeFromString(this, "0");
            if (communicationService != null)
            {
                communicationService.Disconnect();
            }
            base.EndExecute();
        }

        private void InitializeExclusionList()
        {
            // The five ids are added only on the first call. Later calls keep the list and only
            // retry the dLtA lookup while it is still missing.
            if (exclusionParamList == null)
            {

                exclusionParamList = new List<string>();
                if (!exclusionParamList.Contains("bSt"))
                {
                    exclusionParamList.Add("bSt");
                }
                if (!exclusionParamList.Contains("SSC"))
                {
                    exclusionParamList.Add("SSC");
                }
                if (!exclusionParamList.Contains("SPCU"))
                {
                    exclusionParamList.Add("SPCU");
                }
                if (!exclusionParamList.Contains("PHr"))
                {
                    exclusionParamList.Add("PHr");
                }

                if (!exclusionParamList.Contains("EdC"))
                {
                    exclusionParamList.Add("EdC");
                }

            }
            if (deviceBrick != null && attributeDLtA == null)
            {
                // The cast requires the dLtA Value attribute to be a UInt32EnumAttribute.
                attributeDLtA = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(PARAM_dLtA_VALUE);
            }
        }

        private bool IsConnectionTypeDLT()
        {
            if (attributeDLtA == null)
            {
                attributeDLtA = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(PARAM_dLtA_VALUE);
            }
            // The boxed value is unboxed as UInt32, so any other boxed type throws
            // InvalidCastException. Only the value 1 turns on the exclusion of the listed ids.
            if (attributeDLtA != null && (UInt32)attributeDLtA.AsObject() == 1)
            {
                return true;
            }
            return false;
        }
    }
}
