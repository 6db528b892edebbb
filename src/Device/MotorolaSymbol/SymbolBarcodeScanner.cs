/*
 * Wraps the Symbol barcode Reader. Initialize creates the reader, subscribes to its read
 * notification and posts the first read; each completed read is re-raised through OnBarcodeScan and
 * the next read is posted. Stop cancels the posted read and Start posts it again; Terminate and
 * Dispose release the reader.
 */
using System;

using Symbol.Barcode;

namespace StockTaker.Device.MotorolaSymbol
{
	public class SymbolBarcodeScanner : BarcodeScanner
	{
		private Reader symbolReader = null;
		private ReaderData readerData = null;

		public override bool Initialize()
		{
			if (symbolReader != null)
			{
				// Already initialized
				return false;
			}

			symbolReader = new Reader();
			readerData = new ReaderData();
			symbolReader.ReadNotify += new EventHandler(symbolReader_ReadNotify);
			symbolReader.Read(readerData);

			return true;
		}

		public override void Start()
		{
			if (symbolReader != null)
			{
				symbolReader.Read(readerData);
			}
		}

		public override void Stop()
		{
			if (symbolReader != null)
			{
				symbolReader.Flush();
			}
		}

		public override void Terminate()
		{
			if (symbolReader != null)
			{
				symbolReader.ReadNotify -= new EventHandler(symbolReader_ReadNotify);
				symbolReader.Flush();
				symbolReader.Dispose();
				symbolReader = null;
			}
		}

		private void symbolReader_ReadNotify(object sender, EventArgs e)
		{
			ReaderData data = symbolReader.GetNextReadData();
			if (data != null)
			{
				// Raise the event
				OnBarcodeScan(new BarcodeScannerEventArgs(data.Text));
			}

			// A form may have disposed of the scanner while handling the scan.
			if (symbolReader != null)
			{
				symbolReader.Read(readerData);
			}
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
