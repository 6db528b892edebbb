/*
 * Stand-in for the Intermec.DataCollection device library (the Intermec hand-held's scan engine),
 * with only what IntermecBarcodeScanner uses: BarcodeReader with its BarcodeRead event and
 * ThreadedRead, BarcodeReadEventArgs.strDataBuffer. Scans come from the file that
 * STOCKTAKER_SCAN_FILE names (see ScanFile.cs): while threaded reading is on, each line appended to
 * it raises BarcodeRead on the thread that made the reader.
 */
using System;

using DeviceStandIns;

namespace Intermec.DataCollection
{
	public delegate void BarcodeReadEventHandler(object sender, BarcodeReadEventArgs bre);

	public class BarcodeReadEventArgs : EventArgs
	{
		public string strDataBuffer;

		public BarcodeReadEventArgs(string data)
		{
			strDataBuffer = data;
		}
	}

	public class BarcodeReader : IDisposable
	{
		private readonly ScanFile scanFile;

		public event BarcodeReadEventHandler BarcodeRead;

		public BarcodeReader()
		{
			scanFile = new ScanFile(OnRead);
		}

		/// <summary>
		/// true: read every code from now on and raise BarcodeRead for each; false: stop reading.
		/// </summary>
		public void ThreadedRead(bool start)
		{
			if (start)
				scanFile.Start(false);
			else
				scanFile.Stop();
		}

		public void Dispose()
		{
			scanFile.Dispose();
		}

		private void OnRead(string data)
		{
			if (BarcodeRead != null)
				BarcodeRead(this, new BarcodeReadEventArgs(data));
		}
	}
}
