/*
 * Sends the motor-switching command through the base command service. DoExecute opens
 * communication, calls SendMotorSwitchingCommand only when the connection check passes and a
 * communication service exists, and releases communication after a passed check. The outcome is
 * boxed in a one-element array, false when no command was sent.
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
    class CommandMotor2Service : CommandBaseService
    {
        #region Constructor
        public CommandMotor2Service(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base("Motor2CommandService", serviceOwner)
        {
        }
        #endregion

        #region Public methods

        protected override Object[] DoExecute(params Object[] arguments)
        {
            bool flag = false;

            InitCommunication();
            if (CheckConStatus())
            {
                if (communicationService != null)
                {
                    flag = SendMotorSwitchingCommand();
                }

                ReleaseCommunication();
            }

            return new Object[1] { flag };
        }
        #endregion
    }
}
