using DD.FM.Architecture;
using KernelInterfaces.Architecture;

namespace Simulator
{
    public partial class SimulatorBrick
    {
		/// <summary>
		/// The functional port of the function manager brick found by PrepareToInitialize, or null when
		/// there is no such brick or it has no port.
		/// </summary>
		private IFunctionalPort GetFunctionMangerFunctionalPort()
		{
			FunctionsManagerBrick functionsManager = functionManagerBrick as FunctionsManagerBrick;
			return functionsManager == null ? null : functionsManager.functionsManagerPort;
		}
    }
}
