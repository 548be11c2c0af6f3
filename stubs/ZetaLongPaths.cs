// Stand-in for ZetaLongPaths (no registry serves it): the two members called, on System.IO.
using System.IO;

namespace ZetaLongPaths
{
    public static class ZlpPathHelper
    {
        public static string Combine(string path1, string path2) => Path.Combine(path1, path2);
    }

    public static class ZlpIOHelper
    {
        public static bool DirectoryExists(string path) => Directory.Exists(path);
    }
}
