/*
 * A grid panel for a drive's parameter table that asks for confirmation before a safety-listed
 * cell is edited and shows a warning text and icon in a status bar. Two parameter bricks are found
 * through the kernel's elements provider when first needed and kept in fields. The device brick is
 * looked up on load, and the lookup is retried whenever it is still null. When a cell becomes
 * current, the status bar warning is cleared and then set again if the parameter matches a
 * StatusBarMessage subgroup; leaving or selecting a cell clears it. The safety dictionaries are
 * filled when the data source port and model id property is set or updated.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Lists;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.ParametersGroups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Bricks;
using ParametersManager.Valorizations.Model;
using ExtGUILibrary.Panels;
using ExtGUILibrary.Controls.Tables;
using ExtGUILibrary.Controls.Tables.CellNodes;
using ExtGUILibrary.Controls.Tables.CellNodes.InPlaceNodes;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.HelpManager;
using ExtGUILibrary.TreeNodes;
using ExtGUILibrary.Manager.ValorizationManagers;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.ScreenProperties;
using GUILibraryInterfaces.CoreBindings;
using GUILibraryInterfaces.CoreBindings.WirableProperties;
using GUIDeviceLibrary.Port.Controllers;
using GUIDeviceLibrary.SafetyPopup;
using DD.FM.Architecture.SafetyParams;
using ATS48ParameterManager;
using FunctionsManager;

namespace DeviceView.TabsPanel.DeviceGridPanel
{
    /// <summary>
    /// Extends GridPanel by hooking the base cell state transitions and by intercepting property
    /// set, update and get for the data source keys before or after the base handles them.
    /// </summary>
    public class ATS48DriveV1GridPanel : GridPanel
    {
        #region Private Members

        /// <summary>
        /// Suffix checked against dataSetId in GetPropertyValue: only a dataset id ending with this
        /// string lets the base decide expand/collapse support.
        /// </summary>
        const string _MYMENU_DATA_SET_ID = "MyDataSource";
        /// <summary>
        /// Last value given for DATA_SOURCE_DATASET; stays null until then, which makes
        /// EXPAND_SUPPORTED report false.
        /// </summary>
        private string dataSetId;
        /// <summary>
        /// Safety dictionaries keyed by parameter id; they are filled only by a
        /// DATA_SOURCE_PMPORT_MODELID property, so before that no popup is shown.
        /// </summary>
        private SafetyMessages m_safetyMsgs = new SafetyMessages();
        /// <summary>
        /// Device parameter brick; null until found, and every user retries the lookup while it is
        /// null.
        /// </summary>
        private ParametersManagerBrick deviceParameter;
        /// <summary>
        /// Extra data brick holding the status bar attributes; looked up lazily like
        /// deviceParameter.
        /// </summary>
        private ParametersManagerBrick extraDataParameter;
        /// <summary>
        /// Status bar text and icon attributes, looked up once the extra data port exists and
        /// reused afterwards.
        /// </summary>
        private IAttribute statusBarDisplayAttribute = null;
        private IAttribute statusBarIconAttribute = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of ATS48DriveV1GridPanel
        /// </summary>
        public ATS48DriveV1GridPanel()
            : base()
        {
            // Arial 9 point regular, with character set byte 0.
            this.Font = new Font("Arial", 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Initialize Parameters Manager Brick for the Device Parameter
        /// </summary>
        private void InitializeDeviceParametersBrick()
        {
            // Without a kernel or provider the field is left unchanged, so it stays null on a
            // first call.
            if (this.kernel != null && this.kernel.ElementsProvider != null)
            {
                deviceParameter = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#DEV#Drive#DeviceModule.CD.ParameterModel");                
            }

            if (deviceParameter != null)
            {

                //MDL#DeviceParameters|CFG#ActualData|PRM#Add|ATB#Value
                IAttribute ConfigParAdd = deviceParameter.parameterManagerPort.GetAttribute("MDL#DeviceParameters|CFG#ActualData|PRM#Add|ATB#Value");
                // When found, the owning parameter's Value attribute is made read only.
                if (ConfigParAdd != null)
                {
                    // The attribute's parent is taken as the parameter that owns it.
                    IParameter ConfigParAddParam = (IParameter)ConfigParAdd.Parent;
                    if (ConfigParAddParam != null)
                    {
                        // ReadOnly is set through its string form ("True"), with this panel given
                        // as the source of the change.
                        ConfigParAddParam.GetAttribute("Value").GetProperty("ReadOnly").ChangeFromString(this, Boolean.TrueString);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize Parameters Manager Brick for the Extra Data Parameter
        /// </summary>
        private void InitializeExtraDataParameters()
        {

            if (this.kernel != null && this.kernel.ElementsProvider != null)
            {
                // Fixed element key; if nothing is registered under it, the field stays null and
                // StatusBarDisplayWarning does nothing.
                extraDataParameter = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");                
            }
        }

        /// <summary>
        /// Retrieve the value for the Statusbar Warning message
        /// </summary>
        /// <param name="parameterId"></param>
        /// <returns></returns>
        private string GetStatusBarWarningMessage(string parameterId)
        {
            // Stays empty when the brick or the attribute is missing, and the caller then writes
            // this empty text to the status bar.
            string statusBarMsgTxt = string.Empty;

            if (deviceParameter == null)
            {
                InitializeDeviceParametersBrick();
            }

            if (deviceParameter != null)
            {
                IAttribute statementOfAvoidance = null;
                // The path is built from the parameter id: for id P1 it ends in
                // GRP#StatusBarMessage.P1|ATB#StatementOfAvoidance.
                statementOfAvoidance = deviceParameter.parameterManagerPort.GetAttribute(string.Format("MDL#DeviceParameters|GRP#StatusBarMessage|GRP#StatusBarMessage.{0}|ATB#StatementOfAvoidance", parameterId));

                if (statementOfAvoidance != null)
                {
                    statusBarMsgTxt = statementOfAvoidance.AsString();
                }
            }

            return statusBarMsgTxt;
        }

        /// <summary>
        /// Display/Remove Warning icon & text in StatusBar
        /// </summary>
        /// <param name="showWarning"></param>
        /// <param name="parameter"></param>
        private void StatusBarDisplayWarning(bool showWarning, IParameter parameter)
        {
            if (extraDataParameter == null)
            {
                InitializeExtraDataParameters();
            }

            // Without the extra data brick or its port the method changes nothing.
            if(extraDataParameter != null && extraDataParameter.parameterManagerPort != null)
            {
                if (statusBarDisplayAttribute == null)
                {
                    statusBarDisplayAttribute = extraDataParameter.parameterManagerPort.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text");
                }

                if (statusBarIconAttribute == null)
                {
                    statusBarIconAttribute = extraDataParameter.parameterManagerPort.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#icon.Path");
                }

                // Each attribute is written only when its current value differs, so repeated calls
                // in the same state leave the attributes untouched.
                if (showWarning)
                {
                    // The message text comes from the subgroup named after the parameter's Id, so
                    // parameter must be non-null on this branch.
                    string messageText = GetStatusBarWarningMessage(parameter.Id);

                    if (!statusBarDisplayAttribute.AsString().Equals(messageText))
                    {
                        statusBarDisplayAttribute.ChangeFromString(this, messageText);
                    }

                    // Fixed relative path of the warning icon.
                    if (!statusBarIconAttribute.AsString().Equals(@"Bitmaps\ATS48\Warning.png"))
                    {
                        statusBarIconAttribute.ChangeFromString(this, @"Bitmaps\ATS48\Warning.png");
                    }
                }
                else
                {
                    if (!statusBarDisplayAttribute.AsString().Equals(string.Empty))
                    {
                        statusBarDisplayAttribute.ChangeFromString(this, string.Empty);
                    }

                    if (!statusBarIconAttribute.AsString().Equals(string.Empty))
                    {
                        statusBarIconAttribute.ChangeFromString(this, string.Empty);
                    }
                }
            }
    }

        #endregion

        #region Protected methods
        /// <summary>
        /// Actions to perform on ATS48DriveV1GridPanel Load
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Base load runs first; then the device brick is fetched so its read-only setting is
            // applied and the brick is cached.
            base.OnLoad(e);
            InitializeDeviceParametersBrick();
        }

        /// <summary>
        /// Safety popup will be shown before allowing to fill cell
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnBeforeStateTransition(object sender, StateTransitionEventArgs e)
        {
            // Handles a cell being activated; StateValue must be true.
            if (e.CellState == CellStates.CurrentCellActivated && e.StateValue)
            {
                if (e.Attribute != null && e.Attribute.Parent != null)
                {
                    // Id of the parameter that owns the attribute, used both for the status bar
                    // match and for the safety lookup.
                    string parameterId = e.Attribute.Parent.Id; 
                    // Clears any earlier warning first, so a cell without a matching message
                    // leaves the bar empty.
                    StatusBarDisplayWarning(false, e.Attribute.Parent as IParameter);

                    if (deviceParameter == null)
                    {
                        InitializeDeviceParametersBrick();
                    }

                    // The port is cast to ATS48ParameterManagerPort to reach GetGroup; the group
                    // is null when the brick is missing.
                    IGroup statusBarMessageGroup = deviceParameter != null ? ((ATS48ParameterManagerPort)deviceParameter.parameterManagerPort).GetGroup("StatusBarMessage") : null;
                    IList<IGroup> subGroupsOfStatusBarMessageGroup = null;

                    if(statusBarMessageGroup != null)
                    {
                        subGroupsOfStatusBarMessageGroup = statusBarMessageGroup.GetSubgroups();
                    }

                    if (subGroupsOfStatusBarMessageGroup != null)
                    {
                        // The first subgroup whose ParameterId attribute equals the id turns the
                        // warning on, and break stops the scan there. The text is then read from
                        // the subgroup named StatusBarMessage.<Id>, so the ParameterId value and
                        // the subgroup name have to agree.
                        foreach (var itemGroup in subGroupsOfStatusBarMessageGroup)
                        {
                            IExtendedAttribute parameterIdAttrInGroup = itemGroup.GetAttribute("ParameterId");

                            if (parameterIdAttrInGroup != null && parameterId == parameterIdAttrInGroup.AsString())
                            {
                                StatusBarDisplayWarning(true, e.Attribute.Parent as IParameter);
                                break;
                            }
                        }
                    }

                    //if SafetyMsgs dictionary contains the parameter then open Popup
                    if (m_safetyMsgs.SafetyParameters.ContainsKey(parameterId))
                    {
                        // A popup is shown only for ids present in the safety dictionary; its
                        // entry supplies the content, with TYPE1 buttons.
                        SafetyPopupWindow safeDialog = new SafetyPopupWindow(m_safetyMsgs.SafetyParameters[parameterId], ePopupButtonType.TYPE1);

                        //Show the Popup
                        DialogResult result = DialogResult.None;
                        // Modal with the panel as owner; the dialog is disposed right after it
                        // closes.
                        result = safeDialog.ShowDialog(this);
                        safeDialog.Dispose();

                        //if user click on cancel button then cancel the process
                        if (result != DialogResult.OK)
                        {
                            // Any result other than OK flags the transition as cancelled; the
                            // status bar warning set above stays in place.
                            e.Cancel = true;
                        }
                    }
                }
            }
            else if (e.CellState == CellStates.CurrentCellExit && e.StateValue)
            {
                if (e.Attribute != null && e.Attribute.Parent != null)
                {
                    if (extraDataParameter == null)
                    {
                        InitializeExtraDataParameters();
                    }

                    // Leaving a cell clears the status bar text and icon.
                    StatusBarDisplayWarning(false, null);
                }
            }
            // The base handler runs for every transition after this handling, including cancelled
            // ones.
            base.OnBeforeStateTransition(sender, e);
        }

        protected override void OnAfterStateTransition(object sender, StateTransitionEventArgs e)
        {
            // Selecting a cell also clears the warning.
            if(e.CellState == CellStates.CellSelected)
            {
                if(e.Attribute != null && e.Attribute.Parent != null)
                {
                    StatusBarDisplayWarning(false, e.Attribute.Parent as IParameter);
                }
            }
            base.OnAfterStateTransition(sender, e);
        }
        #endregion

        #region virtual methods

        /// <summary>
        /// Sets the given panel's property to the given value
        /// </summary>
        /// <param name="propertyName">Name of the panel's property.</param>
        /// <param name="propertyValue">Value for the panel's property.</param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Known keys are handled before the base sees the property; UpdatePropertyValue uses
            // the opposite order.
            switch (propertyName)
            {
                case "DATA_SOURCE_PMPORT_MODELID":
                    // propertyValue must be a boxed KeyValuePair of port and model id; any other
                    // type, or null, throws when it is unboxed.
                    KeyValuePair<IParametersManagerPort, string> pair = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    // Both the port and a non-empty model id are required; otherwise the
                    // dictionaries keep their current contents.
                    if (pair.Key != null && !string.IsNullOrEmpty(pair.Value))
                    {
                        IModel model = pair.Key.GetModel(pair.Value);
                        //Fill the safety dictionaries with the Safety messages and Parameters data
                        m_safetyMsgs.FillSafetyDictionaries(model);
                    }
                    break;
                case "DATA_SOURCE_DATASET":
                    // Stored for the EXPAND_SUPPORTED check.
                    dataSetId = (string)propertyValue;
                    break;
            }
            // The base receives every property, including those handled above.
            base.SetPropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// Updates the value of the given property.
        /// </summary>
        /// <param name="propertyName">The property to update.</param>
        /// <param name="propertyValue">The new value of the property.</param>
        /// <returns>Result of the operation.</returns>
        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            // The base result is returned whatever the local handling does.
            bool result = base.UpdatePropertyValue(propertyName, propertyValue);
			
            switch (propertyName)
            {
                case "DATA_SOURCE_PMPORT_MODELID":
                    KeyValuePair<IParametersManagerPort, string> pair = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    if (pair.Key != null && !string.IsNullOrEmpty(pair.Value))
                    {
                        IModel model = pair.Key.GetModel(pair.Value);
                        //Fill the safety dictionaries with the Safety messages and Parameters data
                        m_safetyMsgs.FillSafetyDictionaries(model);
                    }
                    break;
                case "DATA_SOURCE_DATASET":
                    dataSetId = (string)propertyValue;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Retrieve the properties in the control
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        /// <returns>PropertyValue</returns>
        public override object GetPropertyValue(string propertyName)
        {
            // A null propertyName returns null without calling the base.
            object result = null;

            if (propertyName != null)
            {
                switch (propertyName)
                {
                    case "EXPAND_SUPPORTED":
                        // For example "Main.MyDataSource" lets the base decide, while "Main.Other"
                        // or a null id gives false.
                        if (dataSetId != null && dataSetId.EndsWith(_MYMENU_DATA_SET_ID))
                        {
                            result = base.ExpandCollapseSupported();
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case "SEARCH_SUPPORTED":
                        result = base.SearchSupported();
                        break;
                    
                    case "LAST_SEARCH_SUCCESSFULL":
                        // Field inherited from the base class.
                        result = m_bLastSearchSuccessfull;
                        break;
                    case "VISIBLE_COLUMNS_ORDER":
                        result = base.VisibleColumnsOrder();
                        break;
                    default:
                        // Any other name is answered by the base.
                        result = base.GetPropertyValue(propertyName);
                        break;
                }
            }
            return result;
        }
        #endregion
    }
}
