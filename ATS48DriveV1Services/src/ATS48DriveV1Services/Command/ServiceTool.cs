/*
 * Opens and closes a connection to the parent device through its protocols manager and keeps the
 * returned connection id between the two calls. Connect picks the target address from the working
 * physical protocol and stores the first element of the connection result as the id. Disconnect
 * only acts while that id is non-empty, and clears it afterwards.
 */
using System;
using RENLAVO.SysDev.Architecture;

namespace ATS48DriveV1Services.Command
{
    /// <summary>
    /// Contains method which are used by all layer
    /// </summary>
    public class ServiceTool
    {
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        private const int TIME_OUT = 4000;

        private IDeviceBrick deviceBrick;

        /// <summary>
        /// Empty means not connected: Connect sets the id on success and resets it to empty on
        /// failure, and Disconnect empties it.
        /// </summary>
        protected string m_ConnectionId = string.Empty;


        /// <summary>
        /// Constructor with Service owner as parameter
        /// </summary>
        /// <param name="serviceOwner"></param>
        public ServiceTool(IDeviceBrick serviceOwner)
        {
            this.deviceBrick = serviceOwner;
        }

        /// <summary>
        /// Connect to device
        /// </summary>
        public bool Connect()
        {
            bool bReturn = false;
            object[] connectionInfo;

            IDeviceBrick parent = this.deviceBrick.ParentDevice;
            if (null == parent)
            {
                return false;
            }
            
            string protocolId = parent.ProtocolsManager.GetWorkingPhysicalProtocol();
            // With no working protocol no connection is attempted, and the stored id is left
            // unchanged.
            if (String.IsNullOrEmpty(protocolId)) return bReturn;
            if (protocolId == MODBUS_ID)
            {
                object[] info = parent.ProtocolsManager.GetUserConnectionInfoAsObjects();
                // For the protocol matching MODBUS_ID, the address is the first user connection
                // value cast to byte; any other protocol uses a fixed address of 127.
                connectionInfo = parent.ProtocolsManager.Connect((byte)info[0], TIME_OUT);
            }
            else
            {
                connectionInfo = parent.ProtocolsManager.Connect((byte)127, TIME_OUT);
            }
            if (connectionInfo != null && connectionInfo.Length > 0)
            {
                m_ConnectionId = (String)connectionInfo[0];
                bReturn = true;
            }
            else
            {
                m_ConnectionId = String.Empty;
            }

            return bReturn;
        }

        /// <summary>
        /// The connectionId 
        /// </summary>
        public String ConnectionId
        {
            get { return m_ConnectionId; }
        }

        /// <summary>
        /// Disconnect from device
        /// </summary>
        public void Disconnect()
        {
            var parent = this.deviceBrick.ParentDevice;
            if (null != parent)
            {
                if (m_ConnectionId != String.Empty)
                {
                    parent.ProtocolsManager.Disconnect(m_ConnectionId, TIME_OUT);

                    m_ConnectionId = String.Empty;
                }
            }
        }
    }
}
