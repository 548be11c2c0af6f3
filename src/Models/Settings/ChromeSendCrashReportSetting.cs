/*
 * Controls Chrome's crash and usage reporting, which is stored in two places. One is a usagestats
 * value under a machine-wide client-state registry key; the other is the
 * user_experience_metrics.reporting_enabled entry of the browser's local state file. Reading
 * reports true only when both are on. Writing updates the registry first and touches the file only
 * if the key could be opened.
 */
using TorroVia.Chromium.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Helper;
using Microsoft.Win32;
using System;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSendCrashReportSetting : BoolSettingBase
    {
        private readonly string _registryKey = @"Software\Google\Update\ClientStateMedium\{8A69D345-D564-463C-AFF1-A69D9E530F96}";

        private readonly RegistryHive _registryHive = RegistryHive.LocalMachine;

        public ChromeSendCrashReportSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromeSendCrashReport, @"user_experience_metrics.reporting_enabled", false)
        {
        }

        /// <inheritdoc />
        protected override bool WriteNewValue(bool newValue)
        {
            var settingEnabled = false;

            try
            {
                using (var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive, true))
                {
                    // If the key cannot be opened for writing, nothing is written and the method
                    // returns false.
                    key?.SetValue(@"usagestats", newValue ? @"1" : @"0", RegistryValueKind.DWord);

                    // The result reflects only the local state write, so a registry write that
                    // succeeded still returns false when the file is unavailable.
                    if (key != null && GetLocalStateFile(out var localStateFile))
                        settingEnabled = localStateFile.WriteBoolSetting(Name, newValue);
                }
            }
            catch (Exception e)
            {
                // Any exception thrown by the registry or the file write is logged and reported as
                // false.
                _log?.Error($@"Error while setting value for Setting {SettingType}", e);
            }

            return settingEnabled;
        }

        /// <inheritdoc />
        protected override bool ReadCurrentValue()
        {
            var settingEnabled = false;

            using (var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive))
            {
                // Only the string form "1" counts as on, so a missing key or value reads as off.
                settingEnabled = key?.GetValue(@"usagestats")?.ToString() == "1";
            }

            // The local state file is read only when the registry says on. If the file is
            // unavailable, the registry result stands on its own.
            if (settingEnabled && GetLocalStateFile(out var localStateFile))
                settingEnabled = localStateFile.ReadBoolSetting(Name, FallbackValue);

            return settingEnabled;
        }

        private bool GetLocalStateFile(out ISettingFile localStateFile)
        {
            // Null when the browser does not implement ILocalStateProvider or returns no file;
            // callers then skip the file step.
            localStateFile = (_browser as ILocalStateProvider)?.GetLocalStateFile();
            return localStateFile != null;
        }
    }
}
