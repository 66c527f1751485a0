/*
 * Polls the ATS48 drive for its status words and mirrors them onto GUI state attributes. DoExecute
 * runs only when the system is ONLINE and no FCS suspends polling. It reads IOL, ETI2, ETI and EtA
 * through the base class's communication service, stores IOL into the parameter manager, calls
 * UpdateStatus when the EtA read succeeds, and then disconnects. UpdateStatus splits each word
 * into bits and combines them with the LI3/LI4 terminal assignments and the locked-mode flag. From
 * these it writes command-panel states, device-state attributes and the status and fault labels.
 * Most of these attributes are resolved once at construction; the device-state ones are gathered
 * into a dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ATS48DriveV1Services.Common;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Modules.Kernel;
using GUILibraryInterfaces.Extensions;
using GUILibraryInterfaces.GUIDevice;
using ParametersManager.Architecture;
using ParametersManager.IO;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Parameters.Enums;
using System.Resources;
using Linker.Framework.Attributes;
using Linker.Framework.Model;

namespace ATS48DriveV1Services.StatesSynchro
{
    /// <summary>
    /// IsPowerOn and the cached locked-mode attribute persist between polls; every other value is
    /// recomputed from the words read on each call.
    /// </summary>
    [DefaultService(true)]
    public class StatesSynchroDrivev1 : TransfertService
    {
        #region Constants

        public const string STATES_SYNCHRO_ACTION_ID = "SynchroStates";
        private const string ENVIRONEMENT_MODEL_ID = "Environment";
        private const string DEVICE_STATES_CONFIG = "DeviceStates";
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
        private const string LOCAL_STOP = "LocalStop";


        #endregion

        #region Private Fields

        /// <summary>
        /// Parameter names that Initialize looks up in the Environment model's DeviceStates
        /// configuration; only the names found there become keys of statusAttributes.
        /// </summary>
        private readonly string[] DEVICE_STATES = new[]
            {
                MEMO_IN_PROGRESS, 
                HIGH_POWER_SUPPLY,
                MOTOR_RUNNING,
                CURRENT_INJECTION,
                RUNNING_FORWARD,
                IN_FAULT, 
                FAULT_DETAILS,
                FAULT_RESET_ALLOWED,
                DEVICE_CONTROLED_BY_ANOTHER_PS3,
                DEVICE_CONTROLED_BY_PS3,
                LOCAL_MODE_FORCED,
                READY_FOR_GATING_REQUEST, 
                DISABLE_VOLTA,
                DC_STOP,
                FAST_STOP, 
                POWER_REMOVAL,
                VELOCITY,
                LOCAL_STOP  
            };

       /// <summary>
        /// Dictionnaire regroupant les attributs de devicestates à synchroniser des IHM
        /// </summary>
        private Dictionary<string,IAttribute> statusAttributes;
        private IAttribute stateIsConnected;
        private IAttribute commandDisconnect;
        private IAttribute localForcing;
        private IAttribute stopEnable;
        private IAttribute runAllowed;
        private IAttribute running;
        private IAttribute activeAllowed;
        private IAttribute localStop;
        private IAttribute statusLabel;
        private IAttribute faultLabel;
        private IAttribute resetAllowed;
        private BooleanAttribute fcsInProgress;
        /// <summary>
        /// Set by each UpdateStatus from EtA bit 4 and kept until the next poll.
        /// </summary>
        bool IsPowerOn = false;

        private IAttribute preheatingAllowed;
        private IAttribute preheatingState;
        private IAttribute coastStopAllowed;    // CoastStopAllowed
        private IAttribute inhibitAllowed;
        private IAttribute motor2Allowed;

        private IAttribute motor2State;

        private IAttribute continueLockedModeAtt; // ApplicativeState::ContinueInLockedMode


        #endregion

        #region Public Constructor

        public StatesSynchroDrivev1(IDeviceBrick serviceOwner)
            : base("StatesSynchro", serviceOwner)
        {

            // Command-panel attributes all come from the root device's extra data and are fetched
            // once here, so every poll reuses the same references.
            fcsInProgress = (BooleanAttribute)systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value");
            stateIsConnected = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
            commandDisconnect = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state");
            runAllowed = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_RunAllowed|ATB#command.state");
            stopEnable = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state");
            running = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state");
            localForcing = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state");
            localStop = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state");
            resetAllowed = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_ResetAllowed|ATB#command.state");
            statusLabel = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentStatusLabel|ATB#command.label");
            faultLabel = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentFaultLabel|ATB#command.label");
            activeAllowed = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_ActiveCommandAllowed|ATB#command.state");

            preheatingAllowed = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_PreheatingAllowed|ATB#command.state");
            preheatingState = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_PreheatingState|ATB#command.state");
            coastStopAllowed = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_CoastStopAllowed|ATB#command.state");
            inhibitAllowed = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_InhibitAllowed|ATB#command.state");
            motor2Allowed = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_Motor2Allowed|ATB#command.state");
            motor2State = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_Motor2State|ATB#command.state");

            // Must exist before Initialize, which fills it.
            statusAttributes = new Dictionary<string, IAttribute>();

            Initialize();
        }

        #endregion

        #region Service called method
        /// <summary>
        /// Releases the drive connection through the tool only if a communication service is held,
        /// then lets the base class finish.
        /// </summary>
        public override void EndExecute()
        {
            if (communicationService != null)
            {
                transfertTool.Disconnect();
            }
            base.EndExecute();
        }
        #endregion
        #region Private methods

        /// <summary>
        /// BitConverter.GetBytes gives the uint's bytes in machine order and BitArray numbers bits
        /// from the lowest bit of the first byte, so on a little-endian machine Get(n) is bit n of
        /// the word; e.g. etaStatus 0x8003 sets bits 0, 1 and 15, giving ready, motor running and
        /// in fault.
        /// </summary>
        private void UpdateStatus(uint etaStatus, uint etiStatus, uint eti2Status)
        {

            // ETA Status


            Byte[] statusWordByte = BitConverter.GetBytes(etaStatus);
            BitArray statusBitArray = new BitArray(statusWordByte);

            //Emission de l'état des service de devicestates en utilisant les données issues d'ECI, EtA, ETI, ETI2
            bool readyForGatingRequest = statusBitArray.Get(0);
            bool isMotorRunning = statusBitArray.Get(1);
            bool isCurrentInjection = statusBitArray.Get(2);
            bool isPreheating = statusBitArray.Get(3);
            // A set bit 4 means no line power, hence the inversion; bits 5, 6, 7 and 9 are
            // inverted the same way.
            IsPowerOn = !statusBitArray.Get(4);
            bool readyForGatingRequestDisableVolta = !statusBitArray.Get(5);
            bool readyForGatingRequestDCStop = !statusBitArray.Get(6);
            bool readyForGatingRequestFastStop = !statusBitArray.Get(7);

            bool notReadyForGatingRequestPowerRemoval = !statusBitArray.Get(9);

            bool inFault = statusBitArray.Get(15);

            // IO Status ==> ICO
            var ioStatus = ATS48ParamMng.GetValue("IOL").AsBytes();

            BitArray ioStatusBitArray = new BitArray(ioStatus);

            // Bit 7 clear selects the terminal local stop.
            bool useTermLocalStop = !ioStatusBitArray.Get(7);
            bool useHmiLocalStop = ioStatusBitArray.Get(6);

            // ETI 
            statusWordByte = BitConverter.GetBytes(etiStatus);
            statusBitArray = new BitArray(statusWordByte);

            // Connection state comes from the GUI attribute, not from the ETI bits.
            bool isConnected = stateIsConnected.AsBoolean();

            bool commandDisconnectV = statusBitArray.Get(0);
            bool commandLocalForced = statusBitArray.Get(1);
            bool commandReset = statusBitArray.Get(2);
            var commandPreheating_Active = statusBitArray.Get(3);
            bool commandCoastStopActive = statusBitArray.Get(4); // commssurve
            bool commandFastStopActive = statusBitArray.Get(5); // commssurve
            bool commandDCInjStopActive = statusBitArray.Get(6); // commssurve
            bool commandDecelerate = statusBitArray.Get(7);
            bool commandHold = statusBitArray.Get(8);
            bool commandObstacleDetection = statusBitArray.Get(9);
            bool commandStopFromMaintain = statusBitArray.Get(10);
            bool commandLocalStop = statusBitArray.Get(11);
            bool commandRun = statusBitArray.Get(12); 
            bool configurationBlockedBecauseRunning = statusBitArray.Get(13);
            bool configurationBlockedBecauseUpdating = statusBitArray.Get(14);
              
            // Eti 2
            statusWordByte = BitConverter.GetBytes(eti2Status);
            statusBitArray = new BitArray(statusWordByte);

            // Only bits 12 and 13 of ETI2 are used.
            bool m2isActive = statusBitArray.Get(13);
            bool crcError = statusBitArray.Get(12);

            // Get terminal configuration states

            string li3Conf = ATS48ParamMng.GetValueAsString("LI3");
            string li4Conf = ATS48ParamMng.GetValueAsString("LI4");

            // A function counts as configured when either LI3 or LI4 holds its code, e.g. LI3 =
            // "LIH" enables preheating whatever LI4 holds.
            bool preheatingConfigured = li3Conf == "LIH" ||
                                        li4Conf == "LIH";

          bool inhibitionConfigured = li3Conf == "LII" ||
                                        li4Conf == "LII";

            bool motor2Configured = li3Conf == "LIS" ||
                                        li4Conf == "LIS";

            // Resolved on the first poll and reused on later ones.
            if (continueLockedModeAtt == null)
            {
                var _paramBrick =
                    kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");

                continueLockedModeAtt = _paramBrick.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ContinueInLockedMode");
            }
            bool continueInLockedMode = continueLockedModeAtt.AsBoolean();

            //Valeur de cette variable est prise depuis l'ATS communication stop from maintain qui ne contient pas la bonne valeur en maitenance.
            bool isStopFromMaintainMirror = isMotorRunning ||     //isMotorRunning commande 0
                                            isPreheating ||       //preheatingActive
                                            commandRun ||
                                            commandDecelerate ||
                                            commandHold ||
                                            commandObstacleDetection ||
                                            commandStopFromMaintain ||
                                            commandDisconnectV || 
                                            commandLocalForced ||
                                            commandReset ||
                                            commandLocalStop;

            // Follows the terminal selection from IOL, not the ETI local-stop bit, which feeds the
            // LOCAL_STOP device state below.
            ChangeState(localStop, useTermLocalStop);

            //MAJ des états de l interface----------------------------------
            ChangeState(localForcing, commandLocalForced);


            // Reset-allowed follows the EtA ready bit, while FAULT_RESET_ALLOWED below follows ETI
            // bit 2.
            ChangeState(resetAllowed, readyForGatingRequest);
            // Preheat is allowed only when connected, idle, preheat mapped to LI3 or LI4, and
            // either ready, stopped, not injecting, fault-free and powered, or already preheating.
            ChangeState(preheatingAllowed, (isConnected && !isStopFromMaintainMirror && preheatingConfigured && (((readyForGatingRequest && !isMotorRunning) && !isCurrentInjection && !inFault && IsPowerOn) ? true : isPreheating)));
            ChangeState(preheatingState, isPreheating);
            ChangeState(coastStopAllowed, isConnected);
            ChangeState(inhibitAllowed, isConnected && inhibitionConfigured);
            ChangeState(motor2Allowed, isConnected && !isStopFromMaintainMirror && motor2Configured);
            ChangeState(motor2State, m2isActive);

            // Run is offered only with line power, no fault, nothing active and the locked-mode
            // flag clear; e.g. powered and idle but ContinueInLockedMode true gives false.
            ChangeState(runAllowed, IsPowerOn && !inFault && !isStopFromMaintainMirror && !continueInLockedMode);
            ChangeState(activeAllowed, isStopFromMaintainMirror == false);
            // Set motor running information
            ChangeState(running, isStopFromMaintainMirror);
            // isStopFromMaintainMirror already ORs every other bit tested here, so this always
            // yields the same value as the running state.
            ChangeState(stopEnable, (isStopFromMaintainMirror || commandDecelerate || commandHold || commandStopFromMaintain || commandRun ? true : commandDisconnectV));

            // Get statuses from bitarray
            ChangeAttributeValue(LOCAL_STOP, commandLocalStop);
            ChangeAttributeValue(IN_FAULT, inFault);
            ChangeAttributeValue(HIGH_POWER_SUPPLY, IsPowerOn);
            ChangeAttributeValue(POWER_REMOVAL, notReadyForGatingRequestPowerRemoval);
            // Driven by the inverse of ETI2 bit 12, so it is true whenever that bit is clear.
            ChangeAttributeValue(RUNNING_FORWARD, !crcError);
            ChangeAttributeValue(LOCAL_MODE_FORCED, commandLocalForced);
            ChangeAttributeValue(READY_FOR_GATING_REQUEST, readyForGatingRequest);
            ChangeAttributeValue(MOTOR_RUNNING, isStopFromMaintainMirror);
            ChangeAttributeValue(FAULT_RESET_ALLOWED, commandReset);

            if (isConnected)
            {
                // The disconnect command state is set to true unless ETI bits 13 and 14 are both
                // set; this method never sets it back to false.
                if (!(configurationBlockedBecauseRunning && configurationBlockedBecauseUpdating))
                {
                    ChangeState(commandDisconnect, true);
                }
            }
            //motor started service
            
            if (device.SynchronousServiceExists("MotorRunningService"))
            {
              // Invoked on every poll that gets here, whatever the motor state, when the device
              // offers the service.
              device.ExecuteSynchronousDeviceService("MotorRunningService", null);
            }

            IParameter ETAModelBF = (IParameter)ATS48ParamMng.GetElementByMnemo("EtA");

            // The enum attribute is taken from the device's own parameter manager at the path of
            // EtA's Value attribute, so its code-to-display table supplies the label texts.
            var ETAModelBF_READ = (Int16EnumAttribute)(device.ParametersManager.GetAttribute(ETAModelBF.GetAttribute("Value").Path));
            // Starts from the no-line-power text; the tests below override it in order and the
            // last match wins. Fault beats HMI local stop, which beats preheat, motor 2, coast
            // stop, stop-from-maintain, obstacle detection and the power/ready states; e.g.
            // powered, ready and in fault yields "FLT".
            string StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("nLP");




            if (!IsPowerOn)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("nLP"); // no line power


            if (IsPowerOn && !readyForGatingRequest)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("nSt"); // not ready


            if (IsPowerOn && readyForGatingRequest)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("rdY");


            if (commandObstacleDetection)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("ACC");


            if (commandStopFromMaintain)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("dEC");


            if (commandCoastStopActive)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("rUn");


            if (m2isActive)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("tbS");


            if (isPreheating)
                StatusLabel = "HEA"; // Preheat_Active does not exists in the displayed values list


            if (commandLocalStop)
                StatusLabel = ETAModelBF_READ.GetDisplayedValueFromCode("CLI"); // Stop from HMI


            if (inFault)
                StatusLabel = "FLT"; // Fault selected

            StatusDisplayForCommandPanel(StatusLabel);

            IParameter LFtModelBF = (IParameter)ATS48ParamMng.GetElementByMnemo("LFt");

            var LFtModelBF_READ = (Int16EnumAttribute)(device.ParametersManager.GetAttribute(LFtModelBF.GetAttribute("Value").Path));
            // Without a fault the label is the displayed text of code "NOF"; with a fault it is
            // the current displayed LFt value.
            string FaultLabel = LFtModelBF_READ.GetDisplayedValueFromCode("NOF");


            if (inFault)
                FaultLabel = LFtModelBF.GetAttribute("Value").AsDisplayedValue(); // Last fault

            FaultDisplayForCommandPanel(FaultLabel);
            
        }

        /// <summary>
        /// Writes only attributes that Initialize registered: unknown ids are ignored, and an equal
        /// string form skips the write.
        /// </summary>
        private void ChangeAttributeValue(string attributeId, object value)
        {
            if (this.statusAttributes.ContainsKey(attributeId) && statusAttributes[attributeId].AsString() != value.ToString())
            {
                this.statusAttributes[attributeId].ChangeFrom(this, value);
            }
        }

        /// <summary>
        /// An empty string is not written, so the panel keeps its previous label;
        /// FaultDisplayForCommandPanel follows the same rule.
        /// </summary>
        private void StatusDisplayForCommandPanel(string state)
        {
            if (state != string.Empty)
            {
                this.statusLabel.ChangeFrom(this, state);
            }
        }

        private void FaultDisplayForCommandPanel(string state)
        {
            if (state != string.Empty)
            {
                this.faultLabel.ChangeFrom(this, state);
            }
        }

        /// <summary>
        /// Registers the value attribute of each DEVICE_STATES name found in the DeviceStates
        /// configuration and skips missing names, leaving the rest usable. Returns true only when
        /// every name was found; a missing manager or model returns false with the dictionary
        /// empty.
        /// </summary>
        private bool Initialize()
        {
            ParametersManager.Architecture.IParametersManagerPort _paramManager = systemDevice.ExtraDataParametersManager;
            bool isInitialized = false;

            if (_paramManager != null)
            {
                IModel model = _paramManager.GetModel(ENVIRONEMENT_MODEL_ID);
                if (model != null)
                {
                    IConfiguration _confDeviceStates = model.GetConfiguration(DEVICE_STATES_CONFIG);
                    bool allDefined = true;
                    foreach (var ds in DEVICE_STATES)
                    {
                        var parameter = _confDeviceStates.GetParameter(ds);
                        if (parameter != null)
                        {
                            statusAttributes.Add(ds, parameter.GetAttribute("value"));
                        }
                        else
                        {
                            allDefined = false;
                        }
                    }

                    isInitialized = allDefined;
                }
            }

            return isInitialized;
        }

        #endregion
        #region Service Called Method

        #endregion
        /// <summary>
        /// Returns { false } without touching the drive when not ONLINE or while suspendDuringFCS
        /// is true, and also when no communication service can be obtained. After a poll it returns
        /// { true }, even if some reads failed.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            Stopwatch localStopWatch = new Stopwatch();

            localStopWatch.Start();
            // Control if a fcs for altivar is not in progress
            ushort status = 0;
            bool isError = false;
            uint ETA = 0;
            uint ETI = 0;
            uint ETI2 = 0;
            bool success;

            if (!CheckConStatus() || fcsInProgress.Value)
            {
                object[] result = { isError };
                return result;
            }
            // Asks the tool for an instance when none is held; if none results, the call falls
            // through to the false result.
            if (communicationService == null)
                transfertTool.GetCommunicationServiceInstance();
            if (communicationService != null)
            {
                // One status variable is reused for every read; each word is copied only when its
                // own read succeeds, so a failed read leaves that word at 0.
                success = communicationService.ReadParameter("IOL", ref status);
                if (success)
                {
                    ATS48ParamMng.SetValue("IOL", this, uint.Parse(status.ToString()));
                }

                success = communicationService.ReadParameter("ETI2", ref status);
                if (success)
                {
                    ETI2 = uint.Parse(status.ToString());
                }

                success = communicationService.ReadParameter("ETI", ref status);
                if (success)
                {
                    ETI = uint.Parse(status.ToString());
                }

                success = communicationService.ReadParameter("EtA", ref status);
                if (success)
                {
                    ETA = uint.Parse(status.ToString());
                }

                // success here reflects only the EtA read, so UpdateStatus runs with ETI or ETI2
                // at 0 if those reads failed, and is skipped if EtA failed.
                if (success)
                {
                    UpdateStatus(ETA, ETI, ETI2);
                }

                success = true;
                // The connection is released after every poll that reaches the drive.
                transfertTool.Disconnect();
                localStopWatch.Stop();
                localStopWatch.Reset();
                object[] result = { success };
                return result;
            }
            object[] finalresult = { isError };
            return finalresult;

        }

    }
}
