/*
 * Coast-stop service: DoExecute opens communication and, when the connection check passes and a
 * communication service exists, sends the base-class freewheel request. That request clears
 * preheating, writes CMD with the freewheel bit cleared, then writes CMD again with the stop and
 * freewheel bits set.
 */
using ArchitectureLayer.Services;
using ATS48DriveV1Services.Common;
using RENLAVO.SysDev;
using System;
using ArchitectureLayer.Architecture.Attributes;

namespace ATS48DriveV1Services.Command
{
    class CommandCoastStopService : CommandBaseService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="serviceOwner">parent</param>
        public CommandCoastStopService(IServiceOwner serviceOwner)
            : base("CoastStopCommandService", serviceOwner)
        {
        }

        #region Service entry point
        /// <summary>
        /// Service entry point invoked by communications middleware
        /// </summary>
        /// <param name="arguments">service parameters</param>
        protected override object[] DoExecute(params Object[] arguments)
        {
            bool result = false;
            this.InitCommunication();

            if (this.CheckConStatus())
            {
                if (this.communicationService != null)
                {
                    result = this.SendFreewheelCommand();
                }

                // Release runs whenever the connection check passed, even if no communication
                // service was obtained.
                ReleaseCommunication();
            }
            return new Object[] { result };
        }
        #endregion
    }
}
