using ArchitectureLayer.Services;
using ATS48DriveV1Services.Common;
using RENLAVO.SysDev;
using System;


namespace ATS48DriveV1Services.Command
{
    class CommandDisconnectService : CommandBaseService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="serviceOwner">parent</param>
        public CommandDisconnectService(IServiceOwner serviceOwner)
            : base("DisconnectCommandService", serviceOwner)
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
                    result = this.SendCommandInactiveReq();
                    // A failed request releases the communication and returns { false } at once.
                    if (!result)
                    {
                        ReleaseCommunication();
                        return new Object[] { false };
                    }
                }

                ReleaseCommunication();
            }
            return new Object[] { result };
        }
        #endregion
    }
}
