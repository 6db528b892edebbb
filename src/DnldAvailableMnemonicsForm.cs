/*
 * Shows a busy animation while the StockListMgr singleton downloads stock list mnemonics, then
 * moves to the next screen. Load starts the download and enables a timer. Each tick either draws
 * an animation frame or, once the shared async result completes, handles the outcome while holding
 * the manager's mutex. Cancel aborts that same async result under the mutex. Continue and the
 * success path open SelectInventoryForm with the form type given to the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace StockTaker
{
	public class DnldAvailableMnemonicsForm : Form
	{
	
		/// <summary>
		/// Each tick advances one animation cell, so the four cells cycle every two seconds.
		/// </summary>
		const UInt32 k_TimerInterval = 500;
		/// <summary>
		/// The animation bitmap is a horizontal strip holding this many equal-width frames.
		/// </summary>
		const int k_NumAnimationCells = 4;

		private System.Windows.Forms.Label lblDownloadingInventories;
		private Bitmap m_bmpAnim = null;
		private System.Drawing.Rectangle m_AnimPos;
		private Graphics m_Graphic = null;
		private System.Drawing.Imaging.ImageAttributes m_Attr;
		private int m_CurAnimCell = 0;
		private StockTaker.Common.UI.STButton cmdExit;
		private StockTaker.Common.UI.STButton cmdCancel;
		private StockTaker.Common.UI.STButton cmdContinue;
		private System.Windows.Forms.TextBox txtDialog;
		private FormType m_PreviousForm;
		private System.Windows.Forms.Timer tmrWebMethMonitor;

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (m_Graphic != null) m_Graphic.Dispose();
				if (m_bmpAnim != null) m_bmpAnim.Dispose();
				m_Attr.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblDownloadingInventories = new System.Windows.Forms.Label();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.cmdContinue = new StockTaker.Common.UI.STButton();
			this.cmdExit = new StockTaker.Common.UI.STButton();
			this.txtDialog = new System.Windows.Forms.TextBox();
			this.tmrWebMethMonitor = new System.Windows.Forms.Timer();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdContinue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdExit)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDownloadingInventories
			// 
			this.lblDownloadingInventories.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblDownloadingInventories.Location = new System.Drawing.Point(40, 16);
			this.lblDownloadingInventories.Name = "lblDownloadingInventories";
			this.lblDownloadingInventories.Size = new System.Drawing.Size(160, 72);
			this.lblDownloadingInventories.Text = "Loading Available Stock Lists";
			this.lblDownloadingInventories.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdCancel.Location = new System.Drawing.Point(76, 248);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(88, 32);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdContinue
			// 
			this.cmdContinue.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdContinue.Location = new System.Drawing.Point(8, 248);
			this.cmdContinue.Name = "cmdContinue";
			this.cmdContinue.Size = new System.Drawing.Size(88, 32);
			this.cmdContinue.TabIndex = 4;
			this.cmdContinue.TextDefault = "Continue";
			this.cmdContinue.Visible = false;
			this.cmdContinue.Click += new System.EventHandler(this.cmdContinue_Click);
			// 
			// cmdExit
			// 
			this.cmdExit.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdExit.Location = new System.Drawing.Point(144, 248);
			this.cmdExit.Name = "cmdExit";
			this.cmdExit.Size = new System.Drawing.Size(88, 32);
			this.cmdExit.TabIndex = 1;
			this.cmdExit.TextDefault = "Exit";
			this.cmdExit.Visible = false;
			this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
			// 
			// txtDialog
			// 
			this.txtDialog.Location = new System.Drawing.Point(15, 88);
			this.txtDialog.Multiline = true;
			this.txtDialog.Name = "txtDialog";
			this.txtDialog.ReadOnly = true;
			this.txtDialog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDialog.Size = new System.Drawing.Size(216, 128);
			this.txtDialog.TabIndex = 0;
			this.txtDialog.Visible = false;
			// 
			// tmrWebMethMonitor
			// 
			this.tmrWebMethMonitor.Tick += new System.EventHandler(this.tmrWebMethMonitor_Tick);
			// 
			// DnldAvailableMnemonicsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.txtDialog);
			this.Controls.Add(this.cmdExit);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblDownloadingInventories);
			this.Controls.Add(this.cmdContinue);
			this.Name = "DnldAvailableMnemonicsForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.DnldAvailableMnemonicsForm_Load);
			this.Activated += new System.EventHandler(this.DnldAvailableMnemonicsForm_Activated);
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdContinue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdExit)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Constructor/Destructor
		public DnldAvailableMnemonicsForm(FormType prevForm)
		{
			InitializeComponent();
			cmdCancel.UpdateButtonStyle();
			cmdContinue.UpdateButtonStyle();
			cmdExit.UpdateButtonStyle();
			m_PreviousForm = prevForm;
			m_CurAnimCell = 0;
			m_Attr = new System.Drawing.Imaging.ImageAttributes();
			m_bmpAnim = null;
			m_AnimPos = new Rectangle(0, 0, 0, 0);
			m_Graphic = null;
		}
		#endregion
		/// <summary>
		/// Does nothing until Load has created m_Graphic. The cell index wraps from 3 to 0; for a
		/// 160-pixel strip, cell 2 is copied from x = 80 and is 40 pixels wide.
		/// </summary>
		private void Draw()
		{
			//Check validity of members
			if (m_Graphic == null)
				return;

			//Update the current cell
			m_CurAnimCell++;
			if (m_CurAnimCell >= k_NumAnimationCells)
				m_CurAnimCell = 0;

			//Clear the clipped screen region
			m_Graphic.Clear(Color.White);

			//Draw the current cell
			m_Graphic.DrawImage(m_bmpAnim, m_AnimPos, m_CurAnimCell * m_bmpAnim.Width / k_NumAnimationCells, 0,
				m_bmpAnim.Width/k_NumAnimationCells, m_bmpAnim.Height, GraphicsUnit.Pixel, m_Attr);
		}

		private void DnldAvailableMnemonicsForm_Load(object sender, System.EventArgs e)
		{
			try 
			{
				//Load the animation image
				m_bmpAnim = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.animation2.bmp"));
				// Shifting right by one halves the value and centers one frame: a 240-pixel screen
				// and a 160-pixel strip give (240 - 40) >> 1 = 100. The vertical formula subtracts
				// twice the height, which places the frame above center.
				m_AnimPos.X = (Screen.PrimaryScreen.Bounds.Width - m_bmpAnim.Width / k_NumAnimationCells)>> 1;
				m_AnimPos.Y = (Screen.PrimaryScreen.Bounds.Height - 2 * m_bmpAnim.Height) >> 1;
				m_AnimPos.Width = m_bmpAnim.Width / k_NumAnimationCells;
				m_AnimPos.Height = m_bmpAnim.Height;
				// The color of the top-left pixel becomes transparent when frames are drawn.
				m_Attr.SetColorKey(m_bmpAnim.GetPixel(0, 0), m_bmpAnim.GetPixel(0, 0));

				m_Graphic = CreateGraphics();
				// Clipping limits the Clear in Draw to the animation rectangle, so the label and
				// buttons are not wiped.
				m_Graphic.Clip = new Region(m_AnimPos);

				//Start the web method
				StockListMgr.Instance.DownloadInventoryMnemonics(true);
				tmrWebMethMonitor.Interval = (int)k_TimerInterval;
				tmrWebMethMonitor.Enabled = true;
			}
			catch(Exception exc)
			{
				MessageBox.Show(ResMgr.Instance.GetString("DlAvMnFrmFormLoadError") +
								exc.Message, "Form Load Failure", MessageBoxButtons.OK,
								MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				Close();
			}
		}

		#region Event Handlers
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			//Cancel the web method
			if (StockListMgr.Instance.AscynResult != null)
			{
				// The mutex keeps the abort from interleaving with the tick handler, which clears
				// the async result under the same lock. After a 100 ms pause, Cancel is hidden
				// only if the manager reports the cancel.
				StockListMgr.Instance.WebMethMutex.WaitOne();
				StockListMgr.Instance.AscynResult.Abort();
				StockListMgr.Instance.WebMethMutex.ReleaseMutex();
				Thread.Sleep(100);
				if (StockListMgr.Instance.WebMethCanceled)
					cmdCancel.Visible = false;
			}
		}

		private void cmdExit_Click(object sender, System.EventArgs e)
		{
			// Clears the manager's download state before leaving.
			StockListMgr.Instance.Reset();
			Close();
		}

		private void cmdContinue_Click(object sender, System.EventArgs e)
		{
			Close();
			SelectInventoryForm inventoryFrm = new SelectInventoryForm(m_PreviousForm);
			inventoryFrm.Show();
		}

		private void tmrWebMethMonitor_Tick(object sender, System.EventArgs e)
		{

			//Check if web method is complete
			if (StockListMgr.Instance.AscynResult != null && 
				StockListMgr.Instance.AscynResult.IsCompleted)
			{
				try 
				{
					// Stopping the timer first keeps later ticks from re-entering this branch
					// while it runs or while a message box is open.
					tmrWebMethMonitor.Enabled = false;
					Thread.Sleep(100);
					StockListMgr.Instance.WebMethMutex.WaitOne();

					//Web method is complete
					StockListMgr.Instance.AscynResult = null;

					//Check if the web method failed
					if (StockListMgr.Instance.WebMethSuccess == false)
					{
						// A canceled download returns to the schedule results screen when that
						// screen was the caller, and otherwise resets the manager. Any other
						// failure is thrown to the catch below with the error handler's message.
						if (StockListMgr.Instance.WebMethCanceled == true)
						{
							if (m_PreviousForm == FormType.DnldScheduleResults)
							{
								DnLdScheduleResultsForm resultsFrm = new DnLdScheduleResultsForm();
								resultsFrm.Show();
							}
							else
								StockListMgr.Instance.Reset();
							
							Close();
						}
						else
							throw new Exception(ErrorHandler.Instance.ErrorMessage);
					}
					else
					{
						//Display any zipped files that failed XML validation to the user
						if (StockListMgr.Instance.InvalidFiles != null &&
							StockListMgr.Instance.InvalidFiles.Length > 0)
						{
							// Lists each file that failed validation, then clears the list so it
							// is not shown twice. The user then picks Exit or Continue.
							txtDialog.Text += ResMgr.Instance.GetString("DlAvMnFrmFilesFailedProcessing");
							foreach (string badFile in StockListMgr.Instance.InvalidFiles)
								txtDialog.Text += "\r\n- " + badFile;
							StockListMgr.Instance.InvalidFiles = null;

							//Display a dialog to the user
							txtDialog.Visible = true;
							cmdExit.Visible = true;
							cmdContinue.Visible = true;
							cmdCancel.Visible = false;
						}
						else
						{
							//Everything successful, show Inventory Selection form
							SelectInventoryForm inventoryFrm = new SelectInventoryForm(m_PreviousForm);
							inventoryFrm.Show();
							Close();
						}
					}
					StockListMgr.Instance.WebMethMutex.ReleaseMutex();
				}
				catch(Exception exc)
				{
					MessageBox.Show(ResMgr.Instance.GetString("DlAvMnFrmDownloadError") +
									exc.Message, "Download Failure", MessageBoxButtons.OK,
									MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

					if (m_PreviousForm == FormType.DnldScheduleResults)
					{
						DnLdScheduleResultsForm resultsFrm = new DnLdScheduleResultsForm();
						resultsFrm.Show();
					}
					else
						StockListMgr.Instance.Reset();

					Close();
				}
				finally
				{
					try 
					{
						// Releases the mutex when an exception skipped the release above. If that
						// release already ran, this call throws and the empty catch absorbs it.
						StockListMgr.Instance.WebMethMutex.ReleaseMutex();
					}
					catch{}
				}
			}
			else
				Draw();
		}
		#endregion

		private void DnldAvailableMnemonicsForm_Activated(object sender, EventArgs e)
		{
			// Hides the Start button for the full-screen window found by this form's title.
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}

		
	}
}
