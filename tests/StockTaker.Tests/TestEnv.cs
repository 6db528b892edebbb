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

		/// <summary>Folders of the transmission (StockTakeBackUp) and of the partial stock take (TransactionPath).</summary>
		public static string InvDir
		{
			get { return Path.Combine(ExeDir, "work", "StockTakeFile"); }
		}

		public static string TractDir
		{
			get { return Path.Combine(ExeDir, "work", "IncompleteTransaction"); }
		}

		/// <summary>
		/// An ini with no LicenceKey and no DefaultStart line: it loads with no licensed component.
		/// </summary>
		public static void WriteIni(string wsUrl, params string[] extraLines)
		{
			string[] lines = {
				"StockTakeBackUp~" + InvDir,
				"TransactionPath~" + TractDir,
				"FacilityId~F001",
				"FacilityDesc~Central Hospital",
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
			Ui.Reset();
			if (Directory.Exists(Path.Combine(ExeDir, "work")))
				Directory.Delete(Path.Combine(ExeDir, "work"), true);
			StockListMgr.Instance.Reset();
			IniMgr.Instance.Components.Clear();
			StockListMgr.Instance.TransType = TransactionType.ProcessCart;
			StockListMgr.Instance.quickTransaction = false;
			WriteIni(wsUrl, extraLines);
			Assert.True(IniMgr.Instance.LoadSettings(), ErrorHandler.Instance.ErrorMessage);
		}
	}
}
