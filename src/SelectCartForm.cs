/*
 * Lists the stock lists held by StockListMgr, opens one for item recording, and moves on to the
 * next step of the transaction when the user is done. Rows are added in the same order as
 * Inventories, so a selected row index is used directly as an inventory index. A list can be
 * chosen with the Select button, the Enter key, or a barcode scan that matches its mnemonic. The
 * scanner is released while SelectItemForm is open, obtained again when that form closes, and
 * released when this form closes. Done picks the follow-up form from the transaction type.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using StockTaker.Device;
using StockTaker.Common.UI;

namespace StockTaker
{
	/// <summary>
	/// Summary description for SelectCartForm.
	/// </summary>
	public class SelectCartForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Obtained in Load, disposed before SelectItemForm opens and when this form closes, and
        /// obtained again when SelectItemForm closes; null when the device provides no scanner.
        /// </summary>
        private  BarcodeScanner barcodeScanner = null;
        private STButton cmdSelect;
        private STButton cmdDone;
        private STButton cmdReset;
        private Label lblTitle;
        private ListView lvwCarts;
        private Label lblInstructions;

        /// <summary>
        /// Set in Load; the Activated refresh of the Read column does nothing until then.
        /// </summary>
        private bool m_fLoaded;

		private void InitializeComponent()
		{
            this.cmdDone = new StockTaker.Common.UI.STButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lvwCarts = new System.Windows.Forms.ListView();
            this.cmdSelect = new StockTaker.Common.UI.STButton();
            this.cmdReset = new StockTaker.Common.UI.STButton();
            this.lblInstructions = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdReset)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdDone
            // 
            this.cmdDone.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdDone.Location = new System.Drawing.Point(160, 248);
            this.cmdDone.Name = "cmdDone";
            this.cmdDone.Size = new System.Drawing.Size(72, 32);
            this.cmdDone.TabIndex = 4;
            this.cmdDone.TextDefault = "Done";
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(32, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(168, 32);
            this.lblTitle.Text = "Select a Stock List";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lvwCarts
            // 
            this.lvwCarts.FullRowSelect = true;
            this.lvwCarts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwCarts.Location = new System.Drawing.Point(8, 40);
            this.lvwCarts.MultiSelect = false;
            this.lvwCarts.Name = "lvwCarts";
            this.lvwCarts.Size = new System.Drawing.Size(224, 144);
            this.lvwCarts.TabIndex = 1;
            this.lvwCarts.View = System.Windows.Forms.View.Details;
            // 
            // cmdSelect
            // 
            this.cmdSelect.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdSelect.Location = new System.Drawing.Point(8, 248);
            this.cmdSelect.Name = "cmdSelect";
            this.cmdSelect.Size = new System.Drawing.Size(72, 32);
            this.cmdSelect.TabIndex = 2;
            this.cmdSelect.TextDefault = "Select";
            this.cmdSelect.Click += new System.EventHandler(this.cmdSelect_Click);
            // 
            // cmdReset
            // 
            this.cmdReset.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.cmdReset.Location = new System.Drawing.Point(88, 252);
            this.cmdReset.Name = "cmdReset";
            this.cmdReset.Size = new System.Drawing.Size(64, 24);
            this.cmdReset.TabIndex = 3;
            this.cmdReset.TextDefault = "Reset";
            this.cmdReset.Click += new System.EventHandler(this.cmdReset_Click);
            // 
            // lblInstructions
            // 
            this.lblInstructions.Location = new System.Drawing.Point(8, 184);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(232, 56);
            this.lblInstructions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SelectCartForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.lvwCarts);
            this.Controls.Add(this.cmdSelect);
            this.Controls.Add(this.cmdReset);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.cmdDone);
            this.Name = "SelectCartForm";
            this.Text = "StockTaker";
            this.Load += new System.EventHandler(this.SelectCartForm_Load);
            this.Activated += new System.EventHandler(this.SelectCartForm_Activated);
            this.Activated += new System.EventHandler(this.SelectCartForm_GotFocus);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SelectCartForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectCartForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.cmdDone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdReset)).EndInit();
            this.ResumeLayout(false);

        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            base.Dispose(disposing);
        }

		/// <summary>
		/// Default constructor
		/// </summary>
		public SelectCartForm()
		{
			InitializeComponent();

            cmdDone.UpdateButtonStyle();
            cmdSelect.UpdateButtonStyle();

            m_fLoaded = false;

            this.lblInstructions.Text = ResMgr.Instance.GetString("SlTrFrmReadyToPerformStockTake");

            // Column width doubles on a 480-pixel-wide form, for example 250 instead of 125 for
            // the ID column.
            int scale = 1;
            if (Width == 480)
            {
                scale = 2;
            }

            // The -2 width is replaced straight after by a fixed width.
            this.lvwCarts.Columns.Add("Stock List ID", -2, HorizontalAlignment.Center);
            this.lvwCarts.Columns[0].Width = 125 * scale;

            // The Read column keeps the -2 width, which sizes it to its header text.
            this.lvwCarts.Columns.Add("Read", -2, HorizontalAlignment.Center);

            // cmdSelect_Click and the Activated refresh depend on row index matching inventory
            // index.
            foreach (Inventory i in StockListMgr.Instance.Inventories)
            {
                ListViewItem li = new ListViewItem(i.InventoryMnemonic);
                // Read is Yes when the list is uploaded or ItemsInventoried reports recorded
                // items, and No otherwise.
                if (i.Uploaded)
                {
                    li.SubItems.Add("Yes");
                }
                else if (i.StockItems.ItemsInventoried())
                {
                    li.SubItems.Add("Yes");
                }
                else
                {
                    li.SubItems.Add("No");
                }
                
                this.lvwCarts.Items.Add(li);
            }

            if (this.lvwCarts.Items.Count > 0)
            {
                // Preselects the first row so Select and the arrow keys start from a defined row.
                this.lvwCarts.Items[0].Selected = true;
            }
        }

		private void SelectCartForm_Load(object sender, System.EventArgs e)
		{
            // The Reset button is shown only when the INI setting allows it.
            cmdReset.Visible = IniMgr.Instance.AllowStockListReset;
            m_fLoaded = true;

            // barcodeScanner
            this.barcodeScanner = DeviceFacade.GetBarcodeScanner(this);

            if (this.barcodeScanner != null)
            {
                this.barcodeScanner.BarcodeScan += new BarcodeScanner.BarcodeScanEventHandler(barcodeScanner_BarcodeScan);
            }
        }

		private void cmdReset_Click(object sender, System.EventArgs e)
		{
			// No is the default button, so pressing Enter by mistake does not reset.
			DialogResult result = MessageBox.Show(  ResMgr.Instance.GetString("SelCrtFrmReset"), "Reset Stock Lists?"
                                                    , MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2 );

			if ( result == DialogResult.Yes )
			{
				StockListMgr.Instance.Reset();
				this.Close();
			}
		}

		private void cmdSelect_Click(object sender, System.EventArgs e)
		{
            // Only the first selected index is used, since MultiSelect is off.
            if (this.lvwCarts.SelectedIndices.Count > 0)
            {
                // An uploaded list cannot be reopened; the user is told and stays on this form.
                if (StockListMgr.Instance.Inventories[this.lvwCarts.SelectedIndices[0]].Uploaded)
                {
                    MessageBox.Show( ResMgr.Instance.GetString("SelCrtFrmCartAlreadySelected")
                                   , "Stock List Already Uploaded", MessageBoxButtons.OK
                                   , MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

                    return;
                }
                else
                {
                    if (barcodeScanner != null)
                    {
                        // The scanner is disposed before the next form opens, and
                        // frmSelectItem_Closing obtains it again.
                        barcodeScanner.Dispose();
                    }

                    // Passes the row index, which is also the inventory index.
                    SelectItemForm frmSelectItem = new SelectItemForm(this.lvwCarts.SelectedIndices[0]);
                    // Show does not block, so the Closing subscription is how this form learns the
                    // item form has finished.
                    frmSelectItem.Closing += new CancelEventHandler(frmSelectItem_Closing);
                    frmSelectItem.Show();
                }
            }
            else
            {
                MessageBox.Show( ResMgr.Instance.GetString("SelCrtFrmNoCartSelected")
                               , "No Stock List Selected", MessageBoxButtons.OK
                               , MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
		}

		private void frmSelectItem_Closing(object sender, CancelEventArgs e)
		{
            // Each return from the item form obtains a new scanner and attaches the scan handler
            // again.
            barcodeScanner = DeviceFacade.GetBarcodeScanner(this);

            if (barcodeScanner != null)
            {
                barcodeScanner.BarcodeScan += new BarcodeScanner.BarcodeScanEventHandler(barcodeScanner_BarcodeScan);
            }
		}

		/// <summary>
		/// Wired to Activated; when returning from the item form it sets Read to Yes for the
		/// selected row if items were recorded, and it never sets Yes back to No.
		/// </summary>
		private void SelectCartForm_GotFocus(object sender, System.EventArgs e)
		{
            if (m_fLoaded && this.lvwCarts.SelectedIndices.Count > 0)
            {
                if (StockListMgr.Instance.Inventories[this.lvwCarts.SelectedIndices[0]].StockItems.ItemsInventoried())
                {
                    this.lvwCarts.Items[this.lvwCarts.SelectedIndices[0]].SubItems[1].Text = "Yes";
                }
            }
		}

		private void cmdDone_Click(object sender, System.EventArgs e)
        {
            // When nothing is waiting to be recorded and the type is one of the four listed, the
            // user must confirm finishing with no data; answering No keeps this form open.
            if (!StockListMgr.Instance.Inventories.InventoriesToBeRecorded())
            {                
                if ( StockListMgr.Instance.TransType == TransactionType.DepartmentReturn 
                  || StockListMgr.Instance.TransType == TransactionType.DepartmentIssue
                  || StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq
                  || StockListMgr.Instance.TransType == TransactionType.PatientIssue)
                {
                    DialogResult result = MessageBox.Show(ResMgr.Instance.GetString("SelCrtFrmNoData"), "No Data Recorded"
							 			    , MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);

                    if (result == DialogResult.Yes)
                    {
                        TransactionCompleteForm frmTransactionComplete = new TransactionCompleteForm();
                        frmTransactionComplete.Show();
                        this.Close();
                    }
                    
                    return;
                }
            }

            // Department returns, department issues and restock requests go to
            // AdditionalTransInfoForm, patient issues go to PatientAdditionalInfoForm, and any
            // other type goes straight to TransactionCompleteForm.
            if (StockListMgr.Instance.TransType == TransactionType.DepartmentReturn 
             || StockListMgr.Instance.TransType == TransactionType.DepartmentIssue
             || StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
            {
                AdditionalTransInfoForm frmAdditionalTransInfo = new AdditionalTransInfoForm(0);
				this.Close();
				frmAdditionalTransInfo.Show();
            }
            else if (StockListMgr.Instance.TransType == TransactionType.PatientIssue)
            {
                PatientAdditionalInfoForm frmPatientAdditionalInfoForm = new PatientAdditionalInfoForm();
                this.Close();
                frmPatientAdditionalInfoForm.Show();
            }
            else
            {
                TransactionCompleteForm frmTransactionComplete = new TransactionCompleteForm();
                frmTransactionComplete.Show();
                this.Close();
            }
        }

		private void SelectCartForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Falls back to row 0 when nothing is selected.
			int itemIndex = 0;
			// Every key is marked handled, including the ones the switch ignores.
			e.Handled = true;
			
			if (this.lvwCarts.SelectedIndices != null && this.lvwCarts.SelectedIndices.Count > 0)
			{
				itemIndex = this.lvwCarts.SelectedIndices[0];
			}
			
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Up:
					// Up stops at row 0; EnsureVisible still scrolls the current row into view
					// when the selection does not move.
					if(itemIndex > 0)
					{
						this.lvwCarts.Items[--itemIndex].Selected = true;
					}
					
					if (this.lvwCarts.Items.Count > 0)
						this.lvwCarts.EnsureVisible(itemIndex);

					break;

				case System.Windows.Forms.Keys.Down:
					// Down stops at the last row: with 3 rows and row 2 selected, 2 + 1 < 3 is
					// false, so the selection stays.
					if((itemIndex + 1) < this.lvwCarts.Items.Count)
					{
						this.lvwCarts.Items[++itemIndex].Selected = true;
					}
					
					if (this.lvwCarts.Items.Count > 0)
						this.lvwCarts.EnsureVisible(itemIndex);

					break;

				case System.Windows.Forms.Keys.Enter:
					// Enter takes the same path as the Select button.
					cmdSelect_Click(this.lvwCarts, null);
					break;

				default:
					break;
			}
        }

		private void SelectCartForm_Activated(object sender, System.EventArgs e)
		{
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}

        private void barcodeScanner_BarcodeScan(object sender, BarcodeScannerEventArgs e)
        {
            // Any exception from handling a scan is shown as a warning instead of escaping the
            // scanner event.
            try
            {
                HandleScanData(e.Data);
            }
            catch (Exception ex)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.Append(ResMgr.Instance.GetString("SelItmScanNofityErr"));
                sb.Append(ResMgr.Instance.GetString("StSupport"));
                sb.Append("\r\n\r\n");
                sb.Append(ex.Message);

                MessageBox.Show(sb.ToString(), "Scan Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Compares the scan with each row's text exactly, then selects the first match and opens
        /// it through the Select path.
        /// </summary>
        private void HandleScanData(string scanData)
        {
            foreach (ListViewItem item in this.lvwCarts.Items)
            {
                if (item.Text.Equals(scanData))
                {
                    item.Selected = true;
                    cmdSelect_Click(this, null);
                    return;
                }
            }

            // We've not found this scan data. Instruct user appropriately
            MessageBox.Show("Stock list named " + scanData + " could not be found");
        }

        /// <summary>
        /// Releases the scanner when the form closes.
        /// </summary>
        private void SelectCartForm_Closing(object sender, CancelEventArgs e)
        {
            if (this.barcodeScanner != null)
            {
                this.barcodeScanner.Dispose();
            }
        }
	}
}
