/*
 * Connects a device topology panel to a parameter model and keeps the two stay in step.
 * BuildLayout finds the parameter-manager brick and the OK-button-state and modified-topology
 * attributes, then registers two combo boxes and five value labels with Linker against
 * Drive_Identification attribute paths. Values coming back from the model reach
 * NotificationLinkedDataHasChanged, which fills the combos and writes the labels with a unit
 * suffix. When a combo's selection changes, OnComboSelectedIndexChanged writes the chosen value
 * back to the model and calls OnTopologySettingsModified. That method sets the OK-button-state
 * attribute and raises TopologyDataChanged. BuildLayout has to run before any selection change,
 * and DestroyLayout removes the same links.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using KernelInterfaces.Licensing;
using KernelInterfaces;
using KernelInterfaces.Architecture;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using DD.FM.Architecture;           //nécessaire pour manipuler les DDClients
using DD.FM;            //nécessaire pour appeler les méthodes du DDClient
using GUILibraryInterfaces;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Common.Events;
using GUILibrary.Interfaces.WindowsForms;
using GUIDeviceLibrary.TopologyPanel;
using GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibrary.Controls.WindowsForms;
using GUIDeviceLibrary;
using GUIDeviceLibrary.Helpers;
using Linker;
using KernelInterfaces.Architecture.UICommunicationProtocol.GUIInterfacesServices;
using ZephyrTopologyPanel.Properties;
using System.Threading;
using ParametersManager.Valorizations.Attributes.RawAttributes;
using ParametersManager.Valorizations.Attributes.Sequences;
using ParametersManager.Valorizations.Attributes.Singles;
using KernelInterfaces.ArchitectureElements;

namespace ZephyrTopologyPanel
{
    public partial class ZephyrTopologyPanel : TopologyPanel
    {
        #region Variables
        /// <summary>
        /// Path of the functions-manager brick. Only the reference-change handler uses it, to
        /// display the warning dialog.
        /// </summary>
        private const string cFunctionManagerBrickPath = "ATS22#FunctionModule#FunctionModule.DD.UserFunctions";

        // Declaration of attributes
        private IAttribute topologyBtnState;
        /// <summary>
        /// Resolved in BuildLayout. ClickingButtonOK writes true to it in edition mode and false
        /// otherwise, and skips the write if the lookup gave null.
        /// </summary>
        private IAttribute modifiedTopology;

        /// <summary>
        /// Both paths are resolved inside envPm, not through kernel.ElementsProvider. They are
        /// relative to the SystemDeviceModule extra-data parameter model.
        /// </summary>
        private const string topology_btn_Ok_State = "MDL#Environment|CFG#ApplicativeStates|PRM#Topology_OK_Button_State|ATB#value";
        private const string modifiedTopologyStatusPath = "MDL#Environment|CFG#ProjectInformation|ATB#ModifiedTopology";

        //Common
        private ParametersManagerBrick envPm = null;

        // Variables used to check if a partial reference factory settings message was already shown to
        // the user when the reference combo value has changed.
        private object currentReferenceValue = null;
        /// <summary>
        /// The partial-factory-settings dialog opens only while this is false.
        /// </summary>
        private bool isPartialFactoryMsgShown = false;
        #endregion Variables

        #region Construction

        /// <summary>
        /// InitializeComponent creates the controls and wires the designer events (help click,
        /// reference SelectionChangeCommitted). No model links exist until BuildLayout runs.
        /// </summary>
        public ZephyrTopologyPanel()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize topology panel
        /// </summary>
        /// <param name="context"></param>
        public override void BuildLayout(string context)
        {
            // The base layout runs first, and the lookups below rely on its kernel. The brick path
            // begins with the current kernel.DomainId.
            base.BuildLayout(context);

            // Get a reference to the ParameterManager brick within the SystemDeviceModule (Needed to access DD variables)
            string envArchiPath = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
            // A direct cast follows on each GetElement result. A non-null element that is not an
            // IAttribute throws InvalidCastException, and a null result stays null.
            envPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(envArchiPath);

            // Create reference to Topology OK button state
            topologyBtnState = (IAttribute)envPm.GetElement(topology_btn_Ok_State);

            // Lock OK button if user doesn't have modifier mode
            if (kernel.UserLevel == UserLevel.WorkbenchOperationUser)
            {
                // For WorkbenchOperationUser the OK button starts disabled. Every other user level
                // keeps the designer state.
                psButtonOK.Enabled = false;
            }

            // Find modified topology
            modifiedTopology = (IAttribute)envPm.GetElement(modifiedTopologyStatusPath);

            // Link the NanoTopology Interface
            LinkNanoTopologyInterface(true);
        }

        /// <summary>
        /// Destroy topology controls
        /// </summary>
        public override void DestroyLayout()
        {
            // Links are removed after the base teardown, in the reverse direction of BuildLayout.
            // Each Unregister call matches one RegisterLink made in LinkNanoTopologyInterface.
            base.DestroyLayout();

            // Unlink the NanoTopology Interface
            LinkNanoTopologyInterface(false);
        }

        /// <summary>
        /// Link or unlink from ParmaterManager
        /// </summary>
        /// <param name="linkState"></param>
        private void LinkNanoTopologyInterface(bool linkState)
        {
            // Each combo gets two paths: the SupportedValues property of an attribute, which feeds
            // Items, and the attribute itself, which feeds SelectedItem.
            LinksComboBox(linkState, comboReference, "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues",
                "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference");
            LinksComboBox(linkState, comboFirmwareVersion, "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues",
                "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version");
            // The label links are one-way displays. NotificationLinkedDataHasChanged turns their
            // model values into text; no handler pushes label edits back.
            if (linkState)
            {   // Drive Setting informations labels
                // Each label is keyed by the control instance itself. Combos use an Identifier
                // instead, so the notification handler tells the two kinds apart by runtime type.
                Linker.RegisterLink(labelVoltageValue, "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Supply Voltage");        // ATS22 label
                Linker.RegisterLink(labelNominalPowerValue, "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_In");                 // ATS22 label
                Linker.RegisterLink(labelNominalCurrentValue, "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_ICL");              // ATS22 label
                Linker.RegisterLink(labelLinevoltageValue, "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_ULN");                // ATS22 label
                Linker.RegisterLink(labelMaxTransientCurrentValue, "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_In");         // ATS22 label
            }
            else
            {
                // This list must stay in step with the five registrations above. A label left
                // registered would keep receiving notifications after DestroyLayout.
                Linker.UnRegisterLink(labelVoltageValue);
                Linker.UnRegisterLink(labelNominalPowerValue);
                Linker.UnRegisterLink(labelNominalCurrentValue);
                Linker.UnRegisterLink(labelLinevoltageValue);
                Linker.UnRegisterLink(labelMaxTransientCurrentValue);
            }
        }

        /// <summary>
        /// Links or unlinks to ParameterManager
        /// </summary>
        /// <param name="linkState"></param>
        /// <param name="comboBox"></param>
        /// <param name="itemsToLink"></param>
        /// <param name="selectedItemToLink"></param>
        private void LinksComboBox(bool linkState, PSComboBoxAdv comboBox, string itemsToLink, string selectedItemToLink)
        {
            // A fresh Identifier value is built on each call. Unlinking therefore gets one
            // constructed from the same control and property name as at link time, and a struct
            // compares equal field by field.
            Identifier itemsId = new Identifier(comboBox, "Items");
            Identifier selectedItemId = new Identifier(comboBox, "SelectedItem");

            if (linkState)
            {
                // The handler is attached before the default selection below. Setting
                // SelectedIndex to 0 then raises SelectedIndexChanged, which pushes the value to
                // the model and calls OnTopologySettingsModified. That call dereferences
                // topologyBtnState, so BuildLayout must assign topologyBtnState before linking.
                comboBox.SelectedIndexChanged += OnComboSelectedIndexChanged;
                Linker.RegisterLink(itemsId, itemsToLink);
                Linker.RegisterLink(selectedItemId, selectedItemToLink);
                // default this to first item
                if (EditionMode == TopologyEditionMode.topologyOperationMode &&
                    comboBox.Items.Count > 0)
                {
                    // Only in operation mode, and only if the combo already holds items at this
                    // moment. An empty combo keeps no selection.
                    comboBox.SelectedIndex = 0;
                }
            }
            else
            {
                // Removing the handler before the links means later programmatic selection changes
                // no longer write back to the model.
                comboBox.SelectedIndexChanged -= OnComboSelectedIndexChanged;
                Linker.UnRegisterLink(itemsId);
                Linker.UnRegisterLink(selectedItemId);
            }
        }

        /// <summary>
        /// Called on clicking the help button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void psButtonHelp_Click(object sender, EventArgs e)
        {
            if (this.Tag != null)
            {
                // The Tag's string form serves as the help key. A panel with no Tag shows no help.
                this.ShowHelp(this.Tag.ToString());
            }
        }

        /// <summary>
        /// Called when combo selection has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComboSelectedIndexChanged(object sender, EventArgs e)
        {
            // One handler serves both combos, and sender tells them apart. The Identifier key
            // matches the SelectedItem link registered in LinksComboBox.
            PSComboBoxAdv control = (PSComboBoxAdv)sender;
            Identifier controlDataId = new Identifier(control, "SelectedItem");
            // The selected entry is read by index from Items and converted to text, so the model
            // always receives a string.
            string selectedItem = control.Items[control.SelectedIndex].ToString();
            // The true flag marks the combo-to-model direction; the model-to-combo direction
            // passes false. Both currently return the item unchanged.
            selectedItem = CustomizeComboItem(true, control, selectedItem);


            // change the data in the model and link to it
            Linker.ChangeModelData(controlDataId, selectedItem);

            // modified settings has changed
            OnTopologySettingsModified(null, null);
        }

        /// <summary>
        /// Advanced reference combo box changed event handler.
        /// Checks if user is modifying motor reference. In this case a message shall
        /// be displayed in function of the new selected reference.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboReference_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted is raised by user selection, not by code setting
            // SelectedItem. This check runs only in edition mode.
            if (currentTopologyMode == TopologyEditionMode.topologyEditionMode)
            {
                ComboBox cb = sender as ComboBox;

                // Both operands are typed object, so != compares references, not text. A null
                // baseline always counts as a change.
                if (null != cb.SelectedItem && cb.SelectedItem != currentReferenceValue)
                {
                    if (false == isPartialFactoryMsgShown)
                    {
                        FunctionsManagerBrick fm = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);

                        List<string> partialFactoryMsg = new List<string>() { "Partial reference factory settings will apply" };
                        MsgConf config = new MsgConf();
                        config.buttonsList = MsgStyle.OK_CANCEL;
                        config.iconType = MsgIco.WARNING;
                        config.title = "Partial Reference Factory Settings";
                        config.defaultResultButton = MsgBt.CANCEL;
                        // Cancel is the dialog's default button, and it is the only result acted
                        // on. OK leaves the new selection in place.
                        MsgBt result = fm.DisplayMessageDialogBox(config, partialFactoryMsg);

                        if (result == MsgBt.CANCEL)
                        {
                            if (null != currentReferenceValue)
                            {
                                // Restoring the baseline changes the index, so
                                // SelectedIndexChanged pushes the old reference back to the model.
                                // Without a recorded baseline the new choice is kept.
                                comboReference.SelectedItem = currentReferenceValue;
                            }
                        }
                    }
                }
            }
        }
        #endregion Construction

        #region Function

        /// <summary>
        /// DataControlChanged event handler
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="newValue"></param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // If PSLabel
            if (objectId.GetType() == typeof(PSLabel) && objectId != null)
            {
                // Each matched label gets its text as newValue's string form, a space, then a unit
                // resource. For example, newValue 12 on labelNominalCurrentValue gives "12", a
                // space, and the unityCurrent text. A label not listed is left untouched.
                PSLabel labelObject = objectId as PSLabel;
                if (labelObject == labelNominalCurrentValue)
                {
                    labelObject.Text = newValue.ToString() + " " + Resources.unityCurrent;
                }
                else if (labelObject == labelMaxTransientCurrentValue)
                {
                    labelObject.Text = newValue.ToString() + " " + Resources.unityCurrent;
                }
                else if (labelObject == labelVoltageValue)
                {
                    labelObject.Text = newValue.ToString() + " " + Resources.unityVoltage;
                }
                else if (labelObject == labelNominalPowerValue)
                {
                    labelObject.Text = newValue.ToString() + " " + Resources.unityCurrent;
                }
                else if (labelObject == labelLinevoltageValue)
                {
                    labelObject.Text = newValue.ToString() + " " + Resources.unityVoltage;
                }
            }

            // If Combo
            if (objectId.GetType() == typeof(Identifier))
            {
                // Combo notifications arrive keyed by the Identifier registered in LinksComboBox.
                // PropertyName picks whether the list or the selection is being replaced.
                Identifier id = (Identifier)objectId;

                if (id.Control is PSComboBoxAdv)
                {
                    PSComboBoxAdv comboBox = (PSComboBoxAdv)id.Control;

                    if (id.PropertyName == "Items")
                    {
                        // newValue must implement IList; otherwise the cast throws. A null
                        // newValue makes the ArrayList constructor throw ArgumentNullException.
                        ArrayList listOfItems = new ArrayList((IList)newValue);
                        // The whole list is rebuilt on each notification, so the previous
                        // selection is lost until a SelectedItem notification arrives.
                        comboBox.Items.Clear();

                        for (int itemCounter = 0; itemCounter < listOfItems.Count; itemCounter++)
                        {
                            // Each entry is converted to text in place before filtering.
                            listOfItems[itemCounter] = CustomizeComboItem(false, comboBox, listOfItems[itemCounter].ToString());
                        }

                        foreach (object item in listOfItems)
                        {
                            // Exclude empty values.
                            if (item.ToString() != "empty")
                            {
                                // Entries whose text is exactly "empty" are dropped. For example,
                                // ["A","empty","B"] leaves the combo with "A" and "B".
                                comboBox.Items.Add(item.ToString());
                            }
                        }
                    }
                    else if (id.PropertyName == "SelectedItem")
                    {
                        // If this changes the index, SelectedIndexChanged fires and
                        // OnComboSelectedIndexChanged writes the same value back to the model and
                        // re-evaluates topology state.
                        comboBox.SelectedItem = CustomizeComboItem(false, comboBox, newValue.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Apply combo custom text
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private string CustomizeComboItem(bool reset, PSComboBoxAdv comboBox, string item)
        {
            // This is the single place for per-combo text mapping in both directions, and today it
            // is an identity in both.
            return item;
        }
        #endregion Function

        #region Buttons Click Event Handlers

        /// <summary>
        /// Click Event Handler of the OK Button
        /// </summary>
        protected override void ClickingButtonOK()
        {
            // The base handling runs before the modified-topology flag is written.
            base.ClickingButtonOK();
            // Signal topology is modified or not
            if (this.modifiedTopology != null)
            {
                if (this.currentTopologyMode == TopologyEditionMode.topologyEditionMode)
                {
                    this.modifiedTopology.ChangeFrom(this, true);
                }
                else
                {
                    this.modifiedTopology.ChangeFrom(this, false);
                }
            }
        }

        /// <summary>
        /// Click Event Handler of the Cancel Button
        /// </summary>
        protected override void ClickingButtonCancel()
        {
            // Only delegates to the base behaviour, adding nothing here.
            base.ClickingButtonCancel();
        }

        #endregion Buttons Click Event Handler

        #region IBaseControl Membres

        /// <summary>
        /// Raised only by OnTopologySettingsModified, with the same flag written to
        /// topologyBtnState.
        /// </summary>
        public override event TopologyDataChangedDelegate TopologyDataChanged;

        /// <summary>
        /// This runs after each combo selection change and decides the flag sent to both the
        /// OK-button state attribute and TopologyDataChanged.
        /// </summary>
        private void OnTopologySettingsModified(object sender, EventArgs e)
        {
            bool topologyChanged = false;

            // In operation mode the flag is true.
            if (currentTopologyMode == TopologyEditionMode.topologyOperationMode)
            {
                topologyChanged = true;
            }
            else
            {
                if (comboReference.SelectedItem != null)
                {
                    // The first non-null reference selection seen here becomes the baseline that
                    // comboReference_SelectionChangeCommitted restores on Cancel. It is set once
                    // and never overwritten by later calls.
                    if (null == currentReferenceValue)
                    {
                        currentReferenceValue = comboReference.SelectedItem;
                    }

                    if (currentReferenceValue.ToString() == comboReference.SelectedItem.ToString())
                    {
                        topologyChanged = false;
                    }
                }
                // In edition mode the reference combo is enabled and the firmware combo locked on
                // each call, and the flag sent out is true.
                comboReference.Enabled = true;
                comboFirmwareVersion.Enabled = false;
                topologyChanged = true;
            }

            // notify button enable state
            topologyBtnState.ChangeFrom(this, topologyChanged);

            // notify if something has changed
            if (TopologyDataChanged != null)
            {
                TopologyDataChanged(topologyChanged);
            }
        }

        //Clean topology properties
        protected override void Dispose(bool disposing)
        {
            // components is only disposed during explicit disposal, never from a finalizer pass.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion IBaseControl Membres

        #region Internal structures

        /// <summary>
        /// Pairs a control with one of its property names. It serves as the Linker key for the
        /// combo links, and NotificationLinkedDataHasChanged uses it to route values to Items or
        /// SelectedItem.
        /// </summary>
        private struct Identifier
        {
            private System.Windows.Forms.Control control;
            private string propertyName;

            public Identifier(System.Windows.Forms.Control control, string propertyName)
            {
                this.control = control;
                this.propertyName = propertyName;
            }

            public System.Windows.Forms.Control Control
            {
                get
                {
                    return control;
                }
            }

            public string PropertyName
            {
                get
                {
                    return propertyName;
                }
            }
        }
        #endregion
    }
}
