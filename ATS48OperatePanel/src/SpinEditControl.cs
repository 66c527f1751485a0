using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GUILibrary.Controls.WindowsForms;
using GUILibrary.Parameters;
using GUILibraryInterfaces.Common.PropertyModel;

namespace ATS48OperatePanel
{
    /// <summary>
    /// A custom control which is a combination of TextBox and a Spin Edit control
    /// </summary>
    public class SpinEditControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private PSTextBox psTextBox;
        private SpinEditExt spinEditExt;

        /// <summary>
        /// Gets or sets the value of the control
        /// </summary>
        [Description("Gets or sets the displayed value of the control"), Browsable(true)]
        public string Value
        {
            get { return this.psTextBox.Text; }
            set
            {
                // Update the text in the text box
                this.psTextBox.Text = value ?? string.Empty;

                // In case the value did not come as a result of validation of the control
                if (!Object.ReferenceEquals(this.ActiveControl, this.spinEditExt) && !(string.Equals(GetValueWithoutUnit(value), previouslyValidatedValue)))
                {
                    previouslyValidatedValue = GetValueWithoutUnit(value);
                }
            }
        }

        public bool ControlValidated
        {
            // Units are stripped on both sides, so "5 s" with a baseline of "5" counts as
            // validated.
            get { return string.Equals(this.previouslyValidatedValue, GetValueWithoutUnit(this.psTextBox.Text)); }
        }
        public event EventHandler<EventArgs> GotFocus;

        public event EventHandler<EventArgs<string>> OnIncrement;

        public event EventHandler<EventArgs<string>> OnDecrement;

        public event EventHandler<EventArgs<string>> OnKeyDown;

        public event EventHandler<EventArgs> TextChanged;

        /// <summary>
        /// Unit-free baseline of the last accepted value, compared by ControlValidated. It starts
        /// empty, and TextChanged fills it from the first text it sees.
        /// </summary>
        internal string previouslyValidatedValue;   // Revol.19791

        /// <summary>
        /// Initializes a new instance of the <see cref="SpinEditControl"/> class.
        /// </summary>
        public SpinEditControl()
        {
            this.InitializeComponent();
            psTextBox.GotFocus += this.psTextBox_GotFocus;
            psTextBox.TextChanged += this.psTextBox_TextChanged;
            psTextBox.Validated += this.internalControl_Validated;
            spinEditExt.OnIncrement += this.spinEdit_OnIncrement;
            spinEditExt.OnDecrement += this.spinEdit_OnDecrement;
            // Tab stops only on the text box. The spin buttons are reached by mouse alone.
            spinEditExt.TabStop = false;
            psTextBox.TabStop = true;
            this.previouslyValidatedValue = string.Empty;
        }
        /// <summary>
        /// Sets the focus on the text box of the control.
        /// </summary>
        public void Select()
        {
            // Moves focus to the inner text box rather than to the user control itself.
            psTextBox.Focus();
        }

        /// <summary>
        /// The event accepts two increment or decrment parameters
        /// </summary>
        /// <param name="sender">The control for which the event is raised</param>
        /// <param name="e">parameter which has the incremtn or decremnet value</param>
        private void spinEdit_OnIncrement(object sender, EventArgs<string> e)
        {
            if (this.OnIncrement != null)
            {
                // Forwards the text box text, which may still carry its unit. The null arguments
                // from SpinEditExt are dropped.
                this.OnIncrement(this, new EventArgs<string>(this.psTextBox.Text));
            }
        }

        /// <summary>
        /// The event accepts two increment or decrment parameters
        /// </summary>
        /// <param name="sender">The control for which the event is raised</param>
        /// <param name="e">parameter which has the incremtn or decremnet value</param>
        private void spinEdit_OnDecrement(object sender, EventArgs<string> e)
        {
            if (this.OnDecrement != null)
            {
                this.OnDecrement(this, new EventArgs<string>(this.psTextBox.Text));
            }
        }

        /// <summary>
        /// Event that is fired when a control receives focus
        /// </summary>
        /// <param name="sender">The control for which the event is raised</param>
        /// <param name="e">Event arguments</param>
        private void psTextBox_GotFocus(object sender, EventArgs e)
        {
            var textBox = sender as PSTextBox;
            if (textBox != null)
            {
                // Avoid displaying the unit in the text box while editing
                this.Value = GetValueWithoutUnit(textBox.Text);
            }

            if (this.GotFocus != null)
            {
                // Raised after the unit is stripped, with this control as the sender rather than
                // the inner text box.
                this.GotFocus(this, e);
            }
        }

        /// <summary>
        /// Returns the text before the blank space i.e without any unit
        /// </summary>
        /// <param name="numericText">The numeric text.</param>
        /// <returns></returns>
        public static string GetValueWithoutUnit(string numericText)
        {
            if (string.IsNullOrEmpty(numericText))
            {
                return string.Empty;
            }

            string p_NumericValueWithoutUnit = string.Empty;
            // Splits on the space character only. "12.5 s" gives "12.5" and "12.5" is returned
            // unchanged, but " 5" gives an empty string because the first piece before the leading
            // space is empty.
            var whiteSpaceSeparatedValues = numericText.Split(' ');

            // If the textBoxText has a white spaceIn the case when it is has an alpha numeric value and a unit.
            if (whiteSpaceSeparatedValues.Length > 0)
            {
                p_NumericValueWithoutUnit = whiteSpaceSeparatedValues[0];
            }

            return p_NumericValueWithoutUnit;
        }

        /// <summary>
        /// Handles the TextChanged event of the text box
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void psTextBox_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.previouslyValidatedValue))
            {
                // Only an empty baseline is filled here. Later edits leave it alone until
                // validation or a programmatic set.
                this.previouslyValidatedValue = GetValueWithoutUnit(this.psTextBox.Text);
            }

            if (this.TextChanged != null)
            {
                this.TextChanged(this, e);
            }
        }

        /// <summary>
        /// Store the values in the textbox and spinbutton for the validation event
        /// </summary>
        private void internalControl_Validated(object sender, EventArgs e)
        {
            this.previouslyValidatedValue = GetValueWithoutUnit(this.psTextBox.Text);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.psTextBox = new PSTextBox();
            this.spinEditExt = new ATS48OperatePanel.SpinEditExt();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditExt)).BeginInit();
            this.SuspendLayout();
            // 
            // psTextBox
            // 
            this.psTextBox.Location = new System.Drawing.Point(0, 0);
            this.psTextBox.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.psTextBox.Name = "psTextBox";
            this.psTextBox.PropertyObjectType = null;
            this.psTextBox.PSText.AttributeName = "";
            this.psTextBox.PSText.AttributeType = "String";
            this.psTextBox.PSText.Operation = ((OperationValue)(0));
            this.psTextBox.Size = new System.Drawing.Size(109, 23);
            this.psTextBox.TabIndex = 3;
            // 
            // spinEditExt
            // 
            this.spinEditExt.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.spinEditExt.Location = new System.Drawing.Point(92, -1);
            this.spinEditExt.Name = "spinEditExt";
            this.spinEditExt.NumericType = ((GUILibrary.Common.NumericDataTypes)(0));
            this.spinEditExt.OnDecrement = null;
            this.spinEditExt.OnIncrement = null;
            this.spinEditExt.PropertyObjectType = null;
            this.spinEditExt.PSCurrentValue.AttributeName = "";
            this.spinEditExt.PSCurrentValue.AttributeType = "";
            this.spinEditExt.PSCurrentValue.Operation = ((OperationValue)(0));
            this.spinEditExt.PSMaximum.AttributeName = "";
            this.spinEditExt.PSMaximum.AttributeType = "";
            this.spinEditExt.PSMaximum.Operation = ((OperationValue)(0));
            this.spinEditExt.PSMinimum.AttributeName = "";
            this.spinEditExt.PSMinimum.AttributeType = "";
            this.spinEditExt.PSMinimum.Operation = ((OperationValue)(0));
            this.spinEditExt.Size = new System.Drawing.Size(17, 23);
            this.spinEditExt.TabIndex = 4;
            // 
            // SpinEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.spinEditExt);
            this.Controls.Add(this.psTextBox);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "SpinEditControl";
            this.Size = new System.Drawing.Size(126, 25);
            ((System.ComponentModel.ISupportInitialize)(this.spinEditExt)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
