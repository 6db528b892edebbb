/*
 * Declares the coredll hot key functions through platform invoke. It registers five hardware keys
 * with the Windows modifier against a given window handle. Each key is first unregistered and then
 * registered with an id equal to its key code, so the id in a later WM_HOTKEY message names the
 * key directly.
 */
using System;
using System.Runtime.InteropServices;
namespace StockTaker
{
	/// <summary>
	/// Quick and dirty register hard keys.
	/// </summary>
	public class RegisterHKeys
	{
		/// <summary>
		/// API function to register a hot key
		/// </summary>
		[DllImport("coredll.dll", SetLastError=true)]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers Modifiers, int key);

		/// <summary>
		/// API function to unregister a hot key
		/// </summary>
		[DllImport("coredll.dll")]
		static extern bool UnregisterFunc1(KeyModifiers modifiers, int keyID);


		/// <summary>
		/// Register record hard key
		/// </summary>
		/// <param name="hWnd"></param>
		public static void RegisterRecordKey(IntPtr hWnd)
		{
			//HW HardKeys on Barcode trigger to record
			UnregisterFunc1(KeyModifiers.Windows, (int)KeysHardware.Hardware1) ;
			// Each key is released with UnregisterFunc1 right before RegisterHotKey, so it is
			// freed from any earlier holder before this handle claims it.
			RegisterHotKey(hWnd, (int)KeysHardware.Hardware1, KeyModifiers.Windows , (int)KeysHardware.Hardware1 ) ;
			UnregisterFunc1(KeyModifiers.Windows, (int)KeysHardware.Hardware2) ;
			RegisterHotKey(hWnd, (int)KeysHardware.Hardware2, KeyModifiers.Windows , (int)KeysHardware.Hardware2 ) ;
			UnregisterFunc1(KeyModifiers.Windows, (int)KeysHardware.Hardware3) ;
			RegisterHotKey(hWnd, (int)KeysHardware.Hardware3, KeyModifiers.Windows , (int)KeysHardware.Hardware3 ) ;
			UnregisterFunc1(KeyModifiers.Windows, (int)KeysHardware.Hardware4) ;
			RegisterHotKey(hWnd, (int)KeysHardware.Hardware4, KeyModifiers.Windows , (int)KeysHardware.Hardware4 ) ;
			UnregisterFunc1(KeyModifiers.Windows, (int)KeysHardware.Hardware5) ;
			RegisterHotKey(hWnd, (int)KeysHardware.Hardware5, KeyModifiers.Windows , (int)KeysHardware.Hardware5 ) ;
		}

	}
}
