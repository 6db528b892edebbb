/*
 * Checks IniMgr's loading of the ini file and its per-key validation. A missing file is written
 * with defaults and then refused for lacking a licence, and a written ini loads into IniMgr and
 * into StockListMgr's proxy URL. Malformed lines and invalid values fail with their ResMgr
 * messages, and StockTakerIni.ValidateLicence returns null for malformed keys.
 */
using System;
using System.IO;
using StockTaker;
using Xunit;

namespace StockTaker.Tests
{
	public class IniTests
	{
		/// <summary>
		/// No WebService fixture is used here; the URL only has to pass the ini's URL check.
		/// </summary>
		const string Url = "http://127.0.0.1:1/HhWebServices.asmx";

		[Fact]
		public void FirstStartWritesDefaultIniThenLicenceIsRequired()
		{
			// Deleting the ini first forces LoadSettings onto its first-start path, which writes a
			// default file and reports IniMgrDefaultIniCreated.
			File.Delete(TestEnv.IniFile);
			Assert.False(IniMgr.Instance.LoadSettings());
			Assert.Equal(ResMgr.Instance.GetString("IniMgrDefaultIniCreated"), ErrorHandler.Instance.ErrorMessage);
			Assert.Contains("LicenceKey~", File.ReadAllText(TestEnv.IniFile));

			// The default ini has no licence: loading it stops at the licence check
			Assert.False(IniMgr.Instance.LoadSettings());
			Assert.Equal(ResMgr.Instance.GetString("IniMgrInvalidLicence"), ErrorHandler.Instance.ErrorMessage);
		}

		[Fact]
		public void IniWithoutLicenceLoadsEveryKeyCreateIniWrites()
		{
			TestEnv.LoadIni(Url);
			Assert.Equal("F001", IniMgr.Instance.FacilityMnemonic);
			Assert.Equal("Central Hospital", IniMgr.Instance.FacilityDescription);
			Assert.Equal("1234", IniMgr.Instance.AdminPassword);
			Assert.True(IniMgr.Instance.ZeroFeature);
			Assert.Equal(Url, StockListMgr.Instance.Proxy.Url);
			Assert.Empty(IniMgr.Instance.Components);
		}

		[Theory]
		[InlineData("FacilityId", "IniMgrIniIncorrectFormat")]
		[InlineData("NoSuchKey~1", "IniMgrIniIncorrectFormat")]
		public void MalformedLineIsRefused(string line, string messageId)
		{
			// A line with no ~ separator and a line with an unknown key each make the whole file
			// fail with the format message.
			TestEnv.WriteIni(Url, line);
			Assert.False(IniMgr.Instance.LoadSettings());
			Assert.Equal(ResMgr.Instance.GetString(messageId), ErrorHandler.Instance.ErrorMessage);
		}

		[Theory]
		[InlineData("StockTakeBackUp", "", "IniMgrNoBackUpPath")]
		[InlineData("TransactionPath", "", "IniMgrNoTranactionPath")]
		[InlineData("LicenceKey", "ABRX", "IniMgrInvalidLicence")]
		[InlineData("FacilityId", "", "IniMgrNoHfMnemonic")]
		[InlineData("WebServiceUrl", "", "IniMgrNoWsUrl")]
		[InlineData("WebServiceUrl", "http://127.0.0.1/service.php", "IniMgrUrlPoorForm")]
		[InlineData("KioskMode", "sometimes", "IniMgrKioskSettingErr")]
		[InlineData("AdminPw", "12345", "IniMgrPwordErr")]
		[InlineData("AdminPw", "12a4", "IniMgrPwordErr")]
		[InlineData("DefaultStart", "", "IniMgrDefltStrtNotSet")]
		[InlineData("DefaultStart", "NOWHERE", "IniMgrDefltStrtErr")]
		[InlineData("DefaultStart", "STOCKRECEIVER", "IniMgrDefltNotLicenced")]
		public void InvalidSettingIsRefusedWithItsMessage(string key, string value, string messageId)
		{
			// Components is emptied first because the STOCKRECEIVER case expects the not-licenced
			// message, which must not depend on components left by earlier loads.
			IniMgr.Instance.Components.Clear();
			// ThrowsAny is used so that only the message is pinned down, not the exception type.
			Exception ex = Assert.ThrowsAny<Exception>(() => IniMgr.Instance.ValidateSetting(key, value));
			Assert.Equal(ResMgr.Instance.GetString(messageId), ex.Message);
		}

		[Theory]
		[InlineData("")]
		[InlineData("ABR11X")]
		[InlineData("ABQ11XCDEF")]
		[InlineData("ABR00XCDEF")]
		[InlineData("ABR11ZCDEF")]
		public void MalformedLicenceKeyIsRefused(string key)
		{
			Assert.Null(StockTakerIni.ValidateLicence(key));
		}
	}
}
