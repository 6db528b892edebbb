/*
 * A form for adding one stock item to the inventory at a given index of
 * StockListMgr.Instance.Inventories, with the stock number either typed or filled in by a barcode
 * scan. The constructor fills in fields and hides the inventory name controls, depending on
 * sentinel arguments. Load gets the scanner and hooks its scan event, and Closing disposes of it.
 * Create checks the inventory name, then checks that the stock number is non-empty, digits only
 * and not already present. It then adds the new StockItem, closes this form and opens
 * SelectItemForm straight into quantity entry for that number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Text;
using StockTaker.Device;
using StockTaker.Common.UI;

namespace StockTaker
{
	public class NewItemForm : Form
	{
		private Label lblTitle;
		private STButton cmdCreate;
		private STButton cmdCancel;
		private TextBox txtStockNumber;
		private Label label3;
		private TextBox txtStockDescription;
		private TextBox txtStockLocation;
		private System.Windows.Forms.Label lblStocknumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblItemdescription;
        private System.Windows.Forms.Label lblItemlocation;
		private System.Windows.Forms.Label lblInventory;
		private System.Windows.Forms.TextBox txtInventory;
		private System.Windows.Forms.Label lblInvRequired;
		/// <summary>
		/// Index into StockListMgr.Instance.Inventories. Create uses it both to set the inventory
		/// name and to add the new item, so it must be valid for that list.
		/// </summary>
		private int m_InventoryIndex;
		/// <summary>
		/// Set in Load. It stays null when no scanner is returned or Load throws first, and Closing
		/// disposes of it only when it is set.
		/// </summary>
		private BarcodeScanner barcodeScanner;
        private System.EventHandler m_ActivateHandler;
        private System.EventHandler m_DeactivateHandler;
        private System.Windows.Forms.MainMenu mnuMenu;
		private System.Windows.Forms.Label lblStockNumReq;
	
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblStocknumber = new System.Windows.Forms.Label();
			this.txtStockNumber = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
            this.lblItemdescription = new System.Windows.Forms.Label();
			this.lblInvRequired = new System.Windows.Forms.Label();
			this.txtStockDescription = new System.Windows.Forms.TextBox();
            this.lblItemlocation = new System.Windows.Forms.Label();
			this.txtStockLocation = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.mnuMenu = new System.Windows.Forms.MainMenu();
			this.lblInventory = new System.Windows.Forms.Label();
			this.txtInventory = new System.Windows.Forms.TextBox();
			this.lblStockNumReq = new System.Windows.Forms.Label();
            this.cmdCancel = new StockTaker.Common.UI.STButton();
            this.cmdCreate = new StockTaker.Common.UI.STButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCreate)).BeginInit();
            this.SuspendLayout();

            #region ***** Control Formatting and Event Registration *****
            
            this.lblTitle.Font = new Font("Arial Black", 12.0f, FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(0,0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(240,20);
			this.lblTitle.Text = "Create a Stock Item";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			
			this.lblStocknumber.Location = new System.Drawing.Point(8, 64);
			this.lblStocknumber.Name = "lblStocknumber";
			this.lblStocknumber.Size = new System.Drawing.Size(216, 20);
			this.lblStocknumber.Text = "Enter a stock number (10 chars max):";
			
			this.txtStockNumber.Location = new System.Drawing.Point(8, 80);
			this.txtStockNumber.MaxLength = 10;
			this.txtStockNumber.Name = "txtStockNumber";
			this.txtStockNumber.Size = new System.Drawing.Size(104, 21);
			this.txtStockNumber.TabIndex = 13;
			
			this.label3.Location = new System.Drawing.Point(0,-16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(248,40);
			
			this.lblItemdescription.Location = new System.Drawing.Point(8, 104);
			this.lblItemdescription.Name = "lblItemdescription";
			this.lblItemdescription.Size = new System.Drawing.Size(224, 20);
			this.lblItemdescription.Text = "Enter item description (30 chars max):";

			this.lblInvRequired.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblInvRequired.Location = new System.Drawing.Point(120, 43);
			this.lblInvRequired.Name = "lblInvRequired";
			this.lblInvRequired.Size = new System.Drawing.Size(64, 16);
			this.lblInvRequired.Text = "Required";
			
			this.txtStockDescription.Location = new System.Drawing.Point(8, 120);
			this.txtStockDescription.MaxLength = 30;
			this.txtStockDescription.Name = "txtStockDescription";
			this.txtStockDescription.Size = new System.Drawing.Size(208, 21);
			this.txtStockDescription.TabIndex = 6;
			
			this.lblItemlocation.Location = new System.Drawing.Point(8, 144);
			this.lblItemlocation.Name = "lblItemlocation";
			this.lblItemlocation.Size = new System.Drawing.Size(208, 20);
			this.lblItemlocation.Text = "Enter item location (10 chars max):";

			this.txtStockLocation.Location = new System.Drawing.Point(8, 160);
			this.txtStockLocation.MaxLength = 10;
			this.txtStockLocation.Name = "txtStockLocation";
			this.txtStockLocation.Size = new System.Drawing.Size(112, 21);
			this.txtStockLocation.TabIndex = 4;
			
			this.label1.Location = new System.Drawing.Point(32, 184);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(168, 48);
			this.label1.Text = "You may enter the stock number manually or scan in the corresponding barcode";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			
			this.lblInventory.Location = new System.Drawing.Point(8, 24);
			this.lblInventory.Name = "lblInventory";
			this.lblInventory.Size = new System.Drawing.Size(216, 20);
			this.lblInventory.Text = "Enter inventory name (10 chars max):";
			
			this.txtInventory.Location = new System.Drawing.Point(8, 40);
			this.txtInventory.MaxLength = 10;
			this.txtInventory.Name = "txtInventory";
			this.txtInventory.Size = new System.Drawing.Size(104, 21);
			this.txtInventory.TabIndex = 1;
			
			this.lblStockNumReq.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblStockNumReq.Location = new System.Drawing.Point(120, 82);
			this.lblStockNumReq.Name = "lblStockNumReq";
			this.lblStockNumReq.Size = new System.Drawing.Size(64, 16);
			this.lblStockNumReq.Text = "Required";

            this.cmdCancel.BackColor = System.Drawing.Color.PowderBlue;
            this.cmdCancel.BorderColor = System.Drawing.Color.SteelBlue;
            this.cmdCancel.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.Gradient;
            this.cmdCancel.Checked = false;
            this.cmdCancel.FocusedColor = System.Drawing.Color.DimGray;
            this.cmdCancel.Font = new Font("Arial", 12f, FontStyle.Bold);
            this.cmdCancel.ForeColor = System.Drawing.Color.White;
            this.cmdCancel.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.Vertical);
            this.cmdCancel.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.Vertical);
            this.cmdCancel.ImageLocation = new System.Drawing.Point(-1, -1);
            this.cmdCancel.Location = new System.Drawing.Point(152, 232);
            this.cmdCancel.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.PressedBackColor = System.Drawing.Color.PowderBlue;
            this.cmdCancel.PressedBorderColor = System.Drawing.Color.SteelBlue;
            this.cmdCancel.Size = new System.Drawing.Size(72, 32);
            this.cmdCancel.TabIndex = 11;
            this.cmdCancel.TextDefault = "Cancel";
            this.cmdCancel.TextLocation = new System.Drawing.Point(-1, -1);
            this.cmdCancel.VistaButtonInflate = new System.Drawing.Size(-2, -2);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            
            this.cmdCreate.BackColor = System.Drawing.Color.PowderBlue;
            this.cmdCreate.BorderColor = System.Drawing.Color.SteelBlue;
            this.cmdCreate.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.Gradient;
            this.cmdCreate.Checked = false;
            this.cmdCreate.FocusedColor = System.Drawing.Color.DimGray;
            this.cmdCreate.Font = new Font("Arial", 12f, FontStyle.Bold);
            this.cmdCreate.ForeColor = System.Drawing.Color.White;
            this.cmdCreate.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.Vertical);
            this.cmdCreate.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.Vertical);
            this.cmdCreate.ImageLocation = new System.Drawing.Point(-1, -1);
            this.cmdCreate.Location = new System.Drawing.Point(16, 232);
            this.cmdCreate.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
            this.cmdCreate.Name = "cmdCreate";
            this.cmdCreate.PressedBackColor = System.Drawing.Color.PowderBlue;
            this.cmdCreate.PressedBorderColor = System.Drawing.Color.SteelBlue;
            this.cmdCreate.Size = new System.Drawing.Size(72, 32);
            this.cmdCreate.TabIndex = 12;
            this.cmdCreate.TextDefault = "Create";
            this.cmdCreate.TextLocation = new System.Drawing.Point(-1, -1);
            this.cmdCreate.VistaButtonInflate = new System.Drawing.Size(-2, -2);
            this.cmdCreate.Click += new System.EventHandler(this.cmdCreate_Click);
   
            #endregion //***** End of Control Formatting and Event Registration *****
					
			// 
			// NewItemForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.lblStockNumReq);
			this.Controls.Add(this.txtInventory);
			this.Controls.Add(this.lblInventory);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtStockLocation);
			this.Controls.Add(this.lblItemlocation);
			this.Controls.Add(this.txtStockDescription);
			this.Controls.Add(this.lblInvRequired);
			this.Controls.Add(this.lblItemdescription);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.label3);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdCreate);
			this.Controls.Add(this.txtStockNumber);
			this.Controls.Add(this.lblStocknumber);
			this.Menu = this.mnuMenu;
			this.Name = "NewItemForm";
			this.Text = "StockTaker";
            this.Load += new System.EventHandler(this.NewItemForm_Load);
            this.Activated += new System.EventHandler(this.NewItemForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.NewItemForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCreate)).EndInit();
            this.ResumeLayout(false);
		}

		protected override void Dispose( bool disposing )
		{
            base.Dispose(disposing);
        }
		// Creator.
		public NewItemForm(int inventoryIndex, string stockNumber, string inventoryName)
		{
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();
            m_ActivateHandler = new EventHandler(NewItemForm_Activated);
			m_InventoryIndex = inventoryIndex;
			// Only fill in the text boxes when a real stock number was passed.
			if((stockNumber != "-1") && (stockNumber != "-2"))
			{
				this.txtStockNumber.Text = stockNumber;
				this.txtInventory.Text = inventoryName;
			}
			// The inventory name controls are hidden when the stock number is "-2" or the
			// inventory name is "-1". Because Create tests txtInventory.Visible, a hidden box
			// skips both inventory-name checks. For example, stockNumber "-2" leaves every box
			// empty and hides the inventory row, while "-1" with a real inventory name leaves the
			// boxes empty but keeps the row visible.
			if(stockNumber == "-2" || inventoryName == "-1")
			{
				this.txtInventory.Visible = false;
				this.lblInventory.Visible = false;
				this.lblInvRequired.Visible = false;
			}
		}

			
		#region Windows.Form Event Handlers

		public void NewItemForm_Load(object sender, System.EventArgs e)
		{
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
			WindowState = System.Windows.Forms.FormWindowState.Maximized;

            try
            {
                // If this call throws, the catch unhooks the handlers, reports the error and
                // closes the form. A null result only leaves scanning off, so the stock number
                // must be typed.
                barcodeScanner = DeviceFacade.GetBarcodeScanner(this);

                if (barcodeScanner != null)
                {
                    barcodeScanner.BarcodeScan +=
                                        new BarcodeScanner.BarcodeScanEventHandler(barcodeScanner_BarcodeScan);
                }

                this.Activated += m_ActivateHandler;
                Deactivate += m_DeactivateHandler;
            }
            catch (Exception ex)
            {
                StringBuilder strMsg = new StringBuilder();
                this.Activated -= m_ActivateHandler;
                Deactivate -= m_DeactivateHandler;
                strMsg.Append(ResMgr.Instance.GetString("Error opening Create Item window."));
                strMsg.Append(ResMgr.Instance.GetString("StSupport"));
                strMsg.Append("\r\n\r\n");
                strMsg.Append(ex.Message);

                MessageBox.Show(strMsg.ToString(),
                                    "Form Load Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1);

                Close();
            }

            //position the SIP button closer to corner
            MainForm.MoveWindow(MainForm.FindWindow("MS_SIPBUTTON", null), MainForm.SIP_ICON_LEFT, MainForm.SIP_ICON_TOP, MainForm.SIP_ICON_WIDTH, MainForm.SIP_ICON_HEIGHT);

		}
		
		#endregion


		#region STButton Event Handlers

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}


		private void cmdCreate_Click(object sender, System.EventArgs e)
		{
			// if called from inventors stocklist selection form, inventory name textbox will be visible
			if (this.txtInventory.Text != "" && txtInventory.Visible)
			{
				if (this.txtInventory.Text.Length > Inventory.InventorySize)
				{
					MessageBox.Show("Inventory name has too many characters, max allowable is set to " + Inventory.InventorySize, "Invalid Inventory Name");
					return;
				}
				// The name is stored on the inventory here, before the stock number checks, so it
				// stays set even when a later check returns without creating the item.
				StockListMgr.Instance.Inventories[m_InventoryIndex].InventoryMnemonic = this.txtInventory.Text;
			}
			if (this.txtInventory.Text == "" && txtInventory.Visible)
			{
				MessageBox.Show("You must enter an inventory name", "Missing Field");
				return;
			}

			// don't allow blank stock numbers
			if (this.txtStockNumber.Text == "")
			{
				MessageBox.Show("You must enter a stock number", "Missing Field");
				return;
			}

			// check that the StockNum contains numeric values only
			System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(@"^[0-9]+$");

			// The pattern needs one or more digits from start to end, so "0042" passes while "12A"
			// or "12 3" fails.
			if (!regEx.IsMatch(this.txtStockNumber.Text))
			{
				MessageBox.Show("Ensure that you entered only numbers into the Stock Number field", "Invalid Stock Number");
				return;
			}
			// trying to create a Stock Item that already exists, notify user
			if (StockListMgr.Instance.
                    Inventories[m_InventoryIndex].StockItems.SearchStockNumComplete(
                            this.txtStockNumber.Text) != -1)
			{
				MessageBox.Show("Stock Number already exists", "Invalid Stock Number");
				return;
			}

			// All checks have passed. The item is added to the inventory's list, and this form
			// closes before SelectItemForm opens and goes straight to quantity entry for the new
			// stock number.
			StockItem stockItem = new StockItem();
			stockItem.StockNumber = this.txtStockNumber.Text;
			stockItem.Description = this.txtStockDescription.Text;
			stockItem.Location = this.txtStockLocation.Text;
			StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Add(stockItem);
			this.Close();
			SelectItemForm selectItemForm = new SelectItemForm(m_InventoryIndex);
            selectItemForm.Show();
			selectItemForm.immediateQuantityForm(stockItem.StockNumber);
		}

		#endregion


		#region private Methods

		private void barcodeScanner_BarcodeScan(object sender, BarcodeScannerEventArgs e)
		{
			try
			{
				//check that the scanned data is no more than 10 characters
				if(e.Data.Length > 10)
				{
					MessageBox.Show("The scanned data is too long for a Stock Item number. Max length is  10", "Invalid Stock Number");
					return;
				}

                // A scan replaces whatever was typed. It is not checked for digits here, so a
                // non-numeric barcode is rejected only when Create is pressed.
                txtStockNumber.Text = e.Data;
			}
			catch (Exception ex)
			{
				StringBuilder strMsg = new StringBuilder();
				strMsg.Append(ResMgr.Instance.GetString("SelItmScanNofityErr"));
				strMsg.Append(ResMgr.Instance.GetString("StSupport"));
				strMsg.Append("\r\n\r\n");
				strMsg.Append(ex.Message);

                MessageBox.Show(strMsg.ToString(),
                                    "Scan Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1);
			}
		}

        #endregion


        private void NewItemForm_Activated(object sender, EventArgs e)
        {
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }

        private void NewItemForm_Closing(object sender, CancelEventArgs e)
        {
            // barcodeScanner is null when Load got no scanner or threw before assigning it.
            if (barcodeScanner != null)
            {
                barcodeScanner.Dispose();
            }
        }
    }
}
