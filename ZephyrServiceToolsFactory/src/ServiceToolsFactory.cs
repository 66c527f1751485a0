/*
 * Chooses a communication service for a device brick from its working physical protocol, building
 * the Zephyr Modbus tool only when that protocol equals MODBUS_ID.
 */
using RENLAVO.SysDev.Architecture;
using CommunicationService;

namespace ServiceToolsFactory
{
    public class ServiceToolsFactory
    {
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        public static ICommunicationService GetCommonServiceToolsInstance(IDeviceBrick deviceBrick)
        {
            ICommunicationService returnValue = null;

            string proto = deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol();

            if (proto == MODBUS_ID)
            {
                returnValue = new ZephyrModbusDeviceService.CommunicationServiceTool(deviceBrick);
            }            
            // Any other protocol string, null included, leaves returnValue null, so callers must
            // check the result.
            return returnValue;
        }
    }
}
