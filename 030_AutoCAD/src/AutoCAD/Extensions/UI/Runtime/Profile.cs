using System;
using System.Globalization;
using System.IO;

namespace AutoCAD.Extensions.UI.Runtime
{
    /// <summary>
    /// The user's profile of the add-in suite: its data lie in a folder per language under the user's
    /// application data.
    /// </summary>
    public class Profile
    {
        private Profile(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The profile of the UI language; German when none is set.
        /// </summary>
        public static Profile Current { get; } = new Profile(string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name) ? "de-DE" : CultureInfo.CurrentUICulture.Name);

        public string Name { get; }

        public DirectoryInfo DataDir => new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AutoCAD.Extensions", Name, "Data"));
    }
}
