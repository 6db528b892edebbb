/*
 * Collects the extra details a transaction needs before it completes, and shapes itself by
 * StockListMgr.Instance.TransType. Department issue and return ask for an MIS department number,
 * inventory restock requisition asks for supplying and destination inventories, and process cart
 * and physical ask for nothing. Values come from an on-screen number pad built by SetupFullSIP, or
 * from the barcode scanner. Each scan closes this form and opens a fresh one through the matching
 * constructor, which carries the scanned text and scanToggle forward. Done validates the fields,
 * stores them on StockListMgr.Instance and opens TransactionCompleteForm, while Back returns to
 * cart or item selection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using StockTaker.Device;

namespace StockTaker
{
	/// <summary>
	/// Summary description for AdditionalTransInfo.
	/// </summary>
	public class AdditionalTransInfoForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Caption of the number pad's backspace key; sipFull_ButtonClick tells backspace apart
		/// from digits by comparing the pressed button's text with this value.
		/// </summary>
		const string k_BackSpaceText = "<-";
		//maximum allowed length of MIS #
		private const int k_MaxMISNumLen = 25;
		//maximum allowed length of inventory names
		private const int k_MaxInventoryLen = 10;

		/// <summary>
		/// Only acquired for department issue and return; its AltLocked stays true while the form
		/// is open and is reset in AdditionalTransInfo_Closing.
		/// </summary>
		private StockTaker.Device.KeyboardController	_keyboard;
		/// <summary>
		/// Obtained in Load for this form; its BarcodeScan events are routed to HandleScanData.
		/// </summary>
		private StockTaker.Device.BarcodeScanner barcodeScanner;

		//EventHandler for Form.Activated event
		private EventHandler m_ActivateHandler;

		//toggle between different text boxes to fill during scan transaction
		private int scanToggle;

		private System.Windows.Forms.Label lblStockTakeHeader;
		private StockTaker.Common.UI.STButton cmdSelect;
		private SIPControl sipFull;
		private System.Windows.Forms.Label hideCalc;
		private System.Windows.Forms.TextBox txtMIS;
		/// <summary>
		/// Guards SetupFullSIP so the number pad control is built and added to Controls at most
		/// once.
		/// </summary>
		private bool calcCreated;
		/// <summary>
		/// Drop-down lists filled from StockListMgr.Instance.InventoryList in the restock branch of
		/// the constructor.
		/// </summary>
		private System.Windows.Forms.ComboBox txtSupplyingInventory;
		private System.Windows.Forms.ComboBox txtForInventory;
		private System.Windows.Forms.Label labelSupplyingInventory;
		private System.Windows.Forms.Label labelForInventory;
		private System.Windows.Forms.Label lblTransType;
		private StockTaker.Common.UI.STButton cmdBack;
		private System.Windows.Forms.MainMenu mainMenu2;

		/// <summary>
		/// Builds the fixed layout with every field visible; the constructor hides fields
		/// afterwards and SetupFullSIP adds the number pad later. The txtMIS placeholder text set
		/// here is compared against in cmdSelect_Click and sipFull_ButtonClick.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblStockTakeHeader = new System.Windows.Forms.Label();
			this.cmdSelect = new StockTaker.Common.UI.STButton();
			this.txtMIS = new System.Windows.Forms.TextBox();
			this.hideCalc = new System.Windows.Forms.Label();
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.txtSupplyingInventory = new System.Windows.Forms.ComboBox();
			this.txtForInventory = new System.Windows.Forms.ComboBox();
			this.labelSupplyingInventory = new System.Windows.Forms.Label();
			this.labelForInventory = new System.Windows.Forms.Label();
			this.lblTransType = new System.Windows.Forms.Label();
			this.cmdBack = new StockTaker.Common.UI.STButton();
			((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdBack)).BeginInit();
			this.SuspendLayout();
			// 
			// lblStockTakeHeader
			// 
			this.lblStockTakeHeader.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblStockTakeHeader.Location = new System.Drawing.Point(8, 0);
			this.lblStockTakeHeader.Name = "lblStockTakeHeader";
			this.lblStockTakeHeader.Size = new System.Drawing.Size(224, 48);
			this.lblStockTakeHeader.Text = "Enter Transaction Information";
			this.lblStockTakeHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmdSelect
			// 
			this.cmdSelect.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdSelect.Location = new System.Drawing.Point(8, 232);
			this.cmdSelect.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdSelect.Name = "cmdSelect";
			this.cmdSelect.Size = new System.Drawing.Size(80, 32);
			this.cmdSelect.TabIndex = 8;
			this.cmdSelect.TextDefault = "Done";
			this.cmdSelect.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdSelect.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdSelect.Click += new System.EventHandler(this.cmdSelect_Click);
			// 
			// txtMIS
			// 
			this.txtMIS.Location = new System.Drawing.Point(48, 80);
			this.txtMIS.MaxLength = k_MaxMISNumLen;
			this.txtMIS.Name = "txtMIS";
			this.txtMIS.Size = new System.Drawing.Size(176, 21);
			this.txtMIS.TabIndex = 7;
			this.txtMIS.Text = "Enter MIS Dept. #";
			// 
			// hideCalc
			// 
			this.hideCalc.Location = new System.Drawing.Point(64, 128);
			this.hideCalc.Name = "hideCalc";
			this.hideCalc.Size = new System.Drawing.Size(104, 96);
			// 
			// txtSupplyingInventory
			// 
			this.txtSupplyingInventory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.txtSupplyingInventory.Location = new System.Drawing.Point(8, 96);
			this.txtSupplyingInventory.Name = "txtSupplyingInventory";
			this.txtSupplyingInventory.Size = new System.Drawing.Size(96, 22);
			this.txtSupplyingInventory.TabIndex = 5;
			// 
			// txtForInventory
			// 
			this.txtForInventory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.txtForInventory.Location = new System.Drawing.Point(136, 96);
			this.txtForInventory.Name = "txtForInventory";
			this.txtForInventory.Size = new System.Drawing.Size(96, 22);
			this.txtForInventory.TabIndex = 4;
			// 
			// labelSupplyingInventory
			// 
			this.labelSupplyingInventory.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelSupplyingInventory.Location = new System.Drawing.Point(8, 72);
			this.labelSupplyingInventory.Name = "labelSupplyingInventory";
			this.labelSupplyingInventory.Size = new System.Drawing.Size(152, 20);
			this.labelSupplyingInventory.Text = "Supplying Inventory:";
			// 
			// labelForInventory
			// 
			this.labelForInventory.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelForInventory.Location = new System.Drawing.Point(136, 72);
			this.labelForInventory.Name = "labelForInventory";
			this.labelForInventory.Size = new System.Drawing.Size(136, 20);
			this.labelForInventory.Text = "For Inventory:";
			// 
			// lblTransType
			// 
			this.lblTransType.Location = new System.Drawing.Point(8, 48);
			this.lblTransType.Name = "lblTransType";
			this.lblTransType.Size = new System.Drawing.Size(224, 20);
			this.lblTransType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmdBack
			// 
			this.cmdBack.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdBack.Location = new System.Drawing.Point(144, 232);
			this.cmdBack.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdBack.Name = "cmdBack";
			this.cmdBack.Size = new System.Drawing.Size(80, 32);
			this.cmdBack.TabIndex = 0;
			this.cmdBack.TextDefault = "Back";
			this.cmdBack.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdBack.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
			// 
			// AdditionalTransInfoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.hideCalc);
			this.Controls.Add(this.cmdBack);
			this.Controls.Add(this.lblTransType);
			this.Controls.Add(this.labelForInventory);
			this.Controls.Add(this.labelSupplyingInventory);
			this.Controls.Add(this.txtForInventory);
			this.Controls.Add(this.txtSupplyingInventory);
			this.Controls.Add(this.cmdSelect);
			this.Controls.Add(this.lblStockTakeHeader);
			this.Controls.Add(this.txtMIS);
			this.Menu = this.mainMenu2;
			this.Name = "AdditionalTransInfoForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.AdditionalTransInfoForm_Load);
			this.Activated += new System.EventHandler(this.AdditionalTransInfoForm_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AdditionalTransInfo_Closing);
			((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdBack)).EndInit();
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Only defers to the base form; the scanner and keyboard are released in
		/// AdditionalTransInfo_Closing.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#region Constructors
		/// <summary>
		/// Main constructor; scanToggle says which inventory box the next restock scan fills (0 for
		/// supplying, otherwise for-inventory). InitializeComponent has to run before the branches
		/// below because they set properties on its controls.
		/// </summary>
		public AdditionalTransInfoForm(int scanToggle)
		{
			// Created here but only attached to Activated in Load, and detached again there if
			// Load fails.
			m_ActivateHandler = new EventHandler(AdditionalTransInfo_Activated);
			this.scanToggle = scanToggle;
			InitializeComponent();

			this.cmdSelect.UpdateButtonStyle();
			this.cmdBack.UpdateButtonStyle();

			// Shows the transaction type's enum name; the restock branch replaces it with a
			// readable title.
			this.lblTransType.Text = StockListMgr.Instance.TransType.ToString();
			this.hideCalc.Visible = false;

			calcCreated = false;

			// setup for pc, inv adj
			if(StockListMgr.Instance.TransType == TransactionType.DepartmentIssue || StockListMgr.Instance.TransType == TransactionType.DepartmentReturn)
			{
				this.SetupFullSIP();
				this.txtMIS.Visible = true;
				this.txtSupplyingInventory.Visible = false;
				this.txtForInventory.Visible = false;
				this.labelSupplyingInventory.Visible = false;
				this.labelForInventory.Visible = false;
				
				// Restores an MIS number stored by an earlier Done press, so coming back to this
				// screen keeps the entry.
				if(StockListMgr.Instance.misNumber != "")
				{
					this.txtMIS.Text = StockListMgr.Instance.misNumber;
				}
				// disable dynamic start menu
				_keyboard = DeviceFacade.GetKeybaordController();

				// The controller may be null, in which case the Alt lock is skipped.
				if( _keyboard != null )
				{
					_keyboard.AltLocked = true;
				}

				// Puts the caret in the MIS box so typing goes there at once.
				this.txtMIS.Focus();
			}

			// setup for pex, phys
			if(StockListMgr.Instance.TransType == TransactionType.ProcessCart || StockListMgr.Instance.TransType == TransactionType.Physical)
			{
				// No keypad is built for these types; only the hideCalc label is shown.
				this.HideNumberPad();
				this.txtMIS.Visible = false;
				this.txtSupplyingInventory.Visible = false;
				this.txtForInventory.Visible = false;
				this.labelSupplyingInventory.Visible = false;
				this.labelForInventory.Visible = false;
				
			}

			//setup for inventory restock
			if(StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
			{
				SetupFullSIP();
				this.txtMIS.Visible = false;
				this.txtSupplyingInventory.Visible = true;
				this.txtForInventory.Visible = true;
				this.labelSupplyingInventory.Visible = true;
				this.labelForInventory.Visible = true;

				this.lblTransType.Text = "Inventory Restock Requisition";

				//get valid inventories and store in controls
				string[] inventories = StockListMgr.Instance.InventoryList;
				// A null list leaves both drop-downs empty.
				if(inventories != null)
				{
					foreach(string inventory in inventories)
					{
						txtSupplyingInventory.Items.Add(inventory);
						txtForInventory.Items.Add(inventory);
					}
				}

				//set supplying and destination inventories if these have been set before
				if(StockListMgr.Instance.forInventory != "" || StockListMgr.Instance.supplyInventory != "")
				{
					// Both values are copied when either was stored before, so an unset one is
					// written back as an empty string.
					this.txtSupplyingInventory.Text = StockListMgr.Instance.supplyInventory;
					this.txtForInventory.Text = StockListMgr.Instance.forInventory;
				}
			}
		}
		//scan data will be in the txtMIS textbox
		public AdditionalTransInfoForm(string misNumber, int scanToggle) : this(scanToggle)
		{
			// Runs after the main constructor, so the scanned text replaces the placeholder or a
			// restored MIS number.
			this.txtMIS.Text = misNumber;
		}
		//scan data might be in either txtSupplyingInventory or txtForInventory select the toggled one
		public AdditionalTransInfoForm(string inventoryName, int scanToggle, string supplyInventory, string forInventory) : this(scanToggle)
		{
			// Shows the inventory fields again and restores the values the previous form held,
			// before the scan is placed into one of them.
			this.txtSupplyingInventory.Visible = true;
			this.txtForInventory.Visible = true;
			this.labelSupplyingInventory.Visible = true;
			this.labelForInventory.Visible = true;
			this.txtSupplyingInventory.Text = supplyInventory;
			this.txtForInventory.Text = forInventory;


			// Alternates the scan target. With scanToggle 0 the scan goes to the supplying box and
			// this form's toggle becomes 1. The next scan, handled here and passed on, then goes
			// to the for-inventory box and resets the toggle to 0.
			if(this.scanToggle == 0)
			{
				this.scanToggle = 1;
				this.txtSupplyingInventory.Text = inventoryName;
			}
			else
			{
				this.scanToggle = 0;
				this.txtForInventory.Text = inventoryName;
			}
		}
		#endregion
		#region UI Events
		private void AdditionalTransInfoForm_Load(object sender, System.EventArgs e)
		{
			// Moves the input panel button window, found by its window class name, to the position
			// MainForm defines.
			MainForm.MoveWindow(
				MainForm.FindWindow("MS_SIPBUTTON", null),
				MainForm.SIP_ICON_LEFT, MainForm.SIP_ICON_TOP, MainForm.SIP_ICON_WIDTH, MainForm.SIP_ICON_HEIGHT);
			try
			{
				// The scanner is bound to this form; a failure here or while subscribing lands in
				// the catch, which reports it and closes the form.
				this.barcodeScanner = DeviceFacade.GetBarcodeScanner(this);
				if(barcodeScanner != null)
				{
					this.barcodeScanner.BarcodeScan += new StockTaker.Device.BarcodeScanner.BarcodeScanEventHandler(barcodeScanner_BarcodeScan);
				}
				//register for Activated event
				this.Activated += m_ActivateHandler;
			}
				//something has gone wrong
			catch(Exception ex)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				//unregister from Activated event (in case of multiple attempts to open form)
				this.Activated -= m_ActivateHandler;
				// The message is two resource strings, a blank line, then the exception text.
				builder.Append(ResMgr.Instance.GetString("SelItmLoadErr"));
				builder.Append(ResMgr.Instance.GetString("StSupport"));
				builder.Append("\r\n\r\n");
				builder.Append(ex.Message);
				MessageBox.Show(builder.ToString(), "Form Load Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				this.Close();
			}
		}

		/// <summary>
		/// Validates the fields the transaction type needs and stores them on
		/// StockListMgr.Instance; any failed check shows a message and returns, leaving the form
		/// open. Types with no fields go straight on to TransactionCompleteForm.
		/// </summary>
		private void cmdSelect_Click(object sender, System.EventArgs e)
		{
			//PC/INV ADJ
			if(StockListMgr.Instance.TransType == TransactionType.DepartmentIssue || StockListMgr.Instance.TransType == TransactionType.DepartmentReturn)
			{
				// The placeholder counts as no entry. Keypad typing stops at k_MaxMISNumLen, but
				// scanned text is not capped that way, so a 26-character value is refused here
				// while 25 is accepted.
				if(this.txtMIS.Text != "Enter MIS Dept. #" && this.txtMIS.Text != "")
				{
					if(this.txtMIS.Text.Length > k_MaxMISNumLen)
					{
						MessageBox.Show("Ensure that your MIS number is smaller or equal to " + k_MaxMISNumLen + " digits", "Invalid MIS Number");
						return;
					}
				}
				//error checking:
				//must enter MIS Number
				else
				{
					MessageBox.Show("You must enter a MIS Department Number", "Missing Field");
					return;
				}

				StockListMgr.Instance.misNumber = this.txtMIS.Text;
			}

			//INVENTORY RESTOCK REQUISITION
			if(StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
			{
				// Blank or whitespace-only selections fail; the following equality check ignores
				// case, so "a1" and "A1" count as the same inventory.
				if(txtSupplyingInventory.Text.Trim() == String.Empty || txtForInventory.Text.Trim() == String.Empty)
				{
					MessageBox.Show("You must enter both a Supplying and Destination Inventory", "Missing Field");
					return;
				}
				if(String.Compare(txtSupplyingInventory.Text, txtForInventory.Text, true) == 0)
				{
					MessageBox.Show("Supplying and Destination Inventory cannot be the same", "Identical Inventories");
					return;
				}
				// Each name may be at most k_MaxInventoryLen (10) characters.
				if(txtSupplyingInventory.Text.Length > k_MaxInventoryLen || txtForInventory.Text.Length > k_MaxInventoryLen)
				{
					MessageBox.Show("Ensure that your Supplying Inventory and For Inventory are each no longer than " + k_MaxInventoryLen + " characters long", "Invalid Entry");
					return;
				}
				StockListMgr.Instance.supplyInventory = this.txtSupplyingInventory.Text;
				StockListMgr.Instance.forInventory = this.txtForInventory.Text;
			}
			//navigate to confirmation screen
			TransactionCompleteForm f = new TransactionCompleteForm();
			// The next screen is shown before this one closes.
			f.Show();
			this.Close();
		}
		#endregion

		#region Numberpad Stuff
		/// <summary>
		/// Builds the number pad once and keeps it; later calls only hide the hideCalc label. On a
		/// 480-pixel-wide form every position and size doubles, e.g. the pad sits at (130, 270)
		/// with size 240 by 200 instead of (65, 135) and 120 by 100.
		/// </summary>
		private void SetupFullSIP()
		{
			this.hideCalc.Visible = false;

			if(!calcCreated)
			{
				//adjust sizes of calculator buttons to current device resolution
				int resizeValue = 1;
				if(this.Width == 480)
				{
					resizeValue = 2;
				}
				this.sipFull = new SIPControl();
				this.sipFull.Location = new System.Drawing.Point(65 * resizeValue, 135 * resizeValue);
				this.sipFull.Size = new System.Drawing.Size(120 * resizeValue, 100 * resizeValue);

				// Rows are stacked 22 units apart (0, 22, 44, 66 before scaling); only the first
				// row carries the backspace key, and the lone 0 key is shifted right by 24.
				ButtonRow row1 = new ButtonRow(new string[] { "7", "8", "9", k_BackSpaceText }, 0, 0, resizeValue);
				row1.Space = 4;
				this.sipFull.Rows.Add(row1);
				ButtonRow row2 = new ButtonRow(new string[] { "4", "5", "6", }, 0, (22 * resizeValue), resizeValue);
				row2.Space = 4;
				this.sipFull.Rows.Add(row2);
				ButtonRow row3 = new ButtonRow(new string[] { "1", "2", "3" }, 0, (44 * resizeValue), resizeValue);
				row3.Space = 4;
				this.sipFull.Rows.Add(row3);
				ButtonRow row4 = new ButtonRow(new string[] { "0" }, (24 * resizeValue), (66 * resizeValue), resizeValue);
				row4.Space = 4;
				this.sipFull.Rows.Add(row4);
				// Every key press, digit or backspace, is handled by sipFull_ButtonClick.
				this.sipFull.ButtonClick += new ButtonClickEventHandler(sipFull_ButtonClick);

				this.Controls.Add(this.sipFull);
				calcCreated = true;
			}
		}
		/// <summary>
		/// Event handler for the numberpad.  Adds or removes characters from textboxes
		/// </summary>
		private void sipFull_ButtonClick(object sender, ButtonClickEventArgs e)
		{
			// The MIS box takes key presses whenever it is visible, whatever has focus. The
			// inventory boxes take them only when focused, and if no box qualifies a hint message
			// is shown.
			if(txtMIS.Visible)
			{
				// The placeholder is cleared on the first key press so digits are not appended to
				// it; a backspace on the placeholder therefore just empties the box.
				if(txtMIS.Text == "Enter MIS Dept. #")
				{
					txtMIS.Text = "";
				}

				if(e.Button.Text != k_BackSpaceText)
				{
					// Digits past k_MaxMISNumLen are dropped silently.
					if(txtMIS.Text.Length < k_MaxMISNumLen)
					{
						txtMIS.Text += e.Button.Text;
					}
				}
				else
				{
					// Backspace on an empty box does nothing.
					if(txtMIS.Text.Length > 0)
					{
						txtMIS.Text = txtMIS.Text.Substring(0, txtMIS.Text.Length - 1);
					}
				}
			}
			else if(txtForInventory.Focused)
			{
				if(e.Button.Text != k_BackSpaceText)
				{
					// Same cap and backspace rule as the MIS box, using k_MaxInventoryLen.
					if(txtForInventory.Text.Length < k_MaxInventoryLen)
					{
						txtForInventory.Text += e.Button.Text;
					}
				}
				else
				{
					if(txtForInventory.Text.Length > 0)
					{
						txtForInventory.Text = txtForInventory.Text.Substring(0, txtForInventory.Text.Length - 1);
					}
				}
			}

			else if(txtSupplyingInventory.Focused)
			{
				if(e.Button.Text != k_BackSpaceText)
				{
					if(txtSupplyingInventory.Text.Length < k_MaxInventoryLen)
					{
						txtSupplyingInventory.Text += e.Button.Text;
					}
				}
				else
				{
					if(txtSupplyingInventory.Text.Length > 0)
					{
						txtSupplyingInventory.Text = txtSupplyingInventory.Text.Substring(0, txtSupplyingInventory.Text.Length - 1);
					}
				}
			}
			else 
			{
				MessageBox.Show(ResMgr.Instance.GetString("AddInfoFrmNoSelected"), "Select Text Box");
			}
			
		}

		private void HideNumberPad()
		{
			this.hideCalc.Visible = true;
		}
		#endregion
		/// <summary>
		/// clears the textbox when it is selected with a label "button"
		/// </summary>
		private void txtSupplyingInventory_ButtonClick(object sender, System.EventArgs e)
		{
			this.txtSupplyingInventory.Text = "";
		}

		private void txtForInventory_ButtonClick(object sender, System.EventArgs e)
		{
			this.txtForInventory.Text = "";
		}
		#region Barcode Handlers
		/// <summary>
		/// Each branch replaces this form with a new instance instead of editing fields in place.
		/// This form closes first, which disposes its scanner and lifts the keyboard lock, and the
		/// new form acquires its own scanner in its Load.
		/// </summary>
		private void HandleScanData(string scanData)
		{
			//PEX, PHYS - no fields to fill
			if(StockListMgr.Instance.TransType == TransactionType.ProcessCart || StockListMgr.Instance.TransType == TransactionType.Physical)
			{
				// For these types the scan is discarded: a fresh form is opened and a message
				// explains why.
				AdditionalTransInfoForm ati = new AdditionalTransInfoForm(scanToggle);
				this.Close();
				ati.Show();

				if(StockListMgr.Instance.TransType == TransactionType.ProcessCart)
				{
					MessageBox.Show("There is no entry to fill with scan data for Process Exchange Cart.  Barcode data not saved.", "Scan Message");
					return;
				}

				if(StockListMgr.Instance.TransType == TransactionType.Physical)
				{
					MessageBox.Show("There is no entry to fill with scan data for Physical Inventory.  Barcode data not saved.", "Scan Message");
					return;
				}

			}
			//PC/INV ADJ- put scan data in txtMIS control
			else if(StockListMgr.Instance.TransType == TransactionType.DepartmentIssue || StockListMgr.Instance.TransType == TransactionType.DepartmentReturn)
			{
				AdditionalTransInfoForm ati = new AdditionalTransInfoForm(scanData, scanToggle);
				this.Close();
				ati.Show();
			}
			//INVENTORY REQ- use toggle variable to determine which tb to put scan data into
			else if(StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
			{
				// The current inventory texts travel with the scan so the new form keeps both
				// selections.
				AdditionalTransInfoForm ati = new AdditionalTransInfoForm(scanData, scanToggle, this.txtSupplyingInventory.Text, this.txtForInventory.Text);
				this.Close();
				ati.Show();
			}
		} // end of HandleScanData()
		
		// This is the event handler function that handles all the barcodeScanner
		private void barcodeScanner_BarcodeScan(object sender, BarcodeScannerEventArgs e)
		{
			// Any exception from HandleScanData is reported in a message box rather than escaping
			// into the scanner that raised the event.
			try
			{
				HandleScanData(e.Data);
			}
			//something went wrong
			catch(Exception ex)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				builder.Append(ResMgr.Instance.GetString("SelItmScanNofityErr"));
				builder.Append(ResMgr.Instance.GetString("StSupport"));
				builder.Append("\r\n\r\n");
				builder.Append(ex.Message);
				MessageBox.Show(builder.ToString(), "Scan Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
		}
		#endregion

		/// <summary>
		/// Attached in Load through m_ActivateHandler; hides the Start bar for the window titled
		/// with this form's Text.
		/// </summary>
		private void AdditionalTransInfo_Activated(object sender, EventArgs e)
		{
			//make this form full screen
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}

		#region Closing
		/// <summary>
		/// Handles closing,disposal of form UI controls and device resources
		/// </summary>
		private void AdditionalTransInfo_Closing(object sender, CancelEventArgs e)
		{
			// The keyboard is unlocked before it is disposed, so Alt is not left locked once this
			// form is gone.
			if(this.barcodeScanner != null)
			this.barcodeScanner.Dispose();

			if( _keyboard != null )
			{
				_keyboard.AltLocked = false;
				_keyboard.Dispose();
				_keyboard = null;
			}
		}

		/// <summary>
		/// Returns to cart selection, or to item selection with 0 when
		/// StockListMgr.Instance.quickTransaction is set; this form closes before the next is
		/// shown.
		/// </summary>
		private void cmdBack_Click(object sender, System.EventArgs e)
		{
			if(StockListMgr.Instance.quickTransaction == false)
			{
				SelectCartForm scf = new SelectCartForm();
				this.Close();
				scf.Show();
			}
			else
			{

				SelectItemForm sif = new SelectItemForm(0);
				this.Close();
				sif.Show();
			}
		}
		#endregion

		/// <summary>
		/// Scan path that writes decoded text into the existing controls instead of reopening the
		/// form. For restock, an empty decode is ignored, and the toggle alternates the target box
		/// as in the four-argument constructor.
		/// </summary>
		private void decodeControl1_DecodeEvent(object sender, HHP.DataCollection.Decoding.DecodeBase.DecodeEventArgs e)
		{
			//PEX, PHYS - no fields to fill
			if(StockListMgr.Instance.TransType == TransactionType.ProcessCart || StockListMgr.Instance.TransType == TransactionType.Physical)
			{
				if(StockListMgr.Instance.TransType == TransactionType.ProcessCart)
				{
					MessageBox.Show("There is no entry to fill with scan data for Process Exchange Cart.  Barcode data not saved.", "Scan Message");
					return;
				}

				if(StockListMgr.Instance.TransType == TransactionType.Physical)
				{
					MessageBox.Show("There is no entry to fill with scan data for Physical Inventory.  Barcode data not saved.", "Scan Message");
					return;
				}

			}
			//PC/INV ADJ- put scan data in txt control
			else if(StockListMgr.Instance.TransType == TransactionType.DepartmentIssue || StockListMgr.Instance.TransType == TransactionType.DepartmentReturn)
			{
				this.txtMIS.Text = e.DecodeResults.pchMessage;
			}
			//INVENTORY REQ- use toggle variable to determine which tb to put scan data into
			else if(StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
			{
				if (e.DecodeResults.pchMessage.Length > 0)
				{
					if(this.scanToggle == 0)
					{
						this.scanToggle = 1;
						this.txtSupplyingInventory.Text = e.DecodeResults.pchMessage;
					}
					else
					{
						this.scanToggle = 0;
						this.txtForInventory.Text = e.DecodeResults.pchMessage;
					}
				}
			}

		}

		/// <summary>
		/// Wired in InitializeComponent; makes the same full-screen call as
		/// AdditionalTransInfo_Activated.
		/// </summary>
		private void AdditionalTransInfoForm_Activated(object sender, System.EventArgs e)
		{
			//make this form full screen
			MainForm.SHFullScreen(MainForm.FindWindow(null,this.Text), MainForm.HIDE_START);
		}
	}
}
