/*
 * Tracks whether Alt is locked, leaving the device-specific lock and release to subclasses, and
 * raises key events to subscribers. Cleanup goes through Dispose(bool): true from Dispose(), false
 * from the finalizer.
 */
using System;

namespace StockTaker.Device
{
    public abstract class KeyboardController : IDisposable
    {
        private bool _altLocked = false;

        #region "Delegates"

        public delegate void KeyboardControllerEventHandler(object sender, KeyboardControlEventArgs e);

        #endregion

        #region "Alt/Shift Locking"

        protected abstract bool LockAlt();
        protected abstract bool ReleaseAlt();

        /// <summary>
        /// True if the alt key is locked.
        /// Note: If the alt key is not available, setting this to true will do nothing and leave it at false.
        /// </summary>
        public bool AltLocked
        {
            get { return _altLocked; }
            set
            {
                if (value)
                {
                    // The stored state is whatever LockAlt returns, so a failed lock leaves
                    // AltLocked false.
                    _altLocked = LockAlt();
                }
                else
                {
                    // ReleaseAlt's result is stored as-is, so it must return false for AltLocked
                    // to read as unlocked.
                    _altLocked = ReleaseAlt();
                }
            }
        }

        #endregion

        public abstract void Dispose(bool disposing);

        #region "Keyboard Events"

        public event KeyboardControllerEventHandler KeyboardControl;

        protected virtual void OnKeyboardEvent(KeyboardControlEventArgs e)
        {
            // The event is null when no listener is attached.
            if (KeyboardControl != null)
                KeyboardControl(this, e);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from calling Dispose(false) again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        ~KeyboardController()
        {
            Dispose(false);
        }

        #endregion

    }
}
