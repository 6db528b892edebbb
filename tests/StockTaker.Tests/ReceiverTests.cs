/*
 * Runs the StockReceiver flow against the WebService fixture. A user signs in or is added on
 * LoginForm, and NPR files are downloaded into StockListMgr.PurchaseOrders. Each PO is then
 * accepted or refused in ViewPO, completed deliveries are uploaded, and the rest is saved or
 * deleted. Fresh, SignIn, Download and OneRefused build a test's starting point in that order,
 * while Table, PO and Deliveries read results back from the in-memory DataSet and the fixture's
 * upload folders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Resco.Controls.AdvancedList;
using StockTaker;
using Xunit;

namespace StockTaker.Tests
{
	/// <summary>
	/// StockReceiver: sign in, NPRs and deliveries, from ReceiverMain's Start against the stand-in.
	/// </summary>
	public class ReceiverTests : IClassFixture<WebService>
	{
		readonly WebService m_Ws;

		public ReceiverTests(WebService ws)
		{
			m_Ws = ws;
		}

		/// <summary>
		/// The program is expected to save its NPR data here between runs. Tests check that the
		/// file exists after Done and read it back as a DataSet.
		/// </summary>
		static string NprXml
		{
			get { return Path.Combine(TestEnv.ExeDir, "NPR_Data", "NprData.xml"); }
		}

		static string Text(string id)
		{
			return ResMgr.Instance.GetString(id);
		}

		/// <summary>A fresh ini and no saved NPR data; the stand-in offers the facility's NPR files again.</summary>
		void Fresh()
		{
			TestEnv.LoadIni(m_Ws.Url);
			if (File.Exists(NprXml))
				File.Delete(NprXml);
			// A missing folder is skipped because Directory.Delete would throw on it.
			if (Directory.Exists(m_Ws.Uploads("F001", "NPR")))
				Directory.Delete(m_Ws.Uploads("F001", "NPR"), true);
		}

		/// <summary>ReceiverMain > Start > LoginForm > Login as the preselected user.</summary>
		static UploadDownloadForm SignIn()
		{
			ReceiverMain main = new ReceiverMain();
			main.Show();
			Ui.Click(main, "cmdStart");
			LoginForm login = Ui.WaitFor<LoginForm>();
			Ui.Click(login, "cmdLogin");
			UploadDownloadForm hub = Ui.WaitFor<UploadDownloadForm>();
			Ui.Activate(hub);
			return hub;
		}

		/// <summary>Download in the hub; Continue past the listed invalid files to ViewPO.</summary>
		static ViewPO Download(UploadDownloadForm hub)
		{
			Ui.Click(hub, "cmdDownloadNPR");
			DownloadNPRsForm download = Ui.WaitFor<DownloadNPRsForm>();
			Ui.Until(() => Ui.Ctl(download, "cmdContinue").Visible);
			// The fixture's data holds one file that can't be processed, NPR0003.txt, listed on
			// its own line after the heading.
			Assert.Equal(Text("DlNPRsFrmFilesFailedProcessing") + "\r\n- NPR0003.txt", Ui.Ctl(download, "txtDialog").Text);
			Ui.Click(download, "cmdContinue");
			ViewPO view = Ui.WaitFor<ViewPO>();
			Ui.Activate(view);
			return view;
		}

		string[] Deliveries()
		{
			// Returns no files when the folder doesn't exist yet, so a test can compare the list
			// before and after an upload.
			string dir = m_Ws.Uploads("F001", "Deliveries");
			return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
		}

		static DataTable Table(string name)
		{
			return StockListMgr.Instance.PurchaseOrders.Tables[name];
		}

		static DataRow PO(string poId)
		{
			// Select filters on DP_PO_ID quoted as a string. Single throws unless exactly one row
			// matches, so a PO downloaded twice would fail here.
			return Table("DeptPO").Select("DP_PO_ID = '" + poId + "'").Single();
		}

		/// <summary>A stroke drawn with the mouse in the signature box.</summary>
		static void Sign(SignatureFrm form)
		{
			Control box = Ui.Ctl(form, "sigCaptureBox");
			// OnMouseDown, OnMouseMove and OnMouseUp are protected on Control, so they are reached
			// by reflection and invoked on the box itself. The stroke runs (10,60) to (60,20) to
			// (120,90), which gives Save a drawing that isn't blank.
			MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
			MethodInfo move = typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic);
			MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
			down.Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 60, 0) });
			move.Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Left, 0, 60, 20, 0) });
			move.Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Left, 0, 120, 90, 0) });
			up.Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 120, 90, 0) });
		}

		[Fact]
		public void SignInAsAnExistingUserAndAddANewOne()
		{
			Fresh();
			ReceiverMain main = new ReceiverMain();
			main.Show();
			Ui.Click(main, "cmdStart");
			LoginForm login = Ui.WaitFor<LoginForm>();
			ComboBox users = Ui.Get<ComboBox>(login, "cboUsers");
			// Only the first three users are compared, because Fresh leaves Users.txt alone and
			// users added by other tests can follow them.
			Assert.Equal(new[] { "Alice Moreau", "Brian Okafor", "Carmen Diaz" }, users.Items.Cast<StUser>().Take(3).Select(u => u.FullName));
			users.SelectedIndex = 1;
			Ui.Click(login, "cmdLogin");
			UploadDownloadForm hub = Ui.WaitFor<UploadDownloadForm>();
			Assert.Equal("Brian Okafor", StockListMgr.Instance.CurrentSRUser.FullName);
			Ui.Activate(hub);
			Ui.Click(hub, "cmdDone");
			Assert.True(hub.IsDisposed);

			// The last user is preselected next time; a new user is added and becomes current
			Ui.Click(main, "cmdStart");
			login = Ui.WaitFor<LoginForm>();
			// UserId 2 is the user picked by index 1 above, who must be preselected on the next
			// start.
			Assert.Equal(2, ((StUser)Ui.Get<ComboBox>(login, "cboUsers").SelectedItem).UserId);
			// The spaces around the first name must be trimmed, giving "Dina Park" below.
			Ui.Ctl(login, "txtFirstName").Text = " Dina ";
			Ui.Ctl(login, "txtLastName").Text = "Park";
			Ui.Click(login, "cmdAdd");
			hub = Ui.WaitFor<UploadDownloadForm>();
			Assert.True(login.IsDisposed);
			StUser added = StockListMgr.Instance.CurrentSRUser;
			Assert.Equal("Dina Park", added.FullName);
			// The new id must come after the three users the fixture starts with.
			Assert.True(added.UserId > 3);
			// The fixture's Users.txt must gain a line of the form id|first|last.
			Assert.Contains(added.UserId + "|Dina|Park", File.ReadAllLines(m_Ws.Uploads("F001", "Users.txt")));
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Theory]
		[InlineData("", "Moreau", "LgnFrmFnameRequired")]
		[InlineData("Alice", "  ", "LgnFrmLnameRequired")]
		[InlineData("alice", "MOREAU ", "LgnFrmUserExists")]
		public void AddUserRefusesAMissingNameOrADuplicate(string first, string last, string message)
		{
			Fresh();
			ReceiverMain main = new ReceiverMain();
			main.Show();
			Ui.Click(main, "cmdStart");
			LoginForm login = Ui.WaitFor<LoginForm>();
			Ui.Ctl(login, "txtFirstName").Text = first;
			Ui.Ctl(login, "txtLastName").Text = last;
			Ui.Click(login, "cmdAdd");
			Ui.Pump(100);
			Assert.Equal(new[] { Text(message) }, Ui.Messages);
			// A refused add leaves LoginForm open and never reaches UploadUserForm.
			Assert.False(login.IsDisposed);
			Assert.Null(Ui.Open<UploadUserForm>());
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void NprsAreDownloadedAndShownByDepartmentAndPO()
		{
			Fresh();
			UploadDownloadForm hub = SignIn();
			// Before anything is downloaded, Current and Upload have nothing to act on and stay
			// disabled.
			Assert.False(Ui.Ctl(hub, "cmdCurrent").Enabled);
			Assert.False(Ui.Ctl(hub, "cmdUploadData").Enabled);
			ViewPO view = Download(hub);

			Assert.Equal(2, Table("Department").Rows.Count);
			Assert.Equal(new[] { "450001", "450002", "450003" }, Table("DeptPO").Rows.Cast<DataRow>().Select(r => (string)r["DP_PO_ID"]));
			// Eight line items in all: 450001 and 450003 have three each, so 450002 has two.
			Assert.Equal(8, Table("LineItem").Rows.Count);
			ComboBox depts = Ui.Get<ComboBox>(view, "cboDept");
			ComboBox pos = Ui.Get<ComboBox>(view, "cboPo");
			AdvancedList items = Ui.Get<AdvancedList>(view, "advLstLineItems");
			Assert.Equal(new[] { "Emergency", "Intensive Care" }, depts.Items.Cast<DataRowView>().Select(r => r["DT_DeptName"]));
			Assert.Equal("Emergency", depts.Text);
			Assert.Equal(new[] { "450001", "450002" }, pos.Items.Cast<DataRowView>().Select(r => r["DP_PO_ID"]));
			// The PO combo's value is the row's DP_ID, not the PO number it displays.
			Assert.Equal(PO("450001")["DP_ID"], pos.SelectedValue);
			// Line items by description: description, quantity, unit, vendor catalogue number
			Assert.Equal(new[] { "Adhesive tape 2.5cm|12|RL|AT-25", "Gauze swabs 10x10cm|20|PK|GZ-1010", "Syringe 10mL luer lock|100|EA|SY-10LL" },
				((DataTable)items.DataSource).DefaultView.Cast<DataRowView>()
					.Select(r => r["LI_ItemDesc"] + "|" + r["LI_Quantity"] + "|" + r["LI_Unit"] + "|" + r["LI_VendorCatNo"]));
			Assert.Equal(3, items.DataRows.Count);

			// Index 1 is the second department. Only 450003 remains under it, and it also has
			// three line items.
			depts.SelectedIndex = 1;
			Assert.Equal(new[] { "450003" }, pos.Items.Cast<DataRowView>().Select(r => r["DP_PO_ID"]));
			Assert.Equal(3, items.DataRows.Count);

			// The same NPRs offered again are not added twice
			Ui.Click(view, "cmdDone");
			// The folder is cleared the same way Fresh does before the second download.
			Directory.Delete(m_Ws.Uploads("F001", "NPR"), true);
			Download(hub);
			// The counts stay at 3 POs and 8 line items, so rows already held are not duplicated.
			Assert.Equal(3, Table("DeptPO").Rows.Count);
			Assert.Equal(8, Table("LineItem").Rows.Count);
			// The only message is the incomplete-deliveries warning raised by Done on ViewPO with
			// no PO settled.
			Assert.Equal(new[] { Text("VwPoFrmIncompleteDels") }, Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void NprFilesNotReadAndNotRemovedAreListedUnderTheirHeadings()
		{
			// The first line of the repository's NPR0001.txt becomes the single NPR string in the
			// canned answer.
			string line = File.ReadAllLines(Path.Combine(WebService.RepoDir, "stubs", "WebService", "Data", "F001", "NPR", "NPR0001.txt"))[0];
			string answer = "<DownloadNPRsResponse xmlns=\"StockTakerWebServices\"><DownloadNPRsResult><string>" + line + "</string></DownloadNPRsResult>"
				+ "<invalidNPRNames><string>NPR0003.txt</string></invalidNPRNames><undeletedNPRs><string>NPR0001.txt</string></undeletedNPRs></DownloadNPRsResponse>";
			using (DownloadTests.AnsweringProxy proxy = new DownloadTests.AnsweringProxy(m_Ws.Url, new Dictionary<string, string> { { "DownloadNPRs", answer } }))
			{
				Fresh();
				TestEnv.LoadIni(proxy.Url);
				UploadDownloadForm hub = SignIn();
				Ui.Click(hub, "cmdDownloadNPR");
				DownloadNPRsForm download = Ui.WaitFor<DownloadNPRsForm>();
				Ui.Until(() => Ui.Ctl(download, "cmdContinue").Visible);
				// Splitting on CRLF must give four lines: the invalid-file heading, its file, the
				// undeleted-file heading, and its file.
				Assert.Equal(new[] { Text("DlNPRsFrmFilesFailedProcessing"), "- NPR0003.txt", "These NPR files were downloaded but could not be removed from the server:", "- NPR0001.txt" },
					Ui.Ctl(download, "txtDialog").Text.Split(new[] { "\r\n" }, StringSplitOptions.None));
			}
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void NoNprDataIsReported()
		{
			Fresh();
			// With the F001 NPR upload folder present but empty, the download must report no data,
			// close, and leave DeptPO empty.
			Directory.CreateDirectory(m_Ws.Uploads("F001", "NPR"));
			UploadDownloadForm hub = SignIn();
			Ui.Click(hub, "cmdDownloadNPR");
			DownloadNPRsForm download = Ui.WaitFor<DownloadNPRsForm>();
			Ui.Until(() => download.IsDisposed);
			Assert.Equal(new[] { Text("DlNPRsFrmNoData") }, Ui.Messages);
			Assert.Null(Ui.Open<ViewPO>());
			Assert.Empty(Table("DeptPO").Rows);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void DeliveriesAreSignedOrRefusedUploadedSavedAndDeleted()
		{
			Fresh();
			UploadDownloadForm hub = SignIn();
			int userId = StockListMgr.Instance.CurrentSRUser.UserId;
			ViewPO view = Download(hub);

			// Refuse 450001; accept 450002 with a signature (Save without one is refused)
			Ui.Click(view, "cmdRefuse");
			// A refused PO gets status 0, the signed-in user's id and today's date as its delivery
			// date.
			Assert.Equal(0, PO("450001")["DP_Status"]);
			Assert.Equal(userId, PO("450001")["DP_UR_ID"]);
			Assert.Equal(DateTime.Today, PO("450001")["DP_DelDate"]);
			// After a refusal the next PO, 450002, is selected.
			Assert.Equal("450002", Ui.Get<ComboBox>(view, "cboPo").Text);
			Ui.Click(view, "cmdAccept");
			SignatureFrm signature = Ui.WaitFor<SignatureFrm>();
			Ui.Pump(100);
			// Saving before anything is drawn is refused with a message and keeps the signature
			// form open.
			Ui.Click(signature, "cmdSave");
			Assert.Equal(Text("SigFrmNoSignature"), Ui.Messages.Last());
			Assert.False(signature.IsDisposed);
			Sign(signature);
			Ui.Click(signature, "cmdSave");
			Assert.True(signature.IsDisposed);
			Assert.Equal(1, PO("450002")["DP_Status"]);
			byte[] signed = (byte[])PO("450002")["DP_Signature"];
			// The stored signature is expected to be a GIF: its first three bytes read "GIF" in
			// ASCII.
			Assert.Equal("GIF", System.Text.Encoding.ASCII.GetString(signed, 0, 3));

			// 450003 stays open
			Ui.Activate(view);
			Ui.Click(view, "cmdDone");
			// Done with 450003 still open warns, but ViewPO closes anyway.
			Assert.Equal(Text("VwPoFrmIncompleteDels"), Ui.Messages.Last());
			Assert.True(view.IsDisposed);
			Ui.Activate(hub);
			Assert.True(Ui.Ctl(hub, "cmdUploadData").Enabled);
			Assert.True(Ui.Ctl(hub, "cmdCurrent").Enabled);

			// Upload: the completed POs, their department and line items reach the stand-in and leave the hand-held
			string[] uploads = Deliveries();
			Ui.Click(hub, "cmdUploadData");
			UploadDeliveriesForm upload = Ui.WaitFor<UploadDeliveriesForm>();
			Ui.Until(() => upload.IsDisposed);
			DataSet sent = new DataSet();
			sent.ReadXml(Deliveries().Except(uploads).Single());
			// Both settled POs belong to department 2001, so only that department is sent.
			Assert.Equal(new[] { "2001" }, sent.Tables["Department"].Rows.Cast<DataRow>().Select(r => (string)r["DT_ID"]));
			Assert.Equal(new[] { "450001|0", "450002|1" }, sent.Tables["DeptPO"].Rows.Cast<DataRow>().Select(r => r["DP_PO_ID"] + "|" + r["DP_Status"]));
			Assert.Equal(signed, sent.Tables["DeptPO"].Rows[1]["DP_Signature"]);
			// Five line items: three for 450001 plus two for 450002.
			Assert.Equal(5, sent.Tables["LineItem"].Rows.Count);
			// What was sent leaves the hand-held. Only 450003, its department 2002 and its three
			// line items remain.
			Assert.Equal(new[] { "450003" }, Table("DeptPO").Rows.Cast<DataRow>().Select(r => (string)r["DP_PO_ID"]));
			Assert.Equal(new[] { "2002" }, Table("Department").Rows.Cast<DataRow>().Select(r => (string)r["DT_ID"]));
			Assert.Equal(3, Table("LineItem").Rows.Count);

			// Done saves the open PO; the next start finds it
			Ui.Activate(hub);
			// Upload is disabled again because nothing settled is left.
			Assert.False(Ui.Ctl(hub, "cmdUploadData").Enabled);
			Ui.Click(hub, "cmdDone");
			Assert.True(hub.IsDisposed);
			Assert.True(File.Exists(NprXml));
			hub = SignIn();
			Assert.Equal(new[] { "450003" }, Table("DeptPO").Rows.Cast<DataRow>().Select(r => (string)r["DP_PO_ID"]));
			Assert.True(Ui.Ctl(hub, "cmdCurrent").Enabled);
			Assert.False(Ui.Ctl(hub, "cmdUploadData").Enabled);

			// Delete POs behind the admin PIN
			Ui.OnShown<AuthForm>(auth =>
			{
				Ui.Ctl(auth, "txtPassword").Text = "1234";
				Ui.Click(auth, "cmdOk");
			});
			Ui.Get<MenuItem>(hub, "mnuDelPOs").PerformClick();
			Assert.Equal(Text("RecMnFrmDeletePoConfirm"), Ui.Messages.Last());
			// With the PIN accepted, every PO and line item is removed and Current is disabled.
			Assert.Empty(Table("DeptPO").Rows);
			Assert.Empty(Table("LineItem").Rows);
			Assert.False(Ui.Ctl(hub, "cmdCurrent").Enabled);
			Ui.Click(hub, "cmdDone");
			// Done must save the now-empty tables, so the file read back has no DeptPO rows.
			DataSet saved = new DataSet();
			saved.ReadXml(NprXml);
			Assert.Empty(saved.Tables["DeptPO"].Rows);
			Assert.Empty(Ui.Errors);
		}

		/// <summary>Signed in with 450001 refused and 450002, 450003 open, back in the hub.</summary>
		UploadDownloadForm OneRefused()
		{
			Fresh();
			UploadDownloadForm hub = SignIn();
			ViewPO view = Download(hub);
			Ui.Click(view, "cmdRefuse");
			Ui.Click(view, "cmdDone");
			Ui.Activate(hub);
			// The warning raised by Done is cleared, so each test sees only its own messages.
			Ui.Messages.Clear();
			return hub;
		}

		[Theory]
		[InlineData("cmdDownloadNPR", "DlNPRsFrmDownloadErr")]
		[InlineData("cmdUploadData", "UpDelFrmUploadErr")]
		public void AFailedDownloadOrUploadIsReportedAndThePOsAreKept(string button, string message)
		{
			UploadDownloadForm hub = OneRefused();
			// The file count is taken before stopping the fixture, to prove below that no delivery
			// file was written.
			int uploads = Deliveries().Length;
			// The fixture is restarted in finally so later tests in the class still reach it.
			m_Ws.Stop();
			try
			{
				Ui.Click(hub, button);
				Ui.Until(() => Ui.Messages.Count > 0);
				// Waits until both the download and the upload form have closed before checking
				// state.
				Ui.Until(() => Ui.Open<DownloadNPRsForm>() == null && Ui.Open<UploadDeliveriesForm>() == null);
			}
			finally
			{
				m_Ws.Start();
			}
			Assert.StartsWith(Text(message), Ui.Messages.Single());
			// 450002 and 450003 read "450002|" and "450003|" because their DP_Status is DBNull,
			// which concatenates as empty. Nothing was settled or removed by the failed call.
			Assert.Equal(new[] { "450001|0", "450002|", "450003|" }, Table("DeptPO").Rows.Cast<DataRow>().Select(r => r["DP_PO_ID"] + "|" + r["DP_Status"]));
			Assert.Equal(2, Table("Department").Rows.Count);
			Assert.Equal(8, Table("LineItem").Rows.Count);
			Assert.Equal(uploads, Deliveries().Length);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void DoneAndDeletePOsAskFirst()
		{
			UploadDownloadForm hub = OneRefused();

			// Done with a delivery waiting, answered No: the hub stays and nothing is saved
			Ui.Answers.Enqueue(DialogResult.No);
			// Done asks first because refused 450001 is still waiting to be uploaded. Answering No
			// keeps the hub open.
			Ui.Click(hub, "cmdDone");
			Assert.False(hub.IsDisposed);
			Assert.False(File.Exists(NprXml));
			Assert.Equal(new[] { Text("UpDwFrmDataToUpload") }, Ui.Messages);

			// Delete POs: No to the question, then Cancel at the PIN, keep the open POs
			MenuItem delete = Ui.Get<MenuItem>(hub, "mnuDelPOs");
			// The first delete is answered No at the question. The second reaches the PIN form and
			// is cancelled there.
			Ui.Answers.Enqueue(DialogResult.No);
			delete.PerformClick();
			Ui.OnShown<AuthForm>(auth => Ui.Click(auth, "cmdCancel"));
			delete.PerformClick();
			Assert.Equal(3, Table("DeptPO").Rows.Count);
			Assert.True(Ui.Ctl(hub, "cmdCurrent").Enabled);

			// With the PIN the open POs go, the refused one stays for upload; then there is nothing to delete
			Ui.OnShown<AuthForm>(auth =>
			{
				Ui.Ctl(auth, "txtPassword").Text = "1234";
				Ui.Click(auth, "cmdOk");
			});
			// With the PIN, the open 450002 and 450003 are deleted, while refused 450001 stays for
			// a later upload.
			delete.PerformClick();
			Assert.Equal(new[] { "450001" }, Table("DeptPO").Rows.Cast<DataRow>().Select(r => (string)r["DP_PO_ID"]));
			// A further delete finds no open PO and only reports that.
			delete.PerformClick();
			Assert.Equal(Text("RecMnFrmNoPOs"), Ui.Messages.Last());

			// Done answered Yes keeps the refused PO for a later upload
			Ui.Click(hub, "cmdDone");
			Assert.True(hub.IsDisposed);
			DataSet saved = new DataSet();
			saved.ReadXml(NprXml);
			// The saved file holds just the refused PO's row.
			Assert.Equal(1, saved.Tables["DeptPO"].Rows.Count);
			Assert.Empty(Ui.Errors);
		}
	}
}
