/*
 * Shared constants for the command services: service identifiers, the path to the CtrL control
 * parameter, Modbus register addresses, and the bit positions and bit states used to build control
 * commands.
 */
using System;

namespace ZephyrDriveV1Services.Command
{
    public class CommandConstants
    {
        internal const String CONNECT_COMMAND_SERVICE_ID = "ConnectCommandService";
        internal const String DISCONNECT_COMMAND_SERVICE_ID = "DisconnectCommandService";
        internal const String RUN_COMMAND_SERVICE_ID = "RunCommandService";
        internal const String STOP_COMMAND_SERVICE_ID = "StopCommandService";
        internal const String RESET_COMMAND_SERVICE_ID = "ResetCommandService";

        /// <summary>
        /// Path of the CtrL parameter; the second constant adds the Value attribute segment to the
        /// same path.
        /// </summary>
        internal const string PARAM_CtrL_Path = "MDL#DeviceParameters|CFG#COP|PRM#CtrL";
        internal const string PARAM_CtrL_VALUE = "MDL#DeviceParameters|CFG#COP|PRM#CtrL|ATB#Value";

        // MBAddress 
        internal const ushort MBADDRESS_CONTROL_COMMAND = 0x010C;       // 268
        internal const ushort MBADDRESS_CONTROL_REGISTER = 0x02F0;      // 752

        // Control Command
        internal const int d0_RUN_STOP_INDEX = 0;
        /// <summary>
        /// Zero-based bit positions inside the control command word.
        /// </summary>
        internal const int d3_FAULT_RESET_INDEX = 3;
        internal const int d5_SELF_TEST_INDEX = 5;

        /// <summary>
        /// Bit states written at the positions above.
        /// </summary>
        internal const bool RUN_BIT = true;
        internal const bool STOP_BIT = false;
        internal const bool RESET_BIT = true;
        internal const bool SELFTEST_BIT = true;

        
    }
}
