/*
 * Drives the common communication tool, created for the drive's device brick, against a simulated
 * Modbus drive that the test harness puts on the line. It checks reads and writes of single
 * parameters by parameter object, by name and by register address, as well as block reads and
 * writes, unknown names, and recovery when the drive is absent or a request fails. xUnit builds a
 * new instance per test, so each test gets a fresh DTM from the field initializer. The tool is
 * fetched anew from the device brick.
 */
extern alias ATS48Tools;
using System.Collections.Generic;
using CommunicationService;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ProtocolsManager.Protocols;
using RENLAVO.SysDev.Architecture;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace DtmTests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so the classes that put a drive on
    /// the line do not use it at the same time.
    /// </summary>
    [Collection("ATS48 drive")]
    public class ATS48ModbusToolTests
    {
        private readonly DtmWrapper dtm = Dtms.Start("ATS48");
        private readonly IDeviceBrick device;

        public ATS48ModbusToolTests()
        {
            device = dtm.Element<DeviceBrick>("ATS48#DEV#Drive#DeviceModule.DD.Device");
        }

        private ICommunicationService Tool()
        {
            return ATS48Tools::ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(device);
        }

        /// <summary>
        /// Reads straight from the simulated drive rather than through the tool, so the test sees
        /// what actually reached the register; the assert fails the test if the read itself fails.
        /// </summary>
        private ushort Register(ModbusDevice drive, int address)
        {
            ushort value;
            Assert.True(drive.Read(address, out value));
            return value;
        }

        [Fact]
        public void ToolReadsAndWritesOneParameterAndBlocks()
        {
            ModbusDevice drive = dtm.PutDriveOnLine("ATS48Drive.xml");
            // Register 5 holds ACC: the tool reads 25 back through the parameter object.
            drive.Write(5, 25);
            ICommunicationService tool = Tool();
            IParameter acc = (IParameter)device.ParametersManager.GetElement("MDL#DeviceParameters|CFG#ActualData|PRM#ACC");
            ushort value = 0;
            Assert.True(tool.ReadParameter(acc, ref value));
            Assert.Equal(25, value);
            // Reading through the parameter object also stores the value in its Value attribute.
            Assert.Equal("25", acc.GetAttribute("Value").AsString());
            Assert.True(tool.WriteParameter("ACC", 30));
            Assert.Equal(30, Register(drive, 5));
            // The string is taken as hexadecimal: "0023" is 0x23, so ACC then reads 35.
            Assert.True(tool.WriteParameter((ushort)5, "0023"));
            Assert.True(tool.ReadParameter("ACC", ref value));
            Assert.Equal(35, value);
            List<ushort> block = null;
            Assert.True(tool.ReadMultipleParameter(1, ref block, 5));
            // Five registers starting at 1; the fifth is register 5, still 35 from the write
            // above.
            Assert.Equal(new ushort[] { 1, 170, 170, 400, 35 }, block);
            // Values are taken from the array at the positions equal to their register addresses:
            // 150 and 160 at indices 2 and 3 land in registers 2 and 3.
            Assert.True(tool.WriteMultipleParameters(2, new ushort[] { 0, 0, 150, 160 }, 2));
            Assert.Equal(150, Register(drive, 2));
            Assert.Equal(160, Register(drive, 3));
        }

        [Fact]
        public void ATwoRegisterParameterIsReadWhole()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            // A UInt32 Value at address 4 spans two registers. Register 4 (400) is the high word
            // and register 5 (15) the low word, so the result is 400 × 65536 + 15 = 26214415.
            IParameter word = (IParameter)Model.Read("<Model id=\"M\"><Configuration id=\"C\"><Parameter id=\"P\"><Attribute id=\"Value\" type=\"UInt32\" value=\"0\"/><Attribute id=\"mbAddress\" type=\"UInt16\" value=\"4\"/></Parameter></Configuration></Model>").GetChild("CFG#C|PRM#P");
            ushort value = 0;
            Assert.True(Tool().ReadParameter(word, ref value));
            Assert.Equal((400u << 16) + 15, word.GetAttribute("Value").AsObject());
        }

        [Fact]
        public void AnUnknownNameIsNeitherReadNorWritten()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            ushort value = 7;
            ICommunicationService tool = Tool();
            Assert.False(tool.ReadParameter("NOPE", ref value));
            Assert.False(tool.WriteParameter("NOPE", 1));
            // A failed read leaves the ref argument as the caller passed it.
            Assert.Equal(7, value);
        }

        [Fact]
        public void WithoutDriveCallsFailAndTheToolReconnectsOnceDisconnected()
        {
            ICommunicationService tool = Tool();
            ushort value = 0;
            // With nothing on the line the call returns false instead of throwing. The same tool
            // instance then succeeds once the drive appears, and again after Disconnect, so it
            // connects on demand.
            Assert.False(tool.ReadParameter("ACC", ref value));
            dtm.PutDriveOnLine("ATS48Drive.xml");
            Assert.True(tool.ReadParameter("ACC", ref value));
            tool.Disconnect();
            Assert.True(tool.WriteParameter("ACC", 20));
        }

        [Fact]
        public void AfterAFailedRequestTheToolReconnects()
        {
            dtm.PutDriveOnLine("ATS48Drive.xml");
            ICommunicationService tool = Tool();
            // Read as hexadecimal, "10000" is 65536, one past the ushort range, so the write
            // fails; the read after it shows the tool recovers by itself.
            Assert.False(tool.WriteParameter((ushort)5, "10000"));
            ushort value = 0;
            Assert.True(tool.ReadParameter("ACC", ref value));
        }
    }
}
