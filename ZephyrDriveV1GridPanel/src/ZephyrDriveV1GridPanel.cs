/*
 * Intercepts cell state changes in a device parameter grid and ties them to safety popups, status
 * bar warnings and one command flag. On load it fetches two parameter bricks from the kernel: the
 * device parameters and the extra data, which holds the status bar and command state. If either is
 * still null when needed, it is fetched again. When a warning state turns on, a popup built from
 * the safety messages may ask for confirmation and cancel the change. When an error state turns
 * on, a parameter-specific statement of avoidance and an icon are written to the status bar
 * attributes, or those attributes are cleared. The safety messages are filled whenever the
 * model-id property is set or updated.
 */
using System.Collections.Generic;
using DD.FM.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Panels;
using GUIDeviceLibrary.SafetyPopup;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.LibraryInterface;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Bool;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System.Windows.Forms;
using System.Drawing;
using System;

namespace DeviceView.TabsPanel.DeviceGridPanel
{

    public class ZephyrDriveV1GridPanel : GridPanel
    {
        /// <summary>
        /// Its SafetyParameters dictionary, keyed by parameter id, decides which warning
        /// transitions get a popup; FillSafetyDictionaries fills it from the model passed through
        /// the DATA_SOURCE_PMPORT_MODELID property.
        /// </summary>
        SafetyMessages m_safetyMsgs = new SafetyMessages();
        /// <summary>
        /// Parameter ids whose popup and status bar handling depend on the dLtA connection type
        /// instead of always applying; fixed in the constructor.
        /// </summary>
        private readonly List<string> paramList;
        /// <summary>
        /// Suffix compared with EndsWith against dataSetId to decide whether expand/collapse is
        /// reported as supported.
        /// </summary>
        private const string _MYMENU_DATA_SET_ID = "MyDataSource";
        private string dataSetId;
        /// <summary>
        /// Paths into the extra data brick; the two status bar attributes are resolved on first use
        /// in StatusBarDisplayWarning and then cached.
        /// </summary>
        string PARAM_STATUS_BAR_MESSAGE = "MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text";
        string PARAM_STATUS_BAR_ICON = "MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#icon.Path";
        string COMMAND_ISCONNECTED = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
        /// <summary>
        /// Points at the FCSInProgress attribute, which is set to true when the CtrL parameter
        /// transitions with value 0 while connected.
        /// </summary>
        string FCSDone = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#FCSInProgress|ATB#value";
        const string WARNING_ICON_PATH
           = @"Bitmaps\Zephyr\Warning.png";

        private const string PMGROUP_STATUS_BAR = "MDL#DeviceParameters|GRP#StatusBarMessage|";
        /// <summary>
        /// Statement-of-avoidance paths, one per parameter id; GetStatusBarWarningMessage picks
        /// one, and SPCU has two variants chosen by the connection type.
        /// </summary>
        private const string PMGROUP_STATUS_BAR_BST = "MDL#DeviceParameters|GRP#StatusBarMessage|GRP#StatusBarMessage.bSt|ATB#StatementOfAvoidance";
        private const string PMGROUP_STATUS_BAR_SSC = "MDL#DeviceParameters|GRP#StatusBarMessage|GRP#StatusBarMessage.SSC|ATB#StatementOfAvoidance";
        private const string PMGROUP_STATUS_BAR_SPCU = "MDL#DeviceParameters|GRP#StatusBarMessage|GRP#StatusBarMessage.SPCU|ATB#StatementOfAvoidance";
        private const string PMGROUP_STATUS_BAR_SPCUON = "MDL#DeviceParameters|GRP#StatusBarMessage|GRP#StatusBarMessage.SPCUON|ATB#StatementOfAvoidance";
        private const string PMGROUP_STATUS_BAR_PHr = "MDL#DeviceParameters|GRP#StatusBarMessage|GRP#StatusBarMessage.PHr|ATB#StatementOfAvoidance";
        private const string PMGROUP_STATUS_BAR_EdC = "MDL#DeviceParameters|GRP#StatusBarMessage|GRP#StatusBarMessage.EdC|ATB#StatementOfAvoidance";

        /// <summary>
        /// Shared by IsConnectionTypeDLT and IsSSCType, so it holds whichever attribute was read
        /// last.
        /// </summary>
        UInt32EnumAttribute attributeDLtA;
        //Device Parameters which got from kernel
        private ParametersManagerBrick deviceParameter;

        private ParametersManagerBrick extraDataParameter;
        private IAttribute statusBarDisplayAttribute;
        private IAttribute statusBarIconAttribute;
        private IAttribute lacAttrib;
        /// <summary>
        /// Both are re-read from the extra data brick on every CtrL transition while that brick is
        /// loaded; otherwise they keep their previous value.
        /// </summary>
        private IAttribute isCommandActive;
        private IAttribute isFCSdone;

        public ZephyrDriveV1GridPanel()
        {
            paramList = new List<string>();

            // Add all the parameter ids here
            paramList.Add("bSt");
            paramList.Add("SSC");
            paramList.Add("SPCU");
            paramList.Add("PHr");
            paramList.Add("EdC");
            Font = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Point, 0);

        }

        /// <summary>
        /// Leaves deviceParameter null when the kernel or its provider is missing; callers check
        /// for null and call this again before each use.
        /// </summary>
        private void InitializeDeviceParametersBrick()
        {
            if (kernel != null && kernel.ElementsProvider != null)
            {
                //Load the Device Parameters brick
                deviceParameter = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS22#DEV#Drive#DeviceModule.CD.ParameterModel");
            }
        }

        private void InitializeExtraDataParameters()
        {
            if (kernel != null && kernel.ElementsProvider != null)
            {
                //Load the Extra Data model from kernel
                extraDataParameter = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            }
        }

        /// <summary>
        /// Maps a parameter id to the text of its avoidance attribute. It returns an empty string
        /// when the brick cannot be loaded, the id matches no case, or the attribute lookup gives
        /// null. Example: "SPCU" with dLtA equal to 1 reads the SPCU path; any other dLtA value
        /// reads the SPCUON path.
        /// </summary>
        private string GetStatusBarWarningMessage(string parameterId)
        {
            string statusBarWarningMessage = string.Empty;
            if (deviceParameter == null)
            {
                InitializeDeviceParametersBrick();
            }
            if (deviceParameter != null)
            {
                // Added switch case as we need to display the statements 
                //of avoidance of specific parameter only for that parameter

                IAttribute attr = null;
                switch (parameterId)
                {
                    case "bSt":
                        attr = deviceParameter.parameterManagerPort.
                            GetAttribute(PMGROUP_STATUS_BAR_BST);
                        break;
                    case "SSC":
                        attr = deviceParameter.parameterManagerPort.
            GetAttribute(PMGROUP_STATUS_BAR_SSC);
                        break;
                    case "SPCU":
                        if (IsConnectionTypeDLT())
                        {
                            attr = deviceParameter.parameterManagerPort.
              GetAttribute(PMGROUP_STATUS_BAR_SPCU);
                        }
                        else
                        {
                            attr = deviceParameter.parameterManagerPort.
                         GetAttribute(PMGROUP_STATUS_BAR_SPCUON);
                        }
                        break;
                    case "PHr":
                        attr = deviceParameter.parameterManagerPort.
              GetAttribute(PMGROUP_STATUS_BAR_PHr);
                        break;
                    case "EdC":
                        attr = deviceParameter.parameterManagerPort.
              GetAttribute(PMGROUP_STATUS_BAR_EdC);
                        break;
                }
                if (attr != null)
                {
                    statusBarWarningMessage = attr.AsString();
                }
            }
            return statusBarWarningMessage;
        }
        /// <summary>
        /// Does nothing until the extra data brick and its port exist. A true flag writes the
        /// message for parameter.Id and the warning icon path; a false flag writes empty strings.
        /// Each attribute is changed only when its current string differs, so repeated calls with
        /// the same state issue no change. The parameter is dereferenced only on the true path.
        /// </summary>
        private void StatusBarDisplayWarning(bool showWarning, IParameter parameter)
        {
            if (extraDataParameter != null && extraDataParameter.parameterManagerPort != null)
            {
                if (statusBarDisplayAttribute == null)
                {
                    statusBarDisplayAttribute = extraDataParameter.parameterManagerPort.GetAttribute(PARAM_STATUS_BAR_MESSAGE);
                }
                if (statusBarIconAttribute == null)
                {
                    statusBarIconAttribute = extraDataParameter.parameterManagerPort.GetAttribute(PARAM_STATUS_BAR_ICON);
                }

                if (showWarning)
                {
                    string message = GetStatusBarWarningMessage(parameter.Id);
                    if (!statusBarDisplayAttribute.AsString().Equals(message))
                    {
                        statusBarDisplayAttribute.ChangeFromString(this, message);
                    }
                    if (!statusBarIconAttribute.AsString().Equals(WARNING_ICON_PATH))
                    {
                        statusBarIconAttribute.ChangeFromString(this, WARNING_ICON_PATH);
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

        /// <summary>
        /// The base load runs first, then both bricks are fetched; later handlers still retry if
        /// either came back null.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitializeDeviceParametersBrick();
            InitializeExtraDataParameters();
        }

        /// <summary>
        /// Reads the dLtA enumeration under the Conf group and returns true only when its raw
        /// UInt32 value is 1. For example, 0 or 2 gives false, as does a missing brick or port.
        /// </summary>
        private bool IsConnectionTypeDLT()
        {
            if (deviceParameter != null && deviceParameter.parameterManagerPort != null)
            {
                attributeDLtA = (UInt32EnumAttribute)deviceParameter.parameterManagerPort.GetAttribute("MDL#DeviceParameters|CFG#Conf|PRM#dLtA|ATB#Value");
                if ((UInt32)attributeDLtA.AsObject() == 1)
                {

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as IsConnectionTypeDLT but on the SSC value under the Adj group: true only for
        /// 1.
        /// </summary>
        private bool IsSSCType()
        {

            if (deviceParameter != null && deviceParameter.parameterManagerPort != null)
            {
                attributeDLtA = (UInt32EnumAttribute)deviceParameter.parameterManagerPort.GetAttribute("MDL#DeviceParameters|CFG#Adj|PRM#SSC|ATB#Value");
                if ((UInt32)attributeDLtA.AsObject() == 1)
                {

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Handles the warning and error states only when they turn on; turning them off passes
        /// straight to the base. The CtrL check afterwards runs for every transition. Setting
        /// e.Cancel stops the transition.
        /// </summary>
        protected override void OnBeforeStateTransition(object sender, StateTransitionEventArgs e)
        {
            if (e.CellState == CellStates.DisplayForWarning)
            {
                //This means safely state is turned on
                if (e.StateValue)
                {
                    //e.Attribute parent is the parameter
                    if (e.Attribute != null && e.Attribute.Parent != null)
                    {
                        string parameterId = e.Attribute.Parent.Id;
                        // Only parameters with an entry in the safety dictionary get a popup; any
                        // other warning transition proceeds unchanged.
                        if (m_safetyMsgs.SafetyParameters.ContainsKey(parameterId))
                        {
                            SafetyPopupWindow popUp = new SafetyPopupWindow(m_safetyMsgs.SafetyParameters[parameterId]);
                            DialogResult result = DialogResult.None;
                            // For listed ids the popup appears only when dLtA is 1; otherwise the
                            // result is set to OK, so the transition proceeds without asking.
                            if (paramList.Contains(parameterId))
                            {
                                if (deviceParameter == null)
                                {
                                    InitializeDeviceParametersBrick();
                                }
                                if (IsConnectionTypeDLT())
                                {
                                    result = popUp.ShowDialog(this);
                                }
                                else
                                {
                                    result = DialogResult.OK;
                                }

                            }
                            else
                            {
                                result = popUp.ShowDialog(this);
                            }
                            // The window is disposed right after its modal result is read, so each
                            // transition uses a fresh popup.
                            popUp.Dispose();

                            // Any result other than OK cancels, including a closed dialog; so does
                            // None, which cannot occur here because every path assigns a result.
                            if (result != DialogResult.OK)
                            {
                                //Cancel transition if return is cancel
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            else if (e.CellState == CellStates.DisplayForError)
            {
                //This means out of range state is turned on
                if (e.StateValue)
                {
                    //e.Attribute parent is the parameter
                    if (e.Attribute != null && e.Attribute.Parent != null)
                    {
                        // The error branch only sets or clears the status bar and never cancels
                        // the transition.
                        string parameterId = e.Attribute.Parent.Id;
                        //Check the extra data
                        if (extraDataParameter == null)
                        {
                            InitializeExtraDataParameters();
                        }
                        // For listed ids, dLtA equal to 1 shows the warning. Otherwise the warning
                        // shows only for SPCU when SSC is 1, and every other case clears the bar.
                        // Example: SPCU with dLtA 0 and SSC 1 shows the warning, and because dLtA
                        // is not 1, the message comes from the SPCUON path.
                        if (paramList.Contains(parameterId))
                        {
                            if (deviceParameter == null)
                            {
                                InitializeDeviceParametersBrick();
                            }
                            if (IsConnectionTypeDLT())
                            {
                                StatusBarDisplayWarning(true, e.Attribute.Parent as IParameter);
                            }
                            // added for SSC specific code
                            else if (IsSSCType() && parameterId == "SPCU")
                            {
                                StatusBarDisplayWarning(true, e.Attribute.Parent as IParameter);
                            }
                            else
                            {
                                StatusBarDisplayWarning(false, null);
                            }

                        }
                        else
                        {
                            StatusBarDisplayWarning(false, null);
                        }
                    }
                }
            }

            // Independent of the cell state: when the connection command attribute is true and
            // CtrL's Value renders as "0", the FCS-in-progress flag is set to true.
            if(e.Attribute!=null && e.Attribute.Parent!= null && e.Attribute.Parent.Id == "CtrL")
            {
                if (extraDataParameter != null)
                {
                    isCommandActive = extraDataParameter.parameterManagerPort.GetAttribute(COMMAND_ISCONNECTED);
                    isFCSdone = extraDataParameter.parameterManagerPort.GetAttribute(FCSDone);
                }
                if (isCommandActive != null  && isCommandActive.AsBoolean())
                {
                    IParameter parameter = e.Attribute.Parent as IParameter;
                    object paramValue = parameter.GetAttribute("Value").AsObject();
                    if (paramValue.ToString() =="0")
                    {
                        isFCSdone.ChangeFrom(this, true);
                    }
                }
            }
            // Runs after the handling above, so the base receives the same event arguments with
            // any Cancel already set.
            base.OnBeforeStateTransition(sender, e);
        }

        /// <summary>
        /// Handles its own keys before passing every property to the base.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                //if brick is set (for test of path datasets)
                case "DATA_SOURCE_PMPORT_MODELID":
                    // The value must be a KeyValuePair of port and model id, or the cast throws;
                    // the dictionaries are filled only when the port is non-null and the id is
                    // non-empty.
                    KeyValuePair<IParametersManagerPort, string> pmPortModelId = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    if ((null != pmPortModelId.Key) && (!string.IsNullOrEmpty(pmPortModelId.Value)))
                    {
                        IModel model = pmPortModelId.Key.GetModel(pmPortModelId.Value);
                        m_safetyMsgs.FillSafetyDictionaries(model);
                    }
                    break;
                case "DATA_SOURCE_DATASET":
                    // Kept for the EXPAND_SUPPORTED query in GetPropertyValue.
                    dataSetId = (string)propertyValue;
                    break;
            }

            base.SetPropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// Mirrors SetPropertyValue but calls the base first, then refreshes the safety
        /// dictionaries or dataset id, and returns the base's result unchanged.
        /// </summary>
        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            bool bReturn = base.UpdatePropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case "DATA_SOURCE_PMPORT_MODELID":
                    KeyValuePair<IParametersManagerPort, string> pmPortModelId = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    if ((null != pmPortModelId.Key) && (!string.IsNullOrEmpty(pmPortModelId.Value)))
                    {
                        IModel model = pmPortModelId.Key.GetModel(pmPortModelId.Value);
                        m_safetyMsgs.FillSafetyDictionaries(model);
                    }
                    break;
                case "DATA_SOURCE_DATASET":
                    dataSetId = (string)propertyValue;
                    break;
            }

            return bReturn;
        }

        /// <summary>
        /// Returns null for a null name. A few keys are answered here; the rest go to the base.
        /// </summary>
        public override object GetPropertyValue(string propertyName)
        {
            object objReturn = null;

            if (null == propertyName)
            {
                return objReturn;
            }

            switch (propertyName)
            {
                case "EXPAND_SUPPORTED":
                    // Example: a dataset id ending in "MyDataSource" returns the base's
                    // expand/collapse support, while a null or other id returns false at once.
                    if (dataSetId != null && dataSetId.EndsWith(_MYMENU_DATA_SET_ID))
                    {
                        objReturn = base.ExpandCollapseSupported();
                    }
                    else
                    {
                        return false;
                    }
                    break;

                case "SEARCH_SUPPORTED":
                    objReturn = base.SearchSupported();
                    break;

                case "LAST_SEARCH_SUCCESSFULL":
                    // Reports the flag kept by the base class for the most recent search.
                    objReturn = m_bLastSearchSuccessfull;
                    break;

                case "VISIBLE_COLUMNS_ORDER":
                    objReturn = base.VisibleColumnsOrder();
                    break;

                default:
                    // Any key not handled above gets the base's answer, so this override only adds
                    // to or narrows the base's behaviour.
                    objReturn = base.GetPropertyValue(propertyName);
                    break;
            }

            return objReturn;
        }

        /// <summary>
        /// Designer-style layout: sets the name and a 1327 by 594 size, and clears the three PS
        /// property bindings to empty names with no operation.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ZephyrDriveV1GridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ZephyrDriveV1GridPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.Size = new System.Drawing.Size(1327, 594);
            this.ResumeLayout(false);

        }
    }

}
