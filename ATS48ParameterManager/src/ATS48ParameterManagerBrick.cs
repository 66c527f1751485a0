/*
 * Keeps a device parameter model consistent by deriving the limits and values of its current,
 * timing and voltage parameters from each other and from the drive identification in the topology.
 * Loading models, from files or from a resource, calls InitializeMembers. On its first run it
 * caches the ActualData attributes, attaches ApplyConstraint to their ValueChanged events, seeds
 * IcL, In and In2 from the topology, computes the first bounds and picks the range used for Uln.
 * After that, each subscribed change goes through ApplyConstraint, which dispatches on the parent
 * parameter Id to compute helpers that rewrite MinValue, MaxValue or Value, and those writes can
 * raise further ValueChanged events. Public mnemonic accessors build
 * "MDL#DeviceParameters|CFG#ActualData|PRM#..." paths for other code, and a TopologyApplied
 * subscription hides a print function once a topology exists.
 */
using System;
using System.Collections.Generic;
using Architecture = ParametersManager.Architecture;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using Attributes = ParametersManager.Valorizations.Attributes;
using Groups = ParametersManager.Valorizations.Groups;
using Model = ParametersManager.Valorizations.Model;
using Parameters = ParametersManager.Valorizations.Parameters;
using SysDev = RENLAVO.SysDev.Architecture;
using System.Globalization;
using Elements = ParametersManager.Valorizations;
using System.Xml;

namespace ATS48ParameterManager
{
	/// <summary>
	/// Parameter manager brick for one device model. All of its state is per instance and is filled
	/// by InitializeMembers, so the compute helpers rely on a model having been loaded before any
	/// constraint runs.
	/// </summary>
	public class ATS48ParameterManagerBrick : Architecture.ParametersManagerBrick
	{
		#region Members

		/// <summary>
		/// Element path of the system device brick; InitializeMembers looks it up again on every
		/// load.
		/// </summary>
		private const string SYSTEM_BRICK_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// Element path of the brick that holds the extra data model; its port supplies the
        /// persistence and error-status attributes used in InitializeMembers.
        /// </summary>
        private const string SYSTEM_EXTRABRICK_PATH = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string ATTRIBUTE_PATH_REFERENCE = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference";
        /// <summary>
        /// Attribute paths resolved through the port of the extra-data brick; the "|"-separated
        /// segments name the model, then the configurations, then the attribute.
        /// </summary>
        private const string ATTRIBUTE_SHOWPERSISTENCE_CHECKBOX = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowPersistCheckbox";
        private const string ATTRIBUTE_ERRORSTATUS = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist";
        private const string ATTRIBUTE_OPENPROJ_ERRORSTATUS = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#OpenProjectPersist";
        /// <summary>
        /// The two values gammeDevice can take; computeMaxUln compares against them to choose the
        /// Uln bounds.
        /// </summary>
        private const string GAMME_Q = "GAMME_Q";
        private const string GAMME_Y = "GAMME_Y";

        /// <summary>
        /// Cached Value attributes and their parameters from the ActualData configuration. Each
        /// pair is filled once in InitializeMembers, and the attribute gets ApplyConstraint
        /// attached at the same time.
        /// </summary>
        private Attributes.IAttribute attribIcL;
        private Parameters.IParameter paramIcL;
        private Attributes.IAttribute attribILT;
        private Parameters.IParameter paramILT;
        private Attributes.IAttribute attribIL2;
        private Parameters.IParameter paramIL2;
        private Attributes.IAttribute attribIn;
        private Parameters.IParameter paramIn;
        /// <summary>
        /// Kept only so InitializeMembers can force the ReadOnly property of its Value attribute.
        /// </summary>
        private Parameters.IParameter paramAdd;
        private Attributes.IAttribute attribIn2;
        private Parameters.IParameter paramIn2;
        private Attributes.IAttribute attribdLt;
        private Attributes.IAttribute attribtQ0;
        private Parameters.IParameter paramtQ0;
        private Attributes.IAttribute attribtLI;
        private Parameters.IParameter paramtLI;
        private Attributes.IAttribute attribtQ2;
        private Parameters.IParameter paramtQ2;
        private Attributes.IAttribute attribtL2;
        private Parameters.IParameter paramtL2;
        private Attributes.IAttribute attribUln;
        private Attributes.IAttribute attribSty;
        /// <summary>
        /// Filled together with StY; UpdateReadOnlyProp uses it whenever StY changes.
        /// </summary>
        private Parameters.IParameter paramDEC;
        private Parameters.IParameter paramSty;
        private Parameters.IParameter paramUln;
        /// <summary>
        /// Last displayed dLt value that was handled. ApplyConstraint compares against it, so the
        /// ILt reset happens only on a real change of dLt and not on every dLt event.
        /// </summary>
        string previousValueOfdLt = "";
        /// <summary>
        /// Stays empty until InitializeMembers reads the drive reference; while it is empty,
        /// computeMaxUln changes nothing.
        /// </summary>
        private string gammeDevice = "";
        /// <summary>
        /// State of the ILt restore. It is 1 until the first ILt Value event records
        /// updateILTValue, 0 while computeMaxILT may restore that value, 2 after one restore while
        /// waiting for a MaxValue change, and 3 once the restore is finished.
        /// </summary>
        private int firstTime = 1;
        /// <summary>
        /// The same states as firstTime, applied to IL2 and updateIL2Value and advanced by
        /// computeMaxIL2.
        /// </summary>
        private int firstTimeIL2 = 1;
        /// <summary>
        /// The first ILt Value seen after load, kept as text; computeMaxILT writes it back once
        /// MaxValue is large enough to accept it.
        /// </summary>
        private string updateILTValue = string.Empty;
        private string updateIL2Value = string.Empty;
        private int firstUpdate = 1;
        #endregion

        #region Attributes        
        /// <summary>
        /// Filled only while null, so the caching, subscriptions and topology seeding in
        /// InitializeMembers run once per instance and not on each reload.
        /// </summary>
        private Model.IModel deviceModel = null;

        /// <summary>
        /// Fetched again on every load; its Kernel is also the route to the topology brick.
        /// </summary>
        private SysDev.SystemDeviceBrick systemDevice = null;

        private Model.IModel environmentModel = null;

        /// <summary>
        /// Extra-data brick located in InitializeMembers. When it is null the persistence and error
        /// flags are left alone.
        /// </summary>
        private Architecture.ParametersManagerBrick envPM = null;

        #endregion

        #region Methods

        /// <summary>
        /// Set Port of parameter manager
        /// </summary>
        /// <param name="configDocument">XML document containing parameters to configure</param>
        protected override void DoLoadConfiguration(XmlDocument configDocument)
        {
            // The port is assigned after the base call, so this port is the one left in
            // parameterManagerPort.
            base.DoLoadConfiguration(configDocument);
            parameterManagerPort = new ATS48ParameterManagerPort(this, this);
        }

        /// <summary>
        /// Load the models from file
        /// </summary>
        /// <param name="modelFilePathsList">Paths of the files to load</param>
        public override void LoadModelsFromFiles(IList<string> modelFilePathsList, IList<string> modelDataBuffersList)
        {
            ///detect when the project is reloaded
            base.LoadModelsFromFiles(modelFilePathsList, modelDataBuffersList);
            // The base must load the models first, or GetModel("DeviceParameters") in
            // InitializeMembers would find nothing to cache.
            InitializeMembers();
        }

        /// <summary>
        /// Load the models from resource
        /// </summary>
        /// <param name="moduleId">Id of module to load from</param>
        /// <param name="modelBuffer">Xml buffer of model</param>
        /// <param name="modelDataBuffer">Xml buffer of model data</param>
        public override void LoadModelFromResource(string moduleId, string modelBuffer, string modelDataBuffer)
        {
            ///detect when the project is reloaded
            base.LoadModelFromResource(moduleId, modelBuffer, modelDataBuffer);
            // Same order as LoadModelsFromFiles: base load first, then caching and seeding.
            InitializeMembers();
        }

        /// <summary>
        /// Initialize members
        /// </summary>
        protected void InitializeMembers()
        {
            // Looked up before the deviceModel guard, so each reload gets the current brick; the
            // cast throws if the element is a DeviceBrick of another kind.
            systemDevice = (SysDev.SystemDeviceBrick)Kernel.ElementsProvider.GetElement<RENLAVO.SysDev.Architecture.DeviceBrick>(SYSTEM_BRICK_PATH);

            // Everything inside runs only on the first successful model lookup; a later reload
            // skips it and keeps the existing subscriptions.
            if (deviceModel == null)
            {
                deviceModel = GetModel("DeviceParameters");
                if (deviceModel != null)
                {
                    if (attribdLt == null)
                    {
                        // Storing the starting dLt text means the first dLt event counts as a
                        // transition only if the value really changed.
                        attribdLt = deviceModel.GetConfiguration("ActualData").GetParameter("dLt").GetAttribute("Value");
                        previousValueOfdLt = attribdLt.AsDisplayedValue();
                        attribdLt.ValueChanged += ApplyConstraint;
                    }

                    if (paramAdd == null)
                    {
                        paramAdd = deviceModel.GetConfiguration("ActualData").GetParameter("Add");
                        if (paramAdd != null)
                        {
                            // Setting ReadOnly to false and then to true leaves Add read-only
                            // whatever its previous state was, with both changes sent from this
                            // brick.
                            paramAdd.GetAttribute("Value").GetProperty("ReadOnly").ChangeFrom(this, false);
                            paramAdd.GetAttribute("Value").GetProperty("ReadOnly").ChangeFrom(this, true);
                        }
                    }

                    if (attribIcL == null)
                    {
                        attribIcL = deviceModel.GetConfiguration("ActualData").GetParameter("IcL").GetAttribute("Value");
                        paramIcL = deviceModel.GetConfiguration("ActualData").GetParameter("IcL");
                        attribIcL.ValueChanged += ApplyConstraint;
                    }

                    if (attribILT == null)
                    {
                        attribILT = deviceModel.GetConfiguration("ActualData").GetParameter("ILt").GetAttribute("Value");
                        paramILT = deviceModel.GetConfiguration("ActualData").GetParameter("ILt");
                        attribILT.ValueChanged += ApplyConstraint;
                        // MaxValue events of ILt also reach ApplyConstraint under parent "ILt", so
                        // a new maximum reruns computeMaxILT, which is where a recorded ILt value
                        // can be restored.
                        Attributes.IAttribute attMax = deviceModel.GetConfiguration("ActualData").GetParameter("ILt").GetAttribute("MaxValue");
                        attMax.ValueChanged += ApplyConstraint;
                    }

                    if (attribIn == null)
                    {
                        attribIn = deviceModel.GetConfiguration("ActualData").GetParameter("In").GetAttribute("Value");
                        paramIn = deviceModel.GetConfiguration("ActualData").GetParameter("In");
                        attribIn.ValueChanged += ApplyConstraint;
                        // MinValue events of In take the "In" branch as well, which recomputes the
                        // bounds of In and the maximum of ILt.
                        Attributes.IAttribute attMin = deviceModel.GetConfiguration("ActualData").GetParameter("In").GetAttribute("MinValue");
                        attMin.ValueChanged += ApplyConstraint;
                    }

                    if (attribIL2 == null)
                    {
                        attribIL2 = deviceModel.GetConfiguration("ActualData").GetParameter("IL2").GetAttribute("Value");
                        paramIL2 = deviceModel.GetConfiguration("ActualData").GetParameter("IL2");
                        attribIL2.ValueChanged += ApplyConstraint;
                        // Same routing as ILt: a new IL2 maximum reruns computeMaxIL2 and its
                        // restore step.
                        Attributes.IAttribute attMax = deviceModel.GetConfiguration("ActualData").GetParameter("IL2").GetAttribute("MaxValue");
                        attMax.ValueChanged += ApplyConstraint;
                    }

                    if (attribIn2 == null)
                    {
                        attribIn2 = deviceModel.GetConfiguration("ActualData").GetParameter("In2").GetAttribute("Value");
                        paramIn2 = deviceModel.GetConfiguration("ActualData").GetParameter("In2");
                        attribIn2.ValueChanged += ApplyConstraint;
                        Attributes.IAttribute attMin = deviceModel.GetConfiguration("ActualData").GetParameter("In2").GetAttribute("MinValue");
                        attMin.ValueChanged += ApplyConstraint;
                    }

                    if (attribtQ0 == null)
                    {
                        attribtQ0 = deviceModel.GetConfiguration("ActualData").GetParameter("tQ0").GetAttribute("Value");
                        paramtQ0 = deviceModel.GetConfiguration("ActualData").GetParameter("tQ0");
                        attribtQ0.ValueChanged += ApplyConstraint;
                    }

                    if (attribtLI == null)
                    {
                        attribtLI = deviceModel.GetConfiguration("ActualData").GetParameter("tLI").GetAttribute("Value");
                        paramtLI = deviceModel.GetConfiguration("ActualData").GetParameter("tLI");
                        attribtLI.ValueChanged += ApplyConstraint;
                    }

                    if (attribtQ2 == null)
                    {
                        attribtQ2 = deviceModel.GetConfiguration("ActualData").GetParameter("tQ2").GetAttribute("Value");
                        paramtQ2 = deviceModel.GetConfiguration("ActualData").GetParameter("tQ2");
                        attribtQ2.ValueChanged += ApplyConstraint;
                    }

                    if (attribtL2 == null)
                    {
                        attribtL2 = deviceModel.GetConfiguration("ActualData").GetParameter("tL2").GetAttribute("Value");
                        paramtL2 = deviceModel.GetConfiguration("ActualData").GetParameter("tL2");
                        attribtL2.ValueChanged += ApplyConstraint;
                    }

                    if (attribUln == null)
                    {
                        attribUln = deviceModel.GetConfiguration("ActualData").GetParameter("Uln").GetAttribute("Value");
                        paramUln = deviceModel.GetConfiguration("ActualData").GetParameter("Uln");
                        attribUln.ValueChanged += ApplyConstraint;
                    }

                    if (attribSty == null)
                    {
                        attribSty = deviceModel.GetConfiguration("ActualData").GetParameter("StY").GetAttribute("Value");
                        paramSty = deviceModel.GetConfiguration("ActualData").GetParameter("StY");
                        // dEC is cached here because only StY changes act on it, through
                        // UpdateReadOnlyProp.
                        paramDEC = deviceModel.GetConfiguration("ActualData").GetParameter("dEC");
                        attribSty.ValueChanged += ApplyConstraint;
                    }
                }

                //Set ShowPersistenceCheckBox visibility on Synoptic Display
                if (deviceModel != null)
                {
                    bool ok = true;
                    string systemDeviceTopoBrickPath = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
                    // Topology data is read from the parameter model brick reached through the
                    // system device's kernel; SetValueICLFromTopo walks the same chain.
                    Architecture.ParametersManagerBrick paramManagerTopo = systemDevice.Kernel.ElementsProvider.GetElement<Architecture.ParametersManagerBrick>(systemDeviceTopoBrickPath);
                    Parameters.IParameter pRef = paramManagerTopo.GetModel("Topology").GetConfiguration("System_Temp").GetSubConfiguration("Drive_Temp").GetParameter("Drive_Identification");
                    //Drive current
                    string driveCurrent = "Drive";
                    string currentValue = "";
                    Attributes.IAttribute attribStandard = pRef.GetAttribute("Drive_IsStandardMode");
                    envPM = Kernel.ElementsProvider.GetElement<Architecture.ParametersManagerBrick>(SYSTEM_EXTRABRICK_PATH);
                    // The persistence flags are touched only when both the extra-data brick and
                    // the Drive_IsStandardMode attribute exist.
                    if (envPM != null && attribStandard != null)
                    {
                        Attributes.IAttribute attribSP = envPM.parameterManagerPort.GetAttribute(ATTRIBUTE_SHOWPERSISTENCE_CHECKBOX);
                        var attribError = envPM.parameterManagerPort.GetAttribute(ATTRIBUTE_ERRORSTATUS);
                        var attributeOpenProjError = envPM.parameterManagerPort.GetAttribute(ATTRIBUTE_OPENPROJ_ERRORSTATUS);
                        // Only the exact string "YES" counts as standard mode; any other value
                        // leaves the checkbox flag and the error flag untouched.
                        if (attribSP != null && attribStandard.AsString().Equals("YES"))
                        {
                            attribSP.ChangeFrom(this, true);

                            if (attribError != null && attributeOpenProjError !=null)
                            {
                                // Persist is copied from OpenProjectPersist: true writes true,
                                // false writes false.
                                if(attributeOpenProjError.AsBoolean())
                                {
                                    attribError.ChangeFrom(this, true);
                                }
                                else
                                {
                                    attribError.ChangeFrom(this, false);
                                }                                
                            }
                        }
                    }

                    // IcL is seeded before the bounds are computed, because computeMaxIn and the
                    // other helpers read IcL.
                    SetValueICLFromTopo();

                    computeMaxIn();
                    computeMinIn();
                    computeMaxIn2();
                    computeMinIn2();

                    double inIntensity = 0;
                    Attributes.IAttribute attribInInTopo = pRef.GetAttribute(string.Format("{0}_In", driveCurrent));
                    if (attribInInTopo != null)
                    {
                        currentValue = attribInInTopo.AsString();
                        // A failed parse leaves inIntensity at 0, so 0 is written. For example,
                        // Drive_In "12.5" gives 125 in both FactoryValue and Value of In and In2,
                        // which is one implied decimal.
                        ok = ok && double.TryParse(currentValue, NumberStyles.Any, CultureInfo.InvariantCulture, out inIntensity);
						paramIn.GetAttribute("FactoryValue").ChangeFrom(this, (uint)(inIntensity * 10));
                        paramIn2.GetAttribute("FactoryValue").ChangeFrom(this, (uint)(inIntensity * 10));
						
						// Value is written after FactoryValue. Both writes go through attributes
						// whose handlers were attached above, so they can trigger the In and In2
						// branches of ApplyConstraint.
						paramIn.GetAttribute("Value").ChangeFrom(this, (uint)(inIntensity * 10));
                        paramIn2.GetAttribute("Value").ChangeFrom(this, (uint)(inIntensity * 10));
                    }

                    ///Get the device Gamme
                    Attributes.IAttribute attribRefInTopo = pRef.GetAttribute(string.Format("{0}_Reference", driveCurrent));
                    // Any reference containing an uppercase "Q" selects GAMME_Q, and every other
                    // reference selects GAMME_Y.
                    if (attribRefInTopo.AsString().Contains("Q"))
                    {
                        gammeDevice = GAMME_Q;
                    }
                    else
                    {
                        gammeDevice = GAMME_Y;
                    }

                    // Runs after gammeDevice is set, because the Uln bounds depend on it.
                    computeMaxUln();
                }
            }

            // The print option can only be hidden after a topology exists, so the hiding is
            // deferred to this event. A reload subscribes once, as Releasing unsubscribes once.
            systemDevice.TopologyApplied -= systemDevice_TopologyApplied;
            systemDevice.TopologyApplied += systemDevice_TopologyApplied;
        }

        /// <summary>
        /// Handler for the system device's TopologyApplied event; it sets the "Status.hidden" state
        /// of SystemFunctions/SelectPrintableData to "true".
        /// </summary>
        void systemDevice_TopologyApplied()
        {
            if (systemDevice != null)
            {
                systemDevice.FunctionManager.ChangeFunctionState("SystemFunctions", "SelectPrintableData", "Status.hidden", "true");
            }
        }

        /// <summary>
        /// Detaches the TopologyApplied handler before the base release, so the system device stops
        /// calling into a released brick.
        /// </summary>
        protected override void  Releasing()
        {
            if (systemDevice != null)
            {
                systemDevice.TopologyApplied -= systemDevice_TopologyApplied;
            }

            base.Releasing();
        }

        /// <summary>
        /// Gets the Attribute by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The attribute value which corresponds to the mnemonic</returns>
        public Attributes.IAttribute GetAttribute(string mnemo)
        {
            // This path stops at the parameter level and uses "as", so an element that is not an
            // attribute comes back as null instead of throwing, unlike the cast getters below.
            string paramPath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo;
            return GetElement(paramPath) as Attributes.IAttribute;
        }

        /// <summary>
        /// Gets the decimal number by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The decimal number which corresponds to the mnemonic</returns>
        public Int16 GetDecimalNb(string mnemo)
        {
            string decimalNbPath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#DecimalNb";
            // DecimalNb passes through ConvertToUInt16 and back to Int16, so a stored -1 becomes
            // 65535 and then -1 again. The hard cast throws if the element is not an attribute.
            return ((Int16)ConvertToUInt16((Attributes.IAttribute)GetElement(decimalNbPath)));
        }

        /// <summary>
        /// Gets the display value by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The display value which corresponds to the mnemonic</returns>
        public Attributes.IAttribute GetDisplayValue(string mnemo)
        {
            string displayValuePath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#DisplayedValue";
            // A hard cast, so a path element of another type raises InvalidCastException.
            return (Attributes.IAttribute)GetElement(displayValuePath);
        }

        /// <summary>
        /// Gets the element by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The value which corresponds to the mnemonic</returns>
        public Elements.IElement GetElementByMnemo(string mnemo)
        {
            string paramPath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo;

            return GetElement(paramPath);
        }

        /// <summary>
        /// Gets the group by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The group which corresponds to the mnemonic</returns>
        public Groups.IGroup GetGroup(string mnemo)
        {
            string path = "MDL#DeviceParameters|GRP#" + mnemo;
            // Groups sit directly under the model, not under the ActualData configuration like the
            // parameter paths.
            return (Groups.IGroup) GetElement(path);
        }

         

        /// <summary>
        /// Gets the maximal value by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The maximal value which corresponds to the mnemonic</returns>
        public Attributes.IAttribute GetMaxValue(string mnemo)
        {
            string maxValuePath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#MaxValue";
            // MaxValue is the attribute that the compute helpers rewrite, so it reflects the
            // latest derived bound.
            return (Attributes.IAttribute)GetElement(maxValuePath);
        }

        /// <summary>
        /// Gets the minimal value by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The minimal value which corresponds to the mnemonic</returns>
        public Attributes.IAttribute GetMinValue(string mnemo)
        {
            string minValuePath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#MinValue";
            // MinValue is the attribute that computeMinIn and computeMinIn2 rewrite.
            return (Attributes.IAttribute)GetElement(minValuePath);
        }

        /// <summary>
        /// Gets the parameter by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The parameter which corresponds to the mnemonic</returns>
        public Parameters.IParameter GetParameter(string mnemo)
        {
            string paramPath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo;
            // A hard cast: a mnemonic that resolves to an attribute or a group instead of a
            // parameter throws.
            return (Parameters.IParameter)GetElement(paramPath);
        }

        /// <summary>
        /// Gets the raw value by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The raw value which corresponds to the mnemonic</returns>
        public Attributes.IAttribute GetValue(string mnemo)
        {
            string valuePath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#Value";
            // Returns the attribute itself; writing through it still fires ApplyConstraint for
            // subscribed parameters.
            return (Attributes.IAttribute)GetElement(valuePath);
        }

        /// <summary>
        /// Gets the value as integer by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The value as integer which corresponds to the mnemonic</returns>
        public UInt16 GetValueAsInt(string mnemo)
        {
            string valuePath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#Value";
            // Uses the same 16-bit conversion as ConvertToUInt16, so a stored -2 is returned as
            // 65534.
            return ConvertToUInt16((Attributes.IAttribute)GetElement(valuePath));
        }

        /// <summary>
        /// Gets the value as string by mnemonic
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <returns>The value as string which corresponds to the mnemonic</returns>
        public string GetValueAsString(string mnemo)
        {
            string valuePath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#Value";
            // AsString is called directly on the found element, so the mnemonic must resolve to an
            // existing Value attribute.
            return ((Attributes.IAttribute)GetElement(valuePath)).AsString();
        }

        /// <summary>
        /// Sets the value
        /// </summary>        
        /// <param name="mnemo">Mnemonic</param>
        /// <param name="sender">sender</param>
        /// <param name="value">value to set</param>
        public void SetValue(string mnemo, object sender, object value)
        {
            string valuePath = "MDL#DeviceParameters|CFG#ActualData|PRM#" + mnemo + "|ATB#Value";
            Attributes.IAttribute attrib = (Attributes.IAttribute)GetElement(valuePath);
            // An unknown mnemonic is skipped silently instead of raising an error.
            if (attrib != null)
            {
                attrib.ChangeFrom(sender, value);
            }
        }

        /// <summary>
        /// Converts the attribute value to the 16-bit word written to the device
        /// (a negative value gives its two's complement)
        /// </summary>
        /// <param name="attribute">The attribute to convert</param>
        /// <returns>The value as a 16-bit word</returns>
        public static UInt16 ConvertToUInt16(Attributes.IAttribute attribute)
        {
            // unchecked keeps only the low 16 bits: -1 gives 65535 and 70000 gives 4464. AsObject
            // must be convertible to Int64, or Convert throws.
            return unchecked((UInt16)Convert.ToInt64(attribute.AsObject(), CultureInfo.InvariantCulture));
        }

        #region private members

        /// <summary>
        /// Reserved method
        /// Use to modify the value to display
        /// If the parameter has decimal number it displays a value with a decimal point
        /// </summary>
        /// <param name="display">The value to display</param>
        /// <param name="param">The parameter where the attribute DecimalNb is defined</param>
        private string GetDisplayValueWithDecimal(string display, Parameters.IParameter param)
        {
            // Any exception during lookup or conversion is swallowed, and the text comes back
            // unchanged.
            try
            {
                Attributes.IAttribute decimalNbAttribute = param.GetAttribute("DecimalNb");
                if (decimalNbAttribute != null)
                {
                    Int16 decimalNb = ((Int16)ConvertToUInt16(decimalNbAttribute));

                    // A DecimalNb of zero or below, or text that does not parse, returns display
                    // untouched.
                    if (decimalNb != 0)
                    {
                        double value = 0;
                        bool ok = double.TryParse(display, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        if (ok && decimalNb > 0)
                        {
                            // Example: "123" with DecimalNb 1 gives 12.3, formatted with "F1" as
                            // "12.3"; the invariant culture keeps the dot as separator.
                            display = (value / Math.Pow(10, decimalNb)).ToString("F" + decimalNb.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch (Exception )
            {
                //error on conversion input string to int for InputIL1
            }
            return display;
        }
       
        /// <summary>
        /// Single handler for every subscribed attribute. It dispatches on the Id of the parent
        /// parameter, so Value, MinValue and MaxValue events of one parameter take the same branch.
        /// The blocks are separate ifs, so IcL runs its own block and also both In blocks.
        /// </summary>
        public void ApplyConstraint(object sender, Attributes.IAttribute attribute)
        {
            string parent = attribute.Parent.Id;

            if (parent == "dLt")
            {
                // dLt feeds every current bound, because the coefficients in the compute helpers
                // switch on its displayed "on" or "off".
                computeMaxIn();
                computeMinIn();
                computeMaxIn2();
                computeMinIn2();
                computeMaxILT();
                computeMaxIL2();

                string currentValueOfdLt = attribdLt.AsDisplayedValue();
                if (previousValueOfdLt != currentValueOfdLt)
                {
                    if (currentValueOfdLt == "on")
                    {
                        // Switching to "on" moves ILt to its MaxValue, which the calls above have
                        // already recomputed; the displayed text is parsed with Convert.ToInt16.
                        int maxValueOfILT = Convert.ToInt16(paramILT.GetAttribute("MaxValue").AsDisplayedValue());
                        paramILT.GetAttribute("Value").ChangeFrom(this, maxValueOfILT);
                    }

                    if (currentValueOfdLt == "off")
                    {
                        // Switching to "off" puts ILt back to its factory value.
                        int factoryValue = Convert.ToInt16(paramILT.GetAttribute("FactoryValue").AsDisplayedValue());
                        paramILT.GetAttribute("Value").ChangeFrom(this, factoryValue);
                    }
                    previousValueOfdLt = currentValueOfdLt;
                }
            }

            if (parent == "IcL")
            {
                SetValueICLFromTopo();
            }

            if (parent == "ILt")
            {
                SetValueICLFromTopo();
                // Only the first ILt Value event is recorded; later events leave updateILTValue as
                // it is.
                if (attribute.Id.Equals("Value") && firstTime.Equals(1))
                {
                    updateILTValue = attribute.AsString();
                    firstTime = 0;
                }
                computeMaxILT();
            }

            if (parent == "IL2")
            {
                SetValueICLFromTopo();
                // Same one-time recording for IL2, read later by computeMaxIL2.
                if (attribute.Id.Equals("Value") && firstTimeIL2.Equals(1))
                {
                    updateIL2Value = attribute.AsString();
                    firstTimeIL2 = 0;
                }
                computeMaxIL2();
            }
            

            // IcL also matches here and in the next block, so a change of IcL updates the bounds
            // of both In and In2 and the maxima of both ILt and IL2.
            if (parent == "In" || parent =="IcL")
            {
                computeMaxIn();
                computeMinIn();
                computeMaxILT();
                
            }

            if (parent == "In2" || parent == "IcL")
            {
                computeMaxIn2();
                computeMinIn2();
                computeMaxIL2();

            }

            /// <summary>
            /// compute the constraint between tQ0 and tLI
            /// </summary>
            if (parent == "tQ0" || parent == "tLI")
            {
                // Runs for changes on either side, so raising tQ0 or lowering tLI both enforce the
                // limit.
                computeTQ0_TLI();
            }

            /// <summary>
            /// compute the constraint between tQ2 and tL2
            /// </summary>
            if (parent == "tQ2" || parent == "tL2")
            {
                // Same pairwise limit for tQ2 and tL2.
                computeTQ2_TL2();
            }

            /// <summary>
            /// compute de max value of Uln : constraint
            /// </summary>
            if (parent == "Uln")
            {
                // Reapplies the fixed range chosen in InitializeMembers.
                computeMaxUln();
            }

            if (parent == "StY")
            {
                // A StY change forces DEC back to read-only.
                UpdateReadOnlyProp();
            }
        }

        /// <summary>
        /// Function to update the readonly Property of the paramter DEC 
        /// This property is set to true
        /// </summary>
        private void UpdateReadOnlyProp()
        {
            // Nothing happens if StY was found but dEC was not.
            if (paramDEC != null)
            {
                paramDEC.GetAttribute("Value").GetProperty("ReadOnly").ChangeFrom(this, true);
            }
        }

        /// <summary>
        /// The computation of the max value of the parameter IL2 is performed
        /// The computation involves at least one parameter (IL2)
        /// The value is modified only if it is different from the old value
        /// </summary>
        private void computeMaxIL2()
        {
            // In2 and IcL are read as displayed text and scaled by their DecimalNb before parsing;
            // a failed parse leaves 0.
            string valIn2 = attribIn2.AsDisplayedValue();
            valIn2 = GetDisplayValueWithDecimal(valIn2, paramIn2);
            double In2 = 0;
            double.TryParse(valIn2, NumberStyles.Any, CultureInfo.InvariantCulture, out In2);


            string valIcl = attribIcL.AsDisplayedValue();
            valIcl = GetDisplayValueWithDecimal(valIcl, paramIcL);
            double Icl = 0;
            double.TryParse(valIcl, NumberStyles.Any, CultureInfo.InvariantCulture, out Icl);

            // update the value of parameter IL2 if thermal overload is changed after open project
            if (paramIL2 != null)
            {
                Attributes.IAttribute attributeValue = paramIL2.GetAttribute("Value");
                Attributes.IAttribute attributeFactoryValue = paramIL2.GetAttribute("FactoryValue");
                Attributes.IAttribute attributeMaxValue = paramIL2.GetAttribute("MaxValue");
                int maxIL2 = 0;
                int currentValueIL2Value = 0;

                // A restore is tried only in state 0 and only when the recorded value fits under
                // the current MaxValue. If Value already equals the recorded text, the process
                // ends in state 3. If Value differs and is not the factory value, the recorded
                // value is written back and the state moves to 2.
                if (int.TryParse(attributeMaxValue.AsString(), out maxIL2) && firstTimeIL2.Equals(0))
                {
                    if (int.TryParse(updateIL2Value, out currentValueIL2Value) && currentValueIL2Value <= maxIL2)
                    {
                        if (attributeValue.AsString().Equals(updateIL2Value) == false)
                        {
                            
                            if ((currentValueIL2Value <= maxIL2) && (attributeValue.AsString().Equals(attributeFactoryValue.AsString()) == false))
                            {
                                firstUpdate = 0;
                                attributeValue.ChangeFromString(this, updateIL2Value);
                                firstTimeIL2 = 2;
                            }
                        }
                        else 
                        {
                            firstTimeIL2 = 3;
                        }
                    }
                }
            }

            // Example: IcL 10.0 and In2 8.0 give 10*500/8 = 625. IcL 12.0 and In2 5.0 give 1200,
            // which is capped at 700.
            double max = ((Icl * 500) / In2);
            int maxRounded = (int)max;
            if (maxRounded > 700)
            {
                maxRounded = 700;
            }
            // MaxValue is written only when its displayed text differs, which avoids redundant
            // ValueChanged events. In state 2 the recorded value is written again after the new
            // maximum, and the state moves to 3.
            if (maxRounded.ToString() != paramIL2.GetAttribute("MaxValue").AsDisplayedValue())
            {
                paramIL2.GetAttribute("MaxValue").ChangeFrom(this, maxRounded);
                if (firstTimeIL2 == 2)
                {
                    paramIL2.GetAttribute("Value").ChangeFromString(this, updateIL2Value);
                    firstTimeIL2 = 3;
                }
            }
        }

        /// <summary>
        /// The computation of the max value of the parameter ILT is performed
        /// The computation involves at least two parameters (dLt and IL1)
        /// The value is modified only if it is different from the old value
        /// </summary>
        private void computeMaxILT()
        {
            // In and IcL are scaled by DecimalNb as in computeMaxIL2; a failed parse leaves 0.
            string valIn = attribIn.AsDisplayedValue();
            valIn = GetDisplayValueWithDecimal(valIn, paramIn);
            double In = 0;
            double.TryParse(valIn, NumberStyles.Any, CultureInfo.InvariantCulture, out In);


            string valIcl = attribIcL.AsDisplayedValue();
            valIcl = GetDisplayValueWithDecimal(valIcl, paramIcL);
            double Icl = 0;
            double.TryParse(valIcl, NumberStyles.Any, CultureInfo.InvariantCulture, out Icl);

            // update the value of parameter ILT if motor thermal current is changed after open project
            Parameters.IParameter param = attribILT.Parent as Parameters.IParameter;
            if (param != null)
            {
                Attributes.IAttribute attributeValue = param.GetAttribute("Value");
                Attributes.IAttribute attributeFactoryValue = param.GetAttribute("FactoryValue");
                Attributes.IAttribute attributeMaxValue = param.GetAttribute("MaxValue");
                int maxILT = 0;
                int currentValueILTValue = 0;
                
                // Same restore states as computeMaxIL2, driven by firstTime and updateILTValue.
                if (int.TryParse(attributeMaxValue.AsString(), out maxILT) && firstTime.Equals(0))
                {
                    if (int.TryParse(updateILTValue, out currentValueILTValue) && currentValueILTValue <= maxILT)
                    {
                        if (attributeValue.AsString().Equals(updateILTValue) == false)
                        {
                            
                            if ((currentValueILTValue <= maxILT) && (attributeValue.AsString().Equals(attributeFactoryValue.AsString()) == false))
                            {
                                firstUpdate = 0;
                                attributeValue.ChangeFromString(this, updateILTValue);
                                firstTime = 2;
                            }
                        }
                        else
                        {
                            firstTime = 3;
                        }
                    }
                }
            }

            // Only "off" and "on" recompute the maximum; any other displayed dLt leaves MaxValue
            // as it is.
            string valdlt = attribdLt.AsDisplayedValue();
            if (valdlt == "off")
            {
                // Example for "off": IcL 10.0 and In 8.0 give 625.
                double max = ((Icl * 500) / In);
                int maxRounded = (int)max;
                if (maxRounded > 700)
                {
                    maxRounded = 700;
                }
                if (maxRounded.ToString() != param.GetAttribute("MaxValue").AsDisplayedValue())
                {
                    param.GetAttribute("MaxValue").ChangeFrom(this, maxRounded);
                    if (firstTime == 2)
                    { 
                        param.GetAttribute("Value").ChangeFromString(this, updateILTValue);
                        firstTime = 3;
                        return;
                    }
                }
            }

            else if (valdlt == "on")
            {
                // With dLt "on" the factor is 866. IcL 10.0 and In 8.0 give 1082.5, truncated to
                // 1082 and capped at 700; IcL 10.0 and In 20.0 give 433.
                double max = ((Icl * 866) / In);
                int maxRounded = (int)max;
                if (maxRounded > 700)
                {
                    maxRounded = 700;
                }
                if (maxRounded.ToString() != param.GetAttribute("MaxValue").AsDisplayedValue())
                {
                    param.GetAttribute("MaxValue").ChangeFrom(this, maxRounded);
                    if (firstTime == 2)
                    {
                        param.GetAttribute("Value").ChangeFromString(this, updateILTValue);
                        firstTime = 3;
                    }
                }
            }
        }

        private void computeMaxIn()
        {
            // IcL is parsed from its displayed text without DecimalNb scaling, unlike in the ILt
            // and IL2 helpers.
            string vallIcl = attribIcL.AsDisplayedValue();
            double Icl = 0;
            double.TryParse(vallIcl, NumberStyles.Any, CultureInfo.InvariantCulture, out Icl);
            
            string valdlt = attribdLt.AsDisplayedValue();
            if (valdlt == "off")
            {
                // Example: displayed IcL "100" gives a maximum of 130 with dLt "off" and 225 with
                // "on"; "15" with "off" gives 19.5, truncated to 19.
                double maxIn = (Icl * 130) /100;
                int maxInRounded = (int)maxIn;
                if (maxInRounded.ToString() != paramIn.GetAttribute("MaxValue").AsDisplayedValue())
                {   
                    paramIn.GetAttribute("MaxValue").ChangeFrom(this, maxInRounded);
                }
            }

            else if (valdlt == "on")
            {
                double maxIn = (Icl * 225) / 100;
                int maxInRounded = (int)maxIn;
                if (maxInRounded.ToString() != paramIn.GetAttribute("MaxValue").AsDisplayedValue())
                {
                    paramIn.GetAttribute("MaxValue").ChangeFrom(this, maxInRounded);
                }
            }
        }

        private void computeMinIn()
        {
            string vallIcl = attribIcL.AsDisplayedValue();
            double Icl = 0;
            double.TryParse(vallIcl, NumberStyles.Any, CultureInfo.InvariantCulture, out Icl);

            string valdlt = attribdLt.AsDisplayedValue();
            if (valdlt == "off")
            {
                // Example: displayed IcL "100" gives a minimum of 40 with dLt "off" and 69 with
                // "on".
                double minIn = (Icl * 40) / 100;
                int minInRounded = (int)minIn;
                if (minInRounded.ToString() != paramIn.GetAttribute("MinValue").AsDisplayedValue())
                {                   
                    paramIn.GetAttribute("MinValue").ChangeFrom(this, minInRounded);
                }
            }
            else if (valdlt == "on")
            {
                double minIn = (Icl * 69) / 100;
                int minInRounded = (int)minIn;
                if (minInRounded.ToString() != paramIn.GetAttribute("MinValue").AsDisplayedValue())
                {
                    paramIn.GetAttribute("MinValue").ChangeFrom(this, minInRounded);
                }
            }
        }

        private void computeMaxIn2()
        {
            string valIcl = attribIcL.AsDisplayedValue();
            double Icl = 0;
            double.TryParse(valIcl, NumberStyles.Any, CultureInfo.InvariantCulture, out Icl);

            string valdlt = attribdLt.AsDisplayedValue();
            if (valdlt == "off")
            {
                // Same percentages as computeMaxIn, so In and In2 always get identical upper
                // bounds from one IcL.
                double maxIn = (Icl * 130) / 100;
                int maxInRounded = (int)maxIn;
                if (maxInRounded.ToString() != paramIn2.GetAttribute("MaxValue").AsDisplayedValue())
                {
                    paramIn2.GetAttribute("MaxValue").ChangeFrom(this, maxInRounded);
                }
            }

            else if (valdlt == "on")
            {
                double maxIn = (Icl * 225) / 100;
                int maxInRounded = (int)maxIn;
                if (maxInRounded.ToString() != paramIn2.GetAttribute("MaxValue").AsDisplayedValue())
                {
                    paramIn2.GetAttribute("MaxValue").ChangeFrom(this, maxInRounded);
                }
            }
        }

        private void computeMinIn2()
        {
            string valIcl = attribIcL.AsDisplayedValue();
            double Icl = 0;
            double.TryParse(valIcl, NumberStyles.Any, CultureInfo.InvariantCulture, out Icl);

            string valdlt = attribdLt.AsDisplayedValue();
            if (valdlt == "off")
            {
                // Same percentages as computeMinIn, applied to In2.
                double minIn = (Icl * 40) / 100;
                int minInRounded = (int)minIn;
                if (minInRounded.ToString() != paramIn2.GetAttribute("MinValue").AsDisplayedValue())
                {
                    paramIn2.GetAttribute("MinValue").ChangeFrom(this, minInRounded);
                }
            }
            else if (valdlt == "on")
            {
                double minIn = (Icl * 69) / 100;
                int minInRounded = (int)minIn;
                if (minInRounded.ToString() != paramIn2.GetAttribute("MinValue").AsDisplayedValue())
                {
                    paramIn2.GetAttribute("MinValue").ChangeFrom(this, minInRounded);
                }
            }
        }

        /// <summary>
        /// Compute the constraint between tQ0 and tLI :
        ///     If tLI !=OFF And tQ0 > tLI Then set tQ0 to value of tLI
        /// </summary>
        private void computeTQ0_TLI()
        {
            // Only the exact text "Off" disables the check, and text that does not parse counts as
            // 0. Example: tQ0 "15" and tLI "10" set tQ0 to "10".
            if (attribtLI.AsDisplayedValue() != "Off")
            {
                string valtQ0 = attribtQ0.AsDisplayedValue();
                short tQ0 = 0;
                short.TryParse(valtQ0, out tQ0);

                string valtLI = attribtLI.AsDisplayedValue();
                short tLI = 0;
                short.TryParse(valtLI, out tLI);

                if (tQ0 > tLI)
                {
                    // The displayed string of tLI is written, not the parsed short.
                    paramtQ0.GetAttribute("Value").ChangeFrom(this, valtLI);
                }
            }
        }

        /// <summary>
        /// Compute the constraint between tQ2 and tL2 :
        ///     If tL2 !=OFF And tQ2 > tL2 Then set tQ2 to value of tL2
        /// </summary>
        private void computeTQ2_TL2()
        {
            // Same rule as computeTQ0_TLI, for tQ2 and tL2.
            if (attribtL2.AsDisplayedValue() != "Off")
            {
                string valtQ2 = attribtQ2.AsDisplayedValue();
                short tQ2 = 0;
                short.TryParse(valtQ2, out tQ2);

                string valtL2 = attribtL2.AsDisplayedValue();
                short tL2 = 0;
                short.TryParse(valtL2, out tL2);

                if (tQ2 > tL2)
                {
                    paramtQ2.GetAttribute("Value").ChangeFrom(this, valtL2);
                }
            }
        }

        /// <summary>
        /// Computation of the max value of Uln parameter:
        /// For ATS48Q device   : MinValue = 170 V and MaxValue = 440 V
        /// For ATS48Y device   : MinValue = 180 V  and MaxValue = 750 V
        /// The constraint is applied after the device topology
        /// </summary>
        private void computeMaxUln()
        {
            string valUln = attribUln.AsDisplayedValue();
            short uln = 0;
            short.TryParse(valUln, out uln);
            // The bounds are fixed per range and do not depend on the current Uln value; with an
            // empty gammeDevice neither branch runs.
            if (gammeDevice == GAMME_Q)
            {
                paramUln.GetAttribute("MinValue").ChangeFrom(this, 170);
                paramUln.GetAttribute("MaxValue").ChangeFrom(this, 440);
            }
            else if (gammeDevice == GAMME_Y)
            {
                paramUln.GetAttribute("MinValue").ChangeFrom(this, 180);
                paramUln.GetAttribute("MaxValue").ChangeFrom(this, 750);
            }
        }

        /// <summary>
        /// The intensity of the motor is set from the topology
        /// </summary>
        private void SetValueICLFromTopo()
        {
            bool ok = true;
            string systemDeviceTopoBrickPath = "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
            // The topology chain is walked on every call, because this method also runs from
            // ApplyConstraint for IcL, ILt and IL2.
            Architecture.ParametersManagerBrick paramManagerTopo = systemDevice.Kernel.ElementsProvider.GetElement<Architecture.ParametersManagerBrick>(systemDeviceTopoBrickPath);
            Parameters.IParameter pRef = paramManagerTopo.GetModel("Topology").GetConfiguration("System_Temp").GetSubConfiguration("Drive_Temp").GetParameter("Drive_Identification");
            
            //Drive current
            string driveCurrent = "Drive";
            string currentValue = "";

            Attributes.IAttribute decNbICL = deviceModel.GetConfiguration("ActualData").GetParameter("IcL").GetAttribute("DecimalNb");
            // DecimalNb is forced to 1, with a null sender, so the value below, which is the
            // intensity times ten, is displayed with one decimal.
            decNbICL.ChangeFrom(null, 1);

            double iclIntensity = 0;
            Attributes.IAttribute attribIcLInTopo = pRef.GetAttribute(string.Format("{0}_ICL", driveCurrent));
            if (attribIcLInTopo != null)
            {
                currentValue = attribIcLInTopo.AsString();
                // Example: Drive_ICL "32.5" gives 325. A failed parse leaves 0, which is then
                // written.
                ok = ok && double.TryParse(currentValue, NumberStyles.Any, CultureInfo.InvariantCulture, out iclIntensity);
                //To take into account the decimal number (by topology)
                paramIcL.GetAttribute("FactoryValue").ChangeFrom(this, (uint)(iclIntensity * 10));

                // Value is written after FactoryValue. If this raises ValueChanged,
                // ApplyConstraint takes the IcL branch and calls this method again.
                paramIcL.GetAttribute("Value").ChangeFrom(this, (uint)(iclIntensity * 10));
            }
        }

        #endregion

        #endregion Methods
    }
}
