// Stand-in for the browser engine's global settings, download notice and user preferences: values
// kept in memory for the life of the process.
using System;
using System.Collections.Generic;

namespace SynoVan.MozNet
{
    public static class GlobalSettings
    {
        public enum DownloadModes
        {
            Inside
        }

        public static bool RunInKioskMode { get; set; }
        public static DownloadModes DownloadMode { get; set; }
    }

    public static class MozDownloadHelper
    {
        public delegate void MozDownloadHelperHandler(object sender, MozDownloadStartingArgs e);

        public static event MozDownloadHelperHandler DownloadStarting;

        internal static void OnDownloadStarting(object sender, MozDownloadStartingArgs e)
        {
            if (DownloadStarting != null) DownloadStarting(sender, e);
        }
    }

    public class MozDownloadStartingArgs : EventArgs
    {
        public MozDownloadStartingArgs(Uri targetFile)
        {
            TargetFile = targetFile;
        }

        // The saved file.
        public Uri TargetFile { get; private set; }
    }

    public class MozUserPreferences
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static MozUserPreferences User { get; } = new MozUserPreferences();

        // A preference's value, null where unset.
        public object this[string name]
        {
            get { object value; return _values.TryGetValue(name, out value) ? value : null; }
            set { _values[name] = value; }
        }
    }
}
