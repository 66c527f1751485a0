// Stand-in for the frame application (outside the project): creates a DTM by its ProgId as COM would,
// starts it, docks its user interface in the main window and reads typed commands from standard input. It
// asks the DTM's close service, when it has one, before it closes the window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using ProtocolsManager.Architecture;
using ProtocolsManager.Protocols;
using ExtGUILibrary.Panels;
using GUIManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Elements;
using RENLAVO.SysDev.Architecture;
using TechnologicalKernel.DtmCore;

namespace Frame
{
    public class FrameWindow : Form, IAsynchronousServiceLauncher
    {
        public DtmWrapper Dtm { get; private set; }

        /// <summary>Settings given after the ProgId, such as --device &lt;file&gt;.</summary>
        public Dictionary<string, string> Settings { get; private set; }

        /// <summary>The protocols manager that the frame's drive (--device) is put on.</summary>
        public ProtocolsManagerBrick Line { get; private set; }

        public FrameWindow(string progId, Dictionary<string, string> settings)
        {
            Settings = settings;
            Dtm = (DtmWrapper)ComActivator.CreateObject(progId);
            Dtm.Start();
            Line = Dtm.Kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>().FirstOrDefault();
            string device;
            if (Line != null && settings.TryGetValue("device", out device))
                Line.Device = ModbusDevice.Load(device);
            Dtm.Kernel.ServicesManager.ErrorNotified += (level, message) => Console.WriteLine(level + ": " + message);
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
                    // As the window's close box: the DTM may refuse, and the commands then go on.
                    Invoke(new MethodInvoker(Close));
                    return !IsDisposed;
                case "get":
                    Console.WriteLine(Describe(ElementPath.GetElement(line.Trim().Substring(4).Trim(), Dtm.Kernel)));
                    return true;
                case "set":
                    Console.WriteLine(Set(line.Trim().Substring(4).Trim()));
                    return true;
                case "connect":
                    bool online = SystemDevice.Connect();
                    // The upload that follows a connection runs on its own thread: its end is awaited.
                    ArchitectureLayer.Services.AsynchronousWork refresh = SystemDevice.GetService<ArchitectureLayer.Services.AsynchronousWork>("RefreshConfigurationSystem");
                    while (refresh != null && refresh.IsRunning)
                        Thread.Sleep(50);
                    Console.WriteLine(online ? "online" : "not connected");
                    return true;
                case "disconnect":
                    SystemDevice.Disconnect();
                    Console.WriteLine("offline");
                    return true;
                case "run":
                    Console.WriteLine(Run(words[1], words.Skip(2).Select(Argument).ToArray()));
                    return true;
                case "function":
                    Console.WriteLine(Function(words[1]));
                    return true;
                case "device":
                    Console.WriteLine(Register(int.Parse(words[1]), words.Length > 2 ? words[2] : null));
                    return true;
                case "tab":
                case "search":
                    // Both work on the window's controls, so on the UI thread.
                    Func<string, string> onWindow = words[0] == "tab" ? (Func<string, string>)Tab : Search;
                    string argument = words.Length > 1 ? words[1] : "";
                    Console.WriteLine(InvokeRequired ? (string)Invoke(onWindow, argument) : onWindow(argument));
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

        private SystemDeviceBrick SystemDevice
        {
            get { return Dtm.Kernel.ElementsProvider.GetElements<SystemDeviceBrick>().First(); }
        }

        /// <summary>
        /// Runs a service on the first device that offers it: the system device, then the others. An asynchronous
        /// one gives "started", and its result is printed when it ends.
        /// </summary>
        private string Run(string serviceId, object[] arguments)
        {
            foreach (DeviceBrick device in Dtm.Kernel.ElementsProvider.GetElements<DeviceBrick>())
            {
                if (device.SynchronousServiceExists(serviceId))
                    return Answer(device.RunSynchronousService(serviceId, arguments));
                if (device.AsynchronousServiceExists(serviceId))
                    return device.ExecuteAsynchronousDeviceService(serviceId, this, arguments) ? "started" : "refused";
            }
            return "not found";
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            Console.WriteLine(serviceId + ": " + Answer(result));
        }

        private static string Answer(object[] result)
        {
            return result == null ? "refused" : string.Join(" ", result.Select(Format));
        }

        /// <summary>A typed argument: a whole number, true/false, the element of that id|path, or the text.</summary>
        private object Argument(string word)
        {
            int number;
            bool flag;
            return int.TryParse(word, out number) ? (object)number : bool.TryParse(word, out flag) ? (object)flag : (object)ElementPath.GetElement(word, Dtm.Kernel) ?? word;
        }

        private static string Format(object value)
        {
            if (value is IEnumerable && !(value is string))
                return "[" + string.Join(" ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
            return value == null ? "null" : value.ToString();
        }

        /// <summary>Runs a function by id through the function manager; prints what it returns.</summary>
        private string Function(string functionId)
        {
            bool? result = Dtm.Kernel.ElementsProvider.GetElements<DD.FM.Architecture.FunctionsManagerBrick>().Select(f => f.InvokeFunction(functionId)).FirstOrDefault(r => r != null);
            return result == null ? "not found" : result.ToString();
        }

        /// <summary>Reads (and first sets, when a value is given) a register of the drive on the line.</summary>
        private string Register(int address, string value)
        {
            if (Line == null || Line.Device == null)
                return "no device";
            ushort read;
            if (value != null && !Line.Device.Write(address, ushort.Parse(value)))
                return "not found";
            return Line.Device.Read(address, out read) ? read.ToString() : "not found";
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

        /// <summary>
        /// Searches the grid panel of the shown tab page, when it answers SEARCH_SUPPORTED: gives the code of the row
        /// it selects, or "not found" when its LAST_SEARCH_SUCCESSFULL is false.
        /// </summary>
        private string Search(string text)
        {
            GUIManagerBrick gui = Dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault();
            GridPanel panel = gui == null || gui.TabsPanel.SelectedTab == null ? null : gui.TabsPanel.SelectedTab.Controls.OfType<GridPanel>().FirstOrDefault();
            if (panel == null || !true.Equals(panel.GetPropertyValue("SEARCH_SUPPORTED")))
                return "search not supported";
            panel.Search(text);
            if (!true.Equals(panel.GetPropertyValue("LAST_SEARCH_SUCCESSFULL")))
                return "not found";
            return (string)panel.Controls.OfType<DataGridView>().Single().CurrentRow.Cells[0].Value;
        }

        /// <summary>Commands run on their own thread, never on the UI thread; the end of the input closes as quit does.</summary>
        private void ReadCommands()
        {
            Console.WriteLine("ready: " + Text);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                bool goOn;
                try { goOn = Execute(line); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); goOn = true; }
                Console.Out.Flush();
                if (!goOn)
                    return;
            }
            Execute("quit");
        }

        /// <summary>The host asks the DTM's close service before it closes the window; its "False" keeps the window.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            SystemDeviceBrick system = Dtm.Kernel.ElementsProvider.GetElements<SystemDeviceBrick>().FirstOrDefault();
            object[] answer = system == null ? null : system.RunSynchronousService("CloseDTMWindowService");
            if (answer != null && (string)answer[0] != "True")
            {
                e.Cancel = true;
                Console.WriteLine("close refused");
            }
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
            FrameWindow window = new FrameWindow(args[0], settings);
            // The frame application alone reads the commands, once its window shows.
            window.Shown += (sender, e) => new Thread(window.ReadCommands) { IsBackground = true }.Start();
            Application.Run(window);
            return 0;
        }
    }
}
