// Stand-in for the framework's function manager (outside the project): the state of the functions
// (menu entries) by group, id and property, and the dialogs that services show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;

namespace DD.FM.Architecture
{
    public interface IFunctionsProvider
    {
        void ChangeFunctionState(string functionGroup, string functionId, string property, string value);
        MsgBt DisplayMessageDialogBox(MsgConf configuration, List<string> messages);
        MsgBt DisplayMessageDialogBox(RENLAVO.FM.MsgConf configuration, List<string> messages);
        object[] DisplayComplexDialogBox(string dialogId, params object[] userData);
        object[] DisplayComplexDialogBoxNoBorder(string dialogId, params object[] userData);
        void EnableFunctions(params string[] functionIds);
        void DisableFunctions(params string[] functionIds);
    }

    /// <summary>
    /// The function manager's port: function models loaded into and unloaded from its parameters manager,
    /// and Releasing raised when the function manager releases.
    /// </summary>
    public class FunctionsManagerPort : KernelInterfaces.Architecture.IFunctionalPort
    {
        private readonly ParametersManagerBrick parametersManagerBrick;
        // The parameters manager of the function models; callers read it by this name.
        private readonly IParametersManagerPort parametersManager;

        public event KernelInterfaces.Architecture.IReleasingHandler Releasing;

        internal FunctionsManagerPort(ParametersManagerBrick parametersManagerBrick)
        {
            this.parametersManagerBrick = parametersManagerBrick;
            parametersManager = parametersManagerBrick.parameterManagerPort;
        }

        /// <summary>Loads the model file (its model is modelName) into the parameters manager.</summary>
        public void LoadFunctionsModelFile(string modelName, string modelFilePath, string modelDataFilePath)
        {
            parametersManagerBrick.LoadModelsFromFiles(new List<string> { modelFilePath }, null);
        }

        public void UnloadFunctionsModel(string modelName)
        {
            parametersManagerBrick.UnloadModel(modelName);
        }

        internal void OnReleasing()
        {
            if (Releasing != null)
                Releasing(this);
        }
    }

    /// <summary>
    /// Its module-list entry names the parameters manager of its function models:
    /// &lt;ParametersManager element="..."/&gt; (element id below the domain).
    /// </summary>
    public class FunctionsManagerBrick : Brick, IFunctionsProvider
    {
        private readonly Dictionary<string, string> states = new Dictionary<string, string>();
        private string parametersManagerId;

        /// <summary>Its port, once initialized when its parameters manager is named; else null.</summary>
        public FunctionsManagerPort functionsManagerPort;

        protected override void Loading(XmlDocument doc)
        {
            XmlElement link = doc.DocumentElement.SelectSingleNode("ParametersManager") as XmlElement;
            parametersManagerId = link == null ? null : link.GetAttribute("element");
        }

        protected override void Initializing()
        {
            if (parametersManagerId != null)
                functionsManagerPort = new FunctionsManagerPort(kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#" + parametersManagerId));
        }

        protected override void Releasing()
        {
            if (functionsManagerPort != null)
                functionsManagerPort.OnReleasing();
        }
        private readonly HashSet<string> disabled = new HashSet<string>();

        public void ChangeFunctionState(string functionGroup, string functionId, string property, string value)
        {
            states[functionGroup + "|" + functionId + "|" + property] = value;
        }

        /// <summary>The state last set, or null.</summary>
        public string GetFunctionState(string functionGroup, string functionId, string property)
        {
            string value;
            return states.TryGetValue(functionGroup + "|" + functionId + "|" + property, out value) ? value : null;
        }

        public void EnableFunctions(params string[] functionIds)
        {
            disabled.ExceptWith(functionIds);
        }

        public void DisableFunctions(params string[] functionIds)
        {
            disabled.UnionWith(functionIds);
        }

        public bool IsFunctionEnabled(string functionId)
        {
            return !disabled.Contains(functionId);
        }

        private readonly Dictionary<string, RENLAVO.SysDev.Device.FunctionService> functions = new Dictionary<string, RENLAVO.SysDev.Device.FunctionService>();

        public void RegisterFunction(RENLAVO.SysDev.Device.FunctionService function)
        {
            functions[function.FunctionModelId] = function;
        }

        /// <summary>Runs the function of that id, as picking it in the menu does; null when there is none or it is disabled.</summary>
        public bool? InvokeFunction(string functionId)
        {
            RENLAVO.SysDev.Device.FunctionService function;
            if (!functions.TryGetValue(functionId, out function) || !IsFunctionEnabled(functionId))
                return null;
            return function.Execute();
        }

        /// <summary>
        /// Answers the dialogs in place of the user when set (only tests set it): given the dialog id (a
        /// message box: its title) and its data (a message box: its lines), it returns the answer.
        /// </summary>
        public Func<string, object[], object> DialogAnswer { get; set; }

        public MsgBt DisplayMessageDialogBox(MsgConf configuration, List<string> messages)
        {
            return ShowMessage(configuration.title, messages, configuration.WithCancel, configuration.iconType.ToString());
        }

        public MsgBt DisplayMessageDialogBox(RENLAVO.FM.MsgConf configuration, List<string> messages)
        {
            return ShowMessage(configuration.title, messages, configuration.buttonsList == RENLAVO.FM.MsgStyle.OK_CANCEL, configuration.iconType.ToString());
        }

        public object[] DisplayComplexDialogBox(string dialogId, params object[] userData)
        {
            return ShowPanel(dialogId, userData, FormBorderStyle.FixedDialog);
        }

        public object[] DisplayComplexDialogBoxNoBorder(string dialogId, params object[] userData)
        {
            return ShowPanel(dialogId, userData, FormBorderStyle.None);
        }

        /// <summary>
        /// Shows the panel registered under that id in the views as a modal dialog (titled by the panel's text,
        /// given the user data), on the UI thread while the caller waits; gives { 1 } when its OK closed it,
        /// else { 0 }; null when no panel has that id.
        /// </summary>
        private object[] ShowPanel(string dialogId, object[] userData, FormBorderStyle border)
        {
            if (DialogAnswer != null)
                return (object[])DialogAnswer(dialogId, userData);
            GUIManager.Architecture.GUIManagerBrick gui = kernel.ElementsProvider.GetElements<GUIManager.Architecture.GUIManagerBrick>().FirstOrDefault();
            Form main = MainForm;
            Func<object> show = () =>
            {
                GUILibraryInterfaces.FunctionalPanel.FunctionalPanel panel = gui == null ? null : gui.GetPanel(dialogId);
                if (panel == null)
                    return null;
                using (Form dialog = new Form { FormBorderStyle = border, StartPosition = FormStartPosition.CenterParent, ClientSize = panel.Size, ShowInTaskbar = false, Text = panel.Text })
                {
                    panel.Dock = DockStyle.Fill;
                    dialog.Controls.Add(panel);
                    panel.SetKernel(kernel);
                    panel.SetUserData(userData);
                    panel.BuildLayout(null);
                    DialogResult result = dialog.ShowDialog(main);
                    panel.DestroyLayout();
                    dialog.Controls.Remove(panel);
                    return result == DialogResult.OK ? 1 : 0;
                }
            };
            object answer = OnUiThread(show);
            return answer == null ? null : new[] { answer };
        }

        private static Form MainForm
        {
            get { return Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null; }
        }

        /// <summary>Runs on the main window's thread while the caller waits, at once when there is none or it is that thread.</summary>
        private static object OnUiThread(Func<object> show)
        {
            Form main = MainForm;
            return main != null && main.InvokeRequired ? main.Invoke(show) : show();
        }

        /// <summary>A message box shown on the UI thread (the main window's) while the caller waits.</summary>
        private MsgBt ShowMessage(string title, List<string> messages, bool withCancel, string icon)
        {
            if (DialogAnswer != null)
                return (MsgBt)DialogAnswer(title, messages.ToArray());
            Func<object> show = () => MessageBox.Show(string.Join(Environment.NewLine, messages), title,
                withCancel ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK,
                icon.Contains("Error") ? MessageBoxIcon.Error : icon.Contains("WARNING") ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
            object result = OnUiThread(show);
            return (DialogResult)result == DialogResult.OK ? MsgBt.OK : MsgBt.CANCEL;
        }
    }
}
