/*
 * Sends the stop command to the drive. When the root device reports ONLINE, it may first raise the
 * local-stop state, then writes control word 0x02 through the base class. The LIBit attribute
 * comes from the parent device's extra data, while the connection status and local-stop state come
 * from the root device's extra data. The LIBit and local-stop attributes are looked up once, in
 * the constructor.
 */
using System;
using System.IO.Ports;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ZephyrDriveV1Services.Command
{
    internal class CommandStopService : CommandBaseService
    {
        internal const string PARAM_CONNECTION_STATUS = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private readonly IDeviceBrick deviceBrick;
        private readonly IDeviceBrick systemDevice;
        private IAttribute localStop;
        private IAttribute libitAttribute;
        private string PARAM_LIBIT_STATUS = "MDL#Environment|CFG#LIState|PRM#LIBit1|ATB#value";

        public CommandStopService(IServiceOwner serviceOwner)
            : base("StopCommandService", serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;
            systemDevice = deviceBrick.ParentDevice;
            // Must run after deviceBrick and systemDevice are assigned, since SetLiBit reads both
            // (GetRootDevice starts from deviceBrick).
            SetLiBit();
        }

        private void SetLiBit()
        {
            if (libitAttribute == null)
            {
                // LIBit is read from ExtraData
                libitAttribute = systemDevice.ExtraDataParametersManager.GetAttribute(PARAM_LIBIT_STATUS);
            }


            var rootDevice = (DeviceBrick)GetRootDevice();
            if (localStop == null)
            {
                localStop = rootDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state");
            }
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            bool status = false;
            var connectedToATV = IsOnline();

            // When the device is not online nothing is written and the result is false.
            if (connectedToATV)
            {
                IAttribute fault = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value");

                // Local stop is raised only when the LIBit value is the boxed bool false and the
                // device is not in fault. The stop command below is sent either way.
                if (libitAttribute.AsObject().Equals(false) && !fault.AsBoolean())
                {
                    localStop.ChangeFrom(this, true);
                }
                var cmd = (ushort)0x02;
                // 0x02 becomes the text "2", which WriteCommand parses back and sends to the
                // control register.
                status = WriteCommand(cmd.ToString());
            }
            return new object[] { status };
        }

        private bool IsOnline()
        {
            var rootDevice = (DeviceBrick)GetRootDevice();
            var connectionStatus = rootDevice.extraDataParametersManager.GetAttribute(PARAM_CONNECTION_STATUS);
            var status = connectionStatus.AsString();

            // Case-sensitive comparison with "ONLINE".
            return status.Equals("ONLINE");
        }

        private IDeviceBrick GetRootDevice()
        {
            var device = deviceBrick;
            // Climbs parents until one is null or a device is its own parent, so a
            // self-referencing root also ends the walk.
            while (device.ParentDevice != null && device.ParentDevice != device)
            {
                device = device.ParentDevice;
            }
            return device;
        }
    }
}
