/*
 * Exercises function and system services against the simulated drive: factory settings, firmware
 * version, lock and unlock, the loader, system upload, data compatibility and the parameter grid.
 * A FrameWindow is created for each test and disposed by that test's using block. The constructor
 * records each dialog id, adding the first argument when it is a string, and samples the
 * suspend-during-factory-setting flag at that moment. It answers the safety screen with
 * safetyAnswer and any other dialog with 1. The class also serves as the launcher of asynchronous
 * services: the callback stores the result and sets finished, and tests wait on that for up to
 * five seconds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using ExtGUILibrary.Panels;
using Frame;
using GUIManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ProtocolsManager.Protocols;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using TechnologicalKernel.DtmCore;
using Xunit;
using ZephyrProtection;

namespace DtmTests
{
    /// <summary>
    /// The Zephyr functions (ZephyrFactorySettings, FirmwareVersion, ZephyrProtection, ZephyrSystemServices) against
    /// the tests' ATS22 drive. The function manager's dialogs are answered by the test hook: the safety screen by
    /// <see cref="safetyAnswer"/>, the others with OK; each is noted.
    /// </summary>
    [Collection("Zephyr drive")]
    public class ZephyrFunctionsTests : IAsynchronousServiceLauncher
    {
        private const string Environment = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#";
        /// <summary>
        /// Prefix of the topology configuration in the system device's model, where the firmware
        /// version attributes live.
        /// </summary>
        private const string Topology = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#";
        private const string ConnexionStatus = "ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// <summary>
        /// Data-set state attribute, checked against VALID_MODIFIED once a value leaves its factory
        /// value.
        /// </summary>
        private const string DataSetState = "ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value";
        private const string FactorySettings = "DialogBoxFunction_FactorySettingsPanelId";
        private const string LockUnlock = "LockUnlockService";

        private readonly DtmWrapper dtm;
        private readonly FrameWindow frame;
        private readonly SystemDeviceBrick system;
        private readonly DeviceBrick device;
        private readonly FunctionsManagerBrick functions;
        private readonly List<string> dialogs = new List<string>();
        private readonly ManualResetEvent finished = new ManualResetEvent(false);
        private object[] asyncResult;
        /// <summary>
        /// Answer given to the safety screen: 1 lets a factory setting go on, while 0 makes it stop
        /// before anything is written or copied.
        /// </summary>
        private int safetyAnswer = 1;
        /// <summary>
        /// Suspend flag as it stood when the last dialog was answered; the first test uses it to
        /// show that the result dialog appears while suspension is still on.
        /// </summary>
        private bool suspendedAtResult;

        public ZephyrFunctionsTests()
        {
            frame = new FrameWindow("ATS22", new Dictionary<string, string>());
            dtm = frame.Dtm;
            system = dtm.Element<SystemDeviceBrick>("ATS22#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");
            device = dtm.Element<DeviceBrick>("ATS22#DEV#Drive#DeviceModule.DD.Device");
            functions = dtm.Element<FunctionsManagerBrick>("ATS22#FunctionModule#FunctionModule.DD.UserFunctions");
            functions.DialogAnswer = (id, data) =>
            {
                dialogs.Add(data.Length > 0 && data[0] is string ? id + ": " + data[0] : id);
                suspendedAtResult = Env("AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value").AsBoolean();
                return new object[] { id == "SafetyScreenId" ? safetyAnswer : 1 };
            };
        }

        /// <summary>
        /// Called when an asynchronous service ends; the result is stored before Set so that a test
        /// released by the wait sees it.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            asyncResult = result;
            finished.Set();
        }

        private IAttribute Env(string path)
        {
            return dtm.Attribute(Environment + path);
        }

        private IAttribute Param(string path, string attribute = "Value")
        {
            return dtm.Attribute("ATS22#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#" + path + "|ATB#" + attribute);
        }

        private ModbusDevice Online()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
            Env(ConnexionStatus).ChangeFrom(this, "ONLINE");
            return drive;
        }

        private static ushort Register(ModbusDevice drive, int address)
        {
            ushort value;
            Assert.True(drive.Read(address, out value));
            return value;
        }

        private static string Text(string name)
        {
            // Message texts come from the factory-settings assembly's resources, so the asserted
            // result dialog always matches the current resource string.
            return new ResourceManager("ZephyrFactorySettings.Properties.Resources", System.Reflection.Assembly.Load("ZephyrFactorySettings")).GetString(name);
        }

        private ParametersManagerServices Services
        {
            get { return system.GetService<ParametersManagerServices>(ParametersManagerServices.ServiceIdentifier); }
        }

        private DataGridView ShowGrid()
        {
            // Selecting the grid tab must succeed before the panel lookup, and Single requires
            // exactly one grid on that panel.
            Assert.True(frame.Execute("tab DeviceView.TabsPanel.ZephyrDriveV1GridPanel"));
            return dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single().GetPanel("DeviceView.TabsPanel.ZephyrDriveV1GridPanel").Controls.OfType<DataGridView>().Single();
        }

        [Fact]
        public void FactorySettingsOnlineWriteFcsAndCopyTheFactoryValues()
        {
            using (frame)
            {
                ModbusDevice drive = Online();
                Param("Set|PRM#ttO").ChangeFrom(this, 200);
                // Online, factory settings show the safety screen, write 1 to register 402, copy
                // the factory ttO of 150 over 200, and show the successful result; afterwards the
                // suspend flag and the status bar text are cleared.
                Assert.True(functions.InvokeFunction(FactorySettings));
                Assert.Equal(1, Register(drive, 402));
                Assert.Equal("150", Param("Set|PRM#ttO").AsString());
                Assert.Equal(new[] { "SafetyScreenId", "FactorySettingsResultId: " + Text("MESSAGE_SUCCESSFUL") }, dialogs);
                Assert.True(suspendedAtResult);
                Assert.False(Env("AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value").AsBoolean());
                Assert.Equal("", Env("DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text").AsString());
            }
        }

        [Fact]
        public void ACancelledSafetyScreenChangesNothing()
        {
            using (frame)
            {
                ModbusDevice drive = Online();
                Param("Set|PRM#ttO").ChangeFrom(this, 200);
                // With the safety screen cancelled the function answers false before writing or
                // copying anything, and no result dialog follows.
                safetyAnswer = 0;
                Assert.False(functions.InvokeFunction(FactorySettings));
                Assert.Equal(0, Register(drive, 402));
                Assert.Equal("200", Param("Set|PRM#ttO").AsString());
                Assert.Equal(new[] { "SafetyScreenId" }, dialogs);
            }
        }

        [Fact]
        public void OfflineFactorySettingsOnlyCopyTheValuesAndWhileInCommandMarkTheFactorySettingInProgress()
        {
            using (frame)
            {
                ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
                Param("Set|PRM#ttO").ChangeFrom(this, 200);
                // Offline, with the connected command state on, the values are still copied but
                // register 402 is not written, and the factory-setting-in-progress flag is set.
                Env("ATVCommandState|PRM#State_IsConnected|ATB#command.state").ChangeFrom(this, true);
                Assert.True(functions.InvokeFunction(FactorySettings));
                Assert.Equal(0, Register(drive, 402));
                Assert.Equal("150", Param("Set|PRM#ttO").AsString());
                Assert.True(Env("AdditionnalStates|CFG#FCSStates|PRM#FCSInProgress|ATB#value").AsBoolean());
            }
        }

        [Fact]
        public void NothingLeftToChangeIsSuccessfulAndADisturbedLinkIsNot()
        {
            using (frame)
            {
                ModbusDevice drive = Online();
                Assert.True(functions.InvokeFunction(FactorySettings));
                Assert.Equal(1, Register(drive, 402));
                Assert.Equal("FactorySettingsResultId: " + Text("MESSAGE_SUCCESSFUL"), dialogs.Last());
                // Resetting register 402 and marking the link DISTURBED makes the second run fail
                // without writing or copying, and the last dialog reports failure.
                drive.Write(402, 0);
                Env(ConnexionStatus).ChangeFrom(this, "DISTURBED");
                Param("Set|PRM#ttO").ChangeFrom(this, 200);
                Assert.False(functions.InvokeFunction(FactorySettings));
                Assert.Equal(0, Register(drive, 402));
                Assert.Equal("200", Param("Set|PRM#ttO").AsString());
                Assert.Equal("FactorySettingsResultId: " + Text("MESSAGE_UNSUCCESSFUL"), dialogs.Last());
            }
        }

        [Fact]
        public void TheFirmwareVersionIsReadFromTheUdPRegisterAndTheDefaultIsTheSecondSupportedOne()
        {
            using (frame)
            {
                ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
                // Register 400 set to 1234 becomes the version text asserted on the next line; the
                // default service then overwrites the current version with a fixed text.
                drive.Write(400, 1234);
                Assert.Equal(new object[] { true }, device.RunSynchronousService("ZephyrDeviceFirmwareVersion"));
                Assert.Equal("V1.2IE34", dtm.Attribute(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version").AsString());
                IAttribute current = dtm.Attribute(Topology + "Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version");
                current.ChangeFrom(this, "none");
                Assert.Equal(new object[] { true }, device.RunSynchronousService("ZephyrDefaultFirmwareVersion"));
                Assert.Equal("V1.1IE03", current.AsString());
            }
        }

        [Fact]
        public void AShortOrUnreadVersionLeavesTheFirmwareVersion()
        {
            using (frame)
            {
                IAttribute version = dtm.Attribute(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version");
                // Without a drive the read answers false; with 999 in register 400 it answers true
                // but leaves the version at its previous text.
                Assert.Equal(new object[] { false }, device.RunSynchronousService("ZephyrDeviceFirmwareVersion"));
                dtm.PutDriveOnLine("ATS22Drive.xml").Write(400, 999);
                Assert.Equal(new object[] { true }, device.RunSynchronousService("ZephyrDeviceFirmwareVersion"));
                Assert.Equal("V1.1IE03", version.AsString());
            }
        }

        [Fact]
        public void TheLockFunctionLocksAndUnlocksCodAndMirrorsTheLockState()
        {
            using (frame)
            {
                ModbusDevice drive = Online();
                // Each call toggles the lock: the first writes 1 to register 5 and shows Cod On
                // with both data sources READ_ONLY, and the second writes 0 and returns both
                // sources to READ_WRITE.
                Assert.True(functions.InvokeFunction(LockUnlock));
                Assert.Equal(1, Register(drive, 5));
                Assert.Equal("On", Param("Conf|PRM#Cod").AsString());
                Assert.Equal("READ_ONLY", Env("ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value").AsString());
                Assert.Equal("READ_ONLY", Env("ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDataSet.Value").AsString());
                Assert.True(functions.InvokeFunction(LockUnlock));
                Assert.Equal(0, Register(drive, 5));
                Assert.Equal("READ_WRITE", Env("ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value").AsString());
                Assert.Equal("READ_WRITE", Env("ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDataSet.Value").AsString());
            }
        }

        [Fact]
        public void OfflineNothingIsSentAndOnlyTheDataSetFollowsCod()
        {
            using (frame)
            {
                ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
                // Offline the function answers false and sends nothing, yet a local Cod change
                // still moves the data-set source to READ_ONLY while the device source stays
                // READ_WRITE.
                Assert.False(functions.InvokeFunction(LockUnlock));
                Assert.Equal(0, Register(drive, 5));
                Param("Conf|PRM#Cod").ChangeFrom(this, 1);
                Assert.Equal("READ_ONLY", Env("ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDataSet.Value").AsString());
                Assert.Equal("READ_WRITE", Env("ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value").AsString());
            }
        }

        [Fact]
        public void AnUnknownCodeIsNeitherLockedNorUnlocked()
        {
            using (frame)
            {
                ModbusDevice drive = Online();
                drive.Write(5, 2);
                // Register 5 is preset to 2; Lock refuses that value and UnLock reports success,
                // but neither call changes the register.
                ProtectionManager protection = new ProtectionManager(device);
                Assert.False(protection.Lock(true));
                Assert.Equal(2, Register(drive, 5));
                Assert.True(protection.UnLock());
                Assert.Equal(2, Register(drive, 5));
            }
        }

        [Fact]
        public void TheLoaderTalksToTheIOCAndSetsTheDrivesIdentityFromItsFile()
        {
            using (frame)
            {
                Assert.Equal(new object[] { "IOC" }, system.RunSynchronousService("LoaderGetProtocolID"));
                DeviceStructure structure = new DeviceStructure();
                // The first configuration file sets ID_PNR to 4660 and ID_PVER to 1; replacing it
                // with a different entry leaves ID_PNR unchanged.
                structure.Configuration.Add(new LoaderConfigWrapper());
                structure.Configuration[0].ConfigFiles["1.1.1.1"] = "34120100";
                system.RunSynchronousService("LoaderConfigureDevices", structure);
                Assert.Equal("4660", Param("Main|CFG#RAM|PRM#ID_PNR").AsString());
                Assert.Equal("1", Param("Main|CFG#RAM|PRM#ID_PVER").AsString());
                structure.Configuration[0].ConfigFiles.Clear();
                structure.Configuration[0].ConfigFiles["2.1.1.1"] = "00000000";
                system.RunSynchronousService("LoaderConfigureDevices", structure);
                Assert.Equal("4660", Param("Main|CFG#RAM|PRM#ID_PNR").AsString());
            }
        }

        [Fact]
        public void UploadSystemUploadsTheDrive()
        {
            using (frame)
            {
                ModbusDevice drive = dtm.PutDriveOnLine("ATS22Drive.xml");
                Assert.True(system.Connect());
                // Connecting starts RefreshConfigurationSystem; waiting for it to stop keeps it
                // from overlapping the upload tested next.
                Assert.True(SpinWait.SpinUntil(() => !system.GetService<AsynchronousWork>("RefreshConfigurationSystem").IsRunning, 5000));
                system.Disconnect();
                // Written after disconnecting, so OIt can show 77 only if UploadSystem itself read
                // the drive.
                drive.Write(258, 77);
                Assert.True(system.ExecuteAsynchronousDeviceService("UploadSystem", this, new object[0]));
                Assert.True(finished.WaitOne(5000));
                Assert.Equal(new object[] { true }, asyncResult);
                Assert.Equal("77", Param("Set|PRM#OIt").AsString());
            }
        }

        [Fact]
        public void UploadSystemWithoutADriveFails()
        {
            using (frame)
            {
                // The service is accepted even with no drive; its failure arrives only through the
                // asynchronous callback.
                Assert.True(system.ExecuteAsynchronousDeviceService("UploadSystem", this, new object[0]));
                Assert.True(finished.WaitOne(5000));
                Assert.Equal(new object[] { false }, asyncResult);
            }
        }

        [Fact]
        public void UploadSystemBeforeAConnectionAnswersFalseAndTheProgramGoesOn()
        {
            using (frame)
            {
                dtm.PutDriveOnLine("ATS22Drive.xml");
                Assert.True(system.ExecuteAsynchronousDeviceService("UploadSystem", this, new object[0]));
                Assert.True(finished.WaitOne(5000));
                Assert.Equal(new object[] { false }, asyncResult);
                // Without an earlier connection the upload answers false and leaves an error
                // prefixed with the service id in the services manager.
                Assert.StartsWith("UploadSystem: ", dtm.Kernel.ServicesManager.Errors.Last());
            }
        }

        [Fact]
        public void TheDataIsCompatible()
        {
            // Compatibility comes back as a one-element array holding the Passed value.
            using (frame)
                Assert.Equal(new object[] { CompatibilityTestResult.Passed }, system.RunSynchronousService("CheckCompatibilityData"));
        }

        [Fact]
        public void TheGridShowsAndWritesTheValuesByTheZephyrRules()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                // ttO is stored as 150 and shown as 15, so the grid shows it divided by ten; an
                // edit of 12.5 stores 125, while In is shown with its unit.
                Assert.Equal("15", grid.Cell("ttO").Value);
                Assert.Equal("17 A", grid.Cell("In").Value);
                grid.Edit("ttO", "12.5");
                Assert.Equal("125", Param("Set|PRM#ttO").AsString());
                Assert.Equal("12.5", grid.Cell("ttO").Value);
                // Showing the grid also leaves the SelectPrintableData function hidden.
                Assert.Equal("true", ((FunctionsManagerBrick)system.FunctionManager).GetFunctionState("SystemFunctions", "SelectPrintableData", "Status.hidden"));
            }
        }

        [Fact]
        public void OnlineAGridEditReachesTheDrive()
        {
            using (frame)
            {
                ModbusDevice drive = Online();
                // Online, a grid edit of EdC writes 30 to register 10 at once.
                ShowGrid().Edit("EdC", "30");
                Assert.Equal(30, Register(drive, 10));
            }
        }

        [Fact]
        public void ValuesOffTheirStepAreRefusedAndStepsFollowTheParameter()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                // t90 refuses 12 and keeps 10, and ILt accepts 200 but refuses 400; ILt steps by
                // 10 each way from 200, stays at 350 when stepped up from 350, and ttO steps up
                // from a shown 15 to 15.1.
                grid.Edit("t90", "12");
                Assert.Equal("10", Param("Set|PRM#t90").AsString());
                grid.Edit("ILt", "200");
                Assert.Equal("200", Param("Set|PRM#ILt").AsString());
                grid.Edit("ILt", "400");
                Assert.Equal("200", Param("Set|PRM#ILt").AsString());
                Assert.Equal("210", Services.GetEditModeValueUp(Param("Set|PRM#ILt"), "200"));
                Assert.Equal("190", Services.GetEditModeValueDown(Param("Set|PRM#ILt"), "200"));
                Assert.Equal("350", Services.GetEditModeValueUp(Param("Set|PRM#ILt"), "350"));
                Assert.Equal("15.1", Services.GetEditModeValueUp(Param("Set|PRM#ttO"), "15"));
            }
        }

        [Fact]
        public void DownInTheGridsEditorStepsTheShownValueLessItsUnitByTheZephyrRules()
        {
            using (frame)
            {
                // Pressing Down in the editor without typing steps the shown ILt value, with its
                // unit removed, down to 340.
                ShowGrid().Edit("ILt", null, Keys.Down);
                Assert.Equal("340", Param("Set|PRM#ILt").AsString());
            }
        }

        [Fact]
        public void AValueOffItsFactoryValueIsMarkedAndModifiesTheDataSet()
        {
            using (frame)
            {
                // EdC at 30 differs from its factory value, so it is marked and the data set
                // becomes VALID_MODIFIED; back at 20 the mark clears.
                Param("Adj|PRM#EdC").ChangeFrom(this, 30);
                Assert.True(Param("Adj|PRM#EdC", "PenValue").AsBoolean());
                Assert.Equal("VALID_MODIFIED", Env(DataSetState).AsString());
                Param("Adj|PRM#EdC").ChangeFrom(this, 20);
                Assert.False(Param("Adj|PRM#EdC", "PenValue").AsBoolean());
            }
        }

        [Fact]
        public void AnEditedSPCUIsWrittenToTheDriveAtOnce()
        {
            using (frame)
            {
                ModbusDevice drive = Online();
                // WriteEditModeValue on SPCU writes 1 to register 7 straight away, whereas a plain
                // change of EdC to 30 leaves register 10 at 20.
                Assert.True(Services.WriteEditModeValue(this, Param("Adj|PRM#SPCU"), "yes"));
                Assert.Equal(1, Register(drive, 7));
                Param("Adj|PRM#EdC").ChangeFrom(this, 30);
                Assert.Equal(20, Register(drive, 10));
            }
        }
    }
}
