/*
 * Stand-in for the Symbol.Barcode device library (the Motorola/Symbol hand-held's scan engine),
 * reduced to what the program's SymbolBarcodeScanner uses: a Reader on which a read is posted
 * (Read) or cancelled (Flush); when a code is scanned the pending read completes, ReadNotify is
 * raised on the thread that made the reader and GetNextReadData gives the ReaderData with the text.
 * Scans come from the file that STOCKTAKER_SCAN_FILE names (see ScanFile.cs): each line appended to
 * it completes the pending read.
 */
using System;
using System.Collections.Generic;

using DeviceStandIns;

namespace Symbol.Barcode
{
	public class ReaderData
	{
		private string text = String.Empty;

		public string Text
		{
			get { return text; }
			internal set { text = value; }
		}
	}

	public class Reader : IDisposable
	{
		private readonly ScanFile scanFile;
		private readonly Queue<ReaderData> done = new Queue<ReaderData>();
		private ReaderData pending;

		public event EventHandler ReadNotify;

		public Reader()
		{
			scanFile = new ScanFile(OnScan);
		}

		/// <summary>
		/// Posts a read: the next code scanned is put into readerData.
		/// </summary>
		public void Read(ReaderData readerData)
		{
			pending = readerData;
			scanFile.Start(true);
		}

		/// <summary>
		/// Cancels the posted read.
		/// </summary>
		public void Flush()
		{
			scanFile.Stop();
			pending = null;
		}

		public ReaderData GetNextReadData()
		{
			return done.Count > 0 ? done.Dequeue() : null;
		}

		public void Dispose()
		{
			scanFile.Dispose();
		}

		private void OnScan(string text)
		{
			if (pending == null)
				return;
			pending.Text = text;
			done.Enqueue(pending);
			pending = null;
			if (ReadNotify != null)
				ReadNotify(this, EventArgs.Empty);
		}
	}
}
