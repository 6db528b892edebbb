/*
 * Wraps the Intermec BarcodeReader. Initialize creates the reader, subscribes to its read event
 * and starts threaded reading, and each decoded string is re-raised through OnBarcodeScan.
 * Terminate and Dispose release the reader; Start and Stop do nothing.
 */
using System;

using Intermec.DataCollection;

namespace StockTaker.Device.Intermec
{
	public class IntermecBarcodeScanner : BarcodeScanner
	{
		private BarcodeReader intermecReader = null;

		public override bool Initialize()
		{
			// A second call returns false and keeps the existing reader; after Terminate,
			// Initialize can create a new one.
			if (intermecReader != null)
			{
				// Already initialized
				return false;
			}

			intermecReader = new BarcodeReader();
			intermecReader.BarcodeRead += new BarcodeReadEventHandler(intermecReader_BarcodeRead);
			intermecReader.ThreadedRead(true);


			return true;
		}

		public override void Start()
		{
		}

		public override void Stop()
		{
		}

		public override void Terminate()
		{
			if (intermecReader != null)
			{
				intermecReader.Dispose();
				intermecReader = null;
			}
		}

		private void intermecReader_BarcodeRead(object sender, BarcodeReadEventArgs bre) 
		{
			// Raise the event
			OnBarcodeScan(new BarcodeScannerEventArgs(bre.strDataBuffer));
		}

		#region IDisposable Members

		public override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Terminate();
			}
		}

		#endregion
	}
}
