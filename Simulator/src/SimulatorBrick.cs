/*
 * Adds a "Simulator" debug tab page to the device view once the GUI manager and function manager
 * ports are available. It also loads the DebugFunctions model into the function manager and keeps
 * a list of parameters-manager ports that the tab's panel displays. PrepareToInitialize registers
 * the dependency on the function manager. Initializing fetches the ports and loads the model, and
 * the first Start adds the tab and scans for ports. Kernel architecture updates rescan the ports
 * and notify the panel. BeforeRelease undoes these steps in order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ArchitectureLayer.Architecture;
using KernelInterfaces.Architecture;
using ParametersManager.Architecture;
using System.Xml;
using GUIManager.Architecture;
using System.Reflection;
using ArchitectureLayer.Architecture.Attributes;
using GUILibraryInterfaces.BaseClassContainer;
using ModelViewerControl;

namespace Simulator
{
    public partial class SimulatorBrick : Brick
    {

        #region private Constants

        /// <summary>
        /// Both paths are prefixed with kernel.DomainId when the tab page is added, so with a
        /// domain id "D" the title path becomes "D#FunctionModule#...".
        /// </summary>
        private const string titlePath = "#FunctionModule#FunctionModule.CD.ParameterModel|MDL#DebugFunctions|CFG#DeviceView_TabsPanel_TabPage_SimulatorTabPage|PRM#DeviceView_TabsPanel_TabPage_SimulatorTabPage_Description|ATB#DeviceView_TabsPanel_TabPage_SimulatorTabPage_Title";
        private const string bitmapPath = "#FunctionModule#FunctionModule.CD.ParameterModel|MDL#DebugFunctions|CFG#DeviceView_TabsPanel_TabPage_SimulatorTabPage|PRM#DeviceView_TabsPanel_TabPage_SimulatorTabPage_Description|ATB#DeviceView_TabsPanel_TabPage_SimulatorTabPage_BitmapFilePath";
        private const string pageId = "SimulatorTabPage";
        private const string panelId = "DeviceView.TabsPanel.SimulatorPanel";

        /// <summary>
        /// Panel definition passed to LoadGraphicalViews: it declares the same id held in panelId
        /// and binds it to SimulatorFunctionalPanel in Simulator.dll, so the two ids must stay
        /// equal.
        /// </summary>
        private const string panelDef = "<GUIModule " +
			"xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
			"xsi:noNamespaceSchemaLocation=\"..\\..\\Schemas\\CommonFmk\\CommonDomain\\GUIManager\\CD.GUI.ViewsSchema.xsd\">" +
				"<Panels>" +
					"<Panel id=\"DeviceView.TabsPanel.SimulatorPanel\" " +
					"assembly=\"Simulator.dll\" " +
					"className=\"Simulator.SimulatorFunctionalPanel\" " +
					"isDialogBox=\"false\"/>" +
				"</Panels>" +
				"<Views>" +
				"</Views>" +
			"</GUIModule>";
        #endregion

        #region Private Attributes
		private IFunctionalPort functionManagerFunctionalPort;
		private Brick functionManagerBrick;
		private IGUIManagerPort guiManagerFunctionalPort;
		/// <summary>
		/// Set once LoadSimPanel succeeds; until then every Start tries the load again.
		/// </summary>
		private bool bSimulatorPageLoadedInTabPanel;
		private OwnerUI ownerUI;

		/// <summary>
		/// Provided ports implementing IParametersManagerPort, collected across all loaded bricks;
		/// this list object is passed to the panel's ParametersManagerPorts property and refilled
		/// in place by UpdateParametersManagerPorts.
		/// </summary>
		private List<IParametersManagerPort> parametersManagerPorts = new List<IParametersManagerPort>();
		/// <summary>
		/// Makes the first Start scan for ports; cleared after that scan and after any scan
		/// triggered by an architecture update.
		/// </summary>
		private bool bUpdateParametersManagerPorts = true;
        #endregion

        #region Constructor
        public SimulatorBrick()
        {
			// Owner under which the panel's graphical views are loaded and later unloaded.
			ownerUI = new OwnerUI(this, "Simulator");
        }
        #endregion

        #region Loading

		protected override void Loading(XmlDocument doc)
        {
        }
        #endregion

        #region Initializing
        protected override void Initializing()
        {
			// Either port can be null when the matching brick is absent; every later use checks
			// for null first.
			guiManagerFunctionalPort = GetGUIManagerFunctionalPort();

			functionManagerFunctionalPort = GetFunctionMangerFunctionalPort();

			LoadSimPanelData();

			((ArchitectureLayer.Architecture.Kernel)kernel).ArchitectureUpdated += new ArchitectureUpdatedHandler(OnArchitectureUpdated);	
			
        }

		/// <summary>
		/// Registers the function manager brick, if found, as this brick's initialization
		/// dependency; with none found an empty list is registered.
		/// </summary>
		public override void PrepareToInitialize()
		{
			functionManagerBrick = GetFunctionManagerBrick();

			List<IArchitectureElement> functionManagerElements = new List<IArchitectureElement>();
			if (functionManagerBrick != null)
			{
				functionManagerElements.Add(functionManagerBrick);			
			}
			kernel.ModulesManager.RegisterInitializationDependencies(this, functionManagerElements);
		}

        #endregion

        #region Management

        protected override void LoadingData(XmlElement dataElement)
        {
        }

        protected override void Releasing()
        {
        }

        protected override void Saving(XmlElement savedDataElement)
        {
        }

        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }

        #endregion

        #region Ending

        public override void BeforeRelease()
        {		
            // Unloads the DebugFunctions model and detaches the Releasing handler before the tab
            // is removed.
            UnLoadSimPanelData();
			((ArchitectureLayer.Architecture.Kernel)kernel).ArchitectureUpdated -= new ArchitectureUpdatedHandler(OnArchitectureUpdated);
			// This reads guiManagerFunctionalPort, so it must still be set here; it is cleared
			// only below.
			UnLoadSimPanel();
			// The architecture handler is detached above, so no rescan can reach this list after
			// it is set to null.
			parametersManagerPorts.Clear();
			parametersManagerPorts = null;

			functionManagerFunctionalPort = null;
			guiManagerFunctionalPort = null;
            functionManagerBrick = null;
        }

        #endregion

        #region Running
        public override void Start()
        {
			if (!bSimulatorPageLoadedInTabPanel)
			{
				bSimulatorPageLoadedInTabPanel = LoadSimPanel();

			}

			// Only the first Start scans here; later scans come from OnArchitectureUpdated.
			if (bUpdateParametersManagerPorts)
			{
				UpdateParametersManagerPorts();
				bUpdateParametersManagerPorts = false;
			}

        }

        public override void Stop()
        {
        }
        #endregion

        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }

		/// <summary>
		/// Returns null when no element has that id or the element is not a Brick.
		/// </summary>
		private Brick GetFunctionManagerBrick()
		{

			// Demande du brick du FctMgr
			string functionManagerBrickId = kernel.DomainId + "#" + "FunctionModule" + "#" + "FunctionModule.DD.UserFunctions";
			IArchitectureElement functionManagerBrickElement = kernel.ElementsProvider.GetElement(functionManagerBrickId);

			return functionManagerBrickElement as Brick;
		}

		/// <summary>
		/// Takes the port of the first GUIManagerBrick the provider returns, or null when there is
		/// none.
		/// </summary>
		private IGUIManagerPort GetGUIManagerFunctionalPort()
        {
			 IGUIManagerPort guimanagerPort = null;

            // Get a reference on the GUIManagerBrick brick
            IList<GUIManagerBrick> guimanagerBricks = this.kernel.ElementsProvider.GetElements<GUIManagerBrick>();
            if (guimanagerBricks != null && guimanagerBricks.Count > 0)
            {
                GUIManagerBrick guiManagerBrick = guimanagerBricks[0];
                guimanagerPort = guiManagerBrick.guiManagerPort;
            }

			return guimanagerPort;
        }

		/// <summary>
		/// Hooks the port's Releasing event and, through reflection, asks the port to load
		/// UserFunctions.PM.xml from this brick's data path as the DebugFunctions model; does
		/// nothing when the port is null.
		/// </summary>
		private void LoadSimPanelData()
        {
			// EVENT - FunctionModule released event
			if (functionManagerFunctionalPort != null)
			{
				functionManagerFunctionalPort.Releasing += new IReleasingHandler(functionsProvider_Releasing);

				// Load PM file
				string pmPath = kernel.GetFullAbsoluteDataPath(this, "UserFunctions.PM.xml");
				InvokeMethod(functionManagerFunctionalPort, "LoadFunctionsModelFile", "DebugFunctions", pmPath, null);
			}
        }

        /// <summary>
        /// Needs both ports; without them it does nothing and returns false, so Start tries again
        /// later.
        /// </summary>
        private bool LoadSimPanel()
        {
            bool bLoaded = false;

            if (guiManagerFunctionalPort != null && functionManagerFunctionalPort != null)
            {
				// Load Simulator Panel
				guiManagerFunctionalPort.LoadGraphicalViews(ownerUI, panelDef);

				// Add a PM to display in Simulator panel (DebugFunctions)
				Dictionary<string, Dictionary<string, IParametersManagerPort>> parametersManagerPortsByOwner = new Dictionary<string,Dictionary<string,IParametersManagerPort>>();
				parametersManagerPortsByOwner.Add("Simulator", new Dictionary<string, IParametersManagerPort>());

				// Reads the non-public instance field parametersManager from the port's runtime
				// type, so the load depends on that field existing there.
				IParametersManagerPort pm = (IParametersManagerPort)functionManagerFunctionalPort.GetType().InvokeMember("parametersManager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic |
					System.Reflection.BindingFlags.GetField, null, functionManagerFunctionalPort,
					new object[] { });

				bool bIsAlreadyContained = parametersManagerPortsByOwner["Simulator"].ContainsKey(pm.PMId); 
				if (!bIsAlreadyContained)
					parametersManagerPortsByOwner["Simulator"].Add(pm.PMId, pm);

				// Add Tab Page "SimulatorTabPage" with its own panel to the kernel graphical representation
				object[] tabPageArguments = new object[] { "Simulator", panelId, pageId, kernel.DomainId + titlePath, kernel.DomainId + bitmapPath, parametersManagerPortsByOwner };
				// The argument order is owner name, panel id, page id, full title path, full
				// bitmap path, then the per-owner PM map; UnLoadSimPanel removes the page by owner
				// name and page id.
				guiManagerFunctionalPort.SetFunctionalProperty(new OwnerUI(this, "System"), "DeviceView.TabsPanel", "ADD_DEBUG_TAB_PAGE", (object)tabPageArguments);

				// Set functional property with list of parametersManager ports to SimulatorPanel
				guiManagerFunctionalPort.SetFunctionalProperty(panelId, "ParametersManagerPorts", this.parametersManagerPorts);

				bLoaded = true;
            }

            return bLoaded;
        }

        /// <summary>
        /// Reverses LoadSimPanelData: unloads the DebugFunctions model and unhooks Releasing,
        /// skipped when the port is null. It runs from BeforeRelease and also when the port itself
        /// releases.
        /// </summary>
        private void UnLoadSimPanelData()
        {
			if (functionManagerFunctionalPort != null)
			{
				InvokeMethod(functionManagerFunctionalPort, "UnloadFunctionsModel", "DebugFunctions");

				functionManagerFunctionalPort.Releasing -= new IReleasingHandler(functionsProvider_Releasing);
			}
        }
        private void UnLoadSimPanel()
        {
			// Removes the tab page first, then unloads the views loaded under ownerUI.
			if (guiManagerFunctionalPort == null) return;
			object[] tabPageArguments = new object[] { "Simulator", pageId };
			guiManagerFunctionalPort.SetFunctionalProperty(new OwnerUI(this, "System"), "DeviceView.TabsPanel", "REMOVE_DEBUG_TAB_PAGE", (object)tabPageArguments);
			guiManagerFunctionalPort.UnLoadGraphicalViews(ownerUI);
        }

        void functionsProvider_Releasing(IFunctionalPort releasingFunctionalPort)
        {
            UnLoadSimPanelData();
        }
		/// <summary>
		/// Looks a public method up by name only, so the method must exist on the runtime type with
		/// a single public overload; Invoke's result is returned unchanged.
		/// </summary>
		private object InvokeMethod(object owner, string methodName, params object[] arguments)
		{
			Type ownerType = owner.GetType();
			MethodInfo minfo = ownerType.GetMethod(methodName);
			return minfo.Invoke(owner, arguments);
		}
		/// <summary>
		/// Walks the kernel's non-public modulesManager field, its loadedModules map and each
		/// module's loadedBricks map. On each brick it then reads every public instance field
		/// marked ProvidedPort. A marked field whose value is null or not an IFunctionalPort makes
		/// the whole scan throw, leaving the list partly filled. Only ports implementing
		/// IParametersManagerPort are kept.
		/// </summary>
		void UpdateParametersManagerPorts()
		{
			// Cleared in place rather than replaced, so the list object given to the panel in
			// LoadSimPanel is the one refilled.
			parametersManagerPorts.Clear(); 

			// Update private attributes util access
			System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField;
			Type KernelType = Kernel.GetType();

			// Call directly private loadedModules in modulesManager
			object modulesManager = KernelType.InvokeMember("modulesManager", flags, null, Kernel, new object[] { });
			Dictionary<string, IArchitectureElement> loadedModules = modulesManager.GetType().InvokeMember("loadedModules", flags, null, modulesManager, new object[] { }) as Dictionary<string, IArchitectureElement>;
			foreach (IArchitectureElement module in loadedModules.Values)
			{
				// Call directly private loadedBricks in module
				Dictionary<string, IArchitectureElement> loadedBricks = module.GetType().InvokeMember("loadedBricks", flags, null, module, new object[] { }) as Dictionary<string, IArchitectureElement>;
				foreach (IArchitectureElement brick in loadedBricks.Values)
				{
					// Find all the IParametersManagerPort
					Type brickType = brick.GetType();
					FieldInfo[] ports = brickType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField);

					foreach (FieldInfo port in ports)
					{
						object[] attribProvidedPort = port.GetCustomAttributes(typeof(ProvidedPort),true);
						if (attribProvidedPort.Length > 0)
						{
							IFunctionalPort providedPort = null;
							try
							{
								providedPort = (IFunctionalPort)brick.GetType().InvokeMember(port.Name, System.Reflection.BindingFlags.GetField, null, brick, new object[] { });
							}
							catch (InvalidCastException)
							{
								throw new InvalidCastException("Provided port of field '" + port.Name + "' does not implement :" + typeof(IFunctionalPort));
							}

							if (providedPort == null)
								throw new NullReferenceException("Provided port of attribute'" + port.Name + "' has not been instanciated in the Loading method.");

							// Add only PMportProvider
							if (providedPort is IParametersManagerPort)
							{
								parametersManagerPorts.Add(providedPort as IParametersManagerPort);								
							}

						}
					}
				}
			}
		}

		/// <summary>
		/// Rescans, then tells the panel the ports changed so it reloads them when displayed; the
		/// flag is cleared so the first Start skips its own scan.
		/// </summary>
		void OnArchitectureUpdated()
		{
			UpdateParametersManagerPorts();
			if (guiManagerFunctionalPort != null)
				guiManagerFunctionalPort.SetFunctionalProperty(panelId, "ParametersManagerPortsHasChanged", true);
			bUpdateParametersManagerPorts = false;
		}
    }
}
