/*
 * Shows a busy screen while health facility details download in the background through
 * StockListMgr, then opens SelectNewFacilityForm on success or reports the failure and closes. On
 * load it centres one frame of a four-frame sprite strip. It starts a threading timer that draws
 * the next frame every 500 ms, starts the download, and enables a UI timer that polls the async
 * result. Draw and the code that stops the animation share the timer, Graphics and bitmap, and
 * both drawing and the normal stop run under lock(this). The web method mutex is held while
 * outcome flags are read or the call is aborted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Reflection;
using StockTaker.Common.UI;

namespace StockTaker
{
	public class DnldFacilityDetailsForm : System.Windows.Forms.Form
	{
		private const int k_TimerInterval				= 500;
		/// <summary>
		/// The bitmap holds this many equal-width frames side by side, so one frame is the bitmap
		/// width divided by this.
		/// </summary>
		private const int k_NumAnimationCells		  = 4;
		
		private STButton cmdCancel;

		private System.Drawing.Bitmap		 m_bmpAnim;
		private System.Drawing.Rectangle	  m_AnimPos;
		private System.Drawing.Graphics	   m_Graphic;
		private System.Drawing.Imaging.ImageAttributes		m_Attr;

		private System.Threading.Timer		m_AniTimer;

		private System.Windows.Forms.Timer tmrLoadTimer;
		private System.Windows.Forms.Label lblDownloadingHfIds;
		/// <summary>
		/// Index of the frame last drawn, kept in the range 0 to k_NumAnimationCells-1.
		/// </summary>
		private int							m_CurAnimCell;  //current animiation cell

		private void InitializeComponent()
		{
			this.lblDownloadingHfIds = new System.Windows.Forms.Label();
			this.cmdCancel = new STButton();
			this.tmrLoadTimer = new System.Windows.Forms.Timer();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDownloadingHfIds
			// 
			this.lblDownloadingHfIds.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblDownloadingHfIds.Location = new System.Drawing.Point(40, 16);
			this.lblDownloadingHfIds.Name = "lblDownloadingHfIds";
			this.lblDownloadingHfIds.Size = new System.Drawing.Size(160, 72);
			this.lblDownloadingHfIds.Text = "Downloading Health Facility Details";
			this.lblDownloadingHfIds.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdCancel.Location = new System.Drawing.Point(85, 248);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(70, 32);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// tmrLoadTimer
			// 
			this.tmrLoadTimer.Tick += new System.EventHandler(this.tmrLoadTimer_Tick);
			// 
			// DnldFacilityDetailsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblDownloadingHfIds);
			this.Name = "DnldFacilityDetailsForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.DnldFacilityDetailsForm_Load);
			this.Activated += new System.EventHandler(this.DnldFacilityDetailsForm_Activated);
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			this.ResumeLayout(false);
			

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				// Stop the animation before its drawing objects go
				lock(this)
				{
					// Done under the lock so a Draw already running finishes before the Graphics
					// and bitmap are disposed.
					if (m_AniTimer != null) m_AniTimer.Dispose();
					m_AniTimer = null;
					if (m_Graphic != null) m_Graphic.Dispose();
					if (m_bmpAnim != null) m_bmpAnim.Dispose();
					m_Attr.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		public DnldFacilityDetailsForm() {
			m_CurAnimCell			   = 0;

			m_AniTimer				  = null;
			m_Attr					  = new System.Drawing.Imaging.ImageAttributes();
			m_bmpAnim				   = null;
			m_AnimPos				   = new System.Drawing.Rectangle(0,0,0,0);
			m_Graphic					   = null;

			m_bmpAnim = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.animation2.bmp"));

			InitializeComponent();
			
			this.cmdCancel.UpdateButtonStyle();
		}
		private void DnldFacilityDetailsForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Example: a 240-wide screen and a 128-wide strip give 32-wide frames, so X =
				// (240-32)>>1 = 104, where the shift halves the value.
				m_AnimPos.X = (Screen.PrimaryScreen.Bounds.Width - (m_bmpAnim.Width/k_NumAnimationCells))>>1;
				m_AnimPos.Y = (Screen.PrimaryScreen.Bounds.Height - m_bmpAnim.Height*2)>>1;
				m_AnimPos.Width = m_bmpAnim.Width/k_NumAnimationCells;
				m_AnimPos.Height = m_bmpAnim.Height;
				// The colour of the top-left pixel is drawn as transparent.
				m_Attr.SetColorKey(m_bmpAnim.GetPixel(0,0), m_bmpAnim.GetPixel(0,0));
				m_Graphic = this.CreateGraphics();
				// Clipping keeps the Clear in Draw inside the animation rectangle, so the label
				// and button are not wiped.
				m_Graphic.Clip = new Region(m_AnimPos);
				TimerCallback tc = new TimerCallback(this.Draw);
				// Draw runs on a thread-pool thread, first after 500 ms.
				m_AniTimer = new System.Threading.Timer(tc,null,k_TimerInterval,k_TimerInterval);
				StockListMgr.Instance.DownloadFacilityDetails();
				tmrLoadTimer.Interval = k_TimerInterval;
				tmrLoadTimer.Enabled = true;
			}
			catch(Exception exp)
			{
				if(m_AniTimer != null)
				{
					m_AniTimer.Dispose();
				}

				tmrLoadTimer.Enabled = false;

				MessageBox.Show(ResMgr.Instance.GetString("DlHfDetailsLoadErr") + exp.Message,"Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				this.Close();
			}
		}

		private void tmrLoadTimer_Tick(object sender, System.EventArgs e)
		{
			// wait for the async call to complete....
			if(StockListMgr.Instance.AscynResult != null && StockListMgr.Instance.AscynResult.IsCompleted)
			{
				try
				{
					Thread.Sleep(100);
					// The mutex is released in the finally block.
					StockListMgr.Instance.WebMethMutex.WaitOne();
					tmrLoadTimer.Enabled = false;
					lock(this)
					{
						// Draw checks for a null timer under the same lock, so no frame is painted
						// after this clear.
						m_Graphic.Clear(Color.White);
						m_AniTimer.Dispose();
						m_AniTimer = null;
					}
					StockListMgr.Instance.AscynResult = null;

					if(!StockListMgr.Instance.WebMethSuccess)
					{
						if(StockListMgr.Instance.WebMethCanceled)
						{
							this.Close();
						}
						else
						{
							MessageBox.Show(ResMgr.Instance.GetString("DlHfDetailsDnldErr") + StockTaker.ErrorHandler.Instance.ErrorMessage,"Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
							this.Close();
						}
					}
					else
					{
						SelectNewFacilityForm frm = new SelectNewFacilityForm();
						frm.Show();
						this.Close();
					}
				}
				catch(Exception exp)
				{
					if(m_AniTimer != null)
					{
						m_AniTimer.Dispose();
						m_AniTimer = null;
					}

					MessageBox.Show(ResMgr.Instance.GetString("DlHfDetailsDnldErr") + exp.Message,"Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					this.Close();
				}
				finally
				{
					// ReleaseMutex throws if this thread does not own the mutex, for example when
					// WaitOne failed, and that exception is ignored.
					try
					{
						StockListMgr.Instance.WebMethMutex.ReleaseMutex();
					}
					catch
					{
					}
				}
			}
		}

		private void Draw(object state)
		{
			// This returns before Load has created the Graphics.
			if (m_Graphic == null)
				return;

			lock(this)
			{
				// A frame still due when the animation was stopped is not drawn
				if (m_AniTimer == null)
					return;
				// With four frames the index runs 1, 2, 3, 0, 1 and so on.
				m_CurAnimCell++;
				if(m_CurAnimCell >= k_NumAnimationCells)
				{
					m_CurAnimCell = 0;
				}

				m_Graphic.Clear(Color.White);
				// The source X is cell*frameWidth. For example, cell 2 of a 128-wide strip starts
				// at 64.
				m_Graphic.DrawImage(m_bmpAnim,m_AnimPos,m_CurAnimCell*m_bmpAnim.Width/k_NumAnimationCells,0,m_bmpAnim.Width/k_NumAnimationCells,m_bmpAnim.Height, System.Drawing.GraphicsUnit.Pixel, m_Attr);
			}
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			if(StockListMgr.Instance.AscynResult != null)
			{
				StockListMgr.Instance.WebMethMutex.WaitOne();
				// Once the abort sets WebMethCanceled, the button is hidden, and the poll timer
				// closes the form when the result completes.
				StockListMgr.Instance.AscynResult.Abort();
				StockListMgr.Instance.WebMethMutex.ReleaseMutex();
				Thread.Sleep(100);
				if(StockListMgr.Instance.WebMethCanceled)
				{
					this.cmdCancel.Visible = false;
				}
			}
		}

		private void DnldFacilityDetailsForm_Activated(object sender, System.EventArgs e)
		{
			// The window is found by its caption, and the Start button is hidden through the
			// MainForm helpers.
			MainForm.SHFullScreen(MainForm.FindWindow(null,this.Text),MainForm.HIDE_START);		
		}


	}
}
