using GUIDeviceLibrary.TopologyPanel;
using GUILibrary.Controls.WindowsForms;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZephyrTopologyPanel.Properties;

namespace ZephyrTopologyPanel
{
    public partial class ZephyrTopologyPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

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
        private PSLabel labelLineVoltage;
        private PSLabel labelLinevoltageValue;
        private PSComboBoxAdv comboFirmwareVersion;
        private PSLabel labelFirmwareVersion;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZephyrTopologyPanel));
            this.comboReference = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.labelReference = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.groupBoxTopology = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.comboFirmwareVersion = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.labelFirmwareVersion = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelLinevoltageValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelLineVoltage = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelVoltageValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelNominalPowerValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelNominalPower = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelVoltage = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelMaxTransientCurrentValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelNominalCurrentValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.labelNominalCurrent = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.groupBoxAdditionnalData = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.SuspendLayout();
            this.panelTopologyActions.SuspendLayout();
            this.groupBoxTopology.SuspendLayout();
            this.groupBoxAdditionnalData.SuspendLayout();
            // 
            // panelTopologyActions
            //
            resources.ApplyResources(this.panelTopologyActions, "panelTopologyActions");
            // 
            // psButtonHelp
            // 
            // 
            // EVTClick
            // 
            this.psButtonHelp.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.MainThread;
            this.psButtonHelp.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonHelp, "psButtonHelp");
            // 
            // PSBitmap
            // 
            this.psButtonHelp.PSBitmap.AttributeName = "";
            this.psButtonHelp.PSBitmap.AttributeType = "";
            this.psButtonHelp.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSEnabled
            // 
            this.psButtonHelp.PSEnabled.AttributeName = "";
            this.psButtonHelp.PSEnabled.AttributeType = "";
            this.psButtonHelp.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSLabel
            // 
            this.psButtonHelp.PSLabel.AttributeName = "";
            this.psButtonHelp.PSLabel.AttributeType = "";
            this.psButtonHelp.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSToolTip
            // 
            this.psButtonHelp.PSToolTip.AttributeName = "";
            this.psButtonHelp.PSToolTip.AttributeType = "";
            this.psButtonHelp.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSVisible
            // 
            this.psButtonHelp.PSVisible.AttributeName = "";
            this.psButtonHelp.PSVisible.AttributeType = "";
            this.psButtonHelp.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonHelp.Click += new System.EventHandler(this.psButtonHelp_Click);
            // 
            // psButtonCancel
            // 
            // 
            // EVTClick
            // 
            this.psButtonCancel.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.MainThread;
            this.psButtonCancel.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonCancel, "psButtonCancel");
            // 
            // PSBitmap
            // 
            this.psButtonCancel.PSBitmap.AttributeName = "";
            this.psButtonCancel.PSBitmap.AttributeType = "";
            this.psButtonCancel.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSEnabled
            // 
            this.psButtonCancel.PSEnabled.AttributeName = "";
            this.psButtonCancel.PSEnabled.AttributeType = "";
            this.psButtonCancel.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSLabel
            // 
            this.psButtonCancel.PSLabel.AttributeName = "";
            this.psButtonCancel.PSLabel.AttributeType = "";
            this.psButtonCancel.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSToolTip
            // 
            this.psButtonCancel.PSToolTip.AttributeName = "";
            this.psButtonCancel.PSToolTip.AttributeType = "";
            this.psButtonCancel.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSVisible
            // 
            this.psButtonCancel.PSVisible.AttributeName = "";
            this.psButtonCancel.PSVisible.AttributeType = "";
            this.psButtonCancel.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // psButtonOK
            // 
            // 
            // EVTClick
            // 
            this.psButtonOK.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.MainThread;
            this.psButtonOK.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonOK, "psButtonOK");
            // 
            // PSBitmap
            // 
            this.psButtonOK.PSBitmap.AttributeName = "";
            this.psButtonOK.PSBitmap.AttributeType = "";
            this.psButtonOK.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSEnabled
            // 
            this.psButtonOK.PSEnabled.AttributeName = "";
            this.psButtonOK.PSEnabled.AttributeType = "";
            this.psButtonOK.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSLabel
            // 
            this.psButtonOK.PSLabel.AttributeName = "";
            this.psButtonOK.PSLabel.AttributeType = "";
            this.psButtonOK.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSToolTip
            // 
            this.psButtonOK.PSToolTip.AttributeName = "";
            this.psButtonOK.PSToolTip.AttributeType = "";
            this.psButtonOK.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSVisible
            // 
            this.psButtonOK.PSVisible.AttributeName = "";
            this.psButtonOK.PSVisible.AttributeType = "";
            this.psButtonOK.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelReference
            // 
            this.labelReference.BackColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";
            this.labelReference.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelReference.PSText.AttributeName = "";
            this.labelReference.PSText.AttributeType = "";
            this.labelReference.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // groupBoxTopology
            //
            this.groupBoxTopology.Controls.Add(this.comboFirmwareVersion);
            this.groupBoxTopology.Controls.Add(this.labelFirmwareVersion);
            this.groupBoxTopology.Controls.Add(this.labelLinevoltageValue);
            this.groupBoxTopology.Controls.Add(this.labelLineVoltage);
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
            this.comboFirmwareVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboFirmwareVersion, "comboFirmwareVersion");
            this.comboFirmwareVersion.Name = "comboFirmwareVersion";
            this.comboFirmwareVersion.PropertyObjectType = null;
            // 
            // PSItems
            // 
            this.comboFirmwareVersion.PSItems.AttributeName = "";
            this.comboFirmwareVersion.PSItems.AttributeType = "";
            this.comboFirmwareVersion.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSSelectedItem
            // 
            this.comboFirmwareVersion.PSSelectedItem.AttributeName = "";
            this.comboFirmwareVersion.PSSelectedItem.AttributeType = "";
            this.comboFirmwareVersion.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelFirmwareVersion
            //
            this.labelFirmwareVersion.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(this.labelFirmwareVersion, "labelFirmwareVersion");
            this.labelFirmwareVersion.Name = "labelFirmwareVersion";
            this.labelFirmwareVersion.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelFirmwareVersion.PSText.AttributeName = "";
            this.labelFirmwareVersion.PSText.AttributeType = "";
            this.labelFirmwareVersion.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelLinevoltageValue
            //
            resources.ApplyResources(this.labelLinevoltageValue, "labelLinevoltageValue");
            this.labelLinevoltageValue.Name = "labelLinevoltageValue";
            this.labelLinevoltageValue.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelLinevoltageValue.PSText.AttributeName = "";
            this.labelLinevoltageValue.PSText.AttributeType = "String";
            this.labelLinevoltageValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelLineVoltage
            //
            this.labelLineVoltage.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(this.labelLineVoltage, "labelLineVoltage");
            this.labelLineVoltage.Name = "labelLineVoltage";
            this.labelLineVoltage.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelLineVoltage.PSText.AttributeName = "";
            this.labelLineVoltage.PSText.AttributeType = "String";
            this.labelLineVoltage.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelVoltageValue
            // 
            resources.ApplyResources(this.labelVoltageValue, "labelVoltageValue");
            this.labelVoltageValue.Name = "labelVoltageValue";
            this.labelVoltageValue.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelVoltageValue.PSText.AttributeName = "";
            this.labelVoltageValue.PSText.AttributeType = "";
            this.labelVoltageValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelNominalPowerValue
            // 
            resources.ApplyResources(this.labelNominalPowerValue, "labelNominalPowerValue");
            this.labelNominalPowerValue.Name = "labelNominalPowerValue";
            this.labelNominalPowerValue.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelNominalPowerValue.PSText.AttributeName = "";
            this.labelNominalPowerValue.PSText.AttributeType = "";
            this.labelNominalPowerValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // comboReference
            //
            this.comboReference.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboReference, "comboReference");
            this.comboReference.Name = "comboReference";
            this.comboReference.PropertyObjectType = null;
            // 
            // PSItems
            // 
            this.comboReference.PSItems.AttributeName = "";
            this.comboReference.PSItems.AttributeType = "";
            this.comboReference.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSSelectedItem
            // 
            this.comboReference.PSSelectedItem.AttributeName = "";
            this.comboReference.PSSelectedItem.AttributeType = "";
            this.comboReference.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.comboReference.SelectionChangeCommitted += new System.EventHandler(this.comboReference_SelectionChangeCommitted);
            // 
            // labelNominalPower
            // 
            this.labelNominalPower.BackColor = System.Drawing.Color.PowderBlue;
            resources.ApplyResources(this.labelNominalPower, "labelNominalPower");
            this.labelNominalPower.Name = "labelNominalPower";
            this.labelNominalPower.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelNominalPower.PSText.AttributeName = "";
            this.labelNominalPower.PSText.AttributeType = "";
            this.labelNominalPower.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelVoltage
            // 
            this.labelVoltage.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(this.labelVoltage, "labelVoltage");
            this.labelVoltage.Name = "labelVoltage";
            this.labelVoltage.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelVoltage.PSText.AttributeName = "";
            this.labelVoltage.PSText.AttributeType = "";
            this.labelVoltage.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelMaxTransientCurrentValue
            // 
            resources.ApplyResources(this.labelMaxTransientCurrentValue, "labelMaxTransientCurrentValue");
            this.labelMaxTransientCurrentValue.Name = "labelMaxTransientCurrentValue";
            this.labelMaxTransientCurrentValue.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelMaxTransientCurrentValue.PSText.AttributeName = "";
            this.labelMaxTransientCurrentValue.PSText.AttributeType = "";
            this.labelMaxTransientCurrentValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelNominalCurrentValue
            // 
            resources.ApplyResources(this.labelNominalCurrentValue, "labelNominalCurrentValue");
            this.labelNominalCurrentValue.Name = "labelNominalCurrentValue";
            this.labelNominalCurrentValue.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelNominalCurrentValue.PSText.AttributeName = "";
            this.labelNominalCurrentValue.PSText.AttributeType = "";
            this.labelNominalCurrentValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // labelNominalCurrent
            // 
            this.labelNominalCurrent.BackColor = System.Drawing.Color.LightCyan;
            resources.ApplyResources(this.labelNominalCurrent, "labelNominalCurrent");
            this.labelNominalCurrent.Name = "labelNominalCurrent";
            this.labelNominalCurrent.PropertyObjectType = null;
            // 
            // PSText
            // 
            this.labelNominalCurrent.PSText.AttributeName = "";
            this.labelNominalCurrent.PSText.AttributeType = "";
            this.labelNominalCurrent.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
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
            // ZephyrTopologyPanel
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTopology);
            this.Controls.Add(this.groupBoxAdditionnalData);
            this.Name = "ZephyrTopologyPanel";
            // 
            // PSBackColor
            // 
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSVisible
            // 
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // PSWidgetIdentifer
            // 
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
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
