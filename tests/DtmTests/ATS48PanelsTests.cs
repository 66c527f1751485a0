/*
 * Opens the DTM in a frame window and works its tab panels as a user would. It covers the topology
 * tab's reference and firmware lists, the information tab's labels and structure grid, and the
 * parameters grid with its safety confirmation, status-bar warning, toolbar queries and value
 * checks. A tab is shown with a frame command, then its panel is fetched by the same id from the
 * single GUI manager brick, so a panel is looked up only after its tab is shown. Model values are
 * changed with "set" commands on attribute paths and read back as strings, and each test compares
 * them with what the panel shows. Every test disposes its frame in a using block.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Frame;
using GUIDeviceLibrary.SafetyPopup;
using GUILibraryInterfaces.FunctionalPanel;
using GUIManager.Architecture;
using Xunit;

namespace DtmTests
{
    public class ATS48PanelsTests
    {
        /// <summary>
        /// Prefixes that stop just before an id so the tests can append the rest: a configuration
        /// such as Drive_Temp or Drive_Current here, an attribute name for the status bar, a
        /// parameter mnemonic for the drive.
        /// </summary>
        private const string Topology = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#";
        private const string StatusBar = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#";
        private const string Drive = "ATS48#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#ActualData|PRM#";

        /// <summary>
        /// xUnit builds a new instance, and so a new frame, for every test.
        /// </summary>
        private readonly FrameWindow frame = new FrameWindow("ATS48", new Dictionary<string, string>());

        private T Tab<T>(string panelId) where T : FunctionalPanel
        {
            frame.Execute("tab DeviceView.TabsPanel." + panelId);
            // Single throws unless exactly one GUI manager brick exists; asking for the wrong T
            // makes the cast throw.
            return (T)frame.Dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single().GetPanel("DeviceView.TabsPanel." + panelId);
        }

        private static T Find<T>(Control panel, string name) where T : Control
        {
            // Searches all nested controls; Single fails the test when the name is missing or
            // appears more than once.
            return (T)panel.Controls.Find(name, true).Single();
        }

        private string Get(string path)
        {
            return frame.Dtm.Attribute(path).AsString();
        }

        [Fact]
        public void TopologyTabChoosesTheReferenceFromTheSupportedValues()
        {
            using (frame)
            {
                ATS48TopologyPanel.ATS48TopologyPanel panel = Tab<ATS48TopologyPanel.ATS48TopologyPanel>("ATS48TopologyPanel");
                ComboBox references = Find<ComboBox>(panel, "comboReference");
                // The topology tab edits the Drive_Temp configuration, and its reference list is
                // exactly that attribute's SupportedValues, in the same order.
                Assert.Equal(frame.Dtm.Attribute(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues").AsObject(), references.Items.Cast<string>().ToList());
                Assert.Equal(Get(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference"), references.SelectedItem);
                Assert.Equal("230-415 V", Find<Label>(panel, "labelVoltageValue").Text);
                // OK starts disabled while nothing has been changed.
                Assert.False(Find<Button>(panel, "psButtonOK").Enabled);
                Assert.True(Find<Button>(panel, "psButtonCancel").Enabled);

                List<bool> changes = new List<bool>();
                // Subscribed only after the panel is built, so the list records just the change
                // made below.
                panel.TopologyDataChanged += changes.Add;
                // Picking an item writes straight into the model and raises one change event
                // carrying true. The four labels are then refilled from the new reference.
                references.SelectedItem = "ATS-48D22Y-";
                Assert.Equal("ATS-48D22Y-", Get(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference"));
                Assert.Equal(new[] { true }, changes);
                Assert.Equal(new[] { "208-690 V", "22 A", "22 A", "22 A" }, new[] { "labelVoltageValue", "labelNominalPowerValue", "labelNominalCurrentValue", "labelMaxTransientCurrentValue" }.Select(n => Find<Label>(panel, n).Text));
            }
        }

        [Fact]
        public void TopologyListsDropTheEmptyItemAndRepeats()
        {
            using (frame)
            {
                ComboBox firmwares = Find<ComboBox>(Tab<FunctionalPanel>("ATS48TopologyPanel"), "comboFirmwareVersion");
                // The list is refilled from the model while the tab is open. From "V1;empty;V1;V2"
                // the "empty" entry and the second V1 are dropped, leaving V1 and V2 in first-seen
                // order.
                frame.Execute("set " + Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues V1;empty;V1;V2");
                Assert.Equal(new[] { "V1", "V2" }, firmwares.Items.Cast<string>());
            }
        }

        [Fact]
        public void InformationTabShowsTheDriveWithUnits()
        {
            using (frame)
            {
                // The information tab reads the Drive_Current configuration, not the Drive_Temp
                // one the topology tab edits.
                ATS48InformationTopologyPanel.ATS48InformationTopologyPanel panel = Tab<ATS48InformationTopologyPanel.ATS48InformationTopologyPanel>("ATS48InformationTopologyPanel");
                Assert.Equal("ATS-48D17Q-", panel.ReferenceValue);
                // Currents are shown with an " A" unit suffix.
                Assert.Equal("17 A", panel.NominialCurrentValue);
                Assert.Equal("17 A", panel.CurrentRatingMaxValue);
                Assert.Equal("230-415 V", panel.ControlVoltageValue);
                Assert.Equal("V1.1IEXX", panel.SoftwareReleaseValue);
                // Row 0 describes the device itself: name, reference, an empty cell, software
                // version and another empty cell. Rows 1 and 2 are the two boards.
                Assert.Equal(new[] { "Device", "ATS-48D17Q-", "", "V1.1IEXX", "" }, panel.GetStructureRowCells(0));
                Assert.Equal(new[] { "Control board", "Power board" }, new[] { panel.GetStructureRowCells(1)[0], panel.GetStructureRowCells(2)[0] });

                // While the tab is shown, a model change reaches the label at once; the hidden-tab
                // test below shows the other case.
                frame.Execute("set " + Topology + "Drive_Current|PRM#Drive_Identification|ATB#Drive_In 22");
                Assert.Equal("22 A", panel.NominialCurrentValue);
            }
        }

        [Fact]
        public void InformationFlagsAnUnsupportedReferenceOrFirmwareInRed()
        {
            using (frame)
            {
                ATS48InformationTopologyPanel.ATS48InformationTopologyPanel panel = Tab<ATS48InformationTopologyPanel.ATS48InformationTopologyPanel>("ATS48InformationTopologyPanel");
                frame.Execute("set " + Topology + "Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference ATS-99X");
                frame.Execute("set " + Topology + "Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version V9");
                DataGridViewRow device = Find<DataGridView>(panel, "dataGridViewStructure").Rows[0];
                // Values missing from the supported lists get " (not supported)" appended and the
                // firmware cell turns red, while ReferenceValue keeps the raw text.
                Assert.Equal("ATS-99X (not supported)", device.Cells[1].Value);
                Assert.Equal("V9 (not supported)", device.Cells[3].Value);
                Assert.Equal(Color.Red, device.Cells[3].Style.ForeColor);
                Assert.Equal("ATS-99X", panel.ReferenceValue);
            }
        }

        [Fact]
        public void HiddenInformationTabFollowsNoChangeUntilShownAgain()
        {
            using (frame)
            {
                ATS48InformationTopologyPanel.ATS48InformationTopologyPanel panel = Tab<ATS48InformationTopologyPanel.ATS48InformationTopologyPanel>("ATS48InformationTopologyPanel");
                // Showing another tab hides the information panel, and the change below is made
                // while it is hidden.
                Tab<FunctionalPanel>("ATS48TopologyPanel");
                frame.Execute("set " + Topology + "Drive_Current|PRM#Drive_Identification|ATB#Drive_Software Version V2");
                // Still the old value: a hidden panel does not follow the model.
                Assert.Equal("V1.1IEXX", panel.SoftwareReleaseValue);
                Tab<FunctionalPanel>("ATS48InformationTopologyPanel");
                // Showing the tab again reloads it from the model.
                Assert.Equal("V2", panel.SoftwareReleaseValue);
            }
        }

        private DataGridView ShowGrid()
        {
            // Opens the parameters grid tab and returns its only DataGridView; Single fails the
            // test if there are none or several.
            return Tab<FunctionalPanel>("ATS48DriveV1GridPanel").Controls.OfType<DataGridView>().Single();
        }

        [Fact]
        public void ParametersTabEditsAfterTheSafetyConfirmation()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                try
                {
                    grid.CurrentCell = grid.Cell("PHr");
                    // TestAnswer is static and answers the safety popup in place of the user. The
                    // finally block resets it to null so later tests get the normal popup.
                    SafetyPopupWindow.TestAnswer = DialogResult.Cancel;
                    // With Cancel the edit never starts.
                    Assert.False(grid.BeginEdit(true));
                    SafetyPopupWindow.TestAnswer = DialogResult.OK;
                    Assert.True(grid.BeginEdit(true));
                    grid.EditingControl.Text = "1";
                    // Ending the edit commits the typed text to the parameter's Value attribute in
                    // the model.
                    grid.EndEdit();
                    Assert.Equal("1", Get(Drive + "PHr|ATB#Value"));

                    grid.CurrentCell = grid.Cell("Add");
                    // Add's value is read-only, so its cell refuses editing even though the popup
                    // would now answer OK.
                    Assert.False(grid.BeginEdit(true));
                }
                finally
                {
                    SafetyPopupWindow.TestAnswer = null;
                }
            }
        }

        [Fact]
        public void ParametersTabWarnsInTheStatusBarWhileEditingAWarnedParameter()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                grid.CurrentCell = grid.Cell("bSt");
                grid.BeginEdit(true);
                // Replace swaps the ActualData part of the drive path for the StatusBarMessage
                // group path, giving the bSt entry's StatementOfAvoidance attribute. Starting the
                // edit copies that text into the status bar label.
                Assert.Equal(Get(Drive.Replace("CFG#ActualData|PRM#", "GRP#StatusBarMessage|GRP#StatusBarMessage.bSt|ATB#StatementOfAvoidance")), Get(StatusBar + "label.Text"));
                Assert.Equal(@"Bitmaps\ATS48\Warning.png", Get(StatusBar + "icon.Path"));
                // The real status strip item is checked too, since that is what the user sees, not
                // only the model attributes behind it.
                ToolStripItem warning = frame.Dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single().StatusBar.Items["WarningMessage_Area"];
                Assert.Equal(Get(StatusBar + "label.Text"), warning.Text);
                Assert.NotNull(warning.Image);
                grid.EndEdit();
                // Ending the edit clears both the text and the icon.
                Assert.Equal("", Get(StatusBar + "label.Text"));
                Assert.Null(warning.Image);
            }
        }

        [Fact]
        public void ParametersTabAnswersTheToolbarQueries()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                // Searching by mnemonic sets the panel's last-search flag.
                GridPanelOf(grid).Search("PHr");
                Assert.Equal(true, GridPanelOf(grid).GetPropertyValue("LAST_SEARCH_SUCCESSFULL"));
                Assert.Equal(true, GridPanelOf(grid).GetPropertyValue("SEARCH_SUPPORTED"));
                // Only the Code and Value columns are shown, in that order.
                Assert.Equal(new List<string> { "Code", "Value" }, GridPanelOf(grid).GetPropertyValue("VISIBLE_COLUMNS_ORDER"));
                // Once the data source is the StatusBarMessage dataset, expanding is reported as
                // unsupported.
                GridPanelOf(grid).UpdatePropertyValue("DATA_SOURCE_DATASET", "StatusBarMessage");
                Assert.Equal(false, GridPanelOf(grid).GetPropertyValue("EXPAND_SUPPORTED"));
            }
        }

        [Fact]
        public void AGridEditReachesTheDriveOnlyOnline()
        {
            using (frame)
            {
                // The simulated drive starts with 15 in register 5, where ACC lives.
                ProtocolsManager.Protocols.ModbusDevice drive = frame.Dtm.PutDriveOnLine("ATS48Drive.xml");
                DataGridView grid = ShowGrid();
                ushort register;
                // Offline the edit changes only the project, so register 5 keeps its starting 15.
                grid.Edit("ACC", "20");
                Assert.True(drive.Read(5, out register));
                Assert.Equal(15, register);
                frame.Execute("connect");
                // The parameters synchro loop may set ACC to the value it read between the edit and its write,
                // which then writes that value: the edit is tried again.
                for (int tries = 0; tries < 3 && register != 33; tries++)
                {
                    grid.Edit("ACC", "33");
                    Assert.True(drive.Read(5, out register));
                }
                // After at most three tries the register must hold 33.
                Assert.Equal(33, register);
                frame.Execute("disconnect");
            }
        }

        [Fact]
        public void TheGridRefusesAValueOutOfTheParameterRange()
        {
            using (frame)
            {
                DataGridView grid = ShowGrid();
                // 99 is outside ACC's range: the edit is refused and both the model and the cell
                // keep 15.
                grid.Edit("ACC", "99");
                Assert.Equal("15", Get(Drive + "ACC|ATB#Value"));
                Assert.Equal("15", grid.Cell("ACC").Value);
            }
        }

        [Fact]
        public void TheGridRefusesAnEnumerationCodeWithoutLabel()
        {
            using (frame)
            {
                // 7 has no label in dLt's enumeration, so the value stays "off".
                ShowGrid().Edit("dLt", "7");
                Assert.Equal("off", Get(Drive + "dLt|ATB#Value"));
            }
        }

        private static ExtGUILibrary.Panels.GridPanel GridPanelOf(DataGridView grid)
        {
            // The toolbar properties belong to the panel holding the grid; the cast throws if the
            // grid's parent is another kind of control.
            return (ExtGUILibrary.Panels.GridPanel)grid.Parent;
        }
    }
}
