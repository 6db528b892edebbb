/*
 * Shows a progress dialog while NPRs are downloaded through StockListMgr, then reports the outcome
 * and moves on to the ViewPO form. On load it starts a threading timer that cycles through the
 * frames of an embedded strip bitmap, starts the download, and enables a UI timer that polls for
 * the result every 500 ms. When the result is complete, the polling handler takes WebMethMutex,
 * stops the animation, and then closes, shows an error, opens ViewPO, or lists failed and
 * undeleted files behind Continue and Exit buttons. Draw and Dispose both lock the form, and a
 * null m_AniTimer tells Draw that the animation has stopped.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using StockTaker.Common.UI;

namespace StockTaker
{
    public partial class DownloadNPRsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// In milliseconds; used both as the animation frame period and as the polling interval of
        /// tmrWebMethMonitor.
        /// </summary>
        private const int k_TimerInterval   = 500;
        /// <summary>
        /// The animation bitmap is a horizontal strip of this many equal frames, so its width
        /// divided by this count gives one frame's width.
        /// </summary>
        private const int k_NumAnimationCells = 4;

        private System.Drawing.Bitmap m_bmpAnim;
        /// <summary>
        /// Destination of one frame, also used as the clip region of m_Graphic so that drawing
        /// stays inside it.
        /// </summary>
        private System.Drawing.Rectangle m_AnimPos;
        /// <summary>
        /// Created from the form in Load; Draw returns early while it is still null.
        /// </summary>
        private System.Drawing.Graphics m_Graphic;
        /// <summary>
        /// Load gives this a colour key so that the colour of the bitmap's top-left pixel is drawn
        /// as transparent.
        /// </summary>
        private System.Drawing.Imaging.ImageAttributes m_Attr;

        public DownloadNPRsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.cmdCancel.UpdateButtonStyle();
            this.cmdContinue.UpdateButtonStyle();
            this.cmdExit.UpdateButtonStyle();
            m_CurAnimCell = 0;
            m_Attr        = new ImageAttributes();
            m_bmpAnim     = null;
            m_AnimPos     = new Rectangle(0, 0, 0, 0);
            m_Graphic     = null;
        }

        #region Timer Methods

        /// <summary>
        /// Runs on a thread-pool thread from m_AniTimer, not on the UI thread. Each call advances
        /// one frame and copies that slice of the strip. Example: a 400-pixel-wide strip gives
        /// 100-pixel frames, and cell 2 is copied from x = 200.
        /// </summary>
        private void Draw(object state)
        {
            
            if (m_Graphic == null)
            {
                return;
            }

            lock (this)
            {
                // A frame still due when the animation was stopped is not drawn
                if (m_AniTimer == null)
                {
                    return;
                }

                // The cell advances before drawing, so the first frame shown is cell 1 and the
                // sequence runs 1, 2, 3, 0, 1.
                m_CurAnimCell++;

                if (m_CurAnimCell >= k_NumAnimationCells)
                {
                    m_CurAnimCell = 0;
                }

                // Because of the clip set in Load, clearing only affects the frame rectangle.
                m_Graphic.Clear(Color.White);
                m_Graphic.DrawImage(m_bmpAnim, m_AnimPos,
                                   m_CurAnimCell * m_bmpAnim.Width / k_NumAnimationCells, 
                                   0,
                                   m_bmpAnim.Width / k_NumAnimationCells, 
                                   m_bmpAnim.Height,
                                   GraphicsUnit.Pixel, m_Attr);
            }
        }

        #endregion

        #region Event Handlers

        private void DownloadNPRsForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                m_bmpAnim = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.animation2.bmp"));
                // Centres one frame horizontally, and the shift by one halves the difference.
                // Example: a 240-pixel screen and a 160-pixel strip give a 40-pixel frame and X =
                // (240 - 40) >> 1 = 100.
                m_AnimPos.X = (Screen.PrimaryScreen.Bounds.Width - m_bmpAnim.Width / k_NumAnimationCells) >> 1;
                // Subtracting twice the frame height before halving puts the frame's bottom edge
                // at the screen's vertical centre.
                m_AnimPos.Y = (Screen.PrimaryScreen.Bounds.Height - m_bmpAnim.Height * 2) >> 1;
                m_AnimPos.Width = m_bmpAnim.Width / k_NumAnimationCells;
                m_AnimPos.Height = m_bmpAnim.Height;
                // Both bounds are the same pixel colour, so only that exact colour becomes
                // transparent.
                m_Attr.SetColorKey(m_bmpAnim.GetPixel(0, 0), m_bmpAnim.GetPixel(0, 0));
                m_Graphic = this.CreateGraphics();
                m_Graphic.Clip = new Region(m_AnimPos);

                TimerCallback timerCb = new TimerCallback(this.Draw);
                // Both the due time and the period are k_TimerInterval, so the first frame appears
                // after 500 ms and a new one follows every 500 ms.
                m_AniTimer = new System.Threading.Timer(timerCb, null, k_TimerInterval, k_TimerInterval);
                // The monitor enabled below does nothing until StockListMgr.AscynResult is
                // non-null and completed.
                StockListMgr.Instance.DownloadNPRs();
                tmrWebMethMonitor.Interval = k_TimerInterval;
                tmrWebMethMonitor.Enabled = true;
            }
            catch (Exception ex)
            {
                // Any exception during setup stops both timers, shows the localized prefix
                // followed by the exception text, and closes the form.
                if (m_AniTimer != null)
                {
                    m_AniTimer.Dispose();
                }
                tmrWebMethMonitor.Enabled = false;
                MessageBox.Show(ResMgr.Instance.GetString("DlNPRsFrmLoadErr") + ex.Message, "Form Load Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                this.Close();
            }
        }

        /// <summary>
        /// Aborts the pending call while holding WebMethMutex, then waits 100 ms and hides Cancel
        /// only if StockListMgr reports WebMethCanceled. Once AscynResult has been cleared by the
        /// tick handler, this does nothing.
        /// </summary>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            if (StockListMgr.Instance.AscynResult != null)
            {
                StockListMgr.Instance.WebMethMutex.WaitOne();
                StockListMgr.Instance.AscynResult.Abort();
                StockListMgr.Instance.WebMethMutex.ReleaseMutex();

                Thread.Sleep(100);
                if (StockListMgr.Instance.WebMethCanceled == true)
                {
                    this.cmdCancel.Visible = false;
                }
            }
        }
        
        /// <summary>
        /// Drops the downloaded line items and both file lists so that nothing from this download
        /// stays in StockListMgr.
        /// </summary>
        private void cmdExit_Click(object sender, System.EventArgs e)
        {
            StockListMgr.Instance.InvalidFiles = null;
            StockListMgr.Instance.UndeletedNPRs = null;
            StockListMgr.Instance.NPRLineItems = null;
            this.Close();
        }

        /// <summary>
        /// Opens ViewPO with the parsed line items still held by StockListMgr.
        /// </summary>
        private void cmdContinue_Click(object sender, System.EventArgs e)
        {
            ViewPO viewPoForm = new ViewPO();
            viewPoForm.Show();
            this.Close();
        }

        /// <summary>
        /// Does nothing until AscynResult is set and reports IsCompleted; the body then runs once,
        /// because the timer is disabled first.
        /// </summary>
        private void tmrWebMethMonitor_Tick(object sender, System.EventArgs e)
        {
            if (StockListMgr.Instance.AscynResult != null && StockListMgr.Instance.AscynResult.IsCompleted == true)
            {
                try
                {
                    // Disabling the timer first stops later ticks from re-entering this handler
                    // while its message boxes pump messages.
                    tmrWebMethMonitor.Enabled = false;
                    Thread.Sleep(100);
                    StockListMgr.Instance.WebMethMutex.WaitOne();
                    // Clearing AscynResult under the mutex also turns cmdCancel_Click into a no-op
                    // from here on.
                    StockListMgr.Instance.AscynResult = null;

                    // On failure a cancel closes the form without a message, and any other failure
                    // is thrown so that the catch below shows it as a download failure.
                    if (StockListMgr.Instance.WebMethSuccess == false)
                    {
                        StockListMgr.Instance.InvalidFiles = null;
                        StockListMgr.Instance.NPRLineItems = null;

                        if (StockListMgr.Instance.WebMethCanceled == true)
                        {
                            if (m_AniTimer != null)
                            {
                                m_AniTimer.Dispose();
                                m_AniTimer = null;
                            }
                            this.Close();
                        }
                        else
                        {
                            throw new Exception(ErrorHandler.Instance.ErrorMessage);
                        }
                    }
                    else
                    {
                        
                        // From this point the download can no longer be cancelled.
                        this.cmdCancel.Enabled = false;

                        //if we didn't download any LIs and didn't get any invalid files, we downloaded 0 NPRs
                        if (StockListMgr.Instance.NPRLineItems != null && StockListMgr.Instance.NPRLineItems.Length == 0 && StockListMgr.Instance.InvalidFiles != null && StockListMgr.Instance.InvalidFiles.Length == 0) 
                        {
                            //No PO's found
                            if (m_AniTimer != null)
                            {
                                m_AniTimer.Dispose();
                                m_AniTimer = null;
                            }
                            MessageBox.Show(ResMgr.Instance.GetString("DlNPRsFrmNoData"), "No NPR Data Found");
                            this.Close();
                        }
                        else
                        {
                            // to prevent flickering the text box - we write to the dialog box first
                            // then we display all the information at once.
                            this.lblDownloadNPRDialog.Text  = "Processing Downloaded NPRs";

                            // we need to process the NPR before checking if there were any files that
                            // couldn't be processed
                            StockListMgr.Instance.ParseNPRDataSet();

                            // The animation stops only after parsing, so it keeps running during
                            // ParseNPRDataSet.
                            if (m_AniTimer != null)
                            {
                                m_AniTimer.Dispose();
                                m_AniTimer = null;
                            }

                            // Failed files are listed first, then undeleted NPRs by file name
                            // only, each on its own line after "- ".
                            if (StockListMgr.Instance.InvalidFiles != null && StockListMgr.Instance.InvalidFiles.Length > 0)
                            {
                                this.txtDialog.Text = this.txtDialog.Text + ResMgr.Instance.GetString("DlNPRsFrmFilesFailedProcessing");
                                foreach (string badFile in StockListMgr.Instance.InvalidFiles)
                                {
                                    this.txtDialog.Text = this.txtDialog.Text + "\r\n- " + badFile;
                                }
                            }

                            if (StockListMgr.Instance.UndeletedNPRs != null && StockListMgr.Instance.UndeletedNPRs.Length > 0)
                            {
                                this.txtDialog.Text = this.txtDialog.Text + ResMgr.Instance.GetString("DlNPRsFrmUndeletedNPRs");
                                foreach (string file in StockListMgr.Instance.UndeletedNPRs)
                                {
                                    this.txtDialog.Text = this.txtDialog.Text + "\r\n- " + Path.GetFileName(file);
                                }
                            }

                            // Goes straight to ViewPO only when both lists are empty; otherwise
                            // the user reads the messages and chooses Continue or Exit.
                            if ((StockListMgr.Instance.UndeletedNPRs == null || StockListMgr.Instance.UndeletedNPRs.Length == 0) && (StockListMgr.Instance.InvalidFiles == null || StockListMgr.Instance.InvalidFiles.Length == 0))
                            {
                                // display main view
                                ViewPO viewPoForm = new ViewPO();
                                viewPoForm.Show();
                                this.Close();
                            }
                            else
                            {
                                // The lists are cleared once their text has been copied into
                                // txtDialog.
                                StockListMgr.Instance.UndeletedNPRs = null;
                                StockListMgr.Instance.InvalidFiles = null;
                                
                                //show options
                                this.txtDialog.Visible = true;
                                this.cmdExit.Visible = true;
                                this.cmdContinue.Visible = true;
                                this.cmdCancel.Visible = false;
                            }
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    // Also catches the exception thrown above for a failure that was not a cancel.
                    if (m_AniTimer != null)
                    {
                        m_AniTimer.Dispose();
                        m_AniTimer = null;
                    }
                    MessageBox.Show(ResMgr.Instance.GetString("DlNPRsFrmDownloadErr") + ex.Message, "Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    this.Close();
                }
                finally
                {
                    // ReleaseMutex throws when this thread does not hold the mutex, so that error
                    // is ignored here.
                    try
                    {
                        StockListMgr.Instance.WebMethMutex.ReleaseMutex();
                    }
                    catch{}
                    

                }
            }
        }




        #endregion

        private void DownloadNPRsForm_Activated(object sender, EventArgs e)
        {
            // On every activation, finds this form's own window by its title and calls
            // SHFullScreen on it with HIDE_START.
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }


    }
}
