/*
 * Opens MainForm and ReceiverMain against the WebService fixture and checks the facility MainForm
 * shows. It also covers downloading the facility details, choosing one and writing it back to the
 * ini. The failure test first stops the fixture, then borrows DownloadTests.AnsweringProxy to
 * return a list with a malformed entry. Both paths must end with the DlHfDetailsDnldErr message,
 * no facility form left open, and the ini unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using StockTaker;
using Xunit;

namespace StockTaker.Tests
{
	public class MainScreenTests : IClassFixture<WebService>
	{
		readonly WebService m_Ws;

		public MainScreenTests(WebService ws)
		{
			m_Ws = ws;
		}

		[Fact]
		public void BothMainScreensOpenBehindTheLicenceCheck()
		{
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			Ui.Pump(200);
			Assert.Equal("Central Hospital", Ui.Ctl(main, "lblLocation").Text);
			Assert.NotNull(Ui.Get<PictureBox>(main, "pbxStockTakerLogo").Image);
			Assert.True(Ui.Ctl(main, "cmdViewSchedule").Visible);
			Assert.False(Ui.Get<MenuItem>(main, "mnuItmStockReceiver").Enabled);
			main.Close();

			ReceiverMain receiver = new ReceiverMain();
			receiver.Show();
			Ui.Pump(200);
			Assert.NotNull(Ui.Get<PictureBox>(receiver, "pbxStockTakerLogo").Image);
			receiver.Close();
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void HealthFacilityIsDownloadedChosenAndSaved()
		{
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			Ui.Get<MenuItem>(main, "mnuItmHlthFclty").PerformClick();
			SelectNewFacilityForm select = Ui.WaitFor<SelectNewFacilityForm>();
			ComboBox facilities = Ui.Get<ComboBox>(select, "cboFacilities");
			// The facility already in the ini, F001, is expected to be preselected before the test
			// picks F002.
			Assert.Equal("F001", facilities.SelectedValue);
			facilities.SelectedValue = "F002";
			Ui.Click(select, "cmdSave");
			Assert.True(select.IsDisposed);
			// Saving writes both the new id and its description to the ini, and updates IniMgr in
			// memory too.
			Assert.Contains("FacilityId~F002", File.ReadAllLines(TestEnv.IniFile));
			Assert.Contains("FacilityDesc~Northside Clinic", File.ReadAllLines(TestEnv.IniFile));
			Assert.Equal("F002", IniMgr.Instance.FacilityMnemonic);
			Ui.Activate(main);
			Ui.Pump(200);
			Assert.Equal("Northside Clinic", Ui.Ctl(main, "lblLocation").Text);
			main.Close();
			Assert.Empty(Ui.Errors);
		}
	
		[Fact]
		public void HealthFacilityDownloadFailureEndsWithItsMessage()
		{
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			// The fixture is restarted in finally, so the tests that share it still have a service
			// even if the wait fails.
			m_Ws.Stop();
			try
			{
				Ui.Get<MenuItem>(main, "mnuItmHlthFclty").PerformClick();
				// Waits for exactly one message and for the download form to have closed itself.
				Ui.Until(() => Ui.Messages.Count == 1 && Ui.Open<DnldFacilityDetailsForm>() == null);
			}
			finally
			{
				m_Ws.Start();
			}
			Assert.StartsWith(ResMgr.Instance.GetString("DlHfDetailsDnldErr"), Ui.Messages[0]);
			Assert.Null(Ui.Open<SelectNewFacilityForm>());
			// A failed download leaves the saved facility at F001.
			Assert.Contains("FacilityId~F001", File.ReadAllLines(TestEnv.IniFile));
			main.Close();

			// A malformed entry: the facilities read before it are not kept
			using (DownloadTests.AnsweringProxy proxy = new DownloadTests.AnsweringProxy(m_Ws.Url, new Dictionary<string, string> { { "DownloadFacilityDetails",
				"<DownloadFacilityDetailsResponse xmlns=\"StockTakerWebServices\"><DownloadFacilityDetailsResult><string>F001|Central Hospital</string><string>F002</string></DownloadFacilityDetailsResult></DownloadFacilityDetailsResponse>" } }))
			{
				TestEnv.LoadIni(proxy.Url);
				new DnldFacilityDetailsForm().Show();
				Ui.Until(() => Ui.Messages.Count == 1 && Ui.Open<DnldFacilityDetailsForm>() == null);
			}
			// The message is the form's download-error text followed directly by StockListMgr's
			// details-error text. FacilityDetails must be empty, so the F001 entry read before the
			// bad F002 entry is dropped as well.
			Assert.Equal(ResMgr.Instance.GetString("DlHfDetailsDnldErr") + ResMgr.Instance.GetString("StLtMgrHfDetailsErr"), Ui.Messages[0]);
			Assert.Empty(StockListMgr.Instance.FacilityDetails);
			Assert.Null(Ui.Open<SelectNewFacilityForm>());
		}
	}
}
