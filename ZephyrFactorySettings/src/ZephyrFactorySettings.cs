/*
 * Runs a factory-settings reset as a function service, after the user confirms it in a safety
 * dialog. It sets the suspendDuringFCS flag first. When the root device's connection status is
 * ONLINE, it writes the factory-settings command to the device's FCS parameter through ServiceTool
 * and then copies each FactoryValue into Value. When the status is neither ONLINE nor DISTURBED,
 * it does only the copy. A wait dialog covers the work and a result dialog reports it, then the
 * status bar labels and the flag are reset. Constants holds the ids, paths and values these steps
 * use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ATS48FactorySettings;
using ArchitectureLayer.Services;
using CommunicationService;
using DD.FM.Architecture;
using DD.ProtMgr.Architecture;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ZephyrFunctionTools;

namespace ZephyrFactorySettings
{
    public class ZephyrFactorySettings :
        RENLAVO.SysDev.Device.FunctionService
    {
        #region Members

        ///////////////////////////////////////////////////////////////
        // Atrribute and Parameter Items from device
        private ParametersManager.Valorizations.Parameters.IParameter iParameterFCS;
        /// <summary>
        /// Owning device, cast from serviceOwner. Its ParametersManager holds the FCS parameter and
        /// the factory-settings group.
        /// </summary>
        private readonly IDeviceBrick deviceBrick;
        /// <summary>
        /// Topmost device found by GetRootDevice at construction. Status bar, state and command
        /// attributes are read from its ExtraDataParametersManager.
        /// </summary>
        private readonly DeviceBrick rootDevice;
        private ICommunicationService communicationService;
        private bool isDeviceReady;
        private IAttribute connexionAttribute;
        private UInt32EnumAttribute attributeFCS;
        private BooleanAttribute parameterStopAttribute;
        private BooleanAttribute parameterFCSDone;
        private IParametersManagerPort devicePm;
        private readonly FunctionsManagerBrick functionManager;
        private StringAttribute warningLabelAttribute;
        private StringAttribute currentOperationLabelAttribute;
        private Int16Attribute progressBarValueAttribute;
        private IAttribute editmode;
        /// <summary>
        /// Path of the flag set true by BeforeFactorySettings and false by AfterFactorySettings.
        /// </summary>
        private string FCSState = @"MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value";
        /// <summary>
        /// Path of the flag ExecuteFunction sets true when the command-connected state is true.
        /// Nothing in this class sets it back.
        /// </summary>
        private string FCSDone = @"MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#FCSInProgress|ATB#value";
        private const string WARNINGLABEL_PATH = @"MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text";
        private const string CURRENTOPERATION_LABEL = @"MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        private const string PROGRESSBARVALUE_PATH = @"MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        private const string EDITMODE_PATH = @"MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode";
        private const string PARAM_dLtA_VALUE = @"MDL#DeviceParameters|CFG#Conf|PRM#dLtA|ATB#Value"; 
        // Pane Command disactive
        private ServiceTool serviceTool;
        private IAttribute commandDeactive;
        private IAttribute isCommandActive;
        private const string COMMAND_PANELDEACTIVE = @"MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state";
        private const string COMMAND_ISCONNECTED = @"MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
        #endregion

        #region Initialization

        /// <summary>
        /// Casts serviceOwner to IDeviceBrick, which throws InvalidCastException for an owner of
        /// another type. The attribute casts also throw when an attribute exists with another type.
        /// A null lookup result is stored as null.
        /// </summary>
        public ZephyrFactorySettings(IArchitectureElement serviceOwner)
            : base(
                Constants._FunctionModelId,
                Constants._ServiceId,
                serviceOwner)
        {
            deviceBrick = (IDeviceBrick) serviceOwner;
            rootDevice = (DeviceBrick)GetRootDevice();
            serviceTool = new ServiceTool(deviceBrick);
            functionManager = deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(Constants._FunctionManagerBrickPath);
            devicePm = deviceBrick.ParametersManager;
            
            commandDeactive = rootDevice.ExtraDataParametersManager.GetAttribute(COMMAND_PANELDEACTIVE);
            isCommandActive = rootDevice.ExtraDataParametersManager.GetAttribute(COMMAND_ISCONNECTED);
            
            progressBarValueAttribute = (Int16Attribute)rootDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH);
            parameterStopAttribute = (BooleanAttribute)rootDevice.ExtraDataParametersManager.GetAttribute(FCSState);
            parameterFCSDone = (BooleanAttribute)rootDevice.ExtraDataParametersManager.GetAttribute(FCSDone);
        }

        #endregion

        #region FunctionService implementation

        /// <summary>
        /// Returns true only when the user confirmed and the reset succeeded. The status bar labels
        /// set here are emptied again in SetMessage. The work runs only when the dialog returns an
        /// array whose first item reads "1". Otherwise the method returns false without touching
        /// the device or the flags.
        /// </summary>
        protected override bool ExecuteFunction()
        {
            bool done = false;
            new DeferredCloseDialogBox.ModalParam(Properties.Resources.MESSAGE_WARNING_TEXT);

            currentOperationLabelAttribute = (StringAttribute)rootDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);
            warningLabelAttribute = (StringAttribute)rootDevice.ExtraDataParametersManager.GetAttribute(WARNINGLABEL_PATH);
            currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.FacotrySettingOp);
            warningLabelAttribute.ChangeFromString(this, Properties.Resources.FCSWarning);
            editmode = rootDevice.ExtraDataParametersManager.GetAttribute(EDITMODE_PATH);

            object[] res = functionManager.DisplayComplexDialogBoxNoBorder("SafetyScreenId");

            // If the user has confirmed continuing factory setting.
            if (res != null && res[0].ToString() == "1")
            {
                // The done flag is raised only when the command-connected state reads true.
                if (isCommandActive.AsBoolean())
                    parameterFCSDone.ChangeFrom(this, true);

                PleaseDialogBoxManager dialog = new PleaseDialogBoxManager((DeviceBrick)deviceBrick);
                dialog.LaunchWaitDialogBox();

                // Order matters: the suspend flag is set, the reset runs, the wait dialog closes,
                // the result is shown, and only then is the flag cleared by AfterFactorySettings.
                BeforeFactorySettings();

                done = ExecuteFactorySettings();

                dialog.CloseWaitDialogBox();

                SetMessage(done);

                AfterFactorySettings();
            }

            return done;
        }

        /// <summary>
        /// Chooses the path from the connection status text. "ONLINE" runs the device write, then
        /// the local copy only if the write succeeded, because &amp;&amp; short-circuits.
        /// "DISTURBED" does nothing and returns false. Any other status runs only the local copy.
        /// </summary>
        private bool ExecuteFactorySettings()
        {
            bool done = false;
            // These refresh attributeFCS and iParameterFCS before every run, so
            // OnlineFactorySettings uses the current FCS parameter.
            InitializeStates();
            GetFcsParameters();
            if (GetConnectionStatus())
            {
                done = OnlineFactorySettings();
                done = done && OfflineFactorySettings();
            }
            else if (!GetConnectionLostStatus())
            {
                done = OfflineFactorySettings();
            }
            return done;
        }

        /// <summary>
        /// Shows ZephyrFactorySettingPanel modally with two items, the danger message and the given
        /// param.
        /// </summary>
        private void ShowFactorySettingsPanel(object param)
        {
            var modalParam =
                new object[]
                {
                    Properties.Resources.MESSAGE_DANGER,
                    param
                };
            ZephyrFactorySettingPanel.ShowModal(kernel, modalParam);
        }

        /// <summary>
        /// Copies FactoryValue into Value for every parameter of the factory-settings group whose
        /// values differ as strings. The result is false when a change is refused or the group is
        /// missing; values that already match count as restored.
        /// </summary>
        private bool OfflineFactorySettings()
        {

            var done = false;
            // Write factory settings
            var group = GetFactorySettingsGroup();
            if (group != null)
            {
                done = true;
                var parameters = group.GetParameters();
                foreach (var parameter in parameters)
                {
                    var currentValue = parameter.GetAttribute(Constants.ATTRIB_VALUE);
                    var factoryValue = parameter.GetAttribute(Constants.ATTRIB_FACTORYVALUE);
                    // Values are compared as text, so 5 and "5" match. A parameter without a Value
                    // attribute is skipped. Any parameter that has Value must also have
                    // FactoryValue, or AsString is called on null.
                    if (currentValue != null && !currentValue.AsString().Equals(factoryValue.AsString()))
                    {
                        // &= keeps the loop going after a refused change. Every differing
                        // parameter is still tried, and one refusal makes the result false.
                        done &= currentValue.ChangeFrom(this, factoryValue.AsObject());
                    }
                }
            }
            return done;
        }
        /// <summary>
        /// Sends FACTORY_SETTINGS_ACTIVE (1) as a one-item list to the FCS parameter's address.
        /// Returns false when the FCS parameter was not found or the write failed.
        /// </summary>
        private bool OnlineFactorySettings()
        {
            bool done = false;
            if (iParameterFCS != null)
            {
                // Write factory settings
                IList<UInt16> settings = new List<UInt16>() { Constants.FACTORY_SETTINGS_ACTIVE };
                done = serviceTool.WriteMultipleParameters(iParameterFCS, settings);
            }
            return done;
        }
        /// <summary>
        /// Compares the status text with "ONLINE", case-sensitive. It also stores the attribute in
        /// connexionAttribute.
        /// </summary>
        private bool GetConnectionStatus()
        {
            var device = (DeviceBrick)GetRootDevice();
            connexionAttribute = device.ExtraDataParametersManager.GetAttribute(Constants.PARAM_CONNECTION_STATUS);
            string connectionStatus = connexionAttribute.AsString();
            return connectionStatus.Equals("ONLINE");
        }

        /// <summary>
        /// Same lookup as GetConnectionStatus, but compared with "DISTURBED".
        /// </summary>
        private bool GetConnectionLostStatus()
        {
            var device = (DeviceBrick)GetRootDevice();
            connexionAttribute = device.ExtraDataParametersManager.GetAttribute(Constants.PARAM_CONNECTION_STATUS);
            string connectionStatus = connexionAttribute.AsString();
            return connectionStatus.Equals("DISTURBED");
        }

        /// <summary>
        /// Walks up ParentDevice until it is null or points back to the same device. For device A
        /// under B under C, the result is C; a device that is its own parent returns itself.
        /// </summary>
        private IDeviceBrick GetRootDevice()
        {
            var rootDevice = deviceBrick;
            while (rootDevice.ParentDevice != null && rootDevice.ParentDevice != rootDevice)
            {
                rootDevice = rootDevice.ParentDevice;
            }
            return rootDevice;
        }
        /// <summary>
        /// Fetches the flag again instead of reusing the constructor's copy, and skips the change
        /// when the attribute is missing.
        /// </summary>
        private void BeforeFactorySettings ()
        {
            parameterStopAttribute = (BooleanAttribute)rootDevice.extraDataParametersManager.GetAttribute(FCSState);
            if (parameterStopAttribute != null)
            {
                parameterStopAttribute.ChangeFrom(this, true);
            }
        }
        private void AfterFactorySettings()
        {
            parameterStopAttribute = (BooleanAttribute)rootDevice.extraDataParametersManager.GetAttribute(FCSState);
            if (parameterStopAttribute != null)
            {
                parameterStopAttribute.ChangeFrom(this, false);
            }
        }

        /// <summary>
        /// True when the owner's working physical protocol equals Constants.MODBUS_ID.
        /// </summary>
        private bool IsOnlineMode()
        {
            var protocol = deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol();
            return protocol == Constants.MODBUS_ID;
        }
        private void GetCommunicationServiceInstance()
        {
            communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(deviceBrick);
        }
        /// <summary>
        /// The cast throws when the FCS Value attribute is not a UInt32EnumAttribute.
        /// </summary>
        private void InitializeStates()
        {            
            attributeFCS = (UInt32EnumAttribute)deviceBrick.ParametersManager.GetAttribute(Constants.PARAM_FCS_VALUE);

            isDeviceReady = true;
        }

        /// <summary>
        /// 'as' yields null when the element is not an IParameter, and OnlineFactorySettings then
        /// returns false.
        /// </summary>
        private void GetFcsParameters()
        {
            iParameterFCS = deviceBrick.ParametersManager.GetElement(Constants.PARAM_FCS_Path) as IParameter;
        }

        /// <summary>
        /// Returns the group named ModbusSL_FactorySettings from the first model, in GetModels
        /// order, that has one. Returns null when none does.
        /// </summary>
        private IGroup GetFactorySettingsGroup()
        {

            IList<IModel> models = deviceBrick.ParametersManager.GetModels();
            IGroup group = null;
            foreach (IModel model in models)
            {
                group = model.GetGroup(Constants.GROUP_FACTORY_SETTINGS);
                if (group != null)
                    break;
            }
            return group;
        }

        #endregion

        #region private Methods
        
        /// <summary>
        /// Picks the success or failure text and icon and shows them in the result dialog. It then
        /// empties the current-operation and warning labels. It relies on ExecuteFunction having
        /// fetched those label attributes first.
        /// </summary>
        private void SetMessage(bool success)
        {
            string message;
            Image messageImage;
            if (success)
            {
                message = Properties.Resources.MESSAGE_SUCCESSFUL;
                messageImage = Properties.Resources.info;
            }
            else
            {
                message = Properties.Resources.MESSAGE_UNSUCCESSFUL;
                messageImage = Properties.Resources.Warning;
            }

            var modalParam =
                new object[]
                    {
                        message,
                        messageImage
                    };
            ZephyrFactorySettingsResult.ShowModal(kernel, modalParam);
            currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
            warningLabelAttribute.ChangeFromString(this, string.Empty);
        }

        /// <summary>
        /// Reads 0x55 (85) registers from the address of the group's first parameter, then 0x21
        /// (33) from the address of parameters[49]. It needs at least 50 parameters, or that index
        /// throws. Either failed read returns false. For the first 49 parameters, the value index
        /// is the parameter's mbAddress parsed as int, or 0 if it does not parse. So mbAddress 3
        /// writes values[3].
        /// </summary>
        private bool ReadParametersFromDevice()
        {
            bool success = false;
            IGroup uploadDeviceGroup = (IGroup)devicePm.GetElement("MDL#DeviceParameters|GRP#ModbusSL_UploadDevice");
            IList<IParameter> parameters = uploadDeviceGroup.GetParameters();
            if (parameters == null || parameters.Count < 1)
            {
                return false;
            }
            int length = parameters.Count;
            List<UInt16> values = new List<UInt16>();
            List<UInt16> Tab3_P257_times_and_thresholds = new List<UInt16>();
            IParameter parameter = parameters[0];
            success = this.serviceTool.ReadMultipleParameter(parameter, ref values, 0x55);
            if (success)
            {
                // Tab3_P257_times_and_thresholds
                IParameter param3 = parameters[49];
                success = this.serviceTool.ReadMultipleParameter(param3, ref Tab3_P257_times_and_thresholds, 0x21);
                if (!success)
                    return success;
                // 其他参数范围
                for (int i = 0; i < 49; i++)
                {
                    parameter = parameters[i];
                    IAttribute valueAttribute, mb;
                    var newValue = (ushort)0;
                    
                    valueAttribute = parameter.GetAttribute("Value");
                    mb = parameter.GetAttribute("mbAddress");
                    int value = 0;
                    int.TryParse(mb.AsString(), out value);
                    if (valueAttribute != null && !(valueAttribute.AsString().Equals(newValue)))
                    {
                        //写入
                        valueAttribute.ChangeFrom(this, values[value]);
                        
                    }
                }
                // Tab3_P257_times_and_thresholds
                for (int i = 0; i < 70; i++)
                {
                    // 257 + i + 49 - 257 works out to i + 49, and si to i. So i = 0 puts values[0]
                    // into parameters[49]. The loop stops after 70 items or at the end of the
                    // list.
                    int index = 257 + i + 49 - 257;
                    int si = 257 + i - 257;
                    if (index > length - 1)
                        break;
                    param3 = parameters[index];
                    IAttribute valueAttribute;
                    var newValue = (ushort)0;

                    valueAttribute = param3.GetAttribute("Value");
                    if (valueAttribute != null && !(valueAttribute.AsString().Equals(newValue)))
                    {
                        //写入
                        valueAttribute.ChangeFrom(this, values[si]);
                    }
                }
                
            }
            return success;
        }
        #endregion //private Methods
    }

    /// <summary>
    /// Shared ids, paths and values, internal and so visible only inside this assembly. Paths are
    /// '|'-separated segments with MDL#, CFG#, PRM# and ATB# prefixes.
    /// </summary>
    public class Constants
    {
        internal const string _FunctionModelId = "DialogBoxFunction_FactorySettingsPanelId";
        internal const string _ServiceId = "FactorySettingsPanelId";
        internal const string _FactorySettingsResultId = "FactorySettingsResultId";
        internal const string _FactorySettingsPanelId = "FactorySettingsPanelId";
        internal const string _FunctionManagerBrickPath = "ATS22#FunctionModule#FunctionModule.DD.UserFunctions";
        internal const string PARAM_FCS_VALUE = @"MDL#DeviceParameters|CFG#UTIL|PRM#FCS|ATB#Value";
        internal const string PARAM_CONNECTION_STATUS = @"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        internal const string PARAM_FCS_Path = @"MDL#DeviceParameters|CFG#UTIL|PRM#FCS";
        internal const string INDUS_MODE_VALUE_TP = @"5450";
        internal const UInt16 INDUS_MODE_MBADDRESS = 128;
        /// <summary>
        /// Value that OnlineFactorySettings writes to the FCS parameter.
        /// </summary>
        internal const UInt16 FACTORY_SETTINGS_ACTIVE = 1;
        internal const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Group name that GetFactorySettingsGroup looks for in each model in turn.
        /// </summary>
        internal const string GROUP_FACTORY_SETTINGS = "ModbusSL_FactorySettings";
        internal const string ATTRIB_VALUE = "Value";
        internal const string ATTRIB_FACTORYVALUE = "FactoryValue";

    }
}
