/*
 * Exercises the system device's services against the simulated drive and the environment model.
 * These cover whether operations and the connection are allowed, the authorization of taking and
 * releasing control, closing the DTM window, and the state and parameter refresh loops. The
 * function manager's dialog hook logs each dialog as its id and data and returns whatever answer
 * holds, so a test sets answer before calling a service that asks. Environment flags are read and
 * written as attributes under one path, and drive registers are read straight from the simulated
 * device. The loop tests register counting services on the drive brick and watch them run and end
 * as the system connects and disconnects.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using ArchitectureLayer.Services;
using ATS48SystemServices.Common;
using DD.FM;
using DD.FM.Architecture;
using Frame;
using ParametersManager.Valorizations.Attributes;
using ProtocolsManager.Protocols;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace DtmTests
{
    [Collection("ATS48 drive")]
    public class ATS48SystemServicesTests
    {
        /// <summary>
        /// Path up to the configuration inside the environment model; the helpers append the
        /// configuration, parameter and attribute.
        /// </summary>
        private const string Environment = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#";
        private const string CommunicationLost = "CommunicationStatus|PRM#CommunicationLost|ATB#value";

        private readonly DtmWrapper dtm = Dtms.Start("ATS48");
        private readonly SystemDeviceBrick system;
        private readonly List<string> dialogs = new List<string>();
        /// <summary>
        /// Returned for every dialog; null until a test sets it.
        /// </summary>
        private object answer;

        public ATS48SystemServicesTests()
        {
            system = dtm.Element<SystemDeviceBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");
            dtm.Element<FunctionsManagerBrick>("ATS48#FunctionModule#FunctionModule.DD.UserFunctions").DialogAnswer = (id, data) =>
            {
                // Logged as the id followed by the data items joined by spaces, for example
                // "InactiveSafetyScreenId: False".
                dialogs.Add(id + ": " + string.Join(" ", data));
                return answer;
            };
        }

        private void Set(string path, object value)
        {
            // Asserts the change was accepted.
            Assert.True(dtm.Attribute(Environment + path).ChangeFrom(this, value));
        }

        private bool Get(string path)
        {
            return dtm.Attribute(Environment + path).AsBoolean();
        }

        private object[] Authorize(string serviceId)
        {
            // Returns the service's result array, which holds one ServiceResult in the tests
            // below.
            return system.RunSynchronousService("CheckIsServiceAuthorized", serviceId);
        }

        private static string Text(Type inAssembly, string resources, string name)
        {
            // Looks up the string in the named resource set of the assembly holding the given
            // type, for the current UI culture.
            return new ResourceManager(resources + ".Properties.Resources", inAssembly.Assembly).GetString(name);
        }

        private static string Text(string name)
        {
            // CheckCompatibilityData is only used to find the assembly that holds these texts.
            return Text(typeof(CheckCompatibilityData), "ATS48SystemServices", name);
        }

        private static ushort Register(ModbusDevice drive, int address)
        {
            ushort value;
            Assert.True(drive.Read(address, out value));
            return value;
        }

        [Fact]
        public void ADriveInConfigurationFaultGetsFactorySettingsWhenTheUserAccepts()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // With 0x15 in register 279 the check asks the user, as the dialog log below shows.
            drive.Write(279, 0x15);
            answer = MsgBt.OK;
            Assert.Equal(new object[] { true }, system.RunSynchronousService("CheckOperationAllowed"));
            Assert.Equal(new[] { Text("CHECK_OPERATION_HEADER") + ": " + Text("CHECK_OPERATION_TEXT") }, dialogs);
            // Accepting writes 1 to register 130.
            Assert.Equal(1, Register(drive, 130));
        }

        [Fact]
        public void DecliningFactorySettingsRefusesOperationsAndTheConnection()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            drive.Write(279, 0x15);
            answer = MsgBt.CANCEL;
            Assert.Equal(new object[] { false }, system.RunSynchronousService("CheckOperationAllowed"));
            // Once the user declines, connecting is refused too, and register 130 stays 0.
            Assert.False(system.Connect());
            Assert.Equal(0, Register(drive, 130));
        }

        [Fact]
        public void ADriveNotInFaultIsOperatedWithoutAQuestion()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            Assert.Equal(new object[] { true }, system.RunSynchronousService("CheckOperationAllowed"));
            Assert.Empty(dialogs);
        }

        [Fact]
        public void WithoutADriveOperationsAreNotAllowed()
        {
            // With nothing on the line the check answers false.
            Assert.Equal(new object[] { false }, system.RunSynchronousService("CheckOperationAllowed"));
        }

        [Fact]
        public void CompatibilityOfTheProjectDataCannotBeCompared()
        {
            Assert.Equal(new object[] { CompatibilityTestResult.Unable_To_Compare }, system.RunSynchronousService("CheckCompatibilityData"));
        }

        [Fact]
        public void TakingControlOnlineIsRefusedWhileTheMotorRuns()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // With 2 in register 250 the DTM reports MotorRunning after connecting; the flag
            // arrives asynchronously, so the test waits up to 5 s for it.
            drive.Write(250, 2);
            Assert.True(system.Connect());
            Assert.True(SpinWait.SpinUntil(() => Get("DeviceStates|PRM#MotorRunning|ATB#value"), 5000));
            Set("FCSStates|PRM#FCSInProgress|ATB#value", true);
            answer = MsgBt.OK;
            // Refused while the motor runs, after one dialog, and the in-progress flag stays set.
            Assert.Equal(new object[] { ServiceResult.Refused }, Authorize("ConnectCommandService"));
            Assert.Equal(new[] { Text("AUTHORIZED_OPERATION_HEADER") + ": " + Text("AUTHORIZED_OPERATION_TEXT") }, dialogs);
            Assert.True(Get("FCSStates|PRM#FCSInProgress|ATB#value"));
            drive.Write(250, 0);
            Assert.True(SpinWait.SpinUntil(() => !Get("DeviceStates|PRM#MotorRunning|ATB#value"), 5000));
            // Once the motor stops, the same request is accepted and the in-progress flag is
            // cleared.
            Assert.Equal(new object[] { ServiceResult.Accepted }, Authorize("ConnectCommandService"));
            Assert.False(Get("FCSStates|PRM#FCSInProgress|ATB#value"));
            system.Disconnect();
        }

        [Fact]
        public void ReleasingControlAsksForSafetyOnceUntilControlIsTakenAgain()
        {
            // The dialog answer is an array: "0" refuses the release and "1" accepts it.
            answer = new object[] { "0" };
            Assert.Equal(new object[] { ServiceResult.Refused }, Authorize("DisconnectCommandService"));
            answer = new object[] { "1" };
            Assert.Equal(new object[] { ServiceResult.Accepted }, Authorize("DisconnectCommandService"));
            // A second release is accepted without a new dialog, making two dialogs in all.
            Assert.Equal(new object[] { ServiceResult.Accepted }, Authorize("DisconnectCommandService"));
            Assert.Equal(2, dialogs.Count);
            // Taking control adds no dialog here but makes the next release ask again.
            Authorize("ConnectCommandService");
            Authorize("DisconnectCommandService");
            Assert.Equal(3, dialogs.Count);
            // All three dialogs are the safety screen with the data False.
            Assert.All(dialogs, dialog => Assert.Equal("InactiveSafetyScreenId: False", dialog));
        }

        [Fact]
        public void ReleasingControlWithTheLinkLostSkipsTheSafetyDialogAndLeavesCommandMode()
        {
            // With the link lost and control held, releasing control skips the safety screen,
            // shows only the command mode screen and clears CTRLState.
            Set(CommunicationLost, true);
            Set("FCSStates|PRM#CTRLState|ATB#value", true);
            Assert.Equal(new object[] { ServiceResult.Accepted }, Authorize("DisconnectCommandService"));
            Assert.Equal(new[] { "CommandModeScreenId: False" }, dialogs);
            Assert.False(Get("FCSStates|PRM#CTRLState|ATB#value"));
        }

        [Theory]
        [InlineData(true, "Message_MotorRunning")]
        [InlineData(false, "Message_CommandActive")]
        public void TheWindowStaysOpenInCommandModeSayingWhy(bool motorRunning, string message)
        {
            // Command mode is on; the motor state only picks which message is shown.
            Set("ATVCommandState|PRM#State_IsConnected|ATB#command.state", true);
            Set("DeviceStates|PRM#MotorRunning|ATB#value", motorRunning);
            answer = MsgBt.OK;
            // "False" keeps the window open; the second item is empty.
            Assert.Equal(new object[] { "False", "" }, system.RunSynchronousService("CloseDTMWindowService"));
            Type service = typeof(CloseDTMWindowService);
            // The texts come from a resource set in the close service's own assembly.
            Assert.Equal(new[] { Text(service, "RENLAVO.SysDev", "Close_Window_Title") + ": " + Text(service, "RENLAVO.SysDev", message) }, dialogs);
        }

        [Fact]
        public void TheFrameKeepsItsWindowWhileTheCloseServiceRefuses()
        {
            using (FrameWindow frame = new FrameWindow("ATS48", new Dictionary<string, string>()))
            {
                // Every dialog is answered OK, so closing never waits on a box.
                frame.Dtm.Element<FunctionsManagerBrick>("ATS48#FunctionModule#FunctionModule.DD.UserFunctions").DialogAnswer = (id, data) => MsgBt.OK;
                IAttribute control = frame.Dtm.Attribute(Environment + "ATVCommandState|PRM#State_IsConnected|ATB#command.state");
                frame.Show();
                control.ChangeFrom(this, true);
                // While in command mode the close is cancelled and the form is not disposed; after
                // leaving command mode the same call closes and disposes it.
                frame.Close();
                Assert.False(frame.IsDisposed);
                control.ChangeFrom(this, false);
                frame.Close();
                Assert.True(frame.IsDisposed);
            }
        }

        [Fact]
        public void TheWindowClosesOutsideCommandMode()
        {
            Set("DeviceStates|PRM#MotorRunning|ATB#value", true);
            // Outside command mode, a running motor alone does not stop the window from closing,
            // and no dialog is shown.
            Assert.Equal(new object[] { "True", "" }, system.RunSynchronousService("CloseDTMWindowService"));
            Assert.Empty(dialogs);
        }

        /// <summary>
        /// Counts its runs and records that it was ended, so the tests can see when the loops start
        /// and stop calling it.
        /// </summary>
        private class DriveService : SynchronousService
        {
            /// <summary>
            /// Written on the loop's thread and read on the test thread.
            /// </summary>
            public int Runs;
            public bool Ended;

            public DriveService(string serviceId, IServiceOwner drive) : base(serviceId, drive) { }

            /// <summary>
            /// Each call counts one run and reports success.
            /// </summary>
            protected override object[] DoExecute(params object[] arguments)
            {
                Runs++;
                return new object[] { true };
            }

            /// <summary>
            /// The tests expect this to be called by the time the system has disconnected.
            /// </summary>
            public override void EndExecute()
            {
                Ended = true;
            }
        }

        [Fact]
        public void OnlineTheLoopsRunTheDriveServicesUntilOffline()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            DeviceBrick drive = dtm.Element<DeviceBrick>("ATS48#DEV#Drive#DeviceModule.DD.Device");
            DriveService states = new DriveService("StatesSynchro", drive);
            DriveService parameters = new DriveService("ParametersSynchro", drive);
            // Registered under the ids StatesSynchro and ParametersSynchro.
            drive.RegisterService(states);
            drive.RegisterService(parameters);
            // Set first so the wait below can see connecting clear it.
            Set(CommunicationLost, true);
            Assert.True(system.Connect());
            // Waits up to 5 s for the link to be reported and the parameters service to have run
            // at least once.
            Assert.True(SpinWait.SpinUntil(() => !Get(CommunicationLost) && parameters.Runs > 0, 5000));
            system.Disconnect();
            // Both services have been ended by the time Disconnect returns.
            Assert.True(states.Ended && parameters.Ended);
            int runs = states.Runs;
            // 300 ms without a new run shows the states loop has stopped.
            Thread.Sleep(300);
            Assert.Equal(runs, states.Runs);
        }

        [Fact]
        public void OfflineTheParametersLoopEndsItsServiceOnADriveBesideAnother()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            DeviceBrick drive = dtm.Element<DeviceBrick>("ATS48#DEV#Drive#DeviceModule.DD.Device");
            DriveService parameters = new DriveService("ParametersSynchro", drive);
            drive.RegisterService(parameters);
            // A second device is added under the system; disconnecting must still end the
            // parameters service on the first one.
            system.SubDevices["Other"] = new DeviceBrick();
            Assert.True(system.Connect());
            Assert.True(SpinWait.SpinUntil(() => parameters.Runs > 0, 5000));
            system.Disconnect();
            Assert.True(parameters.Ended);
        }
    }
}
