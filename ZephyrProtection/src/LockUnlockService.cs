using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace ZephyrProtection
{
    /// <summary>
    /// Function service that locks an unlocked drive or unlocks a locked one. Its ProtectionManager is made
    /// with the drive, so the lock state follows the drive's Cod from the start.
    /// </summary>
    public class LockUnlockService : RENLAVO.SysDev.Device.FunctionService
    {
        public const string _FunctionModelId = "LockUnlockService";
        private readonly ProtectionManager protectionManager;

        public LockUnlockService(IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _FunctionModelId, serviceOwner)
        {
            protectionManager = new ProtectionManager((IDeviceBrick)serviceOwner);
        }

        protected override bool ExecuteFunction()
        {
            return protectionManager.ExecuteLockUnlockFunction(true);
        }
    }
}
