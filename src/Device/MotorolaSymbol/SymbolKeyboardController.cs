/*
 * Wraps the Symbol KeyPad so the base KeyboardController can lock and release the Alt key on the
 * device. The constructor records in _isValid whether a KeyPad could be created. Each override
 * checks that flag first, so on a device where construction threw, nothing is sent to the keypad.
 * Dispose releases Alt if the base reports it locked, and only then disposes the KeyPad.
 */
using Symbol.Keyboard;

namespace StockTaker.Device.MotorolaSymbol
{
    public class SymbolKeyboardController : KeyboardController
    {
        KeyPad _keyboard;
        /// <summary>
        /// Set once by the constructor; when false, _keyboard stays null and is never touched.
        /// </summary>
        bool _isValid;

        private bool _isDisposed = false;

        #region public members

        public SymbolKeyboardController()
        {
            try
            {
                _keyboard = new KeyPad();                
                
                // If the keyboard failed to initialize, then it is invalid.
                _isValid = true;
            }
            catch 
            {
                // If the constructor throws an exception, then the package
                // is not installed.
                _isValid = false;                
            }
        }

        protected override bool LockAlt()
        {
            // Without a KeyPad no key state is sent and the call reports false.
            if(_isValid)
            {
                _keyboard.SetKeyState(0x8010, 0, true);
                return (true);
            }
            else
            {
                return (false);
            }

            
        }

        protected override bool ReleaseAlt()
        {
            if(_isValid)
            {
                _keyboard.SetKeyState(0x1, 0, true);
                return (false);
            }
            else
            {
                return (true);
            }
        }

        public override void Dispose(bool disposing)
        {
            // Later calls do nothing once the flag is set; ReleaseAlt runs before the KeyPad is
            // disposed because it still writes through _keyboard.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (_isValid)
                    {
                        if (base.AltLocked)
                        {
                            // Release Alt
                            this.ReleaseAlt();
                        }

                        /*
                         * Clean up managed objects here
                         * */
                        _keyboard.Dispose();
                        _keyboard = null;
                    }                    
                }
            }
            _isDisposed = true;
        }
        #endregion
    }
}
