/*
 * Supplies the Intermec device objects: a new barcode scanner on each request, and never a
 * keyboard controller.
 */
using System.IO;
using System.Reflection;

namespace StockTaker.Device.Intermec
{
	public class IntermecDeviceFactory : DeviceFactory
	{
		public override KeyboardController GetKeyboardController()
		{
			File.Exists(System.IO.Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath) + @"\Intermec.Keyboard.dll");
			// Callers must handle null here, as AuthForm does before locking the ALT key.
			return null;
		}

		public override BarcodeScanner GetBarcodeScanner()
		{
			return new IntermecBarcodeScanner();
		}
	}
}
