/*
 * Opens and closes a connection through the parent device's protocol manager and keeps the
 * returned connection id for later calls. Connect chooses the byte it passes to the protocol
 * manager from the working physical protocol: the first user connection item when the protocol
 * equals MODBUS_ID, otherwise the fixed value 248. The first element of the connect result becomes
 * the id exposed by ConnectionId. Disconnect uses that id and then clears it, so it does nothing
 * until a Connect has succeeded.
 */
using System;
using ArchitectureLayer.Tools.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace ZephyrDriveV1Services.Command
{
    public class ServiceTool
    {
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Timeout passed to both the Connect and the Disconnect calls on the protocol manager.
        /// </summary>
        private const int TIME_OUT = 30000;

        private IDeviceBrick deviceBrick;
        /// <summary>
        /// An empty id means no open connection; Disconnect checks for it and skips the call.
        /// </summary>
        protected string m_ConnectionId = String.Empty;
        public ServiceTool(IDeviceBrick serviceOwner)
        {
            deviceBrick = serviceOwner;
        }
        /// <summary>
        /// Connect to the parent device
        /// </summary>
        public bool Connect()
        {
            bool success = false;

            object[] results;

            // Connect on the parent device.
            IDeviceBrick baseDevice = deviceBrick.ParentDevice;

            if(baseDevice != null)
            {
                string physicalProtocol = baseDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
                // With no working physical protocol, false is returned and m_ConnectionId keeps
                // its previous value.
                if (String.IsNullOrEmpty(physicalProtocol))
                {
                    
                    return success;               
                }

                if (physicalProtocol == MODBUS_ID)
                {
                    object[] connectionInfo = baseDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
                    // The cast requires the first connection info item to be a boxed Byte; any
                    // other type throws InvalidCastException.
                    results = baseDevice.ProtocolsManager.Connect((Byte)connectionInfo[0], TIME_OUT);
                }
                else
                {
                    results = baseDevice.ProtocolsManager.Connect((Byte)248, TIME_OUT);
                }

                // Determine connection id
                if (results != null && results.Length > 0)
                {
                    m_ConnectionId = (string)results[0];
                    success = true;
                }
                else
                {
                    // A null or empty result clears any earlier id, so neither ConnectionId nor
                    // Disconnect reuses a stale one.
                    m_ConnectionId = String.Empty;
                }
            }
            return success;
        }

        /// <summary>
        /// Get the connection Id.
        /// </summary>		
        public string ConnectionId
        {
            get { return m_ConnectionId; }
        }
        /// <summary>
        /// Disconnect upper protocols.
        /// </summary>
        public void Disconnect()
        {
            IDeviceBrick baseDevice = deviceBrick.ParentDevice;

            if (baseDevice != null && m_ConnectionId != String.Empty)
            {
                baseDevice.ProtocolsManager.Disconnect(m_ConnectionId, TIME_OUT);
                m_ConnectionId = String.Empty;
            }
        }
    }
}
