// Stand-in for the browser engine's control. The engine (the xulrunner runtime) renders pages and
// runs their scripts; this plain control only loads a page's text (file and http addresses),
// shows it, reads its title and keeps the back/forward history. It runs no script: CallExternal
// and Click do a page's part, and Window.InvokeScript writes the call to standard output.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SynoVan.MozNet
{
    public class MozWebView : UserControl
    {
        public delegate void MozWindowExternalHandler(object sender, MozWindowExternalEventArgs e);

        public event EventHandler DocumentTitleChanged;
        public event EventHandler CanGoBackChanged;
        public event EventHandler CanGoForwardChanged;
        public event EventHandler DocumentCompleted;
        public event MozNavigatingEventHandler Navigating;
        public event MozDomEventHandler DomClick;
        public event MozWindowExternalHandler WindowExternalCalled;

        readonly List<Uri> _history = new List<Uri>();
        int _index = -1;
        readonly TextBox _page = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        public MozWebView()
        {
            Document = new MozDocument("");
            Window = new MozWindow();
            Controls.Add(_page);
        }

        // Settings of the engine, kept as set.
        public bool AllowDnsPrefetch { get; set; }
        public bool AllowMetaRedirects { get; set; }
        public bool AllowSubFrames { get; set; }
        public Image DefaultFavicon { get; set; }
        public bool DisplaySSLErrors { get; set; }
        public string HomePage { get; set; }
        public bool ImagesEnabled { get; set; }
        public bool IsChromeWrapper { get; set; }
        public bool IsPreferredURIContentHandler { get; set; }
        public bool IsScriptableObject { get; set; }
        public bool JavascriptEnabled { get; set; }
        public bool MouseGesturesEnabled { get; set; }
        public bool PluginsEnabled { get; set; }
        public bool ScrollPageOnMiddleClick { get; set; }
        public bool SpellCheckEnabled { get; set; }
        public bool URIContentHandlerEnabled { get; set; }
        public bool UseGlobalHistory { get; set; }

        public Uri Url { get { return _index < 0 ? null : _history[_index]; } }
        public bool CanGoBack { get { return _index > 0; } }
        public bool CanGoForward { get { return _index < _history.Count - 1; } }
        public MozDocument Document { get; private set; }
        public MozWindow Window { get; private set; }

        public void Navigate(string url)
        {
            LoadPage(new Uri(url), 0);
        }

        public void GoBack()
        {
            if (CanGoBack) LoadPage(_history[_index - 1], -1);
        }

        public void GoForward()
        {
            if (CanGoForward) LoadPage(_history[_index + 1], 1);
        }

        // Does a page script's window.external call: raises WindowExternalCalled and gives back its Result.
        public object CallExternal(string methodName, params object[] parameters)
        {
            var e = new MozWindowExternalEventArgs(methodName, parameters);
            if (WindowExternalCalled != null) WindowExternalCalled(this, e);
            return e.Result;
        }

        // Does a click on an element: raises DomClick and, unless handled, follows a link.
        public new void Click(MozElement element)
        {
            var e = new MozDomEventArgs(element);
            if (DomClick != null) DomClick(this, e);
            var anchor = element.AsAnchorElement();
            if (!e.Handled && anchor != null && !string.IsNullOrEmpty(anchor.Href)) Navigate(anchor.Href);
        }

        // Loads an address; step is -1 or 1 for a move through the history, 0 for a new entry.
        void LoadPage(Uri uri, int step)
        {
            bool couldGoBack = CanGoBack, couldGoForward = CanGoForward;
            string oldTitle = Document.Title;
            if (Navigating != null) Navigating(this, new MozNavigatingEventArgs());

            byte[] data;
            bool isPage;
            try
            {
                using (var client = new WebClient())
                {
                    data = client.DownloadData(uri);
                    var contentType = uri.IsFile ? null : client.ResponseHeaders[HttpResponseHeader.ContentType];
                    isPage = uri.IsFile ? Regex.IsMatch(uri.LocalPath, @"\.html?$", RegexOptions.IgnoreCase) : (contentType ?? "").Contains("html");
                }
            }
            catch (WebException ex)
            {
                data = Encoding.UTF8.GetBytes(ex.Message);
                isPage = true;
            }

            if (isPage)
            {
                if (step != 0) _index += step;
                else if (Url != uri)
                {
                    _history.RemoveRange(_index + 1, _history.Count - _index - 1);
                    _history.Add(uri);
                    _index++;
                }
                var text = Encoding.UTF8.GetString(data);
                var title = Regex.Match(text, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Document = new MozDocument(WebUtility.HtmlDecode(title.Groups[1].Value.Trim()));
                _page.Text = text;
            }
            else
            {
                var file = Path.Combine(Xpcom.ProfilePath, Path.GetFileName(uri.LocalPath));
                File.WriteAllBytes(file, data);
                MozDownloadHelper.OnDownloadStarting(this, new MozDownloadStartingArgs(new Uri(file)));
            }

            if (Document.Title != oldTitle && DocumentTitleChanged != null) DocumentTitleChanged(this, EventArgs.Empty);
            if (CanGoBack != couldGoBack && CanGoBackChanged != null) CanGoBackChanged(this, EventArgs.Empty);
            if (CanGoForward != couldGoForward && CanGoForwardChanged != null) CanGoForwardChanged(this, EventArgs.Empty);
            if (DocumentCompleted != null) DocumentCompleted(this, EventArgs.Empty);
        }
    }

    public class MozDocument
    {
        public MozDocument(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }

    public class MozWindow
    {
        // The stand-in runs no script: the call is written as a line to standard output.
        public void InvokeScript(string name, params string[] parameters)
        {
            Console.WriteLine("{0}({1})", name, string.Join(", ", parameters));
        }
    }

    public class MozWindowExternalEventArgs : EventArgs
    {
        public MozWindowExternalEventArgs(string methodName, object[] parameters)
        {
            MethodName = methodName;
            Parameters = parameters;
        }

        public string MethodName { get; private set; }
        public object[] Parameters { get; private set; }
        public object Result { get; set; }
    }

    public delegate void MozNavigatingEventHandler(object sender, MozNavigatingEventArgs e);

    public class MozNavigatingEventArgs : EventArgs
    {
    }
}
