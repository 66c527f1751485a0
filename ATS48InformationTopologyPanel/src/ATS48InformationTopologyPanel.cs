/*
 * Shows identification data for an ATS48 device: four labelled values, a software version, and a
 * three-row structure grid with one row each for the device, the control board and the power
 * board. Once the kernel is set, the panel binds each value label and grid cell to a parameter
 * path through Linker, and also binds the supported-value lists for reference and firmware version
 * by their path strings. NotificationLinkedDataHasChanged is the single entry point for incoming
 * values. It writes values into the bound control, adds units, and marks unsupported reference or
 * firmware values in red. Unload and DestroyLayout remove the same bindings, and the grid's size
 * handlers keep the grid and the panel sized to fit their content.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Bus.Port;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Property; 
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
namespace ATS48InformationTopologyPanel
{
    public partial class ATS48InformationTopologyPanel : FunctionalPanel
    {
        #region Constructor
        /// <summary>
        /// Fills the fixed grid layout the bindings depend on: three rows whose first cell holds a
        /// resource caption, and size handlers that resize the grid whenever its rows, header or
        /// columns change.
        /// </summary>
        public ATS48InformationTopologyPanel()
        {
            InitializeComponent();

            //Affichgage de la structure materielle

            this.dataGridViewStructure.Rows.Add(3); //Ajout de 3 lignes
            // Row indexes 0, 1 and 2 are used directly by LinkNanoInformationTopologyInterface and
            // NotificationLinkedDataHasChanged, so the rows must not be reordered.
            this.dataGridViewStructure.Rows[0].Cells[0].Value = global::ATS48InformationTopologyPanel.Properties.Resources.DeviceRowHeader;
            this.dataGridViewStructure.Rows[1].Cells[0].Value = global::ATS48InformationTopologyPanel.Properties.Resources.ControlBoardHeader;
            this.dataGridViewStructure.Rows[2].Cells[0].Value = global::ATS48InformationTopologyPanel.Properties.Resources.PowerBoardHeader;
            
            //Mise a jour automatique de la taille du datagridview en fonction de values des rows et colonnes
            this.dataGridViewStructure.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.OnColumnWithChanged);
            // A change in header height also changes the total height, so it reuses the row-height
            // computation.
            this.dataGridViewStructure.ColumnHeadersHeightChanged += new EventHandler(dataGridViewStructure_ColumnHeadersHeightChanged);
            this.dataGridViewStructure.RowHeightChanged += new DataGridViewRowEventHandler(this.OnRowHeightChanged);

        }
        
        void dataGridViewStructure_ColumnHeadersHeightChanged(object sender, EventArgs e)
        {
            // The handler ignores both arguments, so passing nulls is enough to trigger the
            // recalculation.
            this.OnRowHeightChanged(null, null);
        }

        /// <summary>
        /// Evenement qui permet d'ajuster la hauteur du datagridview quand une ligne change ses caracteristiques ou que la hauteur des colonnes change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRowHeightChanged(object sender, DataGridViewRowEventArgs e)
        {
            // The grid height is the header height plus every row height, so the grid never needs
            // a vertical scroll. For example, a 30-pixel header and three 22-pixel rows give 30 +
            // 66 = 96.
            int heightAllRows = 0;
            for (int i = 0; i < this.dataGridViewStructure.Rows.Count; ++i)
            {
                heightAllRows += this.dataGridViewStructure.Rows[i].Height;
            }
            this.dataGridViewStructure.Height = this.dataGridViewStructure.ColumnHeadersHeight + heightAllRows;
        }

        /// <summary>
        /// Evenement qui permet d'ajuster la taille du datagridview quand une colonne change ses caracteristiques
        /// et adapter la taille de notre widget
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnColumnWithChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // The grid width is the sum of all column widths, and the panel widens to the grid's
            // left edge plus that sum. For example, with Left = 20 and columns of 100, 150, 120,
            // 80 and 90, the grid is 540 wide and the panel is 560.
            int widthAllColumn = 0;
            for (int i = 0; i < this.dataGridViewStructure.Columns.Count; ++i)
            {
                widthAllColumn += this.dataGridViewStructure.Columns[i].Width;
            }
            this.dataGridViewStructure.Width = widthAllColumn;
            this.Width = this.dataGridViewStructure.Left + widthAllColumn;
        }

        #endregion

        #region Kernel interface
        /// <summary>
        /// Set the graphical context of the widget.
        /// </summary>
        /// <param name="kernel"></param>
        public override void SetKernel(IKernel kernel)
        {
            // The base call comes first because both attribute helpers read the inherited kernel
            // field.
            base.SetKernel(kernel);
            // Bindings are registered before the helpers run, so a value the helper writes into
            // lblSoftwareValue can later be replaced by a linked notification.
            LinkNanoInformationTopologyInterface(true);
            //ajoute l'abonnement sur les parametres dont on a besoin
            GetFirmwareVersionAttrib();
            GetSoftwareVersionAttrib();
        }

        /// <summary>
        /// Unloading of the widget.
        /// </summary>
        public override void Unload()
        {
            // Bindings are removed before the base unload, while the grid cells and labels they
            // are keyed on still exist.
            this.LinkNanoInformationTopologyInterface(false);
            base.Unload();
        }

        /// <summary>
        /// Here the base teardown runs first and the bindings are removed afterwards.
        /// </summary>
        public override void DestroyLayout()
        {
            base.DestroyLayout();
            LinkNanoInformationTopologyInterface(false);
        }

        #endregion

        #region private attribute
        /// <summary>
        /// Supported device references, copied from the SupportedValues notification; it stays null
        /// until that notification arrives, and while it is null no reference is flagged.
        /// </summary>
        private ArrayList deviceReferencesList;
        /// <summary>
        /// Supported firmware versions, filled in the same way as deviceReferencesList and used to
        /// flag the firmware cell in row 0.
        /// </summary>
        private ArrayList deviceVersionsList;
        /// <summary>
        /// Firmware Version attribute resolved from the parameter manager by
        /// GetFirmwareVersionAttrib.
        /// </summary>
        private IAttribute attributeFirmVersion;
        /// <summary>
        /// Software Version attribute resolved by GetSoftwareVersionAttrib.
        /// </summary>
        private IAttribute attributeSoftware;

        /// <summary>
        /// Permet d'abonner/désabonner à l'ensemble des paramètres utilisés par le widget
        /// </summary>
        /// <param name="linkState"></param>
        private void LinkNanoInformationTopologyInterface(bool linkState)
        {
            // true registers every binding and false removes the same set; the two branches must
            // be kept in step whenever a binding is added.
            if (linkState == true)
            {
                // Each SupportedValues path is registered with itself as the key, so its
                // notification arrives with that path string as objectId rather than a control.
                Linker.RegisterLink("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues",
                    "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues");
                Linker.RegisterLink("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues",
                    "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues");
                
                // The remaining bindings are keyed by the control or cell that should display the
                // value.
                Linker.RegisterLink(this.lblSoftwareValue, "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Software Version");
					
					
                Linker.RegisterLink(this.labelTransientCurrentValue, "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_In");

                // The Drive_Reference attribute is bound twice, to this label and to the reference
                // cell in row 0.
                Linker.RegisterLink(this.labelReferenceValue, "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference");

                Linker.RegisterLink(this.labelCurrentRatingValue, "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_ICL");

                Linker.RegisterLink(this.labelSupplyVoltageValue, "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Supply Voltage");

                // In row 0, cells 1 to 4 receive the reference, serial number, firmware version
                // and vendor name.
                Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[1], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference");

                Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[2], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Product serial number");
                Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[3], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version");
                Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[4], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Vendor name");

                // For the board rows only the serial number and version cells (2 and 3) are bound;
                // the reference and vendor cells of rows 1 and 2 stay empty.
                Linker.RegisterLink(this.dataGridViewStructure.Rows[1].Cells[2], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 1 Info.Serial number");
                Linker.RegisterLink(this.dataGridViewStructure.Rows[1].Cells[3], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 1 Info.Version");
                
                Linker.RegisterLink(this.dataGridViewStructure.Rows[2].Cells[2], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 2 Info.Serial number");
                Linker.RegisterLink(this.dataGridViewStructure.Rows[2].Cells[3], "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 2 Info.Version");
            }
            else //UnRegisterLink
            {
                // Each binding is removed by the same key it was registered with: the cell, the
                // label or the path string.
                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[1]);
                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[2]);
                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[3]);
                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[4]);

                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[1].Cells[2]);
                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[1].Cells[3]);

                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[2].Cells[2]);
                Linker.UnRegisterLink(this.dataGridViewStructure.Rows[2].Cells[3]);

                Linker.UnRegisterLink(labelTransientCurrentValue);
                Linker.UnRegisterLink(labelReferenceValue);
                Linker.UnRegisterLink(labelCurrentRatingValue);
                Linker.UnRegisterLink(labelSupplyVoltageValue);
                Linker.UnRegisterLink(lblSoftwareValue);

                // The SupportedValues bindings were keyed by their path strings, so they are
                // removed by those strings.
                Linker.UnRegisterLink("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues");
                Linker.UnRegisterLink("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues");
            }
        }


        /// <summary>
        /// Methode qui est notifiée en cas de changement d'une valeur des attributs mapés.
        /// dans notre widget
        /// 
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="newValue"></param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // ReferenceEquals compares identity, not content. This check matches only when
            // objectId is the same string instance as this interned literal; an equal string built
            // at run time would not match.
            if (ReferenceEquals(objectId, "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues"))
            {
                // The list is copied into a new ArrayList; a later update replaces the whole list
                // rather than merging into it.
                this.deviceReferencesList = new ArrayList((IList)newValue);
            }
            if (ReferenceEquals(objectId, "ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues"))
            {
                this.deviceVersionsList = new ArrayList((IList)newValue);
            }
            // Only string values aimed at grid cells take this path; the reference and firmware
            // cells can be flagged here.
            if (objectId != null && newValue != null && objectId is DataGridViewCell && newValue is string)
            {
                // A non-empty reference that is missing from a known supported list is shown with
                // the NOT_SUPPORTED text and in red. For example, with the list {"A","B"} and the
                // value "C", the cell shows "C " followed by NOT_SUPPORTED. Contains compares
                // strings by value, and storing a new list does not re-check a cell already shown.
                if (objectId == this.dataGridViewStructure.Rows[0].Cells[1] && deviceReferencesList != null && !deviceReferencesList.Contains(newValue as string) && !string.IsNullOrEmpty(newValue as string))
                {
                    (objectId as DataGridViewCell).Value = (newValue as string) + " " + global::ATS48InformationTopologyPanel.Properties.Resources.NOT_SUPPORTED;
                    (objectId as DataGridViewCell).Style.ForeColor = System.Drawing.Color.Red;
                }
                else if (objectId == this.dataGridViewStructure.Rows[0].Cells[3] && deviceVersionsList != null && !deviceVersionsList.Contains(newValue as string) && !string.IsNullOrEmpty(newValue as string))
                {
                    (objectId as DataGridViewCell).Value = (newValue as string) + " " + global::ATS48InformationTopologyPanel.Properties.Resources.NOT_SUPPORTED;
                    (objectId as DataGridViewCell).Style.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    (objectId as DataGridViewCell).Value = newValue as string;
                    (objectId as DataGridViewCell).Style.ForeColor = this.dataGridViewStructure.RowsDefaultCellStyle.ForeColor;
                }
            }
            // Cell notifications also reach this block, but their objectId is not a Label, so none
            // of the branches below match them.
            if (objectId != null && newValue != null)
            {
                //Mettre a jour uniquement la unité de chaque label
                Label label = objectId as Label;
                // Current and voltage values get a unit text appended from the resources; for
                // example, 17 becomes "17 " followed by UnityCurrent. The reference and software
                // labels are shown without a unit.
                if (ReferenceEquals(label, labelTransientCurrentValue))
                {
                    labelTransientCurrentValue.Text = newValue.ToString() + " " + global::ATS48InformationTopologyPanel.Properties.Resources.UnityCurrent;
                }
                else if (ReferenceEquals(label, labelReferenceValue))
                {
                    this.labelReferenceValue.Text = newValue.ToString();
                }
                else if (ReferenceEquals(label, labelCurrentRatingValue))
                {
                    labelCurrentRatingValue.Text = newValue.ToString() + " " + global::ATS48InformationTopologyPanel.Properties.Resources.UnityCurrent;
                }
                else if (ReferenceEquals(label, labelSupplyVoltageValue))
                {
                    labelSupplyVoltageValue.Text = newValue.ToString() + " " + global::ATS48InformationTopologyPanel.Properties.Resources.UnityVoltage;
                }
                else if (ReferenceEquals(label, lblSoftwareValue))
                {
                    lblSoftwareValue.Text = newValue.ToString();
                }
            }

            // Repaints the panel once per notification, whichever control was updated.
            this.Refresh();

        }
        #endregion
        #region Accessor for Unit Testing

        /// <summary>
        /// The following read-only accessors return the current text of the caption and value
        /// labels, so tests can check both resource captions and linked values.
        /// </summary>
        public string ReferenceLabel
        {
            get
            {
                return this.labelReference.Text;
            }
        }
        public string ReferenceValue
        {
            get
            {
                return this.labelReferenceValue.Text;
            }
        }

        public string CharacteristicsLabel
        {
            get
            {
                return this.labelCharacteristics.Text;
            }
        }
        /// <summary>
        /// ControlVoltage names map to the supply-voltage labels.
        /// </summary>
        public string ControlVoltageLabel
        {
            get
            {
                return this.labelSupplyVoltageStarter.Text;
            }
        } 
        public string ControlVoltageValue
        {
            get
            {
                return this.labelSupplyVoltageValue.Text;
            }
        }
        public string CurrentRatingMaxLabel
        {
            get
            {
                return this.labelCurrentRating.Text;
            }
        }
        public string CurrentRatingMaxValue
        {
            get
            {
                return this.labelCurrentRatingValue.Text;
            }
        }

        /// <summary>
        /// NominialCurrent names map to the transient-current labels.
        /// </summary>
        public string NominialCurrentLabel
        {
            get
            {
                return this.labelTransientCurrent.Text;
            }
        }
        public string NominialCurrentValue
        {
            get
            {
                return this.labelTransientCurrentValue.Text;
            }
        }

        public string ConfigurationsLabel
        {
            get
            {
                return this.labelConfigurations.Text;
            }
        }
        public string SoftwareReleaseLabel
        {
            get
            {
                return this.lblSoftwareVersion.Text;
            }
        }
        public string SoftwareReleaseValue
        {
            get
            {
                return this.lblSoftwareValue.Text;
            }
        }

        public string StructureLabel
        {
            get
            {
                return this.labelStructure.Text;
            }
        }

        /// <summary>
        /// Headers are looked up by column Name and returned in a fixed order: card, reference,
        /// serial number, version, vendor name.
        /// </summary>
        public IList<string> StructureColumnHeaders
        {
            get
            {
                List<string> columnHeaders = new List<string>();
                columnHeaders.Add(this.dataGridViewStructure.Columns["ColumnCard"].HeaderText);
                columnHeaders.Add(this.dataGridViewStructure.Columns["ColumnReference"].HeaderText);
                columnHeaders.Add(this.dataGridViewStructure.Columns["SerialNumber"].HeaderText);
                columnHeaders.Add(this.dataGridViewStructure.Columns["ColumnVersion"].HeaderText);
                columnHeaders.Add(this.dataGridViewStructure.Columns["ColumnVendorName"].HeaderText);

                return columnHeaders;

            }  
        }
        /// <summary>
        /// After the constructor this is 3, because AllowUserToAddRows is false and no extra
        /// new-row line is counted.
        /// </summary>
        public int StructureRowsCount
        {
            get
            {
                return this.dataGridViewStructure.Rows.Count;
            }
        }

        /// <summary>
        /// Returns the five cell texts of a row in the same column order as StructureColumnHeaders.
        /// A row index outside the grid gives five empty strings.
        /// </summary>
        public IList<string> GetStructureRowCells(int row)
        {
            List<string> columnValues = new List<string>();
            columnValues.Add(GetStructureCellValue(row, "ColumnCard"));
            columnValues.Add(GetStructureCellValue(row, "ColumnReference"));
            columnValues.Add(GetStructureCellValue(row, "SerialNumber"));
            columnValues.Add(GetStructureCellValue(row, "ColumnVersion"));
            columnValues.Add(GetStructureCellValue(row, "ColumnVendorName"));
            return columnValues;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Returns an empty string when the row is out of range or the cell has no value. The row
        /// bounds are checked first, so Rows[row] is never indexed out of range.
        /// </summary>
        private string GetStructureCellValue(int row, string columnName)
        {
            string value = string.Empty;
            if (row >= 0 && row < this.dataGridViewStructure.Rows.Count
                && this.dataGridViewStructure.Rows[row].Cells[columnName].Value != null)
            {
                value = this.dataGridViewStructure.Rows[row].Cells[columnName].Value.ToString();
            }

            return value;
        }

        /// <summary>
        /// Get Firmware Version Attribute
        /// </summary>
        private void GetFirmwareVersionAttrib()
        {
            // The brick is looked up by the same module identifier that starts every binding path.
            ParametersManagerBrick parametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel");
            this.attributeFirmVersion = parametersManagerBrick.parameterManagerPort.GetAttribute("MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version");
            // The attribute's Parent is cast to IParameter so that the extended attribute, which
            // carries the SupportedValues property, can be read by name.
            IParameter deviceParameter = (IParameter)this.attributeFirmVersion.Parent;
            IExtendedAttribute attribExtended = deviceParameter.GetAttribute("Drive_Firmware Version");
            attribExtended.GetProperty("SupportedValues");
        }

        /// <summary>
        /// Represents Software Version Attribute
        /// </summary>
        private void GetSoftwareVersionAttrib()
        {
            ParametersManagerBrick parametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATS48#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel");
            this.attributeSoftware = parametersManagerBrick.parameterManagerPort.GetAttribute("MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Software Version");
            IParameter deviceParameter = (IParameter)this.attributeSoftware.Parent;
            IExtendedAttribute attribExtended = deviceParameter.GetAttribute("Drive_Software Version");
            // The as cast leaves null when the property is missing or has another type, and in
            // that case the label is left unchanged.
            ListOfStringsAttribute listValuesStringAttribute = attribExtended.GetProperty("SupportedValues") as ListOfStringsAttribute;
            if (listValuesStringAttribute != null)
            {
                IList supportedValues = listValuesStringAttribute.AsList();
                // At least two supported values are needed because the label takes the entry at
                // index 1. For example, with ["x","y"] it shows "y"; with zero or one entry it
                // keeps its current text.
                if (supportedValues != null && supportedValues.Count > 1)
                {
                    this.lblSoftwareValue.Text = supportedValues[1].ToString();
                }
            }
        }
        #endregion


    }
}
