namespace BLL
{
    public class config
    {
        public static string Softname = "电子名片";
        public static string SoftType = "cb_ppc20_tw";
        public static string SoftVersion = "2.0";
        //when set, sendEcard.sendMMS posts to this MMSC through this proxy (empty: none) instead of the carrier's
        public static string MmscUrl = "";
        /// <summary>
        /// Read only when MmscUrl is non-empty; setting this alone changes nothing.
        /// </summary>
        public static string MmsProxy = "";
    }
}
