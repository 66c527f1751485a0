/*
 * Runs the Servo4utils helpers on a real Lexium26 DTM kernel. The constructor starts the DTM,
 * loads an extra module whose Drive device carries three test services and a French language
 * brick, and adds a small parameter model to that device's parameters manager. Tests then reach
 * parameter attributes by path through Value and check services and delegate runs, value
 * formatting and parsing, register bits, slow monitoring sets, worker-thread attribute changes and
 * the static helpers. xUnit builds a new instance for each test, so each test starts from a
 * freshly started DTM and the model's values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Languages;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using Servo4utils.Services;
using TechnologicalKernel.DtmCore;
using Xunit;
using Format = Servo4utils.ParametersUtils.FormatType;

namespace DtmTests
{
    /// <summary>Servo4utils on the Lexium 26 DTM's kernel, given a drive module with the model below.</summary>
    public class Servo4utilsTests
    {
        /// <summary>
        /// Module DEV declares a parameters brick, a System device and a Drive device that names
        /// them as its parameters manager and parent. It attaches Concat, Wait and Fail to Drive,
        /// using the '+' form of nested type names, and adds a Languages brick that reports French.
        /// </summary>
        private const string Modules = @"<Modules><Module id='DEV'>
  <Brick id='Drive#DeviceModule.CD.ParameterModel' assembly='Framework' class='ParametersManager.Architecture.ParametersManagerBrick'/>
  <Brick id='System' assembly='Framework' class='RENLAVO.SysDev.Architecture.DeviceBrick'/>
  <Brick id='Drive' assembly='Framework' class='RENLAVO.SysDev.Architecture.DeviceBrick' device='DEV#Drive'>
    <ParametersManager element='DEV#Drive#DeviceModule.CD.ParameterModel'/><ParentDevice element='DEV#System'/>
    <Service assembly='DtmTests' class='DtmTests.Servo4utilsTests+Concat'/><Service assembly='DtmTests' class='DtmTests.Servo4utilsTests+Wait'/><Service assembly='DtmTests' class='DtmTests.Servo4utilsTests+Fail'/>
  </Brick>
  <Brick id='Languages' assembly='DtmTests' class='DtmTests.Servo4utilsTests+French'/>
</Module></Modules>";

        /// <summary>
        /// Shared by Speed, Mode and Torque: a raw value is multiplied by 0.1 and shown with one
        /// decimal and the unit, so a raw 250 shows as "25.0 rpm".
        /// </summary>
        private const string Unit = "<Attribute id='UnitLabel' type='String' value='rpm'><Property id='Multiplier' type='Double' value='0.1'/><Property id='Format' type='String' value='{0:0.0}'/></Attribute>";

        /// <summary>
        /// Speed is a signed 16-bit value within [-1000;1000]. Status is a 16-bit register with
        /// bits Ready and Fault and a two-bit Mode field from bit 2. ID_ERRMEM_ERRTIME is the time
        /// parameter the tests display as dd:hh:mm:ss. Module1 holds the characteristics the tests
        /// copy onto the drive's parameters. MonitoringGroups holds two groups, G1 and G2, for
        /// monitoring sets. The FastMonitoring file lists Torque.
        /// </summary>
        private const string ModelXml = @"<Model id='DeviceParameters'>
  <Configuration id='Main'>
    <Configuration id='EEPROM'>
      <Parameter id='Speed'><Attribute id='Value' type='Int16' value='250' range='[-1000;1000]'/><Attribute id='Name' type='String' value='Drv_Speed'/>" + Unit + @"</Parameter>
      <Parameter id='Status'><Attribute id='Value' type='UInt16Register' value='9' bits='Ready=0;Fault=1' fields='Mode=2:2'/><Attribute id='Name' type='String' value='Other'/></Parameter>
      <Parameter id='Mode'><Attribute id='Value' type='Int16Enum' value='1' labels='0=Off;1=On'/><Attribute id='Name' type='String' value='Drv_Mode'/>" + Unit + @"</Parameter>
    </Configuration>
    <Configuration id='RAM'>
      <Parameter id='Torque'><Attribute id='Value' type='Int32' value='5'/><Attribute id='Name' type='String' value='Drv_Torque'/>" + Unit + @"</Parameter>
      <Parameter id='ID_ERRMEM_ERRTIME'><Attribute id='Value' type='UInt32' value='90061'/><Attribute id='Name' type='String' value='Time'/></Parameter>
    </Configuration>
  </Configuration>
  <Configuration id='Module'><Parameter id='Module1'><Attribute id='Characteristics' type='String' value='M1'>
    <Property id='Mod_Speed' type='String' value='300'/><Property id='Mod_Torque' type='String' value='7'/><Property id='Other' type='String' value='1'/>
  </Attribute></Parameter></Configuration>
  <Group id='ActiveMonitoringParameterList'/>
  <Group id='MonitoringGroups'>
    <Group id='G1'><Attribute id='SetId' type='String' value=''/></Group>
    <Group id='G2'><Attribute id='SetId' type='String' value=''/></Group>
  </Group>
  <File id='FastMonitoring'><AttributeRef path='CFG#RAM|PRM#Torque|ATB#Value'/></File>
</Model>";

        /// <summary>
        /// Path prefixes that become a full path once a parameter id and "|ATB#Value" are added.
        /// </summary>
        private const string Prm = "MDL#DeviceParameters|CFG#EEPROM|PRM#";
        private const string Ram = "MDL#DeviceParameters|CFG#RAM|PRM#";

        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Each test instance starts its own DTM, so no test sees values that another test changed.
        /// </summary>
        private readonly DtmWrapper dtm = Dtms.Start("Lexium26");
        private readonly DeviceBrick drive;

        /// <summary>
        /// The order matters: the module must be loaded before its parameters brick can be found
        /// and given the model, and the model must be there before the device is fetched.
        /// </summary>
        public Servo4utilsTests()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Modules);
            ((Kernel)dtm.Kernel).LoadModules(doc.DocumentElement.SelectNodes("Module").Cast<XmlElement>());
            // The brick declared as Drive#DeviceModule.CD.ParameterModel in module DEV is found
            // under its id prefixed with the app and module ids.
            dtm.Element<ParametersManagerBrick>("Lexium26#DEV#Drive#DeviceModule.CD.ParameterModel").AddModel(Model.Read(ModelXml));
            drive = ServoUtils.GetDevice(dtm.Kernel, "Drive");
        }

        private IAttribute Value(string parameter)
        {
            // Tries the EEPROM path first and falls back to RAM, so one name reaches parameters of
            // both configurations.
            return drive.ParametersManager.GetAttribute(Prm + parameter + "|ATB#Value") ?? drive.ParametersManager.GetAttribute(Ram + parameter + "|ATB#Value");
        }

        private string Edit(string parameter, Format format)
        {
            // The raw edit text of a parameter in the given format, with no unit and the invariant
            // culture.
            return ParametersUtils.GetEditModeValue(Value(parameter), null, Inv, format);
        }

        /// <summary>
        /// Replaces the DTM's Languages brick; its language id "1036" is what the culture test
        /// expects to become fr-FR.
        /// </summary>
        public class French : Brick, ILanguagesManager
        {
            public string GetCurrentLanguageId() { return "1036"; }
        }

        public class Concat : SynchronousService
        {
            public Concat(IServiceOwner owner) : base("Concat", owner) { }
            /// <summary>
            /// Returns whether any argument was given, then their concatenation: ("a","b") gives
            /// [true, "ab"], and no arguments give [false, ""].
            /// </summary>
            protected override object[] DoExecute(params object[] arguments) { return new object[] { arguments.Length > 0, string.Concat(arguments) }; }
        }

        public class Fail : SynchronousService
        {
            public Fail(IServiceOwner owner) : base("Fail", owner) { }
            protected override object[] DoExecute(params object[] arguments) { throw new InvalidOperationException(); }
        }

        public class Wait : AsynchronousService
        {
            public Wait(IServiceOwner owner) : base("Wait", owner) { }
            /// <summary>
            /// The first argument is the sleep in milliseconds and must be an int.
            /// </summary>
            protected override void OnRun(params object[] arguments) { Thread.Sleep((int)arguments[0]); }
        }

        private static int Answer() { return 42; }

        /// <summary>
        /// Stands in for both kinds of caller: it keeps the name and result of the last finished
        /// run and sets Done so that the test can wait on it.
        /// </summary>
        private class Listener : IServiceLauncher, IMethodLauncher
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public string Name;
            public ExecutionResult Result;
            public void NotifyServiceFinished(string serviceId, ExecutionResult executionResult) { Name = serviceId; Result = executionResult; Done.Set(); }
            public void NotifyMethodFinished(string methodName, ExecutionResult executionResult) { Name = methodName; Result = executionResult; Done.Set(); }
        }

        // S1: device services by id and delegates, waited for or called back.
        [Fact]
        public void ServicesAndMethodsRunByIdWithResultsAndCallbacks()
        {
            // Execute runs the synchronous service and hands back DoExecute's array as Result.
            ExecutionResult sync = ServiceStarter.Execute(drive, "Concat", new object[] { "a", "b" });
            Assert.True(sync.Successfull);
            Assert.Equal("ab", ((object[])sync.Result)[1]);
            Assert.True(ServiceStarter.StartAndWait(drive, "Wait", new object[] { 10 }).Successfull);
            // Waits up to five seconds for the previous Wait run to stop; the refusals test shows
            // that Wait cannot be started again while a run is still going.
            SpinWait.SpinUntil(() => !drive.GetService<AsynchronousWork>("Wait").IsRunning, 5000);
            Listener listener = new Listener();
            Assert.True(ServiceStarter.Start(drive, "Wait", listener, 10).Started);
            Assert.True(listener.Done.WaitOne(5000));
            Assert.Equal("Wait", listener.Name);
            Assert.True(listener.Result.Successfull);
            // A delegate runs with its arguments within a 5000 ms limit, and its return value
            // becomes Result: 21 * 2 = 42.
            Assert.Equal(42, MethodStarter.StartAndWait(new Func<int, int>(x => x * 2), 5000, new object[] { 21 }).Result);
            Listener methods = new Listener();
            // The callback gets the delegate's method name, "Answer", as its name.
            MethodStarter.Start(new Func<int>(Answer), methods);
            Assert.True(methods.Done.WaitOne(5000));
            Assert.Equal("Answer", methods.Name);
            Assert.True(methods.Result.Successfull);
        }

        [Fact]
        public void ListenersKeepTheResultTheyAreHanded()
        {
            // Runs a service and a method at the same time fifty times, and each listener must
            // keep its own result: "a" from Concat and 42 from Answer.
            for (int i = 0; i < 50; i++)
            {
                Listener listener = new Listener(), methods = new Listener();
                ServiceStarter.Start(drive, "Concat", listener, "a");
                MethodStarter.Start(new Func<int>(Answer), methods);
                Assert.True(listener.Done.WaitOne(5000) && methods.Done.WaitOne(5000));
                Assert.Equal("a", ((object[])listener.Result.Result)[1]);
                Assert.Equal(42, methods.Result.Result);
            }
        }

        [Fact]
        public void ServicesReportRefusalsFailuresAndTimeouts()
        {
            // Neither an unknown service id nor a null device starts anything.
            Assert.False(ServiceStarter.Execute(drive, "NoSuchService").Started);
            Assert.False(ServiceStarter.Execute(null, "Concat").Started);
            // Concat with no arguments returns false first, and the test expects this run to count
            // as started but not successful.
            ExecutionResult failed = ServiceStarter.StartAndWait(drive, "Concat");
            Assert.True(failed.Started);
            Assert.False(failed.Successfull);
            // The test expects this run to time out; the Wait it leaves behind is still sleeping,
            // so the next Start of Wait is refused.
            ExecutionResult late = ServiceStarter.Execute(drive, "Wait", 50, 2000);
            Assert.True(late.Started && late.TimeoutOccured && !late.Successfull);
            Assert.False(ServiceStarter.Start(drive, "Wait", 10).Started);
            ExecutionResult broken = ServiceStarter.StartAndWait(drive, "Fail", 5000);
            // A service that throws counts as started and failed, without a timeout.
            Assert.True(broken.Started && !broken.Successfull && !broken.TimeoutOccured);
            ExecutionResult thrown = MethodStarter.StartAndWait(new Action(() => { throw new InvalidOperationException(); }));
            // The delegate's own exception is kept as the InnerException of the reported
            // exception.
            Assert.IsType<InvalidOperationException>(thrown.Exception.InnerException);
            ExecutionResult slow = MethodStarter.StartAndWait(new Action(() => Thread.Sleep(2000)), 50);
            // A delegate that outlives its 50 ms limit is reported as timed out and not started.
            Assert.True(slow.TimeoutOccured && !slow.Started);
            Assert.False(MethodStarter.Execute(null).Started);
        }

        // S2: display, edit, write and step of parameter values.
        [Fact]
        public void ValuesAreShownEditedWrittenAndStepped()
        {
            // Raw 250 times 0.1 gives 25, shown as "25.0" with the unit.
            Assert.Equal("25.0 rpm", ParametersUtils.GetDisplayModeValue(Value("Speed"), Inv));
            // The edit text has no unit and uses the culture's decimal comma.
            Assert.Equal("25,0", ParametersUtils.GetEditModeValue(Value("Speed"), null, new CultureInfo("fr-FR")));
            // Writing "30.5" in user units stores 30.5 / 0.1 = 305 raw.
            Assert.True(ParametersUtils.WriteEditModeValue(this, Value("Speed"), null, "30.5", Inv, Format.USER));
            Assert.Equal("305", Value("Speed").AsString());
            // One step is one raw unit: 305 + 1 = 306 raw, shown as 30.6.
            Assert.Equal("30.6", ParametersUtils.GetEditModeIncrementedValue(Value("Speed"), null, "30.5", Inv, 1, Format.USER));
            // 9 is binary 1001: bit 0, Ready, is set, bit 1, Fault, is clear, and bits 2 to 3 give
            // Mode 2; clear bits are left out of the text.
            Assert.Equal("Ready Mode(2)", ParametersUtils.GetDisplayModeValue(Value("Status"), Inv));
            // Asks to set Speed's initial value to "250"; the test expects true.
            Assert.True(ParametersUtils.InitParameterValues("Speed", "250"));
        }

        [Fact]
        public void RawFormatsFollowTheTypeWidthAndSign()
        {
            // The hex width follows the type: Int16 gives four digits (250 = 0x00FA), and Int32
            // gives eight.
            Assert.Equal("0x00FA", Edit("Speed", Format.HEXADECIMAL));
            Assert.Equal("0x00000005", Edit("Torque", Format.HEXADECIMAL));
            // Binary text is expected as eight groups of eight digits even for an Int16.
            Assert.Equal("0b00000000 00000000 00000000 00000000 00000000 00000000 00000000 11111010", Edit("Speed", Format.BINARY));
            // Read as a signed 16-bit value, 65535 (0xFFFF) is -1.
            Assert.Equal(new[] { "-1" }, ParametersUtils.GetDisplayedValues(Value("Speed"), new[] { 65535.0 }, false, Inv, Format.DECIMAL));
            // With true the raw values are scaled and formatted: 10 * 0.1 = 1.0 and 25 * 0.1 =
            // 2.5.
            Assert.Equal(new[] { "1.0 rpm", "2.5 rpm" }, ParametersUtils.GetDisplayedValues(Value("Speed"), new[] { 10.0, 25 }, true, Inv, Format.USER));
            // An enum shows the label of its value: 1 is On.
            Assert.Equal("On", ParametersUtils.GetDisplayModeValue(Value("Mode"), Inv));
            // The value counts minutes: 90061 = 62 * 1440 + 13 * 60 + 1, shown as 62 days, 13
            // hours and 1 minute, with seconds 00.
            Assert.Equal("62:13:01:00 (dd:hh:mm:ss)", ParametersUtils.GetDisplayModeValue(Value("ID_ERRMEM_ERRTIME"), Inv));
            // 1501 minutes = 1440 + 60 + 1, so 1 day, 1 hour and 1 minute.
            Assert.Equal(new[] { "1:01:01:00 (dd:hh:mm:ss)" }, ParametersUtils.GetDisplayedValues(Value("ID_ERRMEM_ERRTIME"), new[] { 1501.0 }, false, Inv, Format.USER));
            Assert.Equal("1.5", ParametersUtils.GetDisplayedValue(Value("Speed"), false, "15.2", "15.2", Inv, null, Format.HEXADECIMAL));
        }

        [Fact]
        public void EditTextIsParsedByItsPrefixAndFormat()
        {
            // In user format the text is divided by the multiplier: 30 / 0.1 = 300 raw.
            Assert.Equal("300", ParametersUtils.GetRawStringValue(Value("Speed"), "30", Inv, null, Format.USER));
            // In decimal format the text is already raw.
            Assert.Equal("30", ParametersUtils.GetRawStringValue(Value("Speed"), "30", Inv, null, Format.DECIMAL));
            // A 0d prefix reads the text as raw decimal whatever the format.
            Assert.Equal("30", ParametersUtils.GetRawStringValue(Value("Speed"), "0d30", Inv, null, Format.USER));
            // Spaces are trimmed, and 0x1a is 26.
            Assert.Equal("26", ParametersUtils.GetRawStringValue(Value("Speed"), " 0x1a ", Inv, null, Format.USER));
            // A 0b prefix wins over the hexadecimal format: 101 is 5.
            Assert.Equal("5", ParametersUtils.GetRawStringValue(Value("Speed"), "0b101", Inv, null, Format.HEXADECIMAL));
            // Text that cannot be parsed gives null.
            Assert.Null(ParametersUtils.GetRawStringValue(Value("Speed"), "0x12zz", Inv, null, Format.HEXADECIMAL));
            Assert.Null(ParametersUtils.GetRawStringValue(Value("Speed"), "abc", Inv, null, Format.USER));
            // 4000 in user units is 40000 raw, outside [-1000;1000], so null.
            Assert.Null(ParametersUtils.GetRawStringValue(Value("Speed"), "4000", Inv, null, Format.USER));
            Assert.False(ParametersUtils.WriteEditModeValue(this, Value("Speed"), null, "30", Inv, Format.BINARY));
            // 200 in user units is 2000 raw, past the range, so the write is refused and Speed
            // keeps its model value of 250.
            Assert.False(ParametersUtils.WriteEditModeValue(this, Value("Speed"), null, "200", Inv, Format.USER));
            Assert.Equal("250", Value("Speed").AsString());
            // The test expects the second call for the same name to return false.
            ParametersUtils.InitParameterValues("Twice", "1");
            Assert.False(ParametersUtils.InitParameterValues("Twice", "2"));
        }

        [Fact]
        public void StepsStopAtTheRangeAndWorkInEveryFormat()
        {
            // 100.0 is raw 1000, the top of the range, so the increment leaves it unchanged.
            Assert.Equal("100.0", ParametersUtils.GetEditModeIncrementedValue(Value("Speed"), null, "100.0", Inv, 1, Format.USER));
            // Steps work on the hex text and keep its width: 0x00FA - 1 = 0x00F9.
            Assert.Equal("0x00F9", ParametersUtils.GetEditModeDecrementedValue(Value("Speed"), null, "0x00FA", Inv, 1, Format.HEXADECIMAL));
            // The step size is in raw units: 250 + 10 = 260.
            Assert.Equal("260", ParametersUtils.GetEditModeIncrementedValue(Value("Speed"), null, "250", Inv, 10, Format.DECIMAL));
            Assert.EndsWith("11111011", ParametersUtils.GetEditModeIncrementedValue(Value("Speed"), null, Edit("Speed", Format.BINARY), Inv, 1, Format.BINARY));
            // Text that cannot be parsed comes back unchanged.
            Assert.Equal("junk", ParametersUtils.GetEditModeIncrementedValue(Value("Speed"), null, "junk", Inv, 1, Format.USER));
        }

        [Fact]
        public void RegisterBitsAndFieldsAreEditedAsText()
        {
            string edit = Edit("Status", Format.USER);
            // Register edit text lists each bit as BIT#name#True or False, then each field as
            // FIELD#name#value, separated by semicolons.
            Assert.Equal("BIT#Ready#True;BIT#Fault#False;FIELD#Mode#2", edit);
            // Setting Fault adds bit 1 to 9: 9 + 2 = 11, which is 0x000B.
            Assert.True(ParametersUtils.WriteEditModeValue(this, Value("Status"), null, edit.Replace("Fault#False", "Fault#True"), Inv, Format.USER));
            Assert.Equal("11", Value("Status").AsString());
            Assert.Equal("0x000B", Edit("Status", Format.HEXADECIMAL));
            // A hex text is also taken in user format: 4 is binary 0100, so Ready and Fault are
            // clear and Mode is 1.
            Assert.True(ParametersUtils.WriteEditModeValue(this, Value("Status"), null, "0x4", Inv, Format.USER));
            Assert.Equal("Mode(1)", ParametersUtils.GetDisplayModeValue(Value("Status"), Inv));
            // A bit with no value is refused.
            Assert.False(ParametersUtils.WriteEditModeValue(this, Value("Status"), null, "BIT#Ready", Inv, Format.USER));
            // 0x12345 does not fit in 16 bits.
            Assert.False(ParametersUtils.WriteEditModeValue(this, Value("Status"), null, "0x12345", Inv, Format.USER));
            // A two-bit field holds at most 3, so Mode 9 is refused; after these three refusals
            // Status still holds 4.
            Assert.False(ParametersUtils.WriteEditModeValue(this, Value("Status"), null, "BIT#Ready#True;FIELD#Mode#9", Inv, Format.USER));
            Assert.Equal("4", Value("Status").AsString());
        }

        // S3: slow monitoring sets in the active monitoring list.
        [Fact]
        public void SlowMonitoringGivesEachSetAGroupOfTheActiveList()
        {
            IGroup active = (IGroup)drive.ParametersManager.GetElement("MDL#DeviceParameters|GRP#ActiveMonitoringParameterList");
            SlowMonitoring monitoring = new SlowMonitoring(drive);
            // The result is a pair whose key is the name the parameter is monitored under.
            Assert.Equal("Speed", monitoring.MonitorParameter("A", Prm + "Speed").Key);
            // Speed is already in set A, so its second entry is keyed "Speed1".
            Assert.Equal(new[] { "Speed1", "Status" }, monitoring.MonitorParameters("A", new List<string> { Prm + "Speed", Prm + "Status" }).Keys);
            Assert.Equal("A", active.GetSubgroups().Single().GetAttribute("SetId").AsString());
            // Set A's group holds all three entries, the two for Speed included.
            Assert.Equal(3, active.GetSubgroups().Single().GetParameters().Count);
            // The fast monitored parameters are those the FastMonitoring file lists, here only
            // Torque.
            Assert.Equal("Torque", SlowMonitoring.GetFastMonitoredParameters(drive).Single().Id);
            // Unmonitoring the whole set removes its group from the active list.
            monitoring.UnmonitorParameters("A");
            Assert.Empty(active.GetSubgroups());
        }

        [Fact]
        public void SlowMonitoringRefusesFastUnknownAndPoolExhaustedParameters()
        {
            SlowMonitoring monitoring = new SlowMonitoring(drive);
            // Torque is fast monitored and is refused, and so is a path that names no parameter.
            Assert.Null(monitoring.MonitorParameter("A", Ram + "Torque").Value);
            Assert.Null(monitoring.MonitorParameter("A", Prm + "NoSuchParameter").Value);
            Assert.NotNull(monitoring.MonitorParameter("A", Prm + "Speed").Value);
            Assert.NotNull(monitoring.MonitorParameter("B", Prm + "Speed").Value);
            // The model holds two monitoring groups, and sets A and B take them both, so set C
            // gets none.
            Assert.Null(monitoring.MonitorParameter("C", Prm + "Speed").Value);
            monitoring.UnmonitorParameter("A", "Speed");
            // Removing set A's only parameter lets set C get a group.
            Assert.NotNull(monitoring.MonitorParameter("C", Prm + "Speed").Value);
        }

        // S4: attribute changes on a worker thread.
        [Fact]
        public void AttributeChangerChangesOnAWorkerThread()
        {
            // Changes Speed to 12; the test expects true and the new value.
            Assert.True(new AttributeChanger(Value("Speed"), 12, "Speed %1").Execute(false));
            Assert.Equal("12", Value("Speed").AsString());
            // 5000 is outside Speed's range, and a null attribute is refused as well.
            Assert.False(new AttributeChanger(Value("Speed"), 5000, true).Execute(false));
            Assert.False(new AttributeChanger(null, 1, true, false).Execute(false));
            // Called with true, the change is also expected to succeed.
            Assert.True(new AttributeChanger(Value("Speed"), 20, false).Execute(true));
        }

        [Fact]
        public void AttributeChangerGivesUpAfterItsWatchdog()
        {
            ManualResetEvent release = new ManualResetEvent(false);
            // The handler blocks each change until release is set, so the change cannot finish.
            Value("Speed").ValueChanged += (sender, attribute) => release.WaitOne();
            // The changer stops waiting once its watchdog runs out and reports false.
            Assert.False(new AttributeChanger(Value("Speed"), 13, "%1").Execute(false));
            // Lets the blocked handler end.
            release.Set();
        }

        // S5: the static helpers.
        [Fact]
        public void ServoUtilsConvertAddressesVersionsAndArguments()
        {
            string text;
            // The test expects 0x0304 to give "P2.2" and 0x0004 to give false with "??" in place
            // of the group.
            Assert.True(ServoUtils.ModbusToPx_y(0x0304, out text));
            Assert.Equal("P2.2", text);
            Assert.False(ServoUtils.ModbusToPx_y(0x0004, out text));
            Assert.Equal("P??.2", text);
            // Case and spaces are ignored: " p2.2 " gives 772, which is 0x0304, the reverse of the
            // first conversion.
            Assert.True(ServoUtils.SidToModbusAddress(" p2.2 ", out text));
            Assert.Equal("772", text);
            // The test expects "2.300" to return true but give empty text, and "P2-2", which lacks
            // the dot, to return false.
            Assert.True(ServoUtils.SidToModbusAddress("2.300", out text));
            Assert.Equal("", text);
            Assert.False(ServoUtils.SidToModbusAddress("P2-2", out text));
            Assert.True(ServoUtils.OnlyHexInString("09afAF"));
            // An empty string counts as not hexadecimal.
            Assert.False(ServoUtils.OnlyHexInString("12g") || ServoUtils.OnlyHexInString(""));
            Assert.Throws<ArgumentNullException>(() => ServoUtils.OnlyHexInString(null));
            // Leading spaces are ignored, an h prefix reads hex (h12 = 18), and a b prefix reads
            // binary (00101111 = 47).
            Assert.Equal(12, ServoUtils.GetInt64ValueInvariant(" 12").Value);
            Assert.Equal(18, ServoUtils.GetInt64Value("h12", Inv).Value);
            Assert.Equal(47, ServoUtils.GetInt64ValueInvariant(" b00101111").Value);
            Assert.False(ServoUtils.GetInt64Value("h1g", Inv).Success);
            // Returns the string at that index, and "" when the item there is not a string, the
            // array is null or the index is negative.
            Assert.Equal("b", ServoUtils.CheckArgumentAs(new object[] { 1, "b" }, "", 1));
            Assert.Equal("", ServoUtils.CheckArgumentAs(new object[] { 1, "b" }, "", 0) + ServoUtils.CheckArgumentAs(null, "", 0) + ServoUtils.CheckArgumentAs(new object[0], "", -1));
            // Keeps the version after the capital V and, when the last argument is true, adds
            // ".xx".
            Assert.Equal("V1.2.xx", ServoUtils.GetFirmwareVersionFormatted("ABC V1.2", true));
            // A lowercase v is skipped, and the version keeps two parts: V3.4.5 gives V3.4.
            Assert.Equal("V3.4", ServoUtils.GetFirmwareVersion("LXM v0 V3.4.5", false));
            // The firmware number is the text before the capital V.
            Assert.Equal("LXM v0 ", ServoUtils.GetFirmwareNumber("LXM v0 V3.4.5"));
            // Text with no V, or a version with one part, gives "".
            Assert.Equal("", ServoUtils.GetFirmwareVersion("LXM", true) + ServoUtils.GetFirmwareVersionFormatted("V7", false));
            string dir = Path.Combine(Path.GetTempPath(), "servo4-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            // Reads data/extra.tag beside the given file and trims it; without that file the
            // result is "".
            Assert.Equal("", ServoUtils.ExtraVersion(Path.Combine(dir, "Lexium26.dll")));
            File.WriteAllText(Path.Combine(dir, "data", "extra.tag"), " X12 \n");
            Assert.Equal("X12", ServoUtils.ExtraVersion(Path.Combine(dir, "Lexium26.dll")));
        }

        [Fact]
        public void ServoUtilsReadTypesDevicesAndModuleCharacteristics()
        {
            // Signedness and width come from the data type: Int16, UInt16Register, Int16Enum and
            // UInt16Mixed are all 16 bits wide, and only Int16 is signed.
            Assert.True(ServoUtils.IsAttributeSigned(Value("Speed")));
            Assert.Equal(16, ServoUtils.GetBitnessOfAttribute(Value("Speed")));
            Assert.False(ServoUtils.IsAttributeSigned(Value("Status")));
            Assert.Equal(16, ServoUtils.GetBitnessOfAttribute(Value("Status")));
            Assert.Equal(16, ServoUtils.GetBitnessOfAttribute(Value("Mode")));
            IAttribute mixed = ParametersManager.Descriptors.DataTypes.DataType.Create("UInt16Mixed").InstantiateAttribute("Value", false, "1");
            Assert.False(ServoUtils.IsAttributeSigned(mixed));
            Assert.Equal(16, ServoUtils.GetBitnessOfAttribute(mixed));
            // A device is found by its short id or by its module-qualified id, and an unknown id
            // gives null.
            Assert.Same(drive, ServoUtils.GetDevice(dtm.Kernel, "DEV#Drive"));
            Assert.Null(ServoUtils.GetDevice(dtm.Kernel, "Nope"));
            // The dictionary keeps only the ids that were found.
            Assert.Equal(new[] { "Drive" }, ServoUtils.GetDevices(dtm.Kernel, "Drive", "Nope").Keys);
            // Only the full id with the app prefix counts as loaded.
            Assert.False(ServoUtils.IsDeviceLoaded(dtm.Kernel, "Drive"));
            Assert.True(ServoUtils.IsDeviceLoaded(dtm.Kernel, "Lexium26#DEV#Drive"));
            // Each characteristic named Mod_X sets the parameter whose Name attribute is Drv_X:
            // Mod_Speed gives 300 and Mod_Torque gives 7.
            ServoUtils.CopyDeviceModuleCharacteristicsToDriveParameters(dtm.Kernel, (ParametersManager.Valorizations.Parameters.IParameter)drive.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Module|PRM#Module1"), "Mod", "Drv", "Name");
            Assert.Equal("300", Value("Speed").AsString());
            Assert.Equal("7", Value("Torque").AsString());
            // Status's name does not start with Drv, so the property Other leaves it at 9.
            Assert.Equal("9", Value("Status").AsString());
        }

        [Fact]
        public void PMUtilsCopiesMatchingValuesAndProperties()
        {
            // A fresh copy of the model as the target, holding the model's values.
            Model target = Model.Read(ModelXml);
            Value("Speed").ChangeFrom(this, 1);
            Value("Torque").ChangeFrom(this, 2);
            ((IExtendedAttribute)drive.ParametersManager.GetAttribute(Prm + "Speed|ATB#UnitLabel")).GetProperty("Format").ChangeFrom(this, "{0}");
            IConfiguration main = drive.ParametersManager.GetModel("DeviceParameters").GetConfiguration("Main");
            // With false, the target's Torque keeps its model value of 5 though the source holds
            // 2.
            PMUtils.CopyConfiguration(main, target.GetConfiguration("Main"), false);
            Assert.Equal("5", target.GetConfiguration("RAM").GetParameter("Torque").GetAttribute("Value").AsString());
            // By default the values are copied along with the properties of their attributes, such
            // as the new unit format.
            PMUtils.CopyConfiguration(main, target.GetConfiguration("Main"));
            Assert.Equal("1", target.GetConfiguration("EEPROM").GetParameter("Speed").GetAttribute("Value").AsString());
            Assert.Equal("{0}", target.GetConfiguration("EEPROM").GetParameter("Speed").GetAttribute("UnitLabel").GetProperty("Format").AsString());
            Assert.Equal("2", target.GetConfiguration("RAM").GetParameter("Torque").GetAttribute("Value").AsString());
        }

        [Fact]
        public void GuiHelperChangesControlsOnTheirOwnThreadAndSetsTheCulture()
        {
            using (Form form = new Form())
            {
                // Reading Handle creates the window handle, which calls from other threads need in
                // order to reach the form's thread.
                IntPtr handle = form.Handle;
                Thread worker = new Thread(() => GuiHelper.ChangeControlText(form, form, "changed"));
                worker.Start();
                worker.Join();
                // The change from the worker only shows once the form's thread processes its
                // messages.
                Assert.NotEqual("changed", form.Text);
                Application.DoEvents();
                Assert.Equal("changed", form.Text);
                // The test expects the UI thread's culture to stay off fr-FR when a form is
                // passed.
                GuiHelper.SetCurrentUICulture(dtm.Kernel, form);
                Assert.NotEqual("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
            }
            string culture = null;
            // On a new thread without a form, the culture comes from the French brick's "1036",
            // which the test expects to be fr-FR.
            Thread thread = new Thread(() => { GuiHelper.SetCurrentUICulture(dtm.Kernel); culture = Thread.CurrentThread.CurrentUICulture.Name; });
            thread.Start();
            thread.Join();
            Assert.Equal("fr-FR", culture);
        }
    }
}
