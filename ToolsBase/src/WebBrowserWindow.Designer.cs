namespace ToolsBase {
    
    
    public partial class WebBrowserWindow : System.Windows.Forms.Form {
        
        private System.ComponentModel.IContainer components;
        
        public System.Windows.Forms.ToolStrip toolStrip;
        
        public System.Windows.Forms.ToolStripButton toolStripButtonBack;
        
        public System.Windows.Forms.ToolStripButton toolStripButtonForward;
        
        public System.Windows.Forms.ToolStripButton toolStripButtonRefresh;
        
        public System.Windows.Forms.Panel panelWebBrowser;
        
        public global::SynoVan.MozNet.MozWebView webBrowser;
        
        private TransparentPanel panelWaitCursor;
        
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebBrowserWindow));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.panelWebBrowser = new System.Windows.Forms.Panel();
            this.panelWaitCursor = new TransparentPanel();
            this.webBrowser = new global::SynoVan.MozNet.MozWebView();
            this.toolStrip.SuspendLayout();
            this.panelWebBrowser.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.toolStripButtonBack,
                        this.toolStripButtonForward,
                        this.toolStripButtonRefresh});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            // 
            // toolStripButtonBack
            // 
            this.toolStripButtonBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonBack, "toolStripButtonBack");
            this.toolStripButtonBack.Image = global::ToolsBase.Properties.Resources.navigate_backward;
            this.toolStripButtonBack.Name = "toolStripButtonBack";
            this.toolStripButtonBack.Click += new System.EventHandler(this.toolStripButtonBack_Click);
            // 
            // toolStripButtonForward
            // 
            this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonForward, "toolStripButtonForward");
            this.toolStripButtonForward.Image = global::ToolsBase.Properties.Resources.navigate_forward;
            this.toolStripButtonForward.Name = "toolStripButtonForward";
            this.toolStripButtonForward.Click += new System.EventHandler(this.toolStripButtonForward_Click);
            // 
            // toolStripButtonRefresh
            // 
            this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRefresh.Image = global::ToolsBase.Properties.Resources.refresh;
            resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
            this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            // 
            // panelWebBrowser
            // 
            this.panelWebBrowser.Controls.Add(this.panelWaitCursor);
            this.panelWebBrowser.Controls.Add(this.webBrowser);
            resources.ApplyResources(this.panelWebBrowser, "panelWebBrowser");
            this.panelWebBrowser.Name = "panelWebBrowser";
            // 
            // panelWaitCursor
            // 
            this.panelWaitCursor.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            resources.ApplyResources(this.panelWaitCursor, "panelWaitCursor");
            this.panelWaitCursor.Name = "panelWaitCursor";
            // 
            // webBrowser
            // 
            this.webBrowser.AllowDnsPrefetch = false;
            this.webBrowser.AllowMetaRedirects = true;
            this.webBrowser.AllowSubFrames = true;
            this.webBrowser.Cursor = System.Windows.Forms.Cursors.Default;
            this.webBrowser.DefaultFavicon = ((System.Drawing.Image)(resources.GetObject("webBrowser.DefaultFavicon")));
            this.webBrowser.DisplaySSLErrors = true;
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.HomePage = "about:neterror";
            this.webBrowser.ImagesEnabled = true;
            this.webBrowser.IsChromeWrapper = true;
            this.webBrowser.IsPreferredURIContentHandler = false;
            this.webBrowser.IsScriptableObject = true;
            this.webBrowser.JavascriptEnabled = true;
            this.webBrowser.MouseGesturesEnabled = false;
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.PluginsEnabled = true;
            this.webBrowser.ScrollPageOnMiddleClick = true;
            this.webBrowser.SpellCheckEnabled = true;
            this.webBrowser.URIContentHandlerEnabled = false;
            this.webBrowser.UseGlobalHistory = false;
            this.webBrowser.DocumentTitleChanged += new System.EventHandler(this.webBrowser_DocumentTitleChanged);
            this.webBrowser.CanGoBackChanged += new System.EventHandler(this.webBrowser_CanGoBackChanged);
            this.webBrowser.CanGoForwardChanged += new System.EventHandler(this.webBrowser_CanGoForwardChanged);
            this.webBrowser.Navigating += new global::SynoVan.MozNet.MozNavigatingEventHandler(this.webBrowser_Navigating);
            this.webBrowser.DocumentCompleted += new System.EventHandler(this.webBrowser_DocumentCompleted);
            this.webBrowser.DomClick += new global::SynoVan.MozNet.MozDomEventHandler(this.webBrowser_DomClick);
            this.webBrowser.WindowExternalCalled += new SynoVan.MozNet.MozWebView.MozWindowExternalHandler(this.webBrowser_WindowExternalCalled);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelWebBrowser);
            this.Controls.Add(this.toolStrip);
            this.Name = "WebBrowserWindow";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.WebBrowserWindow_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panelWebBrowser.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
