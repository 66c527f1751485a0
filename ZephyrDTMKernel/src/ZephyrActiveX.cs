using System.Runtime.InteropServices;

namespace ZephyrDTM.Kernel
{
	/// <summary>
    /// Zephyr ActiveX
    /// </summary>
    [Guid("CFE012F5-65FB-4CFF-89F4-01BEF8A6D9C0"), ComVisible(true), ProgId("ATS22.ActiveX"), ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class ZephyrActiveX : TechnologicalKernel.Functions.HMIActiveX
	{
	}
}
