/*
 * Checks how the embedded Mozilla runtime is set up, in two tests. The first checks that the
 * runtime directory is extracted and that its release is recorded in moznet.dat as Base64 text. It
 * then checks that the directory is repaired when that record differs or a file is gone. The
 * second initializes a runtime under a temporary folder and drives the component registrar with a
 * config file that registers, unregisters and upgrades components, checking the installed files
 * and the saved components.list. The registrar's component directory belongs to the first runtime
 * this process initialized, so the second test depends on process-wide state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SynoVan.MozNet;
using Xunit;

namespace Tests
{
    public class MozNetTests
    {
        [Fact]
        public void GetRuntimeDirectoryExtractsTheRuntimeAndRecordsItsRelease()
        {
            var directory = MozEmbedManager.GetRuntimeDirectory();
            Assert.NotNull(directory);
            var list = Path.Combine(directory, "components", "components.list");
            var recorded = Path.Combine(directory, "moznet.dat");
            Assert.True(File.Exists(list));
            // The release text is Base64 of Encoding.Default bytes, so it is decoded the same way
            // before the comparison.
            Assert.Equal("3.6.27.1", Encoding.Default.GetString(Convert.FromBase64String(File.ReadAllText(recorded))));

            // A different recorded release plus a deleted list make the next call extract again:
            // it returns the same directory, restores components.list and rewrites moznet.dat with
            // the current release.
            File.WriteAllText(recorded, Convert.ToBase64String(Encoding.Default.GetBytes("3.6.9.1")));
            File.Delete(list);
            Assert.Equal(directory, MozEmbedManager.GetRuntimeDirectory());
            Assert.True(File.Exists(list));
            Assert.Equal("3.6.27.1", Encoding.Default.GetString(Convert.FromBase64String(File.ReadAllText(recorded))));
        }

        [Fact]
        public void InitializeExtractsTheRuntimeAndTheRegistrarAppliesAConfigFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), "moznet-tests-" + Guid.NewGuid().ToString("N"));
            Xpcom.Initialize("<MOZNET-LICENSE-KEY>", folder, folder);
            // The expected path joins the folder and xulrunner with a literal backslash, so it is
            // compared as text, not built with Path.Combine.
            Assert.Equal(folder + "\\xulrunner", MozEmbedManager.ZipExtractPath);
            Assert.True(File.Exists(Path.Combine(folder, "xulrunner", "xul.dll")));
            Assert.Contains("browsercomps.dll", XPComponentRegistrar.ComponentList);

            // The registrar reads the first runtime this process initialized.
            var components = XPComponentRegistrar.ComponentDirPath;
            // Names in the config resolve against this folder, and the installed copies land in
            // the components directory.
            var source = Path.Combine(folder, "config");
            Directory.CreateDirectory(source);
            foreach (var name in new[] { "new.dll", "new.xpt", "up.dll", "up.xpt" })
                File.WriteAllText(Path.Combine(source, name), "new " + name);
            // up.dll and up.xpt exist in both places with different text, so the installed text
            // shows whether the upgrade happened; compreg.dat and xpti.dat are seeded so their
            // removal can be checked.
            foreach (var name in new[] { "old.dll", "old.xpt", "up.dll", "up.xpt", "compreg.dat", "xpti.dat" })
                File.WriteAllText(Path.Combine(components, name), "old " + name);
            XPComponentRegistrar.AppendCompToList("old.dll");
            XPComponentRegistrar.AppendCompToList("up.dll");
            var config = Path.Combine(source, "components.cfg");
            // The config mixes forms the parser must accept: a comment line, an entry before any
            // section header, a trailing // comment, pairs in either order with stray spaces, and
            // a path leaving the source folder, which must be neither copied nor listed.
            File.WriteAllText(config, string.Join("\n",
                "# components of the example",
                "new.xpt, new.dll",
                "[register]",
                "new.dll, new.xpt   // added",
                "../outside.dll, ../outside.xpt",
                "[unregister]",
                "old.xpt , old.dll",
                "[upgrade]",
                "up.dll, up.xpt"));

            XPComponentRegistrar.LoadConfigFile(config);

            Assert.Equal("new new.xpt", File.ReadAllText(Path.Combine(components, "new.xpt")));
            Assert.Equal("new up.dll", File.ReadAllText(Path.Combine(components, "up.dll")));
            Assert.False(File.Exists(Path.Combine(components, "old.dll")) || File.Exists(Path.Combine(components, "old.xpt")));
            Assert.False(File.Exists(Path.Combine(components, "compreg.dat")) || File.Exists(Path.Combine(components, "xpti.dat")));
            // Looked up through the components directory's parent, which is where a ../ name would
            // land if it were copied.
            Assert.False(File.Exists(Path.Combine(components, "..", "outside.dll")));
            var saved = File.ReadAllText(Path.Combine(components, "components.list")).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(XPComponentRegistrar.ComponentList, saved);
            // The list ends with new.dll then up.dll, so the upgrade re-appends up.dll after the
            // newly registered entry instead of keeping the place it was appended to earlier.
            Assert.Equal(new[] { "new.dll", "up.dll" }, saved.Skip(saved.Length - 2));
            Assert.DoesNotContain("old.dll", saved);
            Assert.DoesNotContain("../outside.dll", saved);

            // An upgrade whose source is missing fails before the installed files are deleted.
            File.Delete(Path.Combine(source, "up.xpt"));
            File.WriteAllText(config, "[upgrade]\nup.dll, up.xpt");
            Assert.Throws<FileNotFoundException>(() => XPComponentRegistrar.LoadConfigFile(config));
            Assert.Equal("new up.xpt", File.ReadAllText(Path.Combine(components, "up.xpt")));
            Assert.Equal("new up.dll", File.ReadAllText(Path.Combine(components, "up.dll")));
            Directory.Delete(folder, true);
        }
    }
}
