/*
 * Checks that the drive on the bus matches the drive reference configured in the project.
 * DoExecute returns { identificationSuccess, isDrivePresent }. With no sub-devices it returns {
 * true, false } without communicating. Otherwise it connects through the protocols manager and
 * reads the drive reference with the identification communication service. It always disconnects
 * in a finally block, then compares the reference with the project attribute. Connect and
 * Disconnect share the connectionId field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using DD.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Texts;
using ParametersManager.Valorizations.Attributes;

namespace ATS48SystemServices.Identification
{
    [DefaultService(true)]
    class CheckPhysicalTopology : SynchronousService
    {
        private const string SERVICE_ID = "CheckPhysicalTopology";

        private readonly SystemDeviceBrick systemDevice;
        private string connectionId;

        private List<string> topologyPaths;
        private string driveReference;
        
        
        private string projectReference;

        public CheckPhysicalTopology(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = (SystemDeviceBrick)serviceOwner;
        }
        protected override object[] DoExecute(params object[] arguments)
        {
            bool identificationSuccess = false;
            bool isDrivePresent = false;

            topologyPaths = new List<string>();

            //the jettuery function discover topoly returns true even if the drive is not connected
            //to ease the identification sequence, the drive is systematically connected if a topo
            //is present on the bus

            if (systemDevice.SubDevices.Count != 0)
            {
                isDrivePresent = true;
                identificationSuccess = CompareDriveToDeviceTopo();

            }
            else
            {
                // No sub-device means success with no drive, and no error is notified.
                return new object[] { true, false };
            }

            if (!identificationSuccess)
            {
                // This fires both for a real mismatch and for a failed connection or read, since
                // both leave the comparison unequal.
                kernel.ServicesManager.NotifyError(ErrorLevel.Failed, Properties.Resources.Message_DeviceMismatch);
            }

            return new object[] { identificationSuccess , isDrivePresent };

        }

        private bool CompareDriveToDeviceTopo()
        {
            bool result = false;

            driveReference = null;
            connectionId = Connect();
            if (connectionId != null)
            {
                try
                {
                    // Only a result with exactly seven elements is used. Element 6 must be a
                    // List<string[]>, and the reference is field 1 of record 2; fewer records
                    // throw after the finally block disconnects.
                    object[] serviceResult = systemDevice.protocolsManager.ExecuteCommunicationService("STIE_IDENTIFICATION", new object[] { connectionId, (byte)1, 4000 });

                    if ((serviceResult != null) && (serviceResult.Length == 7))
                    {                        
                        List<string[]> records = (List<string[]>)serviceResult[6];
                        string[] record = records[2];
                        driveReference = record[1]; //get the drive reference from drive
                    }
                }
                finally
                {
                    // The finally block guarantees the disconnect even when the cast or indexing
                    // above throws.
                    Disconnect();
                }
            }
            else
            {
                // After this error the comparison still runs with a null drive reference, so
                // DoExecute adds a mismatch error as well.
                kernel.ServicesManager.NotifyError(ErrorLevel.Failed, Properties.Resources.Message_ConnectionError);
            }
            // driveReference stays null if this read fails, so an earlier read cannot match.
            projectReference = GetProjectReference(); //get the project reference from the software
            
            // String.Compare is culture-sensitive and returns 0 when both arguments are null; one
            // null side never matches.
            int compare = String.Compare(driveReference, projectReference);
            
            if (compare == 0)
                result = true;

            return result;
        }

        //return the value of the attribute
        private string GetProjectReference()
        {
            // Reads the reference stored in the project's topology parameters.
            IAttribute attribute = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference");
            return attribute.AsString(); //return the drive reference from project
        }

        private void Disconnect()
        {
            if ((systemDevice != null) && (connectionId != null))
            {
                // connectionId is cleared only when Disconnect returns a non-null result;
                // otherwise the id stays set.
                if (systemDevice.protocolsManager.Disconnect(new object[] { connectionId, 4000 }) != null)
                {
                    connectionId = null;
                }
            }
        }

        private string Connect()
        {
            if (systemDevice != null)
            {
                object[] serviceResult = null;
                string physicalProtocol = systemDevice.protocolsManager.GetWorkingPhysicalProtocol();
                // On this physical protocol the address comes from the first user connection
                // entry; every other protocol uses address 127.
                if (physicalProtocol == "59629a40-285f-11db-a98b-0800200c9a66")
                {
                    object[] users = systemDevice.protocolsManager.GetUserConnectionInfoAsObjects();
                    // The unboxing cast requires users[0] to be a boxed byte, otherwise it throws
                    // InvalidCastException.
                    serviceResult = systemDevice.protocolsManager.Connect(new object[] { (byte)users[0], 4000 });
                }
                else
                {
                    serviceResult = systemDevice.protocolsManager.Connect(new object[] { (byte)127, 4000 });
                }

                // The first result element is taken as the connection id; a null or empty result
                // leaves connectionId null, which the caller reports as a connection error.
                if ((serviceResult != null) && (serviceResult.Length > 0))
                {
                    connectionId = (string)serviceResult[0];
                }
                else
                {
                    connectionId = null;
                }
            }
            return connectionId;
        }

        
    }
}
