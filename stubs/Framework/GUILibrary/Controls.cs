// Stand-in for the framework's GUI library (outside the project): its WinForms controls, with the
// property models that the designer code fills.
using System;
using System.Windows.Forms;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Common.PropertyModel;

namespace GUILibrary.Controls.WindowsForms
{
    public class PSLabel : Label
    {
        public WidgetProperty PSText { get; } = new WidgetProperty();
        public Type PropertyObjectType { get; set; }
    }

    public class PSGroupBox : GroupBox
    {
    }

    public class PSComboBoxAdv : ComboBox
    {
        public WidgetProperty PSItems { get; } = new WidgetProperty();
        public WidgetProperty PSSelectedItem { get; } = new WidgetProperty();
        public Type PropertyObjectType { get; set; }

        /// <summary>An item that is not in the list leaves the selection as it is.</summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set
            {
                if (value == null || Items.Contains(value))
                    base.SelectedItem = value;
            }
        }
    }

    public class PSTextBox : TextBox
    {
        public WidgetProperty PSText { get; } = new WidgetProperty();
        public Type PropertyObjectType { get; set; }
    }

    /// <summary>A spin edit: a number stepped by its up and down buttons.</summary>
    public class PSSpinEdit : NumericUpDown
    {
        public GUILibrary.Common.NumericDataTypes NumericType { get; set; }
        public WidgetProperty PSCurrentValue { get; } = new WidgetProperty();
        public WidgetProperty PSMaximum { get; } = new WidgetProperty();
        public WidgetProperty PSMinimum { get; } = new WidgetProperty();
        public Type PropertyObjectType { get; set; }
    }

    public class PSButton : Button
    {
        public ActionEvent EVTClick { get; } = new ActionEvent();
        public WidgetProperty PSBitmap { get; } = new WidgetProperty();
        public WidgetProperty PSEnabled { get; } = new WidgetProperty();
        public WidgetProperty PSLabel { get; } = new WidgetProperty();
        public WidgetProperty PSToolTip { get; } = new WidgetProperty();
        public WidgetProperty PSVisible { get; } = new WidgetProperty();
    }
}

namespace GUILibrary.Common
{
    public enum NumericDataTypes
    {
    }
}

namespace GUILibrary.Parameters
{
    /// <summary>Event data carrying one value.</summary>
    public class EventArgs<T> : EventArgs
    {
        public T Value { get; private set; }

        public EventArgs(T value)
        {
            Value = value;
        }
    }
}

namespace GUILibrary.Interfaces.WindowsForms { internal class Imported { } }
