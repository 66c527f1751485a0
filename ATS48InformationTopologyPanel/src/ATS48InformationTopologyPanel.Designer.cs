namespace ATS48InformationTopologyPanel
{
    partial class ATS48InformationTopologyPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATS48InformationTopologyPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.labelReferenceValue = new System.Windows.Forms.Label();
            this.labelTransientCurrentValue = new System.Windows.Forms.Label();
            this.labelReference = new System.Windows.Forms.Label();
            this.labelTransientCurrent = new System.Windows.Forms.Label();
            this.labelSupplyVoltageValue = new System.Windows.Forms.Label();
            this.labelCurrentRatingValue = new System.Windows.Forms.Label();
            this.labelSupplyVoltageStarter = new System.Windows.Forms.Label();
            this.labelCurrentRating = new System.Windows.Forms.Label();
            this.labelCharacteristics = new System.Windows.Forms.Label();
            this.labelConfigurations = new System.Windows.Forms.Label();
            this.lblSoftwareValue = new System.Windows.Forms.Label();
            this.lblSoftwareVersion = new System.Windows.Forms.Label();
            this.dataGridViewStructure = new System.Windows.Forms.DataGridView();
            this.ColumnCard = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SerialNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVendorName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelStructure = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStructure)).BeginInit();
            this.SuspendLayout();
            // 
            // labelReferenceValue
            // 
            resources.ApplyResources(this.labelReferenceValue, "labelReferenceValue");
            this.labelReferenceValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelReferenceValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelReferenceValue.Name = "labelReferenceValue";
            // 
            // labelTransientCurrentValue
            // 
            resources.ApplyResources(this.labelTransientCurrentValue, "labelTransientCurrentValue");
            this.labelTransientCurrentValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelTransientCurrentValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelTransientCurrentValue.Name = "labelTransientCurrentValue";
            // 
            // labelReference
            // 
            resources.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.BackColor = System.Drawing.Color.Transparent;
            this.labelReference.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelReference.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelReference.Name = "labelReference";
            // 
            // labelTransientCurrent
            // 
            resources.ApplyResources(this.labelTransientCurrent, "labelTransientCurrent");
            this.labelTransientCurrent.BackColor = System.Drawing.Color.Transparent;
            this.labelTransientCurrent.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelTransientCurrent.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelTransientCurrent.Name = "labelTransientCurrent";
            // 
            // labelSupplyVoltageValue
            // 
            resources.ApplyResources(this.labelSupplyVoltageValue, "labelSupplyVoltageValue");
            this.labelSupplyVoltageValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelSupplyVoltageValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelSupplyVoltageValue.Name = "labelSupplyVoltageValue";
            // 
            // labelCurrentRatingValue
            // 
            resources.ApplyResources(this.labelCurrentRatingValue, "labelCurrentRatingValue");
            this.labelCurrentRatingValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelCurrentRatingValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelCurrentRatingValue.Name = "labelCurrentRatingValue";
            // 
            // labelSupplyVoltageStarter
            // 
            resources.ApplyResources(this.labelSupplyVoltageStarter, "labelSupplyVoltageStarter");
            this.labelSupplyVoltageStarter.BackColor = System.Drawing.Color.Transparent;
            this.labelSupplyVoltageStarter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelSupplyVoltageStarter.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelSupplyVoltageStarter.Name = "labelSupplyVoltageStarter";
            // 
            // labelCurrentRating
            // 
            resources.ApplyResources(this.labelCurrentRating, "labelCurrentRating");
            this.labelCurrentRating.BackColor = System.Drawing.Color.Transparent;
            this.labelCurrentRating.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelCurrentRating.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelCurrentRating.Name = "labelCurrentRating";
            // 
            // labelCharacteristics
            // 
            resources.ApplyResources(this.labelCharacteristics, "labelCharacteristics");
            this.labelCharacteristics.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(181)))), ((int)(((byte)(229)))));
            this.labelCharacteristics.MinimumSize = new System.Drawing.Size(131, 25);
            this.labelCharacteristics.Name = "labelCharacteristics";
            // 
            // labelConfigurations
            // 
            resources.ApplyResources(this.labelConfigurations, "labelConfigurations");
            this.labelConfigurations.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(181)))), ((int)(((byte)(229)))));
            this.labelConfigurations.Name = "labelConfigurations";
            // 
            // lblSoftwareValue
            // 
            resources.ApplyResources(this.lblSoftwareValue, "lblSoftwareValue");
            this.lblSoftwareValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSoftwareValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.lblSoftwareValue.Name = "lblSoftwareValue";
            // 
            // lblSoftwareVersion
            // 
            resources.ApplyResources(this.lblSoftwareVersion, "lblSoftwareVersion");
            this.lblSoftwareVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblSoftwareVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSoftwareVersion.MinimumSize = new System.Drawing.Size(158, 25);
            this.lblSoftwareVersion.Name = "lblSoftwareVersion";
            // 
            // dataGridViewStructure
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStructure.AllowUserToAddRows = false;
            this.dataGridViewStructure.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewStructure.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewStructure.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridViewStructure.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewStructure.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewStructure.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridViewStructure.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStructure.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewStructure.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewStructure.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnCard,
            this.ColumnReference,
            this.SerialNumber,
            this.ColumnVersion,
            this.ColumnVendorName});
            resources.ApplyResources(this.dataGridViewStructure, "dataGridViewStructure");
            this.dataGridViewStructure.EnableHeadersVisualStyles = false;
            this.dataGridViewStructure.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.dataGridViewStructure.MultiSelect = false;
            this.dataGridViewStructure.Name = "dataGridViewStructure";
            this.dataGridViewStructure.ReadOnly = true;
            this.dataGridViewStructure.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.dataGridViewStructure.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewStructure.RowHeadersVisible = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStructure.RowsDefaultCellStyle = dataGridViewCellStyle4;
            // 
            // ColumnCard
            // 
            this.ColumnCard.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnCard, "ColumnCard");
            this.ColumnCard.Name = "ColumnCard";
            this.ColumnCard.ReadOnly = true;
            // 
            // ColumnReference
            // 
            this.ColumnReference.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnReference, "ColumnReference");
            this.ColumnReference.Name = "ColumnReference";
            this.ColumnReference.ReadOnly = true;
            // 
            // SerialNumber
            // 
            this.SerialNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.SerialNumber, "SerialNumber");
            this.SerialNumber.Name = "SerialNumber";
            this.SerialNumber.ReadOnly = true;
            // 
            // ColumnVersion
            // 
            this.ColumnVersion.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnVersion, "ColumnVersion");
            this.ColumnVersion.Name = "ColumnVersion";
            this.ColumnVersion.ReadOnly = true;
            // 
            // ColumnVendorName
            // 
            this.ColumnVendorName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnVendorName, "ColumnVendorName");
            this.ColumnVendorName.Name = "ColumnVendorName";
            this.ColumnVendorName.ReadOnly = true;
            // 
            // labelStructure
            // 
            resources.ApplyResources(this.labelStructure, "labelStructure");
            this.labelStructure.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(181)))), ((int)(((byte)(229)))));
            this.labelStructure.MinimumSize = new System.Drawing.Size(131, 25);
            this.labelStructure.Name = "labelStructure";
            // 
            // ATS48InformationTopologyPanel
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelStructure);
            this.Controls.Add(this.dataGridViewStructure);
            this.Controls.Add(this.lblSoftwareValue);
            this.Controls.Add(this.lblSoftwareVersion);
            this.Controls.Add(this.labelConfigurations);
            this.Controls.Add(this.labelReferenceValue);
            this.Controls.Add(this.labelCurrentRatingValue);
            this.Controls.Add(this.labelReference);
            this.Controls.Add(this.labelTransientCurrentValue);
            this.Controls.Add(this.labelSupplyVoltageValue);
            this.Controls.Add(this.labelCurrentRating);
            this.Controls.Add(this.labelTransientCurrent);
            this.Controls.Add(this.labelCharacteristics);
            this.Controls.Add(this.labelSupplyVoltageStarter);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "ATS48InformationTopologyPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStructure)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelReferenceValue;
        private System.Windows.Forms.Label labelTransientCurrentValue;
        private System.Windows.Forms.Label labelReference;
        private System.Windows.Forms.Label labelTransientCurrent;
        private System.Windows.Forms.Label labelSupplyVoltageValue;
        private System.Windows.Forms.Label labelCurrentRatingValue;
        private System.Windows.Forms.Label labelSupplyVoltageStarter;
        private System.Windows.Forms.Label labelCurrentRating;
        private System.Windows.Forms.Label labelCharacteristics;
        private System.Windows.Forms.Label labelConfigurations;
        private System.Windows.Forms.Label lblSoftwareValue;
        private System.Windows.Forms.Label lblSoftwareVersion;
        private System.Windows.Forms.DataGridView dataGridViewStructure;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCard;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnReference;
        private System.Windows.Forms.DataGridViewTextBoxColumn SerialNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVersion;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVendorName;
        private System.Windows.Forms.Label labelStructure;
    }
}
