using System;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Chrome.Models;
using TorroVia.Core.Models;
using TorroVia.Core.Service;

namespace TorroVia.Chrome.Example
{
    internal class Program : ICytaLin
    {
        public void Error(string message, Exception exception) => Console.Error.WriteLine(message);

        private static void Main()
        {
            var browser = new ChromeBrowser(new Program(), new RecommendationService());
            Console.WriteLine($@"Installed: {browser.IsInstalled()} {browser.GetVersion()} {ChromeBrowser.GetBrowserUserDataPath()}");

            foreach (var setting in browser.GetAllSettings().Cast<BoolSettingBase>())
                Console.WriteLine($@"{setting.SettingType}: {setting.Value}, recommended {setting.GetRecommendation(setting.Value)}");

            Console.WriteLine($@"Sync: {browser.IsPreferencesSyncEnabled()}, user agent hidden: {browser.IsUserAgentAnonymized()}");
        }
    }
}
