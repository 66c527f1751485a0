// Stand-in for the framework's extended GUI library (outside the project): the grid panel that lists the
// parameters of a data set and edits their values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Services;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public enum CellStates
    {
        CurrentCellActivated,
        CurrentCellExit,
        CellSelected,
        DisplayForWarning,
        DisplayForError
    }

    public class StateTransitionEventArgs : EventArgs
    {
        public CellStates CellState { get; private set; }
        public bool StateValue { get; private set; }
        public IAttribute Attribute { get; private set; }
        public bool Cancel { get; set; }

        public StateTransitionEventArgs(CellStates cellState, bool stateValue, IAttribute attribute)
        {
            CellState = cellState;
            StateValue = stateValue;
            Attribute = attribute;
        }
    }
}

namespace ExtGUILibrary.Panels
{
    /// <summary>
    /// A row a parameter (its Value attribute, shown and written through the system device's parameters-manager
    /// services when it has them) of the data set: the group or configuration of that id in the
    /// model given by DATA_SOURCE_PMPORT_MODELID, with those of its sub-sets. A cell selected raises
    /// CellSelected; an edit raises DisplayForWarning, then CurrentCellActivated (refused for a ReadOnly value
    /// or when either is cancelled), DisplayForError when its value is refused or, online, its drive refuses
    /// it, and CurrentCellExit when it ends.
    /// </summary>
    public class GridPanel : FunctionalPanel
    {
        protected bool m_bLastSearchSuccessfull;
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.CellSelect
        };
        private readonly List<KeyValuePair<IAttribute, IAttributeValueChangedHandler>> watched = new List<KeyValuePair<IAttribute, IAttributeValueChangedHandler>>();
        private IParametersManagerPort port;
        private string modelId;
        private string dataSetId;
        private bool shown;
        private ParametersManagerServices services;

        public GridPanel()
        {
            grid.Columns.Add("Code", "Code");
            grid.Columns.Add("Value", "Value");
            grid.Columns["Code"].ReadOnly = true;
            grid.CellEnter += (s, e) => OnAfterStateTransition(this, new StateTransitionEventArgs(CellStates.CellSelected, true, AttributeOf(e.RowIndex)));
            grid.CellBeginEdit += OnCellBeginEdit;
            grid.CellEndEdit += OnCellEndEdit;
            grid.EditingControlShowing += (s, e) => e.Control.Text = EditText(AttributeOf(grid.CurrentCell.RowIndex), e.Control.Text);
            Controls.Add(grid);
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            Store(propertyName, propertyValue);
        }

        /// <summary>Sets the property and lists the rows again when they are shown.</summary>
        public virtual bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            if (!Store(propertyName, propertyValue))
                return false;
            if (shown)
                BuildLayout(null);
            return true;
        }

        private bool Store(string propertyName, object propertyValue)
        {
            if (propertyName == "DATA_SOURCE_PMPORT_MODELID")
            {
                KeyValuePair<IParametersManagerPort, string> pair = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                port = pair.Key;
                modelId = pair.Value;
            }
            else if (propertyName == "DATA_SOURCE_DATASET")
                dataSetId = (string)propertyValue;
            else
                return false;
            return true;
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            return null;
        }

        public override void BuildLayout(string context)
        {
            DestroyLayout();
            shown = true;
            services = kernel == null ? null : kernel.ElementsProvider.GetElements<SystemDeviceBrick>()
                .Select(s => s.GetService<ParametersManagerServices>(ParametersManagerServices.ServiceIdentifier)).FirstOrDefault(s => s != null);
            foreach (IParameter parameter in ParametersOf(DataSet()))
            {
                IExtendedAttribute value = parameter.GetAttribute("Value");
                if (value == null)
                    continue;
                DataGridViewRow row = grid.Rows[grid.Rows.Add(parameter.Id, ShownText(value))];
                row.Tag = value;
                IAttributeValueChangedHandler handler = (sender, attribute) => UiThread.Run(this, () => row.Cells[1].Value = ShownText(value));
                foreach (IAttribute shown in new IAttribute[] { value, parameter.GetAttribute("DisplayedValue") }.Where(a => a != null))
                {
                    shown.ValueChanged += handler;
                    watched.Add(new KeyValuePair<IAttribute, IAttributeValueChangedHandler>(shown, handler));
                }
            }
        }

        public override void DestroyLayout()
        {
            watched.ForEach(w => w.Key.ValueChanged -= w.Value);
            watched.Clear();
            grid.Rows.Clear();
            shown = false;
        }

        /// <summary>Selects the next row whose code holds the text; LAST_SEARCH_SUCCESSFULL tells if one was found.</summary>
        public bool Search(string text)
        {
            int start = grid.CurrentCell == null ? -1 : grid.CurrentCell.RowIndex;
            DataGridViewRow found = grid.Rows.Cast<DataGridViewRow>().Skip(start + 1).Concat(grid.Rows.Cast<DataGridViewRow>().Take(start + 1))
                .FirstOrDefault(r => ((string)r.Cells[0].Value).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (found != null)
                grid.CurrentCell = found.Cells[1];
            return m_bLastSearchSuccessfull = found != null;
        }

        /// <summary>True when the data set has sub-sets to expand or collapse.</summary>
        protected bool ExpandCollapseSupported()
        {
            IElement dataSet = DataSet();
            return dataSet is IGroup ? ((IGroup)dataSet).GetSubgroups().Count > 0 : dataSet is IConfiguration && ((IConfiguration)dataSet).GetSubConfigurations().Count > 0;
        }

        protected bool SearchSupported()
        {
            return grid.Rows.Count > 0;
        }

        /// <summary>The names of the visible columns, in the order shown.</summary>
        protected List<string> VisibleColumnsOrder()
        {
            return grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.Name).ToList();
        }

        protected virtual void OnBeforeStateTransition(object sender, StateTransitionEventArgs e) { }
        protected virtual void OnAfterStateTransition(object sender, StateTransitionEventArgs e) { }

        private IElement DataSet()
        {
            IModel model = port == null || modelId == null ? null : port.GetModel(modelId);
            return model == null || dataSetId == null ? null : (IElement)(model.GetChild("GRP#" + dataSetId) ?? model.GetChild("CFG#" + dataSetId));
        }

        private static IEnumerable<IParameter> ParametersOf(IElement dataSet)
        {
            IGroup group = dataSet as IGroup;
            IConfiguration configuration = dataSet as IConfiguration;
            if (group != null)
                return group.GetParameters().Concat(group.GetSubgroups().SelectMany(ParametersOf));
            if (configuration != null)
                return configuration.GetParameters().Concat(configuration.GetSubConfigurations().SelectMany(ParametersOf));
            return Enumerable.Empty<IParameter>();
        }

        /// <summary>The value as shown: by the parameters-manager services of the system device (its DisplayedValue), when it has them.</summary>
        private string ShownText(IAttribute value)
        {
            return services == null ? value.AsString() : services.GetDisplayModeValue(((IParameter)value.Parent).GetAttribute("DisplayedValue") ?? value);
        }

        /// <summary>The shown text as the editor starts from it: less the trailing " " and unit label of its parameter, when it ends with them.</summary>
        private static string EditText(IAttribute value, string shownText)
        {
            IAttribute unitLabel = ((IParameter)value.Parent).GetAttribute("UnitLabel");
            string unit = unitLabel == null || unitLabel.AsDisplayedValue() == "" ? null : " " + unitLabel.AsDisplayedValue();
            return unit != null && shownText.EndsWith(unit) ? shownText.Substring(0, shownText.Length - unit.Length) : shownText;
        }

        private IAttribute AttributeOf(int rowIndex)
        {
            return rowIndex < 0 || rowIndex >= grid.Rows.Count ? null : grid.Rows[rowIndex].Tag as IAttribute;
        }

        /// <summary>
        /// While a value is edited, Up and Down replace its text by the next value up or down that the system device's
        /// parameters-manager services give, as the framework editor's spin buttons do; Return then writes it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (services == null || !grid.IsCurrentCellInEditMode || (keyData != Keys.Up && keyData != Keys.Down))
                return base.ProcessCmdKey(ref msg, keyData);
            IAttribute attribute = AttributeOf(grid.CurrentCell.RowIndex);
            string text = grid.EditingControl.Text;
            grid.EditingControl.Text = keyData == Keys.Up ? services.GetEditModeValueUp(attribute, text) : services.GetEditModeValueDown(attribute, text);
            return true;
        }

        private void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            IAttribute attribute = AttributeOf(e.RowIndex);
            IAttribute readOnly = attribute.GetProperty("ReadOnly");
            if (readOnly != null && readOnly.AsBoolean())
            {
                e.Cancel = true;
                return;
            }
            StateTransitionEventArgs warning = new StateTransitionEventArgs(CellStates.DisplayForWarning, true, attribute);
            OnBeforeStateTransition(this, warning);
            StateTransitionEventArgs transition = new StateTransitionEventArgs(CellStates.CurrentCellActivated, true, attribute);
            if (!warning.Cancel)
                OnBeforeStateTransition(this, transition);
            e.Cancel = warning.Cancel || transition.Cancel;
        }

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            IAttribute attribute = AttributeOf(e.RowIndex);
            DataGridViewCell cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            bool changed = services == null ? attribute.ChangeFromString(this, Convert.ToString(cell.Value)) : services.WriteEditModeValue(this, attribute, Convert.ToString(cell.Value));
            if (!changed)
                cell.Value = ShownText(attribute);
            if (!changed || !WrittenToDrive((IParameter)attribute.Parent))
                OnBeforeStateTransition(this, new StateTransitionEventArgs(CellStates.DisplayForError, true, attribute));
            OnBeforeStateTransition(this, new StateTransitionEventArgs(CellStates.CurrentCellExit, true, attribute));
        }

        /// <summary>
        /// While the system device is ONLINE, the drive whose parameters the grid shows writes the parameter by its
        /// WriteSynchronizedParameter service; false when that write fails. Offline nothing is written.
        /// </summary>
        private bool WrittenToDrive(IParameter parameter)
        {
            DeviceBrick drive = kernel.ElementsProvider.GetElements<DeviceBrick>().FirstOrDefault(d => d.ParentDevice != null && d.ParametersManager == port);
            IAttribute status = drive == null ? null : drive.GetRootDevice().ExtraDataParametersManager.GetAttribute(SystemDeviceBrick.ConnexionStatusPath);
            if (status == null || status.AsString() != "ONLINE" || !drive.SynchronousServiceExists("WriteSynchronizedParameter"))
                return true;
            object[] result = drive.RunSynchronousService("WriteSynchronizedParameter", parameter);
            return result != null && result.Length > 0 && true.Equals(result[0]);
        }
    }
}

namespace ExtGUILibrary.Controls.Tables { internal class Imported { } }
namespace ExtGUILibrary.Controls.Tables.CellNodes { internal class Imported { } }
namespace ExtGUILibrary.Controls.Tables.CellNodes.InPlaceNodes { internal class Imported { } }
namespace ExtGUILibrary.HelpManager { internal class Imported { } }
namespace ExtGUILibrary.TreeNodes { internal class Imported { } }
namespace ExtGUILibrary.Manager.ValorizationManagers { internal class Imported { } }
