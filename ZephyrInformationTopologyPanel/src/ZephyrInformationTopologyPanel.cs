/*
 * Displays a drive's identification data: a reference, two current values, two voltage values, a
 * software version, and a three-row structure grid for the device, its control board and its power
 * board. SetKernel registers each value label, eight grid cells and two supported-values paths
 * with the Linker against attribute paths under the model brick. NotificationLinkedDataHasChanged
 * then receives new values, keeps copies of the supported reference and version lists, marks an
 * unsupported device reference or version in red, and appends units to label text. Unload and
 * DestroyLayout remove the same links. The constructor must create the grid rows before SetKernel
 * runs, since links address Rows[0] to Rows[2] by index, and size handlers keep the grid and panel
 * fitted to the grid's content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.Common.PropertyModel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace ZephyrInformationTopologyPanel
{
    public class ZephyrInformationTopologyPanel : FunctionalPanel
	{
		#region Attributes

		private const string ParamUdP_Path = "MDL#DeviceParameters|CFG#UTIL|PRM#UdP";
		/// <summary>
		/// Path of the reference attribute that SetKernel looks up in the extra-data parameter
		/// model.
		/// </summary>
		string currentReferenceValuePath = "MDL#Environment|CFG#ProjectInformation|ATB#CurrentReference";
		/// <summary>
		/// Root path of the parameter model brick; every linked attribute path in this panel is
		/// this root, a pipe, then the attribute path.
		/// </summary>
		const string modelPath = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
		/// <summary>
		/// Entry point to the drive-identification parameter; both version lookups start here and
		/// read siblings from its parent.
		/// </summary>
		const string attributePathFirmareVersion = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";
		const string attributePathSoftwareVersion = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";
		/// <summary>
		/// Copies of the supported reference and firmware-version lists from the latest
		/// supported-values notifications; while null, grid values are shown without the
		/// not-supported check.
		/// </summary>
		ArrayList deviceReferencesList = null;
		ArrayList deviceVersionsList = null;
		/// <summary>
		/// Environment attribute that receives the displayed reference; null when SetKernel did not
		/// find it, and then reference changes are only shown, not stored.
		/// </summary>
		IAttribute currentReferenceVal = null;
		IParameter iParameterUdP;
		private IAttribute attributeFirmwareVersion ;
		private IAttribute attributeSoftware;
		/// <summary>
		/// Last software version picked from the supported values; it keeps its previous value when
		/// the list has fewer than two entries.
		/// </summary>
		string softwareVersionTemp;
		#endregion


		#region Accesseurs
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

		public string LineVoltageLabel
		{
			get
			{
				return this.labelLineVoltage.Text;
			}
		}
		public string LineVoltageValue
		{
			get
			{
				return this.labelLinevoltageValue.Text;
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
		/// Header texts come in the same column order as GetStructureRowCells returns cells, so
		/// callers can pair them by index.
		/// </summary>
		public IList<string> StructureColumnHeaders
		{
			get
			{
				List<string> headers = new List<string>();
				headers.Add(this.dataGridViewStructure.Columns["ColumnCard"].HeaderText);
				headers.Add(this.dataGridViewStructure.Columns["ColumnReference"].HeaderText);
				headers.Add(this.dataGridViewStructure.Columns["SerialNumber"].HeaderText);
				headers.Add(this.dataGridViewStructure.Columns["ColumnVersion"].HeaderText);
				headers.Add(this.dataGridViewStructure.Columns["ColumnVendorName"].HeaderText);
				return headers;
			}
		}
		public int StructureRowsCount
		{
			get
			{
				return this.dataGridViewStructure.Rows.Count;
			}
		}
		/// <summary>
		/// Returns the five cells of one row as text; a row outside the grid gives five empty
		/// strings.
		/// </summary>
		public IList<string> GetStructureRowCells(int row)
		{
			List<string> cells = new List<string>();
			cells.Add(this.GetStructureCellValue(row, "ColumnCard"));
			cells.Add(this.GetStructureCellValue(row, "ColumnReference"));
			cells.Add(this.GetStructureCellValue(row, "SerialNumber"));
			cells.Add(this.GetStructureCellValue(row, "ColumnVersion"));
			cells.Add(this.GetStructureCellValue(row, "ColumnVendorName"));
			return cells;
		}
		/// <summary>
		/// Out-of-range rows, including negative ones, and null cell values both yield an empty
		/// string; the column name must be one of the grid's column Names.
		/// </summary>
		string GetStructureCellValue(int row, string columnName)
		{
			string value = string.Empty;

			if (row >= 0 && row < this.dataGridViewStructure.Rows.Count)
			{
				if (this.dataGridViewStructure.Rows[row].Cells[columnName].Value != null)
				{
					value = this.dataGridViewStructure.Rows[row].Cells[columnName].Value.ToString();
				}
			}

			return value;
		}

		#endregion

		/// <summary>
		/// The three fixed rows are added here because link registration and notifications address
		/// Rows[0], Rows[1] and Rows[2] by index; column 0 of each row holds its header text from
		/// resources.
		/// </summary>
		public ZephyrInformationTopologyPanel():base()
		{
			InitializeComponent();

			this.dataGridViewStructure.Rows.Add(3);
			this.dataGridViewStructure.Rows[0].Cells[0].Value = Properties.Resources.DeviceRowHeader;
			this.dataGridViewStructure.Rows[1].Cells[0].Value = Properties.Resources.ControlBoardHeader;
			this.dataGridViewStructure.Rows[2].Cells[0].Value = Properties.Resources.PowerBoardHeader;

			// Handlers are attached only after the three rows exist; they keep the grid's outer
			// size equal to the sum of its column widths and row heights.
			this.dataGridViewStructure.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.OnColumnWithChanged);
			this.dataGridViewStructure.ColumnHeadersHeightChanged += new EventHandler(this.dataGridViewStructure_ColumnHeadersHeightChanged);


			this.dataGridViewStructure.RowHeightChanged += new DataGridViewRowEventHandler(this.OnRowHeightChanged);
		}

		/// <summary>
		/// A header height change alters the total height just as a row height change does, so it
		/// reuses that computation; the null arguments are not read there.
		/// </summary>
		private void dataGridViewStructure_ColumnHeadersHeightChanged(object sender, EventArgs e)
		{
			this.OnRowHeightChanged(null, null);
		}

		/// <summary>
		/// Sets the grid height to the header height plus every row height; for example a 25-pixel
		/// header and three 22-pixel rows give 91.
		/// </summary>
		private void OnRowHeightChanged(object sender, DataGridViewRowEventArgs e)
		{
			int totalHeight = 0;
			for (int i = 0; i < this.dataGridViewStructure.Rows.Count; i++)
			{
				totalHeight += this.dataGridViewStructure.Rows[i].Height;
			}
			this.dataGridViewStructure.Height = this.dataGridViewStructure.ColumnHeadersHeight + totalHeight;
		}

		/// <summary>
		/// Sets the grid width to the sum of column widths and widens the panel to end at the
		/// grid's right edge; with the grid at Left 10 and columns of 80, 120, 100, 60 and 90, the
		/// grid becomes 450 wide and the panel 460. Columns auto-size to their cells, so new cell
		/// text can change these widths.
		/// </summary>
		private void OnColumnWithChanged(object sender, DataGridViewColumnEventArgs e)
		{
			int totalWidth = 0;
			for (int i = 0; i < this.dataGridViewStructure.Columns.Count; i++)
			{
				totalWidth += this.dataGridViewStructure.Columns[i].Width;
			}

			this.dataGridViewStructure.Width = totalWidth;
			this.Width = this.dataGridViewStructure.Left + totalWidth;
		}

		#region Methodes Redefinies

		// initialize functional panel - execution flow of the program
		public override void SetKernel(IKernel kernel)
		{
			// The base call comes first; links are then registered and the reference attribute is
			// looked up before the two version lookups, since GetFirmwareVersionAttrib writes into
			// currentReferenceVal when it was found.
			base.SetKernel(kernel);

			// register link between infothopo panel interfaces and path of Model Parameters in Hcl file
			LinkNanoInformationTopologyInterface(true);

			// get reference of value of current reference in project information class
			ParametersManagerBrick envPM = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData" + ".ParameterModel");
			Trace.WriteLine("Monitoring : Kiv : envpm ");

			if (envPM != null)
			{
				Trace.WriteLine("Monitoring : Kiv : envpm is not null ");
				// The extra-data brick path is built from the kernel's DomainId; when the brick is
				// missing or the element is not an IAttribute, currentReferenceVal stays null.
				currentReferenceVal = envPM.GetElement(this.currentReferenceValuePath) as IAttribute;
			}

			// Both lookups require the model brick and the firmware-version attribute to exist.
			GetFirmwareVersionAttrib();
			GetSoftwareVersionAttrib();

		}
		// Link management on kernel unloading
		/// <summary>
		/// Unload this instance.
		/// </summary>
		public override void Unload()
		{
			// Unload and DestroyLayout both remove the links that SetKernel registered.
			LinkNanoInformationTopologyInterface(false);
			base.Unload();
		}
		// For Destroying Widget.
		public override void DestroyLayout()
		{
			base.DestroyLayout();
			LinkNanoInformationTopologyInterface(false);
		}

		// register value under HCL tags
		/// <summary>
		/// Linknanos the information topology interface.
		/// </summary>
		/// <param name="linkState">The link state.</param>
		private void LinkNanoInformationTopologyInterface(bool linkState)
		{
            // True registers links, false removes them. Each supported-values link uses one path
            // as both id and target, and the notification handler identifies these by that path;
            // labels and grid cells are registered as their own ids.
            if (linkState == true)
            {
                #region SupportedValues

                // Reference value and firmware version Supported Values
                this.Linker.RegisterLink(modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference" + "|" + "PPT#SupportedValues", modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference" + "|" + "PPT#SupportedValues");
                this.Linker.RegisterLink(modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version" + "|" + "PPT#SupportedValues", modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version" + "|" + "PPT#SupportedValues");

                #endregion
                #region StarterIdentification

                // The software label is linked like the other labels, but its branch in the
                // notification handler adds no unit, and GetSoftwareVersionAttrib also writes this
                // label directly.
                this.Linker.RegisterLink(this.lblSoftwareValue, modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Software Version");

                #endregion
                #region CharacteristicsRating

                // Rated Current Value - STTransientCurrentValueLabel
                this.Linker.RegisterLink(this.labelTransientCurrentValue, modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_In");

                // Reference Value - STReferenceValueLabel
                this.Linker.RegisterLink(this.labelReferenceValue, modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference");

                // Current rating Value - STCurrentRatingValueLabel
                this.Linker.RegisterLink(this.labelCurrentRatingValue, modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_ICL");

                //Control Supply Voltage value - STControlSupplyVoltageValueLabel
                this.Linker.RegisterLink(this.labelSupplyVoltageValue, modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Supply Voltage");

                //Line Voltage Value - STLineVoltageValueLabel
                this.Linker.RegisterLink(this.labelLinevoltageValue, modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_ULN");

                #endregion
                #region Structure

                //CommercialReference
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[1], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference");
                //SerialNumber
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[2], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Product serial number");
                //Version
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[3], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version");
                //VendorName
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[0].Cells[4], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Vendor name");

                // Control board
                //SerialNumber
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[1].Cells[2], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 1 Info.Serial number");
                //Version
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[1].Cells[3], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 1 Info.Version");

                // power board
                //SerialNumber
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[2].Cells[2], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 2 Info.Serial number");
                //Version
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[2].Cells[3], modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Internal Card 2 Info.Version");
                #endregion
            }
            else
            {
                // Unregistration covers the same sixteen ids registered above: eight grid cells,
                // six labels and two supported-values paths.
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[1]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[2]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[3]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[0].Cells[4]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[1].Cells[2]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[1].Cells[3]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[2].Cells[2]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[2].Cells[3]);
                this.Linker.UnRegisterLink(this.labelTransientCurrentValue);
                this.Linker.UnRegisterLink(this.labelReferenceValue);
                this.Linker.UnRegisterLink(this.labelCurrentRatingValue);
                this.Linker.UnRegisterLink(this.labelSupplyVoltageValue);
                this.Linker.UnRegisterLink(this.labelLinevoltageValue);
                this.Linker.UnRegisterLink(this.lblSoftwareValue);
                this.Linker.UnRegisterLink(modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference" + "|" + "PPT#SupportedValues");
                this.Linker.UnRegisterLink(modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version" + "|" + "PPT#SupportedValues");
            }
		}

		// Linked data update .
		public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
		{

			// Device reference list and Device version list update
			if (objectId == (object)(modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference" + "|" + "PPT#SupportedValues"))
			{
				// For the reference's supported-values path the list is copied into a new
				// ArrayList that replaces the previous copy; newValue must be an IList here, and
				// later Contains checks compare items with Equals.
				deviceReferencesList = new ArrayList((IList)newValue);
			}

			if (objectId == (object)(modelPath + "|" + "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version" + "|" + "PPT#SupportedValues"))
			{
				// Same for the firmware-version supported values, which are checked against the
				// device version cell Rows[0].Cells[3].
				deviceVersionsList = new ArrayList((IList)newValue);
			}


			// Device and Version table update 

			if ((objectId != null) && (newValue != null) && objectId is DataGridViewCell && newValue is string)
			{
                // Only string values for grid cells reach here. The device reference cell is
                // marked red with the not-supported suffix when the supported list has arrived,
                // the value is not empty and the list lacks it; for example reference ABC against
                // a list holding only XYZ shows ABC, a space and the suffix. Every other cell, and
                // these two when they pass, shows the plain text in the rows' default fore color,
                // which clears an earlier red mark. A list that arrives after a value does not
                // re-check the cell.
                if (objectId == this.dataGridViewStructure.Rows[0].Cells[1] && deviceReferencesList != null && !deviceReferencesList.Contains(newValue) && !string.IsNullOrEmpty(newValue.ToString()))
				{
					(objectId as DataGridViewCell).Value = newValue.ToString() + " " + Properties.Resources.NOT_SUPPORTED;
					(objectId as DataGridViewCell).Style.ForeColor = Color.Red;
				}

                else if (objectId == this.dataGridViewStructure.Rows[0].Cells[3] && deviceVersionsList != null && !deviceVersionsList.Contains(newValue) && !string.IsNullOrEmpty(newValue.ToString()))
				{
					(objectId as DataGridViewCell).Value = newValue.ToString() + " " + Properties.Resources.NOT_SUPPORTED;
					(objectId as DataGridViewCell).Style.ForeColor = Color.Red;
				}

                else
                {
                    (objectId as DataGridViewCell).Value = newValue.ToString();
                    (objectId as DataGridViewCell).Style.ForeColor = this.dataGridViewStructure.RowsDefaultCellStyle.ForeColor;
                }
            }


			// Global table update 
			if ((objectId != null) && (newValue != null))
			{
				// An objectId that is not a Label leaves associatedLabel null, which matches no
				// branch. Current and voltage labels get a space and a unit text from resources;
				// for example value 12 on the current label becomes 12, a space and the current
				// unit.
				Label associatedLabel;
				associatedLabel = objectId as Label;
				if (associatedLabel == this.labelTransientCurrentValue)
				{
					this.labelTransientCurrentValue.Text = newValue.ToString() + " " + Properties.Resources.UnityCurrent;
				}
				else if (associatedLabel == this.labelReferenceValue)
				{
					this.labelReferenceValue.Text = newValue.ToString();
					Trace.WriteLine("Monitoring : Kiv : currentReferenceVal ");
					if (currentReferenceVal != null)
					{
						Trace.WriteLine("Monitoring : Kiv : currentReferenceVal is not null ");
						// The new reference text is also stored in the environment reference
						// attribute when SetKernel found it.
						currentReferenceVal.ChangeFromString(this, newValue.ToString());
					}
				}
				else if (associatedLabel == this.labelCurrentRatingValue)
				{
					this.labelCurrentRatingValue.Text = newValue.ToString() +" " + Properties.Resources.UnityCurrent;
				}
				else if (associatedLabel == this.labelSupplyVoltageValue)
                {
                    this.labelSupplyVoltageValue.Text = newValue.ToString() + " " + Properties.Resources.UnityVoltage;
				}
                else if (associatedLabel == this.lblSoftwareValue)
				{

					this.lblSoftwareValue.Text = newValue.ToString();
				}
				else if (associatedLabel == this.labelLinevoltageValue)
                {
                    this.labelLinevoltageValue.Text = newValue.ToString() + " " + Properties.Resources.UnityVoltage;
				}
			}
			
			// Repaints after every notification, including ones that matched no branch.
			this.Refresh();
		}

        /// <summary>
        /// The model brick and the firmware-version attribute must exist, since both results are
        /// dereferenced directly.
        /// </summary>
        private void GetFirmwareVersionAttrib()
        {

            ParametersManagerBrick deviceModelPM = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(ZephyrInformationTopologyPanel.modelPath);

            attributeFirmwareVersion = deviceModelPM.parameterManagerPort.GetAttribute(ZephyrInformationTopologyPanel.attributePathFirmareVersion);

            IElement parentDetails = attributeFirmwareVersion.Parent;
            // The parent is cast directly, so it must be an IParameter.
            IParameter parentIParam = (IParameter)parentDetails;
            IExtendedAttribute controlVersion = parentIParam.GetAttribute("Drive_Firmware Version");
            controlVersion.GetProperty("SupportedValues");
            // Pushes the reference label's current text into the environment attribute, so the
            // stored reference matches what the panel shows at kernel setup; skipped when
            // SetKernel found no attribute.
            if (currentReferenceVal != null)
            {
                currentReferenceVal.ChangeFromString(this, ReferenceValue);

            }

        }





        // get software version from its supported values
        private void GetSoftwareVersionAttrib()
        {
            ParametersManagerBrick deviceModelPM = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(ZephyrInformationTopologyPanel.modelPath);

            // The software version is reached through the firmware-version attribute's parent
            // parameter, where the Drive_Software Version sibling is read.
            attributeSoftware = deviceModelPM.parameterManagerPort.GetAttribute(ZephyrInformationTopologyPanel.attributePathFirmareVersion);

            IElement parentDetails = attributeSoftware.Parent;
            IParameter parentIParam = (IParameter)parentDetails;
            IExtendedAttribute softwareVersion = parentIParam.GetAttribute("Drive_Software Version");

            // A SupportedValues property of another type gives null and skips the pick, leaving
            // softwareVersionTemp unchanged.
            ListOfStringsAttribute supportedUdPVersionList = softwareVersion.GetProperty("SupportedValues") as ListOfStringsAttribute;

            if (supportedUdPVersionList != null)
            {
                IList versionsList = supportedUdPVersionList.AsList();
                // The second entry is taken, so the list needs at least two items; for example
                // entries a, b and c give b, while a one-item list leaves softwareVersionTemp
                // unchanged.
                if ((versionsList != null) && versionsList.Count > 1)
                {
                    softwareVersionTemp = versionsList[1].ToString();
                }
            }

            // The label is set even when no version was picked, showing the previous pick or,
            // before any pick, the field's initial null.
            lblSoftwareValue.Text = softwareVersionTemp;

        }
		#endregion
		#region Code généré par le Concepteur Windows Form

		/// <summary>
		/// Libérer les ressources utilisées.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Owned components are disposed only when disposing is true.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.Windows.Forms.Label labelReferenceValue;
		private System.Windows.Forms.Label labelTransientCurrentValue;
		private System.Windows.Forms.Label labelReference;
		private System.Windows.Forms.Label labelTransientCurrent;
		private System.Windows.Forms.Label labelSupplyVoltageValue;
		private System.Windows.Forms.Label labelCurrentRatingValue;
		private System.Windows.Forms.Label labelSupplyVoltageStarter;
		private System.Windows.Forms.Label labelCurrentRating;
		private System.Windows.Forms.Label labelCharacteristics;
		private System.Windows.Forms.Label labelConfigurations;
		private System.Windows.Forms.Label labelLineVoltage;
		private System.Windows.Forms.Label labelLinevoltageValue;
		private System.Windows.Forms.Label lblSoftwareValue;
		private System.Windows.Forms.Label lblSoftwareVersion;
		private System.Windows.Forms.DataGridView dataGridViewStructure;
		/// <summary>
		/// Columns are added to the grid in this order, so cell indices 0 to 4 in the link code
		/// mean card, reference, serial number, version and vendor name.
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCard;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnReference;
		private System.Windows.Forms.DataGridViewTextBoxColumn SerialNumber;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVersion;
        private DataGridViewTextBoxColumn ColumnVendorName;
		private System.Windows.Forms.Label labelStructure;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZephyrInformationTopologyPanel));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			this.labelReferenceValue = new System.Windows.Forms.Label();
			this.labelTransientCurrentValue = new System.Windows.Forms.Label();
			this.labelReference = new System.Windows.Forms.Label();
			this.labelTransientCurrent = new System.Windows.Forms.Label();
			this.labelSupplyVoltageValue = new System.Windows.Forms.Label();
			this.labelCurrentRatingValue = new System.Windows.Forms.Label();
			this.labelSupplyVoltageStarter = new System.Windows.Forms.Label();
			this.labelCurrentRating = new System.Windows.Forms.Label();
			this.labelCharacteristics = new System.Windows.Forms.Label();
			this.labelConfigurations = new System.Windows.Forms.Label();
			this.labelLineVoltage = new System.Windows.Forms.Label();
			this.labelLinevoltageValue = new System.Windows.Forms.Label();
			this.lblSoftwareValue = new System.Windows.Forms.Label();
			this.lblSoftwareVersion = new System.Windows.Forms.Label();
			this.dataGridViewStructure = new System.Windows.Forms.DataGridView();
			this.ColumnCard = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnReference = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SerialNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnVendorName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.labelStructure = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewStructure)).BeginInit();
			this.SuspendLayout();
			// 
			// labelReferenceValue
			// 
			resources.ApplyResources(this.labelReferenceValue, "labelReferenceValue");
			this.labelReferenceValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelReferenceValue.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelReferenceValue.Name = "labelReferenceValue";
			// 
			// labelTransientCurrentValue
			// 
			resources.ApplyResources(this.labelTransientCurrentValue, "labelTransientCurrentValue");
			this.labelTransientCurrentValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelTransientCurrentValue.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelTransientCurrentValue.Name = "labelTransientCurrentValue";
			// 
			// labelReference
			// 
			resources.ApplyResources(this.labelReference, "labelReference");
			this.labelReference.BackColor = System.Drawing.Color.Transparent;
			this.labelReference.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelReference.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelReference.Name = "labelReference";
			// 
			// labelTransientCurrent
			// 
			resources.ApplyResources(this.labelTransientCurrent, "labelTransientCurrent");
			this.labelTransientCurrent.BackColor = System.Drawing.Color.Transparent;
			this.labelTransientCurrent.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelTransientCurrent.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelTransientCurrent.Name = "labelTransientCurrent";
			// 
			// labelSupplyVoltageValue
			// 
			resources.ApplyResources(this.labelSupplyVoltageValue, "labelSupplyVoltageValue");
			this.labelSupplyVoltageValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelSupplyVoltageValue.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelSupplyVoltageValue.Name = "labelSupplyVoltageValue";
			// 
			// labelCurrentRatingValue
			// 
			resources.ApplyResources(this.labelCurrentRatingValue, "labelCurrentRatingValue");
			this.labelCurrentRatingValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelCurrentRatingValue.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelCurrentRatingValue.Name = "labelCurrentRatingValue";
			// 
			// labelSupplyVoltageStarter
			// 
			resources.ApplyResources(this.labelSupplyVoltageStarter, "labelSupplyVoltageStarter");
			this.labelSupplyVoltageStarter.BackColor = System.Drawing.Color.Transparent;
			this.labelSupplyVoltageStarter.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelSupplyVoltageStarter.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelSupplyVoltageStarter.Name = "labelSupplyVoltageStarter";
			// 
			// labelCurrentRating
			// 
			resources.ApplyResources(this.labelCurrentRating, "labelCurrentRating");
			this.labelCurrentRating.BackColor = System.Drawing.Color.Transparent;
			this.labelCurrentRating.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelCurrentRating.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelCurrentRating.Name = "labelCurrentRating";
			// 
			// labelCharacteristics
			// 
			resources.ApplyResources(this.labelCharacteristics, "labelCharacteristics");
			this.labelCharacteristics.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(181)))), ((int)(((byte)(229)))));
			this.labelCharacteristics.MinimumSize = new System.Drawing.Size(131, 25);
			this.labelCharacteristics.Name = "labelCharacteristics";
			// 
			// labelConfigurations
			// 
			resources.ApplyResources(this.labelConfigurations, "labelConfigurations");
			this.labelConfigurations.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(181)))), ((int)(((byte)(229)))));
			this.labelConfigurations.Name = "labelConfigurations";
			// 
			// labelLineVoltage
			// 
			resources.ApplyResources(this.labelLineVoltage, "labelLineVoltage");
			this.labelLineVoltage.BackColor = System.Drawing.Color.Transparent;
			this.labelLineVoltage.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelLineVoltage.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelLineVoltage.Name = "labelLineVoltage";
			// 
			// labelLinevoltageValue
			// 
			resources.ApplyResources(this.labelLinevoltageValue, "labelLinevoltageValue");
			this.labelLinevoltageValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelLinevoltageValue.MinimumSize = new System.Drawing.Size(158, 25);
			this.labelLinevoltageValue.Name = "labelLinevoltageValue";
			// 
			// lblSoftwareValue
			// 
			resources.ApplyResources(this.lblSoftwareValue, "lblSoftwareValue");
			this.lblSoftwareValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSoftwareValue.MinimumSize = new System.Drawing.Size(158, 25);
			this.lblSoftwareValue.Name = "lblSoftwareValue";
			// 
			// lblSoftwareVersion
			// 
			resources.ApplyResources(this.lblSoftwareVersion, "lblSoftwareVersion");
			this.lblSoftwareVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblSoftwareVersion.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSoftwareVersion.MinimumSize = new System.Drawing.Size(158, 25);
			this.lblSoftwareVersion.Name = "lblSoftwareVersion";
			// 
			// dataGridViewStructure
			// 
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewStructure.AllowUserToAddRows = false;
			this.dataGridViewStructure.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewStructure.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.dataGridViewStructure.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridViewStructure.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridViewStructure.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridViewStructure.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dataGridViewStructure.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewStructure.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewStructure.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewStructure.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnCard,
            this.ColumnReference,
            this.SerialNumber,
            this.ColumnVersion,
            this.ColumnVendorName});
			resources.ApplyResources(this.dataGridViewStructure, "dataGridViewStructure");
			this.dataGridViewStructure.EnableHeadersVisualStyles = false;
			this.dataGridViewStructure.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
			this.dataGridViewStructure.MultiSelect = false;
			this.dataGridViewStructure.Name = "dataGridViewStructure";
			this.dataGridViewStructure.ReadOnly = true;
			this.dataGridViewStructure.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
			this.dataGridViewStructure.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.dataGridViewStructure.RowHeadersVisible = false;
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
			dataGridViewCellStyle5.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
			dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewStructure.RowsDefaultCellStyle = dataGridViewCellStyle5;
			// 
			// ColumnCard
			// 
			this.ColumnCard.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.ColumnCard, "ColumnCard");
			this.ColumnCard.Name = "ColumnCard";
			this.ColumnCard.ReadOnly = true;
			// 
			// ColumnReference
			// 
			this.ColumnReference.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.ColumnReference, "ColumnReference");
			this.ColumnReference.Name = "ColumnReference";
			this.ColumnReference.ReadOnly = true;
			// 
			// SerialNumber
			// 
			this.SerialNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.SerialNumber, "SerialNumber");
			this.SerialNumber.Name = "SerialNumber";
			this.SerialNumber.ReadOnly = true;
			// 
			// ColumnVersion
			// 
			this.ColumnVersion.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.ColumnVersion, "ColumnVersion");
			this.ColumnVersion.Name = "ColumnVersion";
			this.ColumnVersion.ReadOnly = true;
			// 
			// ColumnVendorName
			// 
			this.ColumnVendorName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnVendorName, "ColumnVendorName");
			this.ColumnVendorName.Name = "ColumnVendorName";
			this.ColumnVendorName.ReadOnly = true;
			// 
			// labelStructure
			// 
			resources.ApplyResources(this.labelStructure, "labelStructure");
			this.labelStructure.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(181)))), ((int)(((byte)(229)))));
			this.labelStructure.MinimumSize = new System.Drawing.Size(131, 25);
			this.labelStructure.Name = "labelStructure";
			// 
			// ZephyrInformationTopologyPanel
			// 
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.labelStructure);
			this.Controls.Add(this.dataGridViewStructure);
			this.Controls.Add(this.lblSoftwareValue);
			this.Controls.Add(this.lblSoftwareVersion);
			this.Controls.Add(this.labelLinevoltageValue);
			this.Controls.Add(this.labelLineVoltage);
			this.Controls.Add(this.labelConfigurations);
			this.Controls.Add(this.labelReferenceValue);
			this.Controls.Add(this.labelCurrentRatingValue);
			this.Controls.Add(this.labelReference);
			this.Controls.Add(this.labelTransientCurrentValue);
			this.Controls.Add(this.labelSupplyVoltageValue);
			this.Controls.Add(this.labelCurrentRating);
			this.Controls.Add(this.labelTransientCurrent);
			this.Controls.Add(this.labelCharacteristics);
			this.Controls.Add(this.labelSupplyVoltageStarter);
			this.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.Name = "ZephyrInformationTopologyPanel";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewStructure)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
