/*
 * Exercises counting through the download, cart, item and quantity screens, the details and finish
 * forms, and FileMgr's output: fixed-width lines of Transmission.inv in InvDir and tab-separated
 * lines of Incomplete.txt in TractDir. The static helpers press keypad buttons, activate rows and
 * send keys by invoking protected Control and ListView methods through reflection, pumping events
 * with Application.DoEvents. Tests either drive a whole flow from a downloaded list or a quick
 * transaction, or fill StockListMgr's inventories directly and call FileMgr; each first calls
 * TestEnv.LoadIni.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using StockTaker;
using Xunit;

namespace StockTaker.Tests
{
	/// <summary>
	/// Counting, quick transactions, transaction details and finishing (Transmission.inv, Incomplete.txt).
	/// </summary>
	public class CountTests : IClassFixture<WebService>
	{
		/// <summary>
		/// Binding flags that reach the protected On... methods the helpers invoke.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		readonly WebService m_Ws;

		public CountTests(WebService ws)
		{
			m_Ws = ws;
		}

		/// <summary>Downloads lists of one file (mnemonic, offset, ...) through DnldInventoriesForm and waits for SelectCartForm.</summary>
		internal static SelectCartForm Download(string file, params object[] mnemonicsAndOffsets)
		{
			// The arguments are read in pairs, a string mnemonic then an int offset: ("ERCART1",
			// 0, "ERCART2", 320) gives two reference points; a wrong type throws
			// InvalidCastException and an odd count IndexOutOfRangeException.
			MnemRefPointCollection refs = new MnemRefPointCollection();
			for (int i = 0; i < mnemonicsAndOffsets.Length; i += 2)
				refs.Add(new MnemonicRefPoint((string)mnemonicsAndOffsets[i], (int)mnemonicsAndOffsets[i + 1]));
			// The quick flag is cleared and the file queued on the shared StockListMgr; the
			// download screen is shown and the cart screen it leads to is returned.
			StockListMgr.Instance.quickTransaction = false;
			StockListMgr.Instance.SLFsToDownload.Add(new StockListFile(file, refs));
			new DnldInventoriesForm(FormType.Main).Show();
			return Ui.WaitFor<SelectCartForm>();
		}

		/// <summary>Taps keys of the on-screen keypad (SIPControl) held in the form's field.</summary>
		internal static void Tap(Form form, string sipField, params string[] keys)
		{
			SIPControl sip = (SIPControl)Ui.Ctl(form, sipField);
			foreach (string key in keys)
			{
				// Single throws unless exactly one keypad button has the key's text; the press
				// lands at its centre, e.g. bounds at (10, 40) of 30 by 20 give (25, 50).
				System.Drawing.Rectangle rc = sip.Rows.Cast<ButtonRow>().SelectMany(r => r.Buttons.Cast<KeyButton>()).Single(b => b.Text == key).Bounds;
				MouseEventArgs at = new MouseEventArgs(MouseButtons.Left, 1, rc.X + rc.Width / 2, rc.Y + rc.Height / 2, 0);
				typeof(Control).GetMethod("OnMouseDown", Any).Invoke(sip, new object[] { at });
				typeof(Control).GetMethod("OnMouseUp", Any).Invoke(sip, new object[] { at });
			}
			// Events are pumped once, after all keys.
			Application.DoEvents();
		}

		/// <summary>Taps the row of the list (its Activation is OneClick).</summary>
		internal static void TapRow(ListView list, int index)
		{
			list.Items[index].Selected = true;
			// Selecting alone does not activate, so OnItemActivate is raised directly, as a
			// one-click tap would.
			typeof(ListView).GetMethod("OnItemActivate", Any).Invoke(list, new object[] { EventArgs.Empty });
			Application.DoEvents();
		}

		/// <summary>Counts the item at the row with the keypad and stores it (Done).</summary>
		internal static void Count(SelectItemForm items, int row, params string[] keys)
		{
			TapRow(Ui.Get<ListView>(items, "lvwStockItems"), row);
			QuantityForm qty = Ui.WaitFor<QuantityForm>();
			Tap(qty, "sipNumberPad", keys);
			Ui.Click(qty, "cmdDone");
			// Done returns to the item list, which is made active again for the next step.
			Ui.Activate(items);
		}

		/// <summary>New creates the item and goes straight to its quantity, where the keys are entered.</summary>
		static SelectItemForm NewItem(string stockNumber, string description, params string[] keys)
		{
			NewItemForm form = Ui.WaitFor<NewItemForm>();
			Ui.Ctl(form, "txtStockNumber").Text = stockNumber;
			Ui.Ctl(form, "txtStockDescription").Text = description;
			Ui.Click(form, "cmdCreate");
			QuantityForm qty = Ui.WaitFor<QuantityForm>();
			Assert.Equal(stockNumber, Ui.Ctl(qty, "lblStockNum").Text);
			Tap(qty, "sipNumberPad", keys);
			Ui.Click(qty, "cmdDone");
			// The list open after Done is found with Ui.Open and returned; callers replace their
			// own reference with it.
			SelectItemForm items = Ui.Open<SelectItemForm>();
			Ui.Activate(items);
			return items;
		}

		static string[] Transmission()
		{
			// Split on CRLF keeps the empty string after the last line break, which is why each
			// expected array ends with "".
			return File.ReadAllText(Path.Combine(TestEnv.InvDir, "Transmission.inv")).Split(new[] { "\r\n" }, StringSplitOptions.None);
		}

		static string Today
		{
			// Today's date in the yyyyMMdd form the detail headers carry after the inventory.
			get { return DateTime.Now.ToString("yyyyMMdd"); }
		}

		[Fact]
		public void CountItemsOfAListSearchedAndStepped()
		{
			TestEnv.LoadIni(m_Ws.Url);
			StockListMgr.Instance.TransType = TransactionType.Physical;
			// ERCART1 and ERCART2, at offsets 0 and 320 of EMERG.dat, are listed as their
			// inventories ERMAIN and ERTRAUMA.
			SelectCartForm cart = Download("EMERG.dat", "ERCART1", 0, "ERCART2", 320);
			ListView carts = Ui.Get<ListView>(cart, "lvwCarts");
			Assert.Equal(new[] { "ERMAIN", "ERTRAUMA" }, carts.Items.Cast<ListViewItem>().Select(i => i.Text));
			Ui.Click(cart, "cmdSelect");
			SelectItemForm items = Ui.WaitFor<SelectItemForm>();
			ListView list = Ui.Get<ListView>(items, "lvwStockItems");

			// search by stock number, tap the row found, count it, then the next item with >>
			Tap(items, "sipFull", "1", "0", "0", "3");
			// Typing 1003 selects row 2, whose stock number 100310007 starts with it.
			Assert.Equal(new[] { 2 }, list.SelectedIndices.Cast<int>());
			TapRow(list, list.SelectedIndices[0]);
			QuantityForm qty = Ui.WaitFor<QuantityForm>();
			Assert.Equal("100310007", Ui.Ctl(qty, "lblStockNum").Text);
			Tap(qty, "sipNumberPad", "1", "2");
			// Next stores 12 and moves on; 4*3= gives 12 as well, so rows 2 and 3 show 12 and rows
			// 0 and 1 stay blank.
			Ui.Click(qty, "cmdNext");
			Assert.Equal("100411020", Ui.Ctl(qty, "lblStockNum").Text);
			Tap(qty, "sipNumberPad", "4", "*", "3", "=");
			Ui.Click(qty, "cmdDone");
			Ui.Activate(items);
			Assert.Equal(new[] { "", "", "12", "12" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

			// Done warns of the uncounted items of a physical inventory; No stays
			Ui.Answers.Enqueue(DialogResult.No);
			Ui.Click(items, "cmdDone");
			Assert.False(items.IsDisposed);
			// The second Done has no answer queued and closes the list; its warning and the first
			// one are the two messages.
			Ui.Click(items, "cmdDone");
			Assert.True(items.IsDisposed);
			Ui.Activate(cart);
			// Back on the carts, ERMAIN is marked counted and ERTRAUMA is not.
			Assert.Equal(new[] { "Yes", "No" }, carts.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
			Assert.Equal(2, Ui.Messages.Count);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void QuickDepartmentIssueWithNewItemsAndMisNumber()
		{
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			// Index 2 is the department issue (050/051 records below); No to the question View
			// Carts asks, which is the MainFrmNoDownload message, leads straight to a new item.
			Ui.Get<ComboBox>(main, "cboTransaction").SelectedIndex = 2;
			Ui.Answers.Enqueue(DialogResult.No);
			Ui.Click(main, "cmdViewCarts");
			NewItemForm first = Ui.WaitFor<NewItemForm>();
			Ui.Ctl(first, "txtInventory").Text = "ERMAIN";
			SelectItemForm items = NewItem("100234501", "Gauze swabs", "5");
			Ui.Click(items, "cmdNew");
			items = NewItem("100234502", "Adhesive tape", "1", "5");
			Assert.Equal(new[] { "5", "15" }, Ui.Get<ListView>(items, "lvwStockItems").Items.Cast<ListViewItem>().Select(i => i.Text));

			Ui.Click(items, "cmdDone");
			AdditionalTransInfoForm details = Ui.WaitFor<AdditionalTransInfoForm>();
			// 4471 is the MIS number written after the date in the header.
			Tap(details, "sipFull", "4", "4", "7", "1");
			Ui.Click(details, "cmdSelect");
			TransactionCompleteForm complete = Ui.WaitFor<TransactionCompleteForm>();
			Assert.False(Ui.Ctl(complete, "optPartial").Enabled);
			Ui.Click(complete, "cmdSelect");
			Ui.WaitFor<UploadTransmissionForm>();

			// Header 14 + 8 + 4 + 31 = 57 characters; each 051 record gives the stock number 20
			// columns and the quantity 10, e.g. 15 as 0000000015, then 15 blanks; the third line
			// and the 990 trailer carry the record count, 2.
			Assert.Equal(new[] {
				new string(' ', 40), "00001", "00002",
				"050 ERMAIN    " + Today + "4471" + new string(' ', 31),
				"051 100234501           0000000005" + new string(' ', 15),
				"051 100234502           0000000015" + new string(' ', 15),
				"990 000002", "" }, Transmission());
			Assert.Equal(new[] { ResMgr.Instance.GetString("MainFrmNoDownload") }, Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void PatientIssueFromListsFinishedPartially()
		{
			TestEnv.LoadIni(m_Ws.Url);
			StockListMgr.Instance.TransType = TransactionType.PatientIssue;
			StockListMgr.Instance.DownloadInventoryDetails();
			// Only the first list is opened; its first row and a new item are counted, and ERPAR,
			// never opened, is what Incomplete.txt keeps.
			SelectCartForm cart = Download("EMERG.dat", "ERCART1", 0, "ERPAR", 560);
			Ui.Click(cart, "cmdSelect");
			SelectItemForm items = Ui.WaitFor<SelectItemForm>();
			Count(items, 0, "2");
			Ui.Click(items, "cmdNew");
			items = NewItem("100999001", "Gloves", "3");
			Ui.Click(items, "cmdDone");
			Ui.Activate(cart);
			Ui.Click(cart, "cmdDone");

			PatientAdditionalInfoForm patient = Ui.WaitFor<PatientAdditionalInfoForm>();
			Tap(patient, "sipFull", "8", "8", "1", "2");
			// 8812 becomes the patient ID in the last 15 columns of each 041 record; CENTRAL is
			// the inventory in the 040 header.
			Ui.Get<ComboBox>(patient, "fromInventoryComboBox").SelectedItem = "CENTRAL";
			Ui.Click(patient, "cmdSelect");
			TransactionCompleteForm complete = Ui.WaitFor<TransactionCompleteForm>();
			Ui.Get<RadioButton>(complete, "optPartial").Checked = true;
			Ui.Click(complete, "cmdSelect");
			Ui.WaitFor<UploadTransmissionForm>();

			Assert.Equal(new[] {
				new string(' ', 40), "00001", "00002",
				"040 CENTRAL   " + Today + new string(' ', 35),
				"041 100234501           0000000002" + "8812".PadRight(15),
				"041 100999001           0000000003" + "8812".PadRight(15),
				"990 000002", "" }, Transmission());
			// Incomplete.txt starts with the type as a number, 5 for a patient issue, then the
			// unfinished list's mnemonic, inventory and False, then its item lines.
			Assert.Equal(new[] {
				"1\t5",
				"2\tERPAR\tERSUPPLY\tFalse",
				"3\tS-01\tExam gloves medium\tBX\t100600112\t" }, File.ReadAllLines(Path.Combine(TestEnv.TractDir, "Incomplete.txt")).Take(3));
			Assert.Equal(new string[0], Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		/// <summary>The records FileMgr writes for each transaction type: detail header (type, inventory,
		/// date, 25 wide, 10 filler), detail record (type, stock number, 10, 10, 15) and 990 trailer.</summary>
		[Theory]
		[InlineData(TransactionType.ProcessCart, "030 ERMAIN    {0}", "", "031 100234501 0000000012", "")]
		[InlineData(TransactionType.Physical, "020 ERMAIN    {0}", "", "021 100234501 0000000012", "")]
		[InlineData(TransactionType.DepartmentIssue, "050 ERMAIN    {0}", "MIS-4471", "051 100234501           0000000012", "")]
		[InlineData(TransactionType.DepartmentReturn, "060 ERMAIN    {0}", "MIS-4471", "061 100234501           0000000012", "")]
		[InlineData(TransactionType.InventoryRestockReq, "070 CENTRAL   {0}", "WARD3", "071 100234501           0000000012", "")]
		[InlineData(TransactionType.PatientIssue, "040 CENTRAL   {0}", "", "041 100234501           0000000012", "P0012345")]
		public void RecordsOfEachTransactionType(TransactionType type, string header, string headerField5, string record, string recordField6)
		{
			// ERMAIN's first item is counted at 12 and ICU's at -1; only ERMAIN reaches
			// Transmission.inv, as one record, while ICU with list ICUL goes to Incomplete.txt.
			TestEnv.LoadIni(m_Ws.Url);
			StockListMgr mgr = StockListMgr.Instance;
			mgr.TransType = type;
			// All detail fields are set for every type, so each case shows which one its lines
			// take: MIS for 050 and 060, WARD3 for 070, the patient ID for 041.
			mgr.misNumber = "MIS-4471";
			mgr.supplyInventory = "CENTRAL";
			mgr.forInventory = "WARD3";
			mgr.PatientID = "P0012345";
			foreach (string inventory in new[] { "ERMAIN", "ICU" })
			{
				Inventory inv = new Inventory(new StockItemCollection(), inventory + "L", inventory);
				inv.StockItems.Add(new StockItem { StockNumber = "100234501", QuantityOnHand = inventory == "ERMAIN" ? 12 : -1 });
				inv.StockItems.Add(new StockItem { StockNumber = "100234502" });
				mgr.Inventories.Add(inv);
			}

			Assert.True(FileMgr.Instance.PrepareTransmission(type), ErrorHandler.Instance.ErrorMessage);
			Assert.True(FileMgr.Instance.RecordPartial(type), ErrorHandler.Instance.ErrorMessage);

			string[] lines = Transmission();
			Assert.Equal(new[] { new string(' ', 40), "00001", "00001" }, lines.Take(3));
			Assert.Equal(string.Format(header, Today) + headerField5.PadRight(25) + new string(' ', 10), lines[3]);
			Assert.Equal(record.PadRight(34) + recordField6.PadRight(15), lines[4]);
			Assert.Equal(new[] { "990 000001", "" }, lines.Skip(5));
			// Header 3 + 1 + 10 + 8 + 25 + 10 = 57; the record is padded to 34, e.g. the
			// 24-character Physical record, then 15 more, 49.
			Assert.Equal(new[] { 57, 49 }, new[] { lines[3].Length, lines[4].Length });
			Assert.Equal(new[] { "1\t" + (int)type, "2\tICUL\tICU\tFalse" }, File.ReadAllLines(Path.Combine(TestEnv.TractDir, "Incomplete.txt")).Take(2));
		}

		[Fact]
		public void UnknownTransactionTypeWritesNothingAndFails()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Inventory inv = new Inventory(new StockItemCollection(), "ERCART1", "ERMAIN");
			inv.StockItems.Add(new StockItem { StockNumber = "100234501", QuantityOnHand = 3 });
			StockListMgr.Instance.Inventories.Add(inv);

			// An out-of-range type fails both calls, is named in the error and leaves both folders
			// empty.
			Assert.False(FileMgr.Instance.PrepareTransmission(TransactionType.NumTransactionTypes));
			Assert.False(FileMgr.Instance.RecordPartial(TransactionType.NumTransactionTypes));
			Assert.Contains("NumTransactionTypes", ErrorHandler.Instance.ErrorMessage);
			Assert.Empty(Directory.GetFiles(TestEnv.InvDir));
			Assert.Empty(Directory.GetFiles(TestEnv.TractDir));
		}

		[Fact]
		public void AFailedAppendKeepsTheBatchesAlreadyWritten()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Inventory inv = new Inventory(new StockItemCollection(), "ERCART1", "ERMAIN");
			inv.StockItems.Add(new StockItem { StockNumber = "100234501", QuantityOnHand = 3 });
			StockListMgr.Instance.Inventories.Add(inv);
			// A first ProcessCart batch is written and its lines kept to compare.
			Assert.True(FileMgr.Instance.PrepareTransmission(TransactionType.ProcessCart), ErrorHandler.Instance.ErrorMessage);
			string[] written = Transmission();

			// FileMgr makes no records for Initialize: the second batch fails
			StockListMgr.Instance.TransType = TransactionType.Initialize;
			inv = new Inventory(new StockItemCollection(), "ERCART2", "ERTRAUMA");
			inv.StockItems.Add(new StockItem { StockNumber = "100234610", QuantityOnHand = 2 });
			StockListMgr.Instance.Inventories.Add(inv);
			// The failing second call must leave the file exactly as it was.
			Assert.False(FileMgr.Instance.PrepareTransmission(TransactionType.Initialize));
			Assert.Equal(written, Transmission());
		}

		/// <summary>
		/// Calls the form's protected OnKeyDown; unlike Tap it does not pump events.
		/// </summary>
		internal static void Key(Form form, Keys key)
		{
			typeof(Control).GetMethod("OnKeyDown", Any).Invoke(form, new object[] { new KeyEventArgs(key) });
		}

		[Fact]
		public void KeysOnAnEmptyOrUnselectedListDoNothing()
		{
			TestEnv.LoadIni(m_Ws.Url);
			SelectCartForm carts = new SelectCartForm();
			carts.Show();
			// Up and Down on a cart list with no rows must not throw.
			Key(carts, Keys.Up);
			Key(carts, Keys.Down);
			carts.Close();

			Inventory inv = new Inventory(new StockItemCollection(), "ERCART1", "ERMAIN");
			inv.StockItems.Add(new StockItem { StockNumber = "100234501" });
			StockListMgr.Instance.Inventories.Add(inv);
			SelectItemForm items = new SelectItemForm(0);
			items.Show();
			// With the only row unselected, Return opens no QuantityForm.
			Ui.Get<ListView>(items, "lvwStockItems").SelectedItems.Clear();
			Key(items, Keys.Return);
			Application.DoEvents();
			Assert.Null(Ui.Open<QuantityForm>());
			Assert.Empty(Ui.Errors);
		}

		/// <summary>Each details form refuses what is missing or wrong with its own message and stays.</summary>
		[Theory]
		[InlineData(TransactionType.DepartmentIssue, "", "", "", "You must enter a MIS Department Number")]
		[InlineData(TransactionType.InventoryRestockReq, "", "WARD3", "WARD3", "Supplying and Destination Inventory cannot be the same")]
		[InlineData(TransactionType.PatientIssue, " ", "CENTRAL", "", "You must enter a Patient ID")]
		public void DetailsAreRefusedWithTheFormsMessage(TransactionType type, string typed, string supplying, string forInventory, string message)
		{
			// The expected messages are literal English text; a patient ID of one space is refused
			// like an empty one.
			TestEnv.LoadIni(m_Ws.Url);
			StockListMgr.Instance.TransType = type;
			StockListMgr.Instance.DownloadInventoryDetails();
			Form form;
			if (type == TransactionType.PatientIssue)
			{
				form = new PatientAdditionalInfoForm();
				form.Show();
				Ui.Ctl(form, "patientIDTextBox").Text = typed;
				Ui.Get<ComboBox>(form, "fromInventoryComboBox").SelectedItem = supplying;
			}
			else
			{
				form = new AdditionalTransInfoForm(0);
				form.Show();
				if (type == TransactionType.DepartmentIssue)
					Ui.Ctl(form, "txtMIS").Text = typed;
				else
				{
					Ui.Get<ComboBox>(form, "txtSupplyingInventory").SelectedItem = supplying;
					Ui.Get<ComboBox>(form, "txtForInventory").SelectedItem = forInventory;
				}
			}
			Ui.Click(form, "cmdSelect");
			Assert.Equal(new[] { message }, Ui.Messages);
			Assert.False(form.IsDisposed);
			Assert.Null(Ui.Open<TransactionCompleteForm>());
		}

		[Fact]
		public void BackFromFinishKeepsTheChosenInventories()
		{
			TestEnv.LoadIni(m_Ws.Url);
			StockListMgr.Instance.TransType = TransactionType.InventoryRestockReq;
			StockListMgr.Instance.DownloadInventoryDetails();
			Inventory inv = new Inventory(new StockItemCollection(), "WARD3A", "WARD3");
			inv.StockItems.Add(new StockItem { StockNumber = "100800020", QuantityOnHand = 6 });
			StockListMgr.Instance.Inventories.Add(inv);
			AdditionalTransInfoForm details = new AdditionalTransInfoForm(0);
			details.Show();
			// Back on the finish form reopens the details with both chosen inventories still
			// selected.
			Ui.Get<ComboBox>(details, "txtSupplyingInventory").SelectedItem = "CENTRAL";
			Ui.Get<ComboBox>(details, "txtForInventory").SelectedItem = "WARD3";
			Ui.Click(details, "cmdSelect");
			TransactionCompleteForm complete = Ui.WaitFor<TransactionCompleteForm>();
			Assert.Equal("Back", Ui.Ctl(complete, "cmdCancel").Text);
			Ui.Click(complete, "cmdCancel");
			details = Ui.WaitFor<AdditionalTransInfoForm>();
			Assert.Equal(new[] { "CENTRAL", "WARD3" }, new[] { Ui.Ctl(details, "txtSupplyingInventory").Text, Ui.Ctl(details, "txtForInventory").Text });
			Assert.Empty(Ui.Errors);
		}

		/// <summary>Quantities: a seventh digit is not taken, a result over 6 digits is refused, QtyWarning (1000) warns,
		/// a digit taken back from the second number of a sum is out of the sum.</summary>
		[Theory]
		[InlineData("9999999*10=", -1, "QtyFrmQuantityExceedsLimit")]
		[InlineData("1000", 1000, "QtyFrmQunatityHighWarning")]
		[InlineData("999", 999, null)]
		[InlineData("5+12\b=", 6, null)]
		public void QuantityLimits(string keys, int stored, string messageId)
		{
			// Keys go in one by one: in 9999999*10= the seventh 9 is dropped and 999999 × 10 =
			// 9999990 has seven digits, so it is refused and the quantity stays -1; in 5+12\b= the
			// 2 is taken back, giving 5 + 1 = 6.
			TestEnv.LoadIni(m_Ws.Url);
			Inventory inv = new Inventory(new StockItemCollection(), "ERCART1", "ERMAIN");
			inv.StockItems.Add(new StockItem { StockNumber = "100234501" });
			StockListMgr.Instance.Inventories.Add(inv);
			QuantityForm qty = new QuantityForm(0, 0, (int)TransactionType.Physical);
			qty.Show();
			foreach (char key in keys)
				if (key == '\b') // the device's backspace key; the keypad has none
					typeof(Control).GetMethod("OnKeyPress", Any).Invoke(qty, new object[] { new KeyPressEventArgs(key) });
				else
					Tap(qty, "sipNumberPad", key.ToString());
			// Done stores the result on the item; a refused result leaves -1.
			Ui.Click(qty, "cmdDone");
			Assert.Equal(stored, inv.StockItems[0].QuantityOnHand);
			Assert.Equal(messageId == null ? new string[0] : new[] { ResMgr.Instance.GetString(messageId) }, Ui.Messages);
		}
	}
}
