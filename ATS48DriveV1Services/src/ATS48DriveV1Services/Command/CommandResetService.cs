/*
 * Reset service: DoExecute opens communication, checks the connection, sends the base-class reset
 * request and releases communication, then returns a one-element array holding the send result.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ATS48DriveV1Services.Common;
using RENLAVO.SysDev;
using System;

namespace ATS48DriveV1Services.Command
{
    [DefaultService(true)]
    class CommandResetService : CommandBaseService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="serviceOwner">parent</param>
        public CommandResetService(IServiceOwner serviceOwner)
            : base("ResetCommandService", serviceOwner)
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
                    // The reset request reads CMD and writes 0x9012 only if CMD differs from it.
                    // It then sets bits 12, CMD_RESET_DEFAUT and 4 on the value first read and
                    // writes that.
                    result = this.SendResetCommand();
                }

                ReleaseCommunication();
            }
            return new Object[] { result };
        }
        #endregion
    }
}
