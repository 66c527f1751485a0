/*
 * Xunit tests for the ATS22 information and topology tabs, each on its own FrameWindow that is
 * disposed at test end. Tab switches tabs with a frame command and returns the typed panel, and
 * Find locates named controls anywhere inside it. Inputs come either from frame.Execute "set"
 * commands or from changing combo box selections and clicking buttons. Effects are read back from
 * attributes under the Temp, Current, Drive and Project prefixes. Selecting a reference writes
 * Temp, and OK carries the choice into Current and the drive's parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DD.FM;
using DD.FM.Architecture;
using Frame;
using GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibraryInterfaces.FunctionalPanel;
using GUIManager.Architecture;
using KernelInterfaces.Architecture;
using Xunit;

namespace DtmTests
{
    public class ZephyrTopologyPanelsTests
    {
        /// <summary>
        /// Drive_Identification attributes of the Drive_Temp configuration, which the topology
        /// tab's combo selections write.
        /// </summary>
        private const string Temp = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#";
        /// <summary>
        /// Drive_Identification attributes of the Drive_Current configuration, which the
        /// information tab displays.
        /// </summary>
        private const string Current = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#";
        /// <summary>
        /// Ends with CFG#, so callers append the configuration, parameter and attribute, e.g.
        /// "Conf|PRM#In|ATB#Value".
        /// </summary>
        private const string Drive = "ATS22#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#";
        private const string Project = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#ProjectInformation|ATB#";

        private readonly FrameWindow frame = new FrameWindow("ATS22", new Dictionary<string, string>());

        /// <summary>
        /// The cast throws if the id resolves to another panel type. Tests that only need to switch
        /// away pass FunctionalPanel itself.
        /// </summary>
        private T Tab<T>(string panelId) where T : FunctionalPanel
        {
            Assert.True(frame.Execute("tab DeviceView.TabsPanel." + panelId));
            return (T)frame.Dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single().GetPanel("DeviceView.TabsPanel." + panelId);
        }

        private ZephyrTopologyPanel.ZephyrTopologyPanel Topology()
        {
            return Tab<ZephyrTopologyPanel.ZephyrTopologyPanel>("ZephyrTopologyPanel");
        }

        /// <summary>
        /// Searches all nested controls; Single throws unless exactly one control has the name.
        /// </summary>
        private static T Find<T>(Control panel, string name) where T : Control
        {
            return (T)panel.Controls.Find(name, true).Single();
        }

        private string Get(string path)
        {
            return frame.Dtm.Attribute(path).AsString();
        }

        [Fact]
        public void InformationTabShowsTheDriveAndFollowsItsChanges()
        {
            using (frame)
            {
                ZephyrInformationTopologyPanel.ZephyrInformationTopologyPanel panel = Tab<ZephyrInformationTopologyPanel.ZephyrInformationTopologyPanel>("ZephyrInformationTopologyPanel");
                Assert.Equal("ATS-22D17Q", panel.ReferenceValue);
                Assert.Equal(new[] { "17 A", "17 A", "230-440 V", "400 V", "V1.1IE03" },
                    new[] { panel.NominialCurrentValue, panel.CurrentRatingMaxValue, panel.ControlVoltageValue, panel.LineVoltageValue, panel.SoftwareReleaseValue });
                // Row 0 has five cells: name, reference, an empty cell, firmware and another empty
                // cell.
                Assert.Equal(new[] { "Device", "ATS-22D17Q", "", "V1.1IE03", "" }, panel.GetStructureRowCells(0));
                Assert.Equal(new[] { "Control board", "Power board" }, new[] { panel.GetStructureRowCells(1)[0], panel.GetStructureRowCells(2)[0] });

                // The information tab is still shown, and the Current change to 22 reaches it
                // without a tab switch.
                frame.Execute("set " + Current + "Drive_In 22");
                Assert.Equal("22 A", panel.NominialCurrentValue);
            }
        }

        [Fact]
        public void InformationFlagsAnUnsupportedReferenceOrFirmwareAndKeepsTheProjectReference()
        {
            using (frame)
            {
                ZephyrInformationTopologyPanel.ZephyrInformationTopologyPanel panel = Tab<ZephyrInformationTopologyPanel.ZephyrInformationTopologyPanel>("ZephyrInformationTopologyPanel");
                // An unknown reference and firmware get " (not supported)" appended and the
                // firmware cell turns red. The project's CurrentReference keeps the bare value
                // without the suffix.
                frame.Execute("set " + Current + "Drive_Reference ATS-99X");
                frame.Execute("set " + Current + "Drive_Firmware Version V9");
                Assert.Equal(new[] { "ATS-99X (not supported)", "V9 (not supported)" }, new[] { panel.GetStructureRowCells(0)[1], panel.GetStructureRowCells(0)[3] });
                Assert.Equal(Color.Red, Find<DataGridView>(panel, "dataGridViewStructure").Rows[0].Cells[3].Style.ForeColor);
                Assert.Equal("ATS-99X", Get(Project + "CurrentReference"));
            }
        }

        [Fact]
        public void TopologyTabOffersTheSupportedValuesAndWritesTheChosenReference()
        {
            using (frame)
            {
                ZephyrTopologyPanel.ZephyrTopologyPanel panel = Topology();
                ComboBox references = Find<ComboBox>(panel, "comboReference");
                // The items are compared as a list with the SupportedValues property of the Temp
                // reference attribute, so order matters.
                Assert.Equal(frame.Dtm.Attribute(Temp + "Drive_Reference|PPT#SupportedValues").AsObject(), references.Items.Cast<string>().ToList());
                Assert.Equal("ATS-22D17Q", references.SelectedItem);
                Assert.Equal(new[] { "V1.1IE03" }, Find<ComboBox>(panel, "comboFirmwareVersion").Items.Cast<string>());
                Assert.Equal(new[] { "230-440 V", "17 A", "17 A", "400 V" }, new[] { "labelVoltageValue", "labelNominalPowerValue", "labelNominalCurrentValue", "labelLinevoltageValue" }.Select(n => Find<Label>(panel, n).Text));

                // The event passes a bool; collecting every argument checks that one selection
                // raises it exactly once, with true.
                List<bool> changes = new List<bool>();
                panel.TopologyDataChanged += changes.Add;
                // Assigning SelectedItem in code writes the Temp reference and refreshes the
                // rating labels, e.g. 47 A for ATS-22D47Q.
                references.SelectedItem = "ATS-22D47Q";
                Assert.Equal("ATS-22D47Q", Get(Temp + "Drive_Reference"));
                Assert.Equal(new[] { true }, changes);
                Assert.Equal(new[] { "47 A", "47 A", "47 A" }, new[] { "labelNominalPowerValue", "labelNominalCurrentValue", "labelMaxTransientCurrentValue" }.Select(n => Find<Label>(panel, n).Text));
            }
        }

        [Fact]
        public void HiddenTopologyTabFollowsNoChangeUntilShownAgain()
        {
            using (frame)
            {
                // The label is kept as a reference so its text can still be read while another tab
                // is shown.
                Label current = Find<Label>(Topology(), "labelNominalPowerValue");
                Tab<FunctionalPanel>("ZephyrInformationTopologyPanel");
                // While the information tab is shown, the Temp change to 22 leaves the label at 17
                // A. Showing the topology tab again brings it to 22 A.
                frame.Execute("set " + Temp + "Drive_In 22");
                Assert.Equal("17 A", current.Text);
                Topology();
                Assert.Equal("22 A", current.Text);
            }
        }

        [Fact]
        public void CancellingThePartialFactorySettingsWarningKeepsTheReference()
        {
            using (frame)
            {
                List<string> titles = new List<string>();
                // The answer callback records each dialog title and returns CANCEL instead of
                // waiting for a user.
                frame.Dtm.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATS22#FunctionModule#FunctionModule.DD.UserFunctions").DialogAnswer = (title, lines) => { titles.Add(title); return MsgBt.CANCEL; };
                ComboBox references = Find<ComboBox>(Topology(), "comboReference");
                references.SelectedItem = "ATS-22D32Q";
                // A selection set in code does not raise SelectionChangeCommitted, so the
                // non-public handler is invoked through reflection to act as a user commit.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(references, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { "Partial Reference Factory Settings" }, titles);
                // Exactly one warning was shown, and after Cancel the Temp reference stays at
                // ATS-22D17Q.
                Assert.Equal("ATS-22D17Q", Get(Temp + "Drive_Reference"));
            }
        }

        [Fact]
        public void OkInEditionModeMarksTheTopologyModified()
        {
            using (frame)
            {
                frame.Show();
                // Clicking OK without any prior change is enough to set ModifiedTopology to
                // "True".
                Find<Button>(Topology(), "psButtonOK").PerformClick();
                Assert.Equal("True", Get(Project + "ModifiedTopology"));
            }
        }

        [Fact]
        public void OkAppliesTheChosenReferenceAndItsRatingToTheProject()
        {
            using (frame)
            {
                frame.Show();
                ZephyrTopologyPanel.ZephyrTopologyPanel panel = Topology();
                Find<ComboBox>(panel, "comboReference").SelectedItem = "ATS-22D47Q";
                Find<Button>(panel, "psButtonOK").PerformClick();
                // Both the reference and the rating land in Current, with Drive_In as the bare
                // number 47 rather than "47 A".
                Assert.Equal(new[] { "ATS-22D47Q", "47" }, new[] { Get(Current + "Drive_Reference"), Get(Current + "Drive_In") });
                // The new rating's partial factory settings (ZephyrSystemServices): In with its limits, IcL, and ILt's maximum.
                Assert.Equal(new[] { "47", "47", "19" }, new[] { "Value", "FactoryValue", "MinValue" }.Select(a => Get(Drive + "Conf|PRM#In|ATB#" + a)));
                Assert.Equal(new[] { "47", "350" }, new[] { Get(Drive + "Conf|PRM#IcL|ATB#Value"), Get(Drive + "Set|PRM#ILt|ATB#MaxValue") });
                // After an edit of In, another reference still brings its own ratings.
                frame.Execute("set " + Drive + "Conf|PRM#In|ATB#Value 40");
                Find<ComboBox>(panel, "comboReference").SelectedItem = "ATS-22D62Q";
                // The edited In of 40 does not carry over; ATS-22D62Q sets both Temp ratings to
                // 62.
                Assert.Equal(new[] { "62", "62" }, new[] { Get(Temp + "Drive_In"), Get(Temp + "Drive_ICL") });
            }
        }

        [Fact]
        public void AfterSeveralOksOneInChangeRunsThePartialFactorySettingsOnce()
        {
            using (frame)
            {
                frame.Show();
                Button ok = Find<Button>(Topology(), "psButtonOK");
                ok.PerformClick();
                ok.PerformClick();
                // The private ValueChanged delegate of Current's Drive_In is read through
                // reflection. Exactly one of its handlers may target
                // ZephyrParametersManagerServices after two OK clicks, so repeated OKs do not
                // subscribe it again.
                Delegate handlers = (Delegate)typeof(ParametersManager.Valorizations.Attributes.Attribute).GetField("ValueChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm.Attribute(Current + "Drive_In"));
                Assert.Single(handlers.GetInvocationList(), h => h.Target is ZephyrSystemServices.Common.ZephyrParametersManagerServices);
            }
        }

        [Fact]
        public void OperationModePreselectsTheFirstReference()
        {
            using (frame)
            {
                // The reference starts at ATS-22D32Q. Switching away and back shows the panel
                // again in operation mode, which resets it to ATS-22D17Q.
                frame.Execute("set " + Temp + "Drive_Reference ATS-22D32Q");
                Topology().EditionMode = TopologyEditionMode.topologyOperationMode;
                Tab<FunctionalPanel>("ZephyrInformationTopologyPanel");
                Topology();
                Assert.Equal("ATS-22D17Q", Get(Temp + "Drive_Reference"));
            }
        }

        [Fact]
        public void AWorkbenchOperationUserCannotConfirmTheTopology()
        {
            using (frame)
            {
                ((ArchitectureLayer.Architecture.Kernel)frame.Dtm.Kernel).UserLevel = UserLevel.WorkbenchOperationUser;
                // Another tab is shown first, so the topology tab is shown anew after the user
                // level changes.
                Tab<FunctionalPanel>("ZephyrInformationTopologyPanel");
                Assert.False(Find<Button>(Topology(), "psButtonOK").Enabled);
            }
        }
    }
}
