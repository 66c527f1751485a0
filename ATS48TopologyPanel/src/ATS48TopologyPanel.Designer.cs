namespace ATS48TopologyPanel
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using GUILibrary;
    using GUILibrary.Controls.WindowsForms;


    partial class ATS48TopologyPanel : global::GUIDeviceLibrary.TopologyPanel.TopologyPanel
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private PSComboBoxAdv comboReference;
        private PSLabel labelReference;
        private PSGroupBox groupBoxTopology;
        private PSLabel labelNominalCurrentValue;
        private PSLabel labelNominalCurrent;
        private PSLabel labelNominalPower;
        private PSLabel labelVoltage;
        private PSLabel labelMaxTransientCurrentValue;
        private PSGroupBox groupBoxAdditionnalData;
        private PSLabel labelVoltageValue;
        private PSLabel labelNominalPowerValue;

        private PSComboBoxAdv comboFirmwareVersion;
        private PSLabel labelFirmwareVersion;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode dans l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::ATS48TopologyPanel.ATS48TopologyPanel));
            this.labelReference = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.groupBoxTopology = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.comboFirmwareVersion = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.labelFirmwareVersion = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelVoltageValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelNominalPowerValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.comboReference = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.labelNominalPower = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelVoltage = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelMaxTransientCurrentValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelNominalCurrentValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelNominalCurrent = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.groupBoxAdditionnalData = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.panelTopologyActions.SuspendLayout();
            this.groupBoxTopology.SuspendLayout();
            this.groupBoxAdditionnalData.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTopologyActions
            // 
            resources.ApplyResources(this.panelTopologyActions, "panelTopologyActions");
            // 
            // psButtonHelp
            // 
            this.psButtonHelp.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Service;
            this.psButtonHelp.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonHelp, "psButtonHelp");
            this.psButtonHelp.PSBitmap.AttributeName = "";
            this.psButtonHelp.PSBitmap.AttributeType = "";
            this.psButtonHelp.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonHelp.PSEnabled.AttributeName = "";
            this.psButtonHelp.PSEnabled.AttributeType = "";
            this.psButtonHelp.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonHelp.PSLabel.AttributeName = "";
            this.psButtonHelp.PSLabel.AttributeType = "";
            this.psButtonHelp.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonHelp.PSToolTip.AttributeName = "";
            this.psButtonHelp.PSToolTip.AttributeType = "";
            this.psButtonHelp.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonHelp.PSVisible.AttributeName = "";
            this.psButtonHelp.PSVisible.AttributeType = "";
            this.psButtonHelp.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            // 
            // psButtonCancel
            // 
            this.psButtonCancel.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Service;
            this.psButtonCancel.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonCancel, "psButtonCancel");
            this.psButtonCancel.PSBitmap.AttributeName = "";
            this.psButtonCancel.PSBitmap.AttributeType = "";
            this.psButtonCancel.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonCancel.PSEnabled.AttributeName = "";
            this.psButtonCancel.PSEnabled.AttributeType = "";
            this.psButtonCancel.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonCancel.PSLabel.AttributeName = "";
            this.psButtonCancel.PSLabel.AttributeType = "";
            this.psButtonCancel.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonCancel.PSToolTip.AttributeName = "";
            this.psButtonCancel.PSToolTip.AttributeType = "";
            this.psButtonCancel.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonCancel.PSVisible.AttributeName = "";
            this.psButtonCancel.PSVisible.AttributeType = "";
            this.psButtonCancel.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            // 
            // psButtonOK
            // 
            this.psButtonOK.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Service;
            this.psButtonOK.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonOK, "psButtonOK");
            this.psButtonOK.PSBitmap.AttributeName = "";
            this.psButtonOK.PSBitmap.AttributeType = "";
            this.psButtonOK.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonOK.PSEnabled.AttributeName = "";
            this.psButtonOK.PSEnabled.AttributeType = "";
            this.psButtonOK.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonOK.PSLabel.AttributeName = "";
            this.psButtonOK.PSLabel.AttributeType = "";
            this.psButtonOK.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonOK.PSToolTip.AttributeName = "";
            this.psButtonOK.PSToolTip.AttributeType = "";
            this.psButtonOK.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.psButtonOK.PSVisible.AttributeName = "";
            this.psButtonOK.PSVisible.AttributeType = "";
            this.psButtonOK.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            // 
            // labelReference
            // 
            this.labelReference.BackColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";
            this.labelReference.PSText.AttributeName = "";
            this.labelReference.PSText.AttributeType = "";
            this.labelReference.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelReference.PropertyObjectType = null;
            // 
            // groupBoxTopology
            // 
            this.groupBoxTopology.Controls.Add(this.comboFirmwareVersion);
            this.groupBoxTopology.Controls.Add(this.labelFirmwareVersion);
            this.groupBoxTopology.Controls.Add(this.labelVoltageValue);
            this.groupBoxTopology.Controls.Add(this.labelNominalPowerValue);
            this.groupBoxTopology.Controls.Add(this.comboReference);
            this.groupBoxTopology.Controls.Add(this.labelReference);
            this.groupBoxTopology.Controls.Add(this.labelNominalPower);
            this.groupBoxTopology.Controls.Add(this.labelVoltage);
            resources.ApplyResources(this.groupBoxTopology, "groupBoxTopology");
            this.groupBoxTopology.Name = "groupBoxTopology";
            this.groupBoxTopology.TabStop = false;
            // 
            // comboFirmwareVersion
            // 
            this.comboFirmwareVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboFirmwareVersion, "comboFirmwareVersion");
            this.comboFirmwareVersion.Name = "comboFirmwareVersion";
            this.comboFirmwareVersion.PropertyObjectType = null;
            this.comboFirmwareVersion.PSItems.AttributeName = "";
            this.comboFirmwareVersion.PSItems.AttributeType = "";
            this.comboFirmwareVersion.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.comboFirmwareVersion.PSSelectedItem.AttributeName = "";
            this.comboFirmwareVersion.PSSelectedItem.AttributeType = "";
            this.comboFirmwareVersion.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            // 
            // labelFirmwareVersion
            // 
            this.labelFirmwareVersion.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(this.labelFirmwareVersion, "labelFirmwareVersion");
            this.labelFirmwareVersion.Name = "labelFirmwareVersion";
            this.labelFirmwareVersion.PSText.AttributeName = "";
            this.labelFirmwareVersion.PSText.AttributeType = "";
            this.labelFirmwareVersion.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelFirmwareVersion.PropertyObjectType = null;
            // 
            // labelVoltageValue
            // 
            resources.ApplyResources(this.labelVoltageValue, "labelVoltageValue");
            this.labelVoltageValue.Name = "labelVoltageValue";
            this.labelVoltageValue.PSText.AttributeName = "";
            this.labelVoltageValue.PSText.AttributeType = "";
            this.labelVoltageValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelVoltageValue.PropertyObjectType = null;
            // 
            // labelNominalPowerValue
            // 
            resources.ApplyResources(this.labelNominalPowerValue, "labelNominalPowerValue");
            this.labelNominalPowerValue.Name = "labelNominalPowerValue";
            this.labelNominalPowerValue.PSText.AttributeName = "";
            this.labelNominalPowerValue.PSText.AttributeType = "";
            this.labelNominalPowerValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelNominalPowerValue.PropertyObjectType = null;
            // 
            // comboReference
            // 
            this.comboReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboReference, "comboReference");
            this.comboReference.Name = "comboReference";
            this.comboReference.PropertyObjectType = null;
            this.comboReference.PSItems.AttributeName = "";
            this.comboReference.PSItems.AttributeType = "";
            this.comboReference.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.comboReference.PSSelectedItem.AttributeName = "";
            this.comboReference.PSSelectedItem.AttributeType = "";
            this.comboReference.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            // 
            // labelNominalPower
            // 
            this.labelNominalPower.BackColor = System.Drawing.Color.PowderBlue;
            resources.ApplyResources(this.labelNominalPower, "labelNominalPower");
            this.labelNominalPower.Name = "labelNominalPower";
            this.labelNominalPower.PSText.AttributeName = "";
            this.labelNominalPower.PSText.AttributeType = "";
            this.labelNominalPower.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelNominalPower.PropertyObjectType = null;
            // 
            // labelVoltage
            // 
            this.labelVoltage.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(this.labelVoltage, "labelVoltage");
            this.labelVoltage.Name = "labelVoltage";
            this.labelVoltage.PSText.AttributeName = "";
            this.labelVoltage.PSText.AttributeType = "";
            this.labelVoltage.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelVoltage.PropertyObjectType = null;
            // 
            // labelMaxTransientCurrentValue
            // 
            resources.ApplyResources(this.labelMaxTransientCurrentValue, "labelMaxTransientCurrentValue");
            this.labelMaxTransientCurrentValue.Name = "labelMaxTransientCurrentValue";
            this.labelMaxTransientCurrentValue.PSText.AttributeName = "";
            this.labelMaxTransientCurrentValue.PSText.AttributeType = "";
            this.labelMaxTransientCurrentValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelMaxTransientCurrentValue.PropertyObjectType = null;
            // 
            // labelNominalCurrentValue
            // 
            resources.ApplyResources(this.labelNominalCurrentValue, "labelNominalCurrentValue");
            this.labelNominalCurrentValue.Name = "labelNominalCurrentValue";
            this.labelNominalCurrentValue.PSText.AttributeName = "";
            this.labelNominalCurrentValue.PSText.AttributeType = "";
            this.labelNominalCurrentValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelNominalCurrentValue.PropertyObjectType = null;
            // 
            // labelNominalCurrent
            // 
            this.labelNominalCurrent.BackColor = System.Drawing.Color.LightCyan;
            resources.ApplyResources(this.labelNominalCurrent, "labelNominalCurrent");
            this.labelNominalCurrent.Name = "labelNominalCurrent";
            this.labelNominalCurrent.PSText.AttributeName = "";
            this.labelNominalCurrent.PSText.AttributeType = "";
            this.labelNominalCurrent.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.labelNominalCurrent.PropertyObjectType = null;
            // 
            // groupBoxAdditionnalData
            // 
            this.groupBoxAdditionnalData.Controls.Add(this.labelNominalCurrent);
            this.groupBoxAdditionnalData.Controls.Add(this.labelNominalCurrentValue);
            this.groupBoxAdditionnalData.Controls.Add(this.labelMaxTransientCurrentValue);
            resources.ApplyResources(this.groupBoxAdditionnalData, "groupBoxAdditionnalData");
            this.groupBoxAdditionnalData.Name = "groupBoxAdditionnalData";
            this.groupBoxAdditionnalData.TabStop = false;
            // 
            // ATS48TopologyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTopology);
            this.Controls.Add(this.groupBoxAdditionnalData);
            this.Name = "ATS48TopologyPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.Controls.SetChildIndex(this.groupBoxAdditionnalData, 0);
            this.Controls.SetChildIndex(this.groupBoxTopology, 0);
            this.Controls.SetChildIndex(this.panelTopologyActions, 0);
            this.panelTopologyActions.ResumeLayout(false);
            this.groupBoxTopology.ResumeLayout(false);
            this.groupBoxAdditionnalData.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
