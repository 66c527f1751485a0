using System;
using System.Drawing;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;

namespace ZephyrFunctionTools
{
    /// <summary>
    /// A "please wait" box over the main window while a function works on the device. It shows the
    /// current operation of the status bar and stays open until the function closes it.
    /// </summary>
    public class PleaseDialogBoxManager
    {
        private const string CURRENTOPERATION_LABEL = @"MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        private readonly DeviceBrick deviceBrick;
        private Form waitDialogBox;

        public PleaseDialogBoxManager(DeviceBrick deviceBrick)
        {
            this.deviceBrick = deviceBrick;
        }

        public void LaunchWaitDialogBox()
        {
            string operation = deviceBrick.GetRootDevice().ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL).AsString();
            OnMainWindowThread(main =>
            {
                waitDialogBox = new Form { FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(300, 80) };
                waitDialogBox.Controls.Add(new Label { Text = operation, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                waitDialogBox.Show(main);
            });
        }

        public void CloseWaitDialogBox()
        {
            OnMainWindowThread(main => waitDialogBox.Close());
        }

        /// <summary>The function runs on its own thread: the box belongs to the main window's thread, when there is one.</summary>
        private static void OnMainWindowThread(Action<Form> action)
        {
            Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (main != null && main.InvokeRequired)
                main.Invoke(action, main);
            else
                action(main);
        }
    }
}
