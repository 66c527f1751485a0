/*
 * Runs the ATS48 drive services against a simulated Modbus drive and checks the model attributes
 * and drive registers that each service leaves behind. The constructor builds the DTM and takes
 * its system, device and function-manager elements. It also routes every dialog through a recorder
 * that answers with the field answer. A test does one of three things: puts a drive file on the
 * line and calls services directly, uses Online for the connect preparation only, or uses Connect
 * for the full polling loops. Every test that calls Connect also calls Disconnect before it
 * returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Xml;
using DD.FM.Architecture;
using GUIManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ATS48DriveV1Services.Common;
using ProtocolsManager.Protocols;
using RENLAVO.SysDev.Architecture;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace DtmTests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so these tests and the
    /// identification tests take turns.
    /// </summary>
    [Collection("ATS48 drive")]
    public class ATS48DriveServicesTests
    {
        /// <summary>
        /// Prefix of the system device's environment configuration, which Env extends with a
        /// "configuration|PRM#parameter|ATB#attribute" path.
        /// </summary>
        private const string Environment = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#";
        /// <summary>
        /// These suffixes are meant for Env; ContinueInLockedMode names an attribute of the
        /// ApplicativeStates configuration itself, with no PRM part.
        /// </summary>
        private const string ConnexionStatus = "ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string SettingPanelStatus = "ApplicativeStates|PRM#SettingPanelStatus|ATB#value";
        private const string ContinueInLockedMode = "ApplicativeStates|ATB#ContinueInLockedMode";
        private const string StatusLabel = "ATVCommandState|PRM#State_CurrentStatusLabel|ATB#command.label";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts its own ATS48 DTM and
        /// shares no model state or drive with another test.
        /// </summary>
        private readonly DtmWrapper dtm = Dtms.Start("ATS48");
        private readonly SystemDeviceBrick system;
        private readonly DeviceBrick device;
        private readonly FunctionsManagerBrick functions;
        /// <summary>
        /// Ids of the dialogs the functions manager raised, in order, so a test can compare the
        /// whole list.
        /// </summary>
        private readonly List<string> dialogs = new List<string>();
        /// <summary>
        /// Returned for every dialog; it stays null unless a test sets it before the dialog is
        /// raised.
        /// </summary>
        private object answer;

        public ATS48DriveServicesTests()
        {
            system = dtm.Element<SystemDeviceBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");
            device = dtm.Element<DeviceBrick>("ATS48#DEV#Drive#DeviceModule.DD.Device");
            functions = dtm.Element<FunctionsManagerBrick>("ATS48#FunctionModule#FunctionModule.DD.UserFunctions");
            // Replaces the dialog handling so that no window opens: the id is recorded and the
            // current answer is returned, whatever the data.
            functions.DialogAnswer = (id, data) =>
            {
                dialogs.Add(id);
                return answer;
            };
        }

        private IAttribute Env(string path)
        {
            return dtm.Attribute(Environment + path);
        }

        private IAttribute Param(string id, string attribute = "Value")
        {
            // Reads from the ActualData configuration of the device parameters; besides Value,
            // tests use DisplayedValue, Status and LongLabel.
            return dtm.Attribute("ATS48#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#ActualData|PRM#" + id + "|ATB#" + attribute);
        }

        private object[] Run(string serviceId, params object[] arguments)
        {
            // The service's result is an object array, which tests compare whole, e.g. with { true
            // }.
            return device.RunSynchronousService(serviceId, arguments);
        }

        private static string Text(string name)
        {
            // Reads the message from the services assembly's resources, so error assertions follow
            // the resource text.
            return new ResourceManager("ATS48DriveV1Services.Properties.Resources", typeof(ATS48DriveV1Services.Common.TransfertService).Assembly).GetString(name);
        }

        private static ushort Register(ModbusDevice drive, int address)
        {
            ushort value;
            // If the register can't be read the assertion fails here, instead of the test
            // comparing an unset value.
            Assert.True(drive.Read(address, out value));
            return value;
        }

        /// <summary>Online without the loops: the drive's connect preparation alone.</summary>
        private ModbusDevice Online()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // The preparation must answer true; the returned drive lets the test set registers
            // afterwards.
            Assert.Equal(new object[] { true }, Run("BeforeConnectedMode"));
            return drive;
        }

        /// <summary>Puts on the line a drive that has only these registers, each at 0.</summary>
        private ModbusDevice DriveWith(params int[] addresses)
        {
            string file = Path.GetTempFileName();
            // Each address gets one Register element at 0, e.g. DriveWith(151) gives a drive with
            // register 151 and no other, so it has no register 5 for ACC.
            File.WriteAllText(file, "<Device address=\"1\">" + string.Concat(addresses.Select(a => "<Register address=\"" + a + "\" value=\"0\"/>")) + "</Device>");
            ModbusDevice drive = dtm.PutDriveOnLine(file);
            File.Delete(file);
            return drive;
        }

        /// <summary>
        /// The model is cast to the valorization Element to reach RemoveChild, which drops the GRP
        /// child with this id from DeviceParameters.
        /// </summary>
        private void RemoveGroup(string id)
        {
            ((ParametersManager.Valorizations.Element)device.ParametersManager.GetModel("DeviceParameters")).RemoveChild("GRP", id);
        }

        /// <summary>Online with the loops, once the refresh of the configuration is done.</summary>
        private void Connect()
        {
            Assert.True(system.Connect());
            // Connect returning true is not enough; the test spins for up to 5 seconds until
            // SettingPanelStatus holds any non-empty value, and fails on timeout.
            Assert.True(SpinWait.SpinUntil(() => Env(SettingPanelStatus).AsString() != "", 5000));
        }

        [Fact]
        public void ConnectingOpensTheLinkAndDisconnectingClosesIt()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            Connect();
            Assert.Equal("ONLINE", Env(ConnexionStatus).AsString());
            // A connection id is present only while online and is emptied again by Disconnect.
            Assert.NotEqual("", Env("DeviceConnexionId|PRM#connexionId|ATB#value").AsString());
            system.Disconnect();
            Assert.Equal("OFFLINE", Env(ConnexionStatus).AsString());
            Assert.Equal("", Env("DeviceConnexionId|PRM#connexionId|ATB#value").AsString());
        }

        [Fact]
        public void InLockedModeTheTopologyAndRefreshAreDisabledWhileOnline()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            // Locked mode is requested before connecting; the test checks at the end that the flag
            // falls back to false after Disconnect.
            Env(ContinueInLockedMode).ChangeFrom(this, true);
            GUIManagerBrick gui = dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single();
            Connect();
            // While online in locked mode, the Topology tab and the refresh function are disabled;
            // Disconnect enables both again.
            Assert.False(gui.TabsPanel.GetPage("System", "TopologyTabPage").Enabled);
            Assert.False(functions.IsFunctionEnabled("RefreshConfiguration"));
            system.Disconnect();
            Assert.True(gui.TabsPanel.GetPage("System", "TopologyTabPage").Enabled);
            Assert.True(functions.IsFunctionEnabled("RefreshConfiguration"));
            Assert.False(Env(ContinueInLockedMode).AsBoolean());
        }

        [Fact]
        public void ADownloadOnlyDriveIsNotConnected()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            // The downgraded DOWNLOAD_ONLY mode makes Connect refuse; Synchronized is set to YES
            // first so the test can see it reset to NO.
            Env("CommunicationMode|PRM#DowngradedCom|ATB#value").ChangeFrom(this, true);
            Env("CommunicationMode|PRM#DowngradedMode|ATB#value").ChangeFrom(this, "DOWNLOAD_ONLY");
            Env("ApplicativeStates|PRM#Synchronized|ATB#value").ChangeFrom(this, "YES");
            Assert.False(system.Connect());
            Assert.Equal("OFFLINE", Env(ConnexionStatus).AsString());
            Assert.Equal("", Env("DeviceConnexionId|PRM#connexionId|ATB#value").AsString());
            Assert.Equal("NO", Env("ApplicativeStates|PRM#Synchronized|ATB#value").AsString());
            // The firmware-version abort message is the only error recorded.
            Assert.Equal(new[] { Text("ERROR_CONNECT_ABORTED_FIRMWARE_VERSION") }, dtm.Kernel.ServicesManager.Errors);
        }

        [Fact]
        public void UploadReadsEveryParameterOfTheDriveShowingItsProgress()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Register 1 becomes parameter Add and register 44 becomes AO after the upload.
            drive.Write(1, 7);
            drive.Write(44, 3);
            List<string> progress = new List<string>();
            // Collects every value written to the progress bar while the upload runs.
            Env("DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value").ValueChanged += (sender, attribute) => progress.Add(attribute.AsString());
            Assert.Equal(new object[] { true }, Run("UploadDevice"));
            Assert.Equal("7", Param("Add").AsString());
            Assert.Equal("3", Param("AO").AsString());
            // The progress bar reaches 97 as its last step and is then reset to 0.
            Assert.Equal("97", progress[progress.Count - 2]);
            Assert.Equal("0", progress.Last());
        }

        [Fact]
        public void AnInterruptedUploadShowsTheDangerScreen()
        {
            // No drive is put on the line, so the upload is interrupted; the danger screen gets {
            // 0 } and must be the only dialog shown.
            answer = new object[] { 0 };
            Assert.Equal(new object[] { false }, Run("UploadDevice"));
            Assert.Equal(new[] { "TransferInterruptionDangerScreen" }, dialogs);
        }

        [Fact]
        public void ConnectingRefreshesTheParametersFromTheDrive()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Register 31 is AC2; since Connect waits for the refresh, AC2 already reads 25 when
            // Connect returns.
            drive.Write(31, 25);
            Connect();
            Assert.Equal("25", Param("AC2").AsString());
            system.Disconnect();
        }

        [Fact]
        public void ParametersSynchroReadsAThirdOfItsGroupAStep()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            drive.Write(5, 25);
            drive.Write(31, 25);
            // The first step reads ACC from register 5 but not yet AC2 from register 31, which
            // keeps its model value 15; after three steps in all, AC2 reads 25.
            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("ParametersSynchro", null));
            Assert.Equal("25", Param("ACC").AsString());
            Assert.Equal("15", Param("AC2").AsString());
            device.ExecuteSynchronousDeviceService("ParametersSynchro", null);
            device.ExecuteSynchronousDeviceService("ParametersSynchro", null);
            Assert.Equal("25", Param("AC2").AsString());
        }

        [Fact]
        public void ParametersSynchroOfADriveWithoutItsGroupReadsNothing()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            RemoveGroup("ModbusSL_ParametersSynchro");
            // The service is built directly to get its Execute result, which is false when its
            // group is missing.
            Assert.Equal(new object[] { false }, new ATS48DriveV1Services.ParametersSynchro.ParametersSynchroDrivev1(device).Execute());
        }

        [Fact]
        public void ParametersSynchroReadsNothingDuringAFactorySetting()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            drive.Write(5, 25);
            // With suspendDuringFCS true the step still answers true but reads nothing, so ACC
            // keeps 15 instead of register 5's 25.
            Env("FCSStates|PRM#suspendDuringFCS|ATB#value").ChangeFrom(this, true);
            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("ParametersSynchro", null));
            Assert.Equal("15", Param("ACC").AsString());
        }

        [Fact]
        public void AStatusWordShowsInTheCommandStatesAfterAPoll()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Register 250 is polled as the status word: 1 shows rdY, with reset allowed and ready
            // for gating, and 0x8001 shows FLT and sets InFault. Polling runs in the background,
            // so each check spins for up to 5 seconds.
            drive.Write(250, 1);
            Connect();
            Assert.True(SpinWait.SpinUntil(() => Env(StatusLabel).AsString() == "rdY", 5000));
            Assert.True(Env("ATVCommandState|PRM#State_ResetAllowed|ATB#command.state").AsBoolean());
            Assert.True(Env("DeviceStates|PRM#ReadyForGatingRequest|ATB#value").AsBoolean());
            drive.Write(250, 0x8001);
            Assert.True(SpinWait.SpinUntil(() => Env(StatusLabel).AsString() == "FLT", 5000));
            Assert.True(Env("DeviceStates|PRM#InFault|ATB#value").AsBoolean());
            system.Disconnect();
        }

        [Fact]
        public void AReadyIdleDriveWithAPreheatInputAllowsPreheat()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Register 38 and parameter LI3 both hold 3. With status 0x0201 and State_IsConnected
            // set, preheating becomes allowed and the power-removal flag stays false.
            drive.Write(38, 3);
            Param("LI3").ChangeFrom(this, 3);
            drive.Write(250, 0x0201);
            Env("ATVCommandState|PRM#State_IsConnected|ATB#command.state").ChangeFrom(this, true);
            Connect();
            Assert.True(SpinWait.SpinUntil(() => Env(StatusLabel).AsString() == "rdY", 5000));
            Assert.True(Env("ATVCommandState|PRM#State_PreheatingAllowed|ATB#command.state").AsBoolean());
            Assert.False(Env("DeviceStates|PRM#NotReadyForGatingRequest_PowerRemoval|ATB#value").AsBoolean());
            system.Disconnect();
        }

        [Fact]
        public void TheDeviceStatesFollowTheDriveAfterAReconnection()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            Connect();
            system.Disconnect();
            // The fault word is written while offline, so InFault can only come from a poll made
            // during the second connection.
            drive.Write(250, 0x8001);
            Assert.True(system.Connect());
            Assert.True(SpinWait.SpinUntil(() => Env("DeviceStates|PRM#InFault|ATB#value").AsBoolean(), 5000));
            system.Disconnect();
        }

        [Fact]
        public void OfflineTheStatusIsNotPolled()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            drive.Write(250, 1);
            // Offline, StatesSynchro answers false and leaves the label empty even though the
            // status word is set.
            Assert.Equal(new object[] { false }, device.ExecuteSynchronousDeviceService("StatesSynchro", null));
            Assert.Equal("", Env(StatusLabel).AsString());
        }

        [Fact]
        public void WhileTheMotorRunsItsParametersAreReadOnlyUntilOffline()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Once status word 3 is polled, In turns read-only; going offline makes it writable
            // again while Add stays read-only.
            drive.Write(250, 3);
            Connect();
            Assert.True(SpinWait.SpinUntil(() => Param("In").GetProperty("ReadOnly").AsBoolean(), 5000));
            system.Disconnect();
            Assert.False(Param("In").GetProperty("ReadOnly").AsBoolean());
            Assert.True(Param("Add").GetProperty("ReadOnly").AsBoolean());
        }

        [Fact]
        public void WithoutItsGroupTheMotorRunningServiceLetsTheDriveGoOffline()
        {
            Online();
            RemoveGroup("MotorRunning_State");
            // The service's result is not checked; the test only shows that Disconnect still
            // reaches OFFLINE after the service ran without its group.
            Run("MotorRunningService");
            system.Disconnect();
            Assert.Equal("OFFLINE", Env(ConnexionStatus).AsString());
        }

        [Fact]
        public void MonitoringRefreshesTheDisplayedValuesAndTheFaultHistory()
        {
            ModbusDevice drive = Online();
            // The raw 123 in register 260 shows as LCr 12.3, register 280 set to 3 shows as DP1_W
            // OCF, and register 285 is copied to EP1_W.
            drive.Write(260, 123);
            drive.Write(280, 3);
            drive.Write(285, 4100);
            Run("Monitoring");
            Assert.Equal("12.3", Param("LCr", "DisplayedValue").AsString());
            Assert.Equal("OCF", Param("DP1_W").AsString());
            Assert.Equal("4100", Param("EP1_W").AsString());
        }

        [Fact]
        public void WhileOnlineMonitoringFollowsTheDriveAndMirrorsItsFaultBits()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            Connect();
            drive.Write(260, 123);
            // Bit 3 of register 254 (value 8) shows as OCF Status "1"; both conditions are polled
            // together for up to 5 seconds.
            drive.Write(254, 1 << 3);
            Assert.True(SpinWait.SpinUntil(() => Param("LCr", "DisplayedValue").AsString() == "12.3" && Param("OCF", "Status").AsString() == "1", 5000));
            system.Disconnect();
        }

        [Fact]
        public void AnEmptyFaultSlotClearsTheLabelOfItsHistory()
        {
            Online();
            // The label is set first so the clearing can be seen: register 280 is 0, which reads
            // as NOF and empties EP1_W's long label.
            Param("EP1_W", "LongLabel").ChangeFrom(this, "old fault");
            Run("Monitoring");
            Assert.Equal("NOF", Param("DP1_W").AsString());
            Assert.Equal("", Param("EP1_W", "LongLabel").AsString());
        }

        [Fact]
        public void MonitoringReadsNothingDuringAFactorySetting()
        {
            ModbusDevice drive = Online();
            drive.Write(260, 123);
            Env("FCSStates|PRM#suspendDuringFCS|ATB#value").ChangeFrom(this, true);
            Run("Monitoring");
            // Nothing is read, so LCr keeps its displayed 0.0 instead of 12.3.
            Assert.Equal("0.0", Param("LCr", "DisplayedValue").AsString());
        }

        [Fact]
        public void AParameterSetInTheModelIsWrittenToTheDriveAndSaved()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            Param("ACC").ChangeFrom(this, 33);
            // The service takes the parameter's parent element; it writes 33 to register 5 and
            // leaves 2 in register 151.
            Assert.Equal(new object[] { true }, Run("WriteSynchronizedParameter", Param("ACC").Parent));
            Assert.Equal(33, Register(drive, 5));
            Assert.Equal(2, Register(drive, 151));
        }

        [Fact]
        public void AParameterOutsideTheDownloadGroupIsNotWritten()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            Param("Add").ChangeFrom(this, 9);
            // Add is outside the download group, so the service answers false and register 1 keeps
            // its 1.
            Assert.Equal(new object[] { false }, Run("WriteSynchronizedParameter", Param("Add").Parent));
            Assert.Equal(1, Register(drive, 1));
        }

        [Fact]
        public void AParameterTheDriveRefusesIsReportedUnwrittenAndKeepsItsValue()
        {
            // The drive has no register 5, so the write of ACC fails; the model keeps 33 rather
            // than going back to the old value.
            DriveWith(151);
            Param("ACC").ChangeFrom(this, 33);
            Assert.Equal(new object[] { false }, Run("WriteSynchronizedParameter", Param("ACC").Parent));
            Assert.Equal("33", Param("ACC").AsString());
        }

        private TransfertTool Tool()
        {
            // The tool is built directly with a null last argument, and it needs its communication
            // service instance before any transfer; the assertion stops the test if that lookup
            // fails.
            TransfertTool tool = new TransfertTool(device, system, (ATS48ParameterManager.IATS48ParameterManagerPort)device.ParametersManager, null);
            Assert.True(tool.GetCommunicationServiceInstance());
            return tool;
        }

        [Fact]
        public void AFailedTransferUnlocksTheDriveAndAnUnlockedDriveGetsNoFactorySetting()
        {
            ModbusDevice drive = DriveWith(151);
            // On a drive with register 151 only, the download fails and register 151 is left at 0.
            // SendFactorySetting then answers false and leaves 151 at 0. A drive with register 130
            // only gives the same result for 130.
            Assert.False(Tool().LaunchDownloadFromGroup(device.ParametersManager.GetModel("DeviceParameters").GetGroup("ModbusSL_DownloadDevice"), ""));
            Assert.Equal(0, Register(drive, 151));
            Assert.False(Tool().SendFactorySetting());
            Assert.Equal(0, Register(drive, 151));
            drive = DriveWith(130);
            Assert.False(Tool().SendFactorySetting());
            Assert.Equal(0, Register(drive, 130));
        }

        [Fact]
        public void TheSpecialWriteSendsTheValueOnlyOnline()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            Param("In").ChangeFrom(this, 300);
            // Offline, the special write answers false and register 3 keeps 170; after
            // BeforeConnectedMode, the same call writes 300.
            Assert.Equal(new object[] { false }, Run("ATS48SpecialWriteParameters", Param("In").Parent));
            Assert.Equal(170, Register(drive, 3));
            Assert.Equal(new object[] { true }, Run("BeforeConnectedMode"));
            Assert.Equal(new object[] { true }, Run("ATS48SpecialWriteParameters", Param("In").Parent));
            Assert.Equal(300, Register(drive, 3));
        }

        [Fact]
        public void CommandServicesLeaveTheCommandWordsTheySend()
        {
            ModbusDevice drive = Online();
            // Traced words: connect puts 0x9012 in register 150; preheat puts 0x0400 in 151, motor
            // 2 makes it 0x0420 and inhibit (with State_InhibitState set first) 0x0C20. Coast stop
            // keeps 0x9012 in 150 and gives 0x0820 in 151. Reset gives 0x9092 in 150. Disconnect
            // gives 0x9110 in 150 and clears 151.
            Assert.Equal(new object[] { true }, Run("ConnectCommandService"));
            Assert.Equal(0x9012, Register(drive, 150));
            Run("PreheatingCommandService");
            Assert.Equal(0x0400, Register(drive, 151));
            Run("Motor2CommandService");
            Assert.Equal(0x0420, Register(drive, 151));
            Env("ATVCommandState|PRM#State_InhibitState|ATB#command.state").ChangeFrom(this, true);
            Run("InhibitProtectionCommandService");
            Assert.Equal(0x0C20, Register(drive, 151));
            Assert.Equal(new object[] { true }, Run("CoastStopCommandService"));
            Assert.Equal(0x9012, Register(drive, 150));
            Assert.Equal(0x0820, Register(drive, 151));
            Assert.Equal(new object[] { true }, Run("ResetCommandService"));
            Assert.Equal(0x9092, Register(drive, 150));
            Assert.Equal(new object[] { true }, Run("DisconnectCommandService"));
            Assert.Equal(0x9110, Register(drive, 150));
            Assert.Equal(0, Register(drive, 151));
        }

        [Fact]
        public void TheCommandBarMarksControlTakenUntilItIsReleased()
        {
            ModbusDevice drive = Online();
            // Commands go through the command bar instead of Run, and the bar sets and clears the
            // State_IsConnected flag.
            DeviceView.DTMCommandBar bar = dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single().CommandBar;
            IAttribute taken = Env("ATVCommandState|PRM#State_IsConnected|ATB#command.state");
            bar.Run("ConnectCommandService");
            Assert.True(taken.AsBoolean());
            // While control is taken, CloseDTMWindowService answers "False" after the OK dialog;
            // once control is released it answers "True".
            answer = DD.FM.MsgBt.OK;
            Assert.Equal("False", system.RunSynchronousService("CloseDTMWindowService")[0]);
            // Answer returned to any dialog raised by releasing control through the bar.
            answer = new object[] { 1 };
            bar.Run("DisconnectCommandService");
            Assert.False(taken.AsBoolean());
            Assert.Equal("True", system.RunSynchronousService("CloseDTMWindowService")[0]);
        }

        [Fact]
        public void StopIsSentOnlyWhileTheMotorRuns()
        {
            ModbusDevice drive = Online();
            // Register 151 is preset to 0x0400. With State_Running false, Stop answers false and
            // register 150 stays 0; once the flag is set, Stop writes 0x1000 to 150 and clears
            // 151.
            drive.Write(151, 0x0400);
            Assert.Equal(new object[] { false }, Run("StopCommandService"));
            Assert.Equal(0, Register(drive, 150));
            Env("ATVCommandState|PRM#State_Running|ATB#command.state").ChangeFrom(this, true);
            Assert.Equal(new object[] { true }, Run("StopCommandService"));
            Assert.Equal(0x1000, Register(drive, 150));
            Assert.Equal(0, Register(drive, 151));
        }

        [Fact]
        public void TheServiceToolAnswersTrueOnceConnected()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            // A drive on the line is enough here; BeforeConnectedMode is not run.
            Assert.True(new ATS48DriveV1Services.Command.ServiceTool(device).Connect());
        }

        [Fact]
        public void OfflineCommandsAreNotSent()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Without BeforeConnectedMode, the connect command answers false and register 150
            // stays 0.
            Assert.Equal(new object[] { false }, Run("ConnectCommandService"));
            Assert.Equal(0, Register(drive, 150));
        }

        [Fact]
        public void OfflineProjectsHideFactorySettingsAndMacroConfigurations()
        {
            // The service returns two string arrays: in the offline-project phase the second array
            // names the two functions to hide, and in the configuration phase both arrays are
            // empty.
            Assert.Equal(new object[] { new string[0], new[] { "SetFactorySettings", "SetMacroConfigurations" } }, Run("GetFunctionsIdToHideOrShow", FdtDtmContextPhase.OfflineProject));
            Assert.Equal(new object[] { new string[0], new string[0] }, Run("GetFunctionsIdToHideOrShow", FdtDtmContextPhase.Configuration));
        }

        private string Printed(string group, string column)
        {
            // The service returns the table as an XML string. The first Row's Cell whose column
            // attribute is eFdtDocVariable_ plus the column name is read, and a missing cell
            // throws a NullReferenceException on InnerText.
            XmlDocument table = new XmlDocument();
            table.LoadXml((string)Run("GetParameterTableToPrint", "MDL#DeviceParameters|" + group)[0]);
            return table.SelectSingleNode("Table/Row/Cell[@column='eFdtDocVariable_" + column + "']").InnerText;
        }

        [Fact]
        public void PrintedTablesShowTheColumnsOfTheirDataSource()
        {
            // The first printed parameter row is In, with minimum 68, value 170, no unit and not
            // modified.
            Assert.Equal("68", Printed("GRP#ParametersListDataSources", "MinValue"));
            Assert.Equal("In", Printed("GRP#ParametersListDataSources", "Code"));
            Assert.Equal("170", Printed("GRP#ParametersListDataSources", "Value"));
            Assert.Equal("", Printed("GRP#ParametersListDataSources", "Unit"));
            Assert.Equal("False", Printed("GRP#ParametersListDataSources", "Modified"));
            // Changing In through its string form updates both the printed value and the Modified
            // column.
            Param("In").ChangeFromString(this, "200");
            Assert.Equal("200", Printed("GRP#ParametersListDataSources", "Value"));
            Assert.Equal("True", Printed("GRP#ParametersListDataSources", "Modified"));
            // Fault rows print NOF with an empty minimum. A nested group is reached by appending
            // its GRP path, and its first row prints the label INH with an empty value.
            Assert.Equal("NOF", Printed("GRP#FaultDataSources", "Value"));
            Assert.Equal("", Printed("GRP#FaultDataSources", "MinValue"));
            Assert.Equal("", Printed("GRP#FaultDataSources|GRP#FaultDataSources.TVFault.Board", "Value"));
            Assert.Equal("INH", Printed("GRP#FaultDataSources|GRP#FaultDataSources.TVFault.Board", "Label"));
        }
    }
}
