/*
 * Downloads the stock lists in StockListMgr.Instance.SLFsToDownload one at a time, with a progress
 * bar and a Cancel button. Load starts the first download through StockListMgr, then a 500 ms
 * timer polls its AscynResult. On each completed call, the timer syncs on WebMethMutex and reads
 * WebMethSuccess and WebMethCanceled. On success it advances the bar and index and starts the next
 * list; after the last list it opens SelectCartForm. Failure, cancellation or an exception resets
 * StockListMgr and closes the form. All download state is shared through the StockListMgr
 * singleton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;

using System.Windows.Forms;
using System.Threading;


namespace StockTaker
{
    /// <summary>
    /// Download Inventories screen
    /// </summary>
    public class DnldInventoriesForm : System.Windows.Forms.Form
    {
        #region Constants

        /// <summary>
        /// Polling interval for the timer, in milliseconds.
        /// </summary>
        const int k_TimerInterval = 500;

        #endregion

        #region Private Variables

        private System.Windows.Forms.ProgressBar pbrDownloadProgress;
        private System.Windows.Forms.Label lblDownloadingInventories;
        private StockTaker.Common.UI.STButton cmdCancel;
        /// <summary>
        /// Index in SLFsToDownload of the list being downloaded, which also equals the number of
        /// lists already finished.
        /// </summary>
        private int m_StockListIndex;
        /// <summary>
        /// Polls the asynchronous download; it is stopped while the cancel prompt is open and
        /// before the form closes.
        /// </summary>
        private System.Windows.Forms.Timer tmrWebMethMonitor;

        //Used to return to the previous screen in the case of a cancel
        private FormType m_PreviousForm;

        #endregion

        #region Initialise Component

        /// <summary>
        /// Initialise the screen display
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdCancel = new StockTaker.Common.UI.STButton();
            this.pbrDownloadProgress = new System.Windows.Forms.ProgressBar();
            this.lblDownloadingInventories = new System.Windows.Forms.Label();
            this.tmrWebMethMonitor = new System.Windows.Forms.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdCancel.Location = new System.Drawing.Point(85, 248);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(70, 32);
            this.cmdCancel.TabIndex = 1;
            this.cmdCancel.TextDefault = "Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // pbrDownloadProgress
            // 
            this.pbrDownloadProgress.Location = new System.Drawing.Point(38, 125);
            this.pbrDownloadProgress.Name = "pbrDownloadProgress";
            this.pbrDownloadProgress.Size = new System.Drawing.Size(164, 20);
            // 
            // lblDownloadingInventories
            // 
            this.lblDownloadingInventories.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblDownloadingInventories.Location = new System.Drawing.Point(24, 16);
            this.lblDownloadingInventories.Name = "lblDownloadingInventories";
            this.lblDownloadingInventories.Size = new System.Drawing.Size(192, 48);
            this.lblDownloadingInventories.Text = "Downloading Stock Lists";
            this.lblDownloadingInventories.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tmrWebMethMonitor
            // 
            this.tmrWebMethMonitor.Tick += new System.EventHandler(this.timer_CallBack);
            // 
            // DnldInventoriesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.pbrDownloadProgress);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.lblDownloadingInventories);
            this.Name = "DnldInventoriesForm";
            this.Text = "StockTaker";
            this.Load += new System.EventHandler(this.DownloadInventoriesForm_Load);
            this.Activated += new System.EventHandler(this.DnldInventoriesForm_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Dispose
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DnldInventoriesForm(FormType prevForm)
        {

            InitializeComponent();

            //Used to update the STButtons' images
            this.cmdCancel.UpdateButtonStyle();

            m_StockListIndex = 0;

            //Set the progress bar
            this.pbrDownloadProgress.Value = 0;
            // The bar moves up by one per successful list, so with 3 lists it goes 0, 1, 2, 3 and
            // reaches Maximum on the last one.
            this.pbrDownloadProgress.Maximum = StockListMgr.Instance.SLFsToDownload.Count; ;

            // Used only when the first download fails to start, to reopen the screen the user came
            // from.
            m_PreviousForm = prevForm;

        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Form Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadInventoriesForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The first download starts before the timer is enabled, so the first tick already
                // has a call to watch.
                StockListMgr.Instance.DownloadStockList(m_StockListIndex);
                this.tmrWebMethMonitor.Interval = k_TimerInterval;
                this.tmrWebMethMonitor.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResMgr.Instance.GetString("DlInvsFrmDwldInitError") + ex.Message, 
                    "Initialisation Failure", MessageBoxButtons.OK, 
                    MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

                // Only these two previous screens are reopened; for any other FormType the form
                // simply closes.
                switch (m_PreviousForm)
                {
                    case FormType.DnldScheduleResults:
                        DnLdScheduleResultsForm prevForm = new DnLdScheduleResultsForm();
                        prevForm.Show();
                        break;
                    case FormType.SelectInventory:
                        SelectInventoryForm prevFormSLSel = new SelectInventoryForm(FormType.SelectDay);
                        prevFormSLSel.Show();
                        break;
                }
                this.Close();
            }
        }

        /// <summary>
        /// Cancels the download, after confirmation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult dlgRes = DialogResult.No;

            // Cancel acts only while a call is in progress; with no call or a finished one, the
            // button does nothing.
            if (StockListMgr.Instance.AscynResult != null && StockListMgr.Instance.AscynResult.IsCompleted == false)
            {
                // Polling is paused so that a tick cannot start the next list or close the form
                // while the confirmation box waits.
                this.tmrWebMethMonitor.Enabled = false;

                dlgRes = MessageBox.Show(ResMgr.Instance.GetString("DlInvsFrmConfirmDnldCancelation"),
                    "Confirm Cancellation", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);

                if (dlgRes == DialogResult.Yes)
                {
                    Thread.Sleep(100);
					// StockListMgr is reset only after this thread has acquired WebMethMutex.
					StockListMgr.Instance.WebMethMutex.WaitOne();
                    StockListMgr.Instance.Reset();
                    this.Close();
                }
                else
                {
                    // Answering No resumes polling where it left off.
                    this.tmrWebMethMonitor.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Moniotrs the download thread using a timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_CallBack(object sender, System.EventArgs e)
        {
            try
            {
                // Ticks with no call, or with one still running, do nothing.
                if (StockListMgr.Instance.AscynResult != null && StockListMgr.Instance.AscynResult.IsCompleted == true)
                {
                    Thread.Sleep(100);
					// Waiting for and at once releasing the mutex blocks until its holder lets go,
					// so the result flags are read after that point.
					StockListMgr.Instance.WebMethMutex.WaitOne();
					StockListMgr.Instance.WebMethMutex.ReleaseMutex();

                    // Cleared so that later ticks do not process this finished call again.
                    StockListMgr.Instance.AscynResult = null;

                    if (StockListMgr.Instance.WebMethSuccess == false)
                    {
                        this.tmrWebMethMonitor.Enabled = false;

                        // A cancelled call closes without a message; any other failure shows the
                        // ErrorHandler message first.
                        if (StockListMgr.Instance.WebMethCanceled)
                        {
                            StockListMgr.Instance.Reset();
                            this.Close();
                        }
                        
                        else
                        {
                            MessageBox.Show(ResMgr.Instance.GetString("DlInvsFrmDwldError") + ErrorHandler.Instance.ErrorMessage, "Download Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            StockListMgr.Instance.Reset();
                            this.Close();
                        }
                    }

                    else
                    {
                        this.pbrDownloadProgress.Value++;
                        m_StockListIndex += 1;

                        // Example: with 3 lists, after the third success the index is 3, which is
                        // not below 3, so the timer stops and SelectCartForm opens.
                        if (m_StockListIndex < StockListMgr.Instance.SLFsToDownload.Count)
                        {
                            StockListMgr.Instance.DownloadStockList(m_StockListIndex);
                        }

                        else
                        {
                            this.tmrWebMethMonitor.Enabled = false;

                            SelectCartForm nextForm = new SelectCartForm();
                            nextForm.Show();
                            this.Close();
                        }
                    }
                }
            }

            catch (Exception oEx)
            {
                // The timer is stopped before the message box so that no further ticks run behind
                // it.
                this.tmrWebMethMonitor.Enabled = false;
                MessageBox.Show(ResMgr.Instance.GetString("DlInvsFrmDwldError") + oEx.Message, "Download Failure",
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

                StockListMgr.Instance.Reset();
                this.Close();
            }
        }

        /// <summary>
        /// Form Activation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DnldInventoriesForm_Activated(object sender, System.EventArgs e)
        {
            //to fullscreen
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }

        #endregion
    }
}
