/*
 * Describes one parameter for display in a value control: its code, label, value and unit as text,
 * numeric limits, decimal places and step, enum choices, assignment details, a read-only flag, and
 * which kind of control shows it.
 */
using System;
using System.Collections.ObjectModel;

namespace ATS48OperateCommonUtilities
{
    [Serializable]
    public enum ValueControlType
    {
        Unassigned,
        Combobox,
        NumericUpDown
    }

    [Serializable]
    public class ParameterControlInfo
    {
        public string Id { get; set; }
        public string paramCodeText { get; set; }
        public string paramLongLabelText { get; set; }
        public string paramValue { get; set; }
        public string paramUnit { get; set; }
        public decimal paramMinimum { get; set; }
        public decimal paramMaximum { get; set; }
        public int paramDecimal { get; set; }
        public decimal paramIncrement { get; set; }
        public Collection<string> EnumItems { get; set; }
        public string paramAssignment { get; set; }
        public string paramAssignmentState { get; set; }
        public bool paramAssignmentRemoved { get; set; }
        public bool paramReadOnly { get; set; }
        /// <summary>
        /// Unassigned is the enum's zero value, so a new instance starts with it.
        /// </summary>
        public ValueControlType ValueControlType { get; set; }
    }

}
