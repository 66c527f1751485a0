/*
 * Refreshes the displayed values of the drive's monitored parameters on each run. DoExecute first
 * calls BeforeExecute, which gathers three groups into one list without duplicates and refreshes
 * their displayed min/max. If the connection check passes and no FCS suspension is flagged, it
 * reads the list in one multiple read and copies each scaled value into DisplayedValue. It then
 * updates fault data and disconnects, and finishes with EndExecute, which clears the list so every
 * run rebuilds it.
 */
using System;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev;
using ATS48DriveV1Services.Common;
using ParametersManager.Valorizations.Groups;

namespace ATS48DriveV1Services.Monitoring
{
    /// <summary>
    /// Class to initialize the periodic timer for refresh data supervisor.
    /// </summary>
    public class MonitoreParametersDriveV1 : TransfertService
    {
        /// <summary>
        /// Created once in the constructor; DoExecute calls its Update after each read attempt made
        /// with a communication service, whether or not the read succeeded.
        /// </summary>
        protected FaultsParametersSynchro m_FaultManagement;

        private object lockObj = new object();

        /// <summary>
        /// Parameters read on each run, each at most once, in the order their groups are added;
        /// EndExecute empties it.
        /// </summary>
        private IList<IParameter> LstMonitoredParameters = new List<IParameter>();
        private IGroup monitoringGroup;
        private BooleanAttribute fcsInProgress;
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitoreParametersDriveV1"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public MonitoreParametersDriveV1(IDeviceBrick serviceOwner)
            :base("Monitoring",serviceOwner)
        {            
            m_FaultManagement = new FaultsParametersSynchro(device);
            // Read from the parent device's extra data; while its value is true, DoExecute skips
            // the drive read.
            fcsInProgress = device.ParentDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value") as BooleanAttribute;
        }

        /// <summary>
        /// Appends the group's parameters not already listed, so a parameter shared by two groups
        /// is read once. Each newly added parameter also gets its displayed min/max refreshed, and
        /// because the list is cleared after every run, this happens on every run.
        /// </summary>
        public void AddGroupToMonitoring(string mnemoGroup)
        {
            monitoringGroup = this.ATS48ParamMng.GetGroup(mnemoGroup);

            IList<IParameter> paramList = new List<IParameter>();
            paramList = monitoringGroup.GetParameters();
            if (paramList != null)
            {
                foreach (IParameter param in paramList)
                {
                    if (!LstMonitoredParameters.Contains(param))
                    {
                        LstMonitoredParameters.Add(param);
                        UpdateAttributeMinMax(param);
                    }
                }
            }
        }

        /// <summary>
        /// Check the preconditions
        /// </summary>
        /// <returns>Boolean</returns>
        public override bool BeforeExecute()
        {
            lock (lockObj)
            {
                // The groups are added in this order, which fixes the order of the list read from
                // the drive.
                AddGroupToMonitoring("OperateIOParameters");
                AddGroupToMonitoring("OperateMonitoringParameters");
                AddGroupToMonitoring("ActiveMonitoringParameterList");
            }

            return true;
        }
        /// <summary>
        /// Disconnect after monitoring action
        /// </summary>
        public override void EndExecute()
        {
            if (communicationService != null)
            {
                transfertTool.Disconnect();
            }

            // Clearing here makes the next BeforeExecute rebuild the list from the current group
            // contents.
            LstMonitoredParameters.Clear();

            base.EndExecute();
        }

        /// <summary>
        /// Refresh data values.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // DoExecute runs the whole BeforeExecute/EndExecute cycle itself, so each call
            // collects, reads and clears; it returns null.
            BeforeExecute();
            
            // Nothing is read while disconnected or while the FCS flag is set, but EndExecute
            // still runs.
            if (CheckConStatus() && !fcsInProgress.Value)
            {
                if (communicationService == null)
                {
                    transfertTool.GetCommunicationServiceInstance();
                }

                // launch read request of service
                if (communicationService != null)
                {
                    bool ret = false;
                    ret = transfertTool.UploadListByMultipleRead(LstMonitoredParameters, "");
                    // Displayed values change only when the multiple read reports success; the
                    // fault update and disconnection happen either way.
                    if(ret)
                    {
                        foreach (IParameter param in LstMonitoredParameters)
                        {
                            UpdateAttributeValue(param);
                        }
                    }
                    m_FaultManagement.Update();
                    transfertTool.Disconnect();
                }
            }

            EndExecute();

            return null;
        }

        /// <summary>
        /// Scales Value's displayed text by the decimal count, then writes DisplayedValue only when
        /// the text differs, so unchanged values are not rewritten; the device is given as the
        /// change source.
        /// </summary>
        private void UpdateAttributeValue(IParameter param)
        {
            IAttribute attribute = param.GetAttribute("Value");
            IAttribute attributeValue = param.GetAttribute("DisplayedValue");

            string ValueDisplayed = attribute.AsDisplayedValue();
            ValueDisplayed = GetDisplayValueWithDecimal(ValueDisplayed, param);

            if (attributeValue.AsString() != ValueDisplayed)
            {
                attributeValue.ChangeFromString(this.device, ValueDisplayed);
            }
        }

        /// <summary>
        /// Applies the same scaling to MinValue and MaxValue, writing DisplayedMinValue and
        /// DisplayedMaxValue with the parameter as source; a missing attribute skips only its own
        /// half.
        /// </summary>
        private void UpdateAttributeMinMax(IParameter param)
        {
            IAttribute minAttribute = param.GetAttribute("MinValue");
            if (minAttribute != null)
            {
                string ValueDisplayed = minAttribute.AsDisplayedValue();
                ValueDisplayed = GetDisplayValueWithDecimal(ValueDisplayed, param);
                IAttribute attributeDisplayed = param.GetAttribute("DisplayedMinValue");

                if (attributeDisplayed != null)
                {
                    if (attributeDisplayed.AsString() != ValueDisplayed)
                    {
                        attributeDisplayed.ChangeFrom(param, ValueDisplayed);
                    }
                }
            }

            IAttribute maxAttribute = param.GetAttribute("MaxValue");
            if (maxAttribute != null)
            {
                string ValueDisplayed = maxAttribute.AsDisplayedValue();
                ValueDisplayed = GetDisplayValueWithDecimal(ValueDisplayed, param);
                IAttribute attributeDisplayed = param.GetAttribute("DisplayedMaxValue");

                if (attributeDisplayed != null)
                {
                    if (attributeDisplayed.AsString() != ValueDisplayed)
                    {
                        attributeDisplayed.ChangeFrom(param, ValueDisplayed);
                    }
                }
            }
        }

        /// <summary>
        /// Rounded decimal variable
        /// </summary>
        /// <param name="display"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private string GetDisplayValueWithDecimal(string display, IParameter param)
        {
            // Divides the numeric text by 10 to the power DecimalNb and prints that many decimals
            // in invariant culture: "1234" with DecimalNb 2 gives "12.34", and "5" with 1 gives
            // "0.5". Unparsable text, a zero or negative DecimalNb, or no DecimalNb attribute
            // returns the text unchanged. Any exception, such as a non-numeric DecimalNb, also
            // returns the original text.
            try
            {
                IAttribute DecAttribute = param.GetAttribute(
                            "DecimalNb");
                if (DecAttribute != null)
                {
                    short dec = Convert.ToInt16(DecAttribute.AsString());
                    if (dec != 0)
                    {
                        double val = 0;
                        bool conv = double.TryParse(
                           display,
                            System.Globalization.NumberStyles.Any,
                            System.Globalization.CultureInfo.InvariantCulture,
                            out val);
                        if (conv && dec > 0)
                        {
                            display = (val / Math.Pow(10.0, (double)dec))
                                .ToString("F" + dec.ToString(
                                    System.Globalization.CultureInfo.InvariantCulture),
                                    System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }

                }
            }
            catch (Exception)
            { }

            return display;
        }
    }
}
