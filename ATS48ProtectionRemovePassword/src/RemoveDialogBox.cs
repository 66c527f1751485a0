/*
 * Dialog that collects the password to remove and shows the error from the previous attempt. On
 * each display, BuildLayout clears the input box and the red label, reads the error mask, and
 * shows at most one message. SetUserData picks up the ModalParam that links the dialog to the
 * waiting caller. Confirming, by OK or Enter, stores mrOk and the typed text in Result.
 */
using GUILibraryInterfaces;
using FactorySettings = ATS48FactorySettings;
using System.Windows.Forms;
using System.Drawing;
using DD.Common.Controls;
using ATS48ProtectionUtilities;

namespace ATS48Protection
{
    internal class RemoveDialogBox : FactorySettings.DeferredCloseDialogBox
    {
        public enum ModalResult
        {
            mrCancel,
            mrOk,
            mrError,
            mrNone
        };

        /// <summary>
        /// Bit flags combined in the caller's error mask; ShowError tests them one at a time.
        /// </summary>
        public const int PREVIOUS_PASSWORD_INCORRECT = 1;
        public const int PREVIOUS_PASSWORD_FORMAT_INCORRECT = 2;

        private const int ARG_ERROR_INDEX = 1;
        private const int ARG_PREVIOUS_PASSWORD_INDEX = 2;

        private NumericTextBox passwordTextBox;
        private Label changePasswordExplanationTextBox;
        private Label textBox1;
        private System.Windows.Forms.Label label1;
        private Label label4;
        private int error;

        public RemoveDialogBox()
        {
            InitializeComponent();

            this.Title = global::ATS48ProtectionRemovePassword.Properties.Resources.TITLE_DIALOG_BOX;
            this.CommandBar.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancelHelp;

            // Tab order for the command bar and its buttons is OK, then Cancel, then Help, and the
            // OK button takes the initial focus.
            this.CommandBar.TabIndex = 1;
            this.CommandBar.buttonOK.TabIndex = 2;
            this.CommandBar.buttonCancel.TabIndex = 3;
            this.CommandBar.buttonHelp.TabIndex = 4;

            this.CommandBar.buttonOK.Focus();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveDialogBox));
            this.passwordTextBox = new NumericTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.changePasswordExplanationTextBox = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Tag = "  ";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.passwordTextBox_KeyDown);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // changePasswordExplanationTextBox
            // 
            resources.ApplyResources(this.changePasswordExplanationTextBox, "changePasswordExplanationTextBox");
            this.changePasswordExplanationTextBox.Name = "changePasswordExplanationTextBox";
            
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Name = "label1";
            // 
            // RemoveDialogBox
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.changePasswordExplanationTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.passwordTextBox);
            this.Name = "RemoveDialogBox";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;

            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.changePasswordExplanationTextBox, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Runs on confirmation. Result[1] carries the typed text, which is an empty string if
        /// nothing was entered.
        /// </summary>
        protected override bool ValidateDialog()
        {
            Result[0] = ModalResult.mrOk;

            Result[1] = passwordTextBox.Text;

            return true;
        }

        private void ShowError()
        {
            this.CleanDialogBox();

            // The incorrect-password bit is checked first and returns, so a mask of 3 shows only
            // tapedPswDiffError.
            if ((error & PREVIOUS_PASSWORD_INCORRECT) == PREVIOUS_PASSWORD_INCORRECT)//previous password incorrect
            {
                label1.Text = global::ATS48ProtectionRemovePassword.Properties.Resources.tapedPswDiffError;
                return;
            }

            if ((error & PREVIOUS_PASSWORD_FORMAT_INCORRECT) == PREVIOUS_PASSWORD_FORMAT_INCORRECT)
            {
                label1.Text = global::ATS48ProtectionRemovePassword.Properties.Resources.pswValueNotValidError;
                return;
            }
        }

        private void CleanDialogBox()
        {
            passwordTextBox.Text = string.Empty;
            label1.Text = string.Empty;
        }

        override public void BuildLayout(string context)
        {
            base.BuildLayout(context);

            CleanDialogBox();

            // The value at ARG_ERROR_INDEX is cast to int, so it must be a boxed int. The input
            // box is cleared before the error text is chosen.
            error = (int)Result[ARG_ERROR_INDEX];
            ShowError();
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            this.Cursor = Cursors.Default;

            // modalParam is replaced only when the array has at least three entries and a
            // ModalParam at index 2; otherwise the inherited value stays.
            if (userData != null && userData.Length > 2 && userData[2] is FactorySettings.DeferredCloseDialogBox.ModalParam)
            {
                modalParam = (FactorySettings.DeferredCloseDialogBox.ModalParam)userData[2];
            }
        }

        private void passwordTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the password box takes the same path as clicking OK.
            if (e.KeyData == Keys.Return)
            {
                OnButtonClicked(sender, (int)GUILibraryInterfaces.DialogBox.UserButton.OkButton);
            }
        }
    }
}
