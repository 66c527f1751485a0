using System.Runtime.InteropServices;

namespace Lexium26DTM.Kernel
{
	/// <summary>
    /// Lexium26 ActiveX
    /// </summary>
    [Guid("7B3F6272-EC5A-4bd3-8D16-8170F07217DD"), ComVisible(true), ProgId("Lexium26.ActiveX"), ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class Lexium26ActiveX : TechnologicalKernel.Functions.HMIActiveX
	{
		
	}
}
