// Stand-in for the framework's device GUI library (outside the project): the topology panel base and the
// safety popup.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DD.FM.Architecture.SafetyParams;
using GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibrary.Controls.WindowsForms;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    public enum TopologyEditionMode
    {
        New,
        topologyEditionMode,
        topologyOperationMode
    }
}

namespace GUIDeviceLibrary.TopologyPanel
{
    public delegate void TopologyDataChangedDelegate(bool linksCanBeModified);

    /// <summary>
    /// A panel that edits the project's temporary topology, above its OK (apply), Cancel (drop) and Help buttons. It
    /// edits the project's topology unless told New.
    /// </summary>
    public class TopologyPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        protected Panel panelTopologyActions = new Panel { Name = "panelTopologyActions" };
        protected PSButton psButtonOK = new PSButton { Name = "psButtonOK" };
        protected PSButton psButtonCancel = new PSButton { Name = "psButtonCancel" };
        protected PSButton psButtonHelp = new PSButton { Name = "psButtonHelp" };
        protected TopologyEditionMode currentTopologyMode = TopologyEditionMode.topologyEditionMode;

        public virtual event TopologyDataChangedDelegate TopologyDataChanged;

        public TopologyEditionMode EditionMode
        {
            get { return currentTopologyMode; }
            set { currentTopologyMode = value; }
        }

        public TopologyPanel()
        {
            panelTopologyActions.Controls.AddRange(new Control[] { psButtonOK, psButtonCancel, psButtonHelp });
            Controls.Add(panelTopologyActions);
            psButtonOK.Click += (sender, e) => ClickingButtonOK();
            psButtonCancel.Click += (sender, e) => ClickingButtonCancel();
        }

        /// <summary>Applies the edit to the project: the temporary topology's values go into the current one, then the system device tells the bricks.</summary>
        protected virtual void ClickingButtonOK()
        {
            SystemDevice.CopyTopology(true);
            SystemDevice.ApplyTopology();
        }

        /// <summary>Drops the edit: the current topology's values go back into the temporary one.</summary>
        protected virtual void ClickingButtonCancel()
        {
            SystemDevice.CopyTopology(false);
        }

        private RENLAVO.SysDev.Architecture.SystemDeviceBrick SystemDevice
        {
            get { return kernel.ElementsProvider.GetElements<RENLAVO.SysDev.Architecture.SystemDeviceBrick>().First(); }
        }

        /// <summary>Shows the help topic of that key.</summary>
        protected void ShowHelp(string helpKey)
        {
            MessageBox.Show(this, helpKey, "Help");
        }
    }
}

namespace GUIDeviceLibrary.SafetyPopup
{
    /// <summary>The safety message of a parameter.</summary>
    public class SafetyParametersValueType
    {
        public string Message { get; private set; }

        public SafetyParametersValueType(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// The safety messages of a model: its group SafetyMessages holds a group a parameter, with the
    /// attributes ParameterId and Message.
    /// </summary>
    public class SafetyMessages
    {
        public Dictionary<string, SafetyParametersValueType> SafetyParameters { get; } = new Dictionary<string, SafetyParametersValueType>();

        public void FillSafetyDictionaries(IModel model)
        {
            SafetyParameters.Clear();
            IGroup group = model == null ? null : model.GetGroup("SafetyMessages");
            if (group != null)
                foreach (IGroup message in group.GetSubgroups())
                    SafetyParameters[message.GetAttribute("ParameterId").AsString()] = new SafetyParametersValueType(message.GetAttribute("Message").AsString());
        }
    }

    /// <summary>A modal safety warning; TYPE1 asks OK or Cancel.</summary>
    public class SafetyPopupWindow : Form
    {
        /// <summary>Set by tests only: the answer ShowDialog gives without showing the window.</summary>
        public static DialogResult? TestAnswer;

        public SafetyPopupWindow(SafetyParametersValueType safetyParameter) : this(safetyParameter, ePopupButtonType.TYPE1) { }

        public SafetyPopupWindow(SafetyParametersValueType safetyParameter, ePopupButtonType buttonType)
        {
            Text = "Safety";
            Size = new Size(420, 180);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = safetyParameter.Message, Dock = DockStyle.Fill, ForeColor = Color.DarkRed });
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            buttons.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
            Controls.Add(buttons);
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            return TestAnswer ?? base.ShowDialog(owner);
        }
    }

    /// <summary>
    /// A safety dialog panel: its message, title and statements above OK (answer 1) and
    /// Cancel (answer 0), whatever its type and button type, since the callers read an answer from each.
    /// </summary>
    public class GenericSafetyDialogBox : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        protected GUILibraryInterfaces.FunctionalPanel.FunctionalPanel safetyPopupControl = new GUILibraryInterfaces.FunctionalPanel.FunctionalPanel { Dock = DockStyle.Fill };
        private readonly Label text = new Label { Dock = DockStyle.Fill, ForeColor = Color.DarkRed };
        private readonly string heading;
        private string title, hazard, avoidance, consequence;

        public GenericSafetyDialogBox(eSafetyType safetyType, string message, ePopupButtonType buttonType)
        {
            heading = message;
            Size = new Size(420, 220);
            safetyPopupControl.Controls.Add(text);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            buttons.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
            Controls.Add(safetyPopupControl);
            Controls.Add(buttons);
            ShowText();
        }

        public string Title { get { return title; } set { title = value; ShowText(); } }
        public string StatementOfHazard { get { return hazard; } set { hazard = value; ShowText(); } }
        public string StatementOfAvoidance { get { return avoidance; } set { avoidance = value; ShowText(); } }
        public string StatementOfConsequence { get { return consequence; } set { consequence = value; ShowText(); } }

        public virtual void ChangeUICulture(System.Globalization.CultureInfo newCulture) { }

        private void ShowText()
        {
            text.Text = string.Join("\n\n", new[] { heading, title, hazard, avoidance, consequence }.Where(t => !string.IsNullOrWhiteSpace(t)));
        }
    }
}

namespace GUIDeviceLibrary.Port.Controllers { internal class Imported { } }
namespace GUIDeviceLibrary.Helpers { internal class Imported { } }
