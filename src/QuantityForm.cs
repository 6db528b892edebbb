/*
 * Edits the quantity for one stock item,
 * StockListMgr.Instance.Inventories[inventoryIndex].StockItems[itemIndex], and lets the user step
 * through that inventory's items. The constructor fills the labels and text box from the item.
 * Digits and operators come from the on-screen number pad or from hardware keys, and both reach
 * QuantityUpdate, which runs a small calculator over m_FinalVal, m_TempVal and m_Operator. Moving
 * to another item, by button, arrow key or a matching scan, goes through ChangeIndex, which first
 * writes the text box value back to the current item's QuantityOnHand. Done writes back the same
 * way and then hides the form. An empty text box is stored as -1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using StockTaker.Device;
using StockTaker.Common.UI;

namespace StockTaker
{
	public class QuantityForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Longest quantity allowed, in characters. It applies both to typed digits and to the text
		/// of a computed result, so 1000000 (7 characters) is rejected.
		/// </summary>
		private const int k_MaxQtyLen = 6;

		/// <summary>
		/// Kept in a field so that the same delegate instance can be removed and re-added around
		/// the message box in HandleScanData.
		/// </summary>
		private System.EventHandler m_ActivateHandler;
		private System.EventHandler m_DeactivateHandler;

		private System.Windows.Forms.TextBox txtQuantity;
		private StockTaker.Common.UI.STButton cmdDone;
		private SIPControl sipNumberPad;

		private int m_InventoryIndex;
		private int m_ItemIndex;
		/// <summary>
		/// Operand typed after a pending operator, or -1 when none has been typed yet.
		/// </summary>
		private int m_TempVal;
		/// <summary>
		/// Left operand and running result of the calculator, or -1 when unset.
		/// </summary>
		private int m_FinalVal;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblUnitTitle;
		private System.Windows.Forms.Label lblLocationTitle;
		private StockTaker.Common.UI.STButton cmdClear;
		private StockTaker.Common.UI.STButton cmdNext;
		private StockTaker.Common.UI.STButton cmdPrevious;
		private System.Windows.Forms.Label lblLocation;
		private System.Windows.Forms.Label lblUnit;
		private System.Windows.Forms.Label lblStockList;
		private System.Windows.Forms.Label lblStockListTitle;
		private System.Windows.Forms.Label lblStockNumTitle;
		private System.Windows.Forms.Label lblStockNum;
		/// <summary>
		/// Pending operator, with (char)0 for none and '=' once a result is shown.
		/// </summary>
		private char m_Operator;
		private System.Windows.Forms.Label lblQoH;
		private System.Windows.Forms.Label lblQIssued;
		private System.Windows.Forms.Label lblQReturned;
		private System.Windows.Forms.Label lblQRequested;
		/// <summary>
		/// Compared with TransactionType values cast to int; it picks the title prefix and which
		/// caption label is shown.
		/// </summary>
		private int m_TransactionType;
		private KeyboardController _keyboard;

		/// <summary>
		/// The four caption labels lblQoH, lblQIssued, lblQReturned and lblQRequested share
		/// location (9,136), so the constructor makes only one of them visible. txtQuantity is
		/// disabled, so its text changes only through code driven by the form's key handlers and
		/// the number pad.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.txtQuantity = new System.Windows.Forms.TextBox();
			this.cmdDone = new StockTaker.Common.UI.STButton();
			this.cmdClear = new StockTaker.Common.UI.STButton();
			this.lblQoH = new System.Windows.Forms.Label();
			this.lblUnitTitle = new System.Windows.Forms.Label();
			this.lblLocationTitle = new System.Windows.Forms.Label();
			this.cmdNext = new StockTaker.Common.UI.STButton();
			this.cmdPrevious = new StockTaker.Common.UI.STButton();
			this.lblLocation = new System.Windows.Forms.Label();
			this.lblUnit = new System.Windows.Forms.Label();
			this.lblStockList = new System.Windows.Forms.Label();
			this.lblStockListTitle = new System.Windows.Forms.Label();
			this.lblStockNumTitle = new System.Windows.Forms.Label();
			this.lblStockNum = new System.Windows.Forms.Label();
			this.lblQIssued = new System.Windows.Forms.Label();
			this.lblQReturned = new System.Windows.Forms.Label();
			this.lblQRequested = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdClear)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdNext)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdPrevious)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(8, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(224, 56);
			// 
			// txtQuantity
			// 
			this.txtQuantity.Enabled = false;
			this.txtQuantity.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.txtQuantity.Location = new System.Drawing.Point(104, 128);
			this.txtQuantity.MaxLength = k_MaxQtyLen;
			this.txtQuantity.Name = "txtQuantity";
			this.txtQuantity.Size = new System.Drawing.Size(80, 25);
			this.txtQuantity.TabIndex = 16;
			// 
			// cmdDone
			// 
			this.cmdDone.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdDone.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdDone.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.ButtonTextOnly;
			this.cmdDone.Checked = false;
			this.cmdDone.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdDone.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdDone.ForeColor = System.Drawing.Color.White;
			this.cmdDone.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdDone.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdDone.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdDone.Location = new System.Drawing.Point(174, 256);
			this.cmdDone.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdDone.Name = "cmdDone";
			this.cmdDone.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdDone.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdDone.Size = new System.Drawing.Size(64, 32);
			this.cmdDone.TabIndex = 15;
			this.cmdDone.TextDefault = "Done";
			this.cmdDone.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdDone.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
			// 
			// cmdClear
			// 
			this.cmdClear.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdClear.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdClear.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.ButtonTextOnly;
			this.cmdClear.Checked = false;
			this.cmdClear.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdClear.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdClear.ForeColor = System.Drawing.Color.White;
			this.cmdClear.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdClear.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdClear.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdClear.Location = new System.Drawing.Point(2, 256);
			this.cmdClear.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdClear.Name = "cmdClear";
			this.cmdClear.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdClear.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdClear.Size = new System.Drawing.Size(64, 32);
			this.cmdClear.TabIndex = 14;
			this.cmdClear.TextDefault = "Clear";
			this.cmdClear.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdClear.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
			// 
			// lblQoH
			// 
			this.lblQoH.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblQoH.Location = new System.Drawing.Point(9, 136);
			this.lblQoH.Name = "lblQoH";
			this.lblQoH.Size = new System.Drawing.Size(40, 16);
			this.lblQoH.Text = "QoH:";
			// 
			// lblUnitTitle
			// 
			this.lblUnitTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblUnitTitle.Location = new System.Drawing.Point(8, 96);
			this.lblUnitTitle.Name = "lblUnitTitle";
			this.lblUnitTitle.Size = new System.Drawing.Size(88, 16);
			this.lblUnitTitle.Text = "Unit of Issue:";
			// 
			// lblLocationTitle
			// 
			this.lblLocationTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblLocationTitle.Location = new System.Drawing.Point(8, 80);
			this.lblLocationTitle.Name = "lblLocationTitle";
			this.lblLocationTitle.Size = new System.Drawing.Size(72, 16);
			this.lblLocationTitle.Text = "Location:";
			// 
			// cmdNext
			// 
			this.cmdNext.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdNext.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdNext.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.ButtonTextOnly;
			this.cmdNext.Checked = false;
			this.cmdNext.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdNext.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdNext.ForeColor = System.Drawing.Color.White;
			this.cmdNext.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdNext.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdNext.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdNext.Location = new System.Drawing.Point(123, 256);
			this.cmdNext.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdNext.Name = "cmdNext";
			this.cmdNext.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdNext.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdNext.Size = new System.Drawing.Size(48, 32);
			this.cmdNext.TabIndex = 10;
			this.cmdNext.TextDefault = ">>";
			this.cmdNext.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdNext.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
			// 
			// cmdPrevious
			// 
			this.cmdPrevious.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdPrevious.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdPrevious.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.ButtonTextOnly;
			this.cmdPrevious.Checked = false;
			this.cmdPrevious.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdPrevious.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdPrevious.ForeColor = System.Drawing.Color.White;
			this.cmdPrevious.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdPrevious.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
			this.cmdPrevious.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdPrevious.Location = new System.Drawing.Point(71, 256);
			this.cmdPrevious.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdPrevious.Name = "cmdPrevious";
			this.cmdPrevious.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdPrevious.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdPrevious.Size = new System.Drawing.Size(48, 32);
			this.cmdPrevious.TabIndex = 9;
			this.cmdPrevious.TextDefault = "<<";
			this.cmdPrevious.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdPrevious.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdPrevious.Click += new System.EventHandler(this.cmdPrevious_Click);
			// 
			// lblLocation
			// 
			this.lblLocation.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblLocation.Location = new System.Drawing.Point(104, 80);
			this.lblLocation.Name = "lblLocation";
			this.lblLocation.Size = new System.Drawing.Size(64, 16);
			// 
			// lblUnit
			// 
			this.lblUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblUnit.Location = new System.Drawing.Point(104, 96);
			this.lblUnit.Name = "lblUnit";
			this.lblUnit.Size = new System.Drawing.Size(96, 16);
			// 
			// lblStockList
			// 
			this.lblStockList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblStockList.Location = new System.Drawing.Point(104, 64);
			this.lblStockList.Name = "lblStockList";
			this.lblStockList.Size = new System.Drawing.Size(96, 16);
			// 
			// lblStockListTitle
			// 
			this.lblStockListTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblStockListTitle.Location = new System.Drawing.Point(8, 64);
			this.lblStockListTitle.Name = "lblStockListTitle";
			this.lblStockListTitle.Size = new System.Drawing.Size(72, 16);
			this.lblStockListTitle.Text = "Stock List:";
			// 
			// lblStockNumTitle
			// 
			this.lblStockNumTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblStockNumTitle.Location = new System.Drawing.Point(8, 112);
			this.lblStockNumTitle.Name = "lblStockNumTitle";
			this.lblStockNumTitle.Size = new System.Drawing.Size(64, 16);
			this.lblStockNumTitle.Text = "Stock #:";
			// 
			// lblStockNum
			// 
			this.lblStockNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblStockNum.Location = new System.Drawing.Point(104, 112);
			this.lblStockNum.Name = "lblStockNum";
			this.lblStockNum.Size = new System.Drawing.Size(96, 16);
			// 
			// lblQIssued
			// 
			this.lblQIssued.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblQIssued.Location = new System.Drawing.Point(9, 136);
			this.lblQIssued.Name = "lblQIssued";
			this.lblQIssued.Size = new System.Drawing.Size(64, 16);
			this.lblQIssued.Text = "Q. Issued";
			// 
			// lblQReturned
			// 
			this.lblQReturned.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblQReturned.Location = new System.Drawing.Point(9, 136);
			this.lblQReturned.Name = "lblQReturned";
			this.lblQReturned.Size = new System.Drawing.Size(80, 16);
			this.lblQReturned.Text = "Q. Returned";
			// 
			// lblQRequested
			// 
			this.lblQRequested.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblQRequested.Location = new System.Drawing.Point(9, 136);
			this.lblQRequested.Name = "lblQRequested";
			this.lblQRequested.Size = new System.Drawing.Size(88, 24);
			this.lblQRequested.Text = "Q. Requested";
			// 
			// QuantityForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.lblQRequested);
			this.Controls.Add(this.lblQReturned);
			this.Controls.Add(this.lblQIssued);
			this.Controls.Add(this.lblStockNum);
			this.Controls.Add(this.lblStockNumTitle);
			this.Controls.Add(this.lblStockList);
			this.Controls.Add(this.lblStockListTitle);
			this.Controls.Add(this.lblUnit);
			this.Controls.Add(this.lblLocation);
			this.Controls.Add(this.cmdPrevious);
			this.Controls.Add(this.cmdNext);
			this.Controls.Add(this.lblLocationTitle);
			this.Controls.Add(this.lblUnitTitle);
			this.Controls.Add(this.lblQoH);
			this.Controls.Add(this.cmdClear);
			this.Controls.Add(this.cmdDone);
			this.Controls.Add(this.txtQuantity);
			this.Controls.Add(this.lblTitle);
			this.Name = "QuantityForm";
			this.Text = "StockTaker";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QuantityForm_KeyPress);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QuantityForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdClear)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdNext)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdPrevious)).EndInit();
			this.ResumeLayout(false);
		}



		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		public QuantityForm( int inventoryIndex, int itemIndex, int transactionType )
		{
			InitializeComponent();
			this.cmdClear.UpdateButtonStyle();
			this.cmdDone.UpdateButtonStyle();
			this.cmdNext.UpdateButtonStyle();
			this.cmdPrevious.UpdateButtonStyle();

			// Lets the form's KeyPress and KeyDown handlers see keys before the focused control
			// does.
			KeyPreview = true;
			_keyboard = DeviceFacade.GetKeybaordController();
			// The device facade may return no controller, and then this step is skipped.
			if (_keyboard != null)
			{
				_keyboard.AltLocked = true;
			}
			// Starts the calculator empty; every reset path in this class sets these same three
			// values.
			m_TempVal = -1;
			m_FinalVal = -1;
			m_Operator = (char)0;

			m_InventoryIndex = inventoryIndex;
			m_ItemIndex = itemIndex;
			m_TransactionType = transactionType;

			m_ActivateHandler = new EventHandler(QuantityForm_Activated);

			lblQoH.Visible = false;
			lblQIssued.Visible = false;
			lblQReturned.Visible = false;
			lblQRequested.Visible = false;

			// PatientIssue and DepartmentIssue share the "issued" caption. Any other type falls
			// through to the quantity-on-hand wording.
			if (m_TransactionType==(int)TransactionType.DepartmentIssue)
			{
				lblTitle.Text = "Quantity issued:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
				lblQIssued.Visible = true;
			}
			else if (m_TransactionType==(int)TransactionType.DepartmentReturn)
			{
				lblTitle.Text = "Quantity returned:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
				lblQReturned.Visible = true;
			}
			else if (m_TransactionType==(int)TransactionType.InventoryRestockReq)
			{
				lblTitle.Text = "Quantity requested:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
				lblQRequested.Visible = true;
			}
			else if (m_TransactionType==(int)TransactionType.PatientIssue)
			{
				lblTitle.Text = "Quantity issued:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
				lblQIssued.Visible = true;
			}
			else
			{
				lblTitle.Text = "Quantity on hand:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
				lblQoH.Visible = true;
			}
			lblUnit.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].SmallestUnit;
			lblLocation.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Location;
			lblStockList.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].InventoryMnemonic;
			lblStockNum.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].StockNumber;

			// A negative stored quantity, such as the -1 written for an empty entry, leaves the
			// text box blank.
			if (StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand >= 0)
			{
				txtQuantity.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand.ToString();
			}

			if (m_ItemIndex==0)
			{
				cmdPrevious.Visible = false;
			}

			// Hides Next on the last item; with 3 items and index 2, 2+1 equals 3.
			if ((m_ItemIndex+1)==StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Count)
			{
				cmdNext.Visible = false;
			}

			SetupNumberPad();
		}

		/// <summary>
		/// Builds the number pad in code and adds it to the form's controls.
		/// </summary>
		private void SetupNumberPad()
		{
			int iMultiplier = 1;
			// A 480-wide form doubles every coordinate. The pad is then placed at (124,320) with
			// size (400,240), and the rows sit 44 apart instead of 22.
			if (this.Width == 480)
			{
				iMultiplier = 2;
			}
			sipNumberPad = new SIPControl();
			sipNumberPad.Location = new Point(62 * iMultiplier, 160 * iMultiplier);
			sipNumberPad.Size = new Size(200 * iMultiplier, 120 * iMultiplier);
			// The pad has no "/" key, so division can only be entered with a hardware '/' key
			// through KeyPress.
			ButtonRow row1 = new ButtonRow(new String[] {"7", "8", "9", "+", "-" }, 0 * iMultiplier, 0 * iMultiplier, 4, iMultiplier);
			ButtonRow row2 = new ButtonRow(new String[] {"4", "5", "6", "*", "C" }, 0 * iMultiplier, 22 * iMultiplier, 4, iMultiplier);
			ButtonRow row3 = new ButtonRow(new String[] {"1", "2", "3", "=" }, 0 * iMultiplier, 44 * iMultiplier, 4, iMultiplier);
			ButtonRow row4 = new ButtonRow(new String[] {"0"}, 24 * iMultiplier, 66 * iMultiplier, 4, iMultiplier);
			sipNumberPad.Rows.Add(row1);
			sipNumberPad.Rows.Add(row2);
			sipNumberPad.Rows.Add(row3);
			sipNumberPad.Rows.Add(row4);
			// Pad presses pass the button text to QuantityUpdate, the same path that keystrokes
			// take.
			sipNumberPad.ButtonClick += new ButtonClickEventHandler(this.sipNumberPad_ButtonClick);
			this.Controls.Add(sipNumberPad);
		}


		/// <summary>
		/// Applies the pending operator to the stored operands, then makes symbol the new pending
		/// operator. Trace: the text shows "10" and '+' is pressed, so m_FinalVal becomes 10.
		/// Typing 5 sets m_TempVal to 5. Pressing '=' gives 15, shows "15" and leaves '=' pending.
		/// When the text box is empty, operators are ignored.
		/// </summary>
		private void NewOperator(char symbol)
		{
			bool DivByZeroError = false; //this variable tracks if a zero/0 division occurs
			if (txtQuantity.Text.Length != 0) //if quantity is not empty then
			{
				if (m_Operator == (char)0)
				{
					m_Operator = symbol;
					m_FinalVal = Convert.ToInt32(txtQuantity.Text);
				}

				// After '=', another operator just becomes pending, so the shown result chains
				// into the next calculation.
				if (m_Operator == '=')
				{
					m_Operator = symbol;
					return;
				}

				// Nothing is computed until an operand has been typed, so pressing two operators
				// in a row only replaces the pending one.
				if (m_TempVal != -1) //While TempVal is not -1 meaning there are numbers in TempVal
				{
					switch(m_Operator)
					{
						case '+'://for add option
							m_FinalVal += m_TempVal;
							break;
						case '-'://for minus operation
							m_FinalVal -= m_TempVal;
							if (m_FinalVal < 0) //the quantity never goes below zero
							{
								m_FinalVal = 0;
							}
							break;
						case '*': //for multiplication operation
							m_FinalVal *= m_TempVal;
							break;
						case '/': //for division operation
							// A zero divisor returns early and leaves the operator, the operand
							// and the display unchanged.
							if (m_TempVal > 0)
							{
								m_FinalVal /= m_TempVal;
							}
							else
							{
								DivByZeroError = true;
							}
							break;
					}
					if(DivByZeroError){
						return; //kick out of function if Div By was zero
					}

					m_Operator = symbol;

					// For example, 999999 * 2 = 1999998 is 7 characters long, so the calculator
					// resets.
					if (m_FinalVal.ToString().Length > k_MaxQtyLen)
					{
						MessageBox.Show( ResMgr.Instance.GetString("QtyFrmQuantityExceedsLimit"), "Quantity Exceeds Limit", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
						txtQuantity.Text = "";
						m_TempVal = -1;
						m_FinalVal = -1;
						m_Operator = (char)0;
						return;
					}
					else
					{
						txtQuantity.Text = m_FinalVal.ToString();
						m_TempVal = -1;
					}
				}
			}
		}

		/// <summary>
		/// Appends a typed digit, either to the plain quantity or to the operand that follows a
		/// pending operator.
		/// </summary>
		private void NewNumber(string newNumber)
		{
			// A digit typed after '=' starts a new entry instead of extending the result.
			if (m_Operator == '=')
			{
				txtQuantity.Text = "";
				m_TempVal = -1;
				m_FinalVal = -1;
				m_Operator = (char)0;
			}
			if (m_Operator != (char)0) //if an operator is pending
			{
				if (m_TempVal == -1) //if no number was entered after the operator yet, clear quantity textbox
				{                    //because it still holds the previous value.
					txtQuantity.Text = "";
				}
				if (txtQuantity.Text.Length < k_MaxQtyLen)
				{
					// The compound assignment appends the digit to the text box and then parses
					// the whole text as the operand.
					m_TempVal = Convert.ToInt32(txtQuantity.Text += newNumber);//copies number to tempVal
				}
			}
			else if (txtQuantity.Text.Length < k_MaxQtyLen)//only allows if user enters 6 digits or less
			{
				txtQuantity.Text += newNumber;
			}
		}

		public void HandleScanData(string itemCode)
		{
			HandleScanData(itemCode, false);
		}

		/// <summary>
		/// SearchStockNumComplete yields an index, or a negative value when there is no match. On a
		/// match, ChangeIndex saves the current entry before moving to the scanned item.
		/// </summary>
		public void HandleScanData(string itemCode, bool LaserScan)
		{
			int iIndex = -1;

			iIndex = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.SearchStockNumComplete(itemCode);

			if (iIndex>-1)
			{
				ChangeIndex(iIndex);
				// On a laser scan during a patient issue with SingleScan set, each scan adds one
				// to the shown count, for example blank to "1" or "3" to "4". Scanning the same
				// item again first saves and then reloads its value, so the count builds up. The
				// new count is stored only on the next save.
				if (LaserScan && IniMgr.Instance.SingleScan && StockListMgr.Instance.TransType == TransactionType.PatientIssue)
				{
					if (txtQuantity.Text.Length>0)
					{
						txtQuantity.Text = Convert.ToString(Convert.ToInt32(txtQuantity.Text) + 1);
					}
					else
					{
						txtQuantity.Text = "1";
					}
				}
			}
			else
			{
				// The handlers are detached while the message box is shown so that its appearing
				// and closing do not run them.
				this.Activated -= m_ActivateHandler;
				this.Deactivate -= m_DeactivateHandler;
				MessageBox.Show( ResMgr.Instance.GetString("QtyFrmItemNotFound") + itemCode, "Item not Found", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				this.Activated += m_ActivateHandler;
				this.Deactivate += m_DeactivateHandler;
			}
		}

		private void sipNumberPad_ButtonClick(object sender, StockTaker.ButtonClickEventArgs e)
		{
			QuantityUpdate(e.Button.Text);
		}

		/// <summary>
		/// ToUpper lets a lowercase 'c' clear as well. Characters that are not digits and match no
		/// case, such as space or Enter, are ignored.
		/// </summary>
		private void QuantityUpdate(string key)
		{
			switch(key.ToUpper())
			{
				case "+":
					NewOperator('+');
					break;
				case "-":
					NewOperator('-');
					break;
				case "*":
					NewOperator('*');
					break;
				case "/":
					NewOperator('/');
					break;
				case "=":
					NewOperator('=');
					break;
				case "C": //clear
					txtQuantity.Text = "";
					m_TempVal = -1;
					m_FinalVal = -1;
					m_Operator = (char)0;
					break;
				case "\b":
					if (txtQuantity.Text.Length > 0)
					{
						txtQuantity.Text = txtQuantity.Text.Substring(0, txtQuantity.Text.Length-1);
						// the operand being typed after an operator follows the digits shown
						if (m_Operator != (char)0 && m_Operator != '=' && m_TempVal != -1)
							m_TempVal = txtQuantity.Text.Length > 0 ? Convert.ToInt32(txtQuantity.Text) : -1;
					}
					break;
				default:
					if (char.IsDigit(key[0]))
					{
						NewNumber(key);
					}
					break;
			}
		}

		/// <summary>
		/// Writes the entry to the current item and hides the form. An empty entry stores -1.
		/// </summary>
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The length can exceed the limit because code sets the text directly; a scan
				// increment from 999999 gives "1000000".
				if(txtQuantity.Text.Length > k_MaxQtyLen)
				{
					MessageBox.Show( ResMgr.Instance.GetString("QtyFrmQuantityExceedsLimit"), "Quantity Exceeds Limit", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					txtQuantity.Text = "";
					m_TempVal = -1;
					m_FinalVal = -1;
					m_Operator = (char)0;
					this.Focus();
					return;
				}

				if (txtQuantity.Text.Length>0)
				{
		int iQty = Convert.ToInt32(txtQuantity.Text);
					if (m_ItemIndex>=0 && m_InventoryIndex>=0 && iQty>=0)
					{
						warnIfQuantityIsHigh(iQty);
						StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand = iQty;
					}
				}
				else
				{
					StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand = -1;
				}
			}
			catch
			{
			
			}

			this.Visible = false;
		}

		private void cmdClear_Click(object sender, System.EventArgs e)
		{
			ClearForm();
		}

		public void ClearForm()
		{
			txtQuantity.Text = "";
			m_TempVal = -1;
			m_FinalVal = -1;
			m_Operator = (char)0;
		}

		/// <summary>
		/// Shows a message when quantity is at or above the configured threshold; with a threshold
		/// of 500, entering 500 warns. A threshold of 0 or less turns the check off. The caller
		/// stores the value whatever the user does.
		/// </summary>
		private void warnIfQuantityIsHigh(int quantity)
		{
			int warningQty = Convert.ToInt32(IniMgr.Instance.QtyWarningNumber);

			if (warningQty > 0 && quantity >= warningQty)
			{
				MessageBox.Show(ResMgr.Instance.GetString("QtyFrmQunatityHighWarning"), "Are You Sure?", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Saves the current entry and then shows the item at index. An out-of-range index, such as
		/// -1 from Left on the first item, still saves and redraws the same item.
		/// </summary>
		private void ChangeIndex(int index)
		{
			// Clears the calculator so that a pending operator never carries over to another item.
			m_TempVal = -1;
			m_FinalVal = -1;
			m_Operator = (char)0;

			int iQty;

			// An entry that is too long is discarded, and the method returns without saving or
			// moving.
			if (txtQuantity.Text.Length > k_MaxQtyLen)
			{
				MessageBox.Show( ResMgr.Instance.GetString("QtyFrmQuantityExceedsLimit"), "Quantity Exceeds Limit", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				txtQuantity.Text = "";
				return;
			}

			if (txtQuantity.Text.Length>0)
			{
				iQty = Convert.ToInt32(txtQuantity.Text);
				if (m_ItemIndex>=0 && m_InventoryIndex>=0 && iQty>=0)
				{
					warnIfQuantityIsHigh(iQty);
					StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand = iQty;
				}
			}
			else
			{
				StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand = -1;
			}

			if (index>=0 && index < StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Count)
			{
				m_ItemIndex = index;
			}

			switch (m_TransactionType)
			{
				case (int)TransactionType.DepartmentIssue:
					lblTitle.Text = "Quantity Issued:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
					lblQIssued.Visible = true;
					break;
				case (int)TransactionType.DepartmentReturn:
					lblTitle.Text = "Quantity Returned:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
					lblQReturned.Visible = true;
					break;
				case (int)TransactionType.InventoryRestockReq:
					lblTitle.Text = "Quantity Requested:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
					lblQRequested.Visible = true;
					break;
				case (int)TransactionType.PatientIssue:
					lblTitle.Text = "Quantity issued:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
					lblQIssued.Visible = true;
					break;
				default:
					lblTitle.Text = "Quantity on Hand:\n " + StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Description;
					lblQoH.Visible = true;
					break;
			}

			// lblStockList is not refreshed because m_InventoryIndex never changes in this class.
			lblUnit.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].SmallestUnit;
			lblLocation.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].Location;
			lblStockNum.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].StockNumber;

			if (StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand >= 0)
			{
				txtQuantity.Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[m_ItemIndex].QuantityOnHand.ToString();
			}
			else
			{
				txtQuantity.Text = "";
			}

			// Recomputes both navigation buttons for the new position, so a button hidden by the
			// constructor can reappear.
			cmdPrevious.Visible = m_ItemIndex>0;
			cmdNext.Visible = (m_ItemIndex+1)<StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Count;
		}

		private void cmdNext_Click(object sender, System.EventArgs e)
		{
			ChangeIndex(m_ItemIndex+1);
		}

		private void cmdPrevious_Click(object sender, System.EventArgs e)
		{
			ChangeIndex(m_ItemIndex-1);
		}

		/// <summary>
		/// Looks up this form's window by its caption and passes it, with MainForm.HIDE_START, to
		/// MainForm.SHFullScreen.
		/// </summary>
		private void QuantityForm_Activated(object sender, System.EventArgs e)
		{
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text),MainForm.HIDE_START);
		}

		private void QuantityForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Each typed character becomes a one-character key string for QuantityUpdate.
			QuantityUpdate(new String(e.KeyChar, 1));
		}

		private void QuantityForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Arrow keys move between items, and Enter or Space act as Done. Their KeyPress
			// characters are not digits, so QuantityUpdate ignores them.
			switch(e.KeyCode)
			{
				case Keys.Left:
					ChangeIndex(m_ItemIndex-1);
					break;
				case Keys.Right:
					ChangeIndex(m_ItemIndex+1);
					break;
				case Keys.Enter:
				case Keys.Space:
					cmdDone_Click(this, null);
					break;
			}
		}
	}
}
