using System;
using System.ComponentModel;
using System.Windows.Forms;

using GUILibrary.Controls.WindowsForms;
using GUILibrary.Parameters;
using GUILibraryInterfaces.Common.PropertyModel;

namespace ATS48OperatePanel
{
    /// <summary>
    /// Spin buttons that only report presses: the up and down overrides never call the base
    /// implementation, so any value change is left to whoever handles OnIncrement or OnDecrement.
    /// </summary>
    public class SpinEditExt : PSSpinEdit
    {
        #region Events and Delegates

        /// <summary>
        /// Gets or sets the event handler that raises when the UpButton is clicked.
        /// </summary>
        /// <value>The on increment.</value>
        public EventHandler<EventArgs<string>> OnIncrement { get; set; }

        /// <summary>
        /// Gets or sets the event handler that raises when the DownButton is cliked.
        /// </summary>
        /// <value>The on decrement.</value>
        public EventHandler<EventArgs<string>> OnDecrement { get; set; }
        #endregion

        /// <summary>
        /// Overrides the Up button and performs a predefined action
        /// </summary>
        public override void UpButton()
        {
            // Nothing happens when no handler is set, because the base step is not run here
            // either.
            if (OnIncrement != null)
            {
                // The arguments are null, so handlers must not read e; SpinEditControl reads the
                // text box instead.
                OnIncrement(this, null);
            }
        }

        /// <summary>
        /// Overrides the Down button and performs a predefined action
        /// </summary>
        public override void DownButton()
        {
            if (OnDecrement != null)
            {
                OnDecrement(this, null);
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion


    }
}
