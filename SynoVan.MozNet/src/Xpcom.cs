using System;

namespace SynoVan.MozNet
{
    /// <summary>
    /// The library's start: prepares the runtime and its components before any browser is made.
    /// </summary>
    public static class Xpcom
    {
        /// <summary>
        /// The profile folder given to Initialize; the browser keeps its downloads there.
        /// </summary>
        public static string ProfilePath { get; private set; }

        /// <summary>
        /// Hands xulRunnerPath to the embed manager, which extracts the embedded runtime there when
        /// it is missing, then starts the component registrar on that runtime.
        /// </summary>
        public static void Initialize(string licenseKey, string xulRunnerPath, string profilePath)
        {
            MozEmbedManager.InitializeRuntime(xulRunnerPath);
            XPComponentRegistrar.Init();
            ProfilePath = profilePath;
        }
    }
}
