using System.Collections.Generic;

namespace ZephyrDriveV1Services.StatesSynchro
{
    /// <summary>
    /// The states of the Stts parameter: each Key is the code of its label in the Stts enumeration.
    /// </summary>
    public static class StatusStts
    {
        public static readonly KeyValuePair<uint, string> Ini = new KeyValuePair<uint, string>(0, "Ini");
        public static readonly KeyValuePair<uint, string> RdY = new KeyValuePair<uint, string>(1, "RdY");
        public static readonly KeyValuePair<uint, string> Rtr = new KeyValuePair<uint, string>(2, "Rtr");
        public static readonly KeyValuePair<uint, string> Dsb = new KeyValuePair<uint, string>(3, "Dsb");
        public static readonly KeyValuePair<uint, string> ReF = new KeyValuePair<uint, string>(4, "ReF");
        public static readonly KeyValuePair<uint, string> Error = new KeyValuePair<uint, string>(5, "Error");
        public static readonly KeyValuePair<uint, string> Ctrls = new KeyValuePair<uint, string>(6, "Ctrls");
    }
}
