/*
 * Starts the DTM and checks the drive parameter manager's rules through model attributes: values
 * derived from the topology, limits that follow other parameters, values clamped or restored,
 * read-only flags, and the port's lookups by mnemonic. Values are read and written as attributes
 * of the ActualData configuration. Every write must be accepted by ChangeFrom, so a rule shows up
 * in what the attribute holds afterwards, not in a refused write. One test opens a frame window
 * instead and checks what the application starts with.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ATS48ParameterManager;
using DD.FM.Architecture;
using Frame;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace DtmTests
{
    public class ATS48ParameterManagerTests
    {
        private const string Drive = "ATS48#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string Topology = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#";

        private readonly DtmWrapper dtm = Dtms.Start("ATS48");

        private ATS48ParameterManagerPort Port
        {
            // Cast to the manager's own port type; this throws if the brick holds another kind of
            // port.
            get { return (ATS48ParameterManagerPort)dtm.Element<ParametersManagerBrick>(Drive).parameterManagerPort; }
        }

        private string Get(string mnemo, string attribute)
        {
            return dtm.Attribute(Drive + "|MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#" + attribute).AsString();
        }

        private void Set(string mnemo, string attribute, object value)
        {
            // Asserts only that the change was accepted; a value that a rule then puts back still
            // passes here, as the IcL test shows.
            Assert.True(dtm.Attribute(Drive + "|MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#" + attribute).ChangeFrom(this, value));
        }

        private static int Tenths(string topologyText)
        {
            // Converts a topology number to tenths, matching IcL's one decimal: "17" gives 170 and
            // "17.5" gives 175, and the cast truncates anything finer. The invariant culture keeps
            // "." as the decimal separator on any machine.
            return (int)(double.Parse(topologyText, CultureInfo.InvariantCulture) * 10);
        }

        [Fact]
        public void FrameStartsATS48WithTheDeviceTabsPanel()
        {
            using (FrameWindow frame = new FrameWindow("ATS48", new Dictionary<string, string>()))
            {
                Assert.Equal("ATS48", frame.Dtm.AppId);
                Assert.Equal(new object[] { false, "data.zip" }, frame.Dtm.ArchiveList);
                // The frame holds exactly one control, the ActiveX control, which holds a single
                // tabs panel.
                ATS48DTM.Kernel.ATS48ActiveX control = Assert.IsType<ATS48DTM.Kernel.ATS48ActiveX>(frame.Controls.Cast<object>().Single());
                DeviceView.TabsPanel tabs = Assert.IsType<DeviceView.TabsPanel>(control.Controls.OfType<DeviceView.TabsPanel>().Single());
                Assert.NotNull(tabs.GetPage("System", "TopologyTabPage"));
            }
        }

        [Fact]
        public void TopologyDefaultsApplyWhenTheModelsLoad()
        {
            int icl = Tenths(dtm.Attribute(Topology + "Drive_ICL").AsString());
            int current = Tenths(dtm.Attribute(Topology + "Drive_In").AsString());
            Assert.Equal(icl.ToString(), Get("IcL", "Value"));
            Assert.Equal("1", Get("IcL", "DecimalNb"));
            Assert.Equal(current.ToString(), Get("In", "Value"));
            Assert.Equal(current.ToString(), Get("In2", "FactoryValue"));
            // Integer arithmetic as in the rules under test: with icl at 170, In may reach 170 ×
            // 130 / 100 = 221 and In2 may go down to 170 × 40 / 100 = 68.
            Assert.Equal((icl * 130 / 100).ToString(), Get("In", "MaxValue"));
            Assert.Equal((icl * 40 / 100).ToString(), Get("In2", "MinValue"));
            bool rangeQ = dtm.Attribute(Topology + "Drive_Reference").AsString().Contains("Q");
            // A reference containing "Q" caps Uln at 440; any other reference caps it at 750.
            Assert.Equal(rangeQ ? "440" : "750", Get("Uln", "MaxValue"));
            // Add's Value is read-only from the start.
            Assert.Equal("True", Port.GetParameter("Add").GetAttribute("Value").GetProperty("ReadOnly").AsString());
        }

        [Fact]
        public void MotorCurrentBoundsTheThermalCurrentMaximum()
        {
            int icl = int.Parse(Get("IcL", "Value"));
            Set("In", "Value", icl * 130 / 100);
            // ILt's maximum follows In: with icl at 170 and In at 221 it is 85000 / 221 = 384
            // after integer division.
            Assert.Equal((icl * 500 / (icl * 130 / 100)).ToString(), Get("ILt", "MaxValue"));
            Set("In2", "Value", icl * 40 / 100);
            // With In2 at its minimum, IL2's maximum is 700.
            Assert.Equal("700", Get("IL2", "MaxValue"));
        }

        [Fact]
        public void SwitchingDltOnWidensTheLimitsAndRaisesIlt()
        {
            int icl = int.Parse(Get("IcL", "Value"));
            // Turning dLt on raises In's maximum to 225 % of icl and In2's minimum to 69 %, and
            // sets ILt to its maximum. Turning it off restores the 130 % limit and ILt's factory
            // value.
            Set("dLt", "Value", "on");
            Assert.Equal((icl * 225 / 100).ToString(), Get("In", "MaxValue"));
            Assert.Equal((icl * 69 / 100).ToString(), Get("In2", "MinValue"));
            Assert.Equal(Get("ILt", "MaxValue"), Get("ILt", "Value"));
            Set("dLt", "Value", "off");
            Assert.Equal((icl * 130 / 100).ToString(), Get("In", "MaxValue"));
            Assert.Equal(Get("ILt", "FactoryValue"), Get("ILt", "Value"));
        }

        [Fact]
        public void IclFollowsTheTopologyWhateverIsWritten()
        {
            string icl = Get("IcL", "Value");
            // The write is accepted, but IcL goes back to the value taken from the topology.
            Set("IcL", "Value", int.Parse(icl) + 10);
            Assert.Equal(icl, Get("IcL", "Value"));
        }

        [Fact]
        public void TimeoutsStayBelowTheirLimitUnlessTheLimitIsOff()
        {
            Set("tLI", "Value", 10);
            // 12 is over tLI's 10, so tQ0 is cut down to 10; with tL2 set to "Off", 12 for tQ2 is
            // kept.
            Set("tQ0", "Value", 12);
            Assert.Equal("10", Get("tQ0", "Value"));
            Set("tL2", "Value", "Off");
            Set("tQ2", "Value", 12);
            Assert.Equal("12", Get("tQ2", "Value"));
        }

        [Fact]
        public void ChangingStyMakesDecReadOnly()
        {
            IAttribute readOnly = Port.GetParameter("dEC").GetAttribute("Value").GetProperty("ReadOnly");
            // Cleared first so that the true read afterwards can only come from the StY change.
            Assert.True(readOnly.ChangeFrom(this, false));
            Set("StY", "Value", int.Parse(Get("StY", "Value")) + 1);
            Assert.True(readOnly.AsBoolean());
        }

        [Fact]
        public void StartingTheDtmAppliesItsTopologyAndHidesThePrintableDataSelection()
        {
            FunctionsManagerBrick functions = dtm.Element<FunctionsManagerBrick>("ATS48#FunctionModule#FunctionModule.DD.UserFunctions");
            // The function state comes back as the string "true", not a boolean.
            Assert.Equal("true", functions.GetFunctionState("SystemFunctions", "SelectPrintableData", "Status.hidden"));
        }

        [Fact]
        public void PortFindsParametersByMnemonic()
        {
            Assert.Equal(1, Port.GetDecimalNb("IcL"));
            Assert.Equal(ushort.Parse(Get("In", "Value")), Port.GetValueAsInt("In"));
            Assert.Equal(Get("In", "MaxValue"), Port.GetMaxValue("In").AsString());
            Assert.Equal("In", Port.GetElementByMnemo("In").Id);
            Assert.Contains(Port.GetParameter("In"), Port.GetGroup(ParameterATS48.UPLOAD_GROUP_ID).GetParameters());
            Port.SetValue("ACC", this, 20);
            Assert.Equal("20", Port.GetValueAsString("ACC"));
            // An unknown mnemonic is ignored on write and reads back as null.
            Port.SetValue("NoSuchMnemo", this, 20);
            Assert.Null(Port.GetValue("NoSuchMnemo"));
        }
    }
}
