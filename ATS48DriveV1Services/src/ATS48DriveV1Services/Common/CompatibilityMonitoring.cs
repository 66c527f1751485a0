using ParametersManager.MarkupPublicInterfaces;
using RENLAVO.SysDev;
using ParametersManager.Valorizations;
using RENLAVO.SysDev.Architecture;
using Linker;
using ParametersManager.Valorizations.Attributes;
using ATS48ParameterManager;

namespace ATS48DriveV1Services.Common
{
    /// <summary>
    /// Stores the configuration version read on the device in the device model.
    /// </summary>
    class CompatibilityMonitoring : ILinkerOwner
    {
        /// <summary>
        /// The path of the current device drive in the Device Model
        /// </summary>
        private const string PATH_CURRENT_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";
        /// <summary>
        /// The path of the drive brick
        /// </summary>
        public const string BRICK_PATH = "ATS48#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// VGP code relative to the remote device
        /// </summary>
        private const string ATTRIBUTE_DRIVE_VGP = "ATB#Drive_VGP";
        
        /// <summary>
        /// Current Drive Device
        /// </summary>
        private DeviceBrick currentDevice;
        /// <summary>
        /// The parameters manager linker
        /// </summary>
        private ILinker PMLinker;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="currentDevice">the current device</param>
        public CompatibilityMonitoring(DeviceBrick currentDevice)
        {
            this.currentDevice = currentDevice;
        }

        /// <summary>
        /// Save the result of online reading of the conf GP version on the device.
        /// </summary>
        public void SaveConfGPVersion()
        {
            // Climbs to the root brick. The self-parent check stops the loop on a brick that is
            // its own parent.
            IDeviceBrick DriveBrick = this.currentDevice;

            //searching for the root parent
            while ((DriveBrick.ParentDevice != null) && (DriveBrick.ParentDevice != DriveBrick))
            {
                DriveBrick = DriveBrick.ParentDevice;
            }
            // The root must be a DeviceBrick, otherwise this cast throws InvalidCastException.
            DeviceBrick RootDevice = (DeviceBrick)DriveBrick;

            // The full path ends with "PRM#Drive_Identification|ATB#Drive_VGP". Nothing is written
            // when the attribute is missing.
            IAttribute attr = RootDevice.parametersManager.GetAttribute(PATH_CURRENT_DRIVE_IDENTIFICATION + ATTRIBUTE_DRIVE_VGP);
            if (attr != null)
            {
                // VGP is read from the current device's parameter manager, which must implement
                // IATS48ParameterManagerPort, but it is stored in the root's model.
                attr.ChangeFromString(this, ((IATS48ParameterManagerPort)currentDevice.parametersManager).GetValueAsString("VGP"));
            }
        }

        public void LaunchCompatibilityMonitoring()
        {
            
        }

        #region ILinkerOwner
        public void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }
        #endregion
    }
}
