/*
 * A close-only information dialog that warns of a local stop on the device and tells the user to
 * activate LI1 to run the motor. The constructor builds the icon and two labels through
 * InitializeComponent and then sets the close-only style. Dispose releases the component
 * container, when there is one, before the base dialog's own disposal.
 */
using System.Windows.Forms;
using System.Drawing;
using GUILibraryInterfaces.DialogBox;

namespace ATS48DriveV1Services.Command
{
    public class LocalStopWarning : PSDialogBoxStandard
    {
        #region Member variables

        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        #endregion Member variables

        #region Constructor

        public LocalStopWarning()
        {
            InitializeComponent();
            this.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.CLOSE_ONLY;
        }

        #endregion Constructor

        #region Public variables

        #endregion Public variables;

        #region Protected variables

        #endregion Protected variables;

        #region Properties

        #endregion Properties

        #region Public methods

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Lays out the Information icon at (35, 34) with both labels to its right in a 305 by 185
        /// dialog, and gives the three PS properties a blank attribute name and type with a
        /// read-connection operation.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::ATS48DriveV1Services.Properties.Resources.Information;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(35, 34);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(34, 34);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(75, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "ATTENTION";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(78, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(160, 39);
            this.label2.TabIndex = 3;
            this.label2.Text = "There is a local stop  in the device\r\n" +
                "\r\nActivate LI1 to run motor";
            // 
            // LocalStopWarning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "LocalStopWarning";
            this.PSBackColor.AttributeName = " ";
            this.PSBackColor.AttributeType = " ";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.PSVisible.AttributeName = " ";
            this.PSVisible.AttributeType = " ";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.PSWidgetIdentifer.AttributeName = " ";
            this.PSWidgetIdentifer.AttributeType = " ";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.Size = new System.Drawing.Size(305, 185);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Private methods;

        #region Event handling methods

        #endregion Event handling methods
    }
}
