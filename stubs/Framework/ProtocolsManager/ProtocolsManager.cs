// Stand-in for the framework's protocols manager (outside the project): the link to the drive that the
// devices talk through, with the communication services the project calls. It talks to the drive stand-in
// (ModbusDevice) that the frame puts on the line; there is no network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using ArchitectureLayer.Architecture;
using DD.ProtMgr.Architecture;
using ProtocolsManager.ApplicationLayers;
using ProtocolsManager.Protocols;
using ProtocolsManager.Protocols.Filters;

namespace DD.ProtMgr.Architecture
{
    public interface IProtocolsManagerPort
    {
        string GetWorkingPhysicalProtocol();
        object[] GetUserConnectionInfoAsObjects();
        object[] Connect(params object[] arguments);
        object[] Disconnect(params object[] arguments);
        object[] ExecuteCommunicationService(string serviceId, params object[] arguments);
        bool IsInTimeout();
        void LockProtocol();
        void ReleaseProtocolLock();
    }
}

namespace DD.ProtMgr.Exceptions
{
    public class ProtocolException : Exception
    {
        public ProtocolException(string message) : base(message) { }
    }
}

namespace ProtocolsManager.ApplicationLayers
{
    /// <summary>The communication services of the Modbus application layer, by id.</summary>
    public static class CommunicationServices
    {
        public const string ReadParameter = "READ_PARAMETER";
        public const string WriteParameter = "WRITE_PARAMETER";
        public const string WriteMultipleParameters = "WRITE_MULTIPLE_PARAMETERS";
        public const string Identification = "STIE_IDENTIFICATION";
    }
}

namespace ProtocolsManager.Protocols.Filters
{
    /// <summary>The device identification objects a request asks for (basic: vendor, product, revision).</summary>
    public enum IdentificationCategory
    {
        Basic = 1
    }
}

namespace ProtocolsManager.Architecture
{
    /// <summary>
    /// Its module-list entry gives the working protocol and the user's connection info (the slave
    /// address): &lt;Brick ... protocol="..." slave="1"/&gt;. Connect opens a connection to the drive on the line
    /// (Device) when it answers at that address; the services run on an open connection's id.
    /// </summary>
    public class ProtocolsManagerBrick : Brick, IProtocolsManagerPort
    {
        private readonly List<string> connections = new List<string>();
        private string protocol;
        private byte slave;
        private bool timedOut;
        private readonly object line = new object();

        /// <summary>The drive on the line, or null.</summary>
        public ModbusDevice Device { get; set; }

        protected override void Loading(XmlDocument doc)
        {
            protocol = doc.DocumentElement.GetAttribute("protocol");
            slave = byte.Parse(doc.DocumentElement.GetAttribute("slave"));
        }

        public string GetWorkingPhysicalProtocol() { return protocol; }
        public object[] GetUserConnectionInfoAsObjects() { return new object[] { slave }; }
        public bool IsInTimeout() { return timedOut; }

        /// <summary>{ byte slave, int timeout } -> { connection id }, or null when nothing answers.</summary>
        public object[] Connect(params object[] arguments)
        {
            timedOut = Device == null || Device.Address != (byte)arguments[0];
            if (timedOut)
                return null;
            string id = Guid.NewGuid().ToString();
            lock (connections)
                connections.Add(id);
            return new object[] { id };
        }

        /// <summary>{ connection id, int timeout } -> { connection id }, or null for an unknown id.</summary>
        public object[] Disconnect(params object[] arguments)
        {
            lock (connections)
                return connections.Remove(arguments[0] as string) ? new object[] { arguments[0] } : null;
        }

        /// <summary>Keeps the line for the calling thread until it releases it: the services of other threads wait.</summary>
        public void LockProtocol() { Monitor.Enter(line); }
        public void ReleaseProtocolLock() { Monitor.Exit(line); }

        /// <summary>
        /// Runs a service on an open connection; null when the id is unknown, the drive does not answer or
        /// refuses (a register it has not).
        /// </summary>
        public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
        {
            lock (line)
                return Execute(serviceId, arguments);
        }

        private object[] Execute(string serviceId, object[] arguments)
        {
            string id = arguments[0] as string;
            bool open;
            lock (connections)
                open = id != null && connections.Contains(id);
            if (!open)
                return null;
            timedOut = Device == null;
            if (timedOut)
                return null;
            switch (serviceId)
            {
                case CommunicationServices.ReadParameter:
                    int address = Convert.ToInt32(arguments[1]);
                    string text = "";
                    for (int i = 0; i < Convert.ToInt32(arguments[2]); i++)
                    {
                        ushort value;
                        if (!Device.Read(address + i, out value))
                            return null;
                        text += value.ToString("X4");
                    }
                    return new object[] { id, text };
                case CommunicationServices.WriteParameter:
                    return Device.Write(Convert.ToInt32(arguments[1]), ushort.Parse((string)arguments[2], NumberStyles.HexNumber)) ? new object[] { id } : null;
                case CommunicationServices.WriteMultipleParameters:
                    IList<string> values = (IList<string>)arguments[2];
                    for (int i = 0; i < values.Count; i++)
                        if (!Device.Write(Convert.ToInt32(arguments[1]) + i, ushort.Parse(values[i])))
                            return null;
                    return new object[] { id };
                case CommunicationServices.Identification:
                    // Reply of a device identification request: id, object category, conformity level, more
                    // follows, next object, number of objects, then the objects as { object id, value }.
                    return new object[] { id, arguments[1], (byte)IdentificationCategory.Basic, false, (byte)0, (byte)Device.Identification.Count, Device.Identification.ToList() };
                default:
                    return null;
            }
        }
    }
}

namespace ProtocolsManager.Protocols
{
    /// <summary>
    /// Stand-in for a drive on the Modbus line: its slave address, its registers (which keep what is
    /// written) and its identification objects, read from a file:
    /// &lt;Device address="1"&gt;&lt;Identification&gt;&lt;Object id value/&gt;...&lt;/Identification&gt;&lt;Register address value/&gt;...&lt;/Device&gt;
    /// (a value in decimal, or in hexadecimal after 0x).
    /// </summary>
    public class ModbusDevice
    {
        private readonly Dictionary<int, ushort> registers = new Dictionary<int, ushort>();

        public byte Address { get; private set; }
        public List<string[]> Identification { get; private set; }

        public static ModbusDevice Load(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            ModbusDevice device = new ModbusDevice { Address = byte.Parse(doc.DocumentElement.GetAttribute("address")) };
            device.Identification = doc.DocumentElement.SelectNodes("Identification/Object").Cast<XmlElement>()
                .Select(o => new[] { o.GetAttribute("id"), o.GetAttribute("value") }).ToList();
            foreach (XmlElement register in doc.DocumentElement.SelectNodes("Register"))
            {
                string value = register.GetAttribute("value");
                device.registers[int.Parse(register.GetAttribute("address"))] = value.StartsWith("0x")
                    ? ushort.Parse(value.Substring(2), NumberStyles.HexNumber) : ushort.Parse(value);
            }
            return device;
        }

        /// <summary>False for a register the drive has not.</summary>
        public bool Read(int address, out ushort value)
        {
            lock (registers)
                return registers.TryGetValue(address, out value);
        }

        /// <summary>False for a register the drive has not.</summary>
        public bool Write(int address, ushort value)
        {
            lock (registers)
            {
                if (!registers.ContainsKey(address))
                    return false;
                registers[address] = value;
                return true;
            }
        }
    }
}

namespace ProtocolsManager.Xml { internal class Imported { } }
