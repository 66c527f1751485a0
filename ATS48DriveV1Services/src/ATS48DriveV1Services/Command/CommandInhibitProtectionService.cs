/*
 * Sends the inhibit-protection command to the connected drive. DoExecute opens communication, and
 * only if the connection check passes and a communication service exists does it read a boolean
 * inhibit state and pass it to SendInhibitFaultCommand. Communication is released whenever the
 * check passed, and the outcome comes back as a one-element array.
 */
using System;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using ATS48ParameterManager;
using ParametersManager.Valorizations;


namespace ATS48DriveV1Services.Command
{
    class CommandInhibitProtectionService : CommandBaseService
    {
        private IAttribute inhibitStateAtt;

        #region Constructor
        public CommandInhibitProtectionService(IServiceOwner serviceOwner)
            : base("InhibitProtectionCommandService", serviceOwner)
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
                    // The attribute is looked up on the first call only and cached in the field;
                    // later calls reuse it.
                    if (inhibitStateAtt == null)
                        inhibitStateAtt = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_InhibitState|ATB#command.state");
                    flag = SendInhibitFaultCommand(inhibitStateAtt.AsBoolean());
                }

                ReleaseCommunication();
            }

            // Holds false when the connection check failed or no communication service was
            // present.
            return new Object[1] { flag };
        }
        #endregion
    }
}
