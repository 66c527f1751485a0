/*
 * Reads and writes device registers at the address held in a parameter's mbAddress attribute,
 * using named communication services of the owner's protocol manager. Each public read or write
 * first calls Connect, sends one request, then calls Disconnect. Each request carries the
 * connection id, the address, the data and a time-out. Connect and Disconnect use the parent
 * device's protocol manager, while requests go through the owner's own. The connection id in
 * m_ConnectionId is the only state these methods share. Exceptions raised while a request is sent
 * are caught and reported as false.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Links;
using ParametersManager.Valorizations.Model;
using DD.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace ZephyrFactorySettings
{
    public class ServiceTool
    {
        #region Members
        /// <summary>
        /// Protocol id that Connect compares with the working physical protocol. When they match,
        /// the station byte comes from the user connection info instead of the fixed value.
        /// </summary>
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Time-out in milliseconds, 30 * 1000 = 30000. It is passed with connect, disconnect, read
        /// and single-write requests. The multiple write passes its own 60000.
        /// </summary>
        private const int TIME_OUT = 30 * 1000;
        // Write param
        private const string ATTRIBUTE_MB_ADDRESS = "mbAddress";
        private const string SERVICE_WRITE_MULTIPLE_PARAMETERS = "WRITE_MULTIPLE_PARAMETERS";
        /// <summary>
        /// Owning device. Its own protocol manager runs the services, and its ParentDevice's
        /// manager opens and closes connections.
        /// </summary>
        private IDeviceBrick deviceBrick;
        private const String SERVICE_READ_PARAMETER = "READ_PARAMETER";
        private const String SERVICE_WRITE_PARAMETER = "WRITE_PARAMETER";
        /// <summary>
        /// Id of the open connection, or String.Empty when there is none. Connect sets it from the
        /// first reply item and Disconnect clears it. Each request method sends only when it is
        /// non-empty.
        /// </summary>
        protected String m_ConnectionId = String.Empty;
        #endregion
        #region Constructors
        public ServiceTool(IDeviceBrick serviceOwner)
        {
            this.deviceBrick = serviceOwner;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Asks for `registers` values starting at the address in param's mbAddress. The reply is
        /// used only when it has at least two items and the second is a string, which
        /// GetListOfValues splits. On any failure `values` keeps what it held. For example, a reply
        /// text "000100FF" sets values to [1, 255].
        /// </summary>
        public bool ReadMultipleParameter(IParameter param, ref List<UInt16> values, UInt16 registers)
        {
            bool isSuccessful = false;
            Connect();
            if (!String.IsNullOrEmpty(m_ConnectionId))
            {
                try
                {
                    IAttribute attribute = param.GetAttribute("Value");
                    var attributeType = attribute.DataType;
                    // Arguments go in the order connection id, address, register count, time-out.
                    object[] objectDispatcheMsg = deviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER,
                                new object[] {
                                    m_ConnectionId,
                                    BitConverter.ToUInt16(((ParametersManager.Valorizations.Attributes.IAttribute)param.GetAttribute(ATTRIBUTE_MB_ADDRESS)).AsBytes(), 0),
                                    registers,
                                    TIME_OUT 
                                }
                            );
                    if (objectDispatcheMsg != null && objectDispatcheMsg.Length > 1 && objectDispatcheMsg[1] is string)
                    {
                        values = GetListOfValues((string)objectDispatcheMsg[1]);
                        isSuccessful = true;
                    }
                }
                catch (Exception)
                {
                    isSuccessful = false;
                }
            }
            // Runs whether or not the request worked. It does nothing when Connect left no id.
            Disconnect();
            return isSuccessful;
        }
        /// <summary>
        /// The reply is taken as groups of four hex digits, one a register, with nothing between
        /// them. For "000100FF" the result is [1, 255]. The loop moves i forward by 4 each time (i
        /// += 3 followed by i++). A text of any other length throws in Substring, and non-hex text
        /// throws in Parse.
        /// </summary>
        private List<UInt16> GetListOfValues(string mbValues)
        {
            var strValues = new List<string>();
            for (int i = 0; i < mbValues.Length; i = i + 3, i++)
            {
                strValues.Add(mbValues.Substring(i, 4));
            }
            var values = new List<UInt16>();
            foreach (string val in strValues)
            {
                values.Add(UInt16.Parse(val, System.Globalization.NumberStyles.HexNumber));
            }
            return values;
        }
        /// <summary>
        /// The protocol is locked for the whole write and released before disconnecting. Every
        /// value is sent. An empty list sends "1". Any non-empty reply counts as success.
        /// </summary>
        public bool WriteMultipleParameters(IParameter param, IList<UInt16> values)
        {
            bool isSuccessful = false;
            Connect();
            // The lock is taken right after Connect and released before Disconnect on every path,
            // including when no connection id was obtained.
            this.deviceBrick.ProtocolsManager.LockProtocol();
            if (!String.IsNullOrEmpty(m_ConnectionId))
            {
                try
                {
                    IList<string> strValues = new List<string>();
                    object[] objectDispatcheMsg;
                    if (values.Count > 0)
                    {
                        // Each value goes as decimal text, so 258 is sent as "258". WriteParameter
                        // sends hex instead.
                        foreach (UInt16 value in values)
                            strValues.Add(value.ToString());
                    }
                    else
                    {
                        strValues.Add("1");
                    }
                    // This request uses a 60000 ms time-out instead of TIME_OUT.
                    objectDispatcheMsg = deviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_MULTIPLE_PARAMETERS,
                            new object[] {
                                    m_ConnectionId,
                                    BitConverter.ToUInt16(((ParametersManager.Valorizations.Attributes.IAttribute)param.GetAttribute(ATTRIBUTE_MB_ADDRESS)).AsBytes(), 0),
                                    strValues,
                                    60000
                                }
                        );
                    isSuccessful = objectDispatcheMsg != null && objectDispatcheMsg.Length > 0;
                }
                catch (Exception)
                {
                    isSuccessful = false;
                }
            }
            this.deviceBrick.ProtocolsManager.ReleaseProtocolLock();
            Disconnect();
            return isSuccessful;
        }
        /// <summary>
        /// Sends one value as four lowercase hex digits, so 255 goes as "00ff". Success needs the
        /// reply's first item, as text, to equal the current connection id. Any other reply, or no
        /// connection, gives false.
        /// </summary>
        public bool WriteParameter(IParameter param, UInt16 value)
        {
            bool isSuccessful = false;
            Connect();
            if (!String.IsNullOrEmpty(m_ConnectionId))
            {
                try
                {
                    object[] objectDispatcheMsg = deviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER,
                            new object[] {
                                    m_ConnectionId,
                                    BitConverter.ToUInt16(((ParametersManager.Valorizations.Attributes.IAttribute)param.GetAttribute(ATTRIBUTE_MB_ADDRESS)).AsBytes(), 0),
                                    value.ToString("x4"),
                                    TIME_OUT
                                }
                        );
                    isSuccessful = objectDispatcheMsg != null && objectDispatcheMsg.Length > 0 && objectDispatcheMsg[0].ToString() == m_ConnectionId;
                }
                catch (Exception)
                {
                    isSuccessful = false;
                }
            }
            Disconnect();
            return isSuccessful;

        }
        /// <summary>
        /// Opens a connection through the parent device's protocol manager and keeps its id in
        /// m_ConnectionId. With no parent, m_ConnectionId is left as it was; with no working
        /// physical protocol, it returns at once. For MODBUS_ID the first user connection item is
        /// sent with TIME_OUT; for any other protocol the fixed byte 248 is sent. A null or empty
        /// reply clears the id.
        /// </summary>
        public bool Connect()
        {
            bool isSuccessful = false;
            object[] result;
            IDeviceBrick device = deviceBrick.ParentDevice;
            if (device != null)
            {
                string protocol = device.ProtocolsManager.GetWorkingPhysicalProtocol();
                if (string.IsNullOrEmpty(protocol))
                {
                    return isSuccessful;
                }
                if (protocol == MODBUS_ID)
                {
                    object[] userConnectionInfos = device.ProtocolsManager.GetUserConnectionInfoAsObjects();
                    // The (byte) cast unboxes, so the first item must be a boxed byte or the cast
                    // throws.
                    result = device.ProtocolsManager.Connect(new object[] { (byte)userConnectionInfos[0], TIME_OUT });
                }
                else
                {
                    result = device.ProtocolsManager.Connect(new object[] { (byte)248, TIME_OUT });
                }
                if (result != null && result.Length > 0)
                {
                    m_ConnectionId = (string)result[0];
                }
                else
                {
                    m_ConnectionId = string.Empty;
                }
            }
            return isSuccessful;
        }
        public String ConnectionId
        {
            get
            {
                return m_ConnectionId;
            }
        }
        /// <summary>
        /// Closes the connection only when a parent device exists and an id is held, then clears
        /// the id so a second call does nothing. With no parent, the id is kept.
        /// </summary>
        public void Disconnect()
        {
            IDeviceBrick device = deviceBrick.ParentDevice;
            if (device != null)
            {
                if (this.m_ConnectionId != String.Empty)
                {
                    device.ProtocolsManager.Disconnect(new object[] { this.m_ConnectionId, TIME_OUT });
                    this.m_ConnectionId = String.Empty;
                }
            }
        }
        #endregion
    }
}
