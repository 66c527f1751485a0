// Stand-in for the framework's GUI manager (outside the project): loads the views of its module-list
// entry and shows them in the device's tabs panel.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;

namespace GUIManager.Architecture
{
    public interface IGUIManagerPort
    {
        Control MainControl { get; }
    }

    /// <summary>
    /// Its module-list entry names the views file: &lt;Views file="Views.xml"/&gt;. The file, in the GUIModule
    /// format, holds &lt;Panels&gt;&lt;Panel id assembly className isDialogBox/&gt;&lt;/Panels&gt; and
    /// &lt;Views&gt;&lt;TabPage owner id title [panel]/&gt;&lt;/Views&gt;: the pages of the tabs panel, in order.
    /// </summary>
    public class GUIManagerBrick : Brick, IGUIManagerPort
    {
        private readonly List<string> viewFiles = new List<string>();

        public IGUIManagerPort guiManagerPort;

        public DeviceView.TabsPanel TabsPanel { get; private set; }
        public Control MainControl { get { return TabsPanel; } }

        protected override void Loading(XmlDocument doc)
        {
            foreach (XmlElement views in doc.DocumentElement.SelectNodes("Views"))
                viewFiles.Add(views.GetAttribute("file"));
            guiManagerPort = this;
        }

        protected override void Initializing()
        {
            TabsPanel = new DeviceView.TabsPanel();
            foreach (string file in viewFiles)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(kernel.GetFullAbsoluteDataPath(this, file));
                foreach (XmlElement page in doc.DocumentElement.SelectNodes("Views/TabPage"))
                    TabsPanel.AddPage(page.GetAttribute("owner"), page.GetAttribute("id"), page.GetAttribute("title"), null);
            }
        }
    }
}

namespace DeviceView
{
    /// <summary>The device's tabs panel: one page a panel, found by owner and page id.</summary>
    public class TabsPanel : TabControl
    {
        public TabsPanel()
        {
            Dock = DockStyle.Fill;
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

        public TabPage GetPage(string owner, string pageId)
        {
            return TabPages.Cast<TabPage>().FirstOrDefault(p => p.Name == owner + "|" + pageId);
        }
    }
}
