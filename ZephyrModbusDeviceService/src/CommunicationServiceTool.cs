/*
 * Reads and writes device registers by address through a device brick's protocol managers. The
 * constructor opens a connection through the parent device's ProtocolsManager and keeps its id in
 * m_ConnectionId. Each read and write then runs a named service through the brick's own
 * ProtocolsManager, passing that id, a register address, a payload and TIME_OUT.
 * m_ServiceAvailable is the shared gate: any exception caught in a read or write clears it, and
 * only the two IParameter read methods and RecheckConnection try to connect again. Register values
 * travel as four-digit hex strings for single reads and writes, and as decimal strings for
 * multi-register writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CommunicationService;
using DD.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ZephyrModbusDeviceService
{
    public partial class CommunicationServiceTool : ICommunicationService
    {
        #region Constants

        /// <summary>
        /// Compared with the parent device's working physical protocol id to choose the argument
        /// that Connect receives.
        /// </summary>
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Passed as the timeout argument to every Connect, Disconnect and service call.
        /// </summary>
        private const int TIME_OUT = 30000;
        /// <summary>
        /// Name of the parameter attribute whose first two bytes give the register address.
        /// </summary>
        private const string ATTRIBUTE_MB_ADDRESS = "mbAddress";
        private const string SERVICE_READ_PARAMETER = "READ_PARAMETER";
        private const string SERVICE_WRITE_PARAMETER = "WRITE_PARAMETER";
        private const string SERVICE_WRITE_MULTIPLE_PARAMETERS = "WRITE_MULTIPLE_PARAMETERS";
        #endregion

        #region Data Members
        /// <summary>
        /// Empty means no open connection, and RecheckConnection, Disconnect and the finalizer test
        /// for that.
        /// </summary>
        private string m_ConnectionId = string.Empty;
        /// <summary>
        /// Two managers are used: the parent device's opens and closes the connection, while this
        /// brick's own runs the read and write services.
        /// </summary>
        private readonly IDeviceBrick m_DeviceBrick;
        private bool m_ServiceAvailable;
        /// <summary>
        /// True only after InitConnection obtained a non-empty id; Disconnect and the finalizer
        /// close nothing otherwise.
        /// </summary>
        private bool m_ManualConnection;
        /// <summary>
        /// Collects each distinct id that InitConnection sets, including an empty one.
        /// </summary>
        private List<string> connectionList;
        
        #endregion

        #region Public methods

        /// <summary>
        /// Connects at once, so m_ServiceAvailable starts true only if the parent device returned a
        /// connection id.
        /// </summary>
        public CommunicationServiceTool(IDeviceBrick serviceOwner)
        {
            m_DeviceBrick = serviceOwner;
            m_ServiceAvailable = InitConnection();
        }
        
        /// <summary>
        /// Returns false without touching any field when there is no parent device.
        /// </summary>
        protected bool InitConnection()
        {
            bool result = false;
            IDeviceBrick parentDevice = m_DeviceBrick.ParentDevice;
            if (parentDevice != null)
            {
                string pPPId = parentDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
                object[] retObjects;
                // With the matching protocol, the first user connection value is the connect
                // argument; any other protocol uses the fixed byte 248.
                if (pPPId == MODBUS_ID)
                {
                    // The unboxing cast below throws unless that first element is a boxed byte,
                    // and no try block here catches it, so the exception reaches the constructor
                    // or the reading method.
                    object[] connectionParams = parentDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();

                    retObjects = parentDevice.ProtocolsManager.Connect(new object[2] { (byte)connectionParams[0], TIME_OUT });
                }
                else
                {
                    retObjects = parentDevice.ProtocolsManager.Connect(new object[2] { (byte)248, TIME_OUT });
                }

                // The first returned object is taken as the connection id; a null or empty reply
                // leaves the id empty, and the method returns false.
                if (retObjects != null && retObjects.Length > 0)
                {
                    m_ConnectionId = (string)retObjects[0];
                }
                else
                {
                    m_ConnectionId = string.Empty;
                }
                if (connectionList == null)
                {
                    connectionList = new List<string>();
                }
                if (!connectionList.Contains(m_ConnectionId))
                    connectionList.Add(m_ConnectionId);
                result = (m_ConnectionId != string.Empty);
                m_ManualConnection = result;
            }
            return result;
        }

        public void RecheckConnection()
        {
            // Reconnects only when no id is held; a cleared m_ServiceAvailable with an id still
            // set is left unchanged.
            if (string.IsNullOrEmpty(m_ConnectionId))
            {
                m_ServiceAvailable = InitConnection();
            }
        }

        public void Disconnect()
        {
            if (m_ManualConnection && m_DeviceBrick != null && m_ConnectionId != string.Empty)
            {
                IDeviceBrick parentDevice = m_DeviceBrick.ParentDevice;
                if (parentDevice != null && m_ConnectionId != string.Empty)
                {
                    // The current connection is closed, as the finalizer does.
                    parentDevice.ProtocolsManager.Disconnect(new object[2] { m_ConnectionId, TIME_OUT });
                    // Clearing the id keeps the finalizer from closing the same connection again
                    // and lets RecheckConnection open a new one.
                    m_ConnectionId = string.Empty;
                }
            }
        }
        /// <summary>
        /// Runs the same close as Disconnect when the object is collected while holding a
        /// connection that it opened itself.
        /// </summary>
        ~CommunicationServiceTool()
        {
            if (m_ManualConnection && m_DeviceBrick != null && m_ConnectionId != string.Empty)
            {
                IDeviceBrick parentDevice = m_DeviceBrick.ParentDevice;
                if (parentDevice != null && m_ConnectionId != string.Empty)
                {
                    parentDevice.ProtocolsManager.Disconnect(new object[2] { m_ConnectionId, TIME_OUT });
                    m_ConnectionId = string.Empty;
                }
            }
        }

        /// <summary>
        /// Reads one parameter's register value into value, first reconnecting when the service is
        /// marked unavailable.
        /// </summary>
        public bool ReadParameter(IParameter param, ref ushort value)
        {
            bool result = false;

            if (!m_ServiceAvailable)
            {
                m_ServiceAvailable = InitConnection();
            }

            if (m_ServiceAvailable)
            {
                try
                {
                    IAttribute attribute = param.GetAttribute("Value");

                    IDataType dataType = attribute.DataType;
                    ushort registersNumber = 1;
                    // The 32-bit signed and unsigned types span two registers; every other type
                    // reads one.
                    if (dataType.GetType() == typeof(UInt32Type) || dataType.GetType() == typeof(Int32Type))
                    {
                        registersNumber = 2;
                    }

                    // The address is the first two bytes of the mbAddress attribute, read in the
                    // platform's byte order, so on a little-endian machine the bytes {0x2C, 0x01}
                    // give address 300.
                    object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER, new object[4]
                    {m_ConnectionId, 
                     BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),
                     registersNumber,
                     TIME_OUT
                     });

                    // A reply of "012c" sets value to 300; a reply with fewer than two elements or
                    // a non-string second element leaves value unchanged and returns false.
                    if (objects != null && objects.Length > 1 && objects[1] is string)
                    {
                        // The reply is expected as a hex string, four digits a register. A
                        // two-register value that does not fit a ushort throws, and the catch
                        // block then marks the service unavailable.
                        value = Convert.ToUInt16(uint.Parse((string)objects[1], NumberStyles.HexNumber));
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
        /// Accepts either a parameter object or a raw address; unlike the other overload, it does
        /// not try to reconnect when the service is unavailable.
        /// </summary>
        public  bool ReadParameter(object mbAddress, ref object value)
        {
            bool result = false;

            if (m_ServiceAvailable)
            {
                try
                {
                    object[] objects = null;
                    ushort registersNumber = 1;

                    // Only an object whose runtime type is named exactly Parameter takes this
                    // path; if that object is not an IParameter, objects stays null and the method
                    // returns false.
                    if (mbAddress.GetType().Name == "Parameter")
                    {

                        IParameter param = mbAddress as IParameter;
                        if (param != null)
                        {
                            IAttribute attribute = param.GetAttribute("Value");

                            IDataType dataType = attribute.DataType;

                            if (dataType.GetType() == typeof(UInt32Type) ||
                                dataType.GetType() == typeof(Int32Type))
                            {
                                registersNumber = 2;
                            }

                            objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER, new object[4]
                                {m_ConnectionId, 
                                 BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),
                                 registersNumber,
                                 TIME_OUT
                                 });
                        }
                        
                    }
                    else
                    {
                        // Any other object is passed through unchanged as the address, and a
                        // single register is read.
                        objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER, new object[4]
                                {m_ConnectionId, 
                                 mbAddress,
                                 registersNumber,
                                 TIME_OUT
                                 });
                    }

                    // The second reply element is returned as is, without the string check that
                    // the other overload makes.
                    if (objects != null && objects.Length > 1)
                    {
                        value = objects[1];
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
        /// Writes one register as a four-digit lowercase hex string; for example, 300 is sent as
        /// "012c".
        /// </summary>
        public bool WriteParameter(IParameter param, ushort value)
        {
            bool result = false;

            if (m_ServiceAvailable)
            {
                try
                {
                    object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER, new object[4]
                                {m_ConnectionId, 
                                 BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),
                                 value.ToString("x4"),
                                 TIME_OUT
                                 });

                    // Success needs the reply's first element to print as the current connection
                    // id; a null first element throws and clears m_ServiceAvailable.
                    result = (objects != null && objects.Length > 0 && (objects[0].ToString() == m_ConnectionId));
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
        /// Writes one value to a raw address through the multiple-register service, sending it as a
        /// decimal string rather than as hex.
        /// </summary>
        public bool WriteParameter(ushort mbAddress, string value)
        {
            bool result = false;
            ushort intvalue = 0;
            byte[] bytes = null;
            if (UInt16.TryParse(value, out intvalue))
            {
                bytes = BitConverter.GetBytes(intvalue);
            }

            if (bytes != null)
            {
                // Converting the parsed value to bytes and back returns the same number, so registerValue
                // equals intvalue. A string that does not parse as UInt16 ("abc", "-1", "70000")
                // leaves bytes null and the method returns false without any call.
                ushort registerValue = BitConverter.ToUInt16(bytes, 0);
                if (m_ServiceAvailable)
                {
                    try
                    {
                        List<string> strValues = new List<string>();
                        // For example, the input "300" is sent as the one-element list {"300"}.
                        strValues.Add(registerValue.ToString());

                        object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_MULTIPLE_PARAMETERS, new object[4]
                                    {m_ConnectionId, 
                                     mbAddress,
                                     strValues,
                                     TIME_OUT
                                     });
                        result = (objects != null && objects.Length > 0 && objects[0].ToString() == m_ConnectionId);
                    }
                    catch (Exception)
                    {
                        m_ServiceAvailable = false;
                        result = false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Writes a run of registers starting at the parameter's address, with each value sent as a
        /// decimal string.
        /// </summary>
        public bool WriteMultipleParameters(IParameter param, IList<ushort> values)
        {
            bool result = false;

            if (m_ServiceAvailable)
            {
                try
                {
                    IList<string> strValues = new List<string>();
                    // Every element of values is sent, from the parameter's address on. An empty
                    // list sends "1" instead. A null list throws and marks the service
                    // unavailable.
                    if (values.Count > 0)
                    {
                        foreach (ushort value in values)
                            strValues.Add(value.ToString());

                    }
                    else
                    {
                        strValues.Add("1");
                    }

                    object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(
                        SERVICE_WRITE_MULTIPLE_PARAMETERS, new object[4]
                                {m_ConnectionId, 
                                 BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),
                                 strValues,
                                 TIME_OUT
                                 });

                    // Success here only needs a non-empty reply; unlike the single writes, the
                    // reply's connection id is not compared.
                    result = (objects != null && objects.Length > 0);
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
        /// Converts the attribute through ConvertToUInt16, then writes it through the ushort
        /// overload, which checks availability first.
        /// </summary>
        public bool WriteParameter(IParameter param, IAttribute value)
        {
            return WriteParameter(param, ConvertToUInt16(value));
        }
        
        /// <summary>
        /// Converts the attribute through ConvertToUInt16, then sends it through the ushort
        /// overload below.
        /// </summary>
        public bool WriteCommand(IParameter param, IAttribute value)
        {
            return WriteCommand(param, ConvertToUInt16(value));
        }
        /// <summary>
        /// Sends the same request as WriteParameter(IParameter, ushort) but does not test
        /// m_ServiceAvailable first, so the call uses whatever m_ConnectionId holds; a caught
        /// exception still clears the flag.
        /// </summary>
        public bool WriteCommand(IParameter param, ushort value)
        {
            bool result = false;

            try
            {
                object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER, new object[4]
                            {m_ConnectionId, 
                             BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),
                             value.ToString("x4"),
                             TIME_OUT
                             });

                result = (objects != null && objects.Length > 0 && (objects[0].ToString() == m_ConnectionId));
            }
            catch (Exception)
            {
                m_ServiceAvailable = false;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reads the given number of registers from the parameter's address and replaces values
        /// with a new list parsed from the hex reply; like the single read, it first reconnects
        /// when the service is unavailable.
        /// </summary>
        public bool ReadMultipleParameter(IParameter param, ref List<ushort> values, ushort registers)
        {
            bool result = false;

            if (!m_ServiceAvailable)
            {
                m_ServiceAvailable = InitConnection();
            }

            if (m_ServiceAvailable)
            {
                try
                {
                    IAttribute attribute = param.GetAttribute("Value");
                    var dataType = attribute.DataType;

                    object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER, new object[4]
                                {m_ConnectionId, 
                                 BitConverter.ToUInt16(param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),
                                 registers,
                                 TIME_OUT
                                 });

                    // Without a string reply, values keeps the caller's list and the method
                    // returns false.
                    if (objects != null && objects.Length > 1 && objects[1] is string)
                    {
                        values = GetListOfValues((string)objects[1]);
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
        /// Splits the reply into four-digit hex groups, since the loop step totals four; "00010002"
        /// gives "0001" and "0002", which parse to 1 and 2. A length not divisible by four makes
        /// Substring throw, and the caller catches that and marks the service unavailable.
        /// </summary>
        private List<ushort> GetListOfValues(string mbValues)
        {
            List<string> mbs = new List<string>();
            for (var index = 0; index < mbValues.Length; index += 3, index++)
            {
                mbs.Add(mbValues.Substring(index, 4));
            }


            List<ushort> values = new List<ushort>();
            foreach (var regis in mbs)
            {
                values.Add(ushort.Parse(regis, NumberStyles.HexNumber));
            }
            return values;
        }

        /// <summary>
        /// Turns up to four hex digits into two bytes, high byte first. Padding with zeros on the
        /// left and keeping the last four digits turns "1A" into "001A" and {0x00, 0x1A}, while
        /// "12345" keeps only "2345".
        /// </summary>
        private static byte[] AsBytes(string hexString)
        {
            string strHexString = hexString;
            strHexString = "0000" + strHexString;
            string strHex = strHexString.Substring(strHexString.Length - 4, 4);
            ushort value = ushort.Parse(strHex, NumberStyles.HexNumber);
            byte[] ret_bytes = new byte[2];
            ret_bytes[0] = (byte)((value & 0xFF00) >> 8);
            ret_bytes[1] = (byte)(value & 0xFF);
            return ret_bytes;
        }
        /// <summary>
        /// Formatting as four hex digits and parsing back gives the same number, so 0x1234 becomes
        /// {0x12, 0x34}, high byte first on any platform.
        /// </summary>
        private static byte[] AsBytes(ushort hexUShort)
        {
            string strHex = hexUShort.ToString("x4");
            ushort value = ushort.Parse(strHex, NumberStyles.HexNumber);
            byte[] ret_bytes = new byte[2];
            ret_bytes[0] = (byte)((value & 0xFF00) >> 8);
            ret_bytes[1] = (byte)(value & 0xFF);
            return ret_bytes;
        }

        #endregion

    }
}
