/*
 * Checks how the ATS48 system device identifies the drive on the line and chooses the device
 * module to load. After a connect, what the drive reports is found in the Drive_Current
 * configuration of the topology. CheckPhysicalTopology reports a missing or mismatched drive
 * through the services manager's errors, and the mismatched identification shows in Drive_Temp.
 * GetDevicesModulesToLoad chooses a module from Drive_Temp's reference and standard mode. One test
 * works through a FrameWindow with its own DTM; the others use the instance's DTM.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using ATS48SystemServices.Common;
using Frame;
using ProtocolsManager.Architecture;
using ProtocolsManager.Protocols;
using RENLAVO.SysDev.Architecture;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace DtmTests
{
    /// <summary>
    /// Shares the collection with the drive services tests, so xUnit never runs the two classes in
    /// parallel.
    /// </summary>
    [Collection("ATS48 drive")]
    public class ATS48IdentificationTests
    {
        private const string SystemDeviceId = "ATS48#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string Topology = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#";

        private readonly DtmWrapper dtm = Dtms.Start("ATS48");
        private readonly SystemDeviceBrick system;

        public ATS48IdentificationTests()
        {
            system = dtm.Element<SystemDeviceBrick>(SystemDeviceId);
        }

        private static string Identification(DtmWrapper dtm, string configuration, string attribute)
        {
            // E.g. configuration Drive_Current and attribute Reference read the Drive_Reference
            // attribute of Drive_Identification.
            return dtm.Attribute(Topology + configuration + "|PRM#Drive_Identification|ATB#Drive_" + attribute).AsString();
        }

        private static string Text(string name)
        {
            return new ResourceManager("ATS48SystemServices.Properties.Resources", typeof(CheckCompatibilityData).Assembly).GetString(name);
        }

        [Fact]
        public void ConnectWritesTheDriveIdentificationIntoTheTopology()
        {
            // The drive file is taken from the folder of the assembly that holds Dtms and passed
            // to the frame under the key "device".
            string file = Path.Combine(Path.GetDirectoryName(typeof(Dtms).Assembly.Location), "ATS48Drive.xml");
            using (FrameWindow frame = new FrameWindow("ATS48", new Dictionary<string, string> { { "device", file } }))
            {
                frame.Execute("connect");
                Assert.Equal("ATS-48D17Q-", Identification(frame.Dtm, "Drive_Current", "Reference"));
                Assert.Equal("Test vendor", Identification(frame.Dtm, "Drive_Current", "Vendor name"));
                Assert.Equal("XX X0 34 567 890", Identification(frame.Dtm, "Drive_Current", "Product serial number"));
                Assert.Equal("XX X0 12 345 678", Identification(frame.Dtm, "Drive_Current", "Internal Card 1 Info.Serial number"));
                Assert.Equal("XX X0 23 456 789", Identification(frame.Dtm, "Drive_Current", "Internal Card 2 Info.Serial number"));
                Assert.Equal("V1.1IEXX", Identification(frame.Dtm, "Drive_Current", "Firmware Version"));
                frame.Execute("disconnect");
            }
        }

        [Fact]
        public void AnotherReferenceIsAMismatchIdentifiedIntoTheTemporaryTopology()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Changes this entry of what the drive reports; the new reference is read back from
            // Drive_Temp below.
            drive.Identification[2][1] = "ATS-48C11Y-";
            // The first result is false for the mismatch and one error is recorded; Connect then
            // fails and Drive_Current keeps the expected reference.
            Assert.Equal(new object[] { false, true }, system.RunSynchronousService("CheckPhysicalTopology"));
            Assert.Equal(Text("Message_DeviceMismatch"), system.Kernel.ServicesManager.Errors.Single());
            Assert.False(system.Connect());
            Assert.Equal("ATS-48C11Y-", Identification(dtm, "Drive_Temp", "Reference"));
            Assert.Equal("ATS-48D17Q-", Identification(dtm, "Drive_Current", "Reference"));
        }

        [Fact]
        public void WithoutADriveTheConnectionErrorIsNotified()
        {
            Assert.Equal(new object[] { false, true }, system.RunSynchronousService("CheckPhysicalTopology"));
            // With no drive on the line, both messages are recorded, the connection error first.
            Assert.Equal(new[] { Text("Message_ConnectionError"), Text("Message_DeviceMismatch") }, system.Kernel.ServicesManager.Errors);
        }

        [Fact]
        public void ADriveGoneSinceTheLastCheckIsNotMatchedAnyMore()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            Assert.Equal(new object[] { true, true }, system.RunSynchronousService("CheckPhysicalTopology"));
            // Clearing the protocol manager's device makes the second check fail even though the
            // first one matched.
            dtm.Kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>().Single().Device = null;
            Assert.Equal(new object[] { false, true }, system.RunSynchronousService("CheckPhysicalTopology"));
        }

        [Theory]
        [InlineData("NO", "Drive.V1")]
        [InlineData("YES", "Drive.V1.Standard")]
        public void TheStandardModeChoosesTheDriveModule(string standardMode, string module)
        {
            // NO chooses Drive.V1 and YES chooses Drive.V1.Standard; the choice is also stored in
            // Drive_Temp's DeviceModuleToLoad.
            dtm.Attribute(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsStandardMode").ChangeFrom(this, standardMode);
            Assert.Equal(new object[] { module }, system.RunSynchronousService("GetDevicesModulesToLoad"));
            Assert.Equal(module, dtm.Attribute(Topology + "Drive_Temp|ATB#DeviceModuleToLoad").AsString());
        }

        [Fact]
        public void ConnectChoosesTheModuleOfTheDriveFound()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            dtm.Attribute(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsStandardMode").ChangeFrom(this, "YES");
            Assert.True(system.Connect());
            system.Disconnect();
            // The module chosen during Connect is still stored after Disconnect.
            Assert.Equal("Drive.V1.Standard", dtm.Attribute(Topology + "Drive_Temp|ATB#DeviceModuleToLoad").AsString());
        }

        [Fact]
        public void AReferenceOutOfTheListChoosesNoModule()
        {
            dtm.Attribute(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference").ChangeFrom(this, "ATS-48X99Q-");
            // A reference that is not in the list gives an empty result.
            Assert.Empty(system.RunSynchronousService("GetDevicesModulesToLoad"));
        }

        [Fact]
        public void AnEmptyStandardModeFollowsTheSwitchMode()
        {
            dtm.Attribute(Topology + "Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsStandardMode").ChangeFrom(this, "");
            // With an empty standard mode and SwitchMode STANDARD_AND_EXPERT, the standard module
            // is chosen and IsStandardMode is written back as YES.
            system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#SwitchMode").ChangeFrom(this, "STANDARD_AND_EXPERT");
            Assert.Equal(new object[] { "Drive.V1.Standard" }, system.RunSynchronousService("GetDevicesModulesToLoad"));
            Assert.Equal("YES", Identification(dtm, "Drive_Temp", "IsStandardMode"));
        }
    }
}
