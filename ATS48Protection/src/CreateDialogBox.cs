/*
 * Dialog that collects a numeric password twice and validates it before handing it back. Pressing
 * OK, or Enter in either box, triggers ValidateDialog. On success, ValidateDialog stores mrOk and
 * the text in Result. On failure it clears both boxes and shows a red message in label1, chosen
 * from two flags that ShowError reads. CloseDialogBox closes the dialog unless the password was
 * never validated and the result is CANCELLED, in which case it records mrCancel instead.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Common.ToolTip;

using ATS48ProtectionUtilities;
using System.Resources;
using ATS48FactorySettings;

namespace ATS48Protection
{
    //*************************************************************************
    internal class CreateDialogBox : DeferredCloseDialogBox
    {
        //====================================================================
        //  Attributs locaux
        //====================================================================

        #region Attributs locaux
        private NumericTextBox passwordTextBox;
        private Label passwordFormatTextBox;
        private Label newPasswordAgainLabel;
        private NumericTextBox newPasswordAgaintextBox;
        private Label textBox1;
        private Label label1;
        private Label label4;

        /// <summary>
        /// True once both boxes hold the same non-empty text.
        /// </summary>
        private bool                        isPasswordConfirmed;
        /// <summary>
        /// True only after IsValidPassword has also accepted the text; CloseDialogBox relies on it.
        /// </summary>
        private bool                        isPasswordValid;

        #endregion

        //====================================================================
        //  Constructeur
        //====================================================================

        #region Constructeur
        //-----------------------------------------------
        public CreateDialogBox()
        {
            this.InitializeComponent();

            this.Title = Properties.Resources.TITLE_DIALOG_BOX;
            this.CommandBar.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.STYLE_OKCANCELHELP;

            
            // The command bar and its OK, Cancel and Help buttons take tab indices 2 to 5, after
            // the fields laid out from resources.
            this.CommandBar.TabIndex          =     2;
            this.CommandBar.buttonOK.TabIndex =     3;
            this.CommandBar.buttonCancel.TabIndex = 4;
            this.CommandBar.buttonHelp.TabIndex =   5;

            this.CommandBar.buttonOK.Focus();
        }
        #endregion
        //====================================================================
        //  Methodes Privees
        //====================================================================

        #region Methodes Privees
        //-----------------------------------------------

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateDialogBox));
            this.passwordTextBox = new ATS48ProtectionUtilities.NumericTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.passwordFormatTextBox = new System.Windows.Forms.Label();
            this.newPasswordAgainLabel = new System.Windows.Forms.Label();
            this.newPasswordAgaintextBox = new ATS48ProtectionUtilities.NumericTextBox();
            this.textBox1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.passwordTextBox_KeyDown);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // passwordFormatTextBox
            // 
            resources.ApplyResources(this.passwordFormatTextBox, "passwordFormatTextBox");
            this.passwordFormatTextBox.Name = "passwordFormatTextBox";
            // 
            // newPasswordAgainLabel
            // 
            resources.ApplyResources(this.newPasswordAgainLabel, "newPasswordAgainLabel");
            this.newPasswordAgainLabel.Name = "newPasswordAgainLabel";
            // 
            // newPasswordAgaintextBox
            // 
            resources.ApplyResources(this.newPasswordAgaintextBox, "newPasswordAgaintextBox");
            this.newPasswordAgaintextBox.Name = "newPasswordAgaintextBox";
            this.newPasswordAgaintextBox.UseSystemPasswordChar = true;
            this.newPasswordAgaintextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.newPasswordAgaintextBox_KeyDown);
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Name = "label1";
            // 
            // CreateDialogBox
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.newPasswordAgaintextBox);
            this.Controls.Add(this.newPasswordAgainLabel);
            this.Controls.Add(this.passwordFormatTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.passwordTextBox);
            this.Name = "CreateDialogBox";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NOTHING;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NOTHING;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NOTHING;
            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.passwordFormatTextBox, 0);
            this.Controls.SetChildIndex(this.newPasswordAgainLabel, 0);
            this.Controls.SetChildIndex(this.newPasswordAgaintextBox, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        //-----------------------------------------------
        protected override bool ValidateDialog()
        {
            // Both flags are reset on each attempt so that ShowError never reuses the outcome of
            // an earlier attempt.
            this.isPasswordConfirmed    =   false;
            this.isPasswordValid        =   false;

            bool    result = true;

            // For example, "1234" and "1234" pass this check, while "1234" and "1243" do not. An
            // empty first box fails even when the second box is also empty.
            if (!string.IsNullOrEmpty(this.passwordTextBox.Text) &&
                this.passwordTextBox.Text == this.newPasswordAgaintextBox.Text)
            {
                this.isPasswordConfirmed    =   true;
                // Matching text must still pass the shared password format check.
                if (ATS48ProtectionUtilities.ATS48ProtectionUtilities.IsValidPassword(this.passwordTextBox.Text))
                {
                    this.isPasswordValid        =   true;
                    // Result[0] holds the modal result and Result[1] holds the entered password.
                    this.Result[0]              =   ModalResult.mrOk;
                    this.Result[1]              =   this.passwordTextBox.Text;
                }
                else
                {
                    ShowError();
                    // Returns false so that the caller knows validation did not succeed.
                    result = false;
                }
            }
            else
            {
                ShowError();
                result = false;
            }

            return result;
        }

        protected override void CloseDialogBox()
        {
            GUILibraryInterfaces.DialogBox.DialogBoxResult  result  =   (GUILibraryInterfaces.DialogBox.DialogBoxResult)(this.Result[0]);

            // Closes when the password was validated, or for any result other than CANCELLED.
            if (this.isPasswordValid || result != GUILibraryInterfaces.DialogBox.DialogBoxResult.CANCELLED)
            {
                base.CloseDialogBox();
            }
            else
            {
                // The base close is skipped here, and mrCancel is recorded in Result[0].
                this.Result[0]  =   ModalResult.mrCancel;
            }
        }

        //-----------------------------------------------
        private void ShowError()
        {
            // Both boxes are emptied on every error, so the user has to retype the password twice.
            CleanDialogBox();

            // Mismatched or empty entries show the "values must be identical" message.
            if(!this.isPasswordConfirmed)
            {
                this.label1.Text = Properties.Resources.pswValuesIdent;
            }
            // Matching but badly formatted entries show the "not valid" message instead.
            if (this.isPasswordConfirmed && !this.isPasswordValid)
            {
                label1.Text = Properties.Resources.pswValueNotValid;
            }

        }

        //-----------------------------------------------
        private void CleanDialogBox()
        {
            this.passwordTextBox.Clear();
            this.newPasswordAgaintextBox.Clear();

            this.label1.Text = "";
        }
        
        #endregion

        //====================================================================
        //  Methodes Publiques
        //====================================================================

        #region Methodes Publiques
        //-----------------------------------------------
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            // Each layout build starts with empty boxes and no error text.
            this.CleanDialogBox();
        }

        //-----------------------------------------------
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            this.Cursor = Cursors.Default;

            // The ModalParam is taken only from the first user data element; any other input
            // leaves the current value unchanged.
            if (userData != null && userData.Length > 0 && userData[0] is ModalParam)
            {
                this.modalParam    =   (ModalParam)userData[0];
            }
        }

        private void passwordTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                // Enter in the first box acts like a command bar click with index 1.
                this.OnButtonClicked(sender, 1);
            }
        }

        private void newPasswordAgaintextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                // The confirmation box handles Enter the same way as the first box.
                this.OnButtonClicked(sender, 1);
            }
        }

        #endregion

        //-----------------------------------------------
        public enum ModalResult : int
        {
            /// <summary>
            /// ExecuteFunction compares the returned result against mrOk, and CloseDialogBox writes
            /// mrCancel.
            /// </summary>
            mrCancel = 0,
            mrOk = 1,
            mrError = 2,
            mrNone = 3,
        }
    }
}
