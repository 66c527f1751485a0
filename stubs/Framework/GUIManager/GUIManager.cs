// Stand-in for the framework's GUI manager (outside the project): loads the views of its module-list
// entry and shows them in the device's tabs panel, above the DTM's status bar.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace GUIManager.Architecture
{
    public interface IGUIManagerPort
    {
        Control MainControl { get; }
        void SetFunctionalProperty(string panelId, string propertyName, object value);
        void SetFunctionalProperty(OwnerUI owner, string panelId, string propertyName, object value);
        void LoadGraphicalViews(OwnerUI owner, string views);
        void UnLoadGraphicalViews(OwnerUI owner);
    }

    /// <summary>Who loads views or sets properties: an object (a brick) and a name.</summary>
    public class OwnerUI
    {
        public object Owner { get; private set; }
        public string Name { get; private set; }

        public OwnerUI(object owner, string name)
        {
            Owner = owner;
            Name = name;
        }
    }

    /// <summary>
    /// Its module-list entry names the views file: &lt;Views file="Views.xml"/&gt;. The file, in the GUIModule
    /// format, holds &lt;Panels&gt;&lt;Panel id assembly className isDialogBox/&gt;&lt;/Panels&gt; and
    /// &lt;Views&gt;&lt;TabPage owner id title [panel]/&gt;&lt;/Views&gt;: the pages of the tabs panel, in order, each showing
    /// the panel of that id. A Panel may hold &lt;DataSource element model dataSet/&gt;: given to the panel as
    /// DATA_SOURCE_PMPORT_MODELID (the port of that parameters-manager element, the model id) and DATA_SOURCE_DATASET.
    /// </summary>
    public class GUIManagerBrick : Brick, IGUIManagerPort
    {
        private readonly List<string> viewFiles = new List<string>();
        private readonly Dictionary<string, XmlElement> panelDefinitions = new Dictionary<string, XmlElement>();
        private readonly Dictionary<string, FunctionalPanel> panels = new Dictionary<string, FunctionalPanel>();
        private readonly Dictionary<OwnerUI, List<string>> ownersPanels = new Dictionary<OwnerUI, List<string>>();

        public IGUIManagerPort guiManagerPort;

        public DeviceView.TabsPanel TabsPanel { get; private set; }
        public DeviceView.DTMStatusBar StatusBar { get; private set; }
        public Control MainControl { get { return TabsPanel; } }

        protected override void Loading(XmlDocument doc)
        {
            foreach (XmlElement views in doc.DocumentElement.SelectNodes("Views"))
                viewFiles.Add(views.GetAttribute("file"));
            guiManagerPort = this;
        }

        protected override void Initializing()
        {
            TabsPanel = new DeviceView.TabsPanel { Kernel = kernel };
            foreach (string file in viewFiles)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(kernel.GetFullAbsoluteDataPath(this, file));
                foreach (XmlElement panel in doc.DocumentElement.SelectNodes("Panels/Panel"))
                    panelDefinitions[panel.GetAttribute("id")] = panel;
                foreach (XmlElement page in doc.DocumentElement.SelectNodes("Views/TabPage"))
                    TabsPanel.AddPage(page.GetAttribute("owner"), page.GetAttribute("id"), page.GetAttribute("title"), page.HasAttribute("panel") ? GetPanel(page.GetAttribute("panel")) : null);
            }
            kernel.ServicesManager.RegisterInternalService("DeviceView.TabsPanel.EnableTab", a => { TabsPanel.EnableTab((string)a[0], (string)a[1], (bool)a[2]); return null; });
            kernel.ServicesManager.RegisterInternalService("DeviceView.TabsPanel.ActivateTab", a => { TabsPanel.ActivateTab((string)a[0], (string)a[1]); return null; });
            IConfiguration statusBar = kernel.ElementsProvider.GetElements<ParametersManagerBrick>().Select(b => b.GetElement("MDL#Environment|CFG#DTMStatusBar")).OfType<IConfiguration>().FirstOrDefault();
            if (statusBar != null)
                StatusBar = new DeviceView.DTMStatusBar(kernel, statusBar);
            IAttribute isConnected = FindAttribute(DeviceView.DTMCommandBar.IsConnectedPath);
            if (isConnected != null)
                CommandBar = new DeviceView.DTMCommandBar(kernel, isConnected, FindAttribute(RENLAVO.SysDev.Architecture.SystemDeviceBrick.ConnexionStatusPath));
        }

        /// <summary>The attribute at that path in the first parameters manager that has it, or null.</summary>
        private IAttribute FindAttribute(string path)
        {
            return kernel.ElementsProvider.GetElements<ParametersManagerBrick>().Select(b => b.GetElement(path)).OfType<IAttribute>().FirstOrDefault();
        }

        public DeviceView.DTMCommandBar CommandBar { get; private set; }

        public override void Start()
        {
            TabsPanel.ShowSelectedPage();
        }

        protected override void Releasing()
        {
            foreach (FunctionalPanel panel in panels.Values.Where(p => p.Linker != null))
                panel.Unload();
        }

        /// <summary>The panel of that id in the views, created at its first use; null when there is none.</summary>
        public FunctionalPanel GetPanel(string panelId)
        {
            FunctionalPanel panel;
            XmlElement definition;
            if (panels.TryGetValue(panelId, out panel) || !panelDefinitions.TryGetValue(panelId, out definition))
                return panel;
            panel = (FunctionalPanel)ArchitectureLayer.Architecture.Kernel.CreateInstance(definition.GetAttribute("assembly"), definition.GetAttribute("className"));
            panels[panelId] = panel;
            foreach (XmlElement source in definition.SelectNodes("DataSource"))
            {
                ParametersManagerBrick brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#" + source.GetAttribute("element"));
                panel.SetPropertyValue("DATA_SOURCE_PMPORT_MODELID", new KeyValuePair<IParametersManagerPort, string>(brick.parameterManagerPort, source.GetAttribute("model")));
                panel.SetPropertyValue("DATA_SOURCE_DATASET", source.GetAttribute("dataSet"));
            }
            return panel;
        }

        public void SetFunctionalProperty(string panelId, string propertyName, object value)
        {
            GetPanel(panelId).SetPropertyValue(propertyName, value);
        }

        /// <summary>
        /// A property of a panel, or of the tabs panel (DeviceView.TabsPanel): ADD_DEBUG_TAB_PAGE {owner name,
        /// panel id, page id, title path, bitmap path, ports by owner name and PMId} adds a page of that owner
        /// showing the panel, titled by the attribute at "PMId|path" of those ports and pictured by the image
        /// file its bitmap attribute names; REMOVE_DEBUG_TAB_PAGE {owner name, page id} removes the page.
        /// </summary>
        public void SetFunctionalProperty(OwnerUI owner, string panelId, string propertyName, object value)
        {
            if (panelId != "DeviceView.TabsPanel")
            {
                SetFunctionalProperty(panelId, propertyName, value);
                return;
            }
            object[] arguments = (object[])value;
            if (propertyName == "REMOVE_DEBUG_TAB_PAGE")
                TabsPanel.RemovePage((string)arguments[0], (string)arguments[1]);
            if (propertyName != "ADD_DEBUG_TAB_PAGE")
                return;
            Dictionary<string, IParametersManagerPort> ports = ((Dictionary<string, Dictionary<string, IParametersManagerPort>>)arguments[5])[(string)arguments[0]];
            System.Func<string, string> text = path => ports[path.Substring(0, path.IndexOf('|'))].GetAttribute(path.Substring(path.IndexOf('|') + 1)).AsString();
            TabPage page = TabsPanel.AddPage((string)arguments[0], (string)arguments[2], text((string)arguments[3]), GetPanel((string)arguments[1]));
            string bitmap = kernel.GetFullAbsoluteDataPath(this, text((string)arguments[4]));
            if (File.Exists(bitmap))
            {
                if (TabsPanel.ImageList == null)
                    TabsPanel.ImageList = new ImageList();
                TabsPanel.ImageList.Images.Add(page.Name, Image.FromFile(bitmap));
                page.ImageKey = page.Name;
            }
        }

        /// <summary>Adds the panels of a views document (the GUIModule format) for that owner.</summary>
        public void LoadGraphicalViews(OwnerUI owner, string views)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(views);
            List<string> ids = new List<string>();
            foreach (XmlElement panel in doc.DocumentElement.SelectNodes("Panels/Panel"))
            {
                panelDefinitions[panel.GetAttribute("id")] = panel;
                ids.Add(panel.GetAttribute("id"));
            }
            ownersPanels[owner] = ids;
        }

        /// <summary>Unloads and forgets the panels that owner added.</summary>
        public void UnLoadGraphicalViews(OwnerUI owner)
        {
            List<string> ids;
            if (!ownersPanels.TryGetValue(owner, out ids))
                return;
            ownersPanels.Remove(owner);
            foreach (string id in ids)
            {
                FunctionalPanel panel;
                if (panels.TryGetValue(id, out panel))
                    panel.Unload();
                panels.Remove(id);
                panelDefinitions.Remove(id);
            }
        }
    }
}

namespace DeviceView
{
    /// <summary>
    /// The device's tabs panel: one page a panel, found by owner and page id. The panel of the page shown
    /// gets the kernel and BuildLayout; the one hidden gets DestroyLayout. A disabled page cannot be selected.
    /// </summary>
    public class TabsPanel : TabControl
    {
        private TabPage shownPage;

        public IKernel Kernel { get; set; }

        public TabsPanel()
        {
            Dock = DockStyle.Fill;
            SelectedIndexChanged += (s, e) => ShowPage(SelectedTab);
            Selecting += (s, e) =>
            {
                e.Cancel = e.TabPage != null && !e.TabPage.Enabled;
                if (!e.Cancel)
                    ShowPage(e.TabPage);
            };
        }

        public TabPage AddPage(string owner, string pageId, string title, Control panel)
        {
            TabPage page = new TabPage(title) { Name = owner + "|" + pageId };
            if (panel != null)
            {
                panel.Dock = DockStyle.Fill;
                page.Controls.Add(panel);
            }
            TabPages.Add(page);
            return page;
        }

        /// <summary>Removes the page, its panel destroyed first when it is shown.</summary>
        public void RemovePage(string owner, string pageId)
        {
            UiThread.Run(this, () =>
            {
                TabPage page = GetPage(owner, pageId);
                if (page == null)
                    return;
                if (page == shownPage)
                    ShowPage(null);
                TabPages.Remove(page);
            });
        }

        public TabPage GetPage(string owner, string pageId)
        {
            return TabPages.Cast<TabPage>().FirstOrDefault(p => p.Name == owner + "|" + pageId);
        }

        public void EnableTab(string owner, string pageId, bool enabled)
        {
            UiThread.Run(this, () => { TabPage page = GetPage(owner, pageId); if (page != null) page.Enabled = enabled; });
        }

        public void ActivateTab(string owner, string pageId)
        {
            UiThread.Run(this, () => { TabPage page = GetPage(owner, pageId); if (page != null) Activate(page); });
        }

        /// <summary>Selects the page, its panel built before it shows.</summary>
        public void Activate(TabPage page)
        {
            ShowPage(page);
            SelectedTab = page;
        }

        public void ShowSelectedPage()
        {
            ShowPage(SelectedTab ?? (TabCount > 0 ? TabPages[0] : null));
        }

        private void ShowPage(TabPage page)
        {
            if (page == shownPage)
                return;
            FunctionalPanel hidden = PanelOf(shownPage), shown = PanelOf(page);
            shownPage = page;
            if (hidden != null)
                hidden.DestroyLayout();
            if (shown != null)
            {
                shown.SetKernel(Kernel);
                shown.BuildLayout(null);
            }
        }

        private static FunctionalPanel PanelOf(TabPage page)
        {
            return page == null ? null : page.Controls.OfType<FunctionalPanel>().FirstOrDefault();
        }
    }

    /// <summary>
    /// The DTM's status bar: an item a parameter of MDL#Environment|CFG#DTMStatusBar, showing its label.Text,
    /// its icon.Path (an image file of the data folder) and its progressBar.Value.
    /// </summary>
    public class DTMStatusBar : StatusStrip
    {
        private readonly IKernel kernel;

        public DTMStatusBar(IKernel kernel, IConfiguration statusBar)
        {
            this.kernel = kernel;
            foreach (IParameter area in statusBar.GetParameters())
            {
                foreach (IExtendedAttribute attribute in area.GetAttributes().Values)
                {
                    ToolStripItem item = attribute.Id.StartsWith("progressBar") ? (ToolStripItem)new ToolStripProgressBar() : new ToolStripStatusLabel();
                    ToolStripItem shown = Items.OfType<ToolStripItem>().FirstOrDefault(i => i.Name == area.Id && i.GetType() == item.GetType());
                    if (shown == null)
                    {
                        item.Name = area.Id;
                        Items.Add(shown = item);
                    }
                    attribute.ValueChanged += (sender, changed) => UiThread.Run(this, () => Show(shown, changed));
                    Show(shown, attribute);
                }
            }
        }

        private void Show(ToolStripItem item, IAttribute attribute)
        {
            string value = attribute.AsString();
            if (item is ToolStripProgressBar)
                ((ToolStripProgressBar)item).Value = int.Parse(value);
            else if (attribute.Id == "icon.Path")
            {
                string file = value.Length == 0 ? null : kernel.GetFullAbsoluteDataPath(null, value);
                item.Image = file != null && File.Exists(file) ? Image.FromFile(file) : null;
            }
            else
                item.Text = value;
        }
    }

    /// <summary>
    /// The DTM's command buttons: each runs the command service of that id on the device that offers it, on a
    /// worker thread. Taking and releasing control set State_IsConnected from their result, and the buttons
    /// are enabled by it, and only while the system device is ONLINE (its ConnexionStatus).
    /// </summary>
    public class DTMCommandBar : ToolStrip
    {
        public const string IsConnectedPath = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";

        private readonly IKernel kernel;
        private readonly IAttribute isConnected;
        private readonly IAttribute connexionStatus;

        public DTMCommandBar(IKernel kernel, IAttribute isConnected, IAttribute connexionStatus)
        {
            this.kernel = kernel;
            this.isConnected = isConnected;
            this.connexionStatus = connexionStatus;
            Dock = DockStyle.Top;
            Add("ConnectCommandService", "Take control", false);
            Add("DisconnectCommandService", "Release control", true);
            Add("StopCommandService", "Stop", true);
            Add("ResetCommandService", "Reset", true);
            isConnected.ValueChanged += (sender, attribute) => UiThread.Run(this, Follow);
            if (connexionStatus != null)
                connexionStatus.ValueChanged += (sender, attribute) => UiThread.Run(this, Follow);
            Follow();
        }

        private void Add(string serviceId, string text, bool whenConnected)
        {
            ToolStripButton button = new ToolStripButton(text) { Name = serviceId, Tag = whenConnected };
            button.Click += (sender, e) => new System.Threading.Thread(() => Run(serviceId)) { IsBackground = true }.Start();
            Items.Add(button);
        }

        private void Follow()
        {
            bool online = connexionStatus != null && connexionStatus.AsString() == "ONLINE";
            foreach (ToolStripItem button in Items)
                button.Enabled = online && (bool)button.Tag == isConnected.AsBoolean();
        }

        /// <summary>Runs the command service; taking or releasing control that succeeds sets State_IsConnected.</summary>
        public object[] Run(string serviceId)
        {
            RENLAVO.SysDev.Architecture.DeviceBrick device = kernel.ElementsProvider.GetElements<RENLAVO.SysDev.Architecture.DeviceBrick>().FirstOrDefault(d => d.SynchronousServiceExists(serviceId));
            object[] result = device == null ? null : device.RunSynchronousService(serviceId);
            bool succeeded = result != null && result.Length > 0 && result[0] is bool && (bool)result[0];
            if (succeeded && serviceId == "ConnectCommandService")
                isConnected.ChangeFrom(this, true);
            if (succeeded && serviceId == "DisconnectCommandService")
                isConnected.ChangeFrom(this, false);
            return result;
        }
    }
}
