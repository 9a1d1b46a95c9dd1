using System;
using System.IO;
using System.Windows.Forms;
using ToolsBase;

namespace BrowserExample
{
	/// <summary>
	/// Opens the WebBrowserWindow on the address or file given on the command line.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			WebBrowserWindow window = new WebBrowserWindow("Example");
			window.Url = File.Exists(args[0]) ? new Uri(Path.GetFullPath(args[0])) : new Uri(args[0]);
			Application.Run(window);
		}
	}
}
