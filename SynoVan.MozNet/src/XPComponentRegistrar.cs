/*
 * Maintains components.list, the list of XPCOM component DLLs in the runtime's components folder,
 * and copies, replaces or deletes component files as a config file directs. The static constructor
 * reads the list once from the folder in MozEmbedManager.ZipExtractPath, so that path must be set
 * before the class is first touched. LoadConfigFile walks the config line by line, changes files
 * under the components folder, and keeps the in-memory list in step through AppendCompToList and
 * RemoveCompFromList. It ends with SaveCompList, which writes the list back and deletes the
 * registry caches.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SynoVan.MozNet
{
	/// <summary>
	/// XPCOM component helper class (Internal access)
	/// </summary>
    static class XPComponentRegistrar
    {
        /// <summary>
        /// Names of the cache files inside the components folder that SaveCompList deletes.
        /// </summary>
        static readonly string compreg_dat = "compreg.dat";
        static readonly string xpti_dat = "xpti.dat";

        /// <summary>
        /// Null when components.list is missing or empty; AppendCompToList then does nothing and
        /// SaveCompList writes nothing.
        /// </summary>
        static List<string> _compList = null;
        static string CompListPath { get; set; }
        internal static List<string> ComponentList { get { return _compList; } private set { _compList = value; } }

        internal static string ComponentDirPath
        {
            get
            {
                // Normally ZipExtractPath\components, the folder holding components.list.
                if (!string.IsNullOrEmpty(CompListPath))
                    return Path.GetDirectoryName(CompListPath);
                return null;
            }
        }
        /// <summary>
        /// Path of the last existing config file passed to LoadConfigFile.
        /// </summary>
        internal static string ConfigFilePath = null;

        static XPComponentRegistrar()
        {
            // Runs once, on first use of the class, so a ZipExtractPath set afterwards is not
            // seen.
            CompListPath = MozEmbedManager.ZipExtractPath;
            if (!string.IsNullOrEmpty(CompListPath))
            {
                if (Directory.Exists(CompListPath))
                {
                    // CompListPath becomes the list file path even when that file is absent, which
                    // keeps ComponentDirPath pointed at the components folder.
                    CompListPath = Path.Combine(CompListPath, "components\\components.list");
                    if (File.Exists(CompListPath))
                    {
                        var text = File.ReadAllText(CompListPath);
                        if (!string.IsNullOrEmpty(text))
                        {
                            _compList = new List<string>();
                            // Entries are split on \n with empty ones dropped; a repeated name is
                            // skipped and first-seen order is kept.
                            foreach (var comp in text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
                                if (!_compList.Contains(comp)) _compList.Add(comp);
                        }
                    }
                }
            }
        }
        // *** Initializes the XPCOM component handler        
        internal static void Init()
        {

        }
        // *** Loads a custom component config file and updates it

        // Format:      <Register / Unregister /> , < name(.xpt) , name(.dll) />

        internal static void LoadConfigFile(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                if (File.Exists(filePath))
                {
                    // Component source files are read from the config file's own folder.
                    string baseDir = System.IO.Path.GetDirectoryName(filePath);

                    ConfigFilePath = filePath;
                    var config = File.ReadAllText(ConfigFilePath);

                    if (!string.IsNullOrEmpty(config))
                    {
                        using (StringReader sr = new StringReader(config))
                        {
                            string line = null;

                            // -2 means no section has been seen yet, so lines before the first
                            // [upgrade], [register] or [unregister] marker are ignored; the
                            // sections set -1, 0 and 1 in that order.
                            int op = -2;

                            while ((line = sr.ReadLine()) != null)
                            {
                                // Start if not a Comment
                                if ((!string.IsNullOrEmpty(line)) && (!line.StartsWith("//")) && (!line.StartsWith("#")))
                                {
                                    // Cuts a trailing comment at //, or at # when the line has no
                                    // //; e.g. "a.dll, a.xpt // x" keeps "a.dll, a.xpt ", and Trim
                                    // removes the spaces later.
                                    if (line.Contains("//")) line = line.Substring(0, line.IndexOf("//"));
                                    else if (line.Contains("#")) line = line.Substring(0, line.IndexOf("#"));

                                    // Markers match case-insensitively anywhere in the line. This
                                    // if stands apart from the chain below, so an [upgrade] line
                                    // falls into the component branch, where it has no comma and
                                    // does nothing.
                                    if (line.ToLower().Contains("[upgrade]")) op = -1; // Upgrade component

                                    if (line.ToLower().Contains("[register]")) op = 0; // New component

                                    else if (line.ToLower().Contains("[unregister]")) op = 1; // Unregister
                                    
                                    else if (op > -2)
                                    {
                                        // Setup up component
                                        string xpt = null, dll = null;

                                        // A line without a comma sets neither name, and every case
                                        // below skips it.
                                        if (line.Contains(","))
                                        {
                                            var parts = Array.ConvertAll(line.Split(','), part => part.Trim());

                                            // Either order works; the part ending in "xpt" is the
                                            // type library. e.g. "foo.dll, foo.xpt" gives xpt
                                            // "foo.xpt", dll "foo.dll". Extra comma-separated
                                            // parts are ignored.
                                            xpt = parts[0].ToLower().EndsWith("xpt") ? parts[0] : parts[1];
                                            dll = !parts[0].ToLower().EndsWith("xpt") ? parts[0] : parts[1];
                                        }

                                        switch (op)
                                        {
                                            // Upgrade

                                            case -1:

                                                if (line.Contains(","))
                                                {
                                                    // A name that resolves outside the components folder
                                                    // gives null.
                                                    var path_xpt = GetComponentFilePath(xpt);
                                                    var path_dll = GetComponentFilePath(dll);

                                                    // break here leaves the switch, so only this line is
                                                    // skipped.
                                                    if ((path_xpt == null) || (path_dll == null))
                                                        break;

                                                    // Removing and then appending moves the entry to the
                                                    // end of the list.
                                                    RemoveCompFromList(dll);
                                                    AppendCompToList(dll);

                                                    // Sources are read from the config file's folder. A
                                                    // missing source throws here, before the old files
                                                    // are deleted and the list is saved.
                                                    var _xpt = File.ReadAllBytes(System.IO.Path.Combine(baseDir, xpt));
                                                    var _dll = File.ReadAllBytes(System.IO.Path.Combine(baseDir, dll));

                                                    if (File.Exists(path_xpt))
                                                        File.Delete(path_xpt);

                                                    if (File.Exists(path_dll))
                                                        File.Delete(path_dll);

                                                    // A component whose files could not be written is
                                                    // not listed.
                                                    if (!writeByteArrayToFile(_xpt, path_xpt))
                                                        RemoveCompFromList(dll);

                                                    if (!writeByteArrayToFile(_dll, path_dll))
                                                        RemoveCompFromList(dll);
                                                }

                                                break;


                                            // Register

                                            case 0:

                                                if (line.Contains(","))
                                                {
                                                    var path_xpt = GetComponentFilePath(xpt);
                                                    var path_dll = GetComponentFilePath(dll);

                                                    if ((path_xpt == null) || (path_dll == null))
                                                        break;

                                                    // Register lists the dll first and unlists it if
                                                    // either write fails; FileMode.Create overwrites
                                                    // files already present.
                                                    AppendCompToList(dll);

                                                    var _xpt = File.ReadAllBytes(System.IO.Path.Combine(baseDir, xpt));
                                                    if (!writeByteArrayToFile(_xpt, path_xpt))
                                                        RemoveCompFromList(dll);

                                                    // The dll source is read only after the xpt has been
                                                    // written, so a missing dll source throws with the
                                                    // xpt already copied, and the exception leaves
                                                    // LoadConfigFile before SaveCompList.
                                                    var _dll = File.ReadAllBytes(System.IO.Path.Combine(baseDir, dll));
                                                    if (!writeByteArrayToFile(_dll, path_dll))
                                                        RemoveCompFromList(dll);
                                                }

                                                break;


                                            // Unregister

                                            case 1:

                                                if (line.Contains(","))
                                                {
                                                    var path_xpt = GetComponentFilePath(xpt);
                                                    var path_dll = GetComponentFilePath(dll);

                                                    if ((path_xpt == null) || (path_dll == null))
                                                        break;

                                                    // Unregister needs no source files; it unlists the
                                                    // dll and deletes both files from the components
                                                    // folder.
                                                    RemoveCompFromList(dll);

                                                    if (File.Exists(path_xpt))
                                                        File.Delete(path_xpt);

                                                    if (File.Exists(path_dll))
                                                        File.Delete(path_dll);
                                                }

                                                break;
                                        }

                                    }
                                }
                            }

                            // The list is saved once, after all lines are processed; an exception
                            // thrown earlier skips the save.
                            SaveCompList();
                        }
                    }
                }
            }
        }

        // Resolve a component file name inside the components directory (null if it points elsewhere)
        static string GetComponentFilePath(string name)
        {
            // The trailing separator makes the prefix test exact: with folder C:\rt\components,
            // "..\x.dll" resolves to C:\rt\x.dll and "..\components2\x.dll" to
            // C:\rt\components2\x.dll, and both fail the prefix C:\rt\components\ and give null. A
            // rooted name replaces the folder in Path.Combine and passes only if it still lies
            // inside.
            var dirFull = Path.GetFullPath(ComponentDirPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(ComponentDirPath, name));

            return full.StartsWith(dirFull, StringComparison.OrdinalIgnoreCase) ? full : null;
        }

        // Write a file from bytes
        static bool writeByteArrayToFile(byte[] buff, string fileName)
        {
            bool ok = false;

            try
            {
                // FileMode.Create truncates an existing file; any error is reported as false, and
                // the file is closed either way.
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    // Closing the writer also closes fs, and the using then disposes it again
                    // without effect.
                    BinaryWriter bin = new BinaryWriter(fs);

                    bin.Write(buff);
                    bin.Close();
                }

                ok = true;
            }
            catch { }
            return ok;
        }
        internal static void RemoveCompFromList(string compName)
        {
            if (!string.IsNullOrEmpty(compName))
                if ((_compList != null) && (_compList.Contains(compName))) _compList.Remove(compName);
        }
        internal static void AppendCompToList(string compName)
        {
            // A name already present is not added again, which keeps the list free of repeats.
            if (compName != null)
                if ((_compList != null) && !_compList.Contains(compName)) _compList.Add(compName);
        }
        internal static void SaveCompList()
        {
            if (!string.IsNullOrEmpty(CompListPath))
            {
                // A null or empty list writes nothing, so after the last component is removed,
                // components.list and the caches stay as they were.
                if ((ComponentList != null) && (ComponentList.Count > 0))
                {
                    string text = null;
                    // Each entry is followed by \n, matching the split in the static constructor.
                    foreach (var comp in ComponentList) text += comp + "\n";

                    if (!string.IsNullOrEmpty(text))
                    {
                        File.WriteAllText(CompListPath, text);

                        // compreg.dat and xpti.dat are XPCOM's component and type-library caches;
                        // removing them makes the runtime rescan the components folder.
                        // File.Delete does not throw when the file is absent.
                        File.Delete(Path.Combine(ComponentDirPath, compreg_dat));
                        File.Delete(Path.Combine(ComponentDirPath, xpti_dat));
                    }
                }
            }
        }
    }
}
