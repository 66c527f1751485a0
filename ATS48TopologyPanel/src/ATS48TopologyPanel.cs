/*
 * Binds the drive-identification controls of a topology panel to model data through the base class
 * Linker, and converts values in both directions between the model and what the combos and labels
 * show. BuildLayout registers the links and DestroyLayout removes them, both through
 * LinkNanoTopologyInterface, so the two calls stay paired. Model changes arrive in
 * NotificationLinkedDataHasChanged, which fills combo lists, sets selections and writes label text
 * with a unit suffix. User selections go back through OnComboSelectedIndexChanged to
 * Linker.ChangeModelData and then raise TopologyDataChanged.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GUILibrary.Controls.WindowsForms;
using ATS48TopologyPanel.Properties;

namespace ATS48TopologyPanel
{
    public partial class ATS48TopologyPanel
        : GUIDeviceLibrary.TopologyPanel.TopologyPanel
    {
        #region IDENTIFIER SUB-STRUCT
        /// <summary>
        /// Key that tells the Linker which property of a combo a link refers to. As a struct it
        /// compares field by field, so an Identifier rebuilt from the same combo and property name
        /// equals the one used at registration. The unregister and write-back calls build fresh
        /// keys rather than keeping the registered ones.
        /// </summary>
        private struct Identifier
        {
            private Control control;
            private string propertyName;


            public Identifier(Control control, string propertyName)
            {
                this.control = control;
                this.propertyName = propertyName;
            }

            public Control Control { get { return control; } }

            public string PropertyName { get { return propertyName; } }
        }
        #endregion



        public ATS48TopologyPanel()
            : base()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The base layout runs first. The OK button is then disabled only at the Customer user
        /// level, and other levels keep whatever state the base layout left. Linking comes last.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            // configure enabled state for buttons...
            if (kernel.UserLevel == KernelInterfaces.Architecture.UserLevel.Customer)
            {
                psButtonOK.Enabled = false;
            }

            // links the user interface controls with nanotopology elements...
            LinkNanoTopologyInterface(true);
        }

        /// <summary>
        /// Base teardown runs before unlinking here, the reverse of BuildLayout, where base setup
        /// comes before linking.
        /// </summary>
        public override void DestroyLayout()
        {
            base.DestroyLayout();

            // unlinks the user interface controls with nanotopology elements...
            LinkNanoTopologyInterface(false);
        }
        /// <summary>
        /// Registers (true) or removes (false) every link of the panel: two combos, each with an
        /// items link and a selected-item link, and four value labels linked directly by control.
        /// </summary>
        private void LinkNanoTopologyInterface(bool linkState)
        {
            //-----------------------------------comboReference---------------------------------------------
            LinksComboBox(linkState, comboReference,
               Constants.REFERENCE_ITEMS_PATH, Constants.REFERENCE_SELECTED_ITEM_PATH);


            //-----------------------------------comboFirmwareVersion---------------------------------------------
            LinksComboBox(linkState, comboFirmwareVersion,
                  Constants.FIRMWARE_VERSION_ITEMS_PATH,
				  Constants.FIRMWARE_VERSION_SELECTED_ITEM_PATH);

            //--------------------------------------------------------------------------

            if (linkState)
            {
                Linker.RegisterLink(labelVoltageValue, Constants.SUPPLY_SELECTED_ITEM_VOLTAGE_PATH);
                Linker.RegisterLink(labelNominalPowerValue, Constants.NOMINAL_SELECTED_ITEM_PATH);
                Linker.RegisterLink(labelNominalCurrentValue, Constants.NOMINAL_CURRENT_SELECTED_ITEM_PATH);
                Linker.RegisterLink(labelMaxTransientCurrentValue, Constants.NOMINAL_SELECTED_ITEM_PATH);
            }
            else
            {
                // Labels are unregistered by the same control objects they were registered with.
                Linker.UnRegisterLink(labelNominalCurrentValue);
                Linker.UnRegisterLink(labelMaxTransientCurrentValue);
                Linker.UnRegisterLink(labelVoltageValue);
                Linker.UnRegisterLink(labelNominalPowerValue);
            }
        }

		/// <summary>
		/// Each combo is linked twice, once for its item list and once for its selection, under two
		/// Identifiers that differ only by property name.
		/// </summary>
		private void LinksComboBox(bool linkState,
            PSComboBoxAdv comboBox,
                                    string itemsToLink,
                                    string selectedItemToLink)
        {
            Identifier itemsIndentifier = new Identifier(comboBox, Constants.IDENTIFIER_COMBO_ITEMS);
            Identifier selectedItemIdentifier = new Identifier(comboBox, Constants.IDENTIFIER_COMBO_SELECTED_ITEM);

            if (linkState)
            {
                // The handler is attached before registering, so selection changes made from here
                // on, including the default below, are written back to the model.
                comboBox.SelectedIndexChanged += OnComboSelectedIndexChanged;

                Linker.RegisterLink(itemsIndentifier, itemsToLink);
                Linker.RegisterLink(selectedItemIdentifier, selectedItemToLink);

                // For a new topology with a filled list the first entry is selected; when this
                // changes the index it raises SelectedIndexChanged and so stores that entry in the
                // model. The count check avoids setting index 0 on an empty list.
                if ((EditionMode == GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.New) &&
                    (comboBox.Items.Count > 0))
                {
                    comboBox.SelectedIndex = 0;
                }
            }
            else
            {
                // Once detached, later selection changes on this combo no longer reach the model.
                comboBox.SelectedIndexChanged -= OnComboSelectedIndexChanged;

                Linker.UnRegisterLink(itemsIndentifier);
                Linker.UnRegisterLink(selectedItemIdentifier);
            }
        }

        /// <summary>
        /// Writes the user's choice to the model. The text of the selected entry passes through
        /// CustomizeComboItem with reset true and goes to the selected-item link.
        /// OnTopologySettingsModified then reports the change.
        /// </summary>
        private void OnComboSelectedIndexChanged(object sender, EventArgs e)
        {
            PSComboBoxAdv comboBox = (PSComboBoxAdv)sender;
            // SelectedIndex is -1 when nothing is selected; there is then no entry to write, and
            // indexing Items with -1 would throw.
            if (comboBox.SelectedIndex < 0)
            {
                return;
            }
            Identifier id = new Identifier(comboBox, Constants.IDENTIFIER_COMBO_SELECTED_ITEM);
            string selectedItem = (comboBox.Items[comboBox.SelectedIndex]).ToString();

            // customize the selection...
            selectedItem = CustomizeComboItem(true, comboBox, selectedItem);

            Linker.ChangeModelData<string>(id, selectedItem);
			OnTopologySettingsModified(null, null);
        }
		
		/// <summary>
		/// Applies a model value to the control it was linked to. Labels get the value's text, a
		/// space and a unit string from Resources; for example, a value of 12 becomes "12 "
		/// followed by the unit.
		/// </summary>
		public override void NotificationLinkedDataHasChanged(Object objectId, Object newValue)
        {
        
            if (objectId.GetType() == typeof(PSLabel) && objectId != null)
            {
                PSLabel control = objectId as PSLabel;
                if (control == labelNominalCurrentValue)
                {
                    control.Text = newValue.ToString() + " " + Resources.unityCurrent;
                }
                else if (control == labelMaxTransientCurrentValue)
                {
                    control.Text = newValue.ToString() + " " + Resources.unityCurrent;
                }
                else if (control == labelVoltageValue)
                {
                    control.Text = newValue.ToString() + " " + Resources.unityVoltage;
                }
                else if (control == labelNominalPowerValue)
                {
                    control.Text = newValue.ToString() + " " + Resources.unityCurrent;
                }
            }

            // Combo keys carry a property name, and that name decides whether newValue is the
            // whole list or a single selection.
            if (objectId.GetType() == typeof(Identifier))
            {
                Identifier id = (Identifier)objectId;
                if ((id.Control is PSComboBoxAdv) == true)
                {
                    PSComboBoxAdv comboBox = (PSComboBoxAdv)id.Control;

                    if (id.PropertyName == Constants.IDENTIFIER_COMBO_ITEMS)
                    {
						// Here newValue must be an IList. It is copied, the combo is emptied, and
						// each item is customized and added in order, skipping the empty marker
						// and duplicates; for example, A, empty, A, B shows A and B.
						ArrayList items = new ArrayList((IList)newValue);
						comboBox.Items.Clear();

                        // customize the items...
                        for (int n = 0; n < items.Count; n++)
                        {

                            items[n] = CustomizeComboItem(false, comboBox, items[n].ToString());
                        }

                        foreach (var item in items)
                        {
                            if (item.ToString() != Constants.INVARIANT_EMPTY_ITEM && !comboBox.Items.Contains(item.ToString()))
                            {
                                comboBox.Items.Add(item.ToString());
                            }

                        }
                    }
                    else if (id.PropertyName == Constants.IDENTIFIER_COMBO_SELECTED_ITEM)
                    {
                        // Setting SelectedItem raises SelectedIndexChanged when the index changes,
                        // and that handler writes the value straight back to the model.
                        comboBox.SelectedItem = CustomizeComboItem(false, comboBox, newValue.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Hook between model strings and displayed strings, called with reset true on the way to
        /// the model and false on the way to the display. It returns item as given, so both
        /// directions pass the text through unchanged.
        /// </summary>
        private string CustomizeComboItem(bool reset, PSComboBoxAdv comboBox, string item)
        {
            return item;
        }

        #region TOPOLOGY DATA CHANGED EVENT
        public override event GUIDeviceLibrary.TopologyPanel.TopologyDataChangedDelegate TopologyDataChanged;

        /// <summary>
        /// Works out whether links may be modified and raises TopologyDataChanged with that flag.
        /// Outside New mode it enables the reference combo and disables the firmware combo. The
        /// flag is then set to true in every mode before the event fires, and nothing is raised
        /// when no handler is attached.
        /// </summary>
        private void OnTopologySettingsModified(object sender, EventArgs e)
        {
            bool linksCanBeModified = false;
            bool hasRestrictions = true;

            if (currentTopologyMode == GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.New)
            {
                linksCanBeModified = true;
            }
            else if (hasRestrictions)
            {

                comboReference.Enabled = true;
                comboFirmwareVersion.Enabled = false;
                linksCanBeModified = true;
            }

            //Force enabled link to be true here because device selection is close at panel 
            linksCanBeModified = true;

            if (TopologyDataChanged != null)
            {
                TopologyDataChanged(linksCanBeModified);
            }
        }
        #endregion
    }
}
