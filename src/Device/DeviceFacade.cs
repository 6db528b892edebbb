using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace StockTaker.Device
{
	/// <summary>
	/// Summary description for DeviceFacade.
	/// </summary>
	public class DeviceFacade
	{
		[DllImport("coredll.dll")]
		static extern int SystemParametersInfo(int uiAction, int uiParam, string pvParam, int fWinIni);
		// The same call with a buffer that is handed back: Mono copies a string argument and never
		// returns what the call writes into it.
		[DllImport("coredll.dll", EntryPoint = "SystemParametersInfo")]
		static extern int SystemParametersInfo(int uiAction, int uiParam, System.Text.StringBuilder pvParam, int fWinIni);
		private const int SPI_GETOEMINFO = 258;


		public static BarcodeScanner GetBarcodeScanner()
		{
			return GetBarcodeScanner(null);
		}

		public static BarcodeScanner GetBarcodeScanner(Form form)
		{
			DeviceFactory factory = null;
			BarcodeScanner 		barcodeScanner = null;
			string oemInfo = GetOemInfo();

			// Symbol
			if (oemInfo.IndexOf("MOTOROLA MC55") > -1 ||
				oemInfo.IndexOf("SYMBOL MC50") > -1)
			{
				// Motorola (Symbol) MC50
				factory = new StockTaker.Device.MotorolaSymbol.SymbolDeviceFactory();
			}
			if (oemInfo.IndexOf("MOTOROLA MC70") > -1 ||
				oemInfo.IndexOf("SYMBOL MC70") > -1 ||
				oemInfo.IndexOf("MC70") > -1)
			{
				// Motorola (Symbol) MC70
				factory = new StockTaker.Device.MotorolaSymbol.SymbolDeviceFactory();
			}
			if (oemInfo.IndexOf("MOTOROLA MC75") > -1 ||
				oemInfo.IndexOf("SYMBOL MC75") > -1 ||
				oemInfo.IndexOf("MC75") > -1)
			{
				// Motorola (Symbol) MC75
				factory = new StockTaker.Device.MotorolaSymbol.SymbolDeviceFactory();
			}

			// Intermec
			if (oemInfo.IndexOf("Intermec") > -1)
			{
				factory = new StockTaker.Device.Intermec.IntermecDeviceFactory();
			}

			if (oemInfo.Contains("Honeywell"))
			{
				factory = new StockTaker.Device.DolphinScanner.DolphinDeviceFactory(form);
			}


			if (factory != null)
			{
				barcodeScanner = factory.GetBarcodeScanner();
			}

			return barcodeScanner;
		}

		public static KeyboardController GetKeybaordController()
		{
			string oemInfo = GetOemInfo();
			DeviceFactory factory = null;
			
			if (oemInfo.IndexOf("MOTOROLA MC55") > -1)
			{
				// Motorola (Symbol) MC55
				factory = new StockTaker.Device.MotorolaSymbol.SymbolDeviceFactory();
			}

			// Intermec
			else if (oemInfo.IndexOf("Intermec") > -1)
			{
				factory = new StockTaker.Device.Intermec.IntermecDeviceFactory();
			}

			if (factory != null)
			{
				return factory.GetKeyboardController();
			}

			return null;
		}

		public static string GetOemInfo()
		{
			System.Text.StringBuilder oemInfo = new System.Text.StringBuilder(50);
			SystemParametersInfo(SPI_GETOEMINFO, 50, oemInfo, 0); 
			// The text ends at its terminating null, so an empty answer is an empty string.
			return oemInfo.ToString();
		}
	}
}
