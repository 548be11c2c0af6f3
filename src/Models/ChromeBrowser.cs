/*
 * Models Chrome on top of the shared Chromium browser base. It supplies Chrome's registry
 * locations, user-data folder and process name, and it registers the settings, backup and cleaning
 * strategies that apply to it. User-agent anonymization goes through one ChromeAnonymizeHelper per
 * instance, which handles registry entries and links separately; the state counts as anonymized
 * only when both parts report it. Preference sync is read and written through the sync.requested
 * flag in the profile settings files.
 */
using TorroVia.Chrome.Helper;
using TorroVia.Chrome.Models.Settings;
using TorroVia.Chromium.Models;
using TorroVia.Chromium.Models.Backup;
using TorroVia.Chromium.Models.Cleaning;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;
using ZetaLongPaths;

namespace TorroVia.Chrome.Models
{
    /// <summary>
    /// Besides the base browser behaviour, it offers anonymization, extension lookup and
    /// preference-sync control through three interfaces.
    /// </summary>
    public class ChromeBrowser : ChromiumBrowserBase, IAnonymize, IBrowserExtensionInfoProvider, IPreferencesSyncable
    {
        /// <summary>
        /// Created once in the constructor and shared by both anonymization methods.
        /// </summary>
        private readonly ChromeAnonymizeHelper _chromeAnonymizeHelper;

        /// <summary>
        /// The download URL.
        /// </summary>
        public override string BrowserDownloadUrl => "https://www.google.com/chrome/";

        /// <inheritdoc />
        public ChromeBrowser(ICytaLin log, RecommendationService recommendationService, IAppSettings appSettings = null)
            : base(log, recommendationService, appSettings)
        {
            _chromeAnonymizeHelper = new ChromeAnonymizeHelper(log);
        }

        /// <summary>
        /// Gets the browser's user data path.
        /// </summary>
        /// <returns>The user data path, or <see langword="null" />, if user data path for the user does not exist.</returns>
        public static string GetBrowserUserDataPath()
        {
            // Rooted at the path that EnvironmentHelper reports as the logged-in user's local app
            // data, then extended with Chrome's User Data folder.
            var userDataPath = ZlpPathHelper.Combine(EnvironmentHelper.LoggedInLocalAppDataPath, "Google\\Chrome\\User Data\\");

            // A missing folder means no user data exists for this user, so null is returned in
            // place of a path that callers could not open.
            if (!ZlpIOHelper.DirectoryExists(userDataPath))
                return null;

            return userDataPath;
        }

        /// <inheritdoc />
        public override BrowserType GetBrowserType()
        {
            return BrowserType.Chrome;
        }

        /// <inheritdoc />
        public override IEnumerable<ISetting> GetAllSettings()
        {
            var settingsList = new List<ISetting>();

            // Kept in a variable because it is passed as the parent of the browsing-data setting,
            // whose value also depends on safe browsing; every other setting here gets a null
            // parent.
            var antiPishingSetting = new ChromeAntiPishingSetting(this, _log, null);

            settingsList.Add(antiPishingSetting);

            settingsList.Add(new ChromeSendBrowsingDataToGoogleSetting(this, _log, antiPishingSetting));
            settingsList.Add(new ChromeSendCrashReportSetting(this, _log, null));
            settingsList.Add(new ChromeSendUrlSetting(this, _log, null));
            settingsList.Add(new ChromeSubmitWrongUrlsSetting(this, _log, null));
            settingsList.Add(new ChromiumAutoFillPaymentInfoSetting(this, _log, null));
            settingsList.Add(new ChromiumAutoFillAddressesSetting(this, _log, null));
            settingsList.Add(new ChromiumDoNotTrackSetting(this, _log, null));
            settingsList.Add(new ChromiumSavePasswordsSetting(this, _log, null));
            settingsList.Add(new ChromiumSpellingCheckSetting(this, _log, null));
            settingsList.Add(new ChromiumPaymentInfoCheckSetting(this, _log, null));

            // Refresh is called on every setting before the list is returned, so callers receive
            // the settings already refreshed.
            settingsList.ForEach(s => s.Refresh());

            return settingsList;
        }

        /// <summary>
        /// Gets the installation path.
        /// </summary>
        /// <returns>The Chrome installation path.</returns>
        protected override string GetBrowserInstallPath()
        {
            // Each key is looked up in the current-user hive first and then in the local-machine
            // hive. Either key may end up null, and each using block disposes only a key that was
            // actually opened.
            using (var registryKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe", Microsoft.Win32.RegistryHive.CurrentUser) ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe", Microsoft.Win32.RegistryHive.LocalMachine))
            using (var installRegistryKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome", Microsoft.Win32.RegistryHive.CurrentUser) ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome", Microsoft.Win32.RegistryHive.LocalMachine))
            {
                // The uninstall entry's InstallLocation takes precedence over the App Paths value.
                var installPath = installRegistryKey?.GetValue("InstallLocation");

                if (installRegistryKey != null && installPath != null)
                    return RemoveInstallPathSuffix(installPath);

                // Fallback source is the Path value under App Paths, trimmed the same way; when
                // neither key or value exists, the result is null.
                var path = registryKey?.GetValue("Path");

                if (registryKey != null && path != null)
                    return RemoveInstallPathSuffix(path);

                return null;
            }
        }

        /// <summary>
        /// Relative form of the folder that GetBrowserUserDataPath builds, so the two strings must
        /// stay identical.
        /// </summary>
        protected override string GetUserDataPathPart() => "Google\\Chrome\\User Data\\";

        /// <summary>
        /// Gets the browser's process name.
        /// </summary>
        /// <returns>The process name.</returns>
        protected override string GetProcessName() => "chrome";

        /// <inheritdoc />
        protected override IEnumerable<string> GetRegistryUninstallPathSuffixes() => new List<string>() { "Google Chrome" };

        /// <inheritdoc />
        protected override void InitBackupStrategies()
        {
            // Backups cover bookmarks, settings, cookies, history and passwords; these strategies
            // receive only the log, not the browser instance.
            _backupStrategies = new List<IBackupStrategy>()
            {
                new ChromiumBookmarkBackupStrategy(_log),
                new ChromiumSettingBackupStrategy(_log),
                new ChromiumCookiesBackupStrategy(_log),
                new ChromiumHistoryBackupStrategy(_log),
                new ChromiumPasswordBackupStrategy(_log)
            };
        }

        /// <inheritdoc />
        protected override void InitCleaningStrategies()
        {
            // Only the cookie strategy receives the app settings, which is null when the
            // constructor was called without them.
            _cleaningStrategies = new List<ICleaningStrategy>()
            {
                new ChromiumCacheCleaningStrategy(this, _log),
                new ChromiumCookieCleaningStrategy(this, _log, _appSettings),
                new ChromiumDomCookieCleaningStrategy(this, _log),
                new ChromiumDownloadListCleaningStrategy(this, _log),
                new ChromiumFormDataCleaningStrategy(this, _log),
                new ChromiumHistoryCleaningStrategy(this, _log),
                new ChromiumPasswordCleaningStrategy(this, _log),
                new ChromiumSiteDataCleaningStrategy(this, _log)
            };
        }

        /// <inheritdoc />
        public bool IsUserAgentAnonymized()
        {
            // Both checks always run; the result is true only when the registry and the links are
            // both anonymized.
            var isRegistryAnonymized = _chromeAnonymizeHelper.IsRegistryAnonymized();

            var areLinksAnonymized = _chromeAnonymizeHelper.AreLinksAnonymized();

            return (isRegistryAnonymized && areLinksAnonymized);
        }

        /// <inheritdoc />
        public bool SetUserAgentAnonymized(bool enabled)
        {
            // The user-agent parameter is derived from the installed Chrome version returned by
            // GetVersion, so it is generated again on each call.
            var userAgentParameter = UserAgentHelper.GenerateChromeUserAgentParameter(GetVersion());
            
            // Links are changed before the registry, and the same parameter and flag go to both.
            _chromeAnonymizeHelper.AnonymizeLinks(enabled, userAgentParameter);

            _chromeAnonymizeHelper.AnonymizeRegistry(enabled, userAgentParameter);

            // Success means the reread state matches the request. Because IsUserAgentAnonymized
            // needs both parts, enabled=false counts as done once either part is no longer
            // anonymized.
            return (IsUserAgentAnonymized() == enabled);
        }

        /// <inheritdoc />
        bool IBrowserExtensionInfoProvider.IsExtensionInstalled(string extensionId, bool checkForAllProfiles = false)
        {
            // Explicit interface implementation, reachable only through an
            // IBrowserExtensionInfoProvider reference; it forwards to the provider held by the
            // base.
            return _extensionInfoProvider.IsExtensionInstalled(extensionId, checkForAllProfiles);
        }

        /// <inheritdoc />
        bool IBrowserExtensionInfoProvider.IsExtensionActive(string extensionId, bool checkForAllProfiles = false)
        {
            return _extensionInfoProvider.IsExtensionActive(extensionId, checkForAllProfiles);
        }

        /// <summary>
        /// Checks whether preferences sync is enabled.
        /// </summary>
        /// <returns>True, if preferences sync is enabled. False if not or there was an error.</returns>
        public bool IsPreferencesSyncEnabled()
        {
            // A single profile with sync.requested set to true is enough for the method to return
            // true. A file lacking the key reads as false, and having no profile files also yields
            // false.
            foreach (var profileSettingFile in GetAllProfileSettingFiles())
            {
                if (profileSettingFile.ReadBoolSetting(@"sync.requested", false))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Disables preferences sync.
        /// </summary>
        /// <returns>True, if preferences sync was successfully disabled. False if not or there was an error.</returns>
        public bool DisablePreferencesSync()
        {
            // Writes false into every profile settings file; the returned flag comes straight from
            // the helper.
            return ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(this, @"sync.requested", false);
        }
    }
}
