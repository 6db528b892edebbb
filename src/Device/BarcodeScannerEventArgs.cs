/*
 * Carries a scanner data string to event handlers, readable only through Data.
 */
using System;

namespace StockTaker.Device
{
	public class BarcodeScannerEventArgs : EventArgs
	{
		private string data;

		public BarcodeScannerEventArgs(string data)
		{
			this.data = data;
		}

		public string Data
		{
			get { return data; }
		}
	}
}
