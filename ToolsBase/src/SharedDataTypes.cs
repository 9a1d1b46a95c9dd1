using System;
using System.Collections.Generic;
using EnkyLC;
using Newtonsoft.Json;

namespace SharedDataTypes
{
	public enum DongleType
	{
		MagPro
	}

	/// <summary>
	/// An attached dongle as the page sees it; disposing it disposes its dongle.
	/// </summary>
	public class DongleInfo : IDisposable
	{
		[JsonIgnore]
		public EnkyLCDongle EnkyLCDongle { get; set; }

		public bool IsInitialized { get; set; }

		/// <summary>
		/// The dongle's serial number, from its hardware information.
		/// </summary>
		public string Id
		{
			get
			{
				return this.EnkyLCDongle.GetHardwareInfo().SerialNumber.ToString();
			}
		}

		public void Dispose()
		{
			this.EnkyLCDongle.Dispose();
		}
	}

	/// <summary>
	/// A list that disposes its items when it is disposed.
	/// </summary>
	public class DisposeableList<T> : List<T>, IDisposable where T : IDisposable
	{
		public void Dispose()
		{
			foreach (T item in this)
			{
				item.Dispose();
			}
			this.Clear();
		}
	}
}
