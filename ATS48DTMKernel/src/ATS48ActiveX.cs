using System.Runtime.InteropServices;

namespace ATS48DTM.Kernel
{
	/// <summary>
    /// ATS48 ActiveX
    /// </summary>
    [Guid("A2635F31-7ED4-435E-95B7-E5C23FE91625"), ComVisible(true), ProgId("ATS48.ActiveX"), ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class ATS48ActiveX : TechnologicalKernel.Functions.HMIActiveX
	{
	}
}
