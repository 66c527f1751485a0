/*
 * Exercises the drive services of a device brick against a simulated Modbus drive started by
 * PutDriveOnLine: connecting and polling, the service-tools communication object, command
 * services, synchronized writes, refresh and download, monitoring, fault history, and parameter
 * and state synchronisation. xUnit builds a new instance for each test, so each test gets its own
 * DtmWrapper from the field initialiser. The Collection attribute puts this class in the same
 * collection as the functions tests, so xUnit runs them one at a time rather than in parallel. The
 * constructor replaces the function manager's dialog answer with a hook that records each dialog
 * id, so tests can assert which dialogs appeared. Online puts the drive on the line and only sets
 * the connection status, so no polling runs while a test calls services directly.
 */
extern alias ZephyrTools;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommunicationService;
using DD.FM.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ProtocolsManager.Architecture;
using ProtocolsManager.Protocols;
using RENLAVO.SysDev.Architecture;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace DtmTests
{
    [Collection("Zephyr drive")]
    public class ZephyrDriveServicesTests
    {
        /// <summary>
        /// Prefix of the environment configuration in the system device's extra-data model; Env
        /// appends the rest of a path to it.
        /// </summary>
        private const string Environment = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#";
        /// <summary>
        /// Connection status attribute; tests force it to ONLINE or check it against OFFLINE.
        /// </summary>
        private const string ConnexionStatus = "ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private readonly DtmWrapper dtm = Dtms.Start("ATS22");
        private readonly SystemDeviceBrick system;
        private readonly DeviceBrick device;
        private readonly List<string> dialogs = new List<string>();

        public ZephyrDriveServicesTests()
        {
            system = dtm.Element<SystemDeviceBrick>("ATS22#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");
            device = dtm.Element<DeviceBrick>("ATS22#DEV#Drive#DeviceModule.DD.Device");
            // Every function-manager dialog is recorded instead of shown, and each one gets an
            // answer array holding 0.
            dtm.Element<FunctionsManagerBrick>("ATS22#FunctionModule#FunctionModule.DD.UserFunctions").DialogAnswer = (id, data) =>
            {
                dialogs.Add(id);
                return new object[] { 0 };
            };
        }

        private IAttribute Env(string path)
        {
            return dtm.Attribute(Environment + path);
        }

        /// <summary>An attribute of a drive parameter, e.g. Param("Conf|PRM#In").</summary>
        private IAttribute Param(string path, string attribute = "Value")
        {
            return dtm.Attribute("ATS22#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#" + path + "|ATB#" + attribute);
        }

        private IParameter Parameter(string path)
        {
            // The attribute's Parent is the parameter that owns it; the cast fails if the path
            // does not end at a parameter.
            return (IParameter)Param(path).Parent;
        }

        private object[] Run(string serviceId, params object[] arguments)
        {
            // Returns the service's whole result array, which tests compare as a unit, such as {
            // true } or { true, false }.
            return device.RunSynchronousService(serviceId, arguments);
        }

        private static ushort Register(ModbusDevice drive, int address)
        {
            ushort value;
            // A failed register read fails the test at once instead of returning a default value.
            Assert.True(drive.Read(address, out value));
            return value;
        }

        /// <summary>The drive on the line and the environment ONLINE, without the loops.</summary>
        private ModbusDevice Online()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            // Only the status attribute is set, unlike system.Connect, which the first test shows
            // also uploads the parameters and starts polling.
            Env(ConnexionStatus).ChangeFrom(this, "ONLINE");
            return drive;
        }

        [Fact]
        public void ConnectingUploadsTheParametersAndPollsTheStatusWord()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            Assert.True(system.Connect());
            Assert.Equal("ONLINE", Env(ConnexionStatus).AsString());
            // Upload and polling run in the background, so the test waits up to five seconds for
            // the polled value instead of reading it straight away.
            Assert.True(SpinWait.SpinUntil(() => Param("Set|PRM#ttO").AsString() == "200", 5000));
            Assert.Equal("15", Param("Conf|PRM#In").AsString());
            // Writing the status register makes the next poll report Error and set the fault
            // state, as the following two assertions require.
            drive.Write(256, 4);
            Assert.True(SpinWait.SpinUntil(() => Param("UTIL|PRM#Stts").AsString() == "Error", 5000));
            Assert.True(Env("DeviceStates|PRM#InFault|ATB#value").AsBoolean());
            system.Disconnect();
            Assert.Equal("OFFLINE", Env(ConnexionStatus).AsString());
        }

        [Fact]
        public void WhileOnlineMonitoringFollowsTheDrive()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            Assert.True(system.Connect());
            drive.Write(300, 123);
            drive.Write(311, 3);
            // Register 300 holds 123 and the displayed value asserted is 12.3, so the monitored
            // value is shown divided by ten.
            Assert.True(SpinWait.SpinUntil(() => Param("SUP|PRM#StPr", "DisplayedValue").AsString() == "12.3" && Param("SUP|PRM#LF1").AsString() == "OCF", 5000));
            system.Disconnect();
        }

        [Fact]
        public void TheFactoryToolReadsAndWritesTheDrive()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            ICommunicationService tool = ZephyrTools::ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(device);
            ushort value = 0;
            // ILt is read through the tool from its register; the drive file provides 300.
            Assert.True(tool.ReadParameter(Parameter("Set|PRM#ILt"), ref value));
            Assert.Equal(300, value);
            object status = null;
            // A register given as an address string comes back as four-digit text, here 0001 for
            // register 256.
            Assert.True(tool.ReadParameter("256", ref status));
            Assert.Equal("0001", status);
            // Writing -1 reaches register 9 as 0xFFFF, the same 16 bits read as an unsigned value.
            Param("Adj|PRM#bSt").ChangeFrom(this, -1);
            Assert.True(tool.WriteParameter(Parameter("Adj|PRM#bSt"), Param("Adj|PRM#bSt")));
            Assert.Equal(0xFFFF, Register(drive, 9));
            tool.Disconnect();
        }

        [Fact]
        public void TheToolsMultipleWriteSendsEveryValue()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            ZephyrModbusDeviceService.CommunicationServiceTool tool = (ZephyrModbusDeviceService.CommunicationServiceTool)ZephyrTools::ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(device);
            // Starting at ttO's register 257, the two values land in the consecutive registers 257
            // and 258.
            Assert.True(tool.WriteMultipleParameters(Parameter("Set|PRM#ttO"), new ushort[] { 201, 202 }));
            Assert.Equal(new ushort[] { 201, 202 }, new[] { Register(drive, 257), Register(drive, 258) });
            tool.Disconnect();
        }

        [Fact]
        public void WithoutADriveTheToolReadsNothing()
        {
            ICommunicationService tool = ZephyrTools::ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(device);
            ushort value = 7;
            // With no drive on the line the read fails and leaves the ref argument at its previous
            // value of 7.
            Assert.False(tool.ReadParameter(Parameter("Set|PRM#ILt"), ref value));
            Assert.Equal(7, value);
        }

        [Fact]
        public void CommandServicesWriteCtrLAndTheControlRegister()
        {
            ModbusDevice drive = Online();
            // Connect writes 1 to register 430 and mirrors it in CtrL; stop and reset each write
            // their own value to register 752 (2 and 8), and disconnect returns register 430 to 0.
            Assert.Equal(new object[] { true }, Run("ConnectCommandService"));
            Assert.Equal(1, Register(drive, 430));
            Assert.Equal("1", Param("COP|PRM#CtrL").AsString());
            Assert.Equal(new object[] { true }, Run("StopCommandService"));
            Assert.Equal(2, Register(drive, 752));
            Assert.Equal(new object[] { true }, Run("ResetCommandService"));
            Assert.Equal(8, Register(drive, 752));
            Assert.Equal(new object[] { true }, Run("DisconnectCommandService"));
            Assert.Equal(0, Register(drive, 430));
        }

        [Fact]
        public void StopIsSentOnlyOnlineAndRaisesTheLocalStopOnlyOutOfFault()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            // Before the status is ONLINE the stop service answers false and register 752 stays at
            // 0.
            Assert.Equal(new object[] { false }, Run("StopCommandService"));
            Assert.Equal(0, Register(drive, 752));
            Env(ConnexionStatus).ChangeFrom(this, "ONLINE");
            // With the fault state set, the stop command leaves the local-stop state off; once the
            // fault is cleared, the same call turns it on.
            Env("DeviceStates|PRM#InFault|ATB#value").ChangeFrom(this, true);
            Run("StopCommandService");
            Assert.False(Env("ATVCommandState|PRM#State_LocalStopActive|ATB#command.state").AsBoolean());
            Env("DeviceStates|PRM#InFault|ATB#value").ChangeFrom(this, false);
            Run("StopCommandService");
            Assert.True(Env("ATVCommandState|PRM#State_LocalStopActive|ATB#command.state").AsBoolean());
        }

        [Fact]
        public void TheSpecialAndTheSynchronizedWritesSendTheValue()
        {
            ModbusDevice drive = Online();
            Param("Conf|PRM#In").ChangeFrom(this, 12);
            // Each service takes the parameter as its argument and writes its current value: In
            // goes to register 2 and ttO to register 257.
            Assert.Equal(new object[] { true }, Run("ZephyrSpecialWriteParameters", Parameter("Conf|PRM#In")));
            Assert.Equal(12, Register(drive, 2));
            Param("Set|PRM#ttO").ChangeFrom(this, 321);
            Assert.Equal(new object[] { true }, Run("WriteSynchronizedParameter", Parameter("Set|PRM#ttO")));
            Assert.Equal(321, Register(drive, 257));
        }

        [Fact]
        public void TheSpecialWriteSendsNothingOffline()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            Param("Conf|PRM#In").ChangeFrom(this, 12);
            Assert.Equal(new object[] { false }, Run("ZephyrSpecialWriteParameters", Parameter("Conf|PRM#In")));
            // Offline the special write answers false, and register 2 keeps the drive file's value
            // of 15.
            Assert.Equal(15, Register(drive, 2));
        }

        [Fact]
        public void WritingCodRemembersWhetherItIsOnAndWritingInReadsILtBack()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            // oldCod follows the last Cod value written: first 1, then 0.
            IAttribute oldCod = Env("States|CFG#AdditionnalStates|CFG#ProtectionStates|PRM#oldCOD|ATB#value");
            Param("Conf|PRM#Cod").ChangeFrom(this, 1);
            Run("WriteSynchronizedParameter", Parameter("Conf|PRM#Cod"));
            Assert.Equal("1", oldCod.AsString());
            Param("Conf|PRM#Cod").ChangeFrom(this, 0);
            Run("WriteSynchronizedParameter", Parameter("Conf|PRM#Cod"));
            Assert.Equal("0", oldCod.AsString());
            // Writing In also reads ILt back from the drive: with register 14 set to 280, ILt
            // shows 280.
            drive.Write(14, 280);
            Run("WriteSynchronizedParameter", Parameter("Conf|PRM#In"));
            Assert.Equal("280", Param("Set|PRM#ILt").AsString());
        }

        [Fact]
        public void AParameterOutsideTheDownloadGroupIsNotWritten()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            Param("COP|PRM#CtrL").ChangeFrom(this, 1);
            // CtrL is outside the group the write accepts, so the call answers false and register
            // 430 stays at 0.
            Assert.Equal(new object[] { false }, Run("WriteSynchronizedParameter", Parameter("COP|PRM#CtrL")));
            Assert.Equal(0, Register(drive, 430));
        }

        [Fact]
        public void RefreshReadsBothBlocksAndDownloadWritesThemBack()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            // Refresh reads both parameter blocks from the drive file, giving In 15 and ttO 200.
            Assert.Equal(new object[] { true }, Run("RefreshConfigurationDevice"));
            Assert.Equal("15", Param("Conf|PRM#In").AsString());
            Assert.Equal("200", Param("Set|PRM#ttO").AsString());
            Param("Conf|PRM#In").ChangeFrom(this, 12);
            Param("Set|PRM#ttO").ChangeFrom(this, 321);
            // Download writes the changed values back and also writes register 403; it leaves the
            // connection OFFLINE and raises no dialog.
            Assert.Equal(new object[] { true }, Run("DownloadDevice"));
            Assert.Equal(12, Register(drive, 2));
            Assert.Equal(321, Register(drive, 257));
            Assert.Equal(0x4E54, Register(drive, 403));
            Assert.Equal("OFFLINE", Env(ConnexionStatus).AsString());
            Assert.Equal(new object[0], dialogs);
        }

        [Fact]
        public void WithDltaTheConnectionTypeParametersAreNotUploaded()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            // With registers 0 and 9 preset, refresh shows dLtA as yes and leaves bSt at 0 rather
            // than the 50 held by the drive.
            drive.Write(0, 1);
            drive.Write(9, 50);
            Run("RefreshConfigurationDevice");
            Assert.Equal("yes", Param("Conf|PRM#dLtA").AsString());
            Assert.Equal("0", Param("Adj|PRM#bSt").AsString());
        }

        [Fact]
        public void ADriveLostDuringTheUploadFailsItWithoutAnError()
        {
            dtm.PutDriveOnLine("ATS22Drive.xml");
            ProtocolsManagerBrick line = dtm.Kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>().Single();
            // Removing the line's device as soon as In changes cuts the upload midway: In holds
            // the uploaded 15, ttO keeps its earlier 150, and the service answers false.
            Param("Conf|PRM#In").ValueChanged += (sender, attribute) => line.Device = null;
            Assert.Equal(new object[] { false }, Run("RefreshConfigurationDevice"));
            Assert.Equal("15", Param("Conf|PRM#In").AsString());
            Assert.Equal("150", Param("Set|PRM#ttO").AsString());
        }

        [Fact]
        public void AFailedDownloadShowsTheDangerScreen()
        {
            // No drive was put on the line, so the download fails, shows exactly one dialog and
            // leaves the status OFFLINE.
            Assert.Equal(new object[] { false }, Run("DownloadDevice"));
            Assert.Equal(new[] { "TransferInterruptionDangerScreen" }, dialogs);
            Assert.Equal("OFFLINE", Env(ConnexionStatus).AsString());
        }

        [Fact]
        public void MonitoringReadsTheMonitoredValuesAndTheFault()
        {
            ModbusDevice drive = Online();
            drive.Write(300, 253);
            drive.Write(401, 3);
            drive.Write(311, 5);
            Env("DeviceStates|PRM#InFault|ATB#value").ChangeFrom(this, true);
            // The result holds two flags; here it is { true, false }, and with the fault state set
            // the fault code parameter is filled as well, showing OCF.
            Assert.Equal(new object[] { true, false }, Run("Monitoring"));
            Assert.Equal("25.3", Param("SUP|PRM#StPr", "DisplayedValue").AsString());
            Assert.Equal("--", Param("SUP|PRM#LCr2", "DisplayedValue").AsString());
            Assert.Equal("SLF", Param("SUP|PRM#LF1").AsString());
            Assert.Equal("OCF", Param("UTIL|PRM#FaultCodeCMD", "DisplayedValue").AsString());
        }

        [Fact]
        public void MonitoringReadsTheWholeFaultHistoryOnlyWhileLACIsOn()
        {
            ModbusDevice drive = Online();
            drive.Write(314, 12);
            Run("Monitoring");
            // LF4's register holds 12, yet LF4 shows - until LAC is set to 1; after that,
            // monitoring reads the whole history and LF4 shows OLF.
            Assert.Equal("-", Param("SUP|PRM#LF4").AsString());
            Param("Conf|PRM#LAC").ChangeFrom(this, 1);
            Run("Monitoring");
            Assert.Equal("OLF", Param("SUP|PRM#LF4").AsString());
        }

        [Fact]
        public void OfflineMonitoringReadsNothing()
        {
            dtm.PutDriveOnLine("ATS22Drive.xml").Write(300, 253);
            // Without the ONLINE status both flags are false, and StPr keeps 0 even though
            // register 300 holds 253.
            Assert.Equal(new object[] { false, false }, Run("Monitoring"));
            Assert.Equal("0", Param("SUP|PRM#StPr", "DisplayedValue").AsString());
        }

        private IList<IParameter> DisplayedHistory()
        {
            // The group whose parameter list FaultHistoryService fills; tests read its parameter
            // ids in order.
            return ((IGroup)device.ParametersManager.GetElement("MDL#DeviceParameters|GRP#FaultDataSources.TVFault.DispalyHistory")).GetParameters();
        }

        [Fact]
        public void TheFaultHistoryShowsTheFaultsWithTheirLabels()
        {
            // With persistence on and LAC at 1, the history lists LFt and all four faults; a fault
            // with code 3 gets its mnemonic and long label, while an empty entry shows its own
            // name.
            dtm.Attribute("ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist").ChangeFrom(this, true);
            Param("Conf|PRM#LAC").ChangeFrom(this, 1);
            Param("SUP|PRM#LF1").ChangeFrom(this, 3);
            Assert.Equal(new object[] { true }, Run("FaultHistoryService"));
            Assert.Equal(new[] { "LFt", "LF1", "LF2", "LF3", "LF4" }, DisplayedHistory().Select(p => p.Id));
            Assert.Equal("OCF", Param("SUP|PRM#LF1", "Mnemo").AsString());
            Assert.Equal("Overcurrent", Param("SUP|PRM#LF1", "LongLabel").AsString());
            Assert.Equal("LF2", Param("SUP|PRM#LF2", "Mnemo").AsString());
        }

        [Fact]
        public void WithLACOffAndNoPersistTheHistoryShowsItsFirstThreeByName()
        {
            Param("SUP|PRM#LF1").ChangeFrom(this, 3);
            Run("FaultHistoryService");
            // With no persistence and LAC off, only the first three entries are listed, and LF1
            // shows its name instead of a mnemonic.
            Assert.Equal(new[] { "LFt", "LF1", "LF2" }, DisplayedHistory().Select(p => p.Id));
            Assert.Equal("LF1", Param("SUP|PRM#LF1", "Mnemo").AsString());
        }

        [Fact]
        public void ParametersSynchroReadsAThirdOfItsGroupAStep()
        {
            dtm.PutDriveOnLine("ATS22Drive.xml");
            // The first step reads In but not yet ttO, which keeps 150; after two more steps ttO
            // has the drive's 200, so the group is read over three calls.
            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("ParametersSynchro", null));
            Assert.Equal("15", Param("Conf|PRM#In").AsString());
            Assert.Equal("150", Param("Set|PRM#ttO").AsString());
            device.ExecuteSynchronousDeviceService("ParametersSynchro", null);
            device.ExecuteSynchronousDeviceService("ParametersSynchro", null);
            Assert.Equal("200", Param("Set|PRM#ttO").AsString());
        }

        [Fact]
        public void ParametersSynchroReadsNothingDuringAFactorySetting()
        {
            dtm.PutDriveOnLine("ATS22Drive.xml");
            // While suspendDuringFCS is set the step still answers true but reads nothing, so In
            // keeps its 17.
            Env("States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value").ChangeFrom(this, true);
            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("ParametersSynchro", null));
            Assert.Equal("17", Param("Conf|PRM#In").AsString());
        }

        [Fact]
        public void TheStatusWordSetsTheDeviceStates()
        {
            ModbusDevice drive = Online();
            // One status-word value sets the status shown as Error, the reset permission, a
            // logic-input bit, local forcing and the factory-setting flag; a second value clears
            // the fault state and shows Dsb.
            drive.Write(256, 0x4085);
            Assert.Equal(new object[] { true, false }, Run("StatesSynchro"));
            Assert.Equal("Error", Param("UTIL|PRM#StatusCMD", "DisplayedValue").AsString());
            Assert.True(Env("CommandStates|PRM#Command.ResetAllowed|ATB#command.state").AsBoolean());
            Assert.True(Env("LIState|PRM#LIBit1|ATB#value").AsBoolean());
            Assert.True(Env("ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state").AsBoolean());
            Assert.True(Env("States|CFG#AdditionnalStates|CFG#FCSStates|PRM#FCSInProgress|ATB#value").AsBoolean());
            drive.Write(256, 0x000A);
            Run("StatesSynchro");
            Assert.Equal("Dsb", Param("UTIL|PRM#Stts").AsString());
            Assert.False(Env("DeviceStates|PRM#InFault|ATB#value").AsBoolean());
        }

        [Fact]
        public void ARunningMotorMakesItsParametersReadOnly()
        {
            ModbusDevice drive = Online();
            // Register 268 set to 1 marks the motor as running and makes In read-only while ILt
            // stays writable; 0x0401 makes In writable again.
            drive.Write(268, 1);
            Run("StatesSynchro");
            Assert.True(Env("DeviceStates|PRM#MotorRunning|ATB#value").AsBoolean());
            Assert.True(Param("Conf|PRM#In").GetProperty("ReadOnly").AsBoolean());
            Assert.False(Param("Set|PRM#ILt").GetProperty("ReadOnly").AsBoolean());
            drive.Write(268, 0x0401);
            Run("StatesSynchro");
            Assert.False(Param("Conf|PRM#In").GetProperty("ReadOnly").AsBoolean());
        }

        [Fact]
        public void CtrLAtZeroWhileInCommandEndsTheCommand()
        {
            Online();
            // With the connected command state set and CtrL at 0, state synchronisation ends the
            // command: connected turns false, and both the disconnect command and CTRLState turn
            // true.
            Env("ATVCommandState|PRM#State_IsConnected|ATB#command.state").ChangeFrom(this, true);
            Run("StatesSynchro");
            Assert.False(Env("ATVCommandState|PRM#State_IsConnected|ATB#command.state").AsBoolean());
            Assert.True(Env("ATVCommandState|PRM#Command_Disconnect|ATB#command.state").AsBoolean());
            Assert.True(Env("States|CFG#AdditionnalStates|CFG#FCSStates|PRM#CTRLState|ATB#value").AsBoolean());
        }

        [Fact]
        public void FunctionsToHideDependOnTheContextPhase()
        {
            // In the configuration phase the second array names the factory-settings and
            // macro-configuration functions; in the offline project phase both arrays are empty.
            Assert.Equal(new object[] { new string[0], new[] { "SetFactorySettings", "SetMacroConfigurations" } }, Run("GetFunctionsIdToHideOrShow", FdtDtmContextPhase.Configuration));
            Assert.Equal(new object[] { new string[0], new string[0] }, Run("GetFunctionsIdToHideOrShow", FdtDtmContextPhase.OfflineProject));
        }
    }
}
