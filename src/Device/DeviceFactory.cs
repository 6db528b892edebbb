/*
 * Abstract source of the device's barcode scanner and keyboard controller.
 */
namespace StockTaker.Device
{
	public abstract class DeviceFactory
	{
		public abstract BarcodeScanner GetBarcodeScanner();
		public abstract KeyboardController GetKeyboardController();
	}

}
