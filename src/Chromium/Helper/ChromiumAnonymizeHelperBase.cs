using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using TorroVia.Core.Helper;

namespace TorroVia.Chromium.Helper
{
    public abstract class ChromiumAnonymizeHelperBase
    {
        protected ICytaLin _log;

        protected string _binaryExecutable;

        protected string _regSubString;

        protected string _browsername;

        protected abstract List<string> GetHklmKeys();

        protected abstract List<string> GetHkcuKeys();

        protected abstract List<string> GetHkcrKeys();

        public bool IsRegistryAnonymized()
        {
            var commands = EditCommands(null);
            return commands.Count > 0 && commands.All(c => c.Contains(@"--user-agent"));
        }

        public bool AreLinksAnonymized() => GetLinkPaths().All(l => EditLink(l, null, null)?.Contains(@"--user-agent") == true);

        public void AnonymizeRegistry(bool enabled, string userAgentParameter) => EditCommands(c => EditCommand(c, enabled, userAgentParameter));

        public void AnonymizeLinks(bool enabled, string userAgentParameter) => GetLinkPaths().ForEach(l => EditLink(l, enabled, userAgentParameter));

        private List<string> EditCommands(Func<string, string> edit)
        {
            var commands = new List<string>();
            var keys = GetHklmKeys().Select(k => (RegistryHive.LocalMachine, k)).Concat(GetHkcuKeys().Select(k => (RegistryHive.CurrentUser, k)))
                .Concat(GetHkcrKeys().Select(k => (RegistryHive.ClassesRoot, k))).Concat(Registry.Users.GetSubKeyNames().Select(u => (RegistryHive.Users, $@"{u}\{_regSubString}")));

            foreach (var (hive, subKey) in keys)
            {
                try
                {
                    using (var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(subKey, hive, edit != null))
                    {
                        var command = key?.GetValue(string.Empty) as string;

                        if (command?.IndexOf(_binaryExecutable, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            commands.Add(command);

                            if (edit != null)
                                key.SetValue(string.Empty, edit(command));
                        }
                    }
                }
                catch (Exception e)
                {
                    _log?.Error($@"Error while changing {subKey}", e);
                }
            }

            return commands;
        }

        private string EditCommand(string command, bool enabled, string userAgentParameter)
        {
            command = Regex.Replace(command, @"\s*--user-agent=""[^""]*""", string.Empty);
            var position = command.IndexOf(_binaryExecutable, StringComparison.OrdinalIgnoreCase) + _binaryExecutable.Length;
            position += position < command.Length && command[position] == '"' ? 1 : 0;
            return enabled ? command.Insert(position, $@" {userAgentParameter}") : command;
        }

        private List<string> GetLinkPaths()
        {
            var taskBar = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\Internet Explorer\Quick Launch\User Pinned\TaskBar");
            return new[] { Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), taskBar }
                .Where(Directory.Exists).SelectMany(f => Directory.GetFiles(f, @"*.lnk", SearchOption.AllDirectories))
                .Where(l => Path.GetFileName(l).IndexOf(_browsername, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        private string EditLink(string linkPath, bool? enabled, string userAgentParameter)
        {
            try
            {
                var link = File.ReadAllBytes(linkPath);
                var flags = BitConverter.ToInt32(link, 20);
                var charSize = (flags & 0x80) != 0 ? 2 : 1;
                var encoding = charSize == 2 ? Encoding.Unicode : Encoding.Default;
                var offset = 76 + ((flags & 0x1) != 0 ? 2 + BitConverter.ToUInt16(link, 76) : 0);
                offset += (flags & 0x2) != 0 ? BitConverter.ToInt32(link, offset) : 0;

                foreach (var stringFlag in new[] { 0x4, 0x8, 0x10 })
                    offset += (flags & stringFlag) != 0 ? 2 + BitConverter.ToUInt16(link, offset) * charSize : 0;

                var length = (flags & 0x20) != 0 ? 2 + BitConverter.ToUInt16(link, offset) * charSize : 0;
                var arguments = length > 0 ? encoding.GetString(link, offset + 2, length - 2) : string.Empty;

                if (enabled == null)
                    return arguments;

                var newArguments = encoding.GetBytes(EditCommand($@"{_binaryExecutable} {arguments}", enabled.Value, userAgentParameter).Substring(_binaryExecutable.Length).Trim());
                var newLink = link.Take(offset).Concat(BitConverter.GetBytes((ushort)(newArguments.Length / charSize))).Concat(newArguments).Concat(link.Skip(offset + length)).ToArray();
                BitConverter.GetBytes(flags | 0x20).CopyTo(newLink, 20);
                File.WriteAllBytes(linkPath, newLink);
            }
            catch (Exception e)
            {
                _log?.Error($@"Error while changing {linkPath}", e);
            }

            return null;
        }
    }
}
