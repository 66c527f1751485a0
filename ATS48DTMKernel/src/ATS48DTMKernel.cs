/*
 * A COM-visible DTM wrapper that tells its base class which ActiveX control to host, by GUID and
 * ProgId, plus its application id and archive list.
 */
using System.Runtime.InteropServices;

namespace ATS48DTM.Kernel
{
	[Guid("335C4644-1D3A-4AFB-B2C4-BC70AFD9F535"), ComVisible(true), ProgId("ATS48")]
	public class ATS48DTMKernel : TechnologicalKernel.DtmCore.DtmWrapper
	{
		public override string GetActiveXGuid()
		{
			// Must match the Guid on ATS48ActiveX, as the ProgId below must match its ProgId.
			return "A2635F31-7ED4-435E-95B7-E5C23FE91625";
		}

        public override string GetActiveXProgId()
        {
            return "ATS48.ActiveX";
        }

		protected override string GetAppId()
		{
			return "ATS48";
		}

		protected override object[] GetArchiveList()
		{
			return new object[] { false, "data.zip" };
		}
	}
}
