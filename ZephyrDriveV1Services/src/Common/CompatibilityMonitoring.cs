using RENLAVO.SysDev.Architecture;
using Linker;
using ParametersManager.Valorizations.Attributes;
namespace ZephyrDriveV1Services.Common
{
    class CompatibilityMonitoring : ILinkerOwner
    {
        #region Constants
        private const string PATH_CURRENT_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";
        public const string _VGPPath = "MDL#DeviceParameters|CFG#RAM|PRM#VGP|ATB#Value";
        public const string BRICK_PATH = "ATS22#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string ATTRIBUTE_DRIVE_VGP = "ATB#Drive_VGP";

        public const string _VFDPath = "MDL#DeviceParameters|CFG#RAM|PRM#VFD|ATB#Value";

        #endregion

        #region Attributes
        private DeviceBrick currentDevice; 
        private Linker.ILinker PMLinker;
        #endregion

        #region Public Methods

        public CompatibilityMonitoring(DeviceBrick currentDevice)
        {
            this.currentDevice = currentDevice;
        }

        /// <summary>
        /// Copies the VGP value of the current device into the drive identification of the root device.
        /// </summary>
        public void SaveConfGPVersion()
        {
            // The source is this device's RAM VGP value. The target is Drive_VGP under the drive
            // identification of the topmost device.
            IAttribute vgpTemp = currentDevice.parametersManager.GetAttribute(_VGPPath);
            IDeviceBrick brick = currentDevice;
            // Stops at a null parent or at a device that is its own parent, so a self-referencing
            // root cannot loop forever.
            while (brick.ParentDevice != null && brick.ParentDevice != brick)
            {
                brick = brick.ParentDevice;
            }
            // The topmost device must be a DeviceBrick, or the cast throws.
            DeviceBrick deviceBrick = (DeviceBrick)brick;
            // The joined path ends in "PRM#Drive_Identification|ATB#Drive_VGP".
            IAttribute vgp = deviceBrick.parametersManager.GetAttribute(PATH_CURRENT_DRIVE_IDENTIFICATION + ATTRIBUTE_DRIVE_VGP);
            // If either attribute is missing, nothing is copied and no error is raised.
            if (vgpTemp != null && vgp != null)
            {
                vgp.ChangeFromString(this, vgpTemp.AsString());
            }
        }

        public void LaunchCompatibilityMonitoring()
        {
        }

        #region ILinkerOwner implementation
        /// <summary>
        /// This method is called when a linked parameter has changed.
        /// </summary>
        /// <param name="objectId">UID of the PM attribute object or the service which has changed.</param>
        /// <param name="newValue">New value of the linked data if it is a PM attribute, or the results of the service in case of a service.</param>
        public void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {

        }

        #endregion

        #endregion
    }
}
