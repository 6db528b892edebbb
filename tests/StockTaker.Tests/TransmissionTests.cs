/*
 * Drives the finish-and-upload path, and the main screen's handling of pending work, against the
 * web-service process from the class fixture. Lists builds the lists in memory, and Finish writes
 * Transmission.inv through TransactionCompleteForm and returns the upload form. Each result is
 * read from which buttons become visible, whether the local file still exists, and the copy the
 * service keeps under its uploads folder. RecordPartial and PrepareTransmission leave
 * Incomplete.txt and Transmission.inv in the work folders. Resetting StockListMgr afterwards means
 * the main screen can find that work only on disk. Ui answers each message box Yes or OK unless an
 * answer is queued.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using StockTaker;
using Xunit;

namespace StockTaker.Tests
{
	/// <summary>
	/// Uploading Transmission.inv, and the pending work the main screen offers (upload, continue, delete, start new).
	/// </summary>
	public class TransmissionTests : IClassFixture<WebService>
	{
		readonly WebService m_Ws;

		public TransmissionTests(WebService ws)
		{
			m_Ws = ws;
		}

		/// <summary>
		/// The finished transaction. Its first line holds the name under which the service keeps
		/// the upload.
		/// </summary>
		static string InvFile
		{
			get { return Path.Combine(TestEnv.InvDir, "Transmission.inv"); }
		}

		/// <summary>
		/// The record that RecordPartial writes; continue, delete and start new each remove it.
		/// </summary>
		static string TractFile
		{
			get { return Path.Combine(TestEnv.TractDir, "Incomplete.txt"); }
		}

		/// <summary>Lists held as after a download: ERMAIN with its first item counted (qty), ERTRAUMA not counted.</summary>
		static void Lists(TransactionType type, int qty)
		{
			StockListMgr.Instance.TransType = type;
			StockListMgr.Instance.quickTransaction = false;
			foreach (string name in new[] { "ERMAIN", "ERTRAUMA" })
			{
				Inventory inv = new Inventory(new StockItemCollection(), name == "ERMAIN" ? "ERCART1" : "ERCART2", name);
				// Only ERMAIN's item gets qty, and ERTRAUMA's stays at -1. In the files checked
				// below only ERMAIN appears, and with qty -1 neither list is counted, which is how
				// the partial tests start.
				inv.StockItems.Add(new StockItem { StockNumber = name == "ERMAIN" ? "100234501" : "100234610", Location = "A-01", Description = "Item", SmallestUnit = "EA", QuantityOnHand = name == "ERMAIN" ? qty : -1 });
				StockListMgr.Instance.Inventories.Add(inv);
			}
		}

		/// <summary>Finishes with TransactionCompleteForm (full) and returns the upload form it opens.</summary>
		static UploadTransmissionForm Finish()
		{
			TransactionCompleteForm complete = new TransactionCompleteForm();
			complete.Show();
			Ui.Click(complete, "cmdSelect");
			// Select writes Transmission.inv before the upload form opens, so callers can read
			// InvFile right away.
			return Ui.WaitFor<UploadTransmissionForm>();
		}

		static void UntilUploaded(UploadTransmissionForm upload)
		{
			// An upload has ended once either button shows: cmdDone on success, cmdAgain on
			// failure.
			Ui.Until(() => Ui.Ctl(upload, "cmdDone").Visible || Ui.Ctl(upload, "cmdAgain").Visible);
		}

		static bool Shown(Form form, params string[] controls)
		{
			// True only if every named control is visible; with no names given, All returns true.
			return controls.All(c => Ui.Ctl(form, c).Visible);
		}

		[Fact]
		public void FinishedCountIsUploadedAndHeldByTheServer()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.ProcessCart, 7);
			UploadTransmissionForm upload = Finish();
			string name = File.ReadAllLines(InvFile)[0];
			// Before an upload the name line is 40 spaces. The failed-upload test shows it holds a
			// name starting "F001 " once an upload has been tried.
			Assert.Equal(new string(' ', 40), name);

			Ui.Click(upload, "cmdUpload");
			UntilUploaded(upload);
			Assert.True(Ui.Ctl(upload, "cmdDone").Visible, Ui.Ctl(upload, "lblInstructions").Text);
			// A successful upload deletes the local file.
			Assert.False(File.Exists(InvFile));
			// Single fails unless exactly one kept file starts with the facility id and a space.
			string held = Directory.GetFiles(m_Ws.Uploads("F001", "Transmissions")).Single(f => Path.GetFileName(f).StartsWith("F001 "));
			Assert.StartsWith("F001 " + DateTime.Now.ToString("dd-MM-yyyy-"), Path.GetFileName(held));
			// The expected file for a ProcessCart count of 7 has, in order: a 001 line with
			// today's date; 030 for the list; 031 for the item, with the quantity padded to ten
			// digits (7 becomes 0000000007); then the 990 and 999 lines. Every line ends in CRLF,
			// hence the empty last element after Split.
			Assert.Equal(new[] {
				"001 " + DateTime.Now.ToString("yyyyMMdd") + new string(' ', 20),
				"030 ERMAIN    " + DateTime.Now.ToString("yyyyMMdd") + new string(' ', 35),
				"031 100234501 0000000007" + new string(' ', 25),
				"990 000001",
				"999 000001000001", "" }, File.ReadAllText(held).Split(new[] { "\r\n" }, StringSplitOptions.None));
			Ui.Click(upload, "cmdDone");
			Assert.True(upload.IsDisposed);
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void FailedUploadIsKeptAndUploadedLaterFromTheMainScreen()
		{
			TestEnv.LoadIni(m_Ws.Url);
			// Set after LoadIni, so the prefix is not in the ini; the service keeps the file as
			// "HHT7-" plus the name.
			IniMgr.Instance.HHTFilePrefix = "HHT7";
			Lists(TransactionType.Physical, 3);
			UploadTransmissionForm upload = Finish();
			// Killing the service makes the upload fail. Finally restarts it on the same port, so
			// later tests in the class still reach it.
			m_Ws.Stop();
			try
			{
				Ui.Click(upload, "cmdUpload");
				UntilUploaded(upload);
				Assert.True(Shown(upload, "cmdAgain", "cmdTryLater"));
				Assert.Equal(ResMgr.Instance.GetString("UpldTrFrmUploadFailed"), Ui.Ctl(upload, "lblInstructions").Text);
				Ui.Click(upload, "cmdTryLater");
				Assert.True(upload.IsDisposed);
			}
			finally
			{
				m_Ws.Start();
			}
			string name = File.ReadAllLines(InvFile)[0].Trim();
			Assert.StartsWith("F001 ", name);
			// Try Later keeps the file, and a message shows the UpldTrFrmDeleteFailed text
			// followed by the file's name.
			Assert.Equal(new[] { ResMgr.Instance.GetString("UpldTrFrmDeleteFailed") + name }, Ui.Messages);

			MainForm main = new MainForm();
			main.Show();
			// While Transmission.inv exists, View Carts offers to upload it instead of going on.
			Ui.Click(main, "cmdViewCarts");
			Assert.True(Shown(main, "cmdUpload", "cmdDelete", "cmdCancel"));
			Assert.StartsWith(ResMgr.Instance.GetString("MainFrmStockTakeDataToUpload"), Ui.Ctl(main, "lblDialog").Text);
			Ui.Click(main, "cmdUpload");
			// The main form returns to its start buttons, and the upload form that opens starts
			// uploading with no click.
			Assert.True(Shown(main, "cmdViewCarts"));
			upload = Ui.WaitFor<UploadTransmissionForm>();
			UntilUploaded(upload);
			Assert.True(Ui.Ctl(upload, "cmdDone").Visible, Ui.Ctl(upload, "lblInstructions").Text);
			Assert.False(File.Exists(InvFile));
			string held = Directory.GetFiles(m_Ws.Uploads("F001", "Transmissions")).Single(f => Path.GetFileName(f).StartsWith("HHT7-"));
			Assert.Equal("HHT7-" + name, Path.GetFileName(held));
			// A Physical count writes its list and item records as 020/021, where ProcessCart
			// writes 030/031.
			Assert.Contains("020 ERMAIN", File.ReadAllText(held));
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void CancelAbortsAnUploadThatHangs()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.ProcessCart, 1);
			UploadTransmissionForm upload = Finish();
			// The listen backlog takes the connection but nothing ever replies, so the upload
			// hangs until cancelled. Port 0 lets the system pick a free port.
			System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			silent.Start();
			StockListMgr.Instance.Proxy.Url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/HhWebServices.asmx";
			try
			{
				Ui.Click(upload, "cmdUpload");
				Assert.True(Ui.Ctl(upload, "cmdCancel").Visible);
				Ui.Click(upload, "cmdCancel");
				Ui.Until(() => Ui.Ctl(upload, "cmdUpload").Visible);
			}
			finally
			{
				// Proxy lives on the singleton, so its url is put back even if an assert fails.
				StockListMgr.Instance.Proxy.Url = m_Ws.Url;
				silent.Stop();
			}
			// After Cancel, the form is back to Upload and Later, the file is kept, and the
			// message names it.
			Assert.True(Shown(upload, "cmdUpload", "cmdLater"));
			Assert.False(Ui.Ctl(upload, "cmdCancel").Visible);
			Assert.True(File.Exists(InvFile));
			Assert.Equal(new[] { ResMgr.Instance.GetString("UpldTrFrmDeleteFailed") + File.ReadAllLines(InvFile)[0].Trim() }, Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void PartialIsContinuedCountedAndFinished()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.Physical, -1);
			Assert.True(FileMgr.Instance.RecordPartial(TransactionType.Physical));
			// Reset, followed by the ProcessCart type, leaves only Incomplete.txt to restore the
			// Physical type and the lists.
			StockListMgr.Instance.Reset();
			StockListMgr.Instance.TransType = TransactionType.ProcessCart;

			MainForm main = new MainForm();
			main.Show();
			Ui.Click(main, "cmdViewSchedule");
			Assert.True(Shown(main, "cmdStartNew", "cmdContinuePartial", "cmdDelete", "cmdCancel"));
			Ui.Click(main, "cmdContinuePartial");
			SelectCartForm cart = Ui.WaitFor<SelectCartForm>();
			// Continuing uses up the record: the file is gone, and the type and both lists come
			// back from it.
			Assert.False(File.Exists(TractFile));
			Assert.Equal(TransactionType.Physical, StockListMgr.Instance.TransType);
			Assert.Equal(new[] { "ERMAIN", "ERTRAUMA" }, Ui.Get<ListView>(cart, "lvwCarts").Items.Cast<ListViewItem>().Select(i => i.Text));

			Ui.Click(cart, "cmdSelect");
			SelectItemForm items = Ui.WaitFor<SelectItemForm>();
			CountTests.Count(items, 0, "4");
			Ui.Click(items, "cmdDone");
			// Runs the cart form's Activated handlers, as returning from the items form would.
			Ui.Activate(cart);
			Ui.Click(cart, "cmdDone");
			Finish();
			string[] lines = File.ReadAllLines(InvFile);
			Assert.Equal(new[] { "00001", "00001" }, lines.Skip(1).Take(2));
			Assert.StartsWith("020 ERMAIN", lines[3]);
			Assert.StartsWith("021 100234501 0000000004", lines[4]);
			Assert.Equal(new string[0], Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void WaitingTransmissionThenPartialAreDeleted()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.DepartmentReturn, 2);
			StockListMgr.Instance.misNumber = "77";
			// Both files exist at once. The main screen deals with the waiting transmission first,
			// then with the partial.
			Assert.True(FileMgr.Instance.PrepareTransmission(TransactionType.DepartmentReturn));
			Assert.True(FileMgr.Instance.RecordPartial(TransactionType.DepartmentReturn));
			StockListMgr.Instance.Reset();
			StockListMgr.Instance.TransType = TransactionType.ProcessCart;

			MainForm main = new MainForm();
			main.Show();
			Ui.Get<MenuItem>(main, "mnuItmHlthFclty").PerformClick();
			Assert.True(Shown(main, "cmdUpload", "cmdDelete", "cmdCancel"));
			// The first delete is answered No and keeps the file; the second gets the default Yes.
			// That makes three confirmations in all: two for the upload and one for the partial.
			Ui.Answers.Enqueue(DialogResult.No);
			Ui.Click(main, "cmdDelete");
			Assert.True(File.Exists(InvFile));
			Ui.Click(main, "cmdDelete");
			Assert.False(File.Exists(InvFile));

			Assert.True(Shown(main, "cmdStartNew", "cmdContinuePartial", "cmdDelete", "cmdCancel"));
			Assert.False(Ui.Ctl(main, "cmdUpload").Visible);
			Ui.Click(main, "cmdDelete");
			Assert.False(File.Exists(TractFile));
			Assert.True(Shown(main, "cmdViewCarts", "cmdViewSchedule"));
			Assert.False(Ui.Ctl(main, "cmdDelete").Visible);
			Assert.Equal(new[] { "MainFrmConfirmDelUpload", "MainFrmConfirmDelUpload", "MainFrmConfirmDelPartial" }.Select(ResMgr.Instance.GetString), Ui.Messages);
			// Deleting through the menu path does not go on to the facility-details download.
			Assert.Null(Ui.Open<DnldFacilityDetailsForm>());
			Assert.Empty(Ui.Errors);
		}

		/// <summary>Each way in from the main screen offers a partial transaction with its own type.</summary>
		[Theory]
		[InlineData("cmdViewCarts")]
		[InlineData("cmdViewSchedule")]
		[InlineData("mnuItmHlthFclty")]
		public void PartialIsOfferedWithItsTypeFromEachWayIn(string wayIn)
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.InventoryRestockReq, -1);
			Assert.True(FileMgr.Instance.RecordPartial(TransactionType.InventoryRestockReq));
			StockListMgr.Instance.Reset();
			StockListMgr.Instance.TransType = TransactionType.ProcessCart;

			MainForm main = new MainForm();
			main.Show();
			if (wayIn.StartsWith("mnu"))
				Ui.Get<MenuItem>(main, wayIn).PerformClick();
			else
				Ui.Click(main, wayIn);
			Assert.True(Shown(main, "cmdStartNew", "cmdContinuePartial", "cmdDelete", "cmdCancel"));
			// The label is "A ", then the type's name, then the partial-complete text.
			Assert.Equal("A InventoryRestockReq" + ResMgr.Instance.GetString("MainFrmStockTakePartialComplete"), Ui.Ctl(main, "lblDialog").Text);
			// Cancel leaves the partial record in place.
			Ui.Click(main, "cmdCancel");
			Assert.True(Shown(main, "cmdViewCarts"));
			Assert.True(File.Exists(TractFile));
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void StartNewRemovesThePartialAndStartsWithTheChosenType()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.Physical, -1);
			Assert.True(FileMgr.Instance.RecordPartial(TransactionType.Physical));
			StockListMgr.Instance.Reset();

			MainForm main = new MainForm();
			main.Show();
			// Index 0 selects ProcessCart, which is the type asserted after Start New.
			Ui.Get<ComboBox>(main, "cboTransaction").SelectedIndex = 0;
			Ui.Click(main, "cmdViewSchedule");
			// The first Start New, answered No, keeps the partial. The second, answered Yes,
			// deletes it and opens day selection, so two messages are shown.
			Ui.Answers.Enqueue(DialogResult.No);
			Ui.Click(main, "cmdStartNew");
			Assert.True(File.Exists(TractFile));
			Ui.Click(main, "cmdStartNew");
			Assert.False(File.Exists(TractFile));
			Assert.Equal(TransactionType.ProcessCart, StockListMgr.Instance.TransType);
			Assert.NotNull(Ui.WaitFor<SelectDayForm>());
			Assert.Equal(2, Ui.Messages.Count);
			Assert.Empty(Ui.Errors);
		}
	}
}
