/*
 * Turns the chosen day indexes into DayOfWeek values and starts the schedule-detail download
 * through StockListMgr. While the download runs, a threading timer draws a looping four-cell
 * animation, and a forms timer checks the shared async result every half second. When the result
 * completes, the tick takes WebMethMutex, stops both timers and clears the shared result. It then
 * opens schedule selection on success, returns to day selection if the download was cancelled, or
 * shows the error. Cancel aborts the same async result under the same mutex.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;

namespace StockTaker
{
	/// <summary>
	/// Summary description for DnldSchedDetailsForm.
	/// </summary>
	public class DnldSchedDetailsForm : Form
	{

		/// <summary>
		/// Used as the period of both timers and also passed to the download call.
		/// </summary>
		private const int k_TimerInterval = 500;
		/// <summary>
		/// The animation strip holds this many equal-width frames side by side.
		/// </summary>
		private const int k_NumAnimationCells = 4;
		private Label lblDownloadingInventories;
		private StockTaker.Common.UI.STButton cmdCancel;
		private DayOfWeek[] m_ScheduleDay;

		// Animation Stuff
		private Bitmap m_bmpAnim = null;
		private Rectangle m_AnimPos = new Rectangle(0, 0, 0, 0);
		private Graphics m_Graphic = null;
		private ImageAttributes m_Attr = new ImageAttributes();

		/// <summary>
		/// Calls Draw on a thread-pool thread, not on the UI thread.
		/// </summary>
		private System.Threading.Timer m_AniTimer = null;
		private int m_CurAnimCell = 0;
		private System.Windows.Forms.Timer tmrLoadTimer;

		private void InitializeComponent()
		{
			this.lblDownloadingInventories = new System.Windows.Forms.Label();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.tmrLoadTimer = new System.Windows.Forms.Timer();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDownloadingInventories
			// 
			this.lblDownloadingInventories.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblDownloadingInventories.Location = new System.Drawing.Point(40, 16);
			this.lblDownloadingInventories.Name = "lblDownloadingInventories";
			this.lblDownloadingInventories.Size = new System.Drawing.Size(160, 72);
			this.lblDownloadingInventories.Text = "Downloading Available Schedules";
			this.lblDownloadingInventories.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
			// DnldSchedDetailsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblDownloadingInventories);
			this.Name = "DnldSchedDetailsForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.DnldSchedDetailsForm_Load);
			this.Activated += new System.EventHandler(this.DnldSchedDetailsForm_Activated);
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			this.ResumeLayout(false);

		}

		protected override void Dispose( bool disposing )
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
				}
			}
			base.Dispose( disposing );
		}

		public DnldSchedDetailsForm(int[] scheduleIndex)
		{
			// Convert the int array, which is used in the method calls, to a DayOfWeek array,
			// which is used in the Inventory and business logic classes.
			m_ScheduleDay = new DayOfWeek[scheduleIndex.Length];

			// Load the animation strip from the embedded resources.
			m_bmpAnim = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.animation2.bmp"));

			for (int i = 0; i < scheduleIndex.Length; i++)
			{
				// The cast maps 0 to Sunday through 6 to Saturday, so 1 becomes Monday.
				m_ScheduleDay[i] = (DayOfWeek) scheduleIndex[i];
			}

			InitializeComponent();
			cmdCancel.UpdateButtonStyle();
		}

		private void DnldSchedDetailsForm_Load(object sender, EventArgs e)
		{
			try
			{
				// Centres one cell horizontally. For example, a 240-pixel screen and a 160-pixel
				// strip give a 40-pixel cell and X = (240 - 40) >> 1 = 100.
				m_AnimPos.X = ((Screen.PrimaryScreen.Bounds.Width - m_bmpAnim.Width / k_NumAnimationCells)  >> 1);
				m_AnimPos.Y = ((Screen.PrimaryScreen.Bounds.Height - m_bmpAnim.Height * 2)  >> 1);
				m_AnimPos.Width  = m_bmpAnim.Width  / k_NumAnimationCells;
				m_AnimPos.Height = m_bmpAnim.Height;

				// The strip's top-left pixel colour is drawn as transparent.
				m_Attr.SetColorKey(m_bmpAnim.GetPixel(0, 0), m_bmpAnim.GetPixel(0, 0));


				m_Graphic = this.CreateGraphics();
				// The clip confines Draw's Clear to the animation rectangle, so the label and the
				// button are not wiped.
				m_Graphic.Clip = new Region( m_AnimPos );

				// Start up the animation timer.
				// CreateGraphics(), with the clipping and image attributes set, needs to be called in the GUI thread.
				TimerCallback timerFunc	= new TimerCallback(Draw);
				// The first frame is drawn after 500 ms, and then every 500 ms.
				m_AniTimer = new System.Threading.Timer(timerFunc, null, k_TimerInterval, k_TimerInterval);


				// start the download
				StockListMgr.Instance.DownloadScheduleDetails(k_TimerInterval, m_ScheduleDay);
				tmrLoadTimer.Interval = k_TimerInterval;
				tmrLoadTimer.Enabled = true;
			}
			catch (Exception ex)
			{
				const string dlSchExcMsg = "Download Failure";
				// Null when the failure happened before the animation timer was created.
				if (m_AniTimer != null)
					m_AniTimer.Dispose();

				tmrLoadTimer.Enabled = false;
				MessageBox.Show(ResMgr.Instance.GetString("DlShDtFrmDwldError") + ex.Message, dlSchExcMsg, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				this.Close();
			}
		}

		private void tmrLoadTimer_Tick(object sender, EventArgs e)
		{
			// The tick does nothing until a result exists and has completed.
			if (StockListMgr.Instance.AscynResult != null)
			{
				if (StockListMgr.Instance.AscynResult.IsCompleted)
				{
					try
					{
						Thread.Sleep(100);

						const string dlSchExcMsg = "Download Failure";

						// Get the lock on the async result object.
						StockListMgr.Instance.WebMethMutex.WaitOne();

						// Turn off the timer flag.
						tmrLoadTimer.Enabled = false;

						// Clear the drawing and stop the animations, while no frame is drawn
						lock(this)
						{
							m_Graphic.Clear(Color.White);
							m_AniTimer.Dispose();
							m_AniTimer = null;
						}
			
						// Clearing the shared result makes later ticks and Cancel clicks ignore
						// the finished call.
						StockListMgr.Instance.AscynResult = null;

						// A failed call is told apart as either a user cancel or an error whose
						// text comes from ErrorHandler.
						if (!StockListMgr.Instance.WebMethSuccess)
						{
							if(StockListMgr.Instance.WebMethCanceled)
							{
								SelectDayForm selForm = new SelectDayForm();
								selForm.Show();
								this.Close();
							}
							else
							{
								MessageBox.Show(ResMgr.Instance.GetString("DlShDtFrmDwldError") + ErrorHandler.Instance.ErrorMessage, dlSchExcMsg, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
								this.Close();
							}
						}
						else
						{
							// Now loaded the schedule selection form.
							SelectScheduleFrom selScheduleFrm = new SelectScheduleFrom();
							selScheduleFrm.Show();
							this.Close();
						}
					}
					catch (Exception exc)
					{
						const string dlSchExcMsg = "Download Failure";
						MessageBox.Show(ResMgr.Instance.GetString("DlShDtFrmDwldError") + exc.Message, dlSchExcMsg, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
						this.Close();
					}
					finally 
					{
						// Release the lock on the async result object.
						try
						{
							// ReleaseMutex throws if this thread does not own the mutex, as when
							// an exception came before WaitOne. The empty catch ignores that.
							StockListMgr.Instance.WebMethMutex.ReleaseMutex();
						}
						catch
						{}
					}
				}
			}
		}

		private void Draw(object state)
		{

			// Skips frames until Load has created the graphics object.
			if (m_Graphic == null)
				return;
			// We must use a monitor for external events because the GUI stuff (Clear, DrawImage)
			// in the .NET CF can only be performed from the thread that created the graphics handle.

			Monitor.Enter(this);
			try
			{
				// A frame still due when the animation was stopped is not drawn
				if (m_AniTimer == null)
					return;
				// Cycles the frame index 0, 1, 2, 3, then back to 0.
				m_CurAnimCell += 1;
				if (m_CurAnimCell >= k_NumAnimationCells)
					m_CurAnimCell = 0;
			
				m_Graphic.Clear(Color.White);
				// The source x is cell × width / 4. With a 160-pixel strip, cell 2 copies from x =
				// 80 with width 40.
				m_Graphic.DrawImage(m_bmpAnim, m_AnimPos, m_CurAnimCell * m_bmpAnim.Width / k_NumAnimationCells, 0, m_bmpAnim.Width / k_NumAnimationCells, m_bmpAnim.Height, GraphicsUnit.Pixel, m_Attr);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		// cancel the asynchronous call
		private void cmdCancel_Click(object sender, EventArgs e)
		{
			// Does nothing when no download is pending.
			if (StockListMgr.Instance.AscynResult != null)
			{
				//Get lock, on the async result object
				StockListMgr.Instance.WebMethMutex.WaitOne();
				
				// Abort the result
				StockListMgr.Instance.AscynResult.Abort();

				//Release the lock
				StockListMgr.Instance.WebMethMutex.ReleaseMutex();

				// Let the Webmethod go so it can see the abort
				Thread.Sleep(100);
				
				//Hide the button if necessary
				if(StockListMgr.Instance.WebMethCanceled == true)
					this.cmdCancel.Visible = false;
			}
		}

		private void DnldSchedDetailsForm_Activated(object sender, EventArgs e)
		{
			//Method to allow form to take up full screen, hiding the taskbar at the bottom

			MainForm.SHFullScreen( MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);

		}
		

	}
}
