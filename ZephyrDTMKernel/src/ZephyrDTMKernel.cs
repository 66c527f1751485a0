/*
 * Exposes the ATS22 device kernel to COM, overriding the DtmWrapper hooks that name its ActiveX
 * class, application id and archive list.
 */
using System.Runtime.InteropServices;

namespace ZephyrDTM.Kernel
{
	[Guid("1D471C05-2EA2-459C-BD8F-A388C6608135"), ComVisible(true), ProgId("ATS22")]
	public class ZephyrDTMKernel : TechnologicalKernel.DtmCore.DtmWrapper
	{
		/// <summary>
		/// Returns the same Guid as on ZephyrActiveX, and GetActiveXProgId the same ProgId, so
		/// change both together.
		/// </summary>
		public override string GetActiveXGuid()
		{
			return "CFE012F5-65FB-4CFF-89F4-01BEF8A6D9C0";
		}

        public override string GetActiveXProgId()
        {
            return "ATS22.ActiveX";
        }

		protected override string GetAppId()
		{
			return "ATS22";
		}

		protected override object[] GetArchiveList()
		{
			return new object[] { false, "data.zip" };
		}
	}
}
