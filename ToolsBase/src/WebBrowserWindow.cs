/*
 * Hosts an embedded browser view in a form with back, forward and refresh buttons, and lets page
 * script call into the host through window.external to list dongles, check whether one is plugged
 * in, and download and apply an update package. The constructor first sets up the browser engine
 * with a per-profile data folder and only then builds the designer controls. While a page loads, a
 * wait-cursor overlay is shown and the toolbar is disabled. A dongle update passes through three
 * stages: the UpdateDongle script call, the download callback, and a thread-pool job that writes
 * to the dongle. These stages share state through the _DongleUpdate field and report back through
 * the script functions Dongle_PackageDownloaded and Dongle_UpdateComplete.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using EnkyLC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynoVan.MozNet;
using SharedDataTypes;

namespace ToolsBase
{
	public partial class WebBrowserWindow : Form
	{
		private const string mozprefUserAgentString = "general.useragent.override";

		/// <summary>
		/// Holds the update in progress across the script call, the download callback and the
		/// worker job; each UpdateDongle call replaces it.
		/// </summary>
		private WebBrowserWindow.DongleUpdate _DongleUpdate;

		private const string EnkyLC_GenericUserPassword = "<GENERIC-USER-PASSWORD>";

		/// <summary>
		/// UpdateTitle puts this value in front of the page title; subclasses override it to supply
		/// a prefix.
		/// </summary>
		protected virtual string WindowTitlePrefix
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// When true, DocumentCompleted lifts the interaction lock. The script's
		/// DisableInteractions request clears it so that a finished load keeps the lock, and each
		/// new navigation sets it back to true.
		/// </summary>
		private bool OverwriteDisableInteractions = true;

		public WebBrowserWindow(string profilePath)
		{
			EnkyLCDongle.VendorKey = 0u;
			// Engine setup runs before InitializeComponent, which constructs the web view control.
			WebBrowserWindow.InitWebBrowser(profilePath);
			this.InitializeComponent();
			// Black at alpha 1 of 255 keeps the page visible beneath the overlay panel that
			// carries the wait cursor.
			this.panelWaitCursor.BackColor = Color.FromArgb(1, 0, 0, 0);
		}

		private void WebBrowserWindow_Load(object sender, EventArgs e)
		{
			this.webBrowser.BackColor = Color.Black;
			this.UpdateTitle();
		}

		private void toolStripButtonBack_Click(object sender, EventArgs e)
		{
			this.webBrowser.GoBack();
		}

		private void toolStripButtonForward_Click(object sender, EventArgs e)
		{
			this.webBrowser.GoForward();
		}

		private void toolStripButtonRefresh_Click(object sender, EventArgs e)
		{
			// Refresh navigates again to the current absolute URI.
			this.webBrowser.Navigate(this.webBrowser.Url.AbsoluteUri);
		}

		private static void InitWebBrowser(string profilePath)
		{
			string dir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "WebBrowser");
			// For example, profilePath "Tools" gives ApplicationData\DongleLicenseSystem\Tools;
			// CreateDirectory does nothing if the folder already exists.
			string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DongleLicenseSystem"), profilePath);
			Directory.CreateDirectory(path);
			SynoVan.MozNet.Xpcom.Initialize("<MOZNET-LICENSE-KEY>", dir, path);
			GlobalSettings.RunInKioskMode = true;
			GlobalSettings.DownloadMode = GlobalSettings.DownloadModes.Inside;
			MozDownloadHelper.DownloadStarting += new MozDownloadHelper.MozDownloadHelperHandler(WebBrowserWindow.browser_DownloadStarting);
		}

		private static void browser_DownloadStarting(object sender, MozDownloadStartingArgs e)
		{
			// A file URI shows only its file name in the prompt; any other URI is shown in full.
			string fileName = e.TargetFile.IsFile ? Path.GetFileName(e.TargetFile.LocalPath) : e.TargetFile.AbsoluteUri;
			// The default button is No, so pressing Enter does not open the file.
			DialogResult answer = MessageBox.Show(string.Format("Open the downloaded file \"{0}\"?", fileName), "Download", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (answer != DialogResult.Yes)
			{
				return;
			}
			// The shell opens the file with whatever handler it associates with that URI.
			Process.Start(e.TargetFile.AbsoluteUri);
		}

		private void webBrowser_DomClick(object sender, MozDomEventArgs e)
		{
			MozAnchorElement mozAnchorElement = e.Target.AsAnchorElement();
			// Links that target a new window or a named frame (any target except empty, _self,
			// _parent or _top) are marked handled, so the view does not follow them.
			if (mozAnchorElement != null && mozAnchorElement.Target != "" && mozAnchorElement.Target != "_self" && mozAnchorElement.Target != "_parent" && mozAnchorElement.Target != "_top")
			{
				e.Handled = true;
				// Only a web address goes to the shell; a page's link to a local file or program opens nothing.
				Uri address;
				if (Uri.TryCreate(mozAnchorElement.Href, UriKind.Absolute, out address) && (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps))
				{
					Process.Start(address.AbsoluteUri);
				}
			}
		}

		public string UserAgentString
		{
			get
			{
				// Reads and writes the user-agent override preference; the getter casts the stored
				// value to string.
				return (string)MozUserPreferences.User[WebBrowserWindow.mozprefUserAgentString];
			}
			set
			{
				MozUserPreferences.User[WebBrowserWindow.mozprefUserAgentString] = value;
			}
		}

		public Uri Url
		{
			get
			{
				return this.webBrowser.Url;
			}
			set
			{
				// Setting the property only starts navigation to the absolute URI.
				this.webBrowser.Navigate(value.AbsoluteUri);
			}
		}

		private void webBrowser_CanGoBackChanged(object sender, EventArgs e)
		{
			// The Back and Forward buttons follow the view's history state whenever that state
			// changes.
			this.toolStripButtonBack.Enabled = this.webBrowser.CanGoBack;
		}

		private void webBrowser_CanGoForwardChanged(object sender, EventArgs e)
		{
			this.toolStripButtonForward.Enabled = this.webBrowser.CanGoForward;
		}

		private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
		{
			this.UpdateTitle();
		}

		private void webBrowser_Navigating(object sender, MozNavigatingEventArgs e)
		{
			this.OverwriteDisableInteractions = true;
			// Every navigation locks the UI until DocumentCompleted.
			this.DisableInteractions();
		}

		private void webBrowser_DocumentCompleted(object sender, EventArgs e)
		{
			if (this.OverwriteDisableInteractions)
			{
				this.EnableInteractions();
			}
			this.UpdateTitle();
		}

		private void UpdateTitle()
		{
			// The title is the prefix followed by the document title, for example "" + "Start"
			// gives "Start".
			this.Text = this.WindowTitlePrefix + this.webBrowser.Document.Title;
		}

		private void DisableInteractions()
		{
			this.panelWaitCursor.Visible = true;
			this.toolStrip.Enabled = false;
		}

		private void EnableInteractions()
		{
			this.panelWaitCursor.Visible = false;
			this.toolStrip.Enabled = true;
		}

		public object InvokeScript(string scriptName, params string[] parameters)
		{
			// Any value the script returns is discarded, so this method always returns null.
			this.webBrowser.Window.InvokeScript(scriptName, parameters);
			return null;
		}

		private void webBrowser_WindowExternalCalled(object sender, MozWindowExternalEventArgs e)
		{
			object result = null;
			// When ScriptRequest does not recognise a method name, e.Result is left as it was.
			if (!this.ScriptRequest(e.MethodName, e.Parameters, ref result))
			{
				return;
			}
			e.Result = result;
		}

		/// <summary>
		/// Returns true when the method name is handled and false otherwise. GetDongles and
		/// IsDonglePluggedIn return strings, while UpdateDongle returns a boolean.
		/// </summary>
		protected virtual bool ScriptRequest(string methodName, object[] parameters, ref object result)
		{
			switch (methodName)
			{
				case "GetDongles":
				{
					DisposeableList<DongleInfo> donglesInfos = WebBrowserWindow.GetDonglesInfos();
					// Serializes every DongleInfo into JSON array text, and then disposes the
					// list.
					result = JArray.FromObject(donglesInfos).ToString();
					donglesInfos.Dispose();
					break;
				}
				case "DisableInteractions":
					this.OverwriteDisableInteractions = false;
					this.DisableInteractions();
					break;
				case "EnableInteractions":
					this.EnableInteractions();
					break;
				case "UpdateDongle":
				{
					this._DongleUpdate = new WebBrowserWindow.DongleUpdate();
					// Takes its parameters by position: the type name, the hardware id and the
					// package URL.
					string dongleTypeName = (string)parameters[0];
					string dongleHardwareId = (string)parameters[1];
					string packageUrl = (string)parameters[2];
					try
					{
						this._DongleUpdate.DongleType = (DongleType)Enum.Parse(typeof(DongleType), dongleTypeName);
						this._DongleUpdate.DongleHardwareId = dongleHardwareId;
					}
					catch
					{
						// An unknown type name is still treated as handled, and the page receives
						// false.
						result = false;
						return true;
					}
					this._DongleUpdate.WebClient = new WebClient();
					WebClient webClient = this._DongleUpdate.WebClient;
					webClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(this._WebClient_DownloadDataCompleted);
					// The download runs asynchronously, and _WebClient_DownloadDataCompleted
					// continues the update when it finishes.
					webClient.DownloadDataAsync(new Uri(packageUrl));
					result = true;
					break;
				}
				case "IsDonglePluggedIn":
				{
					// The result starts as "False". Any exception, such as a bad type name, leaves
					// it at "False", and a found dongle makes it "True".
					result = false.ToString();
					string dongleType = (string)parameters[0];
					string hardwareId = (string)parameters[1];
					try
					{
						using (EnkyLCDongle enkyLCDongle = WebBrowserWindow.FindDongle((DongleType)Enum.Parse(typeof(DongleType), dongleType), hardwareId))
						{
							if (enkyLCDongle != null)
							{
								result = true.ToString();
							}
						}
					}
					catch
					{
					}
					break;
				}
				default:
					return false;
			}
			return true;
		}

		private void _WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
		{
			// The page learns whether the download succeeded before anything else happens, and a
			// failed download ends the update there.
			bool success = e.Error == null;
			this.InvokeScript("Dongle_PackageDownloaded", new string[]
			{
				success.ToString()
			});
			if (!success)
			{
				return;
			}
			this._DongleUpdate.UpdateData = e.Result;
			this._DongleUpdate.WebClient.Dispose();
			// Dongle writes run off the UI thread, and the update object is passed in as the job's
			// state.
			ThreadPool.QueueUserWorkItem(delegate(object o)
			{
				WebBrowserWindow.DongleUpdate dongleUpdate = (WebBrowserWindow.DongleUpdate)o;
				// Only MagPro dongles are written. Other types go straight to reporting, with
				// DongleUpdated left false.
				if (dongleUpdate.DongleType == DongleType.MagPro)
				{
					try
					{
						using (EnkyLCDongle enkyLCDongle = WebBrowserWindow.FindDongle(dongleUpdate.DongleType, dongleUpdate.DongleHardwareId))
						{
							if (enkyLCDongle != null)
							{
								using (MemoryStream memoryStream = new MemoryStream(this._DongleUpdate.UpdateData))
								{
									// The package is read in three consecutive fixed-size blocks,
									// and each block is passed to Update in order.
									byte[] buffer = new byte[549];
									memoryStream.Read(buffer, 0, buffer.Length);
									enkyLCDongle.Update(buffer);
									memoryStream.Read(buffer, 0, buffer.Length);
									enkyLCDongle.Update(buffer);
									memoryStream.Read(buffer, 0, buffer.Length);
									enkyLCDongle.Update(buffer);
								}
								// This is set only when all three Update calls return without
								// throwing.
								this._DongleUpdate.DongleUpdated = true;
							}
						}
					}
					catch (EnkyLCException)
					{
					}
				}
				// BeginInvoke moves the script call back onto the form's UI thread.
				base.BeginInvoke(new Action(delegate
				{
					this.InvokeScript("Dongle_UpdateComplete", new string[]
					{
						this._DongleUpdate.DongleUpdated.ToString()
					});
				}));
			}, this._DongleUpdate);
		}

		protected static DisposeableList<DongleInfo> GetDonglesInfos()
		{
			DisposeableList<DongleInfo> disposeableList = new DisposeableList<DongleInfo>();
			// Probes dongles by index from 0 until the constructor throws
			// EnkyLCFindDeviceFailedException. Other EnkyLC errors skip that index. For example,
			// dongles at 0 and 1 stop the loop at index 2 and give a list of two.
			int index = 0;
			while (true)
			{
				try
				{
					EnkyLCDongle enkyLCDongle = new EnkyLCDongle(index);
					DongleInfo dongleInfo = new DongleInfo
					{
						EnkyLCDongle = enkyLCDongle
					};
					try
					{
						// The dongle counts as initialized if it accepts the generic password; on
						// an invalid password it is still listed, marked uninitialized.
						enkyLCDongle.GenericUserPassword(WebBrowserWindow.EnkyLC_GenericUserPassword);
						dongleInfo.IsInitialized = true;
					}
					catch (EnkyLCInvalidPasswordException)
					{
						dongleInfo.IsInitialized = false;
					}
					disposeableList.Add(dongleInfo);
				}
				catch (EnkyLCFindDeviceFailedException)
				{
					break;
				}
				catch (EnkyLCException)
				{
				}
				index++;
			}
			return disposeableList;
		}

		protected static EnkyLCDongle FindDongle(DongleType type, string hardwareId)
		{
			using (DisposeableList<DongleInfo> donglesInfos = WebBrowserWindow.GetDonglesInfos())
			{
				DongleInfo dongleInfo = null;
				foreach (DongleInfo info in donglesInfos)
				{
					if (info.Id == hardwareId)
					{
						dongleInfo = info;
						break;
					}
				}
				if (dongleInfo != null)
				{
					// The match is taken out of the list before the list is disposed, and callers
					// wrap the returned dongle in using.
					donglesInfos.Remove(dongleInfo);
					return dongleInfo.EnkyLCDongle;
				}
			}
			return null;
		}

		/// <summary>
		/// Carries one update's download client, target dongle, package bytes and outcome between
		/// the stages.
		/// </summary>
		private class DongleUpdate
		{
			public byte[] UpdateData;

			public DongleType DongleType;

			public string DongleHardwareId;

			public bool DongleUpdated;

			public WebClient WebClient = new WebClient();
		}
	}
}
