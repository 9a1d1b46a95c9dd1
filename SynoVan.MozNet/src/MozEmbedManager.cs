/*
 * Locates or unpacks a XULRunner runtime that ships as an embedded zip resource. Two paths decide
 * whether extraction is needed, ExtractRuntime (reached through GetRuntimeDirectory) and
 * InitializeRuntime, and both call ExtractRuntimeZip when it is. ExtractRuntimeZip loads
 * SharpZipLib from another embedded resource into memory and hands the zip stream to
 * SharpZipWrapper. ExtractRuntime works in a per-assembly-version folder under common application
 * data and records the unpacked release in a moznet.dat file there. InitializeRuntime works under
 * a caller-given path, or under the current directory when that is on a removable drive, and on
 * success leaves the runtime folder in ZipExtractPath for XPComponentRegistrar.
 */
using System;
using System.IO;
using System.Reflection;

namespace SynoVan.MozNet
{
    /// <summary>
    /// Xulrunner Embed Manager class for #MZSL,#MZAIO
    /// </summary>
    public static class MozEmbedManager
    {
        // This is the main 'PreInit' class that initializes xulrunner embedding in an assembly calling, extracting, and loading embedded components.

        static readonly string RuntimeReleaseCode = "3.6.27.1";
        /// <summary>
        /// Manifest resource names, passed to GetManifestResourceStream, of the embedded
        /// SharpZipLib assembly and the runtime zip.
        /// </summary>
        static readonly string SharpZipFileName = "SynoVan.MozNet.embeds.ICSharpCode.SharpZipLib.dll";
        static readonly string RuntimeZipFileName = "SynoVan.MozNet.embeds.xulrunner.zip";
        /// <summary>
        /// {0} is filled with the first three parts of the assembly version, so each assembly
        /// version gets its own runtime folder under common application data.
        /// </summary>
        static readonly string ExtractPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SynoVan\\Runtimes\\XR{0}");

        /// <summary>
        /// Backing field for XulRunnerPath; null until InitializeRuntime assigns the property.
        /// </summary>
        static string _xrPath = null;

        /// <summary>
        /// Folder that holds xul.dll, set by XRExtractionRequired when it finds one;
        /// XPComponentRegistrar's static constructor reads it once.
        /// </summary>
        internal static string ZipExtractPath { get; set; }


        /// <summary>
        /// Gets the Runtime directory.
        /// </summary>
        public static string GetRuntimeDirectory()
        {
            // Returns null when no xul.dll is present after any extraction.
            return ExtractRuntime();
        }

        // Extract the runtime zip from resource to common app-data
        static string ExtractRuntime()
        {
            string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            assemblyVersion = assemblyVersion.Substring(0, assemblyVersion.LastIndexOf("."));

            // Extract runtime
            var extractPath = String.Format(ExtractPath, assemblyVersion);
            bool extract = false;

            // Extract first time run
            if (!Directory.Exists(extractPath)) { Directory.CreateDirectory(extractPath); extract = true; }
            else if (!File.Exists(Path.Combine(extractPath, "Xul.dll"))) extract = true;

            // Extract on Runtime version change
            var current = GetCurrentVersion();

            // With no moznet.dat the release code is recorded before extraction runs; the folder
            // exists by now because it was created above, so SetCurrentVersion does write the
            // file.
            if (String.IsNullOrEmpty(current)) { extract = true; SetCurrentVersion(RuntimeReleaseCode); }
            else
            {
                var release = new Version(RuntimeReleaseCode);
                var recorded = new Version(current);

                if (release > recorded) { extract = true; SetCurrentVersion(release.ToString()); }
            }

            if (extract) ExtractRuntimeZip(extractPath);

            var xulPath = System.IO.Path.Combine(extractPath, "xul.dll");

            // Success is judged only by xul.dll being present, so a null return means no usable
            // runtime.
            if (!File.Exists(xulPath)) extractPath = null;

            return extractPath;
        }

        // Extracts the embedded runtime zip into extractPath
        static void ExtractRuntimeZip(string extractPath)
        {
            // When the SharpZipLib resource is missing or empty, the method returns without
            // extracting and without an error.
            bool loaded = ExtractSharpZipLib();
            if (loaded)
            {
                // A missing zip resource gives a null stream, skipping extraction; the caller's
                // xul.dll check then finds no runtime.
                using (var zipStream = ExtractZipFileToStream())
                    if (zipStream != null && zipStream.Length > 0)
                        using (SharpZipWrapper sharpZip = new SharpZipWrapper(ASMSharpZip))
                        {
                            // The wrapper turns any FastZip error into false, and it surfaces here
                            // as one generic exception.
                            if (!sharpZip.ExtractZipStream(zipStream, extractPath))
                                throw new Exception("Unable to extract embedded runtime.");
                        }
                // Drops the reference to the in-memory SharpZipLib assembly; the next extraction
                // loads it again from the resource.
                ASMSharpZip = null;
            }
        }
       
        // Persist the current runtime version
        static void SetCurrentVersion(string version)
        {
            string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            assemblyVersion = assemblyVersion.Substring(0, assemblyVersion.LastIndexOf("."));
            
            var extractPath = String.Format(ExtractPath, assemblyVersion);

            if (Directory.Exists(extractPath))
            {
                var info_file = System.IO.Path.Combine(extractPath, "moznet.dat");
                // Stored as Base64 of the version text in the system default encoding;
                // GetCurrentVersion reverses both steps.
                File.WriteAllText(info_file, Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(version)));
            }
        }
        // Get current runtime version
        static string GetCurrentVersion()
        {
            // Stays null when the folder or moznet.dat is missing; content that is not Base64
            // makes Convert.FromBase64String throw.
            string current = null;
            string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            assemblyVersion = assemblyVersion.Substring(0, assemblyVersion.LastIndexOf("."));

            var extractPath = String.Format(ExtractPath, assemblyVersion);

            if (Directory.Exists(extractPath))
            {
                var info_file = System.IO.Path.Combine(extractPath, "moznet.dat");
                if (File.Exists(info_file))
                {
                    current =
                        System.Text.Encoding.Default.GetString(Convert.FromBase64String(File.ReadAllText(info_file)));
                }
            }
            return current;
        }

        static bool OnRemovableDrive
        {
            get
            {
                // True when the current directory lies on a removable drive, found by comparing
                // each removable drive's root name, such as E:\, with the current directory's
                // root.
                bool res = false;

                DriveInfo[] driveList = DriveInfo.GetDrives();

                for (int i = 0; i < driveList.Length; i++)
                {
                    DriveInfo drive = driveList[i];

                    if (drive.DriveType == DriveType.Removable)
                    {
                        var ext_drive = drive.RootDirectory;
                        var pwd_drive = new DirectoryInfo(Directory.GetCurrentDirectory()).Root;
                        if (ext_drive.Root.Name == pwd_drive.Root.Name) { res = true; break; }
                    }
                }

                return res;
            }
        }
        static string XulRunnerPath
        {
            get
            {
                return _xrPath;
            }
            set
            {
                // On a removable drive the given value is ignored in favour of the current
                // directory. Otherwise the value must be a non-empty path, since the chosen folder
                // is created when missing and Directory.CreateDirectory rejects null or empty.
                _xrPath = OnRemovableDrive ? Directory.GetCurrentDirectory() : value;
                if (!Directory.Exists(_xrPath)) Directory.CreateDirectory(_xrPath);
            }
        }
        static bool XRExtractionRequired
        {
            get
            {
                // Stays true unless XulRunnerPath\xulrunner holds xul.dll; when it does, the
                // getter also sets ZipExtractPath, so reading it has a side effect.
                bool extract = true;
                if (!String.IsNullOrEmpty(XulRunnerPath))
                {
                    var runtimePath = XulRunnerPath + "\\xulrunner";
                    if (Directory.Exists(runtimePath)) extract = !File.Exists(runtimePath + "\\xul.dll");
                    if (!extract) ZipExtractPath = runtimePath;
                }
                return extract;
            }
        }
        // Called by Xpcom.Initialize: extracts the embedded runtime into XulRunnerPath\xulrunner
        // where it is missing there; XRExtractionRequired then sets ZipExtractPath.
        internal static void InitializeRuntime(string xulRunnerPath)
        {
            XulRunnerPath = xulRunnerPath;
            // Returns early when XulRunnerPath\xulrunner already holds xul.dll.
            if (!XRExtractionRequired) return;

            ExtractRuntimeZip(XulRunnerPath + "\\xulrunner");
            // Read again after extraction; xul.dll still missing means nothing usable was
            // unpacked, which includes the case of a missing SharpZipLib resource.
            if (XRExtractionRequired) throw new Exception("Unable to extract embedded runtime.");
        }
        /// <summary>
        /// SharpZipLib assembly loaded from bytes by ExtractSharpZipLib; set back to null once
        /// ExtractRuntimeZip is done with it.
        /// </summary>
        internal static Assembly ASMSharpZip { get; private set; }
        internal static Stream ExtractZipFileToStream()
        {
            // Null when the zip resource is missing.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(RuntimeZipFileName);
        }
        // Extract assembly from resource
        static byte[] ExtractAssembly(string asmName)
        {
            byte[] buffer = null;

            using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(asmName))
            {
                // A missing resource leaves the buffer null, which ExtractSharpZipLib treats as
                // failure.
                if (resourceStream != null) buffer = StreamToBytes(resourceStream);
            }

            return buffer;
        }

        // Extract #SharpZipLib from resource
        private static bool ExtractSharpZipLib()
        {
            var assemblyBytes = ExtractAssembly(SharpZipFileName);

            // Loading from a byte array brings the library in without writing it to disk.
            if ((assemblyBytes != null) && (assemblyBytes.Length > 0)) { ASMSharpZip = Assembly.Load(assemblyBytes); return true; }

            return false;
        }
        private static byte[] StreamToBytes(Stream input)
        {
            // A seekable stream's length presizes the MemoryStream; otherwise it grows as data
            // arrives.
            int length = (input.CanSeek) ? (int)input.Length : 0;
            var output = new MemoryStream(length);
            try
            {
                int read;
                var buffer = new byte[4096];
                do
                {
                    // Reads 4096-byte chunks until Read returns 0; the final write of 0 bytes adds
                    // nothing.
                    read = input.Read(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, read);
                } while (read != 0);

                return output.ToArray();
            }
            finally
            {
                if (output != null) output.Dispose();
            }
        }
    }
}
