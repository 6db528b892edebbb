/*
 * Stand-in for the HandHeldProducts.Embedded device library (the Honeywell Dolphin's decoder), with
 * only what DolphinBarcodeScanner uses: Decoding.DecodeAssembly (DecodeEvent, DecodeEventArgs,
 * ResultCodes, ScanBarcode, CancelScanBarcode, ScanInProgress, Sound) and Hardware.Sound. A scan is
 * read on the trigger: ScanBarcode (the code calls it on the Print key) takes the next line appended
 * to the file that STOCKTAKER_SCAN_FILE names (see ScanFile.cs), waiting for one until
 * CancelScanBarcode, and raises DecodeEvent with it on the thread that made the decoder.
 */
using System;

using DeviceStandIns;

namespace HandHeldProducts.Embedded.Decoding
{
	public class DecodeAssembly : IDisposable
	{
		public enum ResultCodes
		{
			SUCCESS
		}

		public class DecodeEventArgs : EventArgs
		{
			private readonly ResultCodes resultCode;
			private readonly string message;

			public DecodeEventArgs(ResultCodes resultCode, string message)
			{
				this.resultCode = resultCode;
				this.message = message;
			}

			public ResultCodes ResultCode
			{
				get { return resultCode; }
			}

			public string Message
			{
				get { return message; }
			}
		}

		public delegate void DecodeEventHandler(object sender, DecodeEventArgs e);

		public event DecodeEventHandler DecodeEvent;

		private readonly ScanFile scanFile;
		private readonly HandHeldProducts.Embedded.Hardware.Sound sound = new HandHeldProducts.Embedded.Hardware.Sound();
		private bool scanInProgress;

		public DecodeAssembly()
		{
			scanFile = new ScanFile(OnDecode);
		}

		public HandHeldProducts.Embedded.Hardware.Sound Sound
		{
			get { return sound; }
		}

		public bool ScanInProgress
		{
			get { return scanInProgress; }
		}

		public void ScanBarcode()
		{
			scanInProgress = true;
			scanFile.Start(true);
		}

		public void CancelScanBarcode()
		{
			scanFile.Stop();
			scanInProgress = false;
		}

		public void Dispose()
		{
			scanFile.Dispose();
		}

		private void OnDecode(string message)
		{
			scanInProgress = false;
			if (DecodeEvent != null)
				DecodeEvent(this, new DecodeEventArgs(ResultCodes.SUCCESS, message));
		}
	}
}

namespace HandHeldProducts.Embedded.Hardware
{
	public class Sound
	{
		public enum SoundTypes
		{
			SUCCESS
		}

		/// <summary>
		/// The device's beeper. This machine has none that the stand-in can sound, so nothing plays.
		/// </summary>
		public void Play(SoundTypes sound)
		{
		}
	}
}
