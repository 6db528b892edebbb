/*
 * Collects a patient ID and a source inventory location, then hands off to
 * TransactionCompleteForm. The ID can be typed, entered on a built-in numeric keypad or scanned,
 * and every path respects the 15-character limit. The constructor seeds the text box from
 * StockListMgr, builds the keypad and locks the keyboard's Alt state. Load attaches the scanner
 * and the Activated handler and fills the inventory list, and Closing releases the scanner and
 * unlocks the keyboard. Done writes both values back to StockListMgr, while Back returns to cart
 * or item selection depending on quickTransaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using StockTaker.Device;
using System.Text;

namespace StockTaker
{
	public class PatientAdditionalInfoForm : System.Windows.Forms.Form
	{
		#region Private Fields

		// Constants
		private const string k_BackSpaceText = "<-";
		/// <summary>
		/// One limit shared by the text box MaxLength, keypad appends, scanned data and the Done
		/// check.
		/// </summary>
		private const int k_MaxDataLen = 15;
		
		private StockTaker.Device.KeyboardController _keyboard;
		private BarcodeScanner barcodeScanner;
		/// <summary>
		/// Kept in a field so the same handler that Load adds to Activated can be removed in Load's
		/// catch block.
		/// </summary>
		private EventHandler m_ActivateHandler;
		#endregion Private Fields

		#region Controls


		private System.Windows.Forms.Label lblStockTakeHeader;
        private Common.UI.STButton cmdSelect;
		private SIPControl sipFull;
		private System.Windows.Forms.Label sipNumPad;
		private System.Windows.Forms.TextBox patientIDTextBox;
        private Common.UI.STButton cmdBack;
		private System.Windows.Forms.Label patientIDLabel;
		private System.Windows.Forms.Label inventoryLabel;
		private System.Windows.Forms.ComboBox fromInventoryComboBox;
		private MainMenu mainMenu2;

		#endregion Controls
		
		#region System.Windows.Forms.Form Members

		#region Windows Designer Generated Code

		private void InitializeComponent()
		{
			this.lblStockTakeHeader = new System.Windows.Forms.Label();
			this.patientIDTextBox = new System.Windows.Forms.TextBox();
			this.sipNumPad = new System.Windows.Forms.Label();
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.patientIDLabel = new System.Windows.Forms.Label();
			this.inventoryLabel = new System.Windows.Forms.Label();
			this.fromInventoryComboBox = new System.Windows.Forms.ComboBox();
            this.cmdBack = new StockTaker.Common.UI.STButton();
            this.cmdSelect = new StockTaker.Common.UI.STButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmdBack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).BeginInit();
            
			this.SuspendLayout();
			// 
			// lblStockTakeHeader
			// 
			this.lblStockTakeHeader.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblStockTakeHeader.Location = new System.Drawing.Point(0, 0);
			this.lblStockTakeHeader.Name = "lblStockTakeHeader";
			this.lblStockTakeHeader.Size = new System.Drawing.Size(237, 48);
			this.lblStockTakeHeader.Text = "Enter Patient Information";
			this.lblStockTakeHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// patientIDTextBox
			// 
			this.patientIDTextBox.Location = new System.Drawing.Point(37, 65);
			this.patientIDTextBox.MaxLength = k_MaxDataLen;
			this.patientIDTextBox.Name = "patientIDTextBox";
			this.patientIDTextBox.Size = new System.Drawing.Size(160, 21);
			this.patientIDTextBox.TabIndex = 7;
			// 
			// sipNumPad
			// 
			this.sipNumPad.Location = new System.Drawing.Point(64, 128);
			this.sipNumPad.Name = "sipNumPad";
			this.sipNumPad.Size = new System.Drawing.Size(104, 96);
			// 
            // patientIDLabel
			// 
			this.patientIDLabel.Location = new System.Drawing.Point(37, 48);
			this.patientIDLabel.Name = "patientIDLabel";
			this.patientIDLabel.Size = new System.Drawing.Size(100, 20);
			this.patientIDLabel.Text = "Patient ID:";
			// 
            // inventoryLabel
			// 
			this.inventoryLabel.Location = new System.Drawing.Point(37, 88);
			this.inventoryLabel.Name = "inventoryLabel";
			this.inventoryLabel.Size = new System.Drawing.Size(100, 20);
			this.inventoryLabel.Text = "From Inventory:";
            // 
			// fromInventoryComboBox
			// 
			this.fromInventoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.fromInventoryComboBox.Location = new System.Drawing.Point(37, 105);
			this.fromInventoryComboBox.Name = "fromInventoryComboBox";
			this.fromInventoryComboBox.Size = new System.Drawing.Size(160, 22);
			this.fromInventoryComboBox.TabIndex = 11;
			//
			// cmdBack
			// 
            this.cmdBack.BackColor = System.Drawing.Color.PowderBlue;
            this.cmdBack.BorderColor = System.Drawing.Color.SteelBlue;
            this.cmdBack.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.WinCE;
            this.cmdBack.Checked = false;
            this.cmdBack.FocusedColor = System.Drawing.Color.DimGray;
            this.cmdBack.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdBack.ForeColor = System.Drawing.Color.White;
            this.cmdBack.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(201))))), System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(210)))), ((int)(((byte)(255))))), Resco.Controls.OutlookControls.FillDirection.ToRight);
            this.cmdBack.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(210)))), ((int)(((byte)(255))))), System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(201))))), Resco.Controls.OutlookControls.FillDirection.ToRight);
            this.cmdBack.ImageLocation = new System.Drawing.Point(-1, -1);
            this.cmdBack.Location = new System.Drawing.Point(144, 232);
            this.cmdBack.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
            this.cmdBack.Name = "cmdBack";
            this.cmdBack.PressedBackColor = System.Drawing.Color.PowderBlue;
            this.cmdBack.PressedBorderColor = System.Drawing.Color.SteelBlue;
            this.cmdBack.Size = new System.Drawing.Size(80, 32);
            this.cmdBack.TabIndex = 0;
            this.cmdBack.TextDefault = "Back";
            this.cmdBack.TextLocation = new System.Drawing.Point(-1, -1);
            this.cmdBack.VistaButtonInflate = new System.Drawing.Size(-2, -2);
            this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
            // 
			// cmdSelect
			// 
            this.cmdSelect.BackColor = System.Drawing.Color.PowderBlue;
            this.cmdSelect.BorderColor = System.Drawing.Color.SteelBlue;
            this.cmdSelect.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.WinCE;
            this.cmdSelect.Checked = false;
            this.cmdSelect.FocusedColor = System.Drawing.Color.DimGray;
            this.cmdSelect.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdSelect.ForeColor = System.Drawing.Color.White;
            this.cmdSelect.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(201))))), System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(210)))), ((int)(((byte)(255))))), Resco.Controls.OutlookControls.FillDirection.ToRight);
            this.cmdSelect.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(210)))), ((int)(((byte)(255))))), System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(201))))), Resco.Controls.OutlookControls.FillDirection.ToRight);
            this.cmdSelect.ImageLocation = new System.Drawing.Point(-1, -1);
            this.cmdSelect.Location = new System.Drawing.Point(8, 232);
            this.cmdSelect.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
            this.cmdSelect.Name = "cmdSelect";
            this.cmdSelect.PressedBackColor = System.Drawing.Color.PowderBlue;
            this.cmdSelect.PressedBorderColor = System.Drawing.Color.SteelBlue;
            this.cmdSelect.Size = new System.Drawing.Size(80, 32);
            this.cmdSelect.TabIndex = 8;
            this.cmdSelect.TextDefault = "Done";
            this.cmdSelect.TextLocation = new System.Drawing.Point(-1, -1);
            this.cmdSelect.VistaButtonInflate = new System.Drawing.Size(-2, -2);
            this.cmdSelect.Click += new System.EventHandler(this.cmdSelect_Click);
			// 
            // PatientAdditionalInfoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.patientIDTextBox);
			this.Controls.Add(this.fromInventoryComboBox);
			this.Controls.Add(this.inventoryLabel);
			this.Controls.Add(this.patientIDLabel);
			this.Controls.Add(this.sipNumPad);
			this.Controls.Add(this.cmdBack);
			this.Controls.Add(this.cmdSelect);
			this.Controls.Add(this.lblStockTakeHeader);
			this.Menu = this.mainMenu2;
			this.Name = "PatientAdditionalInfoForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.PatientAdditionalInfoForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PatientAdditionalInfoForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.cmdBack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).EndInit();
            this.ResumeLayout(false);
		}

		#endregion Windows Designer Generated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#endregion

		#region Construction


		public PatientAdditionalInfoForm()
		{
			// Created here but only attached to Activated once Load succeeds.
			m_ActivateHandler = new EventHandler(this.PatientAdditionalInfoForm_Activated);
			
			InitializeComponent();

            cmdSelect.UpdateButtonStyle();
            cmdBack.UpdateButtonStyle();

			// Setup bindings
			patientIDTextBox.Text = StockListMgr.Instance.PatientID ?? "";


			// Must run after InitializeComponent, because it hides sipNumPad and adds the keypad
			// to Controls.
			SetupFullSIP();

			// Get a keyboard controller
			_keyboard = DeviceFacade.GetKeybaordController();
			
			// The controller may be null, in which case no Alt lock is applied and Closing has
			// nothing to undo.
			if (_keyboard != null)
				_keyboard.AltLocked = true;

			patientIDTextBox.Focus();
		}

		#endregion Construction

		#region Event Handlers

		private void PatientAdditionalInfoForm_Load(object sender, System.EventArgs e)
		{
			// Moves the window found by the class name MS_SIPBUTTON to the position and size
			// defined in MainForm.
			MainForm.MoveWindow(MainForm.FindWindow("MS_SIPBUTTON", null), MainForm.SIP_ICON_LEFT, MainForm.SIP_ICON_TOP, MainForm.SIP_ICON_WIDTH, MainForm.SIP_ICON_HEIGHT);

			try
			{
				// When no scanner is returned, only typing and the keypad can fill the patient ID.
				barcodeScanner = DeviceFacade.GetBarcodeScanner(this);
				if (barcodeScanner != null)
					barcodeScanner.BarcodeScan += new BarcodeScanner.BarcodeScanEventHandler(barcodeScanner_BarcodeScan);
				Activated += m_ActivateHandler;
				
				// Retrieve the Inventory List
				string[] inventories = StockListMgr.Instance.InventoryList;
				if (inventories != null)
				{
					foreach (string inventory in inventories)
						fromInventoryComboBox.Items.Add(inventory);
					
					// Places the stored item in the editable text; because Done reads Text, a
					// location typed by hand is accepted too.
					fromInventoryComboBox.SelectedText = StockListMgr.Instance.InventoryListItem;
				}
			}
			catch (Exception ex)
			{
				// Detached before closing so the failed form no longer switches to full screen on
				// activation.
				this.Activated -= m_ActivateHandler;
				DisplayErrorMessage(ex, "Form Load Error");
				Close();
			}
		}

		private void cmdSelect_Click(object sender, System.EventArgs e)
		{
			// Validate the Patient ID
			string patientID = this.patientIDTextBox.Text.Trim();
			// Trimmed first, so an ID of only spaces is rejected; the trimmed value is the one
			// stored.
			if (string.IsNullOrEmpty(patientID))
			{
				MessageBox.Show("You must enter a Patient ID", "Patient ID Required");
				return;
			}

			// Checked on the raw text box value, not on the trimmed one.
			if (this.patientIDTextBox.Text.Length > k_MaxDataLen)
			{
				MessageBox.Show("Patient ID cannot exceed " + k_MaxDataLen + " characters", "Invalid Patient ID");
				return;
			}
			
			// Validate Inventory Location
			if (string.IsNullOrEmpty(this.fromInventoryComboBox.Text))
			{
				MessageBox.Show("You must enter an Inventory Location", "Inventory Location Required");
				return;
			}

			// Set the properties
			StockListMgr.Instance.PatientID = patientID;
			// The combo text is stored as entered, without trimming.
			StockListMgr.Instance.supplyInventory = this.fromInventoryComboBox.Text;
			
			// Now go to the Transaction Complete Window
			TransactionCompleteForm trasactionForm = new TransactionCompleteForm();
			// The next form is shown before this one closes.
			trasactionForm.Show();
			this.Close();
		}

		/// <summary>
		/// Sets up full soft input panel.
		/// </summary>
		private void SetupFullSIP()
		{
			this.sipNumPad.Visible = false;

			int scale = 1;

			// A 480-wide form is treated as double resolution, so the keypad positions and sizes
			// double, e.g. location (130, 270) and size (240, 200).
			if (this.Width == 480)
			{
				scale = 2;
			}

			this.sipFull = new SIPControl();
			this.sipFull.Location = new System.Drawing.Point(65 * scale, 135 * scale);
			this.sipFull.Size = new System.Drawing.Size(120 * scale, 100 * scale);

			// Rows sit at y = 0, 22, 44 and 66 times scale, and the single 0 key is shifted right
			// by 24 times scale.
			ButtonRow topRow = new ButtonRow(new string[] { "7", "8", "9", k_BackSpaceText }, 0, 0, 4, scale);
			ButtonRow middleRow = new ButtonRow(new string[] { "4", "5", "6" }, 0, 22 * scale, 4, scale);
			ButtonRow lowerRow = new ButtonRow(new string[] { "1", "2", "3" }, 0, 44 * scale, 4, scale);
			ButtonRow bottomRow = new ButtonRow(new string[] { "0" }, 24 * scale, 66 * scale, 4, scale);

			this.sipFull.Rows.Add(topRow);
			this.sipFull.Rows.Add(middleRow);
			this.sipFull.Rows.Add(lowerRow);
			this.sipFull.Rows.Add(bottomRow);

			this.sipFull.ButtonClick += new ButtonClickEventHandler(this.sipFull_ButtonClick);

			this.Controls.Add(this.sipFull);
		}

		/// <summary>
		/// Handles a button being pressed on the soft input panel.
		/// </summary>
		/// <param name="sender">The SIP control raising the event.</param>
		/// <param name="e">The ButtonClickEventArgs object for the event.</param>
		private void sipFull_ButtonClick(object sender, ButtonClickEventArgs e)
		{
			// Backspace drops the last character and does nothing on empty text; digits are
			// appended only while under 15 characters, so presses at 15 are ignored.
			if (e.Button.Text == k_BackSpaceText)
			{
				if (this.patientIDTextBox.Text.Length > 0)
					this.patientIDTextBox.Text = this.patientIDTextBox.Text.Substring(0, this.patientIDTextBox.Text.Length - 1);
			}
			else
			{
				if (this.patientIDTextBox.Text.Length < k_MaxDataLen)
					this.patientIDTextBox.Text += e.Button.Text;
			}
		}

		/// <summary>
		/// Data over 15 characters is rejected and the field is left unchanged; otherwise the scan
		/// replaces the whole field rather than appending.
		/// </summary>
		private void barcodeScanner_BarcodeScan(object sender, BarcodeScannerEventArgs bsea)
		{
			try
			{
				// Verify the data length
				if (bsea.Data.Length > k_MaxDataLen)
				{
					MessageBox.Show("The scanned data is too long for this Patient ID field. (Max length is " + k_MaxDataLen + ")",
						"Invalid Patient ID");

					return;
				}

				// Set the Text Box with the scanned data
				patientIDTextBox.Text = bsea.Data;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex, "Scan Error");
			}
		}

		/// <summary>
		/// Undoes the setup from construction and Load; clearing _keyboard means a second Closing
		/// will not unlock or dispose it again.
		/// </summary>
		private void PatientAdditionalInfoForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (barcodeScanner != null)
				barcodeScanner.Dispose();

			if (_keyboard != null)
			{
				_keyboard.AltLocked = false;
				_keyboard.Dispose();
				_keyboard = null;
			}
		}

		/// <summary>
		/// The next form is constructed before this one closes and is shown afterwards.
		/// </summary>
		private void cmdBack_Click(object sender, System.EventArgs e)
		{
			// If this is a Normal Item Add, then revert to Select Cart
			if (!StockListMgr.Instance.quickTransaction)
			{
				SelectCartForm cartForm = new SelectCartForm();
				Close();
				cartForm.Show();
			}
			else
			{
				// Otherwise if this is a Quick Transface, we need to go back to the Select
				// Item Form
				SelectItemForm itemForm = new SelectItemForm(0);
				Close();
				itemForm.Show();
			}

		}

		void PatientAdditionalInfoForm_Activated(object sender, EventArgs e)
		{			
			// Looks up this form's own window by its caption and hides the Start button on every
			// activation.
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), 
				MainForm.HIDE_START);
		}

		/// <summary>
		/// The message is two resource strings, a blank line, then the exception text, shown with
		/// an exclamation icon.
		/// </summary>
		private void DisplayErrorMessage(Exception e, string caption)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ResMgr.Instance.GetString("SelItmScanNofityErr"));
			sb.Append(ResMgr.Instance.GetString("StSupport"));
			sb.Append("\r\n\r\n");
			sb.Append(e.Message);

			MessageBox.Show(sb.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		#endregion Event Handlers
	}
}
