// Stand-in for the framework's dialog panels (outside the project): a panel that the function manager shows
// as a dialog, closed by its buttons.
using System.Windows.Forms;

namespace GUILibraryInterfaces.DialogBox
{
    public enum DialogBoxStyle
    {
        OK,
        CLOSE_ONLY
    }

    /// <summary>A dialog panel above its button: OK (answer 1) or Close (answer 0), by its style.</summary>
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
                button.Text = value == DialogBoxStyle.OK ? "OK" : "Close";
                button.DialogResult = value == DialogBoxStyle.OK ? DialogResult.OK : DialogResult.Cancel;
            }
        }
    }
}

namespace GUILibraryInterfaces.Extensions { internal class Imported { } }
namespace GUILibraryInterfaces.GUIDevice { internal class Imported { } }
