/*
 * Shows one parameter as a single row of labels: its code, its description, its assignment, a gray
 * 15×15 status swatch and a status text that starts as "Inactive". Four string properties read and
 * write the text labels directly, with no state of their own. InitializeComponent builds and
 * places the labels at fixed x positions, so it must run before any property is used.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ATS48OperatePanel
{
    public class LITerminalParameterControl : UserControl
    {
        private IContainer components = null;

        /// <summary>
        /// These labels are internal, so other code in the assembly can reach them directly;
        /// LIActiveStatus has no wrapping property, so its swatch is changed only through this
        /// field.
        /// </summary>
        internal Label LICodeLabel;
        internal Label LIDescriptionLabel;
        internal Label LIAssignmentLabel;
        internal Label LIActiveStatus;
        internal Label LIActiveStatusDisplayLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="LITerminalParameterControl"/> class.
        /// </summary>
        public LITerminalParameterControl()
        {
            // Creates the label fields; until this runs they are null, and every property would
            // throw.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the parameter code text.
        /// </summary>
        /// <value>
        /// The parameter code text.
        /// </value>
        public string ParamCodeText
        {
            get { return this.LICodeLabel.Text; }
            // A null value is stored as an empty string; the other three setters do the same.
            set { this.LICodeLabel.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the parameter long label text.
        /// </summary>
        /// <value>
        /// The parameter long label text.
        /// </value>
        public string ParamLongLabelText
        {
            get { return this.LIDescriptionLabel.Text; }
            set { this.LIDescriptionLabel.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the parameter assignment text.
        /// </summary>
        /// <value>
        /// The parameter assignment text.
        /// </value>
        public string ParamAssignmentText
        {
            get { return this.LIAssignmentLabel.Text; }
            set { this.LIAssignmentLabel.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the parameter activation text.
        /// </summary>
        /// <value>The parameter activation text.</value>
        public string ParamActivationLabelText
        {
            get { return this.LIActiveStatusDisplayLabel.Text; }
            // Overwrites the designer default "Inactive"; assigning null clears the text and does
            // not restore that default.
            set { this.LIActiveStatusDisplayLabel.Text = value ?? string.Empty; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned anywhere in this class, so it stays null and only the
            // base disposal runs.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.LICodeLabel = new System.Windows.Forms.Label();
            this.LIDescriptionLabel = new System.Windows.Forms.Label();
            this.LIAssignmentLabel = new System.Windows.Forms.Label();
            this.LIActiveStatus = new System.Windows.Forms.Label();
            this.LIActiveStatusDisplayLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LICodeLabel
            // 
            this.LICodeLabel.AutoSize = true;
            this.LICodeLabel.Location = new System.Drawing.Point(5, 5);
            this.LICodeLabel.Name = "LICodeLabel";
            this.LICodeLabel.Size = new System.Drawing.Size(0, 13);
            this.LICodeLabel.TabIndex = 0;
            // 
            // LIDescriptionLabel
            // 
            this.LIDescriptionLabel.AutoSize = true;
            this.LIDescriptionLabel.Location = new System.Drawing.Point(49, 5);
            this.LIDescriptionLabel.Name = "LIDescriptionLabel";
            this.LIDescriptionLabel.Size = new System.Drawing.Size(0, 13);
            this.LIDescriptionLabel.TabIndex = 1;
            // 
            // LIAssignmentLabel
            // 
            this.LIAssignmentLabel.AutoSize = true;
            this.LIAssignmentLabel.Location = new System.Drawing.Point(210, 5);
            this.LIAssignmentLabel.Name = "LIAssignmentLabel";
            this.LIAssignmentLabel.Size = new System.Drawing.Size(0, 13);
            this.LIAssignmentLabel.TabIndex = 2;
            // 
            // LIActiveStatus
            // 
            this.LIActiveStatus.AutoSize = true;
            this.LIActiveStatus.BackColor = System.Drawing.Color.Gray;
            this.LIActiveStatus.Location = new System.Drawing.Point(356, 5);
            this.LIActiveStatus.Margin = new System.Windows.Forms.Padding(3);
            this.LIActiveStatus.MinimumSize = new System.Drawing.Size(15, 15);
            this.LIActiveStatus.Name = "LIActiveStatus";
            this.LIActiveStatus.Size = new System.Drawing.Size(15, 15);
            this.LIActiveStatus.TabIndex = 3;
            // 
            // LIActiveStatusDisplayLabel
            // 
            this.LIActiveStatusDisplayLabel.AutoSize = true;
            this.LIActiveStatusDisplayLabel.Location = new System.Drawing.Point(373, 5);
            this.LIActiveStatusDisplayLabel.Name = "LIActiveStatusDisplayLabel";
            this.LIActiveStatusDisplayLabel.Size = new System.Drawing.Size(45, 13);
            this.LIActiveStatusDisplayLabel.TabIndex = 4;
            this.LIActiveStatusDisplayLabel.Text = "Inactive";
            // 
            // LITerminalParameterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.LIActiveStatusDisplayLabel);
            this.Controls.Add(this.LIActiveStatus);
            this.Controls.Add(this.LIAssignmentLabel);
            this.Controls.Add(this.LIDescriptionLabel);
            this.Controls.Add(this.LICodeLabel);
            this.Name = "LITerminalParameterControl";
            this.Size = new System.Drawing.Size(421, 22);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
