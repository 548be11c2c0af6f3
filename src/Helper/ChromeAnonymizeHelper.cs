/*
 * Supplies the Chrome-specific values that the shared Chromium anonymization base works with: the
 * executable name, a registry subkey string, a browser name and one list of registry command-key
 * paths for each of three hives. The values reach the base only through protected fields and
 * overridden methods, and this class adds no logic of its own.
 */
using TorroVia.Chromium.Helper;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;

namespace TorroVia.Chrome.Helper
{
    internal class ChromeAnonymizeHelper : ChromiumAnonymizeHelperBase
    {
        /// <summary>
        /// The base is built with its parameterless constructor, so these inherited fields are
        /// filled in only after it has run.
        /// </summary>
        internal ChromeAnonymizeHelper(ICytaLin log)
        {
            _log = log;
            _binaryExecutable = "chrome.exe";
            _regSubString = @"Software\Classes\ChromeHTML\shell\open\command";
            _browsername = "chrome";
        }

        /// <inheritdoc/>
        protected override List<string> GetHklmKeys()
        {
            // Machine-wide paths; each command path appears both plainly and under Wow6432Node, so
            // the 32-bit registry view is covered as well.
            return new List<string>()
            {
                @"SOFTWARE\Clients\StartMenuInternet\Google Chrome\shell\open\command",
                @"SOFTWARE\Clients\StartMenuInternet\chrome.exe\shell\open\command",
                @"SOFTWARE\Classes\ChromeHTML\shell\open\command",
                @"SOFTWARE\Wow6432Node\Clients\StartMenuInternet\Google Chrome\shell\open\command",
                @"SOFTWARE\Wow6432Node\Clients\StartMenuInternet\chrome.exe\shell\open\command",
                @"SOFTWARE\Wow6432Node\Classes\ChromeHTML\shell\open\command",
            };
        }

        /// <inheritdoc/>
        protected override List<string> GetHkcuKeys()
        {
            // Per-user paths include the generic http and https protocol handlers besides the
            // ChromeHTML ones, and the last entry has no Software\Classes prefix.
            return new List<string>()
            {
                @"Software\Classes\http\shell\open\command",
                @"Software\Classes\https\shell\open\command",
                @"Software\Classes\ChromeHTML\shell\open\command",
                @"Software\Wow6432Node\Classes\ChromeHTML\shell\open\command",
                @"ChromeHTML\shell\open\command",
            };
        }

        /// <inheritdoc/>
        protected override List<string> GetHkcrKeys()
        {
            // A single path, given relative to the classes-root hive.
            return new List<string>()
            {
                @"ChromeHTML\shell\open\command",
            };
        }
    }
}
