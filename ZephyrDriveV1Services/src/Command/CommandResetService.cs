/*
 * Registers a default service that, when executed, writes a fixed command through the base class's
 * WriteCommand and returns only its success flag in a one-element array.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace ZephyrDriveV1Services.Command
{
    [DefaultService(true)]
    class CommandResetService : CommandBaseService
    {
        #region Constructor

        public CommandResetService(IServiceOwner serviceOwner)
            :base("ResetCommandService", serviceOwner)
        {
        }
        #endregion

        #region Override base service

        protected override object[] DoExecute(params object[] arguments)
        {
            bool returnBool = false;
            ushort command = 8;
            // The code is sent as its decimal text, not as raw bytes.
            returnBool = WriteCommand(command.ToString());
            return new object[] { returnBool };
        }
        #endregion
    }
}
