namespace ATS48OperatePanel
{
    partial class ParamSelectParameterDialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.TextBox tbSearch;
        private System.Windows.Forms.Button btnFindNext;
        private System.Windows.Forms.Button btnAddOrSelect;
        private System.Windows.Forms.Button btnCancel;
        private PSTreeViewAdvn tVParameter;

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Syncfusion.Windows.Forms.Tools.TreeNodeAdvStyleInfo treeNodeAdvStyleInfo1 = new Syncfusion.Windows.Forms.Tools.TreeNodeAdvStyleInfo();
            this.labelSearch = new System.Windows.Forms.Label();
            this.tbSearch = new System.Windows.Forms.TextBox();
            this.btnFindNext = new System.Windows.Forms.Button();
            this.btnAddOrSelect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tVParameter = new ATS48OperatePanel.PSTreeViewAdvn();
            ((System.ComponentModel.ISupportInitialize)(this.tVParameter)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSearch
            // 
            this.labelSearch.AutoSize = true;
            this.labelSearch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSearch.Location = new System.Drawing.Point(32, 23);
            this.labelSearch.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSearch.Name = "labelSearch";
            this.labelSearch.Size = new System.Drawing.Size(57, 17);
            this.labelSearch.TabIndex = 10;
            this.labelSearch.Text = "Search:";
            // 
            // tbSearch
            // 
            this.tbSearch.Location = new System.Drawing.Point(111, 20);
            this.tbSearch.Margin = new System.Windows.Forms.Padding(4);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(281, 22);
            this.tbSearch.TabIndex = 11;
            this.tbSearch.TextChanged += new System.EventHandler(this.TbSearchText_TextChanged);
            // 
            // btnFindNext
            // 
            this.btnFindNext.BackgroundImage = global::ATS48OperatePanel.Properties.Resources.find_next;
            this.btnFindNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnFindNext.Enabled = false;
            this.btnFindNext.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnFindNext.Location = new System.Drawing.Point(423, 20);
            this.btnFindNext.Margin = new System.Windows.Forms.Padding(4);
            this.btnFindNext.Name = "btnFindNext";
            this.btnFindNext.Size = new System.Drawing.Size(39, 28);
            this.btnFindNext.TabIndex = 12;
            this.btnFindNext.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnFindNext.UseVisualStyleBackColor = true;
            this.btnFindNext.Click += new System.EventHandler(BtnFindNext_Click);
            // 
            // btnAddOrSelect
            // 
            this.btnAddOrSelect.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAddOrSelect.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnAddOrSelect.Location = new System.Drawing.Point(145, 430);
            this.btnAddOrSelect.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddOrSelect.Name = "btnAddOrSelect";
            this.btnAddOrSelect.Size = new System.Drawing.Size(100, 28);
            this.btnAddOrSelect.TabIndex = 13;
            this.btnAddOrSelect.Text = "Add";
            this.btnAddOrSelect.UseVisualStyleBackColor = true;
            this.btnAddOrSelect.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(267, 430);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 28);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // tVParameter
            // 
            treeNodeAdvStyleInfo1.EnsureDefaultOptionedChild = true;
            this.tVParameter.BaseStylePairs.AddRange(new Syncfusion.Windows.Forms.Tools.StyleNamePair[] {
            new Syncfusion.Windows.Forms.Tools.StyleNamePair("Standard", treeNodeAdvStyleInfo1)});
            this.tVParameter.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tVParameter.HelpTextControl.Location = new System.Drawing.Point(0, 0);
            this.tVParameter.HelpTextControl.Name = "helpText";
            this.tVParameter.HelpTextControl.Size = new System.Drawing.Size(49, 15);
            this.tVParameter.HelpTextControl.TabIndex = 0;
            this.tVParameter.HelpTextControl.Text = "help text";
            this.tVParameter.Location = new System.Drawing.Point(84, 65);
            this.tVParameter.Margin = new System.Windows.Forms.Padding(4);
            this.tVParameter.Name = "tVParameter";
            this.tVParameter.Size = new System.Drawing.Size(387, 340);
            this.tVParameter.TabIndex = 15;
            this.tVParameter.Text = "psTreeViewAdvn1";
            this.tVParameter.ToolTipControl.BackColor = System.Drawing.SystemColors.Info;
            this.tVParameter.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tVParameter.ToolTipControl.Location = new System.Drawing.Point(0, 0);
            this.tVParameter.ToolTipControl.Name = "toolTip";
            this.tVParameter.ToolTipControl.Size = new System.Drawing.Size(41, 15);
            this.tVParameter.ToolTipControl.TabIndex = 1;
            this.tVParameter.ToolTipControl.Text = "toolTip";
            // 
            // ParamSelectParameterDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tVParameter);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAddOrSelect);
            this.Controls.Add(this.btnFindNext);
            this.Controls.Add(this.tbSearch);
            this.Controls.Add(this.labelSearch);
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Name = "ParamSelectParameterDialog";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.Size = new System.Drawing.Size(544, 502);
            ((System.ComponentModel.ISupportInitialize)(this.tVParameter)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
