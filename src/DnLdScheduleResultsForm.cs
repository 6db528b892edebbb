/*
 * Shows the stock list mnemonics in StockListMgr.Instance.MnemonicsToDownload that are not ready
 * for download. The user can then either download the available lists or browse all remaining
 * ones. Both paths need NetworkMgr.Connected, and both close this form before showing the next
 * one. Cancel resets StockListMgr instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using StockTaker.Common.UI;

namespace StockTaker
{
	public class DnLdScheduleResultsForm : Form
	{
		private Label lblTitle;
		private STButton cmdExit;
		private STButton cmdContinue;
		private Panel pnlOptions;
		private RadioButton optViewAll;
		private RadioButton optDownloadAvailable;
		private  Label lblDownloadAvailable;
		private  Label lblViewAll;
		private TextBox txtDialog;

		private void InitializeComponent()
		{
			this.cmdContinue = new StockTaker.Common.UI.STButton();
			this.lblTitle = new System.Windows.Forms.Label();
            this.txtDialog = new System.Windows.Forms.TextBox();
            this.cmdExit = new StockTaker.Common.UI.STButton();
			this.pnlOptions = new System.Windows.Forms.Panel();
			this.lblViewAll = new System.Windows.Forms.Label();
			this.lblDownloadAvailable = new System.Windows.Forms.Label();
			this.optDownloadAvailable = new System.Windows.Forms.RadioButton();
			this.optViewAll = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmdContinue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdExit)).BeginInit();
            this.pnlOptions.SuspendLayout();
            this.SuspendLayout();

            this.cmdContinue.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdContinue.Location = new System.Drawing.Point(8, 256);
            this.cmdContinue.Name = "cmdContinue";
            this.cmdContinue.Size = new System.Drawing.Size(88, 32);
            this.cmdContinue.TabIndex = 4;
            this.cmdContinue.TextDefault = "Continue";
            this.cmdContinue.Click += new System.EventHandler(this.cmdContinue_Click);
         
            this.lblTitle.Font = new Font("Arial Black", 10.0f, FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(0,0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(240,88);
			this.lblTitle.Text = "The following stock lists were not available for download.  Please ensure you have extracted these stock lists from Meditech.";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			
			this.txtDialog.Location = new System.Drawing.Point(40, 88);
			this.txtDialog.Multiline = true;
			this.txtDialog.Name = "txtDialog";
			this.txtDialog.ReadOnly = true;
			this.txtDialog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDialog.Size = new System.Drawing.Size(168, 96);
			this.txtDialog.TabIndex = 2;

            this.cmdExit.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdExit.Location = new System.Drawing.Point(144, 256);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Size = new System.Drawing.Size(88, 32);
            this.cmdExit.TabIndex = 1;
            this.cmdExit.TextDefault = "Cancel";
            this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
         
            this.pnlOptions.Controls.Add(this.lblViewAll);
			this.pnlOptions.Controls.Add(this.lblDownloadAvailable);
			this.pnlOptions.Controls.Add(this.optDownloadAvailable);
			this.pnlOptions.Controls.Add(this.optViewAll);
			this.pnlOptions.Location = new System.Drawing.Point(0, 184);
			this.pnlOptions.Name = "pnlOptions";
			this.pnlOptions.Size = new System.Drawing.Size(232, 72);
			
			this.lblViewAll.Location = new System.Drawing.Point(40, 32);
			this.lblViewAll.Name = "lblViewAll";
			this.lblViewAll.Size = new System.Drawing.Size(184, 32);
			this.lblViewAll.Text = "View All Remaining Stock Lists Extracted From Meditech";
			
			this.lblDownloadAvailable.Location = new System.Drawing.Point(40, 11);
			this.lblDownloadAvailable.Name = "lblDownloadAvailable";
			this.lblDownloadAvailable.Size = new System.Drawing.Size(184, 16);
			this.lblDownloadAvailable.Text = "Download Available Stock Lists";
			
			this.optDownloadAvailable.Checked = true;
			this.optDownloadAvailable.Location = new System.Drawing.Point(16, 8);
			this.optDownloadAvailable.Name = "optDownloadAvailable";
			this.optDownloadAvailable.Size = new System.Drawing.Size(16, 20);
			this.optDownloadAvailable.TabIndex = 2;
			
			this.optViewAll.Location = new System.Drawing.Point(16, 32);
			this.optViewAll.Name = "optViewAll";
			this.optViewAll.Size = new System.Drawing.Size(16, 24);
			this.optViewAll.TabIndex = 3;
			
			// 
			// DnLdScheduleResultsForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.pnlOptions);
			this.Controls.Add(this.cmdExit);
			this.Controls.Add(this.txtDialog);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.cmdContinue);
			this.Name = "DnLdScheduleResultsForm";
			this.Text = "StockTaker";
            this.Load += new System.EventHandler(this.DnLdScheduleResultsForm_Load);
            this.Activated += new System.EventHandler(this.DnLdScheduleResultsForm_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.cmdContinue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdExit)).EndInit();
            this.pnlOptions.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		// Creator.
		public DnLdScheduleResultsForm()
		{
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();
			this.cmdContinue.UpdateButtonStyle();
			this.cmdExit.UpdateButtonStyle();
		}

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #region Windows.Form Event Handlers

		private void DnLdScheduleResultsForm_Load(object sender, System.EventArgs e)
		{
			// display the list of mnemonics that don't have associated stocklists for that day
			if(StockListMgr.Instance.MnemonicsToDownload.Count > 0)
			{
			// Each mnemonic goes on its own line of the read-only multiline box, so two mnemonics
			// give two lines, each ending in a line break.
			foreach(string _mnemonic in StockListMgr.Instance.MnemonicsToDownload)
			{
				this.txtDialog.Text += _mnemonic + "\r\n";
			}
			}
			else
			{
				this.txtDialog.Text += "All scheduled stock lists are available for download";
			}
		}


		#endregion


		#region STButton Event Handlers

		private void cmdExit_Click(object sender, System.EventArgs e)
		{
			// clear the Available List collections for next go round
			StockListMgr.Instance.Reset();
			this.Close();
		}


		private void cmdContinue_Click(object sender, System.EventArgs e)
		{
			if (NetworkMgr.Connected)  // Verify that we're already connected
			{
				if(this.optDownloadAvailable.Checked)
				{
					// Download goes ahead only when StockListMgr.Instance.SLFsToDownload holds
					// entries. With none, a message is shown and this form stays open, so the user
					// can pick the other option or cancel.
					if (StockListMgr.Instance.SLFsToDownload.Count > 0)
					{
						// close this form
						Close();
						// display the available Inventories
						DnldInventoriesForm dnldInventoriesForm = new DnldInventoriesForm(FormType.DnldScheduleResults);
                        dnldInventoriesForm.Show();
					}
					else
					{
						MessageBox.Show(ResMgr.Instance.GetString("DlShRsFrmNoInvsSelected"), "No Stock Lists Selected", 
							MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					}
				}
				else
				{
					// close this form
					Close();
					// display the full list of mnemonics on SLF that aren't already downloaded
					DnldAvailableMnemonicsForm dnldAvailableMnemonicsForm = 
						new DnldAvailableMnemonicsForm(FormType.DnldScheduleResults);
                    dnldAvailableMnemonicsForm.Show();
				}
			}
			else
			{
				// With no network, nothing is closed or reset, so the user can press Continue
				// again once connected.
				MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable",
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}
		}
		#endregion

        private void DnLdScheduleResultsForm_Activated(object sender, EventArgs e)
        {
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }
    }
}
