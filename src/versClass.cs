/*
 * Holds one set of version strings read from an element of VersionInformation.xml, one field per
 * attribute. The parameterless constructor sets every field to an empty string instead of leaving
 * it null.
 */
namespace ConsoleApp
{
    class versClass //歷代版本資訊
    {
        public string ver;
        public string DP;
        public string HUBI;
        public string HUBII;
        public string PDBillboard;
        public string PDCCG4;
        public string Audio;
        public string FWUTool;
        /// <summary>
        /// Arguments map to fields in the same order as the attributes FWU_C reads: version, DP,
        /// HUBI, HUBII, PDBillboard, PDCCG4, Audio, FWUTool.
        /// </summary>
        public versClass(string STRver,string STRDP,string STRHUBI,string STRHUBII,string STRPDBillboard,string STRPDCCG4,string STRAudio,string STRFWUTool)
        {
            ver = STRver;
            DP = STRDP;
            HUBI = STRHUBI;
            HUBII = STRHUBII;
            PDBillboard = STRPDBillboard;
            PDCCG4 = STRPDCCG4;
            Audio = STRAudio;
            FWUTool = STRFWUTool;
        }
        public versClass()
        {
            ver = "";
            DP = "";
            HUBI = "";
            HUBII = "";
            PDBillboard = "";
            PDCCG4 = "";
            Audio = "";
            FWUTool = "";
        }
    }
}
