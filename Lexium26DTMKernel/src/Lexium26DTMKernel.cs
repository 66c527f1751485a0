/*
 * Registers a COM-visible DTM kernel that overrides the base wrapper's hooks with fixed values:
 * the ActiveX ProgId, the application id and a two-entry archive list.
 */
using System;
using System.Runtime.InteropServices;

namespace Lexium26DTM.Kernel
{
	[Guid("6BAD0937-89E1-43f0-B263-DA97386B34F9"), ComVisible(true), ProgId("Lexium26")]
	public class Lexium26DTMKernel : TechnologicalKernel.DtmCore.DtmWrapper
	{
		public override string GetActiveXGuid()
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

        public override string GetActiveXProgId()
        {
            // Matches the ProgId declared on Lexium26ActiveX.
            return "Lexium26.ActiveX"; 
        } 

		protected override string GetAppId()
		{
			return "Lexium26";
		}

		protected override object[] GetArchiveList()
		{
			// Slot 0 holds a boolean flag and slot 1 the archive file name.
			object[] Ret = new object[2];
			Ret[0] = false;
			Ret[1] = "data.zip";
			return Ret;
		}
	}
}
