/*
 * Polls the drive's state over the shared communication service and copies it into environment
 * attributes read by the DTM's status displays and command panel. BeforeExecute must run first: it
 * rebuilds the statusAttributes dictionary from the DeviceStates configuration and obtains the
 * communication service, while EndExecute clears the dictionary and disconnects. DoExecute
 * proceeds only while the root device reports ONLINE and the suspend-during-FCS flag is false;
 * under a lock it reads the status word, then the control command, then the CtrL parameter,
 * stopping at the first failed read. Each word is parsed from hex, split into bits with a BitArray
 * and written to attributes only where the stored value differs, and the status word also picks
 * the Stts display value mirrored into StatusCMD. The result is two flags: {true,false} when both
 * status reads succeed, {false,true} when one fails, {false,false} when the run is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ArchitectureLayer;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.ElementFolding;
using ArchitectureLayer.HMILinkage;
using ArchitectureLayer.Operators;
using ArchitectureLayer.Services;
using ArchitectureLayer.Valorizations;
using CommunicationService;
using DD.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ServiceToolsFactory;

namespace ZephyrDriveV1Services.StatesSynchro
{
    /// <summary>
    /// Class StatesSynchroDrivev1,  provides service that synchronize 
    /// status parameters for the Zephyr Drivev1 DTM
    /// </summary>
    [DefaultService(true)]
    public class StatesSynchroDrivev1 : SynchronousService
    {
        #region Constants
        /// <summary>
        /// Passed to the base service as this service's identifier.
        /// </summary>
        private const string SERVICE_ID = "StatesSynchro";

        /// <summary>
        /// Synchronization action id
        /// </summary>
        public const string STATES_SYNCHRO_ACTION_ID = "SynchroStates";

        /// <summary>
        /// The status-word address is a string and the control-command address a ushort, so the
        /// reads use different ReadParameter overloads; both results are turned to text and parsed
        /// as hexadecimal.
        /// </summary>
        private const string STATUS_WORD_MBADDRESS = "256";
        private const ushort MBADDRESS_CONTROL_COMMAND = 268;
        #endregion

        #region Environment paths
        private const string ENVIRONEMENT_MODEL_ID = "Environment";
        private const string DEVICE_STATES_CONFIG = "DeviceStates";

        /// <summary>
        /// Parameter names in the Environment model's DeviceStates configuration; each one found is
        /// keyed by its name in statusAttributes.
        /// </summary>
        private const string MEMO_IN_PROGRESS = "MemoInProgress";
        private const string HIGH_POWER_SUPPLY = "HighPowerSupply";
        private const string MOTOR_RUNNING = "MotorRunning";
        private const string CURRENT_INJECTION = "CurrentInjection";
        private const string RUNNING_FORWARD = "RunningForward";
        private const string IN_FAULT = "InFault";
        private const string FAULT_DETAILS = "FaultDetails";
        private const string FAULT_RESET_ALLOWED = "FaultResetAllowed";
        private const string DEVICE_CONTROLED_BY_ANOTHER_PS3 = "DeviceControledByAnotherPS3";
        private const string DEVICE_CONTROLED_BY_PS3 = "DeviceControledByPS3";
        private const string LOCAL_MODE_FORCED = "LocalModeForced";
        private const string READY_FOR_GATING_REQUEST = "ReadyForGatingRequest";
        private const string DISABLE_VOLTA = "NotReadyForGatingRequest_DisableVolta";
        private const string DC_STOP = "NotReadyForGatingRequest_DCStop";
        private const string FAST_STOP = "NotReadyForGatingRequest_FastStop";
        private const string POWER_REMOVAL = "NotReadyForGatingRequest_PowerRemoval";
        private const string VELOCITY = "Velocity";
        #endregion


        #region CommandPanel Path attributs
        private const string COMMAND_PANEL_RESET_ALLOWED_ATTRIBUTE_FULL_PATH =
            @"MDL#Environment|CFG#CommandStates|PRM#Command.ResetAllowed|ATB#command.state";
        private const string COMMAND_PANEL_RUN_ALLOWED_ATTRIBUTE_FULL_PATH =
            @"MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state";
        private const string COMMAND_PANEL_IS_CONNECTED_ATTRIBUTE_FULL_PATH =
           @"MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
        private const string COMMAND_PANEL_DEACTIVATED_ATTRIBUTE_FULL_PATH =
           @"MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state";
        /// <summary>
        /// Same path as COMMAND_PANEL_IS_CONNECTED_ATTRIBUTE_FULL_PATH, so active and
        /// stateIsConnected are looked up with one path.
        /// </summary>
        private const string COMMAND_PANEL_ACTIVE_ATTRIBUTE_FULL_PATH =
           @"MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";



        #endregion
        #region Parameters

        #region STTS/Status
        /// <summary>
        /// Resolved in the constructor and retried in StatusDisplayForCommandPanel while null; its
        /// value is compared with and set to StatusStts keys.
        /// </summary>
        private const string PARAM_Stts_VALUE = @"MDL#DeviceParameters|CFG#UTIL|PRM#Stts|ATB#Value";

        #endregion

        #region CTRL/Control
        /// <summary>
        /// Read on each poll by GetCTRLParamStatus after being resolved once in the constructor.
        /// </summary>
        private const string PARAM_CTRL_VALUE = @"MDL#DeviceParameters|CFG#COP|PRM#CtrL";

        #endregion

        #region LI2
        private const string PARAM_LI2_VALUE = @"MDL#DeviceParameters|CFG#IO|PRM#LI2";

        #endregion
        #endregion
        #region Membre fields

        private bool liBit1Value;

        UInt32EnumAttribute attributeStts = null;
        

        /// <summary>
        /// Created by BeforeExecute, filled by Initialize and cleared by EndExecute;
        /// ChangeAttributeValue reads it, so before the first BeforeExecute it is null and
        /// DoExecute cannot update states.
        /// </summary>
        private Dictionary<string, IAttribute> statusAttributes;


        IParameter paramCTRL;
        IParameter paramLI2;
        IAttribute statusCMDAttrib;
        IAttribute operationEnabled;
        IAttribute stateIsConnected;
        IAttribute liBit;
        IAttribute resetAllowedAttribute;
        IAttribute localStopAttrib;

        IAttribute localForcing;


        /// <summary>
        /// While this flag is true, DoExecute and each read return without touching the device.
        /// </summary>
        BooleanAttribute parameterStopAttribute;
        /// <summary>
        /// Set true in two places, by a set local-mode-forced bit and by a zero CtrL read while
        /// connected; nothing in this class sets it back to false.
        /// </summary>
        IAttribute fcsDone;
        IAttribute commandDisconnectAttrib;

        SystemDeviceBrick sysDevice;
        IAttribute ctrlDone;
        IAttribute active;

        /// <summary>
        /// Resolved once in the constructor against the parent device's extra-data manager.
        /// </summary>
        private string FCSState = @"MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value";
        private string FCSdone = @"MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#FCSInProgress|ATB#value";
        private string CTRLdone = @"MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#CTRLState|ATB#value";

        /// <summary>
        /// Held across the three reads and their attribute updates so that concurrent DoExecute
        /// calls on this instance do not interleave them.
        /// </summary>
        private object newLock = new object();

    
        #endregion
        #region Read only fields

        private readonly IDeviceBrick systemDevice;
        private readonly IDeviceBrick device;
        private readonly IProtocolsManagerPort protocolsManager;

        private ICommunicationService communicationService;


        /// <summary>
        /// 17 names; Initialize loads them all, but only MOTOR_RUNNING, READY_FOR_GATING_REQUEST,
        /// HIGH_POWER_SUPPLY, IN_FAULT and LOCAL_MODE_FORCED are written by this class.
        /// </summary>
        private readonly string[] DEVICE_STATES =
        {
            MEMO_IN_PROGRESS,HIGH_POWER_SUPPLY, MOTOR_RUNNING,CURRENT_INJECTION,RUNNING_FORWARD,IN_FAULT,FAULT_DETAILS,FAULT_RESET_ALLOWED,
            DEVICE_CONTROLED_BY_ANOTHER_PS3,DEVICE_CONTROLED_BY_PS3,LOCAL_MODE_FORCED,READY_FOR_GATING_REQUEST,DISABLE_VOLTA,DC_STOP,FAST_STOP,
            POWER_REMOVAL,VELOCITY
        };

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor of  StatesSynchroZephyrDriv1
        /// </summary>
        /// <param name="serviceOwner">The owner of the service</param>
        public StatesSynchroDrivev1(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.device = serviceOwner;
            // The owner must have a parent device: the protocols manager and the attributes below
            // come from it, and ctrlDone needs it to be a SystemDeviceBrick, since a parent of
            // another type leaves sysDevice null and the ctrlDone lookup throws.
            this.systemDevice = serviceOwner.ParentDevice;

            protocolsManager = systemDevice.ProtocolsManager;
            this.sysDevice = serviceOwner.ParentDevice as SystemDeviceBrick;

            // Stts, CtrL and LI2 come from the owner's own parameters manager, while the
            // attributes that follow come from the parent's extra-data manager.
            GetSttsAttribute();
            RegisterCTRL();
            
            parameterStopAttribute = (BooleanAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(FCSState);
            fcsDone = systemDevice.ExtraDataParametersManager.GetAttribute(FCSdone);
            active = systemDevice.ExtraDataParametersManager.GetAttribute(COMMAND_PANEL_ACTIVE_ATTRIBUTE_FULL_PATH);
            commandDisconnectAttrib = systemDevice.ExtraDataParametersManager.GetAttribute(COMMAND_PANEL_DEACTIVATED_ATTRIBUTE_FULL_PATH);
            operationEnabled =
                systemDevice.ExtraDataParametersManager.GetAttribute(COMMAND_PANEL_RUN_ALLOWED_ATTRIBUTE_FULL_PATH);
            stateIsConnected =
               systemDevice.ExtraDataParametersManager.GetAttribute(COMMAND_PANEL_IS_CONNECTED_ATTRIBUTE_FULL_PATH);
            resetAllowedAttribute = systemDevice.ExtraDataParametersManager.GetAttribute(COMMAND_PANEL_RESET_ALLOWED_ATTRIBUTE_FULL_PATH);
            localForcing = systemDevice.ExtraDataParametersManager.GetAttribute(@"MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state");
            localStopAttrib = systemDevice.ExtraDataParametersManager.GetAttribute(@"MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state");
            liBit = systemDevice.ExtraDataParametersManager.GetAttribute(@"MDL#Environment|CFG#LIState|PRM#LIBit1|ATB#value");
            ctrlDone = sysDevice.ExtraDataParametersManager.GetAttribute(CTRLdone);
            
        }



        #endregion
        #region Private methods


        private void GetCommunicationServiceInstance()
        {
            communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(device);
        }


        #endregion
        #region Overrided methods

        /// <summary>
        /// Implements the initialization of the service before executing it
        /// (synchronous service)
        /// </summary>
        /// <returns>true if OK, false if the service's started is to be aborted</returns>
        /// <seealso cref="BeforeExecute"/>
        public override bool BeforeExecute()
        {
            // A new dictionary on each start means Initialize's Add calls never meet keys left
            // from an earlier run.
            statusAttributes = new Dictionary<string, IAttribute>();
            bool result = Initialize();
            // Obtained even when Initialize fails; the returned flag tells the caller whether to
            // abort the start.
            GetCommunicationServiceInstance();
            return result;
        }

        /// <summary>
        /// Implements the acts to do at the end of the service execution
        /// (mandatory for synchronous services)
        /// </summary>
        public override void EndExecute()
        {
            // After Clear, ChangeAttributeValue ignores every name until the next BeforeExecute
            // refills the dictionary.
            statusAttributes.Clear();
            if (communicationService != null)
            {
                communicationService.Disconnect();
            }
            base.EndExecute();
        }


        #region private methods
        /// <summary>
        /// Initializes the service: initialization of specific service attributes
        /// </summary>
        /// <returns>true if successful</returns>
        private bool Initialize()
        {
            IAttribute attr;
            IParameter param;
            bool result = false;
           
            IParametersManagerPort parametersManager = this.systemDevice.ExtraDataParametersManager;
            if (parametersManager != null)
            {
                IModel envModel = parametersManager.GetModel(ENVIRONEMENT_MODEL_ID);
                if (envModel != null)
                {
                    // status
                    IConfiguration configState = envModel.GetConfiguration(DEVICE_STATES_CONFIG);
                    // A missing parameter is skipped but makes the method return false, while the
                    // ones found are still added; a missing manager or model also returns false.
                    bool localResult = true;
                    foreach (string parameterName in DEVICE_STATES)
                    {
                        param = configState.GetParameter(parameterName);
                        if (param != null)
                        {
                            attr = param.GetAttribute("value");
                            statusAttributes.Add(parameterName, attr);
                        }
                        else
                        {
                            localResult = false;
                            continue;
                        }
                    }
                    result = localResult;
                    
                }
            }

            return result;
        }

        /// <summary>
        /// A null lookup leaves attributeStts null; an attribute of another type makes the cast
        /// throw.
        /// </summary>
        private void GetSttsAttribute()
        {
            attributeStts = (UInt32EnumAttribute)device.ParametersManager.GetAttribute(PARAM_Stts_VALUE);
        }

        private void RegisterCTRL()
        {
            paramCTRL = (IParameter)device.ParametersManager.GetElement(PARAM_CTRL_VALUE);
            paramLI2 = (IParameter)device.ParametersManager.GetElement(PARAM_LI2_VALUE);
        }


        /// <summary>
        /// Implements the execution of the service
        /// </summary>
        /// <param name="arguments">The arguments given to the method Execute of the synchronous service</param>
        /// <returns>The returned objects as the result of the service synchronous method</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = false;
            // Index 0 flags success and index 1 a failed read; when the device is offline or
            // polling is suspended, both stay false.
            object[] dataResult = new object[2] { false, false };
            result = CheckConStatus();

            // The connection and suspend flag are checked again inside each read, so going offline
            // or suspending mid-run stops the reads that follow.
            if (result && !parameterStopAttribute.Value)
            {
                
                lock (newLock)
                {
                    // The status word is read first, so its bits are applied even when the
                    // control-command read after it fails.
                    result = GetWordMBAddressStatus();
                    if (result)
                    {
                        result = GetControlCommandStatus();
                    }
                    if (result)
                    {
                            // Its return value is not assigned, so dataResult reflects only the
                            // status-word and control-command reads.
                            GetCTRLParamStatus();
                    }

                    if (result)
                    {
                        dataResult[0] = true;
                    }
                    else
                    {
                        dataResult[1] = true; //Something bad append
                    }
                }
            }
            return dataResult;
        }


        /// <summary>
        /// Check the connection status in STATES_SYNCH
        /// </summary>
        /// <returns>true if Online</returns>
        private bool CheckConStatus()
        {
            IAttribute attrib;
            // The connection status lives on the root of the device tree; the text "ONLINE" gives
            // true, and any other text, including another letter case, gives false.
            DeviceBrick device = (DeviceBrick)GetRootDevice();

            attrib = device.ExtraDataParametersManager.GetAttribute(@"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            string connectionStatus = attrib.AsString();

            return connectionStatus.Equals("ONLINE");
        }

        /// <summary>
        /// obtain root device in devices tree
        /// </summary>
        /// <returns>radicle device</returns>
        private IDeviceBrick GetRootDevice()
        {
            IDeviceBrick rootDevice;

            // Stops at a device with no parent or one that is its own parent, so a self-parented
            // root ends the loop.
            for (rootDevice = device; ((rootDevice.ParentDevice != null) && (rootDevice.ParentDevice != rootDevice)); rootDevice = rootDevice.ParentDevice)
            {
            }
            return rootDevice;
        }

        /// <summary>
        /// Permet de Faire un MBAddress pour récupérer la Stts
        /// et la remets à jour dans les attributs d'état
        /// </summary>
        private bool GetWordMBAddressStatus()
        {
            bool result = false;
            object status = null;

            result = CheckConStatus();

            // Without a communication service, which BeforeExecute supplies, the method returns
            // false without reading.
            if (result && !parameterStopAttribute.Value && communicationService != null)
            {
                bool readResult = communicationService.ReadParameter(STATUS_WORD_MBADDRESS, ref status);

                if (readResult)
                {
                    // The value is read as hex text, e.g. "0007" parses to 7 with bits 0, 1 and 2
                    // set; text that is not hex throws FormatException out of DoExecute.
                    UInt32 newStatus = UInt32.Parse(status.ToString(), NumberStyles.HexNumber);
                    UpdateStatesStatus(newStatus);
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Permet d'obtenir la ControlCommand
        /// </summary>
        /// <returns>true if Online</returns>
        private bool GetControlCommandStatus()
        {
            bool result = false;
            object status = null;

            result = CheckConStatus();

            if (result && !parameterStopAttribute.Value && communicationService != null)
            {
                bool readResult = communicationService.ReadParameter(MBADDRESS_CONTROL_COMMAND, ref status);

                if (readResult)
                {
                    // Same hex parse; e.g. "0401" gives 0x401, with bits 0 and 10 set, so
                    // MotorRunning becomes false.
                    UInt32 newStatus = UInt32.Parse(status.ToString(), NumberStyles.HexNumber);
                    UpdateCommandStatus(newStatus);
                    result = true;
                }
            }
            return result;
        }



        /// <summary>
        /// Permet de check le holding register pour voir si la commande qui vient d'être sent
        /// est bien passée
        /// </summary>
        private bool GetCTRLParamStatus()
        {
            bool result = false;
            result = CheckConStatus();
            if (result && !parameterStopAttribute.Value)
            {
                bool readResult = false;
                if (communicationService != null)
                {
                    //READ PARAM
                    ushort value = 0;
                    // Only a successful read sets the method's result to true; a failed one leaves
                    // it false.
                    readResult = communicationService.ReadParameter(paramCTRL, ref value);
                        

                    if (readResult == true)
                    {
                        result = true;
                        // With the panel connected, a CtrL value of 0 marks FCS and CtrL done,
                        // sets the disconnect command state and clears active; any other value, or
                        // a disconnected panel, changes nothing.
                        if (stateIsConnected.AsBoolean() && value == 0)
                        {
                            fcsDone.ChangeFrom(this, true);
                            ctrlDone.ChangeFrom(this, true);
                            if (commandDisconnectAttrib != null)
                            {
                                commandDisconnectAttrib.ChangeFrom(this, true);
                            }
                            
                            if (active != null)
                            {
                                active.ChangeFrom(this, false);
                            }
                        }
                    }
                }
            }
            return result;
        }



        /// <summary>
        /// Change les attributs en fonction du statut en paramètre
        /// </summary>
        /// <param name="newStatus">le nouveau statut</param>
        private void UpdateCommandStatus(UInt32 newStatus)
        {
            #region Recuperation des bits utiles
            // BitConverter uses the machine's byte order; on little-endian hosts bits.Get(n) is
            // bit n of the value.
            Byte[] bitStatus = BitConverter.GetBytes(newStatus);
            BitArray bits = new BitArray(bitStatus);

            bool runningBit;
            bool stopCommand = false;
            runningBit = bits.Get(0);
            if (bits.Get(10))
            {
                stopCommand = true;
            }
            #endregion

            // Running means bit 0 set and bit 10 clear: 0x0001 gives true, 0x0401 gives false.
            ChangeAttributeValue(MOTOR_RUNNING, (runningBit && !stopCommand));

            if (operationEnabled != null && stateIsConnected != null)
            {
                bool isConnected = stateIsConnected.AsBoolean();
                var motorRunning = runningBit && !stopCommand;
                // Becomes true only when the motor is running and the panel is connected;
                // otherwise false.
                operationEnabled.ChangeFrom(this, (!motorRunning ? false : isConnected));
            }
            // When the device has this service, it runs after every control-command read, not only
            // when the running state changes.
            if (device.SynchronousServiceExists("MotorRunningService"))
            {
                device.ExecuteSynchronousDeviceService("MotorRunningService", null);
            }

        }

        /// <summary>
        /// Change les attributs en fonction du statut en paramètre
        /// </summary>
        /// <param name="newStatusState">le nouveau statut</param>
        private void UpdateStatesStatus(UInt32 newStatusState)
        {
            #region Recuperation des bits utiles
            Byte[] bitStatusStates = BitConverter.GetBytes(newStatusState);
            BitArray bits = new BitArray(bitStatusStates);

            // Bit 0 ready, bit 1 high power, bit 2 fault, bit 14 local mode forced; e.g. 0x4006
            // sets high power, fault and local mode but not ready.
            bool readyForGatingRequest = bits.Get(0);
            bool highPowerSupply       = bits.Get(1);
            bool inFault               = bits.Get(2);
            bool localModeForced       = bits.Get(14);
            // liBit1Value holds bit 7 of the status word. liBit mirrors it, and a clear bit 7
            // ends an active local stop, which is never set here.
            liBit1Value = bits.Get(7);
            #endregion
            if (liBit != null)
            {
                liBit.ChangeFrom(this, liBit1Value);
            }
            if ((!liBit1Value) && (localStopAttrib != null) && (localStopAttrib.AsBoolean()))
            {
                localStopAttrib.ChangeFrom(this, false);
            }
            ChangeAttributeValue(READY_FOR_GATING_REQUEST, readyForGatingRequest);
            ChangeAttributeValue(HIGH_POWER_SUPPLY, highPowerSupply);
            ChangeAttributeValue(IN_FAULT, inFault);
            if (resetAllowedAttribute != null)
            {
                // While a fault is present the attribute is written false then true on every poll,
                // so it passes from false to true each time; without a fault it is left as is.
                if (inFault)
                {
                    resetAllowedAttribute.ChangeFrom(this, !inFault);
                    resetAllowedAttribute.ChangeFrom(this, inFault);
                }
            }

            ChangeAttributeValue(LOCAL_MODE_FORCED, localModeForced);

            if (localForcing != null)
            {
                    //on passe le status en FCS : local forcing actif
                if (localModeForced)
                {
                    fcsDone.ChangeFrom(this, true);
                }
                localForcing.ChangeFrom(this, localModeForced);
            }

            
            #region Status displayed in the commandPanel

            StatusDisplayForCommandPanel(bits);
            #endregion
        }

        private void ChangeAttributeValue(string attributeId, object value)
        {
            // Writes only names present in the dictionary, and only when the stored string form
            // differs from value.ToString(); names not found by Initialize are ignored.
            if (statusAttributes.ContainsKey(attributeId)
                && (statusAttributes[attributeId].AsString() != value.ToString()))
            {
                statusAttributes[attributeId].ChangeFrom(this, value);
            }
        }


        /// <summary>
        /// mis à jour le status en parametre
        /// </summary>
        /// <param name="bits">un tableau de bits</param>
        private void StatusDisplayForCommandPanel(BitArray bits)
        {
            #region Status affiché dans le commandpanel
            if (attributeStts == null)
            {
               // Retried here because the constructor's lookup may have returned null; while it
               // stays null the whole display update is skipped.
               GetSttsAttribute(); 
            }

            if (attributeStts != null)
            {

                // A fault outranks every other state. Without a fault the branches are tried in
                // order and the first match wins: bits 1 and 3 alone select Rtr, Dsb or ReF, and
                // with both clear, bit 15 selects Ctrls, else bit 0 selects RdY or Ini.
                if (bits.Get(2)) // InFault = 1
                {
                    // The stored value is unboxed as uint, so the attribute must hold a uint; each
                    // branch writes only when the key would change.
                    if ((uint)attributeStts.AsObject() != StatusStts.Error.Key)
                    {
                        attributeStts.ChangeFrom(this, StatusStts.Error.Key);
                    }
                }
                else
                {
                    // Examples: 0x0001 gives RdY, 0x0000 gives Ini, 0x8000 gives Ctrls, and 0x8001
                    // also gives Ctrls because bit 15 rules out RdY.
                    if ((bits.Get(0)) && (!bits.Get(1)) && (!bits.Get(2)) && (!bits.Get(3)) && (!bits.Get(15)))
                    // ReadyforGatingRequest = 1 | HighPowerSupply = 0 | InFault = 0  | NRFGR_DisableVolta  = 0
                    {
                        if ((uint)attributeStts.AsObject() != StatusStts.RdY.Key)
                        {
                            attributeStts.ChangeFrom(this, StatusStts.RdY.Key);
                        }
                    }
                    else if ((bits.Get(1)) && (!bits.Get(2)) && (!bits.Get(3)))
                    // ReadyforGatingRequest = 0 | HighPowerSupply = 1 | InFault = 0  | NRFGR_DisableVolta  = 0
                    {
                        if ((uint)attributeStts.AsObject() != StatusStts.Rtr.Key)
                        {
                            attributeStts.ChangeFrom(this, StatusStts.Rtr.Key);
                        }
                    }
                    else if ((bits.Get(1)) && (!bits.Get(2)) && (bits.Get(3)))
                    // ReadyforGatingRequest = 0 | HighPowerSupply = 1 | InFault = 0  | NRFGR_DisableVolta  = 1
                    {
                        // With bits 1 and 3 both set, e.g. 0x000A, Dsb is chosen; 0x0002 gives Rtr
                        // and 0x0008 gives ReF.
                        if ((uint)attributeStts.AsObject() != StatusStts.Dsb.Key)
                        {
                            attributeStts.ChangeFrom(this, StatusStts.Dsb.Key);
                        }
                    }
                    else if ((!bits.Get(1)) && (!bits.Get(2)) && (bits.Get(3)))
                    // ReadyforGatingRequest = 0 | HighPowerSupply = 0 | InFault = 0  | NRFGR_DisableVolta  = 1
                    {
                        if ((uint)attributeStts.AsObject() != StatusStts.ReF.Key)
                        {
                            attributeStts.ChangeFrom(this, StatusStts.ReF.Key);
                        }
                    }
                    else if ((!bits.Get(0)) && (!bits.Get(1)) && (!bits.Get(2)) && (!bits.Get(3)) && (!bits.Get(15)))
                    // ReadyforGatingRequest = 0 | HighPowerSupply = 0 | InFault = 0  | NRFGR_DisableVolta  = 0
                    {
                        if ((uint)attributeStts.AsObject() != StatusStts.Ini.Key)
                        {
                            attributeStts.ChangeFrom(this, StatusStts.Ini.Key);
                        }
                    }
                    else if ((!bits.Get(1)) && (!bits.Get(2)) && (!bits.Get(3)) && (bits.Get(15)))
                    {
                        if ((uint)attributeStts.AsObject() != StatusStts.Ctrls.Key)
                        {
                            attributeStts.ChangeFrom(this, StatusStts.Ctrls.Key);
                        }
                    }
                }

                if (statusCMDAttrib == null)
                {
                    // StatusCMD's displayed value is looked up on first need and then kept.
                    statusCMDAttrib = device.ParametersManager.GetAttribute(@"MDL#DeviceParameters|CFG#UTIL|PRM#StatusCMD|ATB#DisplayedValue");
                }
                // StatusCMD mirrors the Stts displayed text and is written only when the two
                // differ, e.g. after Stts moves from RdY to Error.
                if ((statusCMDAttrib != null) &&
                    (!statusCMDAttrib.AsDisplayedValue().Equals(attributeStts.AsDisplayedValue())))
                {
                    statusCMDAttrib.ChangeFromString(this, attributeStts.AsDisplayedValue());
                }

                #endregion

            }
        }
        #endregion
        #endregion
    }
}
