/*
 * Reads and writes drive parameters through a communication service obtained per device, and
 * reports progress. GetCommunicationServiceInstance must succeed before any transfer method, since
 * those use the communication field without checking it. Bulk uploads and downloads group
 * parameters by their mbAddress attribute into runs of consecutive addresses, each at most 29
 * words, and move each run in one multiple read or write. Writes that change settings are wrapped
 * in Lock and Unlock, which set and clear the CMI_LOCK bit of the CMI word, and can be kept
 * through SaveToEEPROM. Progress goes to an Int16 status attribute and, when a title is given, to
 * an OnProgress event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using RENLAVO.SysDev.Architecture;
using ATS48ParameterManager;

namespace ATS48DriveV1Services.Common
{
    /// <summary>
    /// Helper used to read and write parameters on the device.
    /// </summary>
    public class TransfertTool
    {
        #region Constants

        public const int _UserChoiceIndex = 0;
        protected const string TITLE_ATTRIBUTE_NAME = "title";
        protected const string PERCENT_ATTRIBUTE_NAME = "percent";
        private const string _FunctionNameDisplayComplexDialogBox = "DisplayComplexDialogBox";
        private const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";
        private const string _TransferInterruptionDangerScreenGuiId = "TransferInterruptionDangerScreen";

        #endregion

        #region Member variables

        /// <summary>
        /// Receives every progress percentage as a string from NotifyProgress.
        /// </summary>
        protected Int16Attribute progressBarValueAttribute;
        protected readonly DeviceBrick systemDevice;
        protected readonly IDeviceBrick device;
        /// <summary>
        /// One XML document reused for every OnProgress event; NotifyProgress overwrites its title
        /// and percent attributes before each send.
        /// </summary>
        protected XmlElement onProgressElement;
        protected XmlDocument progressDocument;
        protected IParameter CMI_Param;
        /// <summary>
        /// The CMI word written by the last successful Lock, or the word last sent by Unlock.
        /// </summary>
        protected ushort previousCMI;
        protected IParameter ETA_Param;
        protected IParameter ETI_Param;
        /// <summary>
        /// Null until GetCommunicationServiceInstance succeeds, and null again after Disconnect.
        /// </summary>
        protected CommunicationService.ICommunicationService communicationService;
        protected IATS48ParameterManagerPort ATS48ParamMng;

        #endregion

        #region Constructor

        /// <summary>
        /// The tool of a service: its device, the root device, the device's parameters and the
        /// status-bar progress attribute that the service also sets.
        /// </summary>
        public TransfertTool(IDeviceBrick device, DeviceBrick systemDevice, IATS48ParameterManagerPort parameterManager, Int16Attribute progressBarValueAttribute)
        {
            this.device = device;
            this.systemDevice = systemDevice;
            ATS48ParamMng = parameterManager;
            this.progressBarValueAttribute = progressBarValueAttribute;
            progressDocument = new XmlDocument();
            // The root and both attributes are created once here, so NotifyProgress can index the
            // attributes by name without creating them.
            onProgressElement = (XmlElement)progressDocument.AppendChild(progressDocument.CreateElement("OnProgress"));
            onProgressElement.SetAttribute(TITLE_ATTRIBUTE_NAME, "");
            onProgressElement.SetAttribute(PERCENT_ATTRIBUTE_NAME, "");
        }

        #endregion

        #region Properties

        public CommunicationService.ICommunicationService CommunicationService
        {
            get { return communicationService; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Asks the factory only on the first call or after Disconnect; returns false when the
        /// factory gave no service.
        /// </summary>
        public bool GetCommunicationServiceInstance()
        {
            if (communicationService == null)
            {
                communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(device);
            }
            return communicationService != null;
        }

        /// <summary>
        /// The field is cleared in every case, so the next GetCommunicationServiceInstance asks the
        /// factory again.
        /// </summary>
        public void Disconnect()
        {
            if (communicationService != null)
            {
                communicationService.Disconnect();
            }
            communicationService = null;
        }

        /// <summary>
        /// An empty title turns off progress reporting in UploadListByMultipleRead.
        /// </summary>
        public bool LaunchUploadFromGroup(IGroup group)
        {
            return LaunchUploadFromGroup(group, "");
        }

        public bool LaunchUploadFromGroup(IGroup group, string progressTitle)
        {
            IList<IParameter> parameters = group.GetParameters();
            return UploadListByMultipleRead(parameters, progressTitle);
        }

        /// <summary>
        /// Read the parameters by blocks of consecutive modbus addresses.
        /// </summary>
        public bool UploadListByMultipleRead(IList<IParameter> parameters, string progressTitle)
        {
            bool result = true;
            // A null or empty list returns false, so an empty group counts as a failed upload.
            if (parameters == null || parameters.Count < 1)
                return false;

            // The first pass finds the highest mbAddress; the arrays get that size plus one so an
            // address can serve as an index. An address that does not parse counts as 0.
            int count = parameters.Count;
            int addressCount = 0;
            ushort index;
            int address;
            for (index = 0; index < count; index++)
            {
                address = 0;
                int.TryParse(parameters[index].GetAttribute("mbAddress").AsString(), out address);
                if (addressCount < address)
                    addressCount = address;
            }
            addressCount++;

            List<ushort> readValues = new List<ushort>();
            // values and usedAddresses are indexed by mbAddress, not by position in the list.
            ushort[] values = new ushort[addressCount];
            bool[] usedAddresses = new bool[addressCount];
            int blockStart = -1;
            ushort blockSize = 0;

            for (ushort paramIndex = 0; paramIndex < count; paramIndex++)
            {
                ushort paramAddress = 0;
                ushort.TryParse(parameters[paramIndex].GetAttribute("mbAddress").AsString(), out paramAddress);
                usedAddresses[paramAddress] = true;
            }

            // Builds runs: a run starts at a used address and ends at the first unused one, or
            // when it reaches 29 words. Example: used addresses 3, 4, 5 and 8 give addressCount 9;
            // address 6 closes a 3-word read from 3, and the run at 8 is still open when the loop
            // ends.
            for (int currentAddress = 0; currentAddress < addressCount; currentAddress++)
            {
                if (blockStart == -1)
                {
                    if (usedAddresses[currentAddress])
                    {
                        blockStart = currentAddress;
                        blockSize++;
                    }
                }
                else
                {
                    if (usedAddresses[currentAddress])
                        blockSize++;

                    if (!usedAddresses[currentAddress] || blockSize == 29)
                    {
                        // Any failed read returns false at once, before any parameter value has
                        // been changed.
                        result = communicationService.ReadMultipleParameter(blockStart, ref readValues, blockSize);
                        if (!result)
                            return false;

                        for (ushort offset = 0; offset < blockSize; offset++)
                        {
                            // readValues holds the run's words in address order, copied into
                            // values from blockStart on.
                            values[offset + blockStart] = readValues[offset];
                        }
                        blockStart = -1;
                        blockSize = 0;
                    }
                }
            }

            // A run still open after the scan, one reaching the last address, is read here; in the
            // example above, 1 word from address 8.
            if (blockSize != 0)
            {
                result = communicationService.ReadMultipleParameter(blockStart, ref readValues, blockSize);
                if (!result)
                    return false;

                for (ushort offset = 0; offset < blockSize; offset++)
                {
                    values[offset + blockStart] = readValues[offset];
                }
            }

            // The third pass pushes each word into the parameter's Value attribute by its address.
            // Progress uses the zero-based index, so 4 parameters report 0, 25, 50 and 75.
            for (ushort paramIndex = 0; paramIndex < count; paramIndex++)
            {
                IParameter parameter = parameters[paramIndex];
                IAttribute valueAttribute = parameter.GetAttribute("Value");
                IAttribute addressAttribute = parameter.GetAttribute("mbAddress");
                int paramAddress = 0;
                int.TryParse(addressAttribute.AsString(), out paramAddress);
                if (valueAttribute != null)
                {
                    valueAttribute.ChangeFrom(this, values[paramAddress]);
                }
                if (progressTitle != "")
                {
                    NotifyProgress(progressTitle, (uint)count, paramIndex);
                }
            }
            return result;
        }

        /// <summary>
        /// Write the parameters of the group by blocks of consecutive modbus addresses.
        /// </summary>
        public bool LaunchDownloadFromGroup(IGroup group, string progressTitle)
        {
            bool result = true;
            IList<IParameter> parameters = group.GetParameters();
            // An empty group returns false before locking, so nothing is sent to the device.
            if (parameters == null || parameters.Count < 1)
                return false;

            int count = parameters.Count;
            // Locks before any write. If locking fails, nothing is written; once locked, a failed
            // write still unlocks.
            result = Lock();
            if (!result)
                return false;

            int addressCount = 0;
            ushort index;
            int address;
            for (index = 0; index < count; index++)
            {
                address = 0;
                int.TryParse(parameters[index].GetAttribute("mbAddress").AsString(), out address);
                if (addressCount < address)
                    addressCount = address;
            }
            addressCount++;

            ushort[] values = new ushort[addressCount];
            bool[] usedAddresses = new bool[addressCount];
            int blockStart = -1;
            ushort blockSize = 0;
            ushort written = 0;

            for (ushort paramIndex = 0; paramIndex < count; paramIndex++)
            {
                ushort paramAddress = 0;
                ushort value = 0;
                ushort.TryParse(parameters[paramIndex].GetAttribute("mbAddress").AsString(), out paramAddress);
                object rawValue = parameters[paramIndex].GetAttribute("Value").AsObject();
                // Values that are neither short nor ushort are sent as 0; a short keeps its bits,
                // so -1 goes out as 65535.
                if (rawValue is short)
                    value = (ushort)(short)rawValue;
                else if (rawValue is ushort)
                    value = (ushort)rawValue;

                usedAddresses[paramAddress] = true;
                values[paramAddress] = value;
            }

            // Same run rule as in UploadListByMultipleRead: runs end at an unused address or at 29
            // words.
            for (int currentAddress = 0; currentAddress < addressCount; currentAddress++)
            {
                if (blockStart == -1)
                {
                    if (usedAddresses[currentAddress])
                    {
                        blockStart = currentAddress;
                        blockSize++;
                    }
                }
                else
                {
                    if (usedAddresses[currentAddress])
                        blockSize++;

                    if (!usedAddresses[currentAddress] || blockSize == 29)
                    {
                        // The whole address-indexed array is passed with the start and size of the
                        // run to write.
                        result = communicationService.WriteMultipleParameters((ushort)blockStart, values, blockSize);
                        if (!result)
                        {
                            Unlock();
                            return false;
                        }

                        // Progress counts written words; 10 parameters in runs of 4 and 6 report
                        // 40 percent after the first run.
                        written += blockSize;
                        NotifyProgress(progressTitle, (uint)count, written);
                        blockStart = -1;
                        blockSize = 0;
                    }
                }
            }

            if (blockSize != 0)
            {
                result = communicationService.WriteMultipleParameters((ushort)blockStart, values, blockSize);
                if (!result)
                {
                    Unlock();
                    return false;
                }
            }

            // ILt is written after all runs, from the parameter manager's value, and its result
            // replaces the earlier results.
            result = communicationService.WriteParameter("ILt", ATS48ParamMng.GetValueAsInt("ILt"));
            // Unlock runs even after a failed ILt write and comes before SaveToEEPROM, which runs
            // only if both succeeded.
            result = Unlock() && result;
            if (result)
                result = SaveToEEPROM();

            return result;
        }

        /// <summary>
        /// Reads each parameter on its own; the returned value is the outcome of the last read
        /// only, and an empty list returns false.
        /// </summary>
        public bool LaunchUploadFromList(IList<IParameter> parameterList)
        {
            bool result = false;
            IAttribute valueAttribute;
            ushort value;
            foreach (IParameter parameter in parameterList)
            {
                value = 0;
                result = communicationService.ReadParameter(parameter, ref value);
                if (result)
                {
                    valueAttribute = parameter.GetAttribute("Value");
                    if (valueAttribute != null && !object.Equals(valueAttribute.AsBytes(), value))
                    {
                        valueAttribute.ChangeFrom(this, value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Read-modify-write of CMI that keeps the other bits. With CMI_SAVE_TO_EEPROM_VALUE at 1
        /// the mask is 2, so a word of 0x0200 is sent as 0x0202. A failed read sends nothing.
        /// </summary>
        public bool SaveToEEPROM()
        {
            ushort cmi = 0;
            bool result = communicationService.ReadParameter("CMI", ref cmi);
            if (!result)
                return false;

            cmi |= (ushort)Math.Pow(2, ConstantATS48.CMI_SAVE_TO_EEPROM_VALUE);
            return communicationService.WriteParameter("CMI", cmi);
        }

        /// <summary>
        /// Writes 1 to FCS after locking. Writing and saving each run only if the previous step
        /// succeeded; unlocking always runs.
        /// </summary>
        public bool SendFactorySetting()
        {
            bool result = false;
            result = Lock();
            if (result)
                result = communicationService.WriteParameter("FCS", (ushort)1);
            if (result)
                result = SaveToEEPROM();
            result = Unlock() && result;
            return result;
        }

        /// <summary>
        /// Always locks around the write; the flag only decides whether to save to EEPROM.
        /// </summary>
        public bool WriteParameter(IParameter param, ushort value, bool saveEEPROM)
        {
            return WriteParameter(param.Id, value, true, saveEEPROM);
        }

        public bool WriteParameter(string param, ushort value, bool withLock, bool saveEEPROM)
        {
            // Without locking, result stays false here, so the write runs through the !withLock
            // branch.
            bool result = false;
            if (withLock)
                result = Lock();

            if (result || !withLock)
                result = communicationService.WriteParameter(param, value);

            if (result)
            {
                if (saveEEPROM)
                    result = SaveToEEPROM();
            }

            // When locking, Unlock always runs, and a failure before it is kept.
            if (withLock)
                result = Unlock() && result;

            return result;
        }

        public bool ReadParameter(IParameter param, ref ushort value)
        {
            bool result = true;
            result = communicationService.ReadParameter(param, ref value);
            return result;
        }

        public bool ReadParameter(string paramName, ref ushort value)
        {
            bool result = false;
            result = communicationService.ReadParameter(paramName, ref value);
            return result;
        }

        /// <summary>
        /// Sets bit CMI_LOCK, 9, in the device's current CMI word and writes it back, so 0x0002
        /// becomes 0x0202. Any exception, such as one from a null communication service, yields
        /// false.
        /// </summary>
        public bool Lock()
        {
            bool result = false;
            try
            {
                ushort cmi = 0;
                result = communicationService.ReadParameter("CMI", ref cmi);
                if (!result)
                    return false;

                SetBits(ref cmi, ConstantATS48.CMI_LOCK, true);
                result = communicationService.WriteParameter("CMI", cmi);
                if (!result)
                    return false;

                // Kept only after a successful write.
                previousCMI = cmi;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        public bool Unlock()
        {
            bool result = false;
            try
            {
                // The read overwrites this start value when it succeeds; on a failed read nothing
                // is written.
                ushort cmi = previousCMI;
                result = communicationService.ReadParameter("CMI", ref cmi);
                if (!result)
                    return false;

                // Clears bit 9 in the freshly read word, so bits changed since Lock are kept:
                // 0x0203 becomes 0x0003.
                SetBits(ref cmi, ConstantATS48.CMI_LOCK, false);
                result = communicationService.WriteParameter("CMI", cmi);
                // Stored whether or not the write succeeded.
                previousCMI = cmi;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Climbs ParentDevice links until a device has no parent or is its own parent.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick rootDevice = deviceBrick;
            while (rootDevice.ParentDevice != null && rootDevice.ParentDevice != rootDevice)
            {
                rootDevice = rootDevice.ParentDevice;
            }
            return rootDevice;
        }

        /// <summary>
        /// The percent is current times 100 divided by total, using integer division: 7 of 30 gives
        /// 23. It is 100 when current reaches total, so a total of 0 never divides.
        /// </summary>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            ushort percent = 0;
            if (current >= total)
                percent = 100;
            else
                percent = (ushort)(current * 100u / total);

            // The status attribute is updated even for an empty title; only the OnProgress event
            // needs one.
            progressBarValueAttribute.ChangeFrom(this, percent.ToString());
            if (title != "")
            {
                onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
                onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = percent.ToString(CultureInfo.InvariantCulture);
                // The event carries the InnerXml string taken at this moment, so later changes to
                // the shared document do not reach it.
                device.Kernel.ServicesManager.NotifyEvent("OnProgress", progressDocument.InnerXml);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets or clears the bit at pIndex only when it differs; clearing uses XOR, which clears
        /// the bit because it was just found set. With pIndex 1 and pVal true, 0x0200 becomes
        /// 0x0202.
        /// </summary>
        private static void SetBits(ref ushort pWord, int pIndex, bool pVal)
        {
            ushort mask = (ushort)Math.Pow(2, pIndex);
            if (pIndex < 0 || pIndex > 16)
                throw new ArgumentException("End bit is out of range.", "pIndex");

            if (pVal && (pWord & mask) != mask)
            {
                pWord = (ushort)(pWord | mask);
                return;
            }
            if (!pVal && (pWord & mask) == mask)
            {
                pWord = (ushort)(pWord ^ mask);
            }
        }

        /// <summary>
        /// Tests whether the bit at pIndex is set; pWord is only read.
        /// </summary>
        private static bool GetBits(ref ushort pWord, int pIndex)
        {
            ushort mask = (ushort)Math.Pow(2, pIndex);
            if (pIndex < 0 || pIndex > 16)
                throw new ArgumentException("End bit is out of range.", "pIndex");

            return (pWord & mask) == mask;
        }

        #endregion
    }
}
