/*
 * Offers the end-of-session choices: upload the finished transaction, save partial work and then
 * upload, or step back to an earlier screen. On load, the partial option stays enabled only while
 * some inventory has no counted items and has not been uploaded. The Select button and the Enter
 * key both run one handler, which prepares the transmission through FileMgr, resets StockListMgr
 * and opens the upload dialog. The Cancel or Back button picks the previous form from the
 * transaction type held in StockListMgr. The arrow keys move the radio selection by hand, skipping
 * disabled options.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using OpenNETCF.Windows.Forms;

namespace StockTaker
{
	public class TransactionCompleteForm : System.Windows.Forms.Form
	{
		#region Member Declarations
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.RadioButton optPartial;
		private System.Windows.Forms.RadioButton optFull;
		private StockTaker.Common.UI.STButton cmdSelect;
		private StockTaker.Common.UI.STButton cmdCancel;
		private System.Windows.Forms.Label lblPartial;
		private System.Windows.Forms.Label lblComplete;
		/// <summary>
		/// Holds only optFull and optPartial; the key handler casts every child of this panel to
		/// RadioButton.
		/// </summary>
		private System.Windows.Forms.Panel pnlOptions;
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// optFull is added to pnlOptions before optPartial, so they are indexes 0 and 1 in the
		/// order the arrow keys cycle through; optFull starts checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.optPartial = new System.Windows.Forms.RadioButton();
			this.optFull = new System.Windows.Forms.RadioButton();
			this.cmdSelect = new StockTaker.Common.UI.STButton();
			this.pnlOptions = new System.Windows.Forms.Panel();
			this.lblComplete = new System.Windows.Forms.Label();
			this.lblPartial = new System.Windows.Forms.Label();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).BeginInit();
			this.pnlOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, ((System.Drawing.FontStyle.Bold)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(240, 57);
			this.lblTitle.Text = "What Would You Like To Do Next?";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// optPartial
			// 
			this.optPartial.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.optPartial.Location = new System.Drawing.Point(7, 56);
			this.optPartial.Name = "optPartial";
			this.optPartial.Size = new System.Drawing.Size(16, 16);
			this.optPartial.TabIndex = 1;
			this.optPartial.CheckedChanged += new System.EventHandler(this.optPartial_CheckedChanged);
			// 
			// optFull
			// 
			this.optFull.Checked = true;
			this.optFull.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.optFull.Location = new System.Drawing.Point(7, 6);
			this.optFull.Name = "optFull";
			this.optFull.Size = new System.Drawing.Size(16, 16);
			this.optFull.TabIndex = 0;
			this.optFull.CheckedChanged += new System.EventHandler(this.optFull_CheckedChanged);
			// 
			// cmdSelect
			// 
			this.cmdSelect.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle.Bold)));
			this.cmdSelect.Location = new System.Drawing.Point(8, 256);
			this.cmdSelect.Name = "cmdSelect";
			this.cmdSelect.Size = new System.Drawing.Size(72, 32);
			this.cmdSelect.TabIndex = 2;
			this.cmdSelect.TextDefault = "Select";
			this.cmdSelect.Click += new System.EventHandler(this.cmdSelect_Click);
			// 
			// pnlOptions
			// 
			this.pnlOptions.Controls.Add(this.optFull);
			this.pnlOptions.Controls.Add(this.optPartial);
			this.pnlOptions.Location = new System.Drawing.Point(0, 96);
			this.pnlOptions.Name = "pnlOptions";
			this.pnlOptions.Size = new System.Drawing.Size(24, 96);
			// 
			// lblComplete
			// 
			this.lblComplete.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblComplete.Location = new System.Drawing.Point(32, 104);
			this.lblComplete.Name = "lblComplete";
			this.lblComplete.Size = new System.Drawing.Size(200, 32);
			this.lblComplete.Text = "Transaction complete.  Upload data";
			// 
			// lblPartial
			// 
			this.lblPartial.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblPartial.Location = new System.Drawing.Point(32, 144);
			this.lblPartial.Name = "lblPartial";
			this.lblPartial.Size = new System.Drawing.Size(200, 48);
			this.lblPartial.Text = "Transaction partially complete.  Upload data";
			// 
			// cmdCancel
			// 
			this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle.Bold)));
			this.cmdCancel.Location = new System.Drawing.Point(160, 256);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 32);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// TransactionCompleteForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.pnlOptions);
			this.Controls.Add(this.cmdSelect);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblComplete);
			this.Controls.Add(this.lblPartial);
			this.Name = "TransactionCompleteForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.TransactionCompleteForm_Load);
			this.Activated += new System.EventHandler(this.TransactionCompleteForm_Activated);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TransactionCompleteForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).EndInit();
			this.pnlOptions.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public TransactionCompleteForm()
		{
			InitializeComponent();
			// Styles are applied after InitializeComponent because the buttons must exist first.
			cmdCancel.UpdateButtonStyle();
			cmdSelect.UpdateButtonStyle();
			if(StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq || 
				StockListMgr.Instance.TransType == TransactionType.DepartmentReturn ||
				StockListMgr.Instance.TransType == TransactionType.DepartmentIssue)
			{
				// For these types cmdCancel_Click steps back to an earlier form instead of only
				// leaving, so the label says Back.
				cmdCancel.Text = "Back";
			}

		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
			
		#region windows handlers for keyboard, mouse, nfc, load events
		private void TransactionCompleteForm_Load(object sender, System.EventArgs e)
		{
			//if there is any inventory with no items counted that was not uploaded yet,
			//keep the partial selection enabled
			for (int i=0;i<StockListMgr.Instance.Inventories.Count;i++)
			{
				// The method returns on the first inventory with nothing counted and not uploaded,
				// which leaves partial enabled. Only when every inventory fails this test does
				// execution fall through to disable it.
				if (!(StockListMgr.Instance.Inventories[i]).StockItems.ItemsInventoried() &&
					!StockListMgr.Instance.Inventories[i].Uploaded)
				{
					return;
				}
			}

			//all inventories contain items or were uploaded
			this.optPartial.Enabled = false;
			this.lblPartial.Enabled = false;
			return;
		}


		#region Select Handlers
		private void cmdSelect_Click(object sender, System.EventArgs e)
		{
			UploadTransmissionForm loadingDlg = null;
			DialogResult retVal = DialogResult.No;
			

			if (this.optFull.Checked == true)
			{
				//verify we are not uploading an empty data set
				if (StockListMgr.Instance.Inventories.InventoriesToBeRecorded() == false)
				{
					// Button2 makes No the default, so an accidental Enter does not upload an
					// empty transaction.
					retVal = MessageBox.Show(ResMgr.Instance.GetString("TrnCmpFrmNoDataToUpload"), 
						"Confirm", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
					if (retVal != DialogResult.Yes)
						return;
				}

				//author the transmission
				if (FileMgr.Instance.PrepareTransmission(StockListMgr.Instance.TransType))
				{
					if(!IniMgr.Instance.CacheMode)
					{
						// In cache mode the session data is kept after preparation; otherwise it
						// is cleared before the upload dialog opens.
						StockListMgr.Instance.Reset();
					}
					// The upload dialog is shown modelessly, and this form then closes whether
					// preparation succeeded or failed.
					loadingDlg = new UploadTransmissionForm(false);
					loadingDlg.Show();
				}
				else
				{
					MessageBox.Show(ResMgr.Instance.GetString("TrnCmpFrmDataPrepError") + ErrorHandler.Instance.ErrorMessage,
						"Data Preparation Failure", System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				}
				this.Close();
			}
			else if (this.optPartial.Checked == true)
			{
				//instead of uploading the full transaction, we need to save the 
				//data off to disk.  
				if(FileMgr.Instance.PrepareTransmission(StockListMgr.Instance.TransType))
				{
					// A partial save needs both steps to succeed. The data is prepared first and
					// then recorded; Reset runs only after both succeed, and regardless of cache
					// mode.
					if(FileMgr.Instance.RecordPartial(StockListMgr.Instance.TransType))
					{
						StockListMgr.Instance.Reset();
						loadingDlg = new UploadTransmissionForm(false);
						loadingDlg.Show();
					}
					else
					{
						MessageBox.Show(ResMgr.Instance.GetString("TrnCmpFrmSavePartialError") + 
							ErrorHandler.Instance.ErrorMessage, "Data Preparation Failure", 
							System.Windows.Forms.MessageBoxButtons.OK, 
							System.Windows.Forms.MessageBoxIcon.Exclamation, 
							System.Windows.Forms.MessageBoxDefaultButton.Button1);

					}
				}
				else
				{
					MessageBox.Show(ResMgr.Instance.GetString("TrnCmpFrmDataPrepError") + 
						ErrorHandler.Instance.ErrorMessage, "Data Preparation Failure", 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Exclamation, 
						System.Windows.Forms.MessageBoxDefaultButton.Button1);
				}


				this.Close();
			}
		}
		#endregion

		#region Opt Control Checked Changed
		private void optPartial_CheckedChanged(object sender, System.EventArgs e)
		{
			// Returns focus to the form so its KeyDown handler, not the radio button, gets the
			// arrow and Enter keys that follow.
			this.Focus();
		}

		private void optNew_CheckedChanged(object sender, System.EventArgs e)
		{
			this.Focus();
		}

		private void optFull_CheckedChanged(object sender, System.EventArgs e)
		{
			this.Focus();
		}
		#endregion
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			//if this is the clearance or inventory transaction, we are going back to select new cart
			if (StockListMgr.Instance.TransType == TransactionType.ProcessCart ||
				StockListMgr.Instance.TransType == TransactionType.Physical)
			{
				SelectCartForm frmCart = new SelectCartForm();
				frmCart.Show();
				// There is no return here; the checks below test the receiving, admin and
				// estimation types, so none of them fires again.
				this.Close();
			}	
	
			//if there are no inventorie to be recorded go straight back to Select Cart Form
			if (StockListMgr.Instance.Inventories.InventoriesToBeRecorded() == false)
			{
				if(StockListMgr.Instance.TransType == TransactionType.DepartmentReturn ||
					StockListMgr.Instance.TransType == TransactionType.DepartmentIssue ||
					StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
				{
					// With nothing recorded in a receiving or admin session, the user goes
					// straight to cart selection and skips the additional-info step.
					SelectCartForm frmCart = new SelectCartForm();
					frmCart.Show();
					this.Close();
					return;
				}
			}

			if (StockListMgr.Instance.TransType == TransactionType.DepartmentReturn||
				StockListMgr.Instance.TransType == TransactionType.DepartmentIssue|| 
				StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
			{
				AdditionalTransInfoForm frmForm = new AdditionalTransInfoForm(0);
				frmForm.Show();
				this.Close();
			}
			//go back to the Stock estimation form
			if (StockListMgr.Instance.TransType == TransactionType.PatientIssue)
			{
				PatientAdditionalInfoForm frmPatientInfo = new PatientAdditionalInfoForm();
				frmPatientInfo.Show();
				this.Close();
			}
		}
		#region Keyboard Handlers
		private void TransactionCompleteForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Every key is marked handled, including ones this switch ignores.
			e.Handled = true;
			switch (e.KeyCode)
			{
				case Keys.Up:
					// Finds the checked option, then steps backward with wraparound until it
					// reaches an enabled one. Example: optFull (0) is checked, so i becomes -1 and
					// wraps to 1; if optPartial is disabled, i becomes 0 and optFull stays
					// checked.
					for (int i=0;i<this.pnlOptions.Controls.Count;i++)
					{
						if ((this.pnlOptions.Controls[i] as RadioButton).Checked == true)
						{
							i--;
							while(true)
							{
								if (i < 0)
								{
									i = this.pnlOptions.Controls.Count - 1;
								}
								if (this.pnlOptions.Controls[i].Enabled)
									break;
								i--;
							}
							(this.pnlOptions.Controls[i] as RadioButton).Checked = true;
							return;
						}
				
					}
					break;
				case Keys.Down:
					// This mirrors Up going forward. From optPartial (1), i becomes 2 and wraps to
					// 0, which checks optFull.
					for (int i=0;i<this.pnlOptions.Controls.Count;i++)
					{
						if ((this.pnlOptions.Controls[i] as RadioButton).Checked == true)
						{
							i++;
							while(true)
							{
								if (i >= this.pnlOptions.Controls.Count)
								{
									i = 0;
								}
								if (this.pnlOptions.Controls[i].Enabled)
									break;
								i++;
							}
							(this.pnlOptions.Controls[i] as RadioButton).Checked = true;
							return;
						}
					}
					break;
				case Keys.Enter:
					// Enter acts as the Select button, with the panel as sender and no event args.
					cmdSelect_Click(this.pnlOptions, null);
					break;
				default:
					break;
			}
		}
		#endregion
		/// <summary>
		/// Runs on every activation, so the start icon stays hidden after returning from another
		/// window. The window is located by the form's title text.
		/// </summary>
		private void TransactionCompleteForm_Activated(object sender, System.EventArgs e)
		{
			//don't let the user access the taskbar
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}
		#endregion
	}
}
