/*
 * Polls a drive's monitored parameters over the communication service and publishes the values it
 * reads into the parameter model. BeforeExecute must run first: it obtains the communication
 * service, gathers the active monitoring list and the fault history groups, and subscribes to
 * changes of the LAC setting. Each DoExecute checks that the root device is ONLINE and not
 * suspended during FCS. Under a lock it then refreshes the LAC flag, reads every monitored
 * parameter and, only if that succeeds, runs the fault status step. EndExecute disconnects the
 * communication service.
 */
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using DD.ProtMgr.Architecture;
using DD.Linker.Communication.Modbus.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Elements;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Help;
using ServiceToolsFactory;
using CommunicationService;
using System;
namespace ZephyrDriveV1Services.Monitoring
{
    public partial class MonitoreParametersDriveV1 : SynchronousService
    {
        #region Service
        private const string SERVICE_ID = "Monitoring";
        #endregion

        # region Defaults parameters value
        /// <summary>
        /// LAC attribute value that means off; any other value counts as on.
        /// </summary>
        private const uint OFF_VALUE = 0;
        #endregion

        private IDeviceBrick currentDevice;
        /// <summary>
        /// Obtained in BeforeExecute; the LAC and monitoring steps do no work while it is null.
        /// </summary>
        private ICommunicationService communicationService;
        //The bus protocol manager of this device.
        IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Device parameters model of this device.
        /// </summary>
        readonly IModel deviceModel;

        // Locker object
        private object objForLock = new object();

        private IParametersManagerPort devicePm;
        #region Monitored Paramters
        /// <summary>
        /// Parameters read on every cycle, filled by GetMonitoredParameters without duplicates.
        /// </summary>
        IList<IParameter> LstMonitoredParameters = new List<IParameter>();

        IList<IParameter> LstFastMonitoredParameters = new List<IParameter>();

        /// <summary>
        /// Fault history parameters, top-level and one subgroup level deep; the _LAC_Off list holds
        /// the same for the LAC-off group.
        /// </summary>
        IList<IParameter> FaultHistoryParameters = new List<IParameter>();
        IList<IParameter> FaultHistoryParameters_LAC_Off = new List<IParameter>();
        #endregion

        #region LAC Parameter
        private UInt32EnumAttribute attributeLAC = null;
        /// <summary>
        /// Last StPr value after scaling by 0.1; written both by GetStPrValue and by the monitoring
        /// loop.
        /// </summary>
        private double valueToShow = 0;
        #endregion LAC Parameter

        #region group

        IGroup monitoringGroup;
        IGroup faultGroup;
        IGroup faultGroup_LAC_off;
        #endregion
        /// <summary>
        /// Updated by the LAC change handler and again at the start of each monitoring cycle.
        /// </summary>
        bool IsLAC_On = false;
        IList<IParameter> faultHistoryList = new List<IParameter>();
        IAttribute isFault = null;
        /// <summary>
        /// Boolean attribute that, while true, suspends monitoring during FCS; read through
        /// parameterStopAttribute.
        /// </summary>
        string FCSState = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value";
        /// <summary>
        /// Project current reference; a value ending in Q blanks the LCr2 display.
        /// </summary>
        string CurrentReferenceVal = "MDL#Environment|CFG#ProjectInformation|ATB#CurrentReference"; 
        IAttribute faultCMDAttrib = null;
        IAttribute faultCodeCMDAttrib = null;
        BooleanAttribute parameterStopAttribute = null;
        IAttribute currentReferenceAttribute = null;
        bool IsFaultCMDEnabled = false;
        IAttribute resetAllowedAttribute = null;
        /// <summary>
        /// Kernel-wide paths resolved through ElementPath by ShowFaultInCommandPanel: whether a
        /// command-panel reset is allowed, and whether the device is in fault.
        /// </summary>
        private const string COMMAND_PANEL_RESET_ALLOWED_ATTRIBUTE_FULL_PATH =
            "ATS22#SystemDeviceModule#" +
            "SystemDeviceModule.CD.ExtraData.ParameterModel|" +
            "MDL#Environment|" +
            "CFG#CommandStates|" +
            "PRM#Command.ResetAllowed|" +
            "ATB#command.state";
        private const string COMMAND_PANEL_FAULT_FULL_PATH =
            "ATS22#SystemDeviceModule#" +
            "SystemDeviceModule.CD.ExtraData.ParameterModel|" +
            "MDL#Environment|" +
            "CFG#DeviceStates|" +
            "PRM#InFault|" +
            "ATB#value";
        #region Constructor
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public MonitoreParametersDriveV1(IDeviceBrick serviceOwner) : 
            base(SERVICE_ID, serviceOwner)
        {
            if (serviceOwner != null)
            {
                currentDevice = serviceOwner;
                this.devicePm = currentDevice.ParametersManager;
                this.protocolsManager = currentDevice.ProtocolsManager;
            }

            // Both attributes come from the parent device's extra-data parameters, not from this
            // drive's own parameter manager.
            parameterStopAttribute = (BooleanAttribute)currentDevice.ParentDevice.ExtraDataParametersManager.
                GetAttribute(FCSState);

            currentReferenceAttribute = currentDevice.ParentDevice.ExtraDataParametersManager.
                GetAttribute(CurrentReferenceVal);

            if (this.devicePm != null)
            {
                // When this stays null, BeforeExecute skips gathering parameters and subscribing
                // to LAC.
                deviceModel = devicePm.GetModel("DeviceParameters");
            }
            // Rescales the stored StPr displayed value once at construction, before any device
            // read.
            GetStPrValue();
        }
        #endregion

        private void GetStPrValue()
        {
            var attribStPr = this.devicePm.GetAttribute("MDL#DeviceParameters|CFG#SUP|PRM#StPr|ATB#DisplayedValue");
            var StPrValue = attribStPr.AsDisplayedValue();
            short val = 0;
            // Only text that parses as a 16-bit integer is rescaled; anything else, such as a
            // value already holding a decimal point, leaves the attribute untouched.
            bool IsParsed = Int16.TryParse(StPrValue, out val);
            if (IsParsed)
            {
                // Example: a stored 125 becomes 12.5.
                valueToShow = val * 0.1;
                StPrValue = valueToShow.ToString();
                // ToString follows the current culture, so a comma separator (12,5) is turned into
                // a dot to give 12.5.
                if (StPrValue.Contains(","))
                {
                    StPrValue = StPrValue.Replace(",", ".");
                }
                attribStPr.ChangeFrom(this, StPrValue);
            }
        }

        private void GetCommunicationServiceInstance()
        {
            this.communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(this.currentDevice);
        }
       
        /// <summary>
        /// Adds each parameter of the active monitoring group once, so repeated calls skip
        /// parameters already listed; the group is expected to exist.
        /// </summary>
        public void GetMonitoredParameters()
        {
            monitoringGroup = (IGroup)devicePm.GetElement("MDL#DeviceParameters|GRP#ActiveMonitoringParameterList");
            IList<IParameter> templst = new List<IParameter>();
            templst = monitoringGroup.GetParameters();
            if (templst != null)
            {
                foreach (var Activeparameter in templst)
                {
                    if (!LstMonitoredParameters.Contains(Activeparameter))
                    {
                        LstMonitoredParameters.Add(Activeparameter);
                    }
                }
            }
        }

        private void GetLACValue()
        {
            // The cast requires the attribute to be a UInt32EnumAttribute.
            attributeLAC = (UInt32EnumAttribute)
                devicePm.GetAttribute("MDL#DeviceParameters|CFG#Conf|PRM#LAC|ATB#Value");
            // Removing before adding keeps a single handler when BeforeExecute runs more than
            // once.
            attributeLAC.ValueChanged -= attributeLAC_ValueChanged;
            attributeLAC.ValueChanged += attributeLAC_ValueChanged;     
        }

        /// <summary>
        /// Keeps IsLAC_On in step with LAC: 0 means off and any other value means on; a null
        /// attribute is ignored.
        /// </summary>
        private void attributeLAC_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute == null)
            {
                return;
            }
            else
            {
                // The unboxing cast needs the object to be a boxed UInt32; another numeric type
                // throws InvalidCastException.
                if ((UInt32)attribute.AsObject() == OFF_VALUE)
                {
                    IsLAC_On = false;
                }
                else
                {
                    IsLAC_On = true;
                }
            }
        }

        private void GetFaultParameters()
        {
            // Collects the parameters held directly in the group, then those of each direct
            // subgroup; deeper subgroups are not visited.
            faultGroup = (IGroup)devicePm.GetElement("MDL#DeviceParameters|GRP#FaultDataSources.TVFault.LastHistory");
            FaultHistoryParameters = faultGroup.GetParameters();
            foreach (var faultSubgroup in faultGroup.GetSubgroups())
            {
                foreach(var faultparameter in faultSubgroup.GetParameters())
                {
                    FaultHistoryParameters.Add(faultparameter);
                }
            }
        }

        private void GetFaultParamaterforLAC_Off()
        {
            // Same collection as GetFaultParameters, for the fault history group used when LAC is
            // off.
            faultGroup_LAC_off = (IGroup)devicePm.GetElement("MDL#DeviceParameters|GRP#FaultDataSources.TVFault.LastHistory.LAC_OFF");
            FaultHistoryParameters_LAC_Off = faultGroup_LAC_off.GetParameters();
            foreach (var faultSubgroup in faultGroup_LAC_off.GetSubgroups())
            {
                foreach (var faultparameter in faultSubgroup.GetParameters())
                {
                    FaultHistoryParameters_LAC_Off.Add(faultparameter);
                }
            }
        }

        /// <summary>
        /// Must run before DoExecute; it always reports success, even when the device model is
        /// missing and nothing was gathered.
        /// </summary>
        public override bool BeforeExecute()
        {
            this.GetCommunicationServiceInstance();
            if (deviceModel != null)
            {
                this.GetMonitoredParameters();
                this.GetFaultParameters();
                this.GetFaultParamaterforLAC_Off();
                this.GetLACValue();
            }
            return true;
        }

        public override void EndExecute()
        {
            if (this.communicationService != null)
            {
                this.communicationService.Disconnect();
            }
            base.EndExecute();
        }

        /// <summary>
        /// Returns {success, failure}: {true,false} when every read step succeeds, {false,true}
        /// when one fails, and {false,false} when the device is offline or suspended during FCS, so
        /// that nothing was attempted.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result = new object[2] { false, false };

            var montiStatresult = false;
            montiStatresult = this.CheckConStatus();
            if (montiStatresult && (!parameterStopAttribute.Value))
            {
                // The lock keeps one cycle's LAC and attribute updates from interleaving with
                // another's.
                lock (objForLock)
                {
                    this.GetLACStatusResult();
                    montiStatresult = this.GetMontiStatusResult();
                    if (montiStatresult)
                    {
                        // Fault status is read only after every monitored parameter has been read
                        // successfully.
                        montiStatresult = this.GetFaultStatusResult();
                    }

                    if (montiStatresult)
                    {
                        result[0] = true;
                    }
                    else
                    {
                        result[1] = true;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// checks if the device is connected online
        /// </summary>
        /// <returns></returns>
        private bool CheckConStatus()
        {
            IAttribute iConnectionAttr;
            // The connection state is held on the root device's extra-data parameters, so the
            // lookup starts there.
            DeviceBrick sysDevice = (DeviceBrick)GetRootDevice();
            iConnectionAttr = sysDevice.ExtraDataParametersManager.
               GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            string val = iConnectionAttr.AsString();
            // Exact, case-sensitive match; any other state text counts as offline.
            return val.Equals("ONLINE");
        }

        /// <summary>
        /// Walks up ParentDevice until a device has no parent or is its own parent, which ends the
        /// loop on a self-referencing root.
        /// </summary>
        private IDeviceBrick GetRootDevice()
        {
            IDeviceBrick root = currentDevice;
            while (root.ParentDevice != null && root.ParentDevice != root)
                root = root.ParentDevice;
            return root;
        }

        /// <summary>
        /// To Get the LAccesConfiguration Parameter(LAC) Status
        /// </summary>
        private void GetLACStatusResult()
        {
            // Same mapping as the change handler, repeated by polling each cycle; skipped while
            // suspended, without a communication service, or before LAC was resolved.
            if ((false == this.parameterStopAttribute.Value) && communicationService != null
                    && attributeLAC != null)
            {
                if ((UInt32)attributeLAC.AsObject() == OFF_VALUE)
                {
                    IsLAC_On = false;
                }
                else
                {
                    IsLAC_On = true;
                }
            }    
            return;
        }

        /// <summary>
        /// Motor monitoring Status is fatched from the embedded device , a TRAMA is launched based on Status
        /// </summary>
        /// <returns>connection status</returns>
        private bool GetMontiStatusResult()
        {
            bool result = false;
            // Starts as a fresh connection check; inside the loop only a failed read makes it
            // false, so an empty monitoring list still returns true.
            result = CheckConStatus();
            if (result && (false == this.parameterStopAttribute.Value) && communicationService != null)
            {
                foreach (IParameter paramItem in LstMonitoredParameters)
                {
                    bool readStatus = false;
                    string val = "";
                    ushort rawValue = 0;

                    IAttribute oparamattr = paramItem.GetAttribute("Value");
                    // Reads the raw 16-bit register value of the parameter from the device.
                    readStatus = communicationService.ReadParameter(paramItem, ref rawValue);

                    if (readStatus == true)
                    {
                        // StPr is published as a scaled DisplayedValue instead of its raw Value;
                        // for example, raw 125 gives "12.5" and raw 230 gives "23".
                        if (paramItem.Id == "StPr")
                        {
                            valueToShow = rawValue * 0.1;
                            IAttribute attr = paramItem.GetAttribute("DisplayedValue");
                            val = valueToShow.ToString();
                            if (val.Contains(","))
                            {
                                val = val.Replace(",", ".");
                            }
                            attr.ChangeFrom(currentDevice, val);
                        }
                        else if (paramItem.Id == "LCr2")
                        {
                            // When the current reference ends in Q, LCr2 is shown as "--" and its
                            // Value is left as it was.
                            if (currentReferenceAttribute != null &&
                                currentReferenceAttribute.AsString().EndsWith("Q"))
                            {
                                IAttribute displayedAttr = paramItem.GetAttribute("DisplayedValue");
                                if (displayedAttr != null)
                                {
                                    displayedAttr.ChangeFromString(this, "--");
                                }
                            }
                            else
                            {
                                // The raw register value goes into Value as decimal text.
                                oparamattr.ChangeFromString(currentDevice, rawValue + "");
                                result = true;
                            }
                        }
                        else
                        {
                            oparamattr.ChangeFromString(currentDevice, rawValue + "");
                            result = true;
                        }
                    }
                    else
                    {
                        result = false;
                        // Stops at the first failed read, so later parameters keep their previous
                        // values for this cycle.
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors the fault state into the command panel: while the device is in fault it shows
        /// the given label and mnemonic, otherwise NOF in both. The attributes are resolved once
        /// and cached; nothing is updated while the reset-allowed attribute cannot be resolved.
        /// </summary>
        private void ShowFaultInCommandPanel(String faultDisplayValue, String faultMnemo)
        {
            if (faultCMDAttrib == null)
            {
                faultCMDAttrib = this.devicePm.GetAttribute("MDL#DeviceParameters|CFG#UTIL|PRM#FaultCMD|ATB#ShortLabel");
            }
            if (faultCodeCMDAttrib == null)
            {
                faultCodeCMDAttrib = this.devicePm.GetAttribute("MDL#DeviceParameters|CFG#UTIL|PRM#FaultCodeCMD|ATB#DisplayedValue");
            }

            if (resetAllowedAttribute == null)
            {
                resetAllowedAttribute = ElementPath.GetAttribute(COMMAND_PANEL_RESET_ALLOWED_ATTRIBUTE_FULL_PATH, kernel);
            }

            if (isFault == null)
            {
                isFault = ElementPath.GetAttribute(COMMAND_PANEL_FAULT_FULL_PATH, kernel);
            }

            if (resetAllowedAttribute != null)
            {

                if (isFault.AsBoolean())
                {
                    // Writes only when the displayed text differs from the new one.
                    if (faultCMDAttrib != null && (!faultCMDAttrib.AsDisplayedValue().Equals(faultDisplayValue)))
                    {
                        faultCMDAttrib.ChangeFromString(this, faultDisplayValue);
                    }

                    // String.Format turns a null mnemonic into an empty string.
                    if (faultCodeCMDAttrib != null && (!faultCodeCMDAttrib.AsDisplayedValue().Equals(String.Format("{0}",faultMnemo))))
                    {
                        faultCodeCMDAttrib.ChangeFromString(this, String.Format("{0}",faultMnemo));
                    }
                }
                else
                {
                    if (faultCMDAttrib != null && (!"NOF".Equals(faultCMDAttrib.AsDisplayedValue())))
                    {
                        faultCMDAttrib.ChangeFromString(this, "NOF");
                    }
                    if (faultCodeCMDAttrib != null && (!"NOF".Equals(faultCodeCMDAttrib.AsDisplayedValue())))
                    {
                        faultCodeCMDAttrib.ChangeFromString(this, "NOF");
                    }
                }
            }
        }

        /// <summary>
        /// Reads InF from the device and stores it in the parameter's Value, returning that
        /// attribute, or null when the model has no InF parameter.
        /// </summary>
        private IAttribute GetInFAttribute()
        {
            IAttribute InFAttribute = null;
            IParameter p1 = this.GetInFParameter();
            if (p1 != null)
            {
                InFAttribute = p1.GetAttribute("Value");
                ushort val = 0;
                communicationService.ReadParameter(p1, ref val);
                InFAttribute.ChangeFrom(this, val);
            }
            return InFAttribute;
        }

        private IParameter GetInFParameter()
        {
            // The as-cast yields null when the element is missing or is not a parameter.
            return this.devicePm.GetElement("MDL#DeviceParameters|CFG#UTIL|PRM#InF") as IParameter;
        }
    }
}
