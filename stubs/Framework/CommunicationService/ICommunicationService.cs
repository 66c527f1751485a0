// Stand-in for the framework's communication service interface (outside the project): what the drive
// services call on a product's Modbus tool (ATS48ModbusDeviceService, ZephyrModbusDeviceService).
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace CommunicationService
{
    public interface ICommunicationService
    {
        void RecheckConnection();
        void Disconnect();
        bool ReadParameter(IParameter param, ref ushort value);
        bool ReadParameter(string paramName, ref ushort value);
        bool ReadParameter(object mbAddress, ref object value);
        bool WriteParameter(IParameter param, ushort value);
        bool WriteParameter(string paramName, ushort value);
        bool WriteParameter(ushort mbAddress, string value);
        bool WriteParameter(IParameter param, IAttribute value);
        bool ReadMultipleParameter(IParameter param, ref List<ushort> values, ushort registers);
        bool ReadMultipleParameter(int add, ref List<ushort> values, ushort registers);
        bool WriteMultipleParameters(ushort add, ushort[] values, ushort nbvalue);
    }
}
