using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace StockTaker
{
	/// <summary>
	/// Used to upload a complete transmission to the server
	/// </summary>
	public class UploadTransmissionForm : System.Windows.Forms.Form
	{
		#region Members

		private const int k_TimerInterval = 500;
        private const int k_NumAnimationCells = 4;
        private System.Windows.Forms.Label lblTitle;
        private StockTaker.Common.UI.STButton cmdUpload;
        private StockTaker.Common.UI.STButton cmdLater;
		private System.Windows.Forms.Label lblInstructions;
        private StockTaker.Common.UI.STButton cmdDone;
        private System.Windows.Forms.Timer m_WebMethodMonitor;
		private bool m_fUploadAutoStart;
        private Bitmap m_bmpAnim;
        private Rectangle m_AnimPos;
        private Graphics m_Graphic;
        private ImageAttributes m_Attr;
        private System.Threading.Timer m_AniTimer;
        private StockTaker.Common.UI.STButton cmdCancel;
        private StockTaker.Common.UI.STButton cmdAgain;
        private StockTaker.Common.UI.STButton cmdTryLater;
        private int m_CurAnimCell;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fAutoStart">Flag as to whether or not to auto start the upload
		/// process</param>
		public UploadTransmissionForm(bool fAutoStart)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//GUI adjustments for different window sizes
            cmdAgain.UpdateButtonStyle();
            cmdCancel.UpdateButtonStyle();
            cmdDone.UpdateButtonStyle();
            cmdLater.UpdateButtonStyle();
            cmdTryLater.UpdateButtonStyle();
            cmdUpload.UpdateButtonStyle();

			m_fUploadAutoStart = fAutoStart;
            m_CurAnimCell = 0;
            m_AniTimer = null;
            m_Attr = new ImageAttributes();
            m_bmpAnim = null;
            m_AnimPos = new Rectangle(0, 0, 0, 0);
            m_Graphic = null;

			m_WebMethodMonitor = new System.Windows.Forms.Timer();
			m_WebMethodMonitor.Tick += new EventHandler(WebMethMonitor_Tick);
			m_WebMethodMonitor.Interval = k_TimerInterval;

			// Capture animation bitmap.
			m_bmpAnim = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.animation2.bmp"));

			//Get the instructions string from the XML file
			lblInstructions.Text = ResMgr.Instance.GetString("UpldTrFrmUploadInstructions");
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Stop the animation before its drawing objects go
				lock(this)
				{
					if (m_AniTimer != null) m_AniTimer.Dispose();
					m_AniTimer = null;
					if (m_Graphic != null) m_Graphic.Dispose();
					if (m_bmpAnim != null) m_bmpAnim.Dispose();
					m_Attr.Dispose();
					m_WebMethodMonitor.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.cmdUpload = new StockTaker.Common.UI.STButton();
			this.cmdLater = new StockTaker.Common.UI.STButton();
			this.lblInstructions = new System.Windows.Forms.Label();
			this.cmdDone = new StockTaker.Common.UI.STButton();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.cmdAgain = new StockTaker.Common.UI.STButton();
			this.cmdTryLater = new StockTaker.Common.UI.STButton();
			((System.ComponentModel.ISupportInitialize)(this.cmdUpload)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdLater)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdAgain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdTryLater)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(30, 16);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(180, 48);
			this.lblTitle.Text = "Upload transaction data to the server.";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdUpload
			// 
			this.cmdUpload.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdUpload.Location = new System.Drawing.Point(136, 232);
			this.cmdUpload.Name = "cmdUpload";
			this.cmdUpload.Size = new System.Drawing.Size(96, 32);
			this.cmdUpload.TabIndex = 3;
			this.cmdUpload.TextDefault = "Upload";
			this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
			// 
			// cmdLater
			// 
			this.cmdLater.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdLater.Location = new System.Drawing.Point(8, 232);
			this.cmdLater.Name = "cmdLater";
			this.cmdLater.Size = new System.Drawing.Size(120, 32);
			this.cmdLater.TabIndex = 1;
			this.cmdLater.TextDefault = "Upload Later";
			this.cmdLater.Click += new System.EventHandler(this.cmdLater_Click);
			// 
			// lblInstructions
			// 
			this.lblInstructions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblInstructions.Location = new System.Drawing.Point(23, 72);
			this.lblInstructions.Name = "lblInstructions";
			this.lblInstructions.Size = new System.Drawing.Size(200, 80);
			this.lblInstructions.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdDone
			// 
			this.cmdDone.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdDone.Location = new System.Drawing.Point(85, 248);
			this.cmdDone.Name = "cmdDone";
			this.cmdDone.Size = new System.Drawing.Size(70, 32);
			this.cmdDone.TabIndex = 5;
			this.cmdDone.TextDefault = "Done";
			this.cmdDone.Visible = false;
			this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdCancel.Location = new System.Drawing.Point(85, 248);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(70, 32);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.Visible = false;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdAgain
			// 
			this.cmdAgain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdAgain.Location = new System.Drawing.Point(136, 208);
			this.cmdAgain.Name = "cmdAgain";
			this.cmdAgain.Size = new System.Drawing.Size(96, 32);
			this.cmdAgain.TabIndex = 4;
			this.cmdAgain.TextDefault = "Try Again";
			this.cmdAgain.Visible = false;
			this.cmdAgain.Click += new System.EventHandler(this.cmdUpload_Click);
			// 
			// cmdTryLater
			// 
			this.cmdTryLater.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdTryLater.Location = new System.Drawing.Point(8, 208);
			this.cmdTryLater.Name = "cmdTryLater";
			this.cmdTryLater.Size = new System.Drawing.Size(96, 32);
			this.cmdTryLater.TabIndex = 2;
			this.cmdTryLater.TextDefault = "Try Later";
			this.cmdTryLater.Visible = false;
			this.cmdTryLater.Click += new System.EventHandler(this.cmdTryLater_Click);
			// 
			// UploadTransmissionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdLater);
			this.Controls.Add(this.cmdTryLater);
			this.Controls.Add(this.cmdUpload);
			this.Controls.Add(this.cmdAgain);
			this.Controls.Add(this.cmdDone);
			this.Controls.Add(this.lblInstructions);
			this.Controls.Add(this.lblTitle);
			this.Name = "UploadTransmissionForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.UploadTransmissionForm_Load);
			this.Activated += new System.EventHandler(this.UploadTransmissionForm_Activated);
			((System.ComponentModel.ISupportInitialize)(this.cmdUpload)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdLater)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdAgain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdTryLater)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region UI Event Handlers

		/// <summary>
		/// Page_Load
		/// </summary>
		private void UploadTransmissionForm_Load(object sender, System.EventArgs e)
		{
			// Create animation viewing rectangle, and set that as the clipping rectangle 
			// for our graphics object. Place it in the center of the available client area.
			m_AnimPos.X = (Screen.PrimaryScreen.Bounds.Width - (m_bmpAnim.Width / k_NumAnimationCells)) >> 1;
			m_AnimPos.Y = (Screen.PrimaryScreen.Bounds.Height) >> 1;
			m_AnimPos.Width = m_bmpAnim.Width / k_NumAnimationCells;
			m_AnimPos.Height = m_bmpAnim.Height;

			// Define color "Key" from our animation bitmap. This includes the color to be
			// made transparent when we're drawing our animation.
			m_Attr.SetColorKey(m_bmpAnim.GetPixel(0, 0), m_bmpAnim.GetPixel(0, 0));

			// Set up "clipping" rectangle for display (aligned to center).
			m_Graphic = this.CreateGraphics();
			m_Graphic.Clip = new Region(m_AnimPos);

			//If there is no transmission file, then don't process anything
			if (!File.Exists(IniMgr.Instance.InvFilePath + FileMgr.Instance.TransmissionFileName))
			{
				cmdUpload.Hide();
				cmdLater.Hide();
				cmdDone.Show();
				lblInstructions.Text = ResMgr.Instance.GetString("UpldTrFrmNoDataToUpload");
			}
			else
			{
				// Auto start the upload?
				if (m_fUploadAutoStart)
				{
					cmdUpload_Click(this, null);
				}
			}
		}

		/// <summary>
		/// One of the command buttons was clicked
		/// </summary>
		/// <param name="sender">The button which was clicked on this form</param>
		/// <param name="e">NID</param>
		private void cmdUpload_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Verify that we're connected.
				if (NetworkMgr.Connected)
				{
					// Hide the command buttons before starting asynchronous upload process
					cmdLater.Visible = false;
					cmdUpload.Visible = false;
					cmdAgain.Visible = false;
					cmdTryLater.Visible = false;

					// Show the cancel button while web method is running
					cmdCancel.Visible = true;

					lblInstructions.Text = ResMgr.Instance.GetString("UpldTrFrmUploadInstructions");
					this.Refresh();
					
					TimerCallback cb = new TimerCallback(Draw);
					m_AniTimer = new System.Threading.Timer(cb, null, k_TimerInterval, k_TimerInterval);
					m_WebMethodMonitor.Enabled = true;
					StockListMgr.Instance.UploadTransmission(k_TimerInterval);
				}
				else
				{
					MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable",
						MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				}
			}
			catch (Exception ex)
			{
				if (m_AniTimer != null)
				{
					m_AniTimer.Dispose();
					m_AniTimer = null;
				}
				m_WebMethodMonitor.Enabled = false;
				MessageBox.Show(ResMgr.Instance.GetString("UpldTrFrmUploadInitError") + ex.Message,
					"Initialisation Failure",
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk,
					MessageBoxDefaultButton.Button1);
				this.Close();
			}
		}
		
		/// <summary>
		/// Page should be closed
		/// </summary>
		/// <param name="sender">The button which was clicked on this form</param>
		/// <param name="e">NID</param>
		private void cmdLater_Click(object sender, System.EventArgs e)
		{
			//Return to the previous page
			this.Close();
		}
		
		/// <summary>
		/// Page should be closed
		/// </summary>
		/// <param name="sender">The button which was clicked on this form</param>
		/// <param name="e">NID</param>
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			//Return to the previous page
			this.Close();
		}

		/// <summary>
		/// Don't retry the upload now, keep the file and close the page
		/// </summary>
		/// <param name="sender">The button which was clicked on this form</param>
		/// <param name="e">NID</param>
		private void cmdTryLater_Click(object sender, System.EventArgs e)
		{
			lblInstructions.Text = ResMgr.Instance.GetString("UpldTrFrmDeletingStockTakeData");

			cmdAgain.Visible = false;
			cmdTryLater.Visible = false;
			this.Refresh();

			//Inform the user that the transmission file was not deleted
			MessageBox.Show(ResMgr.Instance.GetString("UpldTrFrmDeleteFailed") + FileMgr.Instance.GetTransmissionFileName(),
							"Upload Terminated",
							MessageBoxButtons.OK,
							MessageBoxIcon.Hand,
							MessageBoxDefaultButton.Button1);
			this.Close();
		}

		/// <summary>
		/// Cancel
		/// </summary>
		/// <param name="sender">The button which was clicked on this form</param>
		/// <param name="e">NID</param>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			if (StockListMgr.Instance.AscynResult != null)
			{
				//Grab the exclusive lock
				StockListMgr.Instance.WebMethMutex.WaitOne();

				//Request that the web method be aborted, if it can.
				StockListMgr.Instance.AscynResult.Abort();

				//Release the mutex
				StockListMgr.Instance.WebMethMutex.ReleaseMutex();

				//Pause to allow the web method to abort
				Thread.Sleep(1000);

				//If the web method succeded in cancelling
				if (StockListMgr.Instance.WebMethCanceled)
				{
					//Remove the cancel button
					cmdCancel.Visible = false;
				}			
			}
		}

		#endregion

		#region Methods

		#region Asynchronous Web Method Handler

		/// <summary>
		/// A timer tick to poll for completion of web method
		/// </summary>
		/// <param name="sender">NID</param>
		/// <param name="e">NID</param>
		private void WebMethMonitor_Tick(object sender, System.EventArgs e)
		{
			//If the web method has completed, take appropriate action
			if (StockListMgr.Instance.AscynResult != null &&
				StockListMgr.Instance.AscynResult.IsCompleted)
			{
				try
				{
					//Grab the exclusive lock
					StockListMgr.Instance.WebMethMutex.WaitOne();

					//Stop falling into ths method and basically hang the program
					m_WebMethodMonitor.Enabled = false;

					//Clear the graphic and kill the timer, while no frame is drawn
					lock(this)
					{
						m_Graphic.Clear(System.Drawing.Color.White);
						m_AniTimer.Dispose();
						m_AniTimer = null;
					}
					
					//Clear the async result
					StockListMgr.Instance.AscynResult = null;

					//If the web method didn't succeed
					if (StockListMgr.Instance.WebMethSuccess == false)
					{
						//If the method was cancelled
						if (StockListMgr.Instance.WebMethCanceled)
						{
							//Remove the cancel button
							cmdCancel.Visible = false;

							//Inform the user of the cancellation
							MessageBox.Show(ResMgr.Instance.GetString("UpldTrFrmDeleteFailed") + FileMgr.Instance.GetTransmissionFileName(),
								"Upload Terminated",
								MessageBoxButtons.OK,
								MessageBoxIcon.Hand,
								MessageBoxDefaultButton.Button1);

							//Present the user now with an option to retry the upload
							cmdUpload.Visible = true;
							cmdLater.Visible = true;

							lblInstructions.Text = ResMgr.Instance.GetString("UpldTrFrmUploadInstructions");
						}
						//The method didn't complete and wasn't cancelled
						else
						{
							//Get rid of the cancel button
							cmdCancel.Visible = false;

							//Show the retry buttons
							cmdAgain.Visible = true;
							cmdTryLater.Visible = true;

							lblInstructions.Text = ResMgr.Instance.GetString("UpldTrFrmUploadFailed");
						}
					}
					//Web method succeeded
					else
					{
						lblInstructions.Text = ResMgr.Instance.GetString("UpldTrFrmUploadSuccess");

						//Remove the cancel button and show the done button
						cmdCancel.Visible = false;
						cmdDone.Visible = true;

						//Destroy the transmission file, it's no longer needed
                        File.Delete(IniMgr.Instance.InvFilePath + FileMgr.Instance.TransmissionFileName);
					}
				}
				catch(Exception ex)
				{
					//Show an error message 
					MessageBox.Show(ResMgr.Instance.GetString("UpldTrFrmUploadFinaliseError") + ex.Message, 
						"Finalisation Failure",
						MessageBoxButtons.OK, 
						MessageBoxIcon.Asterisk, 
						MessageBoxDefaultButton.Button1);
				}
				finally
				{
					//Release the mutex
					try
					{
						StockListMgr.Instance.WebMethMutex.ReleaseMutex();
					}
					catch { }	//Nothing to do if mutex
								//was already released

					//Update the GUI
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// Shows animated graphic for our splash screen.
		/// </summary>
		/// <param name="state">Object</param>
		private void Draw(object state)
		{
			// The graphics object defined when this control was first registered.
			if (m_Graphic == null)
			{
				return;
			}

			lock(this)
			{
				// A frame still due when the animation was stopped is not drawn
				if (m_AniTimer == null)
					return;
				m_CurAnimCell++;
				if (m_CurAnimCell >= k_NumAnimationCells)
				{
					m_CurAnimCell = 0;
				}

				m_Graphic.Clear(Color.White);

				// There are four frames in this splash animation.
				m_Graphic.DrawImage(	m_bmpAnim, 
					m_AnimPos, 
					(m_CurAnimCell * m_bmpAnim.Width) / k_NumAnimationCells,
					0, 
					m_bmpAnim.Width / k_NumAnimationCells, 
					m_bmpAnim.Height, 
					GraphicsUnit.Pixel, 
					m_Attr);
			}
		}

		#endregion

		#endregion

        private void UploadTransmissionForm_Activated(object sender, EventArgs e)
        {
            MainForm.SHFullScreen(MainForm.FindWindow(null, Text), MainForm.HIDE_START);
        }
	}
}
