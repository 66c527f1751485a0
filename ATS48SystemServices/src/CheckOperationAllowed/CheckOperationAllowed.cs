/*
 * Decides whether operations on the drive may go ahead. It opens a connection, reads one drive
 * parameter to detect the fault state, and returns true at once when there is no fault. In the
 * fault state the user sees a modal dialog, and the result is true only if they choose factory
 * settings and the parameter write that follows succeeds. DoExecute calls the private steps in a
 * fixed order (InitFlags, Connect, IsDriveInFault, DefaultCFFTreatment), and they share the
 * connection id in m_ConnectionId, which Disconnect releases in a finally block. The result is a
 * one-element array holding a bool.
 */
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Kernel;
using System.Windows.Forms;
using ProtocolsManager.Architecture;
using System.Globalization;

namespace ATS48SystemServices.CheckOperationAllowed
{    
    /// <summary>
    /// This service checks if operations on the drive are allowed.
    /// If the drive is in CFF (Fault), the user is asked whether the factory settings should be restored;
    /// the returned value is true only if the factory settings were restored successfully.
    /// </summary>
    public class CheckOperationAllowed : SynchronousService
    {
        private const string SERVICE_ID = "CheckOperationAllowed";

        /// <summary>
        /// Owner brick cast once in the constructor; it supplies the protocols manager, the dialog
        /// owner and the kernel error notification.
        /// </summary>
        protected SystemDeviceBrick m_SystemDevice = null;
        /// <summary>
        /// Connection id shared by every step: empty before Connect, the id string after a
        /// successful Connect, and null after a failed Connect or a successful Disconnect.
        /// </summary>
        protected string m_ConnectionId = string.Empty;
        /// <summary>
        /// Timeout argument passed to each protocol call in this class.
        /// </summary>
        protected const int TIME_OUT = 4000;
        /// <summary>
        /// Compared with the working physical protocol id to decide how Connect chooses the
        /// connection address.
        /// </summary>
        private string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private bool m_DriveInFault = false;

        public CheckOperationAllowed(IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            m_SystemDevice = (SystemDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = false;

            // Clears the state left by an earlier run, since the same instance can be executed
            // again.
            InitFlags();
            // If Connect fails, nothing else runs, no Disconnect is attempted and the result stays
            // false.
            if (Connect())
            {
                try
                {
                    if (IsDriveInFault())
                    {
                        result = DefaultCFFTreatment();
                    }
                    else
                    {
                        result = true;
                    }
                }
                finally
                {
                    // Runs even if the fault check or the dialog throws, so the connection opened
                    // above is released in every case that reached this try.
                    Disconnect();
                }
            }
            return new object[] { result };
        }

        private void InitFlags()
        {
            m_ConnectionId = string.Empty;
            m_DriveInFault = false;
        }

        private bool DefaultCFFTreatment()
        {
            bool result = false;


            CheckOperationDialog.ModalResult ask = CheckOperationDialog.ShowModal(m_SystemDevice);
            // Any other dialog answer leaves the result false without writing to the drive.
            if (ask == CheckOperationDialog.ModalResult.mrFactorySettings)
            {
                result = ResetFCSParameter();
                if (!result)
                {
                    m_SystemDevice.Kernel.ServicesManager.NotifyError(ErrorLevel.Failed, "Factory setting Failed");
                }
            }

            return result;
        }

        private bool ResetFCSParameter()
        {
            bool bResult = false;

            // Without an open connection no write is attempted and false is returned.
            if (!string.IsNullOrEmpty(m_ConnectionId))
            {
                IList<string> parameters = new List<string>() { "1" };

                // Writes the single value "1" starting at parameter address 130 (53 + 77); any
                // non-null reply counts as success and its content is not inspected.
                object[] objectsReadResult = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("WRITE_MULTIPLE_PARAMETERS", new object[] { m_ConnectionId, 53 + 77, parameters, TIME_OUT });
                if (objectsReadResult != null)
                {
                    bResult = true;
                }
            }
            return bResult;
        }

        private bool Connect()
        {
            bool bResult = false;
            if (m_SystemDevice != null)
            {
                object[] objectResult;
                string devString = m_SystemDevice.protocolsManager.GetWorkingPhysicalProtocol();

                // On this protocol the address is the first entry of the user connection info,
                // cast to byte; on every other protocol the fixed address 127 is used.
                if (devString == MODBUS_SL_ID)
                {
                    object[] objUserConnectionInfoAsObjects = m_SystemDevice.protocolsManager.GetUserConnectionInfoAsObjects();
                    objectResult = m_SystemDevice.protocolsManager.Connect(new object[] { (byte)objUserConnectionInfoAsObjects[0], TIME_OUT });
                }
                else
                {
                    objectResult = m_SystemDevice.protocolsManager.Connect(new object[] { (byte)127, TIME_OUT });
                }

                if (objectResult != null && objectResult.Length > 0)
                {
                    m_ConnectionId = (string)objectResult[0];
                    bResult = true;
                }
                else
                {
                    // Null rather than empty, so Disconnect sees there is nothing to close.
                    m_ConnectionId = null;
                }
            }
            return bResult;
        }

        private bool IsDriveInFault()
        {
            bool isInFault = false;

            // Reads one value at address 0x117; the second element of the reply carries it as a
            // hexadecimal string.
            object[] adcodeResult = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("READ_PARAMETER", new object[] { m_ConnectionId, 0x117, 1, TIME_OUT }); 
            if (adcodeResult != null)
            {
                if (adcodeResult[1] is string)
                {
                    uint value;
                    // Example: a reply of "15" parses to 0x15 and marks the fault; a non-string,
                    // unparsable or different value leaves the result false.
                    if (uint.TryParse((string)adcodeResult[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out value))
                    {
                        if (value == 0x15)
                        {
                            isInFault = true;
                        }
                    }
                }
            }
            return isInFault;
        }

        private void Disconnect()
        {
            if (m_SystemDevice != null && m_ConnectionId != null)
            {
                object[] objectResult = m_SystemDevice.protocolsManager.Disconnect(new object[] { m_ConnectionId, TIME_OUT });
                // update the connection state
                if (objectResult != null)
                {
                    // Cleared only when the disconnect call returns a reply; on a null reply the
                    // id is kept.
                    m_ConnectionId = null;
                }
            }
        }
    }
}
