// Stand-in for the frame application (outside the project): creates a DTM by its ProgId as COM would,
// starts it, docks its user interface in the main window and reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GUIManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Elements;
using TechnologicalKernel.DtmCore;

namespace Frame
{
    public class FrameWindow : Form
    {
        public DtmWrapper Dtm { get; private set; }

        /// <summary>Settings given after the ProgId, such as --device &lt;file&gt;.</summary>
        public Dictionary<string, string> Settings { get; private set; }

        public FrameWindow(string progId, Dictionary<string, string> settings)
        {
            Settings = settings;
            Dtm = (DtmWrapper)ComActivator.CreateObject(progId);
            Dtm.Start();
            Text = progId;
            Width = 1024;
            Height = 768;
            Controls.Add(Dtm.CreateUserInterface());
        }

        /// <summary>Runs one typed command; returns false when the frame must close.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "get":
                    Console.WriteLine(Describe(ElementPath.GetElement(line.Trim().Substring(4).Trim(), Dtm.Kernel)));
                    return true;
                case "set":
                    Console.WriteLine(Set(line.Trim().Substring(4).Trim()));
                    return true;
                case "tab":
                    Console.WriteLine(InvokeRequired ? (string)Invoke(new Func<string, string>(Tab), words.Length > 1 ? words[1] : "") : Tab(words.Length > 1 ? words[1] : ""));
                    return true;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    return true;
            }
        }

        private static string Describe(IElement element)
        {
            if (element == null)
                return "not found";
            IAttribute attribute = element as IAttribute;
            return attribute == null ? element.Path : attribute.AsString();
        }

        /// <summary>"&lt;path&gt; &lt;value&gt;": the path is the longest start of the text that names an attribute.</summary>
        private string Set(string text)
        {
            for (int space = text.LastIndexOf(' '); space > 0; space = text.LastIndexOf(' ', space - 1))
            {
                IAttribute attribute = ElementPath.GetAttribute(text.Substring(0, space), Dtm.Kernel);
                if (attribute != null)
                    return attribute.ChangeFromString(this, text.Substring(space + 1)) ? attribute.AsString() : "refused";
            }
            return "not found";
        }

        /// <summary>Activates the page of the DTM's tabs panel that shows the panel of that id; gives "owner|pageId title".</summary>
        private string Tab(string panelId)
        {
            GUIManagerBrick gui = Dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault();
            TabPage page = gui == null || gui.GetPanel(panelId) == null ? null : gui.GetPanel(panelId).Parent as TabPage;
            if (page == null)
                return "not found";
            gui.TabsPanel.Activate(page);
            return page.Name + " " + page.Text;
        }

        /// <summary>Commands run on their own thread, never on the UI thread.</summary>
        private void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                bool goOn;
                try { goOn = Execute(line); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); goOn = true; }
                Console.Out.Flush();
                if (!goOn)
                    break;
            }
            BeginInvoke(new MethodInvoker(Close));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Console.WriteLine("ready: " + Text);
            Thread reader = new Thread(ReadCommands);
            reader.IsBackground = true;
            reader.Start();
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Frame.exe <ProgId> [--device <file>]");
                return 2;
            }
            Dictionary<string, string> settings = new Dictionary<string, string>();
            for (int i = 1; i + 1 < args.Length; i += 2)
                settings[args[i].TrimStart('-')] = args[i + 1];
            Application.Run(new FrameWindow(args[0], settings));
            return 0;
        }
    }
}
