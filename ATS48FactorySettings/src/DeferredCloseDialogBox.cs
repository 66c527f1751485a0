using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.FunctionalPanel;

namespace ATS48FactorySettings
{
    /// <summary>
    /// A dialog panel whose answer a service waits for on another thread. Result[0] holds the answer and
    /// Result[1..] the user data. OK (once ValidateDialog accepts) or Cancel hands Result to the service
    /// through the ModalParam, and the dialog closes only when the service sets its CloseDialogBox.
    /// </summary>
    public class DeferredCloseDialogBox : FunctionalPanel
    {
        /// <summary>
        /// What the dialog and the waiting service share: BeforeClosing is set when the dialog has answered
        /// (Result, and Param the rest of its Result), CloseDialogBox by the service to let it close. Param holds
        /// the given data until then.
        /// </summary>
        public class ModalParam
        {
            public readonly AutoResetEvent BeforeClosing = new AutoResetEvent(false);
            public readonly AutoResetEvent CloseDialogBox = new AutoResetEvent(false);
            public object Result;
            public object Param;

            public ModalParam(object param)
            {
                Param = param;
            }
        }

        /// <summary>OK, Cancel and Help, shown by the style.</summary>
        public class DialogCommandBar : FlowLayoutPanel
        {
            public readonly Button buttonOK = new Button { Text = "OK" };
            public readonly Button buttonCancel = new Button { Text = "Cancel" };
            public readonly Button buttonHelp = new Button { Text = "Help" };

            public DialogCommandBar()
            {
                Dock = DockStyle.Bottom;
                Height = 32;
                FlowDirection = FlowDirection.RightToLeft;
                Controls.AddRange(new Control[] { buttonHelp, buttonCancel, buttonOK });
            }

            public DialogBoxStyle DialogBoxStyle
            {
                set
                {
                    buttonCancel.Visible = value != DialogBoxStyle.OK;
                    buttonHelp.Visible = value == DialogBoxStyle.STYLE_OKCANCELHELP || value == DialogBoxStyle.OkCancelHelp;
                }
            }
        }

        protected ModalParam modalParam;

        public DialogCommandBar CommandBar { get; private set; }
        public object[] Result { get; private set; }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public DeferredCloseDialogBox()
        {
            Result = new object[2];
            CommandBar = new DialogCommandBar();
            Controls.Add(CommandBar);
            CommandBar.buttonOK.Click += (sender, e) => OnButtonClicked(sender, (int)UserButton.OkButton);
            CommandBar.buttonCancel.Click += (sender, e) => OnButtonClicked(sender, (int)UserButton.CancelButton);
        }

        public override void SetUserData(params object[] userData)
        {
            Result = new object[] { null }.Concat(userData ?? new object[1]).ToArray();
        }

        public override void BuildLayout(string context)
        {
            // Left only through its buttons: the service decides when it closes.
            Form dialog = FindForm();
            if (dialog != null)
                dialog.ControlBox = false;
        }

        /// <summary>True when the entries let the dialog answer OK (it then fills Result).</summary>
        protected virtual bool ValidateDialog()
        {
            return true;
        }

        /// <summary>Called as the dialog closes, before Result goes to the service; a dialog may change its answer here.</summary>
        protected virtual void CloseDialogBox()
        {
        }

        protected void OnButtonClicked(object sender, int buttonIndex)
        {
            bool ok = buttonIndex == (int)UserButton.OkButton;
            if (ok && !ValidateDialog())
                return;
            if (!ok)
                Result[0] = DialogBoxResult.CANCELLED;
            CloseDialogBox();
            if (modalParam != null)
            {
                modalParam.Result = Result[0];
                modalParam.Param = Result.Skip(1).ToArray();
                Enabled = false;
                modalParam.BeforeClosing.Set();
                // The service may show its own message boxes on this thread meanwhile.
                while (!modalParam.CloseDialogBox.WaitOne(50))
                    Application.DoEvents();
                Enabled = true;
            }
            Form dialog = FindForm();
            if (dialog != null)
                dialog.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
