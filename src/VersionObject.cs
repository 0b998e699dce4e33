/*
 * Pairs a parsed version string with a flag telling whether it was found.
 */
namespace ConsoleApp
{
    class VersionObject//Version有取得到或否
    {
        public bool Isget;
        public string version;
        public VersionObject(bool Isgeted, string ver)
        {
            Isget = Isgeted;
            version = ver;
        }
    }
}
