// Stand-in for the framework's dialog box panels (outside the project): a panel shown as a modal dialog.
using System.Windows.Forms;
using GUILibraryInterfaces.Common.PropertyModel;

namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// Given its data by SetUserData, the panel puts its answer in Result[0] and closes the dialog that shows
    /// it with CloseDialogBox; whoever shows it returns Result.
    /// </summary>
    public class PSDialogBoxGeneric : UserControl
    {
        public WidgetProperty PSBackColor { get; } = new WidgetProperty();
        public WidgetProperty PSVisible { get; } = new WidgetProperty();
        public WidgetProperty PSWidgetIdentifer { get; } = new WidgetProperty();
        public object[] Result { get; } = new object[1];

        public virtual void SetUserData(params object[] userData)
        {
        }

        public void CloseDialogBox()
        {
            Form dialog = FindForm();
            if (dialog != null)
                dialog.Close();
        }
    }
}
