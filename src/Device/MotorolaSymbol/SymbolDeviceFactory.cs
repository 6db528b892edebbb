/*
 * Factory that supplies this device family's barcode scanner and keyboard controller, creating a
 * new instance on each call.
 */
namespace StockTaker.Device.MotorolaSymbol
{
    public class SymbolDeviceFactory : DeviceFactory
    {
        public override BarcodeScanner GetBarcodeScanner()
        {
            // returns MS specific implementation
            return new SymbolBarcodeScanner();
        }

        public override KeyboardController GetKeyboardController()
        {
            // returns MS specific implementation
            return new SymbolKeyboardController();
        }
    }
}
