using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using GUILibraryInterfaces.DialogBox;
using ZephyrFactorySettings;

namespace ZephyrFunctionTools
{
    /// <summary>The result of the factory settings (the panel FactorySettingsResultId): its message and image above OK.</summary>
    public class ZephyrFactorySettingsResult : PSDialogBoxStandard
    {
        private readonly PictureBox pictureBox = new PictureBox { Dock = DockStyle.Left, Width = 48, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Label labelMessage = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };

        public ZephyrFactorySettingsResult()
        {
            Size = new Size(360, 120);
            Controls.Add(labelMessage);
            Controls.Add(pictureBox);
            labelMessage.BringToFront();
        }

        /// <summary>{ message, image }.</summary>
        public override void SetUserData(params object[] userData)
        {
            labelMessage.Text = (string)userData[0];
            pictureBox.Image = (Image)userData[1];
        }

        /// <summary>Shows the panel through the function manager, given { message, image }; returns when it is closed.</summary>
        public static object[] ShowModal(IKernel kernel, object[] modalParam)
        {
            return kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(Constants._FunctionManagerBrickPath).DisplayComplexDialogBox(Constants._FactorySettingsResultId, modalParam);
        }
    }
}
