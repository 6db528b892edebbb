/*
 * Drives the stock-take download screens end to end against the WebService fixture. The tests
 * check which carts and stock items end up in StockListMgr after scheduled and available-list
 * downloads, and that cached lists are reused. They also check that cancelling releases the
 * web-method mutex and that scanned mnemonics are checked against the downloaded list. Schedule is
 * the shared path from MainForm through the day, schedule and results forms to SelectCartForm.
 * AnsweringProxy sits between the program and the fixture's URL, so a test can return canned SOAP
 * bodies for chosen operations while every other call is forwarded. Each test first calls
 * TestEnv.LoadIni with the URL the program should use, because IniMgr, StockListMgr and ResMgr are
 * shared singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using StockTaker;
using Xunit;

namespace StockTaker.Tests
{
	/// <summary>
	/// xUnit builds one WebService for the whole class and hands it to every test's constructor, so
	/// the service and anything it holds carry over from one test to the next.
	/// </summary>
	public class DownloadTests : IClassFixture<WebService>
	{
		readonly WebService m_Ws;

		public DownloadTests(WebService ws)
		{
			m_Ws = ws;
		}

		/// <summary>
		/// Returns the text of each lvwCarts row in display order, so a test can compare the carts
		/// shown against an expected array.
		/// </summary>
		static string[] CartRows(SelectCartForm carts)
		{
			return Ui.Get<ListView>(carts, "lvwCarts").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		/// <summary>Stock Take Schedule: the Monday and Wednesday schedules' lists, down to SelectCartForm.</summary>
		static SelectCartForm Schedule(MainForm main)
		{
			Ui.Click(main, "cmdViewSchedule");
			SelectDayForm days = Ui.WaitFor<SelectDayForm>();
			// Monday and Wednesday are ticked and every other day is unticked, so a box left
			// checked earlier can't pull in an extra schedule.
			foreach (ListViewItem day in Ui.Get<ListView>(days, "lvwWeekDays").Items)
				day.Checked = day.Text == "Monday" || day.Text == "Wednesday";
			Ui.Click(days, "cmdDownloadSchedule");

			SelectScheduleFrom schedules = Ui.WaitFor<SelectScheduleFrom>();
			// cboDescriptions is an array of combo boxes: the first must list both descriptions,
			// and the second must already have schedule 103 chosen.
			ComboBox[] combos = Ui.Get<ComboBox[]>(schedules, "cboDescriptions");
			Assert.Equal(new[] { "ER carts", "ICU cart" }, combos[0].Items.Cast<ScheduleDetails>().Select(s => s.Description));
			// The literal is a long because SelectedValue comes back boxed; a boxed int 103 would
			// not equal a boxed long 103, and the assertion would fail.
			Assert.Equal(103L, combos[1].SelectedValue);
			Ui.Click(schedules, "cmdSelect");

			DnLdScheduleResultsForm results = Ui.WaitFor<DnLdScheduleResultsForm>();
			// Trim lets the check ignore whitespace around the single name the results dialog is
			// expected to show.
			Assert.Equal("RECOV1", Ui.Ctl(results, "txtDialog").Text.Trim());
			Ui.Click(results, "cmdContinue");
			return Ui.WaitFor<SelectCartForm>();
		}

		[Fact]
		public void ScheduledListsAreDownloadedIntoSelectCart()
		{
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			SelectCartForm carts = Schedule(main);
			Assert.Equal(new[] { "ERMAIN", "ERTRAUMA", "WARD3" }, CartRows(carts));
			// Inventories follow the same order as the cart rows, so ERMAIN holds four stock items
			// and each of the other two holds three.
			Assert.Equal(new[] { 4, 3, 3 }, StockListMgr.Instance.Inventories.Cast<Inventory>().Select(i => i.StockItems.Count));
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		/// <summary>
		/// Sets each row's Checked to whether its text is among the given mnemonics, so any row not
		/// named is unticked and passing none clears them all.
		/// </summary>
		static void Check(SelectInventoryForm select, params string[] mnemonics)
		{
			foreach (ListViewItem row in Ui.Get<ListView>(select, "lvwMnemonics").Items)
				row.Checked = mnemonics.Contains(row.Text);
		}

		[Fact]
		public void AvailableListsAreDownloadedIntoSelectCartAndCachedListsReused()
		{
			TestEnv.LoadIni(m_Ws.Url);
			// CacheMode is switched on by editing the written ini text and reloading it. If the
			// file does not contain exactly CacheMode~False, Replace changes nothing and the cache
			// checks further down fail.
			File.WriteAllText(TestEnv.IniFile, File.ReadAllText(TestEnv.IniFile).Replace("CacheMode~False", "CacheMode~True"));
			Assert.True(IniMgr.Instance.LoadSettings());
			MainForm main = new MainForm();
			main.Show();
			Ui.Click(main, "cmdViewCarts");
			DnldAvailableMnemonicsForm available = Ui.WaitFor<DnldAvailableMnemonicsForm>();
			// The download finishes before Continue becomes visible, so the dialog text is only
			// read once it shows.
			Ui.Until(() => Ui.Ctl(available, "cmdContinue").Visible);
			Assert.Contains("PHARM.dat", Ui.Ctl(available, "txtDialog").Text);
			Ui.Click(available, "cmdContinue");

			SelectInventoryForm select = Ui.WaitFor<SelectInventoryForm>();
			Check(select, "ERCART1", "WARD3A");
			Ui.Click(select, "cmdDownload");
			SelectCartForm carts = Ui.WaitFor<SelectCartForm>();
			Assert.Equal(new[] { "ERMAIN", "WARD3" }, CartRows(carts));
			Assert.Equal("100234501", StockListMgr.Instance.Inventories[0].StockItems[0].StockNumber);

			// A count taken, then the lists are asked for again: CacheMode is on
			StockListMgr.Instance.Inventories[0].StockItems[0].QuantityOnHand = 5;
			carts.Close();
			Ui.Click(main, "cmdViewCarts");
			carts = Ui.WaitFor<SelectCartForm>();
			// No available-mnemonics form opens the second time, so the carts must come from the
			// cache.
			Assert.Null(Ui.Open<DnldAvailableMnemonicsForm>());
			Assert.Equal(new[] { "ERMAIN", "WARD3" }, CartRows(carts));
			// The count of 5 set above does not survive: the reused lists read QuantityOnHand -1
			// again.
			Assert.Equal(-1, StockListMgr.Instance.Inventories[0].StockItems[0].QuantityOnHand);

			// A schedule stock take holds its schedules' lists alone
			carts.Close();
			// The schedule's three carts replace the two available-list carts instead of being
			// added to them.
			Assert.Equal(new[] { "ERMAIN", "ERTRAUMA", "WARD3" }, CartRows(Schedule(main)));
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void CancelWhileListsAreVerifiedLetsGoOfTheWebMethodMutex()
		{
			TestEnv.LoadIni(m_Ws.Url);
			DnldScheduleForm download = new DnldScheduleForm(new long[] { 101 });
			download.Show();
			// Waits on the private stage field so that Cancel lands while the schedule is being
			// verified, not before or after.
			Ui.Until(() => Ui.Get<object>(download, "m_CurrentDownloadStage").ToString() == "VerifySchedule");
			// The mutex is fetched before cancelling so the same object can be probed after the
			// form is gone.
			Mutex webMethMutex = StockListMgr.Instance.WebMethMutex;
			Ui.Answers.Enqueue(DialogResult.Yes);
			// Cancel is expected to ask once for confirmation and then dispose the form at once.
			Ui.Click(download, "cmdCancel");
			Assert.True(download.IsDisposed);
			Assert.Equal(new[] { ResMgr.Instance.GetString("DlInvsFrmConfirmDnldCancelation") }, Ui.Messages);
			bool free = false;
			// A Mutex is owned per thread and can be re-entered, so WaitOne on the test thread
			// would succeed even if that thread still held it; a second thread gives a true
			// answer. The 5000 ms timeout stops the test hanging, and the release leaves the mutex
			// free for later tests.
			Thread other = new Thread(() => { free = webMethMutex.WaitOne(5000); if (free) webMethMutex.ReleaseMutex(); });
			other.Start();
			other.Join();
			Assert.True(free);
		}

		[Fact]
		public void ScannedListIsCheckedAndUnknownCodeRefused()
		{
			string scans = Path.GetTempFileName();
			// Both variables are set before anything reads them and cleared in finally, so later
			// tests run without them.
			Environment.SetEnvironmentVariable("STOCKTAKER_OEMINFO", "Intermec CN3");
			Environment.SetEnvironmentVariable("STOCKTAKER_SCAN_FILE", scans);
			try
			{
				TestEnv.LoadIni(m_Ws.Url);
				// The mnemonic list is downloaded asynchronously and awaited through AscynResult,
				// so the form has rows to match scanned codes against.
				StockListMgr.Instance.DownloadInventoryMnemonics(true);
				Ui.Until(() => StockListMgr.Instance.AscynResult.IsCompleted);
				SelectInventoryForm select = new SelectInventoryForm(FormType.Main);
				select.Show();
				ListView rows = Ui.Get<ListView>(select, "lvwMnemonics");
				// Two codes are appended after the form is open. WARD3A must be ticked, and NOSUCH
				// must be refused with exactly one message.
				File.AppendAllText(scans, "WARD3A\nNOSUCH\n");
				Ui.Until(() => Ui.Messages.Count > 0);
				Assert.Equal(new[] { "WARD3A" }, rows.CheckedItems.Cast<ListViewItem>().Select(i => i.Text));
				Assert.Equal(new[] { "Stock list named NOSUCH could not be found" }, Ui.Messages);
				select.Close();
			}
			finally
			{
				Environment.SetEnvironmentVariable("STOCKTAKER_OEMINFO", null);
				Environment.SetEnvironmentVariable("STOCKTAKER_SCAN_FILE", null);
				File.Delete(scans);
			}
			Assert.Empty(Ui.Errors);
		}

		/// <summary>
		/// Between the program and the stand-in: answers the named operations itself (with a
		/// response element given as XML), passes every other request on to the stand-in.
		/// </summary>
		internal sealed class AnsweringProxy : IDisposable
		{
			/// <summary>
			/// Serves the root prefix, so any path under it, including the .asmx path given out in
			/// Url, reaches Serve.
			/// </summary>
			readonly HttpListener m_Listener = new HttpListener();
			readonly string m_Target;
			/// <summary>
			/// Keyed by the operation name, taken from the text after the last slash of SOAPAction.
			/// Each value is the XML placed inside soap:Body.
			/// </summary>
			readonly Dictionary<string, string> m_Answers;
			public readonly string Url;

			public AnsweringProxy(string target, Dictionary<string, string> answers)
			{
				m_Target = target;
				m_Answers = answers;
				// A free port is found by binding a TcpListener to port 0 and reading the port the
				// system picked. The port is released before HttpListener claims it.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				m_Listener.Start();
				Url = "http://127.0.0.1:" + port + "/HhWebServices.asmx";
				// A background thread does not keep the test process alive after the run ends.
				new Thread(Serve) { IsBackground = true }.Start();
			}

			void Serve()
			{
				// Close in Dispose stops the listener. The blocked GetContext then throws, and the
				// catch ends the thread.
				while (m_Listener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = m_Listener.GetContext(); }
					catch (Exception) { return; }
					// SOAPAction arrives quoted, such as "…/DownloadStockList". After trimming the
					// quotes, the text after the last slash, DownloadStockList, is the key looked
					// up.
					string action = ctx.Request.Headers["SOAPAction"].Trim('"');
					// The body is read up front, but it is only used when the request is
					// forwarded.
					string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
					string answer;
					byte[] reply;
					if (m_Answers.TryGetValue(action.Substring(action.LastIndexOf('/') + 1), out answer))
					{
						// The configured element is wrapped in a SOAP 1.1 envelope and body, so
						// the program's client can parse the canned answer.
						reply = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
							+ answer + "</soap:Body></soap:Envelope>");
						ctx.Response.ContentType = "text/xml; charset=utf-8";
					}
					else
					{
						// A forwarded call keeps the original SOAPAction and Content-Type, and its
						// body is posted to the fixture's URL. The reply's content type is passed
						// back unchanged.
						WebClient client = new WebClient();
						client.Headers["SOAPAction"] = ctx.Request.Headers["SOAPAction"];
						client.Headers["Content-Type"] = ctx.Request.ContentType;
						reply = client.UploadData(m_Target, Encoding.UTF8.GetBytes(body));
						ctx.Response.ContentType = client.ResponseHeaders["Content-Type"];
					}
					ctx.Response.OutputStream.Write(reply, 0, reply.Length);
					// Closing the response ends that request so the client's call returns.
					ctx.Response.Close();
				}
			}

			public void Dispose()
			{
				// Stops listening and frees the port, which also ends the Serve loop.
				m_Listener.Close();
			}
		}

		/// <summary>
		/// Each operation is tried with two empty shapes: a response element with no result, and a
		/// result element with no content.
		/// </summary>
		[Theory]
		[InlineData("DownloadSpecificInventoryMnemonics", "<DownloadSpecificInventoryMnemonicsResponse xmlns=\"StockTakerWebServices\" />")]
		[InlineData("DownloadSpecificInventoryMnemonics", "<DownloadSpecificInventoryMnemonicsResponse xmlns=\"StockTakerWebServices\"><DownloadSpecificInventoryMnemonicsResult /></DownloadSpecificInventoryMnemonicsResponse>")]
		[InlineData("DownloadStockList", "<DownloadStockListResponse xmlns=\"StockTakerWebServices\" />")]
		[InlineData("DownloadStockList", "<DownloadStockListResponse xmlns=\"StockTakerWebServices\"><DownloadStockListResult /></DownloadStockListResponse>")]
		public void NothingReturnedEndsInTheFormsOwnMessage(string operation, string response)
		{
			using (AnsweringProxy proxy = new AnsweringProxy(m_Ws.Url, new Dictionary<string, string> { { operation, response } }))
			{
				TestEnv.LoadIni(proxy.Url);
				new DnldScheduleForm(new long[] { 101 }).Show();
				// An empty stock-list reply must end in the form's download-error message. An
				// empty mnemonics reply instead reaches the results form, whose Continue reports
				// that no inventories were selected.
				if (operation == "DownloadStockList")
				{
					Ui.Until(() => Ui.Messages.Count > 0);
					Assert.StartsWith(ResMgr.Instance.GetString("DlSchdFrmDwldErr"), Ui.Messages[0]);
				}
				else
				{
					// Nothing missing and no file to download from: the results form has its message
					DnLdScheduleResultsForm results = Ui.WaitFor<DnLdScheduleResultsForm>();
					Ui.Click(results, "cmdContinue");
					Assert.Equal(new[] { ResMgr.Instance.GetString("DlShRsFrmNoInvsSelected") }, Ui.Messages);
				}
				// Fails if the text of a NullReferenceException leaked into any message shown.
				Assert.DoesNotContain("Object reference", string.Join(" ", Ui.Messages));
				Assert.Empty(Ui.Errors);
			}
		}
	}
}
