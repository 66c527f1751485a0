using ParametersManager.Valorizations.Parameters;
using ArchitectureLayer.Services;

namespace ZephyrDriveV1Services.Command
{
    /// <summary>
    /// Link CommandBaseService
    /// </summary>
    class CommandConnectService : CommandBaseService
    {
        /// <summary>
        /// Constructor of CommandConnectService
        /// </summary>
        /// <param name="serviceOwner">The owner of the service</param>
        public CommandConnectService(IServiceOwner serviceOwner)
            : base("ConnectCommandService", serviceOwner)
        {

        }
        /// <summary>
        /// Automatic service implement 
        /// </summary>
        /// <param name="arguments">Service parameters</param>
        /// <returns>Execution status</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = false;
            GetCtrLParameters();
            ushort value = 0;

            if (value == 0)
            {
                value = 1;
                // Writes 1 to the control parameter. ctrlParam is set to 1 below only when this
                // write reports success.
                result = WriteCommand(iParameterCtrL, value);
            }
            else
            {
                result = true;
            }
            if (result)
            {
                // result is not used anymore but still true value by default may be used by observers
                ctrlParam.ChangeFrom(this, 1);
            }
            // The caller receives a one-element array holding the write result.
            return new object[] { result };
        }

    }
}
