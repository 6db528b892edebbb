/*
 * Exercises barcode scanning through the program's forms. Each test sets the device's OEM text and
 * a scan file through environment variables, loads a fresh ini, opens a form, then appends codes
 * to the file and pumps messages until the form reacts. Results are read from controls by field
 * name, and from the message boxes and thread exceptions that Ui collects. On the device that has
 * a trigger, a scanned code waits until Trigger presses and releases the Print key on the form.
 * The tests share process-wide variables and singletons, so they rely on running one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using StockTaker;
using StockTaker.Device;
using Xunit;

namespace StockTaker.Tests
{
	/// <summary>
	/// Scanning on an Intermec device (the stand-ins): the OEM text picks the scanner, each line appended
	/// to the scan file is one scanned code.
	/// </summary>
	public class ScanTests : IClassFixture<WebService>, IDisposable
	{
		readonly WebService m_Ws;
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own unique, empty scan
		/// file.
		/// </summary>
		readonly string m_ScanFile = Path.Combine(Path.GetTempPath(), "scans-" + Guid.NewGuid().ToString("N") + ".txt");

		public ScanTests(WebService ws)
		{
			m_Ws = ws;
			// The file exists and is empty before any form opens; only lines appended after this
			// count as scans.
			File.WriteAllText(m_ScanFile, "");
			// The OEM text picks the scanner. Tests for the other device overwrite it before
			// calling LoadIni.
			Environment.SetEnvironmentVariable("STOCKTAKER_OEMINFO", "Intermec CN3");
			Environment.SetEnvironmentVariable("STOCKTAKER_SCAN_FILE", m_ScanFile);
		}

		public void Dispose()
		{
			// Clears both variables so that later test classes see no device setting.
			Environment.SetEnvironmentVariable("STOCKTAKER_OEMINFO", null);
			Environment.SetEnvironmentVariable("STOCKTAKER_SCAN_FILE", null);
			File.Delete(m_ScanFile);
		}

		void Scan(string code)
		{
			// One code per line; the newline ends the code.
			File.AppendAllText(m_ScanFile, code + "\n");
		}

		/// <summary>
		/// Sets the transaction type first, then holds one list, ERMAIN on ERCART1, with the two
		/// stock numbers the scanning tests use.
		/// </summary>
		static void Lists(TransactionType type)
		{
			StockListMgr.Instance.TransType = type;
			Inventory inv = new Inventory(new StockItemCollection(), "ERCART1", "ERMAIN");
			foreach (string number in new[] { "100234501", "100234502" })
				inv.StockItems.Add(new StockItem { StockNumber = number, Description = "Item " + number });
			StockListMgr.Instance.Inventories.Add(inv);
		}

		[Fact]
		public void ScannedMnemonicOpensItsList()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Assert.Equal("Intermec CN3", DeviceFacade.GetOemInfo());
			StockListMgr.Instance.TransType = TransactionType.ProcessCart;
			SelectCartForm cart = CountTests.Download("EMERG.dat", "ERCART1", 0, "ERCART2", 320);
			// Lets the cart form finish showing before the first code is appended.
			Ui.Pump(200);
			Scan("NOLIST");
			// Waits for the not-found message box. Ui answers it with OK, and the cart form then
			// takes the next scan.
			Ui.Until(() => Ui.Messages.Count > 0);
			Assert.Equal(new[] { "Stock list named NOLIST could not be found" }, Ui.Messages);
			Scan("ERTRAUMA");
			SelectItemForm items = Ui.WaitFor<SelectItemForm>();
			Assert.Equal("ERTRAUMA", Ui.Ctl(items, "lblStockList").Text);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void ScannedStockNumberOpensItsQuantity()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.Physical);
			SelectItemForm items = new SelectItemForm(0);
			items.Show();
			Ui.Pump(200);
			// A number not in the list only raises a message, and the same form stays open, so the
			// next scan still opens its item.
			Scan("999000999");
			Ui.Until(() => Ui.Messages.Count > 0);
			Scan("100234502");
			QuantityForm qty = Ui.WaitFor<QuantityForm>();
			Assert.Equal("100234502", Ui.Ctl(qty, "lblStockNum").Text);
			Assert.Equal(new[] { ResMgr.Instance.GetString("SelItmItemNotFound") + "999000999" }, Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void EachScanOfAPatientIssueAddsOneAndMovesToTheItem()
		{
			// The extra line comes after the default SingleScan~False line, and the assert checks
			// that the later line is the one that counts.
			TestEnv.LoadIni(m_Ws.Url, "SingleScan~True");
			Assert.True(IniMgr.Instance.SingleScan);
			Lists(TransactionType.PatientIssue);
			SelectItemForm items = new SelectItemForm(0);
			items.Show();
			Ui.Pump(200);
			Scan("100234501");
			QuantityForm qty = Ui.WaitFor<QuantityForm>();
			// With single scan on, each scan of the item shown adds one: 1 after the first scan, 2
			// after the second.
			Ui.Until(() => Ui.Ctl(qty, "txtQuantity").Text == "1");
			Scan("100234501");
			Ui.Until(() => Ui.Ctl(qty, "txtQuantity").Text == "2");
			Scan("100234502");
			// A different number moves the same quantity form to that item, starting at 1. Done
			// then stores 2 and 1 as QuantityOnHand, in list order.
			Ui.Until(() => Ui.Ctl(qty, "lblStockNum").Text == "100234502");
			Assert.Equal("1", Ui.Ctl(qty, "txtQuantity").Text);
			Ui.Click(qty, "cmdDone");
			Assert.Equal(new[] { 2, 1 }, StockListMgr.Instance.Inventories[0].StockItems.Cast<StockItem>().Select(i => i.QuantityOnHand));
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void ScanFillsTheNewItemsStockNumber()
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.DepartmentIssue);
			NewItemForm form = new NewItemForm(0, "-2", "");
			form.Show();
			Ui.Pump(200);
			// Eleven digits is one over the maximum of 10 named in the message, so this scan is
			// refused with a message.
			Scan("12345678901");
			Ui.Until(() => Ui.Messages.Count > 0);
			Scan("100777001");
			Ui.Until(() => Ui.Ctl(form, "txtStockNumber").Text == "100777001");
			Assert.Equal(new[] { "The scanned data is too long for a Stock Item number. Max length is  10" }, Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		/// <summary>The MIS number, or the supplying and then the for inventory, in turn.</summary>
		[Theory]
		[InlineData(TransactionType.DepartmentIssue, "4471", "")]
		[InlineData(TransactionType.InventoryRestockReq, "CENTRAL", "WARD3")]
		public void ScansFillTheTransactionDetails(TransactionType type, string first, string second)
		{
			TestEnv.LoadIni(m_Ws.Url);
			Lists(type);
			StockListMgr.Instance.DownloadInventoryDetails();
			AdditionalTransInfoForm form = new AdditionalTransInfoForm(0);
			form.Show();
			Ui.Pump(200);
			Scan(first);
			// An accepted scan closes the form and opens a new one that holds the value, so the
			// test waits for the dispose and picks up the replacement.
			Ui.Until(() => form.IsDisposed);
			form = Ui.WaitFor<AdditionalTransInfoForm>();
			// A department issue takes one scan, into the MIS field. A restock request takes two:
			// the supplying inventory, then the for inventory.
			if (type == TransactionType.DepartmentIssue)
			{
				Assert.Equal("4471", Ui.Ctl(form, "txtMIS").Text);
			}
			else
			{
				Assert.Equal("CENTRAL", Ui.Ctl(form, "txtSupplyingInventory").Text);
				Ui.Pump(200);
				Scan(second);
				Ui.Until(() => form.IsDisposed);
				form = Ui.WaitFor<AdditionalTransInfoForm>();
				Assert.Equal(new[] { "CENTRAL", "WARD3" }, new[] { Ui.Ctl(form, "txtSupplyingInventory").Text, Ui.Ctl(form, "txtForInventory").Text });
			}
			// Select, with the details filled, leads to the transaction-complete form without
			// raising any message.
			Ui.Click(form, "cmdSelect");
			Ui.WaitFor<TransactionCompleteForm>();
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}

		/// <summary>The Dolphin's trigger pressed and let go on the form: the Print key of this machine's keyboard (X11) arrives as PrintScreen.</summary>
		static void Trigger(Form form)
		{
			CountTests.Key(form, Keys.PrintScreen);
			// OnKeyUp is protected, so it is called through reflection to release the key that the
			// line above pressed.
			typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { new KeyEventArgs(Keys.PrintScreen) });
		}

		/// <summary>The stock lists' scanner is made anew when a list's items close; the one let go no longer answers the trigger.</summary>
		[Fact]
		public void DolphinTriggerOpensAScannedListAfterAnotherListsItemsClosed()
		{
			// Set after the constructor and before LoadIni, so it replaces the OEM text for this
			// test only; Dispose clears it.
			Environment.SetEnvironmentVariable("STOCKTAKER_OEMINFO", "Honeywell Dolphin 99EX");
			TestEnv.LoadIni(m_Ws.Url);
			SelectCartForm cart = CountTests.Download("EMERG.dat", "ERCART1", 0, "ERCART2", 320);
			Ui.Click(cart, "cmdSelect");
			// Closing the items form returns to the cart form. The next scan has to be read by the
			// scanner made after this close.
			Ui.WaitFor<SelectItemForm>().Close();
			Ui.Pump(200);
			Scan("ERTRAUMA");
			Ui.Pump(200);
			// The code stays in the file until the trigger on the cart form reads it and opens
			// that list's items.
			Trigger(cart);
			Ui.Until(() => Ui.Open<SelectItemForm>() != null);
			Assert.Equal("ERTRAUMA", Ui.Ctl(Ui.Open<SelectItemForm>(), "lblStockList").Text);
			Assert.Empty(Ui.Errors);
		}

		/// <summary>On a Dolphin the scan is read while its trigger, the Print key, is down.</summary>
		[Theory]
		[InlineData("Intermec CN3")]
		[InlineData("Honeywell Dolphin 99EX")]
		public void ScanFillsThePatientId(string device)
		{
			Environment.SetEnvironmentVariable("STOCKTAKER_OEMINFO", device);
			TestEnv.LoadIni(m_Ws.Url);
			Lists(TransactionType.PatientIssue);
			PatientAdditionalInfoForm form = new PatientAdditionalInfoForm();
			form.Show();
			Ui.Pump(200);
			Scan("P0012345");
			// On the trigger device the field is still empty after a pump, which shows the scan
			// waits for Trigger; the other device reads it without one.
			if (device.StartsWith("Honeywell"))
			{
				Ui.Pump(200);
				Assert.Equal("", Ui.Ctl(form, "patientIDTextBox").Text);
				Trigger(form);
			}
			Ui.Until(() => Ui.Ctl(form, "patientIDTextBox").Text == "P0012345");
			Assert.Empty(Ui.Messages);
			Assert.Empty(Ui.Errors);
		}
	}
}
