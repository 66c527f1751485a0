/*
 * Adapts the base parameter services for one system device, so that the parameters of its
 * sub-devices are shown, stepped, range-checked and written with device-specific rules. It also
 * pushes changes of the drive identification attributes (In, ICL, ULN) into the device parameter
 * model. The constructor hooks TopologyApplied. Each applied topology then hooks the drive In
 * attribute, and a change of In runs UpdateULnValue and ApplyPartialFactorySettings, which copy
 * the drive values into the TopologyFactorySettings group and recompute the ILt and ILt2 maxima.
 * The display and edit overrides scale ttO, OIt and bSt by 10 and tbr by 1000, keep T90, t92 and
 * OId on steps of 5 and ILt and ILt2 on steps of 10, and clamp mixed attributes to MinValue and
 * MaxValue. deviceModel and the cached attributes are filled lazily by IntializeParameter, which
 * callers run while deviceModel is null; IsFromEditBox is set on a write and consumed by the next
 * DisplayedValue change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Selection;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Services;
using ParametersManager.Architecture;
using DependenciesEngine;
using DependenciesManager.Dependencies;
using DependenciesManager.Dependencies.Paths;
using DependenciesManager.Dependencies.Paths.Attributes;
using System.Globalization;
using ParametersManager.Descriptors;
using CompiledModel;
using ParametersManager.Valorizations.Attributes.Mixed;
using DependenciesManager;
using ParametersManager.Descriptors.DataTypes.Enums;
using ArchitectureLayer.Common.Exceptions;
using ParametersManager.Descriptors.DataTypes;
using ArchitectureLayer.Common;
using ParametersManager.Valorizations.Attributes.Standard;
using ParametersManager.Valorizations.Attributes.Standard.Text;
using FunctionsManager.Services.Enum;

namespace ZephyrSystemServices.Common
{
    /// <summary>
    /// Each override adjusts its input or output around a call to the base implementation. The base
    /// class supplies the kernel that every element lookup goes through.
    /// </summary>
    public class ZephyrParametersManagerServices : ParametersManagerServices
    {
        const string VALUE_ATTRIBUTE = "Value";
        const string FACTORYVALUE_ATTRIBUTE = "FactoryValue";
        /// <summary>
        /// Id of the boolean attribute that marks a parameter whose Value differs from its
        /// FactoryValue. OnAttributeValueChanged sets it to "True" or "False", and
        /// ApplyPartialFactorySettings clears it.
        /// </summary>
        const string DIFFFROMFACTVALUE_ATTRIBUTE = "PenValue";
        const string DISPLAYED_VALUE_ATTRIBUTE = "DisplayedValue";
        const string DISPLAYED_FACTORYVALUE_ATTRIBUTE = "DisplayedFactoryValue";
        const string DISPLAYED_MAXVALUE_ATTRIBUTE = "DisplayedMaxValue";
        const string DISPLAYED_MINVALUE_ATTRIBUTE = "DisplayedMinValue";
        const string UNITLABEL_ATTRIBUTE = "UnitLabel";
        const string MINVALUE_ATTRIBUTE = "MinValue";
        const string MAXVALUE_ATTRIBUTE = "MaxValue";
        /// <summary>
        /// Element path of the parameters manager that holds the drive identification attributes
        /// read through the ATTRIBUTE_PATH_* constants.
        /// </summary>
        const string MODEL_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        /// <summary>
        /// Element path of the extra-data parameters manager that holds the environment attributes;
        /// SYSTEM_EXTRABRICK_PATH has the same text.
        /// </summary>
        const string systemExtraDataPMFullId = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        const string ATTRIBUTE_PATH_IN = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_In";
        /// <summary>
        /// Prefix completed with an attribute name by GetIdentificationParameterValues: appending
        /// "ULN" gives the same path as ATTRIBUTE_PATH_ULN, and appending "In" gives
        /// ATTRIBUTE_PATH_IN.
        /// </summary>
        const string ATTRIBUTE_PATH_COMMON = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_";
        const string ATTRIBUTE_PATH_ICL = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_ICL";
        const string ATTRIBUTE_PATH_ULN = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_ULN";
        const string ON_PARAMETER_CHANGED_ROOT = "OnParameterChanged";
        /// <summary>
        /// Dependency group that OnAttributeValueChanged disables once In, Uln or In2 changes on a
        /// modified topology.
        /// </summary>
        const string PARMETER_DEPENDENCY_GROUP = "TopologyDependency";
        const string ATTRIBUTE_PATH_SPCU = "MDL#DeviceParameters|CFG#Adj|PRM#SPCU|ATB#Value";
 
        /// <summary>
        /// Path of the dataset state attribute, which the constructor reads into dataSetState.
        /// </summary>
        const string DATASETSTATE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value";
        /// <summary>
        /// State written into dataSetState the first time a parameter value is seen to differ from
        /// its factory value after the topology is initialized.
        /// </summary>
        const string VALID_MODIFIED = "VALID_MODIFIED";

        /// <summary>
        /// Id of the device model group whose parameters GetFaultGroupParameters collects.
        /// </summary>
        const string FAULT_GROUP = "FaultDataSources.TVFault.LastHistory";

        /// <summary>
        /// Parameter ids, compared with IParameter.Id by exact, case-sensitive string equality, so
        /// the parameter id "Uln" and the attribute suffix "ULN" never match each other.
        /// </summary>
        const string PARAMETER_TTO = "ttO";
        const string PARAMETER_LFT = "LFt";
        const string PARAMETER_OIT = "OIt";
        const string PARAMETER_TBR = "tbr";
        const string PARAMETER_IN = "In";
        const string PARAMETER_DLTA = "dLtA";
        const string PARAMETER_IN2 = "In2";
        const string PARAMETER_ULN = "Uln";
        const string PARAMETER_ICL = "IcL";
        const string PARAMETER_T90 = "t90";
        const string PARAMETER_T92 = "t92";
        const string PARAMETER_OID = "OId";
        const string PARAMETER_BST = "bSt";
        const string PARAMETER_ILt = "ILt";
        const string PARAMETER_ILt2 = "ILt2";
        const string PARAMETER_UId = "UId";
        /// <summary>
        /// Edit step for T90, t92 and OId; ILt and ILt2 use INCREMENT_BY_10 instead.
        /// </summary>
        const int INCREMENT_BY_5 = 5;
        const int INCREMENT_BY_10 = 10;

        /// <summary>
        /// The service owner cast to the system device; its sub-devices, dependency engine and
        /// function manager are reached through it.
        /// </summary>
        RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice = null;
        /// <summary>
        /// Parameter model of a sub-device, set by IntializeParameter; methods that need it call
        /// IntializeParameter first while it is still null.
        /// </summary>
        IModel deviceModel;
        /// <summary>
        /// Cached Value attributes of ILt, ILt2, In2, In and ICL, plus the ILt and ILt2 parameters,
        /// all filled by IntializeParameter. computeMaxILT and computeMaxILT2 read them and do
        /// nothing while they are null.
        /// </summary>
        IAttribute attribILT;
        IAttribute attribILT2;
        IAttribute attribIN2;
        IAttribute attribIN;
        IAttribute attribICL;
        IParameter paramILT;
        IParameter paramILT2;
        /// <summary>
        /// Parameters of the fault group, filled only by GetFaultGroupParameters.
        /// </summary>
        IList<IParameter> FaultHistoryParameters;
        /// <summary>
        /// Parameter ids whose enum or string values are shown by their displayed text even when
        /// that text is numeric; IsNumeric returns false for them.
        /// </summary>
        readonly List<string> isEnumTypeWithNumericDisplay = new List<string>() { "SPCU", "For", "tbr", "PHr", "tHP" };
        IGroup faultGroup;
        UInt16EnumAttribute dataSetState;
        /// <summary>
        /// Set when SPCU or PHr is written from the edit box, and reset by the next DisplayedValue
        /// change of any parameter, so UpdateSpecialParameterCase runs at most once per such write.
        /// </summary>
        bool IsFromEditBox = false;
        /// <summary>
        /// Path of the boolean attribute that marks the topology as modified; IntializeParameter
        /// reads it into topologyModified.
        /// </summary>
        string modifiedTopologyStatusPath = "MDL#Environment|CFG#ProjectInformation|ATB#ModifiedTopology";
        /// <summary>
        /// Environment attribute handles: persistAttribute comes from GetPersistAttributeAsBoolean,
        /// openProjectPersist and topologyModified from IntializeParameter, and savedProject from
        /// InitializeSaveProjectParam. Each stays null until its loader has run and found the
        /// attribute.
        /// </summary>
        IAttribute persistAttribute;
        IAttribute openProjectPersist;
        IAttribute topologyModified;
        IAttribute savedProject;
        /// <summary>
        /// The owner must be the system device brick, because the explicit cast throws
        /// InvalidCastException for any other type.
        /// </summary>
        public ZephyrParametersManagerServices(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
            systemDevice = (RENLAVO.SysDev.Architecture.SystemDeviceBrick)serviceOwner;
            // dataSetState is cached once here; OnAttributeValueChanged later compares it with
            // VALID_MODIFIED and writes to it.
            dataSetState = ((UInt16EnumAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(DATASETSTATE_PATH));
            // Hooks TopologyApplied, so the drive In handler is attached only after a topology has
            // been applied.
            SetFunctionState();
        }

        /// <summary>
        /// XML payloads of the "SaveRequest" event raised by NotifyToFDTSaveRequest.
        /// </summary>
        const string SaveNowRequired = "<SaveRequest saveNow = \"true\"/>";
        const string SaveNowNotRequired = "<SaveRequest saveNow = \"false\"/>";
        /// <summary>
        /// Extra-data parameters manager, looked up by InitializeEnvParam and reused by
        /// InitializeSaveProjectParam and IntializeParameter.
        /// </summary>
        ParametersManagerBrick envPM;

        /// <summary>
        /// TK1 Notification
        /// </summary>
        void systemDevice_TopologyApplied()
        {
            // Re-registers the TopologyApplied handler and hides the function again, then attaches
            // the In handler for the newly applied topology.
            SetFunctionState();
            CheckForDriveInValueChange();
        }

        /// <summary>
        /// To check for In value change.
        /// </summary>
        void CheckForDriveInValueChange()
        {
            // Returns without subscribing when the kernel, the model element or the In attribute
            // is missing; the next TopologyApplied tries again.
            if (this.kernel != null)
            {
                var modelPm = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
                if (modelPm != null)
                {
                    var attributeValue = modelPm.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_IN);
                    if (attributeValue != null)
                    {
                        // Removed before it is added, so each In change runs the handler once.
                        attributeValue.ValueChanged -= new IAttributeValueChangedHandler(attributeIn_ValueChanged);
                        attributeValue.ValueChanged += new IAttributeValueChangedHandler(attributeIn_ValueChanged);
                    }
                }
            }
        }

        void attributeIn_ValueChanged(object sender, IAttribute attribute)
        {
            // Refreshes savedProject from the environment before the condition below reads it.
            this.InitializeSaveProjectParam();
            // Factory defaults are reapplied only when the project is unsaved or the topology was
            // changed. savedProject is then cleared, when it exists.
            if ((savedProject != null && savedProject.AsBoolean() == false) || (topologyModified != null && topologyModified.AsBoolean()))
            {
                // The ULn value is copied first, so that the TopologyFactorySettings pass below
                // works on a model where Uln already matches the drive.
                UpdateULnValue();
                ApplyPartialFactorySettings();
                if (savedProject != null)
                    savedProject.ChangeFrom(this, false);
            }
        }

        /// <summary>
        /// Updates the ULn value.
        /// </summary>
        void UpdateULnValue()
        {
            IAttribute ulnAttribute;
            // Reads the drive ULN attribute; the lookup uses the kernel and the model element
            // without null checks.
            GetIdentificationParameterValues(out ulnAttribute, "ULN");
            if (ulnAttribute != null)
            {
                // Gets the model
                if (deviceModel == null)
                {
                    // Loads deviceModel and the cached attributes on first use; if no sub-device
                    // has a DeviceParameters model, the copy below is skipped.
                    IntializeParameter();
                }
                if (deviceModel != null)
                {
                    IAttribute ulnFactoryValueAttribute = deviceModel.GetConfiguration("Conf").GetParameter(PARAMETER_ULN).GetAttribute(FACTORYVALUE_ATTRIBUTE);
                    IAttribute ulnValueAttribute = deviceModel.GetConfiguration("Conf").GetParameter(PARAMETER_ULN).GetAttribute(VALUE_ATTRIBUTE);
                    if (ulnValueAttribute != null && ulnFactoryValueAttribute != null)
                    {
                            // Factory value first and Value second, both set from the drive ULN
                            // object, so the Value change is seen against an equal factory value.
                            ulnFactoryValueAttribute.ChangeFrom(this, ulnAttribute.AsObject());
                            ulnValueAttribute.ChangeFrom(this, ulnAttribute.AsObject());
                    }
                }
            }
        }

        /// <summary>
        /// Apply in and ulnfactory settings when in is changed.
        /// </summary>
        void ApplyPartialFactorySettings()
        {
            // Drive In, ICL and ULN are read up front, and each branch below uses only the one it
            // needs; a null drive attribute leaves that parameter's values untouched.
            IAttribute attributeIn;
            GetIdentificationParameterValues(out attributeIn, PARAMETER_IN);
            IAttribute attributeIcL;
            GetIdentificationParameterValues(out attributeIcL, "ICL");

            IAttribute ulnAttribute;
            GetIdentificationParameterValues(out ulnAttribute, "ULN");
            if (deviceModel == null)
            {
                IntializeParameter();
            }
            if (deviceModel != null)
            {
                // Only the parameters of the TopologyFactorySettings group are updated; without
                // that group, only the topologyModified reset at the end runs.
                IGroup factorySettingsGroup = deviceModel.GetGroup("TopologyFactorySettings");
                if (factorySettingsGroup != null)
                {
                    foreach (IParameter para in factorySettingsGroup.GetParameters())
                    {
                        IAttribute factoryValueAttribute = para.GetAttribute(FACTORYVALUE_ATTRIBUTE);
                        IAttribute valueAttribute = para.GetAttribute(VALUE_ATTRIBUTE);
                        IExtendedAttribute diffFactorySettingsAttribute = para.GetAttribute(DIFFFROMFACTVALUE_ATTRIBUTE);

                        // Parameters lacking FactoryValue, Value or PenValue are skipped
                        // completely, including the PenValue reset.
                        if (factoryValueAttribute != null && valueAttribute != null && diffFactorySettingsAttribute != null)
                        {
                            if (para.Id == PARAMETER_ICL)
                            {
                                if (attributeIcL != null)
                                {
                                    IAttribute displayedFactoryValueAttribute = para.GetAttribute(DISPLAYED_FACTORYVALUE_ATTRIBUTE);
                                    IAttribute dispalyedValueAttribute = para.GetAttribute(DISPLAYED_VALUE_ATTRIBUTE);
                                    // All four ICL attributes (factory, value and both displayed
                                    // forms) take the drive ICL string, so
                                    // GetDisplayModeValueOfAttribute later finds them equal to the
                                    // drive.
                                    factoryValueAttribute.ChangeFromString(this, attributeIcL.AsString());
                                    valueAttribute.ChangeFromString(this, attributeIcL.AsString());
                                    displayedFactoryValueAttribute.ChangeFromString(this, attributeIcL.AsString());
                                    dispalyedValueAttribute.ChangeFromString(this, attributeIcL.AsString());

                                    // attribIN and attribIN2 are the In and In2 Value attributes
                                    // cached by IntializeParameter; without them, the In and In2
                                    // limits are not touched here.
                                    if (attribIN != null && attribIN2 != null)
                                    {
                                        //set the displayed value of IN
                                        var inFactoryValueAttrib = deviceModel.GetConfiguration("Conf").GetParameter(PARAMETER_IN).GetAttribute(FACTORYVALUE_ATTRIBUTE);
                                        var inMaxValueAttrib = deviceModel.GetConfiguration("Conf").GetParameter(PARAMETER_IN).GetAttribute(MAXVALUE_ATTRIBUTE);
                                        var in2FactoryValueAttrib = deviceModel.GetConfiguration("Set2").GetParameter(PARAMETER_IN2).GetAttribute(FACTORYVALUE_ATTRIBUTE);
                                        var in2MaxValueAttrib = deviceModel.GetConfiguration("Set2").GetParameter(PARAMETER_IN2).GetAttribute(MAXVALUE_ATTRIBUTE);
                                        // In and In2 get MaxValue equal to the drive ICL and Value
                                        // and FactoryValue equal to the drive In, all as displayed
                                        // strings. For example, ICL "320" and In "150" give a
                                        // MaxValue of 320 and a value of 150 for both.
                                        inMaxValueAttrib.ChangeFromString(this, attributeIcL.AsDisplayedValue());
                                        attribIN.ChangeFromString(this, attributeIn.AsDisplayedValue());
                                        inFactoryValueAttrib.ChangeFromString(this, attributeIn.AsDisplayedValue());
                                        in2MaxValueAttrib.ChangeFromString(this, attributeIcL.AsDisplayedValue());
                                        attribIN2.ChangeFromString(this, attributeIn.AsDisplayedValue());
                                        in2FactoryValueAttrib.ChangeFromString(this, attributeIn.AsDisplayedValue());
                                    }
                                }
                            }
                            else if (para.Id == PARAMETER_ULN)
                            {
                                if (ulnAttribute != null)
                                {
                                    string ulnDisplayedValue = ulnAttribute.AsDisplayedValue();
                                    int ulnDisplayedIntValue = 0;
                                    // A displayed value that does not parse leaves 0, and so does
                                    // any text other than 400 or 480; MaxValue is then kept as it
                                    // was.
                                    Int32.TryParse(ulnDisplayedValue, out ulnDisplayedIntValue);
                                    IAttribute maxValueAttribute = para.GetAttribute(MAXVALUE_ATTRIBUTE);
                                    // 400 raises MaxValue to 440 and 480 raises it to 600.
                                    if (ulnDisplayedIntValue == 400)
                                        maxValueAttribute.ChangeFrom(this, ulnDisplayedIntValue + 40);
                                    else if (ulnDisplayedIntValue == 480)
                                        maxValueAttribute.ChangeFrom(this, ulnDisplayedIntValue + 120);

                                    // Factory value and Value take the drive ULN string after the
                                    // limit is set, so the new value is checked against the
                                    // updated maximum.
                                    factoryValueAttribute.ChangeFromString(this, ulnAttribute.AsString());
                                    valueAttribute.ChangeFromString(this, ulnAttribute.AsString());
                                }
                            }
                            else if ((para.Id == PARAMETER_IN) || (para.Id == PARAMETER_IN2))
                            {

                                if (attributeIn != null)
                                {
                                    // MinValue is 40 % of the drive ICL, rounded: an ICL of 320
                                    // gives 128, and a missing or unparsable ICL gives 0.
                                    IAttribute attribiutMin = para.GetAttribute(MINVALUE_ATTRIBUTE);
                                    if (attribiutMin != null)
                                    {
                                        string valueIcL = String.Empty;
                                        if (attributeIcL != null)
                                        {
                                            valueIcL = attributeIcL.AsDisplayedValue();
                                        }

                                        short icl = 0;
                                        Int16.TryParse(valueIcL, out icl);
                                        double icl40 = icl * 0.4;
                                        int minIn = (int)Math.Round(icl40);
                                        attribiutMin.ChangeFrom(this, minIn);
                                    }
                                    // Factory value and Value take the drive In string, after
                                    // MinValue has been lowered or raised to match the new ICL.
                                    factoryValueAttribute.ChangeFromString(this, attributeIn.AsString());
                                    valueAttribute.ChangeFromString(this, attributeIn.AsString());

                                    //Call the initializeparameter() to get the ICl value updated again
                                    IntializeParameter();

                                    //call here to update ILt maxvalue
                                    computeMaxILT();
                                    //call here to update ILt2 maxvalue
                                    computeMaxILT2();
                                }
                            }
                            // After the factory and value attributes are aligned, the parameter no
                            // longer differs from its factory value.
                            diffFactorySettingsAttribute.ChangeFrom(this, false);
                        }
                    }
                }
                // true checks
                if (topologyModified != null)
                {
                    // Only a true flag is written back, so a topology that was not modified raises
                    // no change event.
                    if (topologyModified.AsBoolean())
                    {
                        topologyModified.ChangeFrom(this, false);
                    }
                }
            }
        }

        /// <summary>
        /// Completes ATTRIBUTE_PATH_COMMON with the given name, for example "ICL" gives the
        /// ATB#Drive_ICL path. Unlike CheckForDriveInValueChange, this lookup does not check kernel
        /// or the element for null.
        /// </summary>
        private void GetIdentificationParameterValues(out IAttribute attribute, string attributeName)
        {
            var modelPm = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            attribute = modelPm.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_COMMON + attributeName);
        }

        /// <summary>
        /// Leaves the reference attribute null when the kernel or the model element is missing.
        /// </summary>
        void GetReferenceValue(out IAttribute attributeReference)
        {
            attributeReference = null;
            if (this.kernel != null)
            {
                var modelPm = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
                if (modelPm != null)
                {
                    attributeReference = modelPm.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_REFERENCE);
                }
            }
        }

        const string ATTRIBUTE_PATH_REFERENCE = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference";
        const string ATTRIBUTE_DRIVEIN = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_In";
        /// <summary>
        /// Same element path as systemExtraDataPMFullId.
        /// </summary>
        const string SYSTEM_EXTRABRICK_PATH = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        const string ATTRIB_PS3FDT_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";
        const string ATTRIBUTE_SHOWPERSISTENCE_CHECKBOX = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowPersistCheckbox";
        const string ATTRIBUTE_ERRORSTATUS = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist";
        const string ATTRIBUTE_OPENPROJ_ERRORSTATUS = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#OpenProjectPersist";
        
        /// <summary>
        /// Please set the state of function 'SelectPrintableData' to hide because we don't want to show this option
        /// </summary>
        void SetFunctionState()
        {
            // With no system device, neither the handler nor the function state is set.
            if (systemDevice != null)
            {
                // Removing before adding keeps a single TopologyApplied subscription, since both
                // delegates wrap the same method on the same instance.
                systemDevice.TopologyApplied -= new TopologyApplied(systemDevice_TopologyApplied);
                systemDevice.TopologyApplied += new TopologyApplied(systemDevice_TopologyApplied);
                // Sets the "Status.hidden" state of SelectPrintableData in SystemFunctions to
                // "true".
                systemDevice.FunctionManager.ChangeFunctionState("SystemFunctions", "SelectPrintableData", "Status.hidden", "true");
            }
        }

        /// <summary>
        /// Type of value to display in edit mode (it means that the value will be written in Edit box)
        /// </summary>
        /// <returns>The value to edit.</returns>
        protected override string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute)
        {
            // The base result is kept for every attribute that is not one of the four Displayed*
            // attributes of a parameter.
            string dpValue = base.GetDisplayModeValueOfAttribute(relatedAttribute);
            // The drive In, ICL and ULN attributes are fetched on every call, although only the
            // branches below use them.
            var moduleProviderElement = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            IAttribute attributeIn = moduleProviderElement.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_IN);
            IAttribute attributeIcL = moduleProviderElement.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_ICL);
            IAttribute attributeUln = moduleProviderElement.parameterManagerPort.GetAttribute(ATTRIBUTE_PATH_ULN);

            if (relatedAttribute.Id == DISPLAYED_FACTORYVALUE_ATTRIBUTE
                || relatedAttribute.Id == DISPLAYED_MAXVALUE_ATTRIBUTE
                || relatedAttribute.Id == DISPLAYED_MINVALUE_ATTRIBUTE
                || relatedAttribute.Id == DISPLAYED_VALUE_ATTRIBUTE)
            {
                IElement parentElement = relatedAttribute.Parent;
                // Only attributes whose parent implements IParameter are reworked; others keep the
                // base text.
                if (parentElement != null && typeof(IParameter).IsAssignableFrom(parentElement.GetType()))
                {
                    dpValue = relatedAttribute.AsDisplayedValue();
                    IParameter parentParameter = (IParameter)parentElement;
                    IExtendedAttribute unitLabelAttribute = parentParameter.GetAttribute(UNITLABEL_ATTRIBUTE);

                    // Stored values of ttO, OIt, bSt and StPr hold tenths: a stored 25 is shown as
                    // 2.5. Text that does not parse as a short is left unchanged.
                    if (parentParameter.Id == PARAMETER_TTO || parentParameter.Id == PARAMETER_OIT || parentParameter.Id == PARAMETER_BST || parentParameter.Id == "StPr")
                    {
                        short ttovalue = 0;
                        bool retVal = Int16.TryParse(dpValue, out ttovalue);
                        if (retVal)
                        {
                            double ttovaluedivby10 = ttovalue * 0.1;
                            // ToString uses the current culture, so the decimal separator may be a
                            // comma.
                            dpValue = ttovaluedivby10.ToString();
                            if (parentParameter.Id == "StPr" && relatedAttribute.Id == DISPLAYED_VALUE_ATTRIBUTE)
                            {
                                var valueAttribute = parentParameter.GetAttribute(DISPLAYED_VALUE_ATTRIBUTE);
                                // For StPr, the comma is replaced by a point before the scaled
                                // text is written back into DisplayedValue, so the stored text
                                // always uses a point.
                                if (dpValue.Contains(","))
                                {
                                    dpValue = dpValue.Replace(",", ".");
                                }
                                valueAttribute.ChangeFrom(this, dpValue);
                            }
                        }
                    }
                    else if (parentParameter.Id == PARAMETER_TBR)
                    {
                        short tbrvalue = 0;
                        bool retVal = Int16.TryParse(dpValue, out tbrvalue);
                        if (retVal)
                        {
                            // Stored tbr values hold thousandths: a stored 1500 is shown as 1.5,
                            // and this text is also written back into the parameter's
                            // DisplayedValue.
                            double tbrvaluedivby1000 = tbrvalue * 0.001;
                            dpValue = tbrvaluedivby1000.ToString();
                            var valueAttribute = parentParameter.GetAttribute(DISPLAYED_VALUE_ATTRIBUTE);
                            valueAttribute.ChangeFrom(this, dpValue);
                        }
                    }
                    else if (parentParameter.Id == PARAMETER_ICL)
                    {
                        // The ICL displayed factory value and displayed value are forced to the
                        // drive ICL displayed value and written back, so they follow the drive
                        // even if they were changed elsewhere.
                        string driveIcldpValue = attributeIcL.AsDisplayedValue();
                        if (relatedAttribute.Id == DISPLAYED_FACTORYVALUE_ATTRIBUTE
                            || relatedAttribute.Id == DISPLAYED_VALUE_ATTRIBUTE)
                        {
                            if (dpValue != driveIcldpValue)
                            {
                                dpValue = driveIcldpValue;
                            }
                            relatedAttribute.ChangeFromString(this, dpValue);
                        }
                    }
                    else if (parentParameter.Id == PARAMETER_IN || parentParameter.Id == PARAMETER_IN2)
                    {
                        // For In and In2, the displayed factory value is shown as the drive In; it
                        // is not written back.
                        if (relatedAttribute.Id == DISPLAYED_FACTORYVALUE_ATTRIBUTE)
                        {
                            string inValue = attributeIn.AsDisplayedValue();
                            if (dpValue != inValue)
                                dpValue = inValue;
                        }
                        else if (relatedAttribute.Id == DISPLAYED_MINVALUE_ATTRIBUTE)
                        {
                            // The displayed minimum is computed as in ApplyPartialFactorySettings,
                            // 40 % of the drive ICL rounded (ICL 320 gives "128"), and is only
                            // shown.
                            string driveIcldpValue = attributeIcL.AsDisplayedValue();
                            short iclValue = 0;
                            Int16.TryParse(driveIcldpValue, out iclValue);
                            double iclValue0dot4 = iclValue * 0.4;
                            dpValue = ((Int32)(Math.Round(iclValue0dot4))).ToString();
                        }
                        else if (relatedAttribute.Id == DISPLAYED_MAXVALUE_ATTRIBUTE)
                        {
                            // The displayed maximum equals the drive ICL and is also written back
                            // into the attribute.
                            string driveIcldpValue = attributeIcL.AsDisplayedValue();
                            dpValue = driveIcldpValue;
                            relatedAttribute.ChangeFromString(this, driveIcldpValue);
                            
                        }
                        else if (relatedAttribute.Id == DISPLAYED_VALUE_ATTRIBUTE)
                        {
                            //Call the initializeparameter() to get the ICl value updated again
                            IntializeParameter();
                            // Showing the In or In2 value recomputes the ILt and ILt2 maxima from
                            // the current In, In2 and ICL.
                            computeMaxILT();
                            computeMaxILT2();
                        }
                    }
                    else if (parentParameter.Id == PARAMETER_ULN)
                    {
                        if (relatedAttribute.Id == DISPLAYED_MAXVALUE_ATTRIBUTE)
                        {
                            // The Uln displayed maximum is derived from the drive ULN, as in
                            // ApplyPartialFactorySettings: 400 shows "440", 480 shows "600", and
                            // any other value keeps the text computed above.
                            string driveUlndpValue = attributeUln.AsDisplayedValue();
                            int ulnValue = 0;
                            Int32.TryParse(driveUlndpValue, out ulnValue);
                            var ulnEditMode = (relatedAttribute).AsDisplayedValue();
                            if (ulnValue == 400)
                            {
                                dpValue = (ulnValue + 40).ToString();
                            }
                            else if (ulnValue == 480)
                            {
                                dpValue = (ulnValue + 120).ToString();
                            }
                        }
                    }

                    // Enum or string values whose displayed text is not numeric replace the text
                    // computed above.
                    dpValue = UpdateDispalyedValueAttribute(relatedAttribute, parentParameter, dpValue);

                    if (unitLabelAttribute != null)
                    {
                        short dummyShort;
                        double dummyDouble;
                        // Both parses use the current culture; a unit is appended only to a
                        // numeric result, so "2.5" with unit label "X" becomes "2.5 X", while enum
                        // text stays without a unit.
                        bool resultShort = Int16.TryParse(dpValue, out dummyShort);
                        bool resultDouble = Double.TryParse(dpValue, out dummyDouble);

                        string unitlabel = unitLabelAttribute.AsDisplayedValue();
                        if ((resultShort || resultDouble) && unitlabel != "")
                        {
                            //Add units for the value
                            dpValue = dpValue + " " + unitlabel;
                        }
                    }
                }
            }
            return dpValue;
        }

        /// <summary>
        /// Chooses the pair of source and displayed attributes that matches the requested one:
        /// factory, minimum, maximum, or by default Value and DisplayedValue.
        /// </summary>
        private string UpdateDispalyedValueAttribute(IAttribute relatedAttribute, IParameter relatedParameter, string value)
        {
            string dpValue = value;
            string srcAttrName = VALUE_ATTRIBUTE;
            string dspAttrName = DISPLAYED_VALUE_ATTRIBUTE;

            if (relatedAttribute.Id == FACTORYVALUE_ATTRIBUTE
                || relatedAttribute.Id == DISPLAYED_FACTORYVALUE_ATTRIBUTE)
            {
                srcAttrName = FACTORYVALUE_ATTRIBUTE;
                dspAttrName = DISPLAYED_FACTORYVALUE_ATTRIBUTE;
            }
            else if (relatedAttribute.Id == DISPLAYED_MINVALUE_ATTRIBUTE
                || relatedAttribute.Id == MINVALUE_ATTRIBUTE)
            {
                srcAttrName = MINVALUE_ATTRIBUTE;
                dspAttrName = DISPLAYED_MINVALUE_ATTRIBUTE;
            }
            else if (relatedAttribute.Id == DISPLAYED_MAXVALUE_ATTRIBUTE
                || relatedAttribute.Id == MAXVALUE_ATTRIBUTE)
            {
                srcAttrName = MAXVALUE_ATTRIBUTE;
                dspAttrName = DISPLAYED_MAXVALUE_ATTRIBUTE;
            }

            IAttribute defaultvalueAttribute = relatedParameter.GetAttribute(srcAttrName);
            IAttribute displayvalueAttibute = relatedParameter.GetAttribute(dspAttrName);

            if (displayvalueAttibute != null && defaultvalueAttribute != null)
            {
                // Only enum-derived and string data types are replaced; for numeric types the
                // value passed in is returned unchanged.
                if ((defaultvalueAttribute.DataType is IEnumDerivedType) ||
                      (defaultvalueAttribute.DataType is StringType))
                {
                    String valueToTest = defaultvalueAttribute.AsDisplayedValue();
                    // For ids in isEnumTypeWithNumericDisplay, IsNumeric is false, so their enum
                    // text is always used, even when it reads like a number.
                    if (IsNumeric(valueToTest, relatedParameter.Id) != true)
                    {
                        dpValue = valueToTest;
                    }
                }
            }

            return dpValue;
        }

        /// <summary>
        /// Parses with NumberStyles.Number and the invariant culture, so "1.5" and "1,000" count as
        /// numeric and "1,5" does not.
        /// </summary>
        private bool IsNumeric(String valueToTest, String sMnemo)
        {

            bool isNumeric = false;
            if (!isEnumTypeWithNumericDisplay.Contains(sMnemo))
            {
                double dummy;
                isNumeric = Double.TryParse(valueToTest, NumberStyles.Number, CultureInfo.InvariantCulture, out dummy);
            }

            return isNumeric;
        }

        /// <summary>
        /// Returns true when the extra-data element or the Persist attribute is missing. Otherwise
        /// it re-subscribes the change handler once and returns the attribute's current value.
        /// </summary>
        private bool GetPersistAttributeAsBoolean()
        {
            bool persist = true;
            var envPm = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(systemExtraDataPMFullId);
            if (envPm != null)
            {
                persistAttribute = (envPm).parameterManagerPort.GetAttribute(ATTRIBUTE_ERRORSTATUS);
                if (persistAttribute != null)
                {
                    persistAttribute.ValueChanged -= new IAttributeValueChangedHandler(persistAttribute_ValueChanged);
                    persistAttribute.ValueChanged += new IAttributeValueChangedHandler(persistAttribute_ValueChanged);
                    persist = persistAttribute.AsBoolean();
                    return persist;
                }
            }
            return persist;
        }

        /// <summary>
        /// Mirrors the Persist value into OpenProjectPersist, when that attribute is loaded, and
        /// then always asks for an immediate save.
        /// </summary>
        void persistAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            bool isEnabled = attribute.AsBoolean();
            if (openProjectPersist != null)
                openProjectPersist.ChangeFrom(this, isEnabled);
            NotifyToFDTSaveRequest(true);
        }

        /// <summary>
        /// Raises the "SaveRequest" event with saveNow set to "true" or "false" in its XML payload.
        /// </summary>
        private void NotifyToFDTSaveRequest(bool saveNow)
        {
            if (saveNow)
            {
                kernel.ServicesManager.NotifyEvent("SaveRequest", SaveNowRequired);
            }
            else
            {
                kernel.ServicesManager.NotifyEvent("SaveRequest", SaveNowNotRequired);
            }
        }

        /// <summary>
        /// Reshapes the old edit text before the base increment, then converts the base result back
        /// to the display scale.
        /// </summary>
        protected override string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            IElement parentElement = relatedAttribute.Parent;
            IParameter parentParameter = (IParameter)parentElement;
            // ttO, OIt and bSt are edited in tenths, so the text is first brought to the stored
            // scale: "2.5" becomes "25".
            if (parentParameter.Id == PARAMETER_TTO || parentParameter.Id == PARAMETER_OIT || parentParameter.Id == PARAMETER_BST)
            {
                double ttovalue = 0;
                bool retVal = Double.TryParse(oldEditModeValue, out ttovalue);
                if (retVal)
                {
                    double ttovaluedivby10 = ttovalue * 10;
                    oldEditModeValue = ttovaluedivby10.ToString();
                }
            }

            IAttribute maxAttribute = parentParameter.GetAttribute(MAXVALUE_ATTRIBUTE);
            IAttribute valueAttribute = parentParameter.GetAttribute(VALUE_ATTRIBUTE);
            // Bounds and Value are read as signed words through ConvertToUInt16, so they compare
            // directly with the short parsed from the edit text.
            short maxValue = ConvertToUInt16(maxAttribute);
            short defaltValue = ConvertToUInt16(valueAttribute);
            if (relatedAttribute is Int16Attribute)
            {
                short incrvalue = 0;
                // Text that is not a short, such as "12.7", is truncated to "12"; because retVal
                // stays false, the step and limit rules below are then skipped.
                bool retVal = Int16.TryParse(oldEditModeValue, out incrvalue);
                if (!retVal)
                {
                    double dummyValue = 0.0;
                    Double.TryParse(oldEditModeValue, out dummyValue);
                    oldEditModeValue = ((int)dummyValue).ToString();
                }
                if (retVal)
                {
                    // At or above MaxValue, the value handed to the base is one below its current
                    // value: 700 with a maximum of 700 becomes 699.
                    if (incrvalue >= maxValue)
                    {
                        incrvalue--;
                        oldEditModeValue = incrvalue.ToString();
                    }
                    else
                    {
                        if (parentParameter.Id == PARAMETER_T90 || parentParameter.Id == PARAMETER_T92 || parentParameter.Id == PARAMETER_OID || parentParameter.Id == PARAMETER_ILt || parentParameter.Id == PARAMETER_ILt2)
                        {
                            int Increment = INCREMENT_BY_5;
                            if (parentParameter.Id == PARAMETER_ILt || parentParameter.Id == PARAMETER_ILt2)
                                Increment = INCREMENT_BY_10;
                            // When the old text equals the stored Value or is already a multiple
                            // of the step, the value handed to the base is raised by step minus
                            // one (20 with step 5 becomes 24). Otherwise the stored Value minus
                            // one is handed over instead.
                            if ((short.Parse(oldEditModeValue) == short.Parse(valueAttribute.AsString())) || (short.Parse(oldEditModeValue) % Increment == 0))
                            {
                                int enterValue = incrvalue + (Increment - 1);
                                oldEditModeValue = enterValue.ToString();
                            }
                            else
                            {
                                oldEditModeValue = ((short.Parse(valueAttribute.AsString())) - 1).ToString();
                            }
                        }
                    }
                }
            }
            else if (relatedAttribute is AbstractMixedAttribute)
            {
                short incrvalue;
                bool retVal = Int16.TryParse(oldEditModeValue, out incrvalue);
                if (retVal)
                {
                    // A mixed attribute at or above MaxValue is handed to the base one below its
                    // current value.
                    if (incrvalue >= maxValue)
                    {
                        incrvalue--;
                        oldEditModeValue = incrvalue.ToString();
                    }
                }
                else if (!retVal)
                {
                    // Non-numeric text that equals the displayed maximum is replaced by MaxValue
                    // minus one; for UId, other non-numeric text is replaced by MinValue minus
                    // one.
                    string displayValue = maxAttribute.AsDisplayedValue();
                    if (displayValue == oldEditModeValue)
                    {
                        maxValue--;
                        oldEditModeValue = maxValue.ToString();
                    }
                    else if (parentParameter.Id == PARAMETER_UId)
                    {
                        var minAttribute = parentParameter.GetAttribute(MINVALUE_ATTRIBUTE);
                        int intMinValue = 0;
                        if (Int32.TryParse(minAttribute.AsString(), out intMinValue))
                        {
                            intMinValue--;
                            oldEditModeValue = intMinValue.ToString();
                        }
                    }
                }
            }

            // The base result is scaled back for ttO, OIt and bSt: a stored 26 returns "2.6". A
            // result that is not a short is returned unchanged.
            string retValue = base.GetEditModeIncrementedValue(relatedAttribute, oldEditModeValue);
            if (parentParameter.Id == PARAMETER_TTO || parentParameter.Id == PARAMETER_OIT || parentParameter.Id == PARAMETER_BST)
            {
                short ttovalue = 0;
                bool retBool = Int16.TryParse(retValue, out ttovalue);
                if (retBool)
                {
                    double ttovaluedivby10 = ttovalue * 0.1;
                    retValue = ttovaluedivby10.ToString();
                }
            }
            return retValue;
        }

        /// <summary>
        /// Mirrors GetEditModeIncrementedValue, with MinValue as the bound and the directions
        /// reversed.
        /// </summary>
        protected override string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            IElement parentElement = relatedAttribute.Parent;
            IParameter parentParameter = (IParameter)parentElement;
            if (parentParameter.Id == PARAMETER_TTO || parentParameter.Id == PARAMETER_OIT || parentParameter.Id == PARAMETER_BST)
            {
                double ttovalue = 0;
                bool retVal = Double.TryParse(oldEditModeValue, out ttovalue);
                if (retVal)
                {
                    double ttovaluedivby10 = ttovalue * 10;
                    oldEditModeValue = ttovaluedivby10.ToString();
                }
            }
            IAttribute minAttribute = parentParameter.GetAttribute(MINVALUE_ATTRIBUTE);
            IAttribute valueAttribute = parentParameter.GetAttribute(VALUE_ATTRIBUTE);
            short minValue = ConvertToUInt16(minAttribute);
            short defaltValue = ConvertToUInt16(valueAttribute);
            if (relatedAttribute is Int16Attribute)
            {
                short incrvalue = 0;
                // Unlike the increment, non-numeric text is truncated and the bound and step
                // checks are skipped in the same pass.
                bool retVal = Int16.TryParse(oldEditModeValue, out incrvalue);
                if (!retVal)
                {
                    double dummyValue = 0.0;
                    Double.TryParse(oldEditModeValue, out dummyValue);
                    oldEditModeValue = ((int)dummyValue).ToString();
                }
                else if (incrvalue <= minValue)
                {
                    incrvalue++;
                    oldEditModeValue = incrvalue.ToString();
                }
                else
                {
                    if (parentParameter.Id == PARAMETER_T90 || parentParameter.Id == PARAMETER_T92 || parentParameter.Id == PARAMETER_OID || parentParameter.Id == PARAMETER_ILt || parentParameter.Id == PARAMETER_ILt2)
                    {                        
                        int Increment = INCREMENT_BY_5;
                        if (parentParameter.Id == PARAMETER_ILt || parentParameter.Id == PARAMETER_ILt2)
                            Increment = INCREMENT_BY_10;
                        // On the step grid, the value is lowered by step minus one (20 with step 5
                        // becomes 16). Off the grid, the stored Value plus one is used instead.
                        if ((short.Parse(oldEditModeValue) == short.Parse(valueAttribute.AsString())) || (short.Parse(oldEditModeValue) % Increment == 0))
                        {
                            int enterValue = incrvalue - (Increment - 1);
                            oldEditModeValue = enterValue.ToString();
                        }
                        else 
                        {
                            oldEditModeValue = ((short.Parse(valueAttribute.AsString())) +1).ToString();
                        }
                    }
                }
            }
            else if (relatedAttribute is AbstractMixedAttribute)
            {
                short incrvalue;
                bool retVal = Int16.TryParse(oldEditModeValue, out incrvalue);
                if (retVal)
                {
                    if (incrvalue <= minValue)
                    {
                        // For UId, a value at or below MinValue is replaced by "1" rather than
                        // moved up by one.
                        if (parentParameter.Id == PARAMETER_UId)
                        {
                            oldEditModeValue = "1";
                        }
                        else
                        {
                            incrvalue++;
                            oldEditModeValue = incrvalue.ToString();
                        }
                    }
                }
                else if (!retVal)
                {
                    // Non-numeric text that equals the displayed minimum is replaced by MinValue
                    // plus one; for UId, any other non-numeric text becomes "1".
                    string displayValue = minAttribute.AsDisplayedValue();
                    if (displayValue == oldEditModeValue)
                    {
                        minValue++;
                        oldEditModeValue = minValue.ToString();
                    }
                    else if (parentParameter.Id == PARAMETER_UId)
                    {
                        oldEditModeValue = "1";
                    }
                }
            }

            string retValue = base.GetEditModeDecrementedValue(relatedAttribute, oldEditModeValue);
            if (parentParameter.Id == PARAMETER_TTO || parentParameter.Id == PARAMETER_OIT || parentParameter.Id == PARAMETER_BST)
            {
                short ttovalue = 0;
                bool retBool = Int16.TryParse(retValue, out ttovalue);
                if (retBool)
                {
                    double ttovaluedivby10 = ttovalue * 0.1;
                    retValue = ttovaluedivby10.ToString();
                }
            }
            return retValue;
        }

        protected override bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
        {
            return base.IsValueInRangeOfAttribute(relatedAttribute, editModeValueToCheck);
        }

        /// <summary>
        /// Writes edited text after the device rules: raises a change event, rejects off-step
        /// values, marks edits of SPCU and PHr, clamps mixed attributes and scales tenths. Only
        /// then does it call the base write.
        /// </summary>
        protected override bool WriteEditModeValueToAttribute(object sender, IAttribute relatedAttribute, string newEditModeValue)
        {
            IElement parentElement = relatedAttribute.Parent;
            IParameter parentParameter = (IParameter)parentElement;
            IAttribute valueAttribute = parentParameter.GetAttribute(VALUE_ATTRIBUTE);
            IAttribute minAttribute = parentParameter.GetAttribute(MINVALUE_ATTRIBUTE);
            IAttribute maxAttribute = parentParameter.GetAttribute(MAXVALUE_ATTRIBUTE);
            IAttribute displayedValueAttribute = parentParameter.GetAttribute(DISPLAYED_VALUE_ATTRIBUTE);
            short minimalValue = ConvertToUInt16(minAttribute);
            short maximalValue = ConvertToUInt16(maxAttribute);

            // "OnParameterChanged" is raised with an empty <OnParameterChanged/> document whenever
            // the text differs from the current DisplayedValue. This happens before any check, so
            // a value rejected below has already raised it.
            if (displayedValueAttribute.AsDisplayedValue() != newEditModeValue)
            {
                XmlDocument xmlHistoryWrite = new XmlDocument();
                XmlElement xmlHistoryWriteRootElement = xmlHistoryWrite.CreateElement(ON_PARAMETER_CHANGED_ROOT);
                xmlHistoryWrite.AppendChild(xmlHistoryWriteRootElement);
                kernel.ServicesManager.NotifyEvent(ON_PARAMETER_CHANGED_ROOT, xmlHistoryWrite.InnerXml);
            }
            // T90, t92 and OId must be multiples of 5, and ILt and ILt2 multiples of 10. Non-short
            // text is truncated first, so "12.5" is checked as 12.
            if (parentParameter.Id == PARAMETER_T90 || parentParameter.Id == PARAMETER_T92 || parentParameter.Id == PARAMETER_OID || parentParameter.Id == PARAMETER_ILt || parentParameter.Id == PARAMETER_ILt2)
            {
                int IntnewEditModeValue;
                short shortnewEditModeValue = new Int16();
                bool retVal = Int16.TryParse(newEditModeValue, out shortnewEditModeValue);
                if (!retVal)
                {
                    double dummyValue = 0.0;
                    Double.TryParse(newEditModeValue, out dummyValue);
                    IntnewEditModeValue = (int)dummyValue;
                }
                else
                {
                    IntnewEditModeValue = (int)shortnewEditModeValue;
                }
                int Increment = INCREMENT_BY_5;
                if (parentParameter.Id == PARAMETER_ILt || parentParameter.Id == PARAMETER_ILt2)
                    Increment = INCREMENT_BY_10;

                // An off-step value makes the method return false without calling the base write;
                // for example, 23 for ILt is rejected because 23 % 10 is 3.
                if (IntnewEditModeValue % Increment != 0)
                {                  
                    newEditModeValue = valueAttribute.AsString(); 
                    return false;
                }
            }

            // Marks this write so that the next DisplayedValue change sends the parameter to the
            // ZephyrSpecialWriteParameters service of each sub-device.
            if (parentParameter.Id == "SPCU" || parentParameter.Id == "PHr")
            {
                this.IsFromEditBox = true;
            }

            // Mixed attributes are clamped rather than rejected: with bounds 1..100, "150" is
            // written as "100" and "0" as "1". Non-numeric text is passed on unchanged.
            if (relatedAttribute is AbstractMixedAttribute)
            {
                short valueToSet;
                bool retVal = Int16.TryParse(newEditModeValue, out valueToSet);
                if (retVal)
                {
                    if (valueToSet > maximalValue)
                    {
                        newEditModeValue = maximalValue.ToString();
                    }
                    else if (valueToSet < minimalValue)
                    {
                        newEditModeValue = minimalValue.ToString();
                    }
                }
            }

            // ttO, OIt and bSt are written in tenths: "2.5" is stored as "25".
            if (parentParameter.Id == PARAMETER_TTO || parentParameter.Id == PARAMETER_OIT || parentParameter.Id == PARAMETER_BST)
            {
                double ttovalue = 0;
                bool retVal = Double.TryParse(newEditModeValue, out ttovalue);
                if (retVal)
                {
                    newEditModeValue = (ttovalue * 10).ToString();
                }
            }
            return base.WriteEditModeValueToAttribute(sender, relatedAttribute, newEditModeValue);
        }

        /// <summary>
        /// Only DisplayedValue changes are handled; changes of every other attribute are ignored.
        /// </summary>
        protected override void OnAttributeValueChanged(object sender, IAttribute relatedAttribute)
        {
            IElement parentElement = relatedAttribute.Parent;
            switch (relatedAttribute.Id)
            {
                case DISPLAYED_VALUE_ATTRIBUTE:
                    {
                        // On a modified topology, a change of In, Uln or In2 recomputes the ILt
                        // and ILt2 maxima and disables the TopologyDependency group when it
                        // exists.
                        if (topologyModified != null && topologyModified.AsBoolean())
                        {
                            if (relatedAttribute.Parent.Id == PARAMETER_IN || relatedAttribute.Parent.Id == PARAMETER_ULN || relatedAttribute.Parent.Id == PARAMETER_IN2)
                            {
                                computeMaxILT();
                                computeMaxILT2();
                                bool dependenciesExist = systemDevice.dependenciesEngine.GroupExists(PARMETER_DEPENDENCY_GROUP);
                                if (dependenciesExist)
                                {
                                    systemDevice.dependenciesEngine.DisableDependencies(PARMETER_DEPENDENCY_GROUP);
                                }
                            }
                        }
                        if (parentElement != null && typeof(IParameter).IsAssignableFrom(parentElement.GetType()))
                        {
                            IParameter parentParameter = (IParameter)parentElement;
                            IExtendedAttribute factoryValueAttribute = parentParameter.GetAttribute(FACTORYVALUE_ATTRIBUTE);
                            IExtendedAttribute diffFactoryValueAttribute = parentParameter.GetAttribute(DIFFFROMFACTVALUE_ATTRIBUTE);

                            if (factoryValueAttribute != null && diffFactoryValueAttribute != null)
                            {
                                // PenValue follows the comparison of the displayed FactoryValue
                                // with the displayed Value, so it turns "True" as soon as they
                                // differ and back to "False" when they match again.
                                if (factoryValueAttribute.AsDisplayedValue() != parentParameter.GetAttribute(VALUE_ATTRIBUTE).AsDisplayedValue())
                                {
                                    diffFactoryValueAttribute.ChangeFrom(this, "True");

                                    // The dataset state is written only after the topology is
                                    // initialized and only when it is not already VALID_MODIFIED,
                                    // so repeated changes raise no repeated writes.
                                    if (systemDevice.IsTopologyInitialized &&
                                        dataSetState.AsString() != VALID_MODIFIED)
                                    {
                                        dataSetState.ChangeFromString(this, VALID_MODIFIED);
                                    }
                                }
                                else
                                {
                                    diffFactoryValueAttribute.ChangeFrom(this, "False");
                                }
                            }

                            // A change of LAC makes every sub-device that offers
                            // FaultHistoryService run it.
                            if (parentParameter.Id == "LAC")
                            {
                                UpdateFaultGridRowsWithLAC();
                            }

                            // The flag is cleared after every DisplayedValue change of a
                            // parameter, whether or not the special case ran.
                            if (IsFromEditBox)
                                UpdateSpecialParameterCase(parentParameter);
                            IsFromEditBox = false;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Collects the fault group parameters; the list stays as it was when IntializeParameter
        /// found no fault group.
        /// </summary>
        void GetFaultGroupParameters()
        {
            if (deviceModel == null)
            {
                IntializeParameter();
            }
            if (faultGroup != null)
            {
                FaultHistoryParameters = faultGroup.GetParameters();
            }
        }

        /// <summary>
        /// Calls FaultHistoryService synchronously with no arguments on each sub-device that offers
        /// it, one after another.
        /// </summary>
        void UpdateFaultGridRowsWithLAC()
        {
            IDeviceBrick currentDevice;
            foreach (KeyValuePair<string, IDeviceBrick> deviceAddress in systemDevice.SubDevices)
            {
                currentDevice = deviceAddress.Value;
                if (currentDevice.SynchronousServiceExists("FaultHistoryService"))
                {
                    currentDevice.ExecuteSynchronousDeviceService("FaultHistoryService", null);
                }
            }
        }

        /// <summary>
        /// Passes the changed parameter to ZephyrSpecialWriteParameters on each sub-device that
        /// offers it.
        /// </summary>
        void UpdateSpecialParameterCase(IParameter specialParameter)
        {
            IDeviceBrick currentDevice;
            foreach (KeyValuePair<string, IDeviceBrick> deviceAddress in systemDevice.SubDevices)
            {
                currentDevice = deviceAddress.Value;
                if (currentDevice.SynchronousServiceExists("ZephyrSpecialWriteParameters"))
                {
                    currentDevice.ExecuteSynchronousDeviceService("ZephyrSpecialWriteParameters", new object[] { specialParameter });
                }
            }
        }
        /// <summary>
        /// The value of a MinValue, MaxValue or Value attribute as the signed word the edit rules
        /// compare: 0xFFFF gives -1.
        /// </summary>
        static short ConvertToUInt16(IAttribute attribute)
        {
            // Values above the short range wrap around: 40000 becomes -25536.
            return unchecked((short)Convert.ToInt64(attribute.AsObject(), CultureInfo.InvariantCulture));
        }

        void computeMaxILT()
        {
            // ILT max = (ICL drive * 350 / IN drive). rounded to ten.
            if (attribIN != null && attribICL != null)
            {
                string IN = attribIN.AsDisplayedValue();
                short dIN = 0;
                // Unparsable In or ICL text leaves 0; an In of 0 skips the update.
                Int16.TryParse(IN, out dIN);
                string ICL = attribICL.AsDisplayedValue();
                short dICL = 0;
                Int16.TryParse(ICL, out dICL);

                //formula is done to avoid zero as a divident.
                if (dIN > 0)
                {
                    // Both operands are integers, so the division truncates before rounding: ICL
                    // 320 and In 200 give 112000 / 200 = 560. The product is computed as int, so
                    // 350 times any short fits.
                    double ilt = (dICL * 350) / dIN;
                    // Drops the last digit: 746 becomes 740.
                    int maxIlt = (int)((Math.Round(ilt) - Math.Round(ilt) % 10));
                    if (!maxIlt.Equals(paramILT.GetAttribute(MAXVALUE_ATTRIBUTE).AsDisplayedValue()))
                    {
                        // The maximum is capped at 700: ICL 320 and In 150 give 746, which drops
                        // to 740 and is then written as 700.
                        if (maxIlt > 700)
                        {
                          paramILT.GetAttribute(MAXVALUE_ATTRIBUTE).ChangeFrom(this, 700);
                        }
                        else
                        {
                           paramILT.GetAttribute(MAXVALUE_ATTRIBUTE).ChangeFrom(this, maxIlt);
                        }
                    }
                }
            }
        }

        void computeMaxILT2()
        {
            // ILT2 max = (ICL drive * 350 / IN2 drive). rounded to ten.
            if (attribIN2 != null && attribICL != null)
            {
                string IN2 = attribIN2.AsDisplayedValue();
                short dIN2 = 0;
                Int16.TryParse(IN2, out dIN2);
                string ICL = attribICL.AsDisplayedValue();
                short dICL = 0;
                Int16.TryParse(ICL, out dICL);

                //formula is done to avoid zero as a divident.
                if (dIN2 > 0)
                {
                    // Same formula as computeMaxILT with In2 as the divisor, but the capped result
                    // is always written, without comparing it to the current maximum.
                    double ilt2 = (dICL * 350) / dIN2;
                    int maxIlt2 = (int)((Math.Round(ilt2) - Math.Round(ilt2) % 10));
                    if (maxIlt2 > 700)
                    {
                        paramILT2.GetAttribute(MAXVALUE_ATTRIBUTE).ChangeFrom(this,700);
                    }
                    else
                    {
                        paramILT2.GetAttribute(MAXVALUE_ATTRIBUTE).ChangeFrom(this,maxIlt2);
                    }
                }
            }
        }

        /// <summary>
        /// Loads envPM when needed, then rereads savedProject, which stays null when envPM cannot
        /// be found.
        /// </summary>
        void InitializeSaveProjectParam()
        {
            if (envPM == null)
                InitializeEnvParam();
            if (envPM != null)
            {
                savedProject = envPM.parameterManagerPort.GetAttribute(ATTRIBUTE_SAVEDPROJECTPATH);
            }
        }

        const string ATTRIBUTE_SAVEDPROJECTPATH = "MDL#Environment|CFG#ProjectInformation|ATB#SavedProject";
        void InitializeEnvParam()
        {
            // Without a kernel, envPM keeps its previous value, which may be null.
            if (this.kernel != null)
            {
                envPM = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(systemExtraDataPMFullId);
            }
        }

        /// <summary>
        /// Rereads the environment attributes on every call, but loads deviceModel and the cached
        /// attributes only while deviceModel is null.
        /// </summary>
        void IntializeParameter()
        {
            InitializeEnvParam();
            if (envPM != null)
            {
                // The persist setup runs only when the attribute at ATTRIB_PS3FDT_PATH exists and
                // is false. The checkbox is then shown, and Persist is copied from
                // OpenProjectPersist.
                var isPS3Fdt = envPM.parameterManagerPort.GetAttribute(ATTRIB_PS3FDT_PATH);
                if (isPS3Fdt != null)
                {
                    var attribShowPersistCheckbox = envPM.parameterManagerPort.GetAttribute(ATTRIBUTE_SHOWPERSISTENCE_CHECKBOX);
                    var errorStatusAttribute = envPM.parameterManagerPort.GetAttribute(ATTRIBUTE_ERRORSTATUS);   
                    openProjectPersist = envPM.parameterManagerPort.GetAttribute(ATTRIBUTE_OPENPROJ_ERRORSTATUS);
                    if (attribShowPersistCheckbox != null && isPS3Fdt.AsBoolean() == false)
                    {
                        attribShowPersistCheckbox.ChangeFrom(this, true);
                        if (errorStatusAttribute != null && openProjectPersist != null)
                        {
                            if (openProjectPersist.AsBoolean() == true)
                                errorStatusAttribute.ChangeFrom(this, true);
                            else
                                errorStatusAttribute.ChangeFrom(this, false);                        
                        }
                    }
                }
                // topologyModified is refreshed on every call that finds envPM, even when the
                // attribute at ATTRIB_PS3FDT_PATH is missing.
                topologyModified = envPM.parameterManagerPort.GetAttribute(modifiedTopologyStatusPath);

                
	    }
           

            if (deviceModel == null)
            {
                // deviceModel is reassigned for each sub-device, so after the loop it holds the
                // last sub-device's result, which may be null.
                foreach (KeyValuePair<string, IDeviceBrick> deviceAddress in systemDevice.SubDevices)
                {
                    IDeviceBrick currentDevice = deviceAddress.Value;
                    deviceModel = currentDevice.ParametersManager.GetModel("DeviceParameters");

                    if (deviceModel != null)
                    {
                        // Cached attributes are filled only while one of them is null, so they
                        // come from the first model that supplies them.
                        if (attribICL == null || attribILT == null || attribIN == null)
                        {
                            attribICL = deviceModel.GetConfiguration("Conf").GetParameter(PARAMETER_ICL).GetAttribute(VALUE_ATTRIBUTE);
                            attribIN = deviceModel.GetConfiguration("Conf").GetParameter(PARAMETER_IN).GetAttribute(VALUE_ATTRIBUTE);
                            attribILT = deviceModel.GetConfiguration("Set").GetParameter(PARAMETER_ILt).GetAttribute(VALUE_ATTRIBUTE);
                            paramILT = deviceModel.GetConfiguration("Set").GetParameter(PARAMETER_ILt);
                        }
                        if (attribILT2 == null || attribIN2 == null)
                        {
                            attribILT2 = deviceModel.GetConfiguration("Set2").GetParameter(PARAMETER_ILt2).GetAttribute(VALUE_ATTRIBUTE);
                            attribIN2 = deviceModel.GetConfiguration("Set2").GetParameter(PARAMETER_IN2).GetAttribute(VALUE_ATTRIBUTE);
                            paramILT2 = deviceModel.GetConfiguration("Set2").GetParameter(PARAMETER_ILt2);
                        }
                        // faultGroup is taken from each model found, so the last sub-device with a
                        // model decides it.
                        faultGroup = deviceModel.GetGroup(FAULT_GROUP);
                    }
                }
            }
        }
    }
}
