using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommunicationService;
using ParametersManager.Valorizations.Attributes;

namespace ZephyrModbusDeviceService
{
    public partial class CommunicationServiceTool : ICommunicationService
    {
        #region Public methods

        /// <summary>
        /// paramName is the register address as decimal text, as the status word is read ("256").
        /// </summary>
        public bool ReadParameter(string paramName, ref ushort value)
        {
            object reply = null;
            bool result = ReadParameter((object)paramName, ref reply);
            if (result)
            {
                value = ushort.Parse(reply.ToString(), NumberStyles.HexNumber);
            }
            return result;
        }

        /// <summary>
        /// paramName is the register address as decimal text; text that is not an address writes
        /// nothing and returns false.
        /// </summary>
        public bool WriteParameter(string paramName, ushort value)
        {
            ushort mbAddress = 0;
            return UInt16.TryParse(paramName, out mbAddress) && WriteParameter(mbAddress, value.ToString());
        }

        public bool ReadMultipleParameter(int add, ref List<ushort> values, ushort registers)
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
                    object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER, new object[4]
                                {m_ConnectionId,
                                 (ushort)add,
                                 registers,
                                 TIME_OUT
                                 });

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
        /// Sends the first nbvalue values, as decimal strings, from the register add on.
        /// </summary>
        public bool WriteMultipleParameters(ushort add, ushort[] values, ushort nbvalue)
        {
            bool result = false;

            if (m_ServiceAvailable && nbvalue > 0)
            {
                try
                {
                    IList<string> strValues = values.Take(nbvalue).Select(v => v.ToString()).ToList();
                    object[] objects = m_DeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_MULTIPLE_PARAMETERS, new object[4]
                                {m_ConnectionId,
                                 add,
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

            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The value of the attribute as the 16-bit word written to the drive: a bool gives 0 or 1,
        /// a negative number its two's complement (-1 gives 0xFFFF).
        /// </summary>
        private static ushort ConvertToUInt16(IAttribute value)
        {
            return unchecked((ushort)Convert.ToInt64(value.AsObject(), CultureInfo.InvariantCulture));
        }

        #endregion
    }
}
