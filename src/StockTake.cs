/*
 * Two handheld screens and two small helper types for choosing stock lists and downloading them.
 * SelectInventoryForm lists the mnemonics in StockListMgr.Instance.SLFsAvailable that are not
 * already queued. The user checks rows by tapping, with Select All and Deselect All, or by barcode
 * scan; Download then groups the checked rows by file into StockListMgr.Instance.SLFsToDownload
 * and opens DnldInventoriesForm. DnldScheduleForm uses a timer to poll a chain of asynchronous
 * StockListMgr calls: each schedule id in turn, then mnemonic verification, then each queued file,
 * taking WebMethMutex while it reads the shared results. ListBoxItem pairs a display string with a
 * value, and KeyboardControlEventArgs carries one string.
 */
namespace StockTaker
{
    using System;
    using System.Xml.Serialization;
    using System.IO;
    using System.Data;
    using System.Collections;
    using System.Data.Common;
    using System.Drawing;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using System.Text;
    using Device;
    using System.Threading;
    using Microsoft.WindowsCE.Forms;

    ///
    /// Summary description for SelectInventoryForm.
    ///
    public class SelectInventoryForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Taken from DeviceFacade in Load and may be null; every use checks for null, and Closing
        /// disposes it.
        /// </summary>
        private StockTaker.Device.BarcodeScanner barcodeScanner;
        private StockTaker.Common.UI.STButton   cmdDownload;
        private System.Windows.Forms.Label      lblTitle;
        private System.Windows.Forms.ListView   lvwMnemonics;
        private StockTaker.Common.UI.STButton   cmdCancel;
        private StockTaker.Common.UI.STButton SelectAllBtn;
        private StockTaker.Common.UI.STButton DeselectAllBtn;
        /// <summary>
        /// Read only by cmdCancel_Click; DnldScheduleResults is the one value that reopens another
        /// screen.
        /// </summary>
        private FormType m_PreviousForm;

        // Required by the Compact Framework
        private void InitializeComponent() {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lvwMnemonics = new System.Windows.Forms.ListView();
            this.cmdDownload = new StockTaker.Common.UI.STButton();
            this.cmdCancel = new StockTaker.Common.UI.STButton();
            this.SelectAllBtn = new StockTaker.Common.UI.STButton();
            this.DeselectAllBtn = new StockTaker.Common.UI.STButton();
            ((System.ComponentModel.ISupportInitialize)(this.SelectAllBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeselectAllBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDownload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
            this.SuspendLayout();
            // SelectAllBtn
            // 
            this.SelectAllBtn.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.SelectAllBtn.Location = new System.Drawing.Point(5, 41);
            this.SelectAllBtn.Name = "SelectAllBtn";
            this.SelectAllBtn.Size = new System.Drawing.Size(99, 25);
            this.SelectAllBtn.TabIndex = 4;
            this.SelectAllBtn.TextDefault = "Select All";
            this.SelectAllBtn.Click += new System.EventHandler(this.SelectAllBtn_Click);
            // 
            // DeselectAllBtn
            // 
            this.DeselectAllBtn.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.DeselectAllBtn.Location = new System.Drawing.Point(136, 41);
            this.DeselectAllBtn.Name = "deselectAllBtn";
            this.DeselectAllBtn.Size = new System.Drawing.Size(95, 25);
            this.DeselectAllBtn.TabIndex = 6;
            this.DeselectAllBtn.TextDefault = "Deselect All";
            this.DeselectAllBtn.Click += new System.EventHandler(this.deselectAllBtn_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(8, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(224, 20);
            this.lblTitle.Text = "Available Stock Lists";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lvwMnemonics
            // 
            this.lvwMnemonics.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwMnemonics.Location = new System.Drawing.Point(5, 73);
            this.lvwMnemonics.Name = "lvwMnemonics";
            this.lvwMnemonics.Size = new System.Drawing.Size(230, 168);
            this.lvwMnemonics.TabIndex = 2;
            // 
            // cmdDownload
            // 
            this.cmdDownload.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdDownload.Location = new System.Drawing.Point(8, 248);
            this.cmdDownload.Name = "cmdDownload";
            this.cmdDownload.Size = new System.Drawing.Size(96, 32);
            this.cmdDownload.TabIndex = 1;
            this.cmdDownload.TextDefault = "Download";
            this.cmdDownload.Click += new System.EventHandler(this.cmdDownload_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdCancel.Location = new System.Drawing.Point(136, 248);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(96, 32);
            this.cmdCancel.TabIndex = 0;
            this.cmdCancel.TextDefault = "Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // SelectInventoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.DeselectAllBtn);
            this.Controls.Add(this.SelectAllBtn);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdDownload);
            this.Controls.Add(this.lvwMnemonics);
            this.Controls.Add(this.lblTitle);
            this.Name = "SelectInventoryForm";
            this.Text = "StockTaker";
            this.Load += new System.EventHandler(this.SelectInventoryForm_Load);
            this.Activated += new System.EventHandler(this.SelectInventoryForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SelectInventoryForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.SelectAllBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeselectAllBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDownload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }
        /// <summary>
        /// The buttons are created in InitializeComponent, so styling them has to come after that
        /// call.
        /// </summary>
        public SelectInventoryForm(FormType prevForm)
        {
            InitializeComponent();
            cmdCancel.UpdateButtonStyle();
            cmdDownload.UpdateButtonStyle();
            this.m_PreviousForm = prevForm;
        }
        private void SelectInventoryForm_Load(object sender, System.EventArgs e)
        {
            ListViewItem lviItem = null;
            this.lvwMnemonics.View = View.Details;
            this.lvwMnemonics.CheckBoxes = true;
            this.lvwMnemonics.FullRowSelect = true;
            // Doubles both visible column widths on a 480-pixel-wide form, for example the
            // Mnemonic column goes from 102 to 204; at scale 1 the columns total 215 of the list's
            // 230 pixels.
            int scale = 1;
            if (this.Width == 480)
                scale = 2;
            if (StockListMgr.Instance.SLFsAvailable.Count > 0)
            {
                lvwMnemonics.Columns.Add("Mnemonic", -2, HorizontalAlignment.Center);
                lvwMnemonics.Columns[0].Width = 102 * scale;
                lvwMnemonics.Columns.Add("File Name", -2, HorizontalAlignment.Center);
                lvwMnemonics.Columns[1].Width = 113 * scale;
                // This zero-width column holds each row's offset out of sight; cmdDownload_Click
                // reads it back from SubItems[2] with Convert.ToInt64.
                lvwMnemonics.Columns.Add("", 0, HorizontalAlignment.Left);
                lvwMnemonics.Columns[2].Width = 0;
                // Adds one row for each mnemonic reference of each available file, skipping
                // mnemonics for which SLFsToDownload.Contains returns true. The same mnemonic in
                // two files gives two rows, which is what CheckForDuplicateMnems guards against.
                // Rows from one file stay next to each other, and the grouping in
                // cmdDownload_Click depends on that.
                for (int i = 0; i < StockListMgr.Instance.SLFsAvailable.Count; i++)
                {
                    for (int j = 0; j < StockListMgr.Instance.SLFsAvailable[i].MnemonicRefs.Count; j++)
                    {
                        if (!(StockListMgr.Instance.SLFsToDownload.Contains(StockListMgr.Instance.SLFsAvailable[i].MnemonicRefs[j].Mnemonic.Trim())))
                        {
                            lviItem = new ListViewItem(StockListMgr.Instance.SLFsAvailable[i].MnemonicRefs[j].Mnemonic.Trim());
                            lviItem.SubItems.Add(StockListMgr.Instance.SLFsAvailable[i].FileName);
                            lviItem.SubItems.Add(StockListMgr.Instance.SLFsAvailable[i].MnemonicRefs[j].Offset.ToString());
                            this.lvwMnemonics.Items.Add(lviItem);
                        }
                    }
                }
            }
            else
            {
                // With no files there is one full-width message column, no checkboxes and no
                // Download button, so nothing can be queued from an empty list.
                lvwMnemonics.Columns.Add("No Valid Stock List Files", -2, HorizontalAlignment.Center);
                lvwMnemonics.Columns[0].Width = lvwMnemonics.Width - 2;
                lvwMnemonics.CheckBoxes = false;
                cmdDownload.Hide();
                MessageBox.Show(ResMgr.Instance.GetString("SelInvFrmNoInvs"));
            }
            this.Refresh();

            // The scan handler is attached only after the rows exist, so every scan is matched
            // against the filled list.
            barcodeScanner = DeviceFacade.GetBarcodeScanner(this);
            if (barcodeScanner != null)
                barcodeScanner.BarcodeScan += new BarcodeScanner.BarcodeScanEventHandler(barcodeScanner_BarcodeScan);

        }

        /// <summary>
        /// Returns true on the first checked row whose text already appeared among earlier checked
        /// rows, and puts that text in szMnem; szMnem is untouched when it returns false. Unchecked
        /// rows are ignored. For example, checked rows A(file1), B(file1), A(file2) return true
        /// with "A".
        /// </summary>
        private bool CheckForDuplicateMnems(ref string szMnem) {
            ArrayList alCheckedMnems = new ArrayList();
            foreach(ListViewItem lviItem in lvwMnemonics.Items)
            {
                if(lviItem.Checked)
                {
                    if(alCheckedMnems.Contains(lviItem.Text))
                    {
                        szMnem = lviItem.Text;
                        return true;
                    }
                    else
                        alCheckedMnems.Add(lviItem.Text);
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the checked rows into per-file MnemRefPointCollections. A collection is flushed
        /// into SLFsToDownload each time the file name changes and once more after the loop.
        /// </summary>
        private void cmdDownload_Click(object sender, System.EventArgs e)
        {
            string szFile = "";
            string szMnem = "";
            int nIndex = 0;
            MnemRefPointCollection MnemRefPoints = new MnemRefPointCollection();
            try
            {
                // The duplicate check runs before the network check, so duplicates are reported
                // even when offline.
                if (CheckForDuplicateMnems(ref szMnem)) {
                    MessageBox.Show(ResMgr.Instance.GetString("SelInvFrmDupMnemsSelected") + szMnem, "Duplicate Mnemonics Selected", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }

                if (NetworkMgr.Connected == true)
                {
                    foreach(ListViewItem lviItem in lvwMnemonics.Items)
                    {
                        if(lviItem.Checked)
                        {
                            // A flush happens when a checked row's file differs from the previous
                            // checked row's file and points are pending. The points are appended
                            // to the existing entry found by IndexOf(file), or added as a new
                            // StockListFile, and a fresh collection is started. Trace for checked
                            // rows A(f1), B(f1), C(f2): at C the {A,B} group is flushed under f1,
                            // and {C} is flushed under f2 after the loop.
                            if ((lviItem.SubItems[1].Text != szFile) && (szFile.Length > 0) && (MnemRefPoints.Count > 0))
                            {
                                nIndex = StockListMgr.Instance.SLFsToDownload.IndexOf(szFile);
                                if (nIndex > -1)
                                {
                                    StockListMgr.Instance.SLFsToDownload[nIndex].MnemonicRefs.Add(MnemRefPoints);
                                }
                                else
                                {
                                    StockListMgr.Instance.SLFsToDownload.Add(new StockListFile(szFile, MnemRefPoints));
                                }
                                MnemRefPoints = new MnemRefPointCollection();
                            }
                            // Skips a mnemonic that is already pending or already queued. szFile
                            // is still updated below, so the row still counts as a selection.
                            if((!(MnemRefPoints.Contains(lviItem.Text))) && 
                                (!(StockListMgr.Instance.SLFsToDownload.Contains(lviItem.Text))))
                            {
                                MnemRefPoints.Add(new MnemonicRefPoint(lviItem.Text, Convert.ToInt64(lviItem.SubItems[2].Text)));
                            }
                            szFile = lviItem.SubItems[1].Text;
                        }
                    }
                    // szFile is non-empty exactly when at least one row was checked; the last
                    // pending group is flushed here in the same way as inside the loop.
                    if ((szFile.Length > 0))
                    {
                        nIndex = StockListMgr.Instance.SLFsToDownload.IndexOf(szFile);
                        if (nIndex > -1)
                        {
                            StockListMgr.Instance.SLFsToDownload[nIndex].MnemonicRefs.Add(MnemRefPoints);
                        }
                        else
                        {
                            StockListMgr.Instance.SLFsToDownload.Add(new StockListFile(szFile, MnemRefPoints));
                            MnemRefPoints = new MnemRefPointCollection();
                        }
                        // This form closes before the download form opens;
                        // FormType.SelectInventory tells DnldInventoriesForm where it was opened
                        // from.
                        this.Close();
                        Form downloadInventoryForm = new DnldInventoriesForm(FormType.SelectInventory);
                        downloadInventoryForm.Show();
                    }
                    else
                    {
                        MessageBox.Show(ResMgr.Instance.GetString("SelInvFrmNoInvSelected"), "Select Stock Lists", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                // Any failure while grouping or queuing is reported and closes the form. Entries
                // already added to SLFsToDownload are not removed here.
                MessageBox.Show(ResMgr.Instance.GetString("SelInvFrmDwldPrepError") + ex.Message, "Preparing to Download", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                this.Close();
            }
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Closes in every case, but shows another screen only when the form was opened from
            // DnldScheduleResults.
            this.Close();
            switch (this.m_PreviousForm)
            {
                case FormType.DnldScheduleResults:
                    DnLdScheduleResultsForm frmScheduleResult = new DnLdScheduleResultsForm();
                    frmScheduleResult.Show();
                    break;
            }
        }
        private void SelectInventoryForm_Activated(object sender, System.EventArgs e)
        {
            // Each activation looks up this window by its title and hides the Start button.
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }
        private void SelectAllBtn_Click(object sender, System.EventArgs e)
        {
            // Checking every row can include the same mnemonic from several files;
            // cmdDownload_Click will then reject the selection as duplicates.
            foreach (ListViewItem lviItem in lvwMnemonics.Items)
                lviItem.Checked = true;
        }

        private void deselectAllBtn_Click(object sender, System.EventArgs e)
        {
            foreach (ListViewItem lviItem in lvwMnemonics.Items)
                lviItem.Checked = false;
        }

        // Event handler for barcode scans
        private void barcodeScanner_BarcodeScan(object sender, StockTaker.Device.BarcodeScannerEventArgs e)
        {
            // Any exception from matching a scan becomes a warning box, so it does not propagate
            // out of the scanner event.
            try
            {
                HandleScanData(e.Data);
            }
            catch(Exception ex)
            {
                StringBuilder sbMessage = new StringBuilder();
                sbMessage.Append(ResMgr.Instance.GetString("SelItmScanNofityErr"));
                sbMessage.Append(ResMgr.Instance.GetString("StSupport"));
                sbMessage.Append("\r\n\r\n");
                sbMessage.Append(ex.Message);
                MessageBox.Show(sbMessage.ToString(), "Scan Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Checks only the first row whose text equals the scan exactly (case-sensitive) and never
        /// unchecks a row. A mnemonic listed under two files has only its first row checked, and a
        /// scan that matches no row shows a message.
        /// </summary>
        private void HandleScanData(string scanData)
        {
            foreach (ListViewItem lviItem in lvwMnemonics.Items)
            {
                if (lviItem.Text.Equals(scanData))
                {
                    lviItem.Checked = true;
                    return;
                }
            }

            MessageBox.Show("Stock list named " + scanData + " could not be found");
        }

        private void SelectInventoryForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Releases the scanner when the form closes; Load attaches the scan handler only when
            // a scanner was returned.
            if (barcodeScanner != null)
                barcodeScanner.Dispose();
        }
    }
    /// <summary>
    /// A display and value string pair; ToString returns the display text, so list controls that
    /// call ToString show Display.
    /// </summary>
    public class ListBoxItem
    {
        /// <summary>
        /// These strings equal the two property names, so they can be passed where a member name is
        /// expected.
        /// </summary>
        public static readonly string DisplayName = "Display";
        public static readonly string ValueName = "Value";
        // Private members
        private string m_DisplayMember;
        private string m_ValueMember;

        // Properties
        public string Display
        {
            get {return m_DisplayMember;} 
            set {m_DisplayMember = value;}
        }

        public string Value
        {
            get {return m_ValueMember;} 
            set {m_ValueMember = value;}
        }


        // Ctors
        public ListBoxItem()
        {
            m_DisplayMember = string.Empty;
            m_ValueMember = string.Empty;
        }

        public ListBoxItem(string szDisplay)
        {
            m_DisplayMember = szDisplay;
            m_ValueMember = string.Empty;
        }

        public ListBoxItem(string szDisplay, string szValue)
        {
            m_ValueMember = szValue;
            m_DisplayMember = szDisplay;
        }

        public override string ToString()
        {
            return m_DisplayMember;
        }
    }
    /// <summary>
    /// Runs the download as three stages advanced by tmrLoadTimer_Tick, one step for each completed
    /// asynchronous call on StockListMgr.Instance.
    /// </summary>
    public class DnldScheduleForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Used both as the polling period and as the first argument to every DownloadSchedule
        /// call.
        /// </summary>
        private const int k_TimerInterval = 500;
        private const int k_NumAnimationCells = 4;
        private StockTaker.Common.UI.STButton   cmdCancel;
        private System.Windows.Forms.Label      lblTitle;
        private System.Windows.Forms.Timer      tmrLoadTimer;
        /// <summary>
        /// m_ScheduleIndex walks these ids during the DownloadSchedule stage.
        /// </summary>
        private long[] m_ScheduleIds;
        private DownloadStage m_CurrentDownloadStage;
        private int m_ScheduleIndex;
        /// <summary>
        /// Index of the next file in SLFsToDownload to request in the DownloadInventories stage.
        /// </summary>
        private int m_StockListIndex;
        private System.Windows.Forms.ProgressBar pbrDownloadProgress;

        // Required by the Compact Framework
        private void InitializeComponent() {
            this.cmdCancel = new StockTaker.Common.UI.STButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.tmrLoadTimer = new System.Windows.Forms.Timer();
            this.pbrDownloadProgress = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdCancel.Location = new System.Drawing.Point(85, 248);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(70, 32);
            this.cmdCancel.TabIndex = 2;
            this.cmdCancel.TextDefault = "Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(16, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(200, 48);
            this.lblTitle.Text = "Downloading Schedule(s)";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tmrLoadTimer
            // 
            this.tmrLoadTimer.Tick += new System.EventHandler(this.tmrLoadTimer_Tick);
            // 
            // pbrDownloadProgress
            // 
            this.pbrDownloadProgress.Location = new System.Drawing.Point(16, 112);
            this.pbrDownloadProgress.Name = "pbrDownloadProgress";
            this.pbrDownloadProgress.Size = new System.Drawing.Size(208, 20);
            // 
            // DnldScheduleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.pbrDownloadProgress);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.cmdCancel);
            this.Name = "DnldScheduleForm";
            this.Text = "StockTaker";
            this.Load += new System.EventHandler(this.DownloadScheduleForm_Load);
            this.Activated += new System.EventHandler(this.DnldScheduleForm_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Stages run in declared order; NumDownloadStages is 3, the number of stages before it.
        /// </summary>
        private enum DownloadStage
        {
            DownloadSchedule = 0,
            VerifySchedule,
            DownloadInventories,
            NumDownloadStages
        }


        /// <summary>
        /// The progress bar first counts schedules, one step per id. With an empty array, Load's
        /// m_ScheduleIds[0] throws, and its catch shows the error and closes the form.
        /// </summary>
        public DnldScheduleForm(long[] ids)
        {
            InitializeComponent();
            cmdCancel.UpdateButtonStyle();
            this.m_ScheduleIds = ids;
            this.m_CurrentDownloadStage = DownloadStage.DownloadSchedule;
            this.m_ScheduleIndex = 0;
            this.m_StockListIndex = 0;
            this.pbrDownloadProgress.Value = 0;
            this.pbrDownloadProgress.Maximum = ids.Length;
        }

        /// <summary>
        /// Starts the first schedule request and then enables polling; if starting fails, the timer
        /// stays off and the form closes.
        /// </summary>
        private void DownloadScheduleForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                StockListMgr.Instance.DownloadSchedule(k_TimerInterval, m_ScheduleIds[m_ScheduleIndex]);
                this.tmrLoadTimer.Interval = k_TimerInterval;
                this.tmrLoadTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                tmrLoadTimer.Enabled = false;
                MessageBox.Show(ResMgr.Instance.GetString("DlSchdFrmDwldInitError") + ex.Message, "Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                this.Close();
            }
        }

        private void cmdContinue_Click(object sender, System.EventArgs e)
        {
            this.Close();
            DnLdScheduleResultsForm frmScheduleResult = new DnLdScheduleResultsForm();
            frmScheduleResult.Show();
        }

        private void cmdExit_Click(object sender, System.EventArgs e)
        {
            StockListMgr.Instance.Reset();
            this.Close();
        }

        private void tmrLoadTimer_Tick(object sender, System.EventArgs e)
        {
            // Nothing happens until a call is pending and reports IsCompleted. AscynResult is
            // cleared under the mutex so a later tick cannot handle the same completion twice.
            if (StockListMgr.Instance.AscynResult != null)
            {
                if (StockListMgr.Instance.AscynResult.IsCompleted == true)
                {
                    try
                    {
                        StockListMgr.Instance.WebMethMutex.WaitOne();
                        StockListMgr.Instance.AscynResult = null;
                        // Failure path: the error is shown only if the call was not canceled. A
                        // cancel during the schedule stage reopens SelectScheduleFrom. In every
                        // failure case StockListMgr is reset and the form closes.
                        if (StockListMgr.Instance.WebMethSuccess == false)
                        {
                            tmrLoadTimer.Enabled = false;
                            if (!StockListMgr.Instance.WebMethCanceled)
                            {
                                MessageBox.Show(ResMgr.Instance.GetString("DlSchdFrmDwldErr") + ErrorHandler.Instance.ErrorMessage, "Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                if (m_CurrentDownloadStage == DownloadStage.DownloadSchedule)
                                {
                                    SelectScheduleFrom frmSelectSchedule = new SelectScheduleFrom();
                                    frmSelectSchedule.Show();
                                }
                            }
                            StockListMgr.Instance.Reset();
                            this.Close();
                            return;
                        }
                        switch (m_CurrentDownloadStage)
                        {
                            // Trace for ids {7, 9}: the first completion takes the index to 1 and
                            // requests 9. The next takes it to 2, which equals Length, so the
                            // stage becomes VerifySchedule and the mnemonic check starts.
                            case DownloadStage.DownloadSchedule:
                                        this.pbrDownloadProgress.Value+=1;
                                        m_ScheduleIndex++;
                                        if (m_ScheduleIndex < m_ScheduleIds.Length)
                                        {
                                            StockListMgr.Instance.DownloadSchedule(k_TimerInterval, m_ScheduleIds[m_ScheduleIndex]);
                                        }
                                        else
                                        {
                                            m_CurrentDownloadStage = DownloadStage.VerifySchedule;
                                            StockListMgr.Instance.DownloadInventoryMnemonics(false);
                            
                                        }
                                        break;
                            case DownloadStage.VerifySchedule:
                                        // If any mnemonics are still to download, or no files are
                                        // queued, the results form opens instead of the file
                                        // download.
                                        if (StockListMgr.Instance.MnemonicsToDownload.Count > 0 || StockListMgr.Instance.SLFsToDownload.Count == 0)
                                        {
                                            tmrLoadTimer.Enabled = false;
                                            this.Close();
                                            DnLdScheduleResultsForm frmScheduleResult = new DnLdScheduleResultsForm();
                                            frmScheduleResult.Show();
                                            break;
                                        }
                                        // The progress bar is reused to count files. File 0 is
                                        // requested and the index moves to 1, so each later
                                        // completion in DownloadInventories requests the next
                                        // file.
                                        m_CurrentDownloadStage = DownloadStage.DownloadInventories;
                                        this.pbrDownloadProgress.Maximum = StockListMgr.Instance.SLFsToDownload.Count;
                                        this.pbrDownloadProgress.Value = 0;
                                        this.lblTitle.Text = "Downloading Stock Lists";
                                        StockListMgr.Instance.DownloadStockList(m_StockListIndex);
                                        m_StockListIndex++;
                                        break;
                            // Trace for 3 files: completions raise progress to 1, 2 and then 3.
                            // The index reaches 3, which is not below Count, so the stage ends by
                            // clearing InvalidFiles and opening SelectCartForm.
                            case DownloadStage.DownloadInventories:
                                        this.pbrDownloadProgress.Value += 1;
                                        if (m_StockListIndex < StockListMgr.Instance.SLFsToDownload.Count)
                                        {
                                            StockListMgr.Instance.DownloadStockList(m_StockListIndex);
                                            m_StockListIndex++;
                                        }
                                        else
                                        {
                                            tmrLoadTimer.Enabled = false;
                                            StockListMgr.Instance.InvalidFiles = null;
                                            SelectCartForm frmSelectCart = new SelectCartForm();
                                            frmSelectCart.Show();
                                            this.Close();
                                        }
                                        break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors while handling a result stop polling, reset StockListMgr and
                        // close the form.
                        tmrLoadTimer.Enabled = false;
                        MessageBox.Show(ResMgr.Instance.GetString("DlSchdFrmDwldInitError") + ex.Message, "Download Failure", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        StockListMgr.Instance.Reset();
                        this.Close();
                    }
                    finally
                    {
                        try
                        {
                            // ReleaseMutex throws if this thread does not hold the mutex, for
                            // example when WaitOne was never reached, so the call is wrapped to
                            // keep the finally block from throwing.
                            StockListMgr.Instance.WebMethMutex.ReleaseMutex();
                        }
                        catch{}
                    }
                }
            }
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel acts only while a call is pending. In VerifySchedule and DownloadInventories
            // it pauses polling and asks for confirmation, with No as the default button.
            DialogResult userResponse = DialogResult.No;  
            if (StockListMgr.Instance.AscynResult != null)
            {
                if (m_CurrentDownloadStage == DownloadStage.VerifySchedule || m_CurrentDownloadStage == DownloadStage.DownloadInventories)
                {
                    tmrLoadTimer.Enabled = false;
                    userResponse = MessageBox.Show(ResMgr.Instance.GetString("DlInvsFrmConfirmDnldCancelation"), "Confirm Cancellation",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                    if (userResponse == DialogResult.Yes)
                    {
                        // After Yes, StockListMgr is reset while holding WebMethMutex, so the
                        // reset cannot overlap a tick that is handling a result; on No, polling
                        // resumes.
                        Thread.Sleep(100);
                        Mutex webMethMutex = StockListMgr.Instance.WebMethMutex;
                        webMethMutex.WaitOne();
                        StockListMgr.Instance.Reset();
                        webMethMutex.ReleaseMutex();
                        this.Close();
                    }
                    else
                    {
                        tmrLoadTimer.Enabled = true;                        
                    }
                    return;
                }
                // In the schedule stage the pending call is aborted under the mutex. If
                // WebMethCanceled is set after a short wait, Cancel is hidden, and the tick's
                // canceled branch later reopens SelectScheduleFrom.
                StockListMgr.Instance.WebMethMutex.WaitOne();
    	        StockListMgr.Instance.AscynResult.Abort();
                StockListMgr.Instance.WebMethMutex.ReleaseMutex();
                Thread.Sleep(100);
                if (StockListMgr.Instance.WebMethCanceled)
                {
                    this.cmdCancel.Visible = false;
                }
            }
        }

        private void DnldScheduleForm_Activated(object sender, System.EventArgs e)
        {
            // Same as in SelectInventoryForm: finds this window by its title and hides the Start
            // button on each activation.
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }
    }
}

namespace StockTaker.Device
{
    using System;

    /// <summary>
    /// Contains keyboard control event arguments
    /// </summary>
    public class KeyboardControlEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor; Data has no setter, so the payload cannot change after the
        /// event is raised.
        /// </summary>
        private string data;

        /// <summary>
        /// Constructor for KeyboardControlEventArgs class.
        /// </summary>
        /// <param name="data">Event data.</param>
        public KeyboardControlEventArgs(string data)
        {
            this.data   = data;
        }

        /// <summary>
        /// The event data.
        /// </summary>
        public string Data
        {
            get
            {
                return this.data;
            }
        }
    }
}
