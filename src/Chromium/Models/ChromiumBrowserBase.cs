using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TorroVia.Chromium.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Service;

namespace TorroVia.Chromium.Models
{
    public abstract class ChromiumBrowserBase : ILocalStateProvider
    {
        protected readonly ICytaLin _log;

        internal readonly RecommendationService _recommendationService;

        protected readonly IAppSettings _appSettings;

        protected readonly IBrowserExtensionInfoProvider _extensionInfoProvider;

        protected List<IBackupStrategy> _backupStrategies;

        protected List<ICleaningStrategy> _cleaningStrategies;

        protected ChromiumBrowserBase(ICytaLin log, RecommendationService recommendationService, IAppSettings appSettings)
        {
            _log = log;
            _recommendationService = recommendationService;
            _appSettings = appSettings;
            _extensionInfoProvider = new ChromiumExtensionInfoProvider(this, log);
            InitBackupStrategies();
            InitCleaningStrategies();
        }

        public abstract string BrowserDownloadUrl { get; }

        public abstract BrowserType GetBrowserType();

        public abstract IEnumerable<ISetting> GetAllSettings();

        protected abstract string GetBrowserInstallPath();

        protected abstract string GetUserDataPathPart();

        protected abstract string GetProcessName();

        protected abstract IEnumerable<string> GetRegistryUninstallPathSuffixes();

        protected abstract void InitBackupStrategies();

        protected abstract void InitCleaningStrategies();

        public bool IsInstalled() => GetBrowserInstallPath() != null;

        public bool IsRunning() => Process.GetProcessesByName(GetProcessName()).Length > 0;

        public string GetVersion()
        {
            var keys = GetRegistryUninstallPathSuffixes().Select(s => $@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{s}");

            using (var key = keys.Select(k => RegistryViewHelper.Get32BitOr64BitRegistryKey(k, RegistryHive.CurrentUser) ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(k, RegistryHive.LocalMachine)).FirstOrDefault(k => k != null))
                return key?.GetValue(@"DisplayVersion")?.ToString();
        }

        protected string RemoveInstallPathSuffix(object installPath)
        {
            var path = installPath.ToString().TrimEnd('\\');
            return path.EndsWith(@"\Application", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - 12) : path;
        }

        internal string GetUserDataPath() => Path.Combine(EnvironmentHelper.LoggedInLocalAppDataPath, GetUserDataPathPart().Replace('\\', Path.DirectorySeparatorChar));

        internal IEnumerable<string> GetProfilePaths() => Directory.Exists(GetUserDataPath()) ? Directory.GetDirectories(GetUserDataPath()).Where(p => File.Exists(Path.Combine(p, @"Preferences"))) : new string[0];

        public IEnumerable<ISettingFile> GetAllProfileSettingFiles() => GetProfilePaths().Select(p => new JsonSettingFile(Path.Combine(p, @"Preferences"), _log));

        public ISettingFile GetLocalStateFile()
        {
            var localStatePath = Path.Combine(GetUserDataPath(), @"Local State");
            return File.Exists(localStatePath) ? new JsonSettingFile(localStatePath, _log) : null;
        }

        public bool Backup(string backupPath) => GetProfilePaths().SelectMany(p => _backupStrategies.Select(s => s.Backup(p, Path.Combine(backupPath, Path.GetFileName(p))))).ToList().All(r => r);

        public bool Restore(string backupPath) => Directory.GetDirectories(backupPath).SelectMany(b => _backupStrategies.Select(s => s.Restore(b, Path.Combine(GetUserDataPath(), Path.GetFileName(b))))).ToList().All(r => r);

        public bool Clean() => _cleaningStrategies.Select(s => s.Clean()).ToList().All(r => r);
    }

    internal class ChromiumExtensionInfoProvider : IBrowserExtensionInfoProvider
    {
        private readonly ChromiumBrowserBase _browser;

        private readonly ICytaLin _log;

        internal ChromiumExtensionInfoProvider(ChromiumBrowserBase browser, ICytaLin log)
        {
            _browser = browser;
            _log = log;
        }

        public bool IsExtensionInstalled(string extensionId, bool checkForAllProfiles = false) => GetExtensionSettings(extensionId, checkForAllProfiles).Any();

        public bool IsExtensionActive(string extensionId, bool checkForAllProfiles = false) => GetExtensionSettings(extensionId, checkForAllProfiles).Any(s => (int?)s[@"state"] != 0 && (s[@"disable_reasons"] is JArray reasons ? reasons.Count == 0 : ((int?)s[@"disable_reasons"] ?? 0) == 0));

        private IEnumerable<JToken> GetExtensionSettings(string extensionId, bool checkForAllProfiles)
        {
            var name = $@"extensions.settings.{extensionId}";

            return _browser.GetProfilePaths().Where(p => checkForAllProfiles || Path.GetFileName(p) == @"Default").Select(p => new JsonSettingFile(Path.Combine(p, @"Secure Preferences"), _log).GetToken(name) ?? new JsonSettingFile(Path.Combine(p, @"Preferences"), _log).GetToken(name)).Where(s => s != null);
        }
    }
}
