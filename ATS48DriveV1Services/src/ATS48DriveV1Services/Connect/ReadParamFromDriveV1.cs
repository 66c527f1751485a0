using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using ATS48DriveV1Services.Common;

namespace ATS48DriveV1Services.Connect
{
    /// <summary>
    /// A service that allows to read the synchronized parameters from the drive.
    /// </summary>
    [DefaultService(true)]
    public class ReadParamFromDriveV1 : TransfertService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadParamFromDriveV1"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public ReadParamFromDriveV1(IDeviceBrick serviceOwner)
            : base("ReadSynchronizedParameter", serviceOwner)
        { 
            
        }

        /// <summary>
        /// Gets the system device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        private static SystemDeviceBrick GetSystemDevice(IDeviceBrick device)
        {
            // Walks up to the root device. The cast throws InvalidCastException if the root is not
            // a SystemDeviceBrick.
            IDeviceBrick result = device;
            while (result.ParentDevice != null)
            {
                result = result.ParentDevice;
            }

            return (SystemDeviceBrick)result;
        }

        /// <summary>
        /// Executes device service operation.
        /// </summary>
        /// <param name="arguments">Optional arguments for service execution.</param>
        /// <returns>
        /// Operation return value.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // No read is performed here; the service always reports success.
            object[] result = new object[1];
            result[0] = true;

            return result;
        }
    }
}
