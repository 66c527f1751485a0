/*
 * Xunit tests that open the ATS22 device in a FrameWindow and check the drive's parameter grid
 * tab: row contents, safety-confirmed editing, status-bar warnings, factory-setting state and
 * dialog texts. Each test wraps the frame field in a using block so it is disposed at test end,
 * and xUnit builds a new class instance per test, so no frame is shared between tests. Values are
 * read and written through attribute paths built from the Environment and Drive prefixes. The grid
 * is reached by executing a tab command and then looking the panel up in the single
 * GUIManagerBrick.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ExtGUILibrary.Panels;
using Frame;
using GUIDeviceLibrary.SafetyPopup;
using GUIManager.Architecture;
using Xunit;

namespace DtmTests
{
    public class ZephyrPanelsTests
    {
        /// <summary>
        /// Prefix for environment data such as the status bar and states; callers append the
        /// configuration, parameter and attribute segments.
        /// </summary>
        private const string Environment = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#";
        /// <summary>
        /// Prefix for the drive's device parameters; callers append the CFG, PRM and ATB segments.
        /// </summary>
        private const string Drive = "ATS22#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|";

        private readonly FrameWindow frame = new FrameWindow("ATS22", new Dictionary<string, string>());

        /// <summary>
        /// Looked up on each access; Single throws if the kernel holds zero or several
        /// GUIManagerBrick elements.
        /// </summary>
        private GUIManagerBrick Gui
        {
            get { return frame.Dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single(); }
        }

        /// <summary>
        /// The tab command runs first so the panel is shown. OfType only scans the panel's direct
        /// controls, and Single requires exactly one grid there.
        /// </summary>
        private DataGridView ShowGrid()
        {
            Assert.True(frame.Execute("tab DeviceView.TabsPanel.ZephyrDriveV1GridPanel"));
            return Gui.GetPanel("DeviceView.TabsPanel.ZephyrDriveV1GridPanel").Controls.OfType<DataGridView>().Single();
        }

        private string Get(string path)
        {
            // Values come back as strings, so booleans are compared as "True" and "False" in the
            // tests.
            return frame.Dtm.Attribute(path).AsString();
        }

        private void Set(string path, object value)
        {
            frame.Dtm.Attribute(path).ChangeFrom(this, value);
        }

        [Fact]
        public void TheZephyrDtmOpensOnItsParametersTab()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                Assert.Equal("ATS22", frame.Dtm.AppId);
                Assert.Equal(25, grid.Rows.Count);
                Assert.Equal("17 A", grid.Cell("In").Value);
                Assert.Equal(true, ((GridPanel)grid.Parent).GetPropertyValue("EXPAND_SUPPORTED"));
            }
        }

        [Fact]
        public void ASafetyParameterChangesOnlyAfterItsConfirmation()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                try
                {
                    // The popup answers Cancel without user input; the finally block resets it to
                    // null so later tests get the normal popup.
                    SafetyPopupWindow.TestAnswer = DialogResult.Cancel;
                    grid.CurrentCell = grid.Cell("tHP");
                    // Under Cancel, tHP cannot enter edit mode while PHr can, so only some
                    // parameters ask for confirmation at this point.
                    Assert.False(grid.BeginEdit(true));
                    grid.CurrentCell = grid.Cell("PHr");
                    Assert.True(grid.BeginEdit(true));
                    // The PHr edit is cancelled and ended so the next BeginEdit starts from a cell
                    // that is not editing.
                    grid.CancelEdit();
                    grid.EndEdit();
                    // With dLtA at 1, PHr also asks for confirmation, so the same cell refuses
                    // edit under Cancel and opens once the answer is OK.
                    Set(Drive + "CFG#Conf|PRM#dLtA|ATB#Value", 1);
                    Assert.False(grid.BeginEdit(true));
                    SafetyPopupWindow.TestAnswer = DialogResult.OK;
                    Assert.True(grid.BeginEdit(true));
                }
                finally
                {
                    SafetyPopupWindow.TestAnswer = null;
                }
            }
        }

        [Fact]
        public void ARefusedValueOfAConnectionTypeParameterWarnsInTheStatusBar()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                // With dLtA at 1, the edit of bSt to none is refused, and the warning label must
                // carry that parameter's StatementOfAvoidance.
                Set(Drive + "CFG#Conf|PRM#dLtA|ATB#Value", 1);
                grid.Edit("bSt", "none");
                Assert.Equal(Get(Drive + "GRP#StatusBarMessage|GRP#StatusBarMessage.bSt|ATB#StatementOfAvoidance"), Get(Environment + "DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text"));
                Assert.Equal(@"Bitmaps\Zephyr\Warning.png", Get(Environment + "DTMStatusBar|PRM#WarningMessage_Area|ATB#icon.Path"));
                Assert.NotNull(Gui.StatusBar.Items["WarningMessage_Area"].Image);
                // A following accepted edit of IcL clears the warning label to an empty string.
                grid.Edit("IcL", "none");
                Assert.Equal("", Get(Environment + "DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text"));
            }
        }

        [Fact]
        public void CtrLSetToZeroWhileInCommandMarksAFactorySettingInProgress()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                frame.Show();
                string inProgress = Environment + "States|CFG#AdditionnalStates|CFG#FCSStates|PRM#FCSInProgress|ATB#value";
                // The first CtrL 0 edit runs before command.state is true and leaves FCSInProgress
                // False; after command.state is set, the same edit sets it True.
                grid.Edit("CtrL", "0");
                Assert.Equal("False", Get(inProgress));
                Set(Environment + "ATVCommandState|PRM#State_IsConnected|ATB#command.state", true);
                grid.Edit("CtrL", "0");
                Assert.Equal("True", Get(inProgress));
            }
        }

        [Fact]
        public void TheParametersPanelRaisesItsLoadEventWhenShown()
        {
            using (frame)
            {
                bool loaded = false;
                // The handler is attached before the frame and tab are shown, so it catches the
                // Load raised when the panel first appears.
                Gui.GetPanel("DeviceView.TabsPanel.ZephyrDriveV1GridPanel").Load += (s, e) => loaded = true;
                frame.Show();
                ShowGrid();
                Assert.True(loaded);
            }
        }

        [Fact]
        public void WithoutADataSetExpandIsNotSupported()
        {
            // The panel is created directly through the architecture kernel, outside any frame, so
            // it has no data set and reports EXPAND_SUPPORTED as false.
            using (GridPanel panel = (GridPanel)ArchitectureLayer.Architecture.Kernel.CreateInstance("ZephyrDriveV1GridPanel", "DeviceView.TabsPanel.DeviceGridPanel.ZephyrDriveV1GridPanel"))
                Assert.Equal(false, panel.GetPropertyValue("EXPAND_SUPPORTED"));
        }

        [Fact]
        public void TheDialogsShowTheirTexts()
        {
            using (frame)
            {
                // The search includes nested controls, and Single requires exactly one label1 in
                // each dialog.
                Assert.Equal("ATTENTION", Gui.GetPanel("LocalStopWarningId").Controls.Find("label1", true).Single().Text);
                Assert.Equal("ATTENTION", Gui.GetPanel("CommandModeScreenId").Controls.Find("label1", true).Single().Text);
                GenericSafetyDialogBox danger = (GenericSafetyDialogBox)Gui.GetPanel("TransferInterruptionDangerScreen");
                Assert.Equal("Download the parameters again before you run the motor.", danger.StatementOfAvoidance);
                GenericSafetyDialogBox inactive = (GenericSafetyDialogBox)Gui.GetPanel("InactiveSafetyScreenId");
                Assert.Equal("Disconnecting ends the control of the device from this software.", inactive.StatementOfHazard);
            }
        }
    }
}
