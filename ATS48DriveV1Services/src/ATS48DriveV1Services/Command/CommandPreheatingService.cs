/*
 * Sends the preheating command in the same open, check, send and release order as the other
 * command services. SendPreheatingCommand runs only when the connection check passes and a
 * communication service exists, and the one-element result array holds false if nothing was sent.
 */
using System;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ATS48DriveV1Services.Command
{
    class CommandPreheatingService : CommandBaseService
    {
        private IAttribute preheatingStateAtt;

        #region Constructor
        public CommandPreheatingService(IServiceOwner serviceOwner)
            : base("PreheatingCommandService", serviceOwner)
        {
        }
        #endregion

        #region Public methods

        protected override object[] DoExecute(params object[] arguments)
        {
            bool flag = false;

            InitCommunication();

            if (CheckConStatus())
            {
                if (communicationService != null)
                {
                    flag = SendPreheatingCommand();
                }

                ReleaseCommunication();
            }

                return new Object[1] { flag };
        }
        #endregion
    }
}
