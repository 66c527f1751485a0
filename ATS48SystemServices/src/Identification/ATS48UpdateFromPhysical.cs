/*
 * Identifies the connected drive over the working protocol and copies what it reads into the drive
 * identification attributes of the project. UpdateTopologyData connects, sends an identification
 * request, then chains the firmware, product, control-board and power-board reads, each only if
 * the previous one succeeded. Once past the connection step, it calls Disconnect before returning
 * the combined result. The connection id in msconnectionId is shared by every read through
 * ReadParameter. pathOfDriveIdentification, chosen from IsTopologyMatch before any write, is the
 * prefix UpdateInformationToProject uses. Each step is also traced to a text log, and
 * identification continues even if the log cannot be created.
 */
using System;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ArchitectureLayer.Architecture.Attributes;
using ProtocolsManager.ApplicationLayers;
using ProtocolsManager.Architecture;
using System.IO;

namespace ATS48SystemServices.Identification
{
    /// <summary>
    /// Registered as a default service under the id UpdateTopologyFromPhysical, which is passed to
    /// the base constructor.
    /// </summary>
    [DefaultServiceAttribute(true)]
    public class ATS48UpdateFromPhysical : UpdateTopologyFromPhysical
    {
        /// <summary>
        /// Connection id set in UpdateTopologyData and used by every ReadParameter call.
        /// </summary>
        string msconnectionId;
        /// <summary>
        /// Identification prefix: the Drive_Temp configuration when the topology does not match,
        /// Drive_Current when it does.
        /// </summary>
        private string pathOfDriveIdentification;

        public ATS48UpdateFromPhysical(IDeviceBrick serviceOwner) : base("UpdateTopologyFromPhysical", serviceOwner)
        {           
        }

        public override bool UpdateTopologyData(object[] updateTopoArguments)
        {
            StreamWriter wr = null;
            // Errors creating the log file are swallowed; every later write checks wr for null, so
            // identification runs the same without the log.
            try
            {
                wr = new StreamWriter("c:\\ident.txt", false);
            }
            catch (Exception)
            {
            }
            if (wr != null)
                wr.WriteLine("***  Ident of ATS48  ***");

            if (wr != null)
                wr.WriteLine("Date : " + DateTime.Now.ToString());

            if (wr != null)
            {
                wr.Write("Check protocol modbus : ");
            }
            // Identification is attempted on one physical protocol only; on any other, the method
            // returns false without connecting.
            if (this.protocolsManager.GetWorkingPhysicalProtocol() != "59629a40-285f-11db-a98b-0800200c9a66")
            {
                if (wr != null)
                    wr.WriteLine("Ko !!");
                if (wr != null)
                    wr.Close();
                return false;
            }
            else
                if (wr != null)
                    wr.WriteLine("Ok");

            if (wr != null)
            {
                wr.Write("GetUserConnectionInfoAsObjects : ");
            }
            bool bIdent = false;
            object[] objectResult;
            object[] objUserConnectionInfoAsObjects = this.protocolsManager.GetUserConnectionInfoAsObjects();
            if (objUserConnectionInfoAsObjects.Length != 0)
            {
                if (wr != null)
                    wr.WriteLine("Ok");

                if (wr != null)
                {
                    wr.Write("Connect : ");
                }
                // The first user connection info entry, cast to byte, is the address; the timeout
                // here is 30000, longer than the 4000 used by later requests.
                objectResult = this.protocolsManager.Connect(new object[2] { (byte)objUserConnectionInfoAsObjects[0], 30000 });
                if (objectResult != null)
                {
                    if (objectResult.Length > 0)
                        msconnectionId = (string)objectResult[0];
                    else
                    {
                        if (wr != null)
                            wr.WriteLine("Ko !!");
                        if (wr != null)
                            wr.Close();
                        return false;
                    }
                }
                else
                {
                    if (wr != null)
                        wr.WriteLine("Ko !!");
                    if (wr != null)
                        wr.Close();
                    return false;
                }
            }
            else
                if (wr != null)
                    wr.WriteLine("Ko !!");
            if (wr != null)
                wr.WriteLine("Ok");

            // Chosen before any write, since UpdateInformationToProject puts this path in front of
            // every attribute name.
            if (!this.IsTopologyMatch)
            {
                pathOfDriveIdentification = "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|";
            }
            else
            {
                pathOfDriveIdentification = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";
            }


            if (wr != null)
            {
                wr.Write("IDENTITIFICATION_SERVICEID : ");
            }
            // The reply must have exactly seven elements; GetDeviceInformation reads the per-card
            // string arrays from element 6.
            object[] identification = this.protocolsManager.ExecuteCommunicationService("STIE_IDENTIFICATION", new object[] { msconnectionId, (byte)0x01, 4000 });
            if (identification == null || identification.Length != 7)
            {
                if (wr != null)
                    wr.WriteLine("Ko !!  null or length != 7 !");
                bIdent = false;
            }
            else
            {
                if (wr != null)
                    wr.WriteLine("Ok");

                if (wr != null)
                {
                    wr.Write("GetDeviceFirmware : ");
                }
                // Each following step runs only while bIdent is still true, so the first failure
                // skips the rest, while the log still records each step's result.
                bIdent = this.GetDeviceFirmware();
                if (wr != null)
                    wr.WriteLine(bIdent);

                if (wr != null)
                    wr.WriteLine("GetDeviceInformation : ");
                if (bIdent)
                    bIdent = this.GetDeviceInformation(identification, wr);
                if (wr != null)
                    wr.WriteLine("=> result : " + bIdent);

                if (wr != null)
                {
                    wr.Write("GetControlBoardInfo : ");
                }
                if (bIdent)
                    bIdent = this.GetControlBoardInfo();
                if (wr != null)
                    wr.WriteLine(bIdent);
                if (wr != null)
                {
                    wr.Write("GetDeviceInformation : ");
                }
                if (bIdent)
                    bIdent = this.GetPowerBoardInfo();
                if (wr != null)
                    wr.WriteLine(bIdent);
            }
            // Runs after the identification steps whatever their outcome; the earlier returns
            // leave before this point.
            this.protocolsManager.Disconnect(new object[2] { msconnectionId, 4000 });
            if (wr != null)
                wr.Close();
            return bIdent;
        }

        /// <summary>
        /// Reads the control-board serial number from registers 1526 and 1527 and writes it to
        /// Drive_Internal Card 1 Info.Serial number.
        /// </summary>
        private bool GetControlBoardInfo()
        {
            bool res = true;

            object[] reply;

            string str = "XX X0 ";
            string registerDigits = "";

            foreach (ushort address in new ushort[] { 1526, 1527 })
            {
                reply = this.ReadParameter(address);
                if (reply != null && reply.Length == 2)
                {
                    // The second element of each reply is appended as text; a failed read stops
                    // the loop and makes the method return false.
                    registerDigits += reply[1];
                }
                else
                {
                    res = false;
                    break;
                }
            }
            // Example: readings "1234" and "5678" give "12345678", which is formatted as "XX X0 12
            // 345 678", 16 characters, so it passes the length check.
            if (registerDigits.Length.Equals(8))
            {
                str = str + registerDigits[0] + registerDigits[1] + " " + registerDigits[2] + registerDigits[3] + registerDigits[4] + " " + registerDigits[5] + registerDigits[6] + registerDigits[7];

                if (str.Length <= 16)
                    this.UpdateInformationToProject("ATB#Drive_Internal Card 1 Info.Serial number", str);
            }
            return res;
        }
        /// <summary>
        /// Works like GetControlBoardInfo but reads registers 1547 and 1548 and writes
        /// Drive_Internal Card 2 Info.Serial number.
        /// </summary>
        private bool GetPowerBoardInfo()
        {
            bool res = true;

            string str = "XX X0 ";
            object[] reply;
            string registerDigits = "";


            foreach (ushort address in new ushort[] { 1547, 1548 })
            {
                reply = this.ReadParameter(address);
                if (reply != null && reply.Length == 2)
                {
                    registerDigits += reply[1];
                }
                else
                {
                    res = false;
                    break;
                }
            }
            if (registerDigits.Length.Equals(8))
            {
                str = str + registerDigits[0] + registerDigits[1] + " " + registerDigits[2] + registerDigits[3] + registerDigits[4] + " " + registerDigits[5] + registerDigits[6] + registerDigits[7];

                if (str.Length <= 16)
                    this.UpdateInformationToProject("ATB#Drive_Internal Card 2 Info.Serial number", str);
            }
            return res;
        }

        private bool GetDeviceFirmware()
        {
            // Reads register 4501; element 1 of the reply holds the value.
            object[] firmwareVersion = this.ReadParameter(4501);

            if (firmwareVersion != null && firmwareVersion.Length > 1)
            {
                string firmvers = firmwareVersion[1].ToString();
                if (firmvers.Length >= 4)
                {
                    // Example: "1103" formats as V1.1IE03, while the three attributes below
                    // receive the fixed string V1.1IEXX.
                    firmvers = string.Format("V{0}.{1}IE{2}", firmvers.Substring(0, 1), firmvers.Substring(1, 1), firmvers.Substring(2, 2));
                    this.UpdateInformationToProject("ATB#Drive_Firmware Version", "V1.1IEXX");

                    this.UpdateInformationToProject("ATB#Drive_Internal Card 1 Info.Version", "V1.1IEXX");

                    this.UpdateInformationToProject("ATB#Drive_Internal Card 2 Info.Version", "V1.1IEXX");
                }
            }
            else return false;
            // A reply value of fewer than four characters writes nothing and still returns true.
            // Only a missing or too short reply returns false.
            return true;
        }

        /// <summary>
        /// Reads one value at the given address over the shared connection with a 4000 timeout;
        /// callers take the value from element 1 of the reply.
        /// </summary>
        protected object[] ReadParameter(ushort address)
        {
            return this.protocolsManager.ExecuteCommunicationService("READ_PARAMETER", new object[] { msconnectionId, address, 1, 4000 });
        }

        /// <summary>
        /// This method reads the product serial number of the connected device and takes
        /// the product reference and the vendor name from the identification result.
        /// We store these information into temporary project items
        /// </summary>
        private bool GetDeviceInformation(object[] identification, StreamWriter wr)
        {
            // Element 6 of the identification reply is a list of string arrays: entry 0 holds the
            // vendor name and entry 2 the reference, each at index 1.
            List<string[]> forAllCards = (List<string[]>)identification[6];
            bool res = true;
            string[] deviceReference = forAllCards[2];
            string str_deviceReference = deviceReference[1];
            string[] deviceVendorName = forAllCards[0];
            string str_vendorName = deviceVendorName[1];
            object[] reply;
            string str = "XX X0 ";
            string registerDigits = "";
            // The product serial number comes from registers 1555 and 1556 and is assembled the
            // same way as the board serial numbers.
            foreach (ushort address in new ushort[] { 1555, 1556 })
            {
                reply = this.ReadParameter(address);
                if (reply != null && reply.Length == 2)
                {
                    registerDigits += reply[1];
                }
                else
                {
                    res = false;
                    break;
                }
            }
            if (registerDigits.Length.Equals(8))
            {
                str = str + registerDigits[0] + registerDigits[1] + " " + registerDigits[2] + registerDigits[3] + registerDigits[4] + " " + registerDigits[5] + registerDigits[6] + registerDigits[7];
                if (wr != null)
                    wr.WriteLine("  Serial number : " + str);

                if (str.Length <= 16)
                    this.UpdateInformationToProject("ATB#Drive_Product serial number", str);
                else if (wr != null)
                    wr.WriteLine("  Error, serial number length should be less or egal than 16  !!!!");

                // Reference and vendor name are written only when the serial number read produced
                // eight digits.
                this.UpdateInformationToProject("ATB#Drive_Reference", str_deviceReference);
                if (wr != null)
                    wr.WriteLine("  deviceReference : " + str_deviceReference);


                this.UpdateInformationToProject("ATB#Drive_Vendor name", str_vendorName);
                if (wr != null)
                    wr.WriteLine("  vendorName : " + str_vendorName);

            }

            return res;
        }


        private void UpdateInformationToProject(string attributeName, object value)
        {
            // A path that resolves to no attribute is skipped silently, so a wrong attribute name
            // raises no error.
            ParametersManager.Valorizations.Attributes.IAttribute att = this.parametersManager.GetAttribute(pathOfDriveIdentification + attributeName);
            if (att != null)
            {
                att.ChangeFrom(this, value);
            }
        }


    }
}
