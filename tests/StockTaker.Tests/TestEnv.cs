using System;
using System.IO;
using System.Reflection;
using StockTaker;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StockTaker.Tests
{
	/// <summary>
	/// The ini beside StockTaker.exe, as the program finds it.
	/// </summary>
	public static class TestEnv
	{
		public static string ExeDir
		{
			get { return Path.GetDirectoryName(new Uri(typeof(IniMgr).Assembly.GetName().CodeBase).LocalPath); }
		}

		public static string IniFile
		{
			get { return Path.Combine(ExeDir, StockTakerIni.INI_FILE_NAME); }
		}

		/// <summary>
		/// An ini with no LicenceKey and no DefaultStart line: it loads with no licensed component.
		/// </summary>
		public static void WriteIni(string wsUrl, params string[] extraLines)
		{
			string[] lines = {
				"StockTakeBackUp~" + StockTakerIni.STOCK_TAKE_DATA_PATH,
				"TransactionPath~" + StockTakerIni.PARTIAL_STOCK_TAKE_PATH,
				"FacilityId~HF01",
				"FacilityDesc~Test Facility",
				"HHTFilePrefix~",
				"WebServiceUrl~" + wsUrl,
				"KioskMode~False",
				"CacheMode~False",
				"ZeroFeature~True",
				"SingleScan~False",
				"AllowStockListReset~True",
				"QtyWarning~1000",
				"AdminPw~1234" };
			File.WriteAllLines(IniFile, lines);
			if (extraLines.Length > 0)
				File.AppendAllLines(IniFile, extraLines);
		}

		public static void LoadIni(string wsUrl, params string[] extraLines)
		{
			WriteIni(wsUrl, extraLines);
			Assert.True(IniMgr.Instance.LoadSettings(), ErrorHandler.Instance.ErrorMessage);
		}
	}
}
