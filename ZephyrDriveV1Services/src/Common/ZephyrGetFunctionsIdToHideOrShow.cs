using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace ZephyrDriveV1Services.Common
{
    /// <summary>
    /// Service that returns the function ids to keep and the ids to hide for a context phase.
    /// </summary>
    class ZephyrGetFunctionsIdToHideOrShow : SynchronousService
    {
         /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner</param>
        public ZephyrGetFunctionsIdToHideOrShow(IServiceOwner serviceOwner)
            : base("GetFunctionsIdToHideOrShow", serviceOwner)
        {
            // The cast throws if the owner is not a DeviceBrick.
            DeviceBrick currentDevice = (DeviceBrick)serviceOwner;
        }

        /// <summary>
        /// Execution of the service.
        /// </summary>
        /// <param name="arguments">The arguments of the service.</param>
        /// <returns>The function ids to keep and the function ids to hide.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // arguments[0] must be an FdtDtmContextPhase, or the cast throws.
            FdtDtmContextPhase phase = (FdtDtmContextPhase)arguments[0];

            string[] idToKeep = new string[0];
            string[] idToHide = new string[0];
           
            // Only Configuration hides anything. Every other phase gets two empty arrays. The
            // result holds the keep list first and the hide list second.
            switch (phase)
            {
                case FdtDtmContextPhase.Configuration:
                    idToKeep = new string[0];
                    idToHide = new string[] { "SetFactorySettings","SetMacroConfigurations" };
                    break;
                            
            }
            return new object[] { idToKeep, idToHide };
        }

    }
}
