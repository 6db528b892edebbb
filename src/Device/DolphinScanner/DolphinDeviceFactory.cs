/*
 * A device factory that gives out Dolphin barcode scanners tied to the form passed in at
 * construction.
 */
namespace StockTaker.Device.DolphinScanner
{
    public class DolphinDeviceFactory : DeviceFactory
    {
        private System.Windows.Forms.Form form;

        public DolphinDeviceFactory(System.Windows.Forms.Form initform)
        {
            form = initform;
        }

        public override BarcodeScanner GetBarcodeScanner()
        {
            return new DolphinBarcodeScanner(form);
        }

        /// <summary>
        /// Always returns null, so callers must handle a missing keyboard controller.
        /// </summary>
        public override KeyboardController GetKeyboardController()
        {
            return null;
        }
    }
}
