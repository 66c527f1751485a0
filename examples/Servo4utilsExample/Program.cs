// Example of Servo4utils: parameter numbers, firmware text, a parameter value shown, written and
// shown in hex, and a method run on a worker thread.
using System;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using Servo4utils;
using Servo4utils.Services;

namespace Servo4utilsExample
{
    public static class Program
    {
        /// <summary>
        /// One parameter, Speed: its Value attribute holds the raw Int16 250 within [-1000;1000],
        /// and its UnitLabel attribute carries a 0.1 multiplier and a one-decimal format as
        /// properties.
        /// </summary>
        private const string ModelXml = @"<Model id='DeviceParameters'><Parameter id='Speed'>
  <Attribute id='Value' type='Int16' value='250' range='[-1000;1000]'/>
  <Attribute id='UnitLabel' type='String' value='rpm'><Property id='Multiplier' type='Double' value='0.1'/><Property id='Format' type='String' value='{0:0.0}'/></Attribute>
</Parameter></Model>";

        public static void Main()
        {
            string text;
            ServoUtils.ModbusToPx_y(0x0304, out text);
            Console.WriteLine("Modbus address 0x0304 is parameter " + text);
            ServoUtils.SidToModbusAddress("P2.2", out text);
            Console.WriteLine("Parameter P2.2 is Modbus address " + text);
            Console.WriteLine("Firmware version of \"CPU1 V1.12.3\": " + ServoUtils.GetFirmwareVersion("CPU1 V1.12.3", true));

            // The invariant culture is passed to every conversion, so "30.5" is read with a point
            // as decimal separator whatever the machine's locale.
            CultureInfo culture = CultureInfo.InvariantCulture;
            IAttribute speed = (IAttribute)Model.Read(ModelXml).GetChild("PRM#Speed|ATB#Value");
            Console.WriteLine("Speed shown: " + ParametersUtils.GetDisplayModeValue(speed, culture));
            // The text is given in USER format. The returned flag says whether the write was
            // taken, and the next line shows the raw value it left, then the same value in
            // hexadecimal.
            bool written = ParametersUtils.WriteEditModeValue(null, speed, null, "30.5", culture, ParametersUtils.FormatType.USER);
            Console.WriteLine("Writing 30.5: " + written + ", raw value " + speed.AsString() + ", in hex "
                + ParametersUtils.GetEditModeValue(speed, null, culture, ParametersUtils.FormatType.HEXADECIMAL));

            // The lambda is run with the single argument 21, and its return value is read back
            // from the ExecutionResult's Result.
            ExecutionResult result = MethodStarter.StartAndWait(new Func<int, int>(x => x * 2), 1000, new object[] { 21 });
            Console.WriteLine("21 doubled on a worker thread: " + result.Result);
        }
    }
}
