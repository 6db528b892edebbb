/*
 * Drives a handheld decoder from a hardware trigger key on a Windows Forms form and passes each
 * successful decode to the base class's barcode-scan event. Initialize creates the decode engine
 * and subscribes to its decode event. Start hooks the form's KeyDown and KeyUp, so pressing the
 * trigger begins a scan and releasing it cancels that scan. While a scan runs, the KeyDown handler
 * is detached so key auto-repeat cannot start another scan, and KeyUp attaches it again. Terminate
 * unhooks the form and disposes the decode engine.
 */
using System.Windows.Forms;
using HandHeldProducts.Embedded.Decoding;

namespace StockTaker.Device.DolphinScanner
{
    internal class DolphinBarcodeScanner : BarcodeScanner
    {
        private Form form;
        DecodeAssembly oDecodeAssembly;
        public DolphinBarcodeScanner() : base()
        {
        }

        public DolphinBarcodeScanner(Form myform)
        {
            this.form = myform;
            // initSuccess is inherited. The form's key handlers are hooked only when it is set,
            // and Start uses the form stored on the line above.
            if (initSuccess)
                this.Start();
        }

        public override bool Initialize()
        {
            // create a decode assembly instance
            this.oDecodeAssembly = new DecodeAssembly();
            // attach it to a function
            this.oDecodeAssembly.DecodeEvent += this.oDecodeAssembly_DecodeEvent;
            return true;
        }

        void oDecodeAssembly_DecodeEvent(object sender, DecodeAssembly.DecodeEventArgs e)
        {
            // Failed or cancelled decodes are dropped without notice. Only a success beeps and
            // forwards the decoded text to subscribers through OnBarcodeScan.
            if (e.ResultCode == DecodeAssembly.ResultCodes.SUCCESS)
            {
                this.oDecodeAssembly.Sound.Play(HandHeldProducts.Embedded.Hardware.Sound.SoundTypes.SUCCESS);
                OnBarcodeScan(new BarcodeScannerEventArgs(e.Message));
            }
        }

        public override void Start()
        {
            this.Start(form);
        }

        public override void Stop()
        {
            this.Stop(form);
        }

        /// <summary>
        /// KeyPreview lets the form see the trigger key first, even when a child control has focus.
        /// </summary>
        public override void Start(Form newform)
        {
            // set up for key preview
            newform.KeyPreview = true;

            // attach to this function
            newform.KeyDown +=new KeyEventHandler(StartScan);
            newform.KeyUp +=new KeyEventHandler(StopScan);
        }

        /// <summary>
        /// Removing with a freshly created delegate works because delegates compare equal when
        /// their target and method match.
        /// </summary>
        public override void Stop(Form newform)
        {
            // un-attach to this function
            newform.KeyDown -= new KeyEventHandler(StartScan);
            newform.KeyUp -= new KeyEventHandler(StopScan);
        }

        public void StartScan(object sender, KeyEventArgs e)
        {
            // The trigger is the Print key; off the device (X11) that key arrives as PrintScreen.
            if (e.KeyCode == Keys.Print || e.KeyCode == Keys.PrintScreen)
            {
                // The handler is detached before scanning so that repeated KeyDown events from a
                // held key never reach the decoder. StopScan adds the handler back.
                if(!this.oDecodeAssembly.ScanInProgress)
                {
                    // un-attach to this function
                    (sender as Form).KeyDown -= new KeyEventHandler(StartScan);

                    this.oDecodeAssembly.ScanBarcode();
                    e.Handled = true;
                }
            }
        }

        public void StopScan(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Print || e.KeyCode == Keys.PrintScreen)
            {
                // Cancelling on release means a scan lasts only while the trigger is held down.
                this.oDecodeAssembly.CancelScanBarcode();
                // held once, whether or not the press let it go
                (sender as Form).KeyDown -= new KeyEventHandler(StartScan);
                (sender as Form).KeyDown += new KeyEventHandler(StartScan);
                e.Handled = true;
            }
        }

        public override void Terminate()
        {
            if (this.form != null)
                this.Stop(this.form);
            if (this.oDecodeAssembly != null)
            {
                this.oDecodeAssembly.Dispose();
                this.oDecodeAssembly = null;
            }
        }

        public override void Dispose(bool disposing)
        {
            if(disposing)
                this.Terminate();
        }
    }
}
