/*
 * Runs the password create and remove functions against the simulated drive, both connected and
 * not, with the function manager's dialog hook acting for the user. Message boxes have their text
 * logged and are answered OK. Service dialogs go to Answer, which types queued entries until one
 * is accepted or a null entry cancels. Tests then compare the logged errors and messages, register
 * 320 on the drive, and the project's COD and KEY values. The drive is put on the line in the
 * constructor; each test decides whether to connect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using ATS48FactorySettings;
using DD.FM;
using DD.FM.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using GUIManager.Architecture;
using ProtocolsManager.Protocols;
using RENLAVO.SysDev.Architecture;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace DtmTests
{
    /// <summary>
    /// The password functions (ATS48Protection, ATS48ProtectionRemovePassword). Their dialogs are shown by the test
    /// hook as the function manager shows them (user data, then layout); it types each attempt into the fields and
    /// presses OK (Cancel for null), again while the dialog refuses the entries, and notes the errors the dialog shows.
    /// </summary>
    [Collection("ATS48 drive")]
    public class ATS48ProtectionTests
    {
        private const string Drive = "ATS48#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#ActualData|PRM#";

        private readonly DtmWrapper dtm = Dtms.Start("ATS48");
        private readonly SystemDeviceBrick system;
        private readonly FunctionsManagerBrick functions;
        private readonly ModbusDevice drive;
        /// <summary>
        /// Each entry holds the texts to type into the dialog's fields in order; a null entry means
        /// Cancel.
        /// </summary>
        private readonly Queue<string[]> attempts = new Queue<string[]>();
        private readonly List<string> errors = new List<string>();
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// Set if the parameters refresh loop was running at any moment a dialog was shown.
        /// </summary>
        private bool synchroRanDuringDialog;

        public ATS48ProtectionTests()
        {
            system = dtm.Element<SystemDeviceBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");
            functions = dtm.Element<FunctionsManagerBrick>("ATS48#FunctionModule#FunctionModule.DD.UserFunctions");
            drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Ids ending in "ServiceId" are function panels, answered through Answer with { 1 }.
            // Anything else is a message box whose text is logged and answered OK.
            functions.DialogAnswer = (id, data) =>
            {
                if (!id.EndsWith("ServiceId"))
                {
                    messages.AddRange(data.Cast<string>());
                    return MsgBt.OK;
                }
                Answer(dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single().GetPanel(id), data);
                return new object[] { 1 };
            };
        }

        private void Answer(FunctionalPanel panel, object[] data)
        {
            panel.SetUserData(data);
            panel.BuildLayout(null);
            // Checked once the layout is built, when the user would see the dialog, so a test can
            // show the refresh loop is paused while it is open.
            synchroRanDuringDialog |= system.GetService<AsynchronousWork>("ParametersSynchro").IsRunning;
            DeferredCloseDialogBox dialog = (DeferredCloseDialogBox)panel;
            Control error = panel.Controls.Find("label1", true).Single();
            // Names missing from a dialog add no field, so the remove dialog has only its one
            // password box and a one-item entry fills it.
            TextBox[] fields = new[] { "passwordTextBox", "newPasswordAgaintextBox" }.SelectMany(name => panel.Controls.Find(name, true)).Cast<TextBox>().ToArray();
            // An error already shown before anything is typed is logged as well.
            if (error.Text != "")
                errors.Add(error.Text);
            // Dequeue throws once the queue is empty, so every test's queue must end with an
            // accepted entry or a null.
            for (string[] typed = attempts.Dequeue(); typed != null; typed = attempts.Dequeue())
            {
                for (int i = 0; i < fields.Length; i++)
                    fields[i].Text = typed[i];
                // PerformClick runs the OK handler before returning, so the fields can be checked
                // right away.
                dialog.CommandBar.buttonOK.PerformClick();
                // A refused entry clears the fields and shows why.
                if (fields[0].Text != "")
                    return;
                errors.Add(error.Text);
            }
            // Reached only through a null entry.
            dialog.CommandBar.buttonCancel.PerformClick();
        }

        private void Connect()
        {
            Assert.True(system.Connect());
            // Waits up to 5 s for SettingPanelStatus to get a value before the test goes on, and
            // fails the test if it never does.
            Assert.True(SpinWait.SpinUntil(() => dtm.Attribute("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#ApplicativeStates|PRM#SettingPanelStatus|ATB#value").AsString() != "", 5000));
        }

        private ushort Register(int address)
        {
            ushort value;
            Assert.True(drive.Read(address, out value));
            return value;
        }

        private static string Text(string assembly, string name)
        {
            // Loads the named string from that assembly's Properties.Resources for the current UI
            // culture, so the expected text is in the same language the dialog used.
            return new ResourceManager(assembly + ".Properties.Resources", System.Reflection.Assembly.Load(assembly)).GetString(name);
        }

        [Fact]
        public void CreatingAPasswordOnlineWritesItToTheDrive()
        {
            Connect();
            attempts.Enqueue(new[] { "1234", "1234" });
            Assert.True(functions.InvokeFunction("CreatePasswordService"));
            // The new password lands in register 320 on the drive.
            Assert.Equal(1234, Register(320));
            Assert.Equal(new[] { Text("ATS48Protection", "PROTECTION_PASSWORD_CREATION_SUCCESSFULL") }, messages);
        }

        [Fact]
        public void RemovingThePasswordAsksAgainAfterAWrongOneAndClearsItWithTheRightOne()
        {
            drive.Write(320, 1234);
            Connect();
            // A wrong password is refused with tapedPswDiffError and the dialog asks again; the
            // right one clears register 320 to 0.
            attempts.Enqueue(new[] { "1111" });
            attempts.Enqueue(new[] { "1234" });
            Assert.True(functions.InvokeFunction("RemovePasswordService"));
            Assert.Equal(new[] { Text("ATS48ProtectionRemovePassword", "tapedPswDiffError") }, errors);
            Assert.Equal(0, Register(320));
            Assert.Equal(new[] { Text("ATS48ProtectionRemovePassword", "PROTECTION_PASSWORD_DELETION_SUCCESSFULL") }, messages);
        }

        [Fact]
        public void DifferentEntriesAndABadFormatKeepTheCreateDialogOpenWithTheirMessages()
        {
            Connect();
            attempts.Enqueue(new[] { "1234", "4321" });
            // Different entries, then 0, are each refused with their own message; 12 is accepted
            // and written.
            attempts.Enqueue(new[] { "0", "0" });
            attempts.Enqueue(new[] { "12", "12" });
            Assert.True(functions.InvokeFunction("CreatePasswordService"));
            Assert.Equal(new[] { Text("ATS48Protection", "pswValuesIdent"), Text("ATS48Protection", "pswValueNotValid") }, errors);
            Assert.Equal(12, Register(320));
        }

        [Fact]
        public void APasswordCreatedOfflineInCodAndKeyOfTheProjectIsRemovedOffline()
        {
            // Not connected: the password goes into the project's COD and KEY values.
            attempts.Enqueue(new[] { "4321", "4321" });
            Assert.True(functions.InvokeFunction("CreatePasswordService"));
            Assert.Equal("4321", dtm.Attribute(Drive + "COD|ATB#Value").AsString());
            Assert.Equal("4321", dtm.Attribute(Drive + "KEY|ATB#Value").AsString());
            // Offline the locked drive on the line is left alone.
            drive.Write(320, 1);
            attempts.Enqueue(new[] { "4321" });
            Assert.True(functions.InvokeFunction("RemovePasswordService"));
            Assert.Empty(errors);
            Assert.Equal("0", dtm.Attribute(Drive + "COD|ATB#Value").AsString());
            Assert.Equal("0", dtm.Attribute(Drive + "KEY|ATB#Value").AsString());
            // The drive's register keeps the 1 written above.
            Assert.Equal(1, Register(320));
        }

        [Fact]
        public void CancellingTheCreateDialogWritesNothingAndResumesTheParameterRefresh()
        {
            Connect();
            // A null entry presses Cancel at once.
            attempts.Enqueue(null);
            Assert.False(functions.InvokeFunction("CreatePasswordService"));
            Assert.Equal(0, Register(320));
            Assert.Empty(messages);
            // The refresh loop was paused while the dialog was shown and runs again after the
            // cancel.
            Assert.False(synchroRanDuringDialog);
            Assert.True(system.GetService<AsynchronousWork>("ParametersSynchro").IsRunning);
        }

        [Fact]
        public void RemovingThePasswordRefusesABadFormatAndAsksAgain()
        {
            drive.Write(320, 1234);
            Connect();
            // "12a" is not a number and is refused with pswValueNotValidError before the right
            // password is accepted.
            attempts.Enqueue(new[] { "12a" });
            attempts.Enqueue(new[] { "1234" });
            Assert.True(functions.InvokeFunction("RemovePasswordService"));
            Assert.Equal(new[] { Text("ATS48ProtectionRemovePassword", "pswValueNotValidError") }, errors);
            Assert.Equal(0, Register(320));
        }
    }
}
