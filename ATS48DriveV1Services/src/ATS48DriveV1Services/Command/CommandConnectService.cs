/*
 * Connect command: it opens communication and checks the connection status. When the check passes
 * and a communication service exists, it reads the device's default command from the 'CMI'
 * register and sends it as the active command request. The returned array holds true only when
 * both the read and the send succeed, and communication is released on every path that passes the
 * status check.
 */
using ParametersManager.Valorizations.Parameters;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ATS48DriveV1Services.Properties;

namespace ATS48DriveV1Services.Command
{
    class CommandConnectService : CommandBaseService
    {
        public CommandConnectService(IServiceOwner serviceOwner)
            : base("ConnectCommandService", serviceOwner)
        {           
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Stays false when the status check fails or no communication service is available.
            bool result = false;
            InitCommunication();
            
            if (CheckConStatus())
            {
                if (communicationService != null)
                {
                    // Read the register to know the default command
                    ushort defaultCommand = 0;
                    result = transfertTool.ReadParameter("CMI", ref defaultCommand);
                    // A failed read releases the communication and returns { false } at once, skipping
                    // the send.
                    if (!result) {
                        ReleaseCommunication();
                        return new object[] { false };
                    }
                    result = SendCommandActiveReq(defaultCommand);
                    if (!result) {
                        ReleaseCommunication();
                        return new object[] { false };
                    }

                }
                ReleaseCommunication();
            }
            return new object[] { result };
        }
    }
}
