/*
 * Compatibility check that never compares anything: whatever the arguments, DoExecute returns a
 * one-element array holding CompatibilityTestResult.Unable_To_Compare.
 */
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.System;

namespace ATS48SystemServices.Common
{
    public class CheckCompatibilityData : SynchronousService
    {
        private readonly SystemDeviceBrick systemDeviceBrick;

        public CheckCompatibilityData(IArchitectureElement serviceOwner) : base("CheckCompatibilityData", (IServiceOwner)serviceOwner)
        {
            this.systemDeviceBrick = (SystemDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The arguments are ignored, and the owner brick stored in the constructor is not
            // consulted.
            return new object[] { CompatibilityTestResult.Unable_To_Compare };
        }
    }    
}
