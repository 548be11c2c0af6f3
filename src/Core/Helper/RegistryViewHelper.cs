using Microsoft.Win32;

namespace TorroVia.Core.Helper
{
    public static class RegistryViewHelper
    {
        public static RegistryKey Get32BitOr64BitRegistryKey(string subKey, RegistryHive hive, bool writable = false)
        {
            return RegistryKey.OpenBaseKey(hive, RegistryView.Registry64).OpenSubKey(subKey, writable) ?? RegistryKey.OpenBaseKey(hive, RegistryView.Registry32).OpenSubKey(subKey, writable);
        }
    }
}
