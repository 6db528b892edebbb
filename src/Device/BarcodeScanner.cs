/*
 * Base of the device scanners. The constructor runs Initialize and keeps its result in initSuccess
 * (the Dolphin scanner's constructor reads it); each scan the device reads is raised to the forms
 * through OnBarcodeScan as a BarcodeScan event. Start(Form) and Stop(Form) fall back to Start and
 * Stop for devices that need no form. Cleanup goes through Dispose(bool): true from Dispose(), false
 * from the finalizer.
 */
using System;
using System.Windows.Forms;

namespace StockTaker.Device
{
	public abstract class BarcodeScanner : IDisposable
	{
		public delegate void BarcodeScanEventHandler(object sender, BarcodeScannerEventArgs e);

		public event BarcodeScanEventHandler BarcodeScan;

		/// <summary>
		/// What Initialize returned when the constructor ran it.
		/// </summary>
		protected bool initSuccess;

		protected BarcodeScanner()
		{
			initSuccess = Initialize();
		}

		public abstract bool Initialize();
		public abstract void Start();
		public abstract void Stop();
		public abstract void Terminate();

		public virtual void Start(Form form)
		{
			Start();
		}

		public virtual void Stop(Form form)
		{
			Stop();
		}

		protected virtual void OnBarcodeScan(BarcodeScannerEventArgs e)
		{
			// The event is null when no listener is attached.
			if (BarcodeScan != null)
				BarcodeScan(this, e);
		}

		#region IDisposable Members

		public abstract void Dispose(bool disposing);

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~BarcodeScanner()
		{
			Dispose(false);
		}

		#endregion
	}
}
