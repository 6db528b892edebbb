/*
 * Provides a handheld screen for uploading completed delivery data, opening the NPR download
 * screen, viewing current purchase orders and deleting POs that are not yet in a delivery. The
 * constructor loads the purchase-order data set from XML through FileMgr, or creates an empty one,
 * and stores it on the StockListMgr singleton, which the activation, Done, menu and Closing
 * handlers use. Each activation queries the DeptPO table on DP_Status to enable or disable the
 * Upload and View buttons. Done writes the data set back to XML before closing, and Closing then
 * clears and nulls it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;
using StockTaker.Common.UI;
using System.Text;


namespace StockTaker
{
	/// <summary>
	/// Form for uploading delivery data, downloading NPR data and viewing current orders.
	/// </summary>
	public class UploadDownloadForm : System.Windows.Forms.Form
	{
      /// <summary>
      /// Kept in fields so the error paths in the activation and Done handlers can unsubscribe and
      /// later resubscribe the same delegate instances.
      /// </summary>
      private EventHandler m_ActivateEventHandler;
      private EventHandler m_DeactivateEventHandler;
		private StockTaker.Common.UI.STButton cmdDownloadNPR;
		private System.Windows.Forms.Label lblUpload;
		private System.Windows.Forms.Label lblDownload;
		private System.Windows.Forms.Label lblExisting;
		private StockTaker.Common.UI.STButton cmdCurrent;
		private StockTaker.Common.UI.STButton cmdDone;
		private System.Windows.Forms.MainMenu mnuRoot;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuDelPOs;
    private STButton cmdUploadData;

		private void InitializeComponent()
		{
            this.cmdDownloadNPR = new StockTaker.Common.UI.STButton();
            this.cmdUploadData = new StockTaker.Common.UI.STButton();
            this.lblUpload = new System.Windows.Forms.Label();
            this.lblDownload = new System.Windows.Forms.Label();
            this.lblExisting = new System.Windows.Forms.Label();
            this.cmdCurrent = new StockTaker.Common.UI.STButton();
            this.cmdDone = new StockTaker.Common.UI.STButton();
            this.mnuRoot = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuDelPOs = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDownloadNPR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdUploadData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDone)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdDownloadNPR
            // 
            this.cmdDownloadNPR.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdDownloadNPR.Location = new System.Drawing.Point(56, 96);
            this.cmdDownloadNPR.Name = "cmdDownloadNPR";
            this.cmdDownloadNPR.Size = new System.Drawing.Size(120, 32);
            this.cmdDownloadNPR.TabIndex = 6;
            this.cmdDownloadNPR.TextDefault = "Download";
            this.cmdDownloadNPR.Click += new System.EventHandler(this.cmdDownloadNPR_Click);
            // 
            // cmdUploadData
            // 
            this.cmdUploadData.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdUploadData.Location = new System.Drawing.Point(56, 32);
            this.cmdUploadData.Name = "cmdUploadData";
            this.cmdUploadData.Size = new System.Drawing.Size(120, 32);
            this.cmdUploadData.TabIndex = 5;
            this.cmdUploadData.TextDefault = "Upload";
            this.cmdUploadData.Click += new System.EventHandler(this.cmdUploadData_Click);
            // 
            // lblUpload
            // 
            this.lblUpload.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblUpload.Location = new System.Drawing.Point(4, 8);
            this.lblUpload.Name = "lblUpload";
            this.lblUpload.Size = new System.Drawing.Size(220, 24);
            this.lblUpload.Text = "Upload Completed Delivery Data";
            // 
            // lblDownload
            // 
            this.lblDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblDownload.Location = new System.Drawing.Point(4, 72);
            this.lblDownload.Name = "lblDownload";
            this.lblDownload.Size = new System.Drawing.Size(184, 16);
            this.lblDownload.Text = "Download NPR Data";
            // 
            // lblExisting
            // 
            this.lblExisting.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblExisting.Location = new System.Drawing.Point(8, 136);
            this.lblExisting.Name = "lblExisting";
            this.lblExisting.Size = new System.Drawing.Size(184, 16);
            this.lblExisting.Text = "View Current Orders";
            // 
            // cmdCurrent
            // 
            this.cmdCurrent.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdCurrent.Location = new System.Drawing.Point(56, 160);
            this.cmdCurrent.Name = "cmdCurrent";
            this.cmdCurrent.Size = new System.Drawing.Size(120, 32);
            this.cmdCurrent.TabIndex = 2;
            this.cmdCurrent.TextDefault = "View";
            this.cmdCurrent.Click += new System.EventHandler(this.cmdCurrent_Click);
            // 
            // cmdDone
            // 
            this.cmdDone.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdDone.Location = new System.Drawing.Point(56, 224);
            this.cmdDone.Name = "cmdDone";
            this.cmdDone.Size = new System.Drawing.Size(120, 32);
            this.cmdDone.TabIndex = 0;
            this.cmdDone.TextDefault = "Done";
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
            // 
            // mnuRoot
            // 
            this.mnuRoot.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.mnuDelPOs);
            this.menuItem1.Text = "Menu";
            // 
            // mnuDelPOs
            // 
            this.mnuDelPOs.Text = "Delete POs";
            this.mnuDelPOs.Click += new System.EventHandler(this.mnuDelPOs_Click);
            // 
            // UploadDownloadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.cmdDone);
            this.Controls.Add(this.lblExisting);
            this.Controls.Add(this.cmdCurrent);
            this.Controls.Add(this.lblDownload);
            this.Controls.Add(this.lblUpload);
            this.Controls.Add(this.cmdUploadData);
            this.Controls.Add(this.cmdDownloadNPR);
            this.Menu = this.mnuRoot;
            this.Name = "UploadDownloadForm";
            this.Text = "StockReceiver";
            this.Load += new System.EventHandler(this.UploadDownloadForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UploadDownloadForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.cmdDownloadNPR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdUploadData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDone)).EndInit();
            this.ResumeLayout(false);

		}

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    public UploadDownloadForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			cmdCurrent.UpdateButtonStyle();
			cmdDone.UpdateButtonStyle();
			cmdDownloadNPR.UpdateButtonStyle();
			cmdUploadData.UpdateButtonStyle();
            try
			{
				// When LoadNprXml returns null, an empty NPR data set is created instead.
				// AcceptChanges then marks every loaded row unchanged, so a later RejectChanges
				// undoes only edits made after loading.
				StockListMgr.Instance.PurchaseOrders = FileMgr.Instance.LoadNprXml();
                if (StockListMgr.Instance.PurchaseOrders == null)
                {
                    StockListMgr.Instance.PurchaseOrders = NprMgr.CreateNPRDataSet();
                }
                StockListMgr.Instance.PurchaseOrders.AcceptChanges();
			}
			catch
			{
				// Rolls back any partial changes and rethrows, so construction fails; the
				// activation handlers are not yet subscribed at this point.
				if (StockListMgr.Instance.PurchaseOrders != null)
					StockListMgr.Instance.PurchaseOrders.RejectChanges();
				throw;
			}
			// Subscribed only after loading succeeds, because the activation handler queries
			// PurchaseOrders.
			m_ActivateEventHandler = new EventHandler(UploadDownload_Activated);
            this.Activated += m_ActivateEventHandler;
            m_DeactivateEventHandler = new EventHandler(UploadDownloadForm_Deactivate);
            this.Deactivate += m_DeactivateEventHandler;
		}

		
		private void UploadDownloadForm_Load(object sender, System.EventArgs e)
		{
		}

		private void cmdDownloadNPR_Click(object sender, System.EventArgs e)
		{			
			// When offline, a message is shown and the download screen is not opened; otherwise it
			// opens modeless and this form stays underneath.
			if (!NetworkMgr.Connected)
			{
				MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"),"Network Unavailable",MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				return;
			}
			DownloadNPRsForm nprForm = new DownloadNPRsForm();
			nprForm.Show();
		}

		private void cmdUploadData_Click(object sender, System.EventArgs e)
		{
			//Upload deliveries
			if (!NetworkMgr.Connected)
			{
				// The same network check as Download; the upload screen opens only when
				// NetworkMgr.Connected is true.
				MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"),"Network Unavailable",MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				return;
			}
			UploadDeliveriesForm uploadForm = new UploadDeliveriesForm();
			uploadForm.Show();

		}

		private void UploadDownload_Activated(object sender, System.EventArgs e)
		{
			StringBuilder bldr = new StringBuilder();
			DataRow[] dr = null;

			// Full-screen mode is reapplied on every activation: the Start area is hidden, the
			// window of class MS_SIPBUTTON is moved and sized to zero, then the Start area is
			// hidden again.
			MainForm.SHFullScreen(MainForm.FindWindow(null, Text), MainForm.HIDE_START);
			MainForm.MoveWindow(MainForm.FindWindow("MS_SIPBUTTON", null), 0, 0, 0, 0); 				
			MainForm.SHFullScreen(MainForm.FindWindow(null, Text), MainForm.HIDE_START);

			try
			{
				//Check if there are deliveries to upload
				//Do this by checking if the DP_Status !=-1
				bldr.Append("ISNULL (");
				// The filter treats a null DP_Status as -1, so it matches only rows whose status
				// is set to something other than -1. For statuses {null, -1, 2}, one row matches:
				// Upload is enabled and, since 1 is not 3, View is enabled too.
				bldr.Append("DP_Status");
				bldr.Append(", -1) <> -1");
				dr = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Select(bldr.ToString());
				if (dr.Length > 0)
				{
					//Enable upload
					cmdUploadData.Enabled = true;
					//If not all orders are in this list, enable view current orders
					if (dr.Length == StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Rows.Count)
					{
						// Every order is completed, so nothing remains to view.
						cmdCurrent.Enabled = false;
					}
					else
					{
						cmdCurrent.Enabled = true;
					}
				}
				else //No completed data
				{
					//Disable local upload
					cmdUploadData.Enabled = false;
					//Disable view current orders if there are no orders
					if (StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"] != null && StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Rows.Count == 0)
					{
						cmdCurrent.Enabled = false;
					}
					else
					{
						cmdCurrent.Enabled = true;
					}
				}
			}
			catch(Exception ex)
			{
				StringBuilder bldrErrorMsg = new StringBuilder();
				// Both handlers are removed before the message box appears, so the focus changes
				// it causes do not run this handler again; the form then closes.
				this.Activated -= m_ActivateEventHandler;
				this.Deactivate -= m_DeactivateEventHandler;
				bldrErrorMsg.Append(ResMgr.Instance.GetString("UpDwFrmActivateErr"));
				bldrErrorMsg.Append(ResMgr.Instance.GetString("StSupport"));
				bldrErrorMsg.Append(ex.Message);
				MessageBox.Show(bldrErrorMsg.ToString(),"Error",MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				Close();
			}
		}

		private void cmdCurrent_Click(object sender, System.EventArgs e)
		{
			ViewPO viewForm = new ViewPO();
			viewForm.Show();
		}

		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			DialogResult dlgRes = DialogResult.No;
			try
			{
				// The Upload button's state from the last activation indicates that completed data
				// exists. Answering No leaves the form open and unsaved; with no such data, the
				// form saves and closes without asking.
				if (cmdUploadData.Enabled == true)
				{
					// there is data to upload, confirm exit
					dlgRes = MessageBox.Show(ResMgr.Instance.GetString("UpDwFrmDataToUpload"),"Data To Upload",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if (dlgRes == DialogResult.Yes)
        {
          FileMgr.Instance.NprToXml(StockListMgr.Instance.PurchaseOrders);
          Close();
        }
				}
				else
				{
           FileMgr.Instance.NprToXml(StockListMgr.Instance.PurchaseOrders);
           Close();
				}
			}
			catch(Exception ex)
			{
				StringBuilder bldr = new StringBuilder();
				// The handlers are detached only while the error box is shown and are reattached
				// afterwards, because the form stays open.
				this.Activated -= m_ActivateEventHandler;
				this.Deactivate -= m_DeactivateEventHandler;
				bldr.Append(ResMgr.Instance.GetString("UpDwFrmDoneErr"));
				bldr.Append(ResMgr.Instance.GetString("StSupport"));
				bldr.Append(ex.Message);
				MessageBox.Show(bldr.ToString(),"Error",MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				this.Deactivate += m_DeactivateEventHandler;
				this.Activated += m_ActivateEventHandler;
			}
		}

		private void UploadDownloadForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Close() in Done raises this only after NprToXml has run, so the data set is written
			// before it is cleared.
			StockListMgr.Instance.PurchaseOrders.Clear();
			StockListMgr.Instance.PurchaseOrders = null;
		}

		private void mnuDelPOs_Click(object sender, System.EventArgs e)
		{
			DialogResult res = DialogResult.No;
			StringBuilder bldr = new StringBuilder();
			DataRow[] rows = null;
			try
			{
				
				//Get POs
				if (StockListMgr.Instance.PurchaseOrders == null || 
					StockListMgr.Instance.PurchaseOrders.Tables == null || 
					StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"] == null || 
					StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Rows.Count == 0)
				{
					MessageBox.Show(ResMgr.Instance.GetString("RecMnFrmNoPOs"));
					return;
				}
				//Get rows that are not in a delivery
				bldr.Append("ISNULL (");
				bldr.Append("DP_Status");
				bldr.Append(", -1) = -1");
				// Selects only POs whose DP_Status is null or -1. Completed rows are never deleted
				// here.
				rows = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Select(bldr.ToString());
				if (rows == null || rows.Length == 0)
				{
					MessageBox.Show(ResMgr.Instance.GetString("RecMnFrmNoPOs"));
					return;
				}
				// Ask for confirmation
				res = MessageBox.Show(ResMgr.Instance.GetString("RecMnFrmDeletePoConfirm"),
									  "Confirm Delete",
									  MessageBoxButtons.YesNo,
									  MessageBoxIcon.Question,
									  MessageBoxDefaultButton.Button1);
				if (res == DialogResult.No)
				{ return; }

				//Authenticate user
                AuthForm authForm = new AuthForm(String.Empty);
				// Deletion proceeds only on OK. The dialog is disposed explicitly because a form
				// shown with ShowDialog is not disposed when it closes.
				res = authForm.ShowDialog();
				authForm.Dispose();
				if (res == DialogResult.OK)
				{
					// Delete PO rows
					for (int i = 0; i < rows.Length; i++)
					{
						// Delete only marks each row; the AcceptChanges that follows removes them
						// from the table. The XML file is updated only when Done saves.
						rows[i].Delete();
					}
					StockListMgr.Instance.PurchaseOrders.AcceptChanges();
					// Disable View Current PO button
					cmdCurrent.Enabled = false;
				}				
			}
			catch(Exception ex)
			{
				StringBuilder bldrEx = new StringBuilder();
				// Undoes row deletions that were not yet accepted, returning the table to its last
				// accepted state.
				StockListMgr.Instance.PurchaseOrders.RejectChanges();
				bldrEx.Append(ResMgr.Instance.GetString("RecMnFrmDelPoErr"));
				bldrEx.Append(ResMgr.Instance.GetString("StSupport"));
				bldrEx.Append(ex.Message);
				MessageBox.Show(bldrEx.ToString(),"Error",MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
		}

		private void UploadDownloadForm_Deactivate(object sender, System.EventArgs e)
		{
		}

	}
}
