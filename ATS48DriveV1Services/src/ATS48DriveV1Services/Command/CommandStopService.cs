/*
 * Stop command: once the connection status check passes, it opens communication and reads the
 * running-state attribute of the environment model. It sends a run/stop command with true only
 * when the drive reports running, then releases communication. The returned array holds false when
 * the check fails, the drive is idle or the send fails.
 */
using System;
using ParametersManager.Valorizations.Parameters;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ATS48DriveV1Services.Properties;


namespace ATS48DriveV1Services.Command
{
    class CommandStopService : CommandBaseService
    {
        private IAttribute localStop;

        public CommandStopService(IServiceOwner serviceOwner)
            : base("StopCommandService", serviceOwner)
        {
            SetLiBit();
        }

        /// <summary>
        /// Looks the attribute up only while the field is null, so later calls keep the first
        /// lookup.
        /// </summary>
        private void SetLiBit() {
            if (localStop == null) {
                localStop = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state");
            } 
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = false;
            if (CheckConStatus())
            {
                InitCommunication();
                IAttribute running;
                running = (IAttribute)systemDevice.ExtraDataParametersManager.GetElement("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state");
                if (running.AsBoolean())
                {
                    result = SendRunStopCommand(true);
                }
                ReleaseCommunication();
            }
            return new object[] { result };
        }
    }
}
