using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using CytaLin.Commons.Interfaces;
using Microsoft.Data.Sqlite;
using Microsoft.Win32;
using TorroVia.Chrome.Models;
using TorroVia.Chrome.Models.Settings;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Service;
using Xunit;

namespace TorroVia.Chrome.Tests
{
    public sealed class ChromeBrowserTests : IDisposable, ICytaLin, IAppSettings
    {
        private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome";

        private const string CrashKey = @"Software\Google\Update\ClientStateMedium\{8A69D345-D564-463C-AFF1-A69D9E530F96}";

        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        private readonly ChromeBrowser _browser;

        public ChromeBrowserTests()
        {
            Environment.SetEnvironmentVariable(@"XDG_DATA_HOME", _root);
            Environment.SetEnvironmentVariable(@"XDG_CONFIG_HOME", _root);
            _browser = new ChromeBrowser(this, new RecommendationService(), this);
        }

        public IEnumerable<string> CookieDomainsToKeep => new[] { @"example.com" };

        void ICytaLin.Error(string message, Exception exception)
        {
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(CrashKey, false);
            Registry.Users.DeleteSubKeyTree(@"S-1-5-21-1", false);
            Directory.Delete(_root, true);
        }

        private string Profile(string name = @"Default", string preferences = @"{}")
        {
            var path = Path.Combine(_root, @"Google", @"Chrome", @"User Data", name);
            Directory.CreateDirectory(Path.Combine(path, @"Network"));
            File.WriteAllText(Path.Combine(path, @"Preferences"), preferences);
            return path;
        }

        private BoolSettingBase Setting(string name) => _browser.GetAllSettings().Cast<BoolSettingBase>().Single(s => s.Name == name);

        private static string Sql(string databasePath, string sql)
        {
            using (var connection = new SqliteConnection($@"Data Source={databasePath}"))
            {
                connection.Open();
                return new SqliteCommand(sql, connection).ExecuteScalar()?.ToString();
            }
        }

        [Fact]
        public void FindsChrome()
        {
            var uninstall = Registry.LocalMachine.CreateSubKey(UninstallKey);
            Assert.False(_browser.IsInstalled());
            uninstall.SetValue(@"InstallLocation", @"C:\Chrome\Application\");
            Assert.True(_browser.IsInstalled());
            uninstall.SetValue(@"DisplayVersion", @"1.2");
            Assert.Equal(@"1.2", _browser.GetVersion());

            var chrome = Path.Combine(Profile(), @"chrome");
            File.Copy(@"/bin/sleep", chrome);
            Assert.NotNull(ChromeBrowser.GetBrowserUserDataPath());
            Assert.False(_browser.IsRunning());
            Process.Start(chrome, @"1");
            Assert.True(_browser.IsRunning());
        }

        [Fact]
        public void ReadsAndChangesSettings()
        {
            var profile = Profile(preferences: @"{""safebrowsing"":{""enabled"":true,""scout_reporting_enabled"":true}}");
            Assert.True(Setting(@"safebrowsing.scout_reporting_enabled").Value);
            Assert.True(Setting(@"enable_do_not_track").SetValue(true));
            Assert.True(Setting(@"enable_do_not_track").Value);

            // The parent rule, then the enhanced rule.
            Assert.True(Setting(@"safebrowsing.enabled").SetValue(false));
            Assert.False(Setting(@"safebrowsing.scout_reporting_enabled").SetValue(true));
            File.WriteAllText(Path.Combine(profile, @"Preferences"), @"{""safebrowsing"":{""enhanced"":true}}");
            var browsingData = Setting(@"safebrowsing.scout_reporting_enabled");
            Assert.True(browsingData.Value && !browsingData.IsSettable());

            // Crash reporting needs its registry key.
            var crashReport = Setting(@"user_experience_metrics.reporting_enabled");
            File.WriteAllText(Path.Combine(profile, @"..", @"Local State"), @"{}");
            Assert.False(crashReport.SetValue(true));
            Registry.LocalMachine.CreateSubKey(CrashKey);
            Assert.True(crashReport.SetValue(true));
            Assert.Equal(1, Registry.LocalMachine.OpenSubKey(CrashKey).GetValue(@"usagestats"));
        }

        [Fact]
        public void TurnsOffPreferencesSync()
        {
            Profile(preferences: @"{""sync"":{""requested"":true}}");
            Assert.True(_browser.IsPreferencesSyncEnabled() && _browser.DisablePreferencesSync());
            Assert.False(_browser.IsPreferencesSyncEnabled());
        }

        [Fact]
        public void HidesUserAgent()
        {
            var userAgent = TorroVia.Core.Helper.UserAgentHelper.GenerateChromeUserAgentParameter(@"1");
            const string commandKey = @"S-1-5-21-1\Software\Classes\ChromeHTML\shell\open\command";
            Registry.LocalMachine.CreateSubKey(UninstallKey).SetValue(@"DisplayVersion", @"1");
            Registry.Users.CreateSubKey(commandKey).SetValue(string.Empty, @"""C:\chrome.exe"" %1");

            // A Unicode shortcut ([MS-SHLLINK]) with arguments.
            var bytes = new byte[78].Concat(Encoding.Unicode.GetBytes(@"--a")).Concat(new byte[4]).ToArray();
            bytes[20] = 0x20 | 0x80;
            bytes[76] = 3;
            var link = Path.Combine(_root, @"Microsoft", @"Internet Explorer", @"Quick Launch", @"User Pinned", @"TaskBar", @"Chrome.lnk");
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            File.WriteAllBytes(link, bytes);

            Assert.True(_browser.SetUserAgentAnonymized(true));
            Assert.Equal(@"""C:\chrome.exe"" " + userAgent + @" %1", Registry.Users.OpenSubKey(commandKey).GetValue(string.Empty));
            Assert.Contains(userAgent + @" --a", Encoding.Unicode.GetString(File.ReadAllBytes(link)));

            Assert.True(_browser.SetUserAgentAnonymized(false));
            Assert.Equal(@"""C:\chrome.exe"" %1", Registry.Users.OpenSubKey(commandKey).GetValue(string.Empty));
            Assert.Equal(bytes, File.ReadAllBytes(link));
        }

        [Fact]
        public void TellsWhetherExtensionsAreInstalledOrActive()
        {
            File.WriteAllText(Path.Combine(Profile(), @"Secure Preferences"), @"{""extensions"":{""settings"":{""on"":{},""off"":{""state"":0}}}}");
            Profile(@"Profile 1", @"{""extensions"":{""settings"":{""other"":{}}}}");
            var provider = (IBrowserExtensionInfoProvider)_browser;

            Assert.True(provider.IsExtensionActive(@"on") && provider.IsExtensionInstalled(@"off"));
            Assert.False(provider.IsExtensionActive(@"off") || provider.IsExtensionInstalled(@"other"));
            Assert.True(provider.IsExtensionActive(@"other", true));
        }

        [Fact]
        public void BacksUpAndRestoresProfiles()
        {
            var profile = Profile(preferences: @"[1]");
            File.WriteAllText(Path.Combine(profile, @"Network", @"Cookies"), @"2");
            Assert.True(_browser.Backup(Path.Combine(_root, @"Backup")));
            Directory.Delete(profile, true);
            Profile();
            Assert.True(_browser.Restore(Path.Combine(_root, @"Backup")));
            Assert.Equal(@"[1]2", File.ReadAllText(Path.Combine(profile, @"Preferences")) + File.ReadAllText(Path.Combine(profile, @"Network", @"Cookies")));
        }

        [Fact]
        public void CleansBrowsingData()
        {
            var profile = Profile();
            Directory.CreateDirectory(Path.Combine(profile, @"Cache"));
            Sql(Path.Combine(profile, @"History"), @"CREATE TABLE visits AS SELECT 1; CREATE TABLE urls AS SELECT 1; CREATE TABLE downloads AS SELECT 1; CREATE TABLE downloads_url_chains AS SELECT 1");
            Sql(Path.Combine(profile, @"Network", @"Cookies"), @"CREATE TABLE cookies AS SELECT 'www.example.com' host_key UNION SELECT 'tracker.net'");

            Assert.True(_browser.Clean());
            Assert.False(Directory.Exists(Path.Combine(profile, @"Cache")));
            Assert.Null(Sql(Path.Combine(profile, @"History"), @"SELECT * FROM visits UNION SELECT * FROM urls UNION SELECT * FROM downloads UNION SELECT * FROM downloads_url_chains"));
            Assert.Equal(@"www.example.com", Sql(Path.Combine(profile, @"Network", @"Cookies"), @"SELECT group_concat(host_key) FROM cookies"));
        }

        [Fact]
        public void ReadsAndWritesChromeSettingFiles()
        {
            var file = new ChromeSettingFile(Path.Combine(Profile(), @"Preferences"), this);
            Assert.True(file.WriteBoolSetting(@"a.b", false) && !file.ReadBoolSetting(@"a.b", true));
            Assert.False(new ChromeSettingFile(_root, this).WriteBoolSetting(@"a", true));
        }
    }
}
