namespace ZephyrDriveV1Services.Command
{
    using ArchitectureLayer.Services;
    using DD.FM.Architecture;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Valorizations;

    /// <summary>
    /// Command line Command Disconnect service implement
    /// </summary>
    internal class CommandDisconnectService : CommandBaseService
    {
       #region Members
        private readonly FunctionsManagerBrick functionManager;
        private readonly IDeviceBrick deviceBrick;
        private bool isShown = false;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandDisconnectService"/> class.
        /// </summary>
        /// <param name="serviceOwner">The device that asks to disconnect.</param>
        public CommandDisconnectService(IServiceOwner serviceOwner)
            : base(CommandConstants.DISCONNECT_COMMAND_SERVICE_ID, serviceOwner)
        {
           
            // serviceOwner must be an IDeviceBrick, otherwise the cast throws
            // InvalidCastException.
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionManager = deviceBrick.Kernel.ElementsProvider
                .GetElement<FunctionsManagerBrick>("ATS22#FunctionModule#FunctionModule.DD.UserFunctions");
           
        }
        #endregion

        #region Override 


        /// <summary>
        /// This service executes the command service. 
        /// </summary>
        /// <param name="arguments">None</param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = false;
            // Resolves iParameterCtrL and ctrlParam, which both the write and the local update
            // below use.
            GetCtrLParameters();
            // Writing 0 clears every command bit in the word, d0 included.
            result = WriteCommand(iParameterCtrL, 0);
            if (result == true)
            {
                // The local CtrL value is set to 0 only after a successful write, so it mirrors
                // the drive.
                ctrlParam.ChangeFrom(this, 0);
            }

            return new object[] { result };
        }
        #endregion
    }
}
