// Stand-in for the framework's dialog box panels (outside the project): a panel shown as a modal dialog,
// closed by its buttons.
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

    public enum DialogBoxStyle
    {
        OK,
        CLOSE_ONLY,
        Question,
        RoundGlassBox,
        STYLE_OKCANCELHELP,
        OkCancelHelp
    }

    /// <summary>A dialog's answer when it is cancelled (int-based, as the dialogs' own answers).</summary>
    public enum DialogBoxResult : int
    {
        CANCELLED
    }

    /// <summary>The buttons of a dialog's command bar, by index.</summary>
    public enum UserButton
    {
        CancelButton,
        OkButton
    }

    /// <summary>A dialog panel above its button: OK (answer 1; styles OK, Question) or Close (answer 0), by its style.</summary>
    public class PSDialogBoxStandard : FunctionalPanel.FunctionalPanel
    {
        private readonly Button button = new Button { Dock = DockStyle.Bottom };
        private DialogBoxStyle dialogBoxStyle;

        public PSDialogBoxStandard()
        {
            Controls.Add(button);
            DialogBoxStyle = DialogBoxStyle.OK;
        }

        public DialogBoxStyle DialogBoxStyle
        {
            get { return dialogBoxStyle; }
            set
            {
                dialogBoxStyle = value;
                bool ok = value == DialogBoxStyle.OK || value == DialogBoxStyle.Question;
                button.Text = ok ? "OK" : "Close";
                button.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel;
            }
        }
    }
}

namespace GUILibraryInterfaces.Extensions { internal class Imported { } }
namespace GUILibraryInterfaces.GUIDevice { internal class Imported { } }
namespace GUILibraryInterfaces.LibraryInterface { internal class Imported { } }
