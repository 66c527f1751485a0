/*
 * Hosts a model viewer that shows the parameters-manager ports supplied by the simulator brick.
 * SetPropertyValue receives the port list and change notices. BuildLayout marks the panel
 * displayed and loads the list into the viewer only when a list is set and a change is pending.
 * DestroyLayout marks the panel hidden, and Unload releases the viewer's models.
 */
using System.Windows.Forms;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.UserInterface;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces;
using ArchitectureLayer.HMI;
using ParametersManager.Model;
using ParametersManager.Architecture;
using System.Drawing;
using ModelViewerControl;
using ArchitectureLayer.Services;
using System.Collections.Generic;

namespace Simulator
{
	class SimulatorFunctionalPanel : FunctionalPanel
    {
		#region Private Types

		#endregion


		#region Private Attributes

		private ModelViewerControl.ModelViewerControl modelViewerControl;
		private bool isDisplayed = false;
		private List<IParametersManagerPort> parametersManagerPorts;
		/// <summary>
		/// Starts true so the first BuildLayout after a list arrives loads it.
		/// </summary>
		private bool bParametersManagerPortsHasChanged = true;
        #endregion

        #region public Enum

        #endregion

        #region public Constants

        #endregion

        #region public events

        #endregion
		public SimulatorFunctionalPanel()
        {
            InitializeComponent();

			((UserScreen)this.modelViewerControl).Initialize((GraphicalService)null);
		}

		/// <summary>
		/// While the panel is hidden, only the flag is set; the reload waits for the next
		/// BuildLayout.
		/// </summary>
		void ParametersManagerPortsHasChanged()
		{
			bParametersManagerPortsHasChanged = true;

			if (isDisplayed)
				BuildLayout((string)null);
		}

		public override void BuildLayout(string context)
		{
			base.BuildLayout(context);
			// Control displayed (settings loaded)
			isDisplayed = true;  

			if (parametersManagerPorts != null && bParametersManagerPortsHasChanged)
			{
				this.modelViewerControl.LoadAllPM(parametersManagerPorts);
				bParametersManagerPortsHasChanged = false;
			}
		}

		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			switch (propertyName)
			{
				case ("ParametersManagerPorts"):
					parametersManagerPorts = (List<IParametersManagerPort>)propertyValue;
					break;
				// The property value is ignored; any set counts as a change notice.
				case ("ParametersManagerPortsHasChanged"):
					ParametersManagerPortsHasChanged();
					break;
				default:
					// Base set fields
					base.SetPropertyValue(propertyName, propertyValue);
					break;
			}
		}

		public override void DestroyLayout()
		{                                    
			base.DestroyLayout();          
			
			// Control hidden (settings unloaded)
			isDisplayed = false;		
		}

		/// <summary>
		/// Releases the viewer's models and drops the port list before the base unload runs.
		/// </summary>
		public override void Unload()
		{
			if (modelViewerControl != null)
				modelViewerControl.ReleaseAllPM();
			parametersManagerPorts = null;

			base.Unload();

		}
		private void InitializeComponent()
		{
			this.modelViewerControl = new ModelViewerControl.ModelViewerControl();
			this.SuspendLayout();
			// 
			// modelViewerControl
			// 
			this.modelViewerControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.modelViewerControl.Location = new System.Drawing.Point(0, 0);
			this.modelViewerControl.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.modelViewerControl.Name = "modelViewerControl";
			this.modelViewerControl.Size = new System.Drawing.Size(1165, 622);
			this.modelViewerControl.TabIndex = 0;
			// 
			// SimulatorFunctionalPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.Controls.Add(this.modelViewerControl);
			this.Name = "SimulatorFunctionalPanel";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
			this.Size = new System.Drawing.Size(1165, 622);
			this.ResumeLayout(false);

		}
	}
}
