/*
 * Dialog box warning that the command panel is inactive because the device was modified.
 */
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace ZephyrDriveV1Services.src.StatesSynchro
{
    public partial class CommandModeScreen : PSDialogBoxStandard
    { 
        
        public CommandModeScreen()
        {
            InitializeComponent();
            this.DialogBoxStyle = DialogBoxStyle.RoundGlassBox;
        }
    }
}
