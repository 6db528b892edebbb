/*
 * Shows a waiting screen with a sprite animation while StockListMgr downloads users, then opens
 * the login form or reports the failure. Load centres one animation frame, creates a clipped
 * Graphics, starts a thread-pool timer that calls Draw, starts the download and enables a UI timer
 * that polls the download's async result. When that result completes, the poll handler takes the
 * shared web-method mutex, stops the animation and branches on the success and cancel flags. Draw
 * runs off the UI thread, so it and every step that disposes or nulls the animation objects share
 * lock(this).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Reflection;
using System.Drawing.Imaging;

namespace StockTaker
{
	/// <summary>
	/// Summary description for DownloadUsersForm.
	/// </summary>
	public class DownloadUsersForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Period in milliseconds shared by the animation timer and the completion poll timer.
        /// </summary>
        private const int k_TimerInterval = 500;
        /// <summary>
        /// The bitmap is a horizontal strip of this many equally wide frames, so its width is
        /// divided by this value wherever one frame is needed.
        /// </summary>
        private const int k_NumAnimationCells = 4;

        private StockTaker.Common.UI.STButton cmdCancel;

        /// <summary>
        /// Loaded from an embedded resource when the form is constructed and kept until Dispose.
        /// </summary>
        private Bitmap m_bmpAnim = null;
        /// <summary>
        /// Area of one frame, computed in Load and used both as the clip region and as the draw
        /// target.
        /// </summary>
        private Rectangle m_AnimPos;
        /// <summary>
        /// Created in Load and used from the timer thread in Draw, so it is touched under
        /// lock(this).
        /// </summary>
        private Graphics m_Graphic = null;
        /// <summary>
        /// Holds the colour key set in Load, which makes the bitmap's background colour transparent
        /// when frames are drawn.
        /// </summary>
        private ImageAttributes m_Attr = new ImageAttributes();
        private System.Windows.Forms.Timer tmrLoadTimer;
        private System.Windows.Forms.Label lblDownloadingHfIds;
        /// <summary>
        /// Index of the frame last drawn; Draw keeps it in the range 0 to k_NumAnimationCells - 1.
        /// </summary>
        private int m_CurAnimCell = 0;
        /// <summary>
        /// Thread-pool timer that drives Draw; it is set to null once stopped, and Draw checks for
        /// that so no frame is drawn afterwards.
        /// </summary>
        private System.Threading.Timer m_AniTimer = null;


		private void InitializeComponent()
		{
            this.lblDownloadingHfIds = new System.Windows.Forms.Label();
            this.cmdCancel = new StockTaker.Common.UI.STButton();
            this.tmrLoadTimer = new System.Windows.Forms.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDownloadingHfIds
            // 
            this.lblDownloadingHfIds.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblDownloadingHfIds.Location = new System.Drawing.Point(40, 16);
            this.lblDownloadingHfIds.Name = "lblDownloadingHfIds";
            this.lblDownloadingHfIds.Size = new System.Drawing.Size(160, 56);
            this.lblDownloadingHfIds.Text = "Downloading Users";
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
            // DownloadUsersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.lblDownloadingHfIds);
            this.Name = "DownloadUsersForm";
            this.Text = "StockReceiver";
            this.Load += new System.EventHandler(this.DownloadUsersForm_Load);
            this.Activated += new System.EventHandler(this.DownloadUsersForm_Activated);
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
					if (m_AniTimer != null) m_AniTimer.Dispose();
					m_AniTimer = null;
					if (m_Graphic != null) m_Graphic.Dispose();
					if (m_bmpAnim != null) m_bmpAnim.Dispose();
					m_Attr.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public DownloadUsersForm()
		{
            m_bmpAnim = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.animation2.bmp"));
			InitializeComponent();

            cmdCancel.UpdateButtonStyle();
		}

		private void DownloadUsersForm_Load(object sender, System.EventArgs e)
		{
            try
            {
				// Example: on a 240-pixel-wide screen with a 128-pixel strip, a frame is 32 wide
				// and X = (240 - 32) >> 1 = 104. Y subtracts twice the strip height, so the
				// frame's bottom edge lands on the vertical centre.
				m_AnimPos.X = ( Screen.PrimaryScreen.Bounds.Width - m_bmpAnim.Width / k_NumAnimationCells ) >> 1;
				m_AnimPos.Y = ( Screen.PrimaryScreen.Bounds.Height - m_bmpAnim.Height * 2 ) >> 1;
				m_AnimPos.Width = m_bmpAnim.Width / k_NumAnimationCells;
				m_AnimPos.Height = m_bmpAnim.Height;
				
				// The top-left pixel is taken as the background colour, and that single colour is
				// drawn as transparent.
				m_Attr.SetColorKey(m_bmpAnim.GetPixel(0,0),m_bmpAnim.GetPixel(0,0));

				m_Graphic = CreateGraphics();
				// Clipping to the frame keeps Draw's Clear(Color.White) from wiping the rest of
				// the form.
				m_Graphic.Clip = new Region(m_AnimPos);

				TimerCallback tcb = new TimerCallback(Draw);
				// The first callback comes after 500 ms and the rest follow every 500 ms on a
				// thread-pool thread.
				m_AniTimer = new System.Threading.Timer(tcb, null, k_TimerInterval, k_TimerInterval);

                // Start downloadidng users
                StockListMgr.Instance.DownloadUsers();
                tmrLoadTimer.Interval = k_TimerInterval;
                tmrLoadTimer.Enabled = true;
                tmrLoadTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                // On any failure both timers are stopped before the message box, so nothing keeps
                // firing while the form closes.
                if (m_AniTimer != null) m_AniTimer.Dispose();
                tmrLoadTimer.Enabled = false;

                MessageBox.Show(ResMgr.Instance.GetString("DnldUsrFormLoadErr") + ex.Message, "Form Load Error", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                this.Close();
            }
        }

		private void tmrLoadTimer_Tick(object sender, System.EventArgs e)
        {
            // Does nothing until a download has been started and its async result reports
            // completion; the timer simply fires again.
            if (StockListMgr.Instance.AscynResult != null && StockListMgr.Instance.AscynResult.IsCompleted)
            {
                try
                {
                    System.Threading.Thread.Sleep(100);
                    
                    // Completion handling holds the same mutex that cmdCancel_Click holds around
                    // Abort, so the two cannot interleave.
                    StockListMgr.Instance.WebMethMutex.WaitOne();

                    // Polling is switched off first, so later ticks cannot enter this branch
                    // again.
                    this.tmrLoadTimer.Enabled = false;
                    // Under the lock, a Draw already running finishes before the timer is
                    // disposed, and any later callback sees null and returns.
                    lock(this)
                    {
                        m_Graphic.Clear(Color.White);
                        m_AniTimer.Dispose();
                        m_AniTimer = null;
                    }
                    // With the result cleared, cmdCancel_Click no longer tries to abort a finished
                    // call.
                    StockListMgr.Instance.AscynResult = null;

                    // A canceled call closes the form silently, any other failure shows the
                    // ErrorHandler text and then closes, and success opens the login form.
                    if (!StockListMgr.Instance.WebMethSuccess)
                    {
                        if (StockListMgr.Instance.WebMethCanceled)
                        {
                            this.Close();
                        }
                        else
                        {
                            MessageBox.Show(ResMgr.Instance.GetString("DnldUsrUsrDownloadErr") + ErrorHandler.Instance.ErrorMessage, "Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            this.Close();
                        }
                    }
                    else
                    {
                        LoginForm frmLoginForm = new LoginForm();
                        frmLoginForm.Show();
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ResMgr.Instance.GetString("DnldUsrUsrDownloadErr") + ex.Message, "Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    this.Close();
                }
                finally
                {
                    try
                    {
                        // Release is tried on every path; if WaitOne was never reached,
                        // ReleaseMutex throws because this thread does not own the mutex, and the
                        // empty catch absorbs it.
                        StockListMgr.Instance.WebMethMutex.ReleaseMutex();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback that runs on a thread-pool thread, not on the UI thread.
        /// </summary>
        private void Draw(object state)
        {
            // Returns before Load has created the graphics.
            if(m_Graphic == null)
                return;

            lock(this)
            {
                // A frame still due when the animation was stopped is not drawn
                if (m_AniTimer == null)
                    return;
                // Advances and wraps the frame index: with 4 cells it runs 1, 2, 3, 0, 1, and so
                // on.
                m_CurAnimCell++;
                if(m_CurAnimCell >= k_NumAnimationCells)
                    m_CurAnimCell = 0;

                m_Graphic.Clear(Color.White);
                // Example: cell 2 of a 128-pixel strip starts at x = 2 * 128 / 4 = 64 and is 32
                // wide; it is drawn into m_AnimPos, which has the same size.
                m_Graphic.DrawImage(m_bmpAnim,m_AnimPos,
                    m_CurAnimCell * m_bmpAnim.Width/k_NumAnimationCells,0,m_bmpAnim.Width/k_NumAnimationCells,m_bmpAnim.Height,
                    GraphicsUnit.Pixel,m_Attr);
            }
        }

		private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Acts only while a call is pending.
            if (StockListMgr.Instance.AscynResult != null)
            {
                StockListMgr.Instance.WebMethMutex.WaitOne();
                // Abort is called while the mutex is held, so it cannot overlap completion
                // handling in tmrLoadTimer_Tick.
                StockListMgr.Instance.AscynResult.Abort();
                StockListMgr.Instance.WebMethMutex.ReleaseMutex();

                System.Threading.Thread.Sleep(100);

                // The button is hidden only if the abort set the canceled flag; closing the form
                // is left to the poll tick once the result completes.
                if (StockListMgr.Instance.WebMethCanceled)
                {
                    this.cmdCancel.Visible = false;
                }
            }
        }

		private void DownloadUsersForm_Activated(object sender, System.EventArgs e)
		{
            // Each time the form is activated, it looks up its own window by caption and passes it
            // to SHFullScreen with HIDE_START.
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}


	}
}
