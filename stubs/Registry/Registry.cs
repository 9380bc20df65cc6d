// Stand-in for the Windows registry (Microsoft.Win32.Registry), which these machines lack: the values the game sets
// (the extras' wallpaper and screensaver) are kept, one a line (key, name, kind, value, tab separated), in
// registry.txt under the user's settings folder (ApplicationData: $XDG_CONFIG_HOME or ~/.config), where a later run
// can read them. Compiled into the game's assembly (src/Game.csproj), so that it stands for the framework's type.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Win32
{
    public enum RegistryValueKind
    {
        String = 1
    }

    public static class Registry
    {
        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "registry.txt"); }
        }

        public static void SetValue(string keyName, string valueName, object value)
        {
            SetValue(keyName, valueName, value, RegistryValueKind.String);
        }

        public static void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind)
        {
            string file = FilePath;
            List<string> lines = new List<string>();
            if (File.Exists(file)) {
                foreach (string line in File.ReadAllLines(file)) {
                    if (!line.StartsWith(keyName + "\t" + valueName + "\t", StringComparison.OrdinalIgnoreCase)) {
                        lines.Add(line);
                    }
                }
            }
            lines.Add(keyName + "\t" + valueName + "\t" + valueKind + "\t" + value);
            File.WriteAllLines(file, lines);
        }
    }
}
