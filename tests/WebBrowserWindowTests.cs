/*
 * Drives the browser window end to end from xUnit. A shared fixture makes local pages, a package,
 * a file to download and a shell script that logs each run; it also captures console output and
 * shows one window that every test in a class reuses. Tests navigate by setting Url, clicking
 * toolbar buttons or clicking built anchors, and call page-facing methods through CallExternal.
 * They read results from the title, toolbar state, the wait panel and captured console lines.
 * Waiting pumps the message loop until a condition holds or ten seconds pass.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SynoVan.MozNet;
using ToolsBase;
using Xunit;

namespace Tests
{
    // The window as the example start joins it, on the browser stand-in; ENKYLC_DONGLES (tests/run.sh)
    // attaches no dongle of the window's vendor key. Pages, the update package, a file to download
    // and a program to open outside, which records that it ran, are made in a temporary folder.
    public sealed class WindowFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "window-tests-" + Guid.NewGuid().ToString("N"));
        public readonly StringWriter Output = new StringWriter();
        public readonly PrefixedWindow Window;
        /// <summary>
        /// Captured during construction, before SetOut replaces it, so Dispose can restore the
        /// console.
        /// </summary>
        readonly TextWriter previousOutput = Console.Out;

        public WindowFixture()
        {
            Directory.CreateDirectory(Folder);
            // Each page's title element holds its name, so after loading the window text reads
            // "Dongles - One" or "Dongles - Two".
            foreach (var title in new[] { "One", "Two" })
                File.WriteAllText(Page(title), "<html><head><title>" + title + "</title></head><body>" + title + "</body></html>");
            File.WriteAllBytes(Path.Combine(Folder, "package.bin"), new byte[3 * 549]);
            File.WriteAllText(Path.Combine(Folder, "report.txt"), "report");
            // The script appends its own path to a file named opened beside it, so a test can tell
            // whether it ran; WaitForExit makes it executable before any test uses it.
            File.WriteAllText(Outside, "#!/bin/sh\necho \"$0\" >> \"$(dirname \"$0\")/opened\"\n");
            Process.Start("chmod", "+x \"" + Outside + "\"").WaitForExit();
            // Redirected before the window exists, so every line it writes, such as dongle
            // callbacks, lands in Output.
            Console.SetOut(Output);

            Window = new PrefixedWindow();
            Window.Show();
        }

        public string Outside
        {
            get { return Path.Combine(Folder, "outside"); }
        }

        public string Page(string title)
        {
            return Path.Combine(Folder, title + ".html");
        }

        public void Open(string title)
        {
            Window.Url = new Uri(Page(title));
        }

        public string[] Opened()
        {
            var opened = Path.Combine(Folder, "opened");
            // If nothing runs, this waits the full ten seconds and then returns an empty array
            // instead of throwing.
            PumpUntil(() => File.Exists(opened));
            return File.Exists(opened) ? File.ReadAllLines(opened) : new string[0];
        }

        public static void PumpUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // Gives up after 10000 ms without error, so callers must assert the outcome
            // themselves; the 10 ms sleep means at most about a thousand passes.
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            Window.Close();
            Console.SetOut(previousOutput);
            Directory.Delete(Folder, true);
        }
    }

    public class PrefixedWindow : WebBrowserWindow
    {
        public PrefixedWindow() : base("Tests")
        {
        }

        protected override string WindowTitlePrefix
        {
            get { return "Dongles - "; }
        }
    }

    /// <summary>
    /// xUnit makes a new instance per test but one WindowFixture per class, so the window, its
    /// history and the console capture carry over between tests.
    /// </summary>
    public class WebBrowserWindowTests : IClassFixture<WindowFixture>
    {
        readonly WindowFixture fixture;
        readonly PrefixedWindow window;

        public WebBrowserWindowTests(WindowFixture fixture)
        {
            this.fixture = fixture;
            window = fixture.Window;
            // Empties captured output and deletes the script's record, so Lines and Opened see
            // only this test.
            fixture.Output.GetStringBuilder().Clear();
            if (File.Exists(Path.Combine(fixture.Folder, "opened"))) File.Delete(Path.Combine(fixture.Folder, "opened"));
        }

        Control WaitPanel
        {
            // The browser panel's first child is the wait panel that covers the page while the
            // window is busy.
            get { return window.panelWebBrowser.Controls[0]; }
        }

        [Fact]
        public void TitleFollowsThePageAndTheWaitCursorShowsWhileNavigating()
        {
            bool waitingWhileNavigating = false;
            // Sampled inside Navigating, because once loading ends the panel is hidden and the
            // toolbar enabled again.
            MozNavigatingEventHandler navigating = (s, e) => waitingWhileNavigating = WaitPanel.Visible && !window.toolStrip.Enabled;
            window.webBrowser.Navigating += navigating;
            fixture.Open("One");
            // Removed at once because later tests share the window; Open returns after loading, so
            // the title is ready.
            window.webBrowser.Navigating -= navigating;

            Assert.True(waitingWhileNavigating);
            Assert.Equal(Cursors.WaitCursor, WaitPanel.Cursor);
            Assert.False(WaitPanel.Visible);
            Assert.True(window.toolStrip.Enabled);
            Assert.Equal("Dongles - One", window.Text);
        }

        [Fact]
        public void BackForwardAndRefreshFollowTheHistory()
        {
            fixture.Open("One");
            fixture.Open("Two");
            Assert.True(window.toolStripButtonBack.Enabled);
            Assert.False(window.toolStripButtonForward.Enabled);

            window.toolStripButtonBack.PerformClick();
            Assert.Equal("Dongles - One", window.Text);
            Assert.True(window.toolStripButtonForward.Enabled);

            window.toolStripButtonForward.PerformClick();
            Assert.Equal("Dongles - Two", window.Text);
            Assert.False(window.toolStripButtonForward.Enabled);

            // Refresh reloads without adding history, so Url stays on Two and forward stays
            // disabled.
            window.toolStripButtonRefresh.PerformClick();
            Assert.Equal(new Uri(fixture.Page("Two")), window.Url);
            Assert.False(window.toolStripButtonForward.Enabled);
        }

        [Fact]
        public void GetDonglesListsNoDongleWhenNoneIsAttached()
        {
            Assert.Equal("[]", window.webBrowser.CallExternal("GetDongles"));
        }

        [Fact]
        public void IsDonglePluggedInAnswersFalseForADongleNotAttached()
        {
            // Answers with the text "False", not a bool, for a known type and an unknown one
            // alike.
            Assert.Equal("False", window.webBrowser.CallExternal("IsDonglePluggedIn", "MagPro", "1001"));
            Assert.Equal("False", window.webBrowser.CallExternal("IsDonglePluggedIn", "NoSuchType", "1001"));
        }

        [Fact]
        public void UpdateDongleDownloadsThePackageAndReportsTheUpdate()
        {
            var package = new Uri(Path.Combine(fixture.Folder, "package.bin")).AbsoluteUri;
            // UpdateDongle answers with a bool instead: false at once for an unknown type, true
            // for MagPro.
            Assert.Equal(false, window.webBrowser.CallExternal("UpdateDongle", "NoSuchType", "1001", package));

            Assert.Equal(true, window.webBrowser.CallExternal("UpdateDongle", "MagPro", "1001", package));
            // Results arrive later on the console; with no dongle attached the package downloads
            // but the update reports False.
            WindowFixture.PumpUntil(() => fixture.Output.ToString().Contains("Dongle_UpdateComplete"));
            Assert.Equal(new[] { "Dongle_PackageDownloaded(True)", "Dongle_UpdateComplete(False)" }, Lines());

            fixture.Output.GetStringBuilder().Clear();
            // A missing package still gets true, then only a failed download line and no update
            // line.
            Assert.Equal(true, window.webBrowser.CallExternal("UpdateDongle", "MagPro", "1001", package + ".missing"));
            WindowFixture.PumpUntil(() => fixture.Output.ToString().Contains("Dongle_PackageDownloaded"));
            Assert.Equal(new[] { "Dongle_PackageDownloaded(False)" }, Lines());
        }

        [Fact]
        public void PageDisablesAndEnablesInteractions()
        {
            window.webBrowser.CallExternal("DisableInteractions");
            Assert.False(window.toolStrip.Enabled);
            Assert.True(WaitPanel.Visible);
            window.webBrowser.CallExternal("EnableInteractions");
            Assert.True(window.toolStrip.Enabled);
            Assert.False(WaitPanel.Visible);
        }

        [Fact]
        public void UnknownExternalMethodIsLeftUnhandled()
        {
            Assert.Null(window.webBrowser.CallExternal("Unknown", "x"));
        }

        [Fact]
        public void LinkToANewWindowOpensOutsideAndOthersNavigate()
        {
            fixture.Open("One");
            // Added after the window's own DomClick handler, so Record sees the Handled flag the
            // window set.
            window.webBrowser.DomClick += Record;
            // Mono here has no program that opens a web address, so the window's Process.Start of
            // the link shows as its Win32Exception; a link to a local program opens nothing.
            Assert.Throws<Win32Exception>(() => window.webBrowser.Click(new MozAnchorElement { Href = "https://example.org/help", Target = "_blank" }));
            // A local program as a _blank target is not started: Opened stays empty after its wait
            // and the page stays One.
            window.webBrowser.Click(new MozAnchorElement { Href = fixture.Outside, Target = "_blank" });
            Assert.Empty(fixture.Opened());
            Assert.Equal(new Uri(fixture.Page("One")), window.Url);

            window.webBrowser.Click(new MozAnchorElement { Href = new Uri(fixture.Page("Two")).AbsoluteUri, Target = "_self" });
            window.webBrowser.DomClick -= Record;
            Assert.Equal("Dongles - Two", window.Text);
            // Worked out: the first click threw inside the window's handler, so Record never ran;
            // the program link then recorded true and the _self link false.
            Assert.Equal(new[] { true, false }, handled);
        }

        readonly System.Collections.Generic.List<bool> handled = new System.Collections.Generic.List<bool>();

        void Record(object sender, MozDomEventArgs e)
        {
            // Runs after the window's handler, which was added first.
            handled.Add(e.Handled);
        }

        [Fact]
        public void DownloadAsksWhetherToOpenTheFile()
        {
            fixture.Open("One");
            // Scheduled before setting Url, because the setter blocks in the modal Download dialog
            // until the timer answers it.
            Answer(DialogResult.No);
            window.Url = new Uri(Path.Combine(fixture.Folder, "report.txt"));

            // Mono here has no program that opens a file address, so the window's Process.Start
            // of the saved file shows as its Win32Exception.
            Answer(DialogResult.Yes);
            // With Yes, the file is saved into the profile folder and then started; the title
            // stays One because a download does not navigate.
            Assert.Throws<Win32Exception>(() => window.Url = new Uri(Path.Combine(fixture.Folder, "report.txt")));
            Assert.Equal("report", File.ReadAllText(Path.Combine(Xpcom.ProfilePath, "report.txt")));
            Assert.Equal("Dongles - One", window.Text);
        }

        static void Answer(DialogResult answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Ticks on the UI thread inside the modal dialog's message loop, waiting until a
                // form titled Download is open.
                var question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Download");
                if (question == null) return;
                // Disposed first so no later tick answers another dialog; setting DialogResult
                // closes the dialog with that answer.
                timer.Dispose();
                question.DialogResult = answer;
            };
            timer.Start();
        }

        [Fact]
        public void UserAgentUrlAndInvokeScript()
        {
            window.UserAgentString = "DongleTool/1.0";
            // The setter writes the user preference that overrides the agent string, and the
            // getter reads that preference back.
            Assert.Equal("DongleTool/1.0", MozUserPreferences.User["general.useragent.override"]);
            Assert.Equal("DongleTool/1.0", window.UserAgentString);

            fixture.Open("Two");
            Assert.Equal(new Uri(fixture.Page("Two")), window.Url);
            // The call returns null and leaves one console line naming the function and its
            // arguments.
            Assert.Null(window.InvokeScript("Show", "a", "b"));
            Assert.Equal(new[] { "Show(a, b)" }, Lines());
        }

        string[] Lines()
        {
            // Empty entries are dropped, so a trailing newline adds no blank line.
            return fixture.Output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    // Run by tests/run.sh with ENKYLC_DONGLES attaching one dongle of the window's vendor key: the
    // generic-user password is a hidden placeholder longer than 8 characters, so the window's
    // dongle paths stop at EnkyLCDongle's length check.
    [Trait("Dongles", "Attached")]
    public class AttachedDongleTests : IClassFixture<WindowFixture>
    {
        /// <summary>
        /// A separate class fixture, so these tests get their own window and folder.
        /// </summary>
        readonly WindowFixture fixture;

        public AttachedDongleTests(WindowFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void GetDonglesStopsAtThePasswordLengthCheck()
        {
            // GetDongles lets the ArgumentException from the length check reach the caller,
            // whereas IsDonglePluggedIn still answers the text False.
            Assert.Throws<ArgumentException>(() => fixture.Window.webBrowser.CallExternal("GetDongles"));
            Assert.Equal("False", fixture.Window.webBrowser.CallExternal("IsDonglePluggedIn", "MagPro", "2001"));
        }
    }
}
