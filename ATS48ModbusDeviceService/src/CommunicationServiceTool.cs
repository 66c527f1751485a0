/*
 * Reads and writes device parameter registers through a protocol manager, taking each parameter's
 * register address from its mbAddress attribute. The constructor opens a connection through the
 * parent device's protocol manager with InitConnection. Every read or write first calls
 * RecheckConnection, which drops and reopens the connection when an earlier request failed or when
 * no connection id is held. Requests then go through ExecuteCommunicationService on the brick's
 * own protocol manager, passing the connection id, the address, a payload and the timeout, and
 * replies carry register contents as hexadecimal strings. Any exception during a request clears
 * m_ServiceAvailable, so the next call reconnects before trying again.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using ATS48ParameterManager;
using CommunicationService;
using RENLAVO.SysDev.Architecture;
using DD.ProtMgr.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using System.Collections;

namespace ATS48ModbusDeviceService
{
    /// <summary>
    /// Keeps one connection id at a time in m_ConnectionId. m_ServiceAvailable gates every request
    /// and m_ManualConnection gates every disconnect.
    /// </summary>
    public class CommunicationServiceTool : CommunicationService.ICommunicationService
    {
        #region private constants

        /// <summary>
        /// Compared with the parent's working physical protocol id. On a match, the connect call
        /// sends the first user connection value instead of the fixed 127.
        /// </summary>
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Passed as the last argument of every connect, disconnect and service request.
        /// </summary>
        private const int TIME_OUT = 4000;
        /// <summary>
        /// Name of the parameter attribute whose bytes give the register address used by the
        /// parameter-based reads and writes.
        /// </summary>
        private const string ATTRIBUTE_MB_ADDRESS = "mbAddress";
        private const string SERVICE_READ_PARAMETER = "READ_PARAMETER";
        /// <summary>
        /// Used by every single-register write overload and by both WriteCommand overloads.
        /// </summary>
        private const string SERVICE_WRITE_PARAMETER = "WRITE_PARAMETER";
        private const string SERVICE_WRITE_MULTIPLE_PARAMETERS = "WRITE_MULTIPLE_PARAMETERS";

        #endregion

        #region private variables

        /// <summary>
        /// The device brick.
        /// </summary>
        private readonly IDeviceBrick m_DeviceBrick;
        /// <summary>
        /// The ATS48 parameters manager.
        /// </summary>
        private IATS48ParameterManagerPort ATS48ParamMng;

        /// <summary>
        /// Is service available on device
        /// </summary>
        private bool m_ServiceAvailable;
        /// <summary>
        /// The connection id.
        /// </summary>
        private string m_ConnectionId;
        /// <summary>
        /// The manual connection.
        /// </summary>
        private bool m_ManualConnection;

        /// <summary>
        /// Connection ids this instance has opened. Disconnect removes the current one, but the
        /// finalizer does not.
        /// </summary>
        private List<string> connectionList;

        #endregion

        #region Constructor

        /// <summary>
        /// The explicit cast throws InvalidCastException if the brick's parameters manager does not
        /// implement the ATS48 port. The result of the first connection attempt becomes the initial
        /// availability.
        /// </summary>
        public CommunicationServiceTool(IDeviceBrick deviceBrick)
        {
            m_DeviceBrick = deviceBrick;
            ATS48ParamMng = (IATS48ParameterManagerPort)deviceBrick.ParametersManager;
            m_ServiceAvailable = InitConnection();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Opens a connection through the parent device's protocol manager and stores the returned
        /// id. It returns true only when a non-empty id came back.
        /// </summary>
        public bool InitConnection()
        {
            bool connectionState = false;
            object[] connectReply = null;
            IDeviceBrick parentDevice = m_DeviceBrick.ParentDevice;
            if (parentDevice != null)
            {
                String physicalProtocl = m_DeviceBrick.ParentDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
                // A string equality test against the fixed protocol id picks the address sent in
                // the connect request.
                if (physicalProtocl == MODBUS_ID)
                {
                    object[] usrInfos = m_DeviceBrick.ParentDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
                    // The unboxing cast needs the first user connection item to be a boxed byte;
                    // any other type throws InvalidCastException here.
                    connectReply = m_DeviceBrick.ParentDevice.ProtocolsManager.Connect(new object[] { (byte)usrInfos[0], TIME_OUT });
                }
                else
                {
                    // For any other protocol, the fixed byte 127 takes the place of the user
                    // connection value.
                    connectReply = m_DeviceBrick.ParentDevice.ProtocolsManager.Connect(new object[] { (byte)127, TIME_OUT });
                }
                // The first reply element must be a string, or the cast throws. A null or empty
                // reply leaves an empty id, which marks the connection as failed.
                if (connectReply != null && connectReply.Length > 0)
                    m_ConnectionId = (string)connectReply[0];
                else
                    m_ConnectionId = string.Empty;

                // The list is created lazily on the first connection attempt that has a parent
                // device.
                if (this.connectionList == null)
                    this.connectionList = new List<string>();

                // Duplicates are skipped, but after a failed connect the empty id is still added
                // once.
                if (!this.connectionList.Contains(this.m_ConnectionId))
                    this.connectionList.Add(this.m_ConnectionId);

                // The same value sets both the return value and m_ManualConnection, so Disconnect
                // later acts only on connections that succeeded.
                connectionState = (m_ConnectionId != string.Empty);

                //true at the moment because our CL are schematics and brick always generate an id.
                this.m_ManualConnection = connectionState;
            }
            // Without a parent device this returns false and leaves m_ConnectionId unchanged,
            // which is null before any success. RecheckConnection therefore retries on every call.
            return connectionState;
        }

        /// <summary>
        /// Called at the start of each request. After a failure it runs Disconnect, which empties
        /// the id, and the empty id then triggers InitConnection.
        /// </summary>
        public void RecheckConnection()
        {
            // A service disabled by a failed request drops its connection first, so that it
            // reconnects below.
            if (!m_ServiceAvailable)
                Disconnect();
            // IsNullOrEmpty also catches the null id that remains when no connection was ever
            // attempted with a parent present.
            if (string.IsNullOrEmpty(this.m_ConnectionId))
                m_ServiceAvailable = InitConnection();
        }

        /// <summary>
        /// Does nothing unless a successful connection is recorded and a parent device is present.
        /// Afterwards the id is empty, so the next request reconnects.
        /// </summary>
        public void Disconnect()
        {
            if (this.m_ManualConnection && m_DeviceBrick != null && this.m_ConnectionId != String.Empty)
            {
                IDeviceBrick parentDevice = m_DeviceBrick.ParentDevice;
                if (parentDevice != null)
                {
                    m_DeviceBrick.ParentDevice.ProtocolsManager.Disconnect(new object[] { this.m_ConnectionId, TIME_OUT });
                    // The id is removed from the list before it is cleared, so the list tracks
                    // only live ids.
                    this.connectionList.Remove(this.m_ConnectionId);
                    this.m_ConnectionId = string.Empty;
                }
            }
        }

        /// <summary>
        /// Runs during garbage collection with the same guard as Disconnect. It releases the
        /// connection but leaves connectionList untouched.
        /// </summary>
        ~CommunicationServiceTool()
        {
            if (this.m_ManualConnection && this.m_DeviceBrick!=null && this.m_ConnectionId != String.Empty)
            {
                IDeviceBrick parentDevice = m_DeviceBrick.ParentDevice;
                if (parentDevice != null && this.m_ConnectionId != string.Empty)
                {
                    m_DeviceBrick.ParentDevice.ProtocolsManager.Disconnect(new object[] { this.m_ConnectionId, TIME_OUT });
                    this.m_ConnectionId = string.Empty;

                }
            }
        }

        /// <summary>
        /// Virtual teardown hook. Its guard repeats the one inside Disconnect, so calling it with
        /// no live connection has no effect.
        /// </summary>
        public virtual void FinalizeConnection()
        {
            if (this.m_ManualConnection && m_DeviceBrick != null && this.m_ConnectionId != String.Empty)
            {
                Disconnect();
            }
        }
        /// <summary>
        /// Reads the parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// True if the parameter has been read otherwise false.
        /// </returns>
        public bool ReadParameter(IParameter param, ref UInt16 value)
        {
            // Reads one or two registers at the parameter's address, updates its Value attribute
            // and returns the low word through value.
            bool result = false;
            this.RecheckConnection();
            if (m_ServiceAvailable)
            {
                try
                {
                    // Verifies the number of registers
                    IAttribute att = param.GetAttribute("Value");
                    IDataType dataType;
                    dataType = att.DataType;
                    UInt16 registers = 1;

                    // Only the 32-bit integer types span two registers; every other data type
                    // reads a single register.
                    if (dataType.GetType() == typeof(UInt32Type) || dataType.GetType() == typeof(Int32Type))
                    {
                        registers = 2;
                    }

                    // Primary read of the value part
                    object[] data = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER,
                        new object[] {m_ConnectionId , BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0), registers, TIME_OUT });
                    // Example with two registers: "0001000A" parses to 65546. The attribute
                    // receives 65546 and value becomes 10. A hex string longer than eight digits
                    // overflows UInt32.Parse and lands in the catch.
                    if (data != null && data.Length > 1 && data[1] is string)
                    {
                        // convert the hex value into a number using the parameter valorization; two
                        // registers give a 32-bit number, of which value keeps the low word
                        UInt32 number = UInt32.Parse((string)data[1], System.Globalization.NumberStyles.HexNumber);
                        value = (UInt16)number;
                        // update the parameter
                        att.ChangeFrom(this, number);
                        result = true;
                    }
                }
                catch (Exception)
                {
                    // Any failure disables the service until the next call's RecheckConnection
                    // reconnects.
                    m_ServiceAvailable = false;
                    // A null param or a missing attribute also ends here through the thrown
                    // exception, which disables the service.
                    result = false;
                }
               
            }
            return result;
        }

        /// <summary>
        /// Looks the parameter up by mnemonic. An unknown name returns false without touching the
        /// connection.
        /// </summary>
        public bool ReadParameter(String paramName, ref UInt16 value)
        {
            bool result = false;
            IParameter param = (IParameter)ATS48ParamMng.GetElementByMnemo(paramName);
            if (param != null)
            {
                result = ReadParameter(param, ref value);
            }
            return result;
        }

        public bool ReadParameter(object mbAddress, ref object value)
        {
            //not already implemented !
            throw new Exception("Not already implemented ...");
        }

        /// <summary>
        /// Writes one register. A null param returns false after RecheckConnection has already run.
        /// </summary>
        public bool WriteParameter(IParameter param, UInt16 value)
        {
            bool result = false;
            this.RecheckConnection();
            if (m_ServiceAvailable && param != null)
            {
                try
                {

                    // The value is sent as four lowercase hex digits, for example 10 becomes
                    // "000a".
                    object[] objRes = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER, new object[] { m_ConnectionId, BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0), value.ToString("x4"), TIME_OUT });
                    // Success means the first reply element, converted with ToString, equals the
                    // current connection id. Any other reply counts as failure without disabling
                    // the service.
                    if (objRes != null && objRes.Length > 0)
                        result = (objRes[0].ToString() == m_ConnectionId);
                    else
                        result = false;
                }
                catch (Exception)
                {
                    m_ServiceAvailable = false;
                    result = false;
                }
            }
            return result;
        }
     
        /// <summary>
        /// Addresses the register directly. Unlike the other overloads, the string value is
        /// forwarded as given, without hex formatting.
        /// </summary>
        public bool WriteParameter(UInt16 mbAddress, String value)
        {
            bool result = false;
            this.RecheckConnection();

            if (m_ServiceAvailable)
            {
                try
                {
                    
                    object[] objRes = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER, new object[] { m_ConnectionId, mbAddress, value, TIME_OUT });
                    if (objRes != null && objRes.Length > 0)
                        result = (objRes[0].ToString() == m_ConnectionId);
                    else
                        result = false;
                }
                catch (Exception)
                {
                    m_ServiceAvailable = false;
                    result = false;
                }
            }
            return result;
        }


        /// <summary>
        /// RecheckConnection runs before the mnemonic lookup, so an unknown name still triggers a
        /// reconnect when one is due.
        /// </summary>
        public bool WriteParameter(String paramName, UInt16 value)
        {
            bool result = false;
            this.RecheckConnection();
            IParameter param = (IParameter)ATS48ParamMng.GetElementByMnemo(paramName);

            if (m_ServiceAvailable && param != null)
            {
                try
                {
                    object[] objRes = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER, new object[] { m_ConnectionId, BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0), value.ToString("x4"), TIME_OUT });
                    if (objRes != null && objRes.Length > 0)
                        result = (objRes[0].ToString() == m_ConnectionId);
                    else
                        result = false;
                }
                catch (Exception)
                {
                    m_ServiceAvailable = false;
                    result = false;
                }
            }
            return result;
        }



        /// <summary>
        /// The attribute is converted to a single 16-bit value and then written like any other
        /// single-register write.
        /// </summary>
        public bool WriteParameter(IParameter param, IAttribute value)
        {
            return WriteParameter(param, ATS48ParameterManagerBrick.ConvertToUInt16(value));
        }

        public bool WriteCommand(IParameter param, IAttribute value)
        {
            return WriteCommand(param, ATS48ParameterManagerBrick.ConvertToUInt16(value));
        }

        /// <summary>
        /// Sends the same request as WriteParameter but does not check param for null. A null param
        /// throws inside the try and disables the service.
        /// </summary>
        public bool WriteCommand(IParameter param, UInt16 value)
        {
            bool result = false;
           
            this.RecheckConnection();
            if (m_ServiceAvailable)
            {
                try
                {
                    object[] objRes = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER, new object[] { m_ConnectionId, BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0), value.ToString("x4"), TIME_OUT });
                    if (objRes != null && objRes.Length > 0)
                        result = (objRes[0].ToString() == m_ConnectionId);
                    else
                        result = false;
                }
                catch (Exception)
                {
                    m_ServiceAvailable = false;
                    result = false;
                }
            }
            return result;
        }

        public bool WriteMultipleParameters(IParameter param, IList<UInt16> values)
        {
            //not already implemented !
            throw new Exception("Not already implemented ...");
        }

        /// <summary>
        /// Writes nbvalue consecutive registers starting at add. A count of zero returns false
        /// without sending anything.
        /// </summary>
        public bool WriteMultipleParameters(UInt16 add, UInt16[] values, UInt16 nbvalue)
        {
            bool result = false;

            this.RecheckConnection();
            if (m_ServiceAvailable && nbvalue > 0)
            {
                try
                {
                    IList<string> strValues = new List<string>();

                    // The source array is indexed from add, not from zero. For example, add 3 and
                    // nbvalue 2 send values[3] and values[4]. The strings are decimal, not hex,
                    // and an array that is too short throws into the catch.
                    for (int i = 0; i < nbvalue; i++)
                        strValues.Add(values[add + i].ToString());

                    object[] objRes = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_MULTIPLE_PARAMETERS, new object[] { m_ConnectionId, add, strValues, TIME_OUT });
                    // Any non-empty reply counts as success; the reply is not compared with the
                    // connection id.
                    if (objRes != null && objRes.Length > 0)
                        result = true;
                    else
                        result = false;
                }
                catch (Exception)
                {
                    m_ServiceAvailable = false;
                    result = false;
                }
            }
            return result;

        }

        /// <summary>
        /// Reads registers consecutive registers at the parameter's address. The caller's list is
        /// replaced only on success and is left untouched otherwise.
        /// </summary>
        public bool ReadMultipleParameter(IParameter param, ref List<UInt16> values, UInt16 registers)
        {
            bool result = false;

            this.RecheckConnection();
            if (m_ServiceAvailable)
            {
                try
                {
                    IAttribute att = param.GetAttribute("Value");
                    IDataType dataType = att.DataType;

                    // Primary read of the value part

                    object[] data = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER, new object[] { m_ConnectionId, BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0), registers, TIME_OUT });
                    // The reply string is split into 16-bit values in register order.
                    if (data != null && data.Length > 1 && data[1] is string)
                    {
                        // convert the hex value into a number using the parameter valorization
                        values = GetListOfValues((string)data[1]);
                        result = true;
                    }
                }
                catch (Exception)
                {
                    m_ServiceAvailable = false;
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the parameter-based overload, but the int address is passed through without
        /// conversion.
        /// </summary>
        public bool ReadMultipleParameter(int add, ref List<UInt16> values, UInt16 registers)
        {
            bool result = false;

            this.RecheckConnection();
            if (m_ServiceAvailable)
            {
                try
                {
                    // Primary read of the value part

                    object[] data = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER, new object[] { m_ConnectionId, add, registers, TIME_OUT });
                    if (data != null && data.Length > 1 && data[1] is string)
                    {
                        // convert the hex value into a number using the parameter valorization
                        values = GetListOfValues((string)data[1]);
                        result = true;
                    }
                }
                catch (Exception)
                {
                    m_ServiceAvailable = false;
                    result = false;
                }
            }
            return result;
        }
        #endregion

        #region Private members

        /// <summary>
        /// Gets the list of values.
        /// </summary>
        /// <param name="mbValues">The mb values.</param>
        /// <returns></returns>
        private List<UInt16> GetListOfValues(string mbValues)
        {
            // Cuts the reply into four-character chunks. The loop's two increments advance i by 4,
            // so "000A00FF" yields "000A" and "00FF", which become 10 and 255. A length that is
            // not a multiple of four makes Substring throw, and the caller's catch disables the
            // service. An empty string gives an empty list.
            List<string> strList = new List<string>();
            for (int i = 0; i < mbValues.Length; i += 3, i++)
            {
                strList.Add(mbValues.Substring(i, 4));
            }

            List<UInt16> result = new List<UInt16>();
            foreach (string str in strList)
            {
                result.Add(UInt16.Parse(str,System.Globalization.NumberStyles.HexNumber));
            }

            return result;
        }
        private static byte[] AsBytes(string hexString)
        {
            string str = hexString;
            str = "0000" + str;
            string lastFourDigits = str.Substring(str.Length - 4, 4);
            ushort num = ushort.Parse(lastFourDigits, System.Globalization.NumberStyles.HexNumber);
            byte[] buffer = new byte[2];
            buffer[0] = (byte)((num & 0xff00) >> 8);
            buffer[1] = (byte)(num & 0xff);
            return buffer;
        }
        private static byte[] AsBytes(ushort hexUShort)
        {
            string str = hexUShort.ToString("x4");
            ushort num = ushort.Parse(str, System.Globalization.NumberStyles.HexNumber);
            byte[] buffer = new byte[2];
            buffer[0] = (byte)((num & 0xff00) >> 8);
            buffer[1] = (byte)(num & 0xff);
            return buffer;
        }
        #endregion
    }
}
