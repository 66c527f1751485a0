/*
 * Answers the compatibility check with a fixed Passed result and ignores its arguments; the owner
 * must be a SystemDeviceBrick.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;

namespace ZephyrSystemServices.Common
{
    public class CheckCompatibilityData : SynchronousService
    {

        readonly SystemDeviceBrick systemDeviceBrick;


        public CheckCompatibilityData(IArchitectureElement serviceOwner) : base("CheckCompatibilityData", (IServiceOwner)serviceOwner)
        {
            // The cast throws InvalidCastException if the owner is not a SystemDeviceBrick.
            systemDeviceBrick = (SystemDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {

            return new object[] { RENLAVO.SysDev.System.CompatibilityTestResult.Passed };
        }

    }
}
