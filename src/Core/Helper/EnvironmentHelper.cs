using System;

namespace TorroVia.Core.Helper
{
    public static class EnvironmentHelper
    {
        public static string LoggedInLocalAppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }
}
