/*
 * Runs the main screen of the stock receiving app on a Windows CE device. On load it applies kiosk
 * and startup settings, shows the date and facility name, and makes sure an NPR_Data folder exists
 * beside the executable. If any of that fails, it reports the error and closes. Each activation
 * hides the taskbar and the soft input panel button, and Exit puts that button back. In kiosk mode
 * Exit also requires an OK from AuthForm. The Start button and the health facility download need
 * NetworkMgr.Connected. ApplicationInitialisation runs at load and again after the Settings
 * dialog, so kiosk mode changes take effect without a restart.
 */
namespace StockTaker
{
    using System;
    using System.IO;
    using System.Text;
    using System.Drawing;
    using System.Data;
    using System.Windows.Forms;
    using System.Reflection;
    using StockTaker.Common;
    using System.Runtime.InteropServices;
    using StockTaker.Common.UI;

    public class ReceiverMain : StockTaker.HKeyForm
    {
        /// <summary>
        /// dwState value passed to SHFullScreen in ReceiverMain_Activated to hide the start bar for
        /// this window.
        /// </summary>
        public const int HIDE_START = 0x20;
        private const int k_TimerInterval = 500;
        private const int k_NumAnimationCells = 4;
        private const int k_MaxLength = 0xff;
        /// <summary>
        /// Rectangle that mnuItmExit_Click restores the MS_SIPBUTTON window to, after
        /// ReceiverMain_Activated shrank it to zero size at the origin.
        /// </summary>
        public const int SIP_ICON_HEIGHT = 24;
        public const int SIP_ICON_WIDTH = 36;
        public const int SIP_ICON_LEFT = 204;
        public const int SIP_ICON_TOP = 295;
        private const int SHDB_SHOW = 1;
        private const int SHDB_HIDE = 2;
        private System.Windows.Forms.PictureBox pbxStockTakerLogo;
        private System.Windows.Forms.MainMenu mnuMain;
        private System.Windows.Forms.MenuItem mnuItmTop;
        private System.Windows.Forms.MenuItem mnuItmHelp;
        private System.Windows.Forms.MenuItem mnuStockTake;
        private System.Windows.Forms.Label lblDialog;
        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.MenuItem mnuItemStStart;
        private STButton cmdStart; 
        private System.Windows.Forms.MenuItem mnuItmSettings;
        private System.Windows.Forms.MenuItem mnuItmHf;
        private System.Windows.Forms.MenuItem mnuItmExit;
        private System.Windows.Forms.Timer tmrWebMethMonitor; 

        [DllImport("aygshell.dll", EntryPoint="SHFullScreen")]
        public static extern bool SHFullScreen(IntPtr hWnd, int dwState);

        [DllImport("aygshell.dll", EntryPoint="SHDoneButton")]
        public static extern bool SHDoneButton(IntPtr hWnd, int dwState);

        [DllImport("coredll.dll", EntryPoint="FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("CoreDll.dll", EntryPoint="GetModuleFileName")]
        private static extern int CE_GetModuleFileName(IntPtr hModule, StringBuilder moduleName, int cch);

        /// <summary>
        /// With NOTIFICATION_EVENT_NONE this removes every event registration for the given
        /// application path; with a real event id it registers the application to launch on that
        /// event.
        /// </summary>
        [DllImport("CoreDll.dll", EntryPoint="CeRunAppAtEvent")]
        public static extern bool CeRunAppAtEvent(string szAppPath, int eventId);

        [DllImport("CoreDll.dll", EntryPoint="SHGetSpecialFolderPath")]
        private static extern bool SHGetSpecialFolderPath(int hwndOwner, string szPath, int folderType, bool fCreate);

        /// <summary>
        /// Creates a shortcut file at the first path that points at the second; used to put the app
        /// in the startup folder.
        /// </summary>
        [DllImport("CoreDll.dll", EntryPoint="SHCreateShortcut")]
        public static extern bool SHCreateShortcut(string szShortPath, string szAppPath);

        [DllImport("CoreDll.dll", EntryPoint="MoveWindow")]
        public static extern bool MoveWindow( IntPtr hwndOwner , int x , int y , int width , int height );
        
        /// <summary>
        /// Builds the controls and two menus. Menu holds Exit, Settings, Health Facility and Help,
        /// and StockTaker holds Start. It also wires the Load, Activated and Deactivate handlers.
        /// cmdStart is bracketed by BeginInit and EndInit so its many properties are applied as one
        /// batch.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReceiverMain));
            this.pbxStockTakerLogo = new System.Windows.Forms.PictureBox();
            this.tmrWebMethMonitor = new System.Windows.Forms.Timer();
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.mnuItmTop = new System.Windows.Forms.MenuItem();
            this.mnuItmExit = new System.Windows.Forms.MenuItem();
            this.mnuItmSettings = new System.Windows.Forms.MenuItem();
            this.mnuItmHf = new System.Windows.Forms.MenuItem();
            this.mnuItmHelp = new System.Windows.Forms.MenuItem();
            this.mnuStockTake = new System.Windows.Forms.MenuItem();
            this.mnuItemStStart = new System.Windows.Forms.MenuItem();
            this.lblDialog = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.cmdStart = new StockTaker.Common.UI.STButton();

            ((System.ComponentModel.ISupportInitialize)(this.cmdStart)).BeginInit();
           this.SuspendLayout();

            // 
            // pbxStockTakerLogo
            // 

            this.pbxStockTakerLogo.Image = ((System.Drawing.Image)(resources.GetObject("pbxStockTakerLogo.Image")));
            this.pbxStockTakerLogo.Location = new System.Drawing.Point(5, 1);
            this.pbxStockTakerLogo.Name = "pbxStockTakerLogo";
            this.pbxStockTakerLogo.Size = new System.Drawing.Size(230, 104);
            // 
            // mnuMain
            // 
            
            this.mnuMain.MenuItems.Add(this.mnuItmTop);
            this.mnuMain.MenuItems.Add(this.mnuStockTake);
            // 
            // mnuItmTop
            // 
            this.mnuItmTop.MenuItems.Add(this.mnuItmExit);
            this.mnuItmTop.MenuItems.Add(this.mnuItmSettings);
            this.mnuItmTop.MenuItems.Add(this.mnuItmHf);
            this.mnuItmTop.MenuItems.Add(this.mnuItmHelp);
            this.mnuItmTop.Text = "Menu";
            // 
            // mnuItmExit
            // 
            this.mnuItmExit.Text = "Exit";
            this.mnuItmExit.Click += new System.EventHandler(this.mnuItmExit_Click);
            // 
            // mnuItmSettings
            // 
            this.mnuItmSettings.Text = "Settings";
            this.mnuItmSettings.Click += new System.EventHandler(this.mnuItmSettings_Click);
            // 
            // mnuItmHf
            // 
            this.mnuItmHf.Text = "Health Facility";
            this.mnuItmHf.Click += new System.EventHandler(this.mnuItmHf_Click);
            // 
            // mnuItmHelp
            // 
            this.mnuItmHelp.Text = "Help";
            this.mnuItmHelp.Click += new System.EventHandler(this.mnuItmHelp_Click);
            // 
            // mnuStockTake
            // 
            
            this.mnuStockTake.MenuItems.Add(this.mnuItemStStart);
            this.mnuStockTake.Text = "StockTaker";
            // 
            // mnuItemStStart
            // 
            this.mnuItemStStart.Text = "Start";
            this.mnuItemStStart.Click += new System.EventHandler(this.mnuItemStStart_Click);
            // 
            // lblDialog
            // 
            this.lblDialog.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblDialog.Location = new System.Drawing.Point(1, 144);
            this.lblDialog.Name = "lblDialog";
            this.lblDialog.Size = new System.Drawing.Size(232, 48);
            this.lblDialog.Text = "Connect to WIFI or cradle handheld to continue";
            this.lblDialog.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblDate
            // 
            this.lblDate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblDate.Location = new System.Drawing.Point(2, 128);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(230, 15);
            this.lblDate.TextAlign = ContentAlignment.TopCenter;

            // 
            // lblLocation
            // 
            this.lblLocation.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblLocation.Location = new System.Drawing.Point(2, 104);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(230, 24);
            this.lblLocation.TextAlign = ContentAlignment.TopCenter;
            // 
            // cmdStart
            //

            this.cmdStart.BackColor = Color.PowderBlue;
            this.cmdStart.BorderColor = Color.SteelBlue;
            this.cmdStart.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.Gradient;
            this.cmdStart.Checked = false;
            this.cmdStart.FocusedColor = Color.DimGray;
            this.cmdStart.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdStart.ForeColor = Color.White;
            this.cmdStart.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.BackwardDiagonal);
            this.cmdStart.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.BackwardDiagonal);
            this.cmdStart.ImageLocation = new Point(-1, -1);
            this.cmdStart.Location = new System.Drawing.Point(72, 216);
            this.cmdStart.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
            this.cmdStart.Name = "cmdStart";
            this.cmdStart.PressedBackColor = Color.PowderBlue;
            this.cmdStart.PressedBorderColor = Color.SteelBlue;
            this.cmdStart.Size = new System.Drawing.Size(88, 32);
             this.cmdStart.TabIndex = 3;
            this.cmdStart.TextDefault = "Start";
            this.cmdStart.TextLocation = new Point(-1, -1);
            this.cmdStart.VistaButtonInflate = new Size(-2, -2);
            this.cmdStart.Click += new EventHandler(cmdStart_Click);
            // 
            // ReceiverMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblDialog);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.cmdStart);
            this.Controls.Add(this.pbxStockTakerLogo);
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "ReceiverMain";
            this.Text = "StockReceiver";
            this.Deactivate += new System.EventHandler(this.ReceiverMain_Deactivate);
            this.Load += new System.EventHandler(this.ReceiverMain_Load);
            this.Activated += new System.EventHandler(this.ReceiverMain_Activated);
            
            ((System.ComponentModel.ISupportInitialize)(this.cmdStart)).EndInit();
            this.ResumeLayout(false);
            
        }

        protected override  void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        public ReceiverMain()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so the gradient, colour and border properties set
            // there are already on the button when its style is refreshed.
            cmdStart.UpdateButtonStyle();
        }

        /// <summary>
        /// Anything thrown by ApplicationInitialisation or by folder creation lands in the catch
        /// below. There it is shown as two resource strings followed by the exception message, and
        /// then the form closes.
        /// </summary>
        private void ReceiverMain_Load(object sender, System.EventArgs e)
        {
            string currentExeDir = string.Empty;
            string nprDir = string.Empty;

            StringBuilder stringBuilder;

            try
            {
                this.ApplicationInitialisation();

                // If the width is >= 480 show large logo
                if (this.Width >= 480)
                {
                    this.pbxStockTakerLogo.Location = new Point(10, 0);
                    this.pbxStockTakerLogo.Size = new Size(460, 176);
                    this.pbxStockTakerLogo.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().
                                                     GetManifestResourceStream("StockTaker.Graphics.StockReceiverLogo460x176.jpg"));
                }

                // Abbreviated month name, two-digit day and four-digit year, formatted with the
                // current culture.
                this.lblDate.Text = DateTime.Today.ToString("MMM dd, yyyy");
                this.lblLocation.Text = IniMgr.Instance.FacilityDescription;

                // Get npr folder path
                currentExeDir = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                // The folder path is taken from the assembly CodeBase URI, converted to a local
                // path, so NPR_Data always sits in the executable's own directory.
                nprDir = System.IO.Path.Combine(currentExeDir, "NPR_Data");

                // Create npr folder if does not exist
                if (!Directory.Exists(nprDir))
                {
                    try
                    {
                        Directory.CreateDirectory(nprDir);
                    }
                    catch
                    {
                        // Replaces the I/O error with a localised message, and that message is the
                        // Ex.Message shown by the outer catch.
                        throw new Exception(ResMgr.Instance.GetString("RecMnFrmNprFldrCreateErr"));
                    }
                }

            }
            catch (Exception Ex)
            {
                stringBuilder = new StringBuilder();
                stringBuilder.Append(ResMgr.Instance.GetString("RecMnFrmLoadException"));
                stringBuilder.Append(ResMgr.Instance.GetString("StSupport"));
                stringBuilder.Append(Ex.Message);

                MessageBox.Show(stringBuilder.ToString(), "Error", MessageBoxButtons.OK,
                                MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                this.Close();
            }

        }

        /// <summary>
        /// Enables the StockTaker menu from the configured components, then makes the startup
        /// shortcut and wake-up launch registration match IniMgr.Instance.KioskMode. Any failure is
        /// passed on to the caller. Load closes the form on failure, while the Settings handler
        /// only shows a message.
        /// </summary>
        private void ApplicationInitialisation()
        {
            string startupDir = string.Empty;
            string appDir = string.Empty;
            string currentExeDir = string.Empty;

            try
            {
                if (IniMgr.Instance.Components.Contains(ComponentType.STOCKTAKER))
                {
                    this.mnuStockTake.Enabled = true;
                }
                else
                {
                    this.mnuStockTake.Enabled = false;
                }

                // Form the key and app path
                startupDir = System.IO.Path.Combine(IniMgr.START_UP_PATH, IniMgr.LINK_NAME);
                currentExeDir = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                appDir = System.IO.Path.Combine(currentExeDir, IniMgr.EXECUTABLE_NAME);

                // Insert quotes
                appDir = appDir.Insert(0, "\"");
                // The path becomes "\dir\app.exe" with surrounding quotes, and that quoted form is
                // used both as the shortcut target and in the CeRunAppAtEvent calls.
                appDir = appDir.Insert(appDir.Length, "\"");

                if (IniMgr.Instance.KioskMode)
                {
                    if (!System.IO.File.Exists(startupDir))
                    {
                        if (!SHCreateShortcut(startupDir, appDir))
                        {
                            // Raised without a message, so Load shows the default exception text
                            // after its resource strings.
                            throw new Exception();
                        }
                    }

                    // Clearing every registration first means repeated calls, such as after each
                    // Settings dialog, leave exactly one wake-up registration rather than piling
                    // them up.
                    if (!CeRunAppAtEvent(appDir, MainForm.NOTIFICATION_EVENT_NONE))
                    {
                        throw new Exception(ResMgr.Instance.GetString("MainFrmKisokSetupErr"));
                    }

                    if (!CeRunAppAtEvent(appDir, MainForm.NOTIFICATION_EVENT_WAKEUP))
                    {
                        throw new Exception(ResMgr.Instance.GetString("MainFrmKisokSetupErr"));
                    }
                }
                else
                {
                    // Remove the shortcut
                    if (System.IO.File.Exists(startupDir))
                    {
                        // Deleting the startup shortcut and then only clearing registrations means
                        // that outside kiosk mode the app is launched neither at startup nor on
                        // wake-up.
                        System.IO.File.Delete(startupDir);
                    }

                    if (!CeRunAppAtEvent(appDir, MainForm.NOTIFICATION_EVENT_NONE))
                    {
                        throw new Exception(ResMgr.Instance.GetString("MainFrmKisokSetupErr"));
                    }

                }

            }
            catch (Exception Ex)
            {
                throw Ex;
            }

        }

        private void mnuItemStStart_Click(object sender, System.EventArgs e)
        {
            // Opens MainForm on top of this one only when the receiver is the configured start
            // component; otherwise this form closes instead.
            if (IniMgr.Instance.StartComponent == ComponentType.STOCKRECEIVER)
            {
                MainForm mainForm = new MainForm();
                mainForm.Show();
            }
            else
            {
                this.Close();
            }
        }

        private void cmdStart_Click(object sender, System.EventArgs e)
        {
            // Without a connection a message is shown and DownloadUsersForm is never created.
            if (!NetworkMgr.Connected)
            {
                MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable", MessageBoxButtons.OK,
                                MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                return;
            }

           DownloadUsersForm objForm = new DownloadUsersForm();
           objForm.Show();
        }

      
        /// <summary>
        /// Runs whenever this form regains focus, including after a child form closes. It clears
        /// CurrentSRUser, hides the taskbar and the input panel button, and refreshes the facility
        /// name. The name is only refreshed when it is non-empty, so the text set at load is not
        /// blanked.
        /// </summary>
        private void ReceiverMain_Activated(object sender, System.EventArgs e)
        {
            //Hide Task bar.
            ReceiverMain.SHFullScreen(ReceiverMain.FindWindow(null, this.Text), ReceiverMain.HIDE_START);

            // Move Keyboard button out of the way
            StockListMgr.Instance.CurrentSRUser = null;
           // Moving the input panel button to size 0x0 at 0,0 hides it while this screen is
           // active.
           ReceiverMain.MoveWindow( ReceiverMain.FindWindow("MS_SIPBUTTON", null), 0, 0, 0, 0);
            ReceiverMain.SHFullScreen(ReceiverMain.FindWindow(null, this.Text), ReceiverMain.HIDE_START);
            if (IniMgr.Instance.FacilityDescription != string.Empty)
            {
                this.lblLocation.Text = IniMgr.Instance.FacilityDescription;
            }
        }

        /// <summary>
        /// The dialog is modal, so ApplicationInitialisation runs only after it closes, picking up
        /// any changed kiosk or component settings. Failures here are reported but, unlike at load,
        /// leave the form open.
        /// </summary>
        private void mnuItmSettings_Click(object sender, System.EventArgs e)
        {
            SettingsForm objSettings = new SettingsForm(string.Empty, false);
            objSettings.ShowDialog();
            objSettings.Dispose();
            try
            {
                this.ApplicationInitialisation();
            }
            catch
            {
                MessageBox.Show(ResMgr.Instance.GetString("MainFrmKisokSetupErr"), "Setup Error", MessageBoxButtons.OK,
                                MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// The facility download form is shown without a modal wait and only when a connection
        /// exists; otherwise a message is shown.
        /// </summary>
        private void mnuItmHf_Click(object sender, System.EventArgs e)
        {
            if (NetworkMgr.Connected)
            {
                DnldFacilityDetailsForm objForm = new DnldFacilityDetailsForm();
                objForm.Show();
            }
            else
            {
                MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable", MessageBoxButtons.OK,
                                MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// The input panel button is restored before the kiosk check, so it is visible while
        /// AuthForm is up. In kiosk mode the form closes only if AuthForm returns OK; otherwise it
        /// closes at once.
        /// </summary>
        private void mnuItmExit_Click(object sender, System.EventArgs e)
        {
            DialogResult dialogResult = DialogResult.Cancel;

            ReceiverMain.MoveWindow( ReceiverMain.FindWindow("MS_SIPBUTTON", null), SIP_ICON_LEFT, SIP_ICON_TOP, SIP_ICON_WIDTH, SIP_ICON_HEIGHT);
              

            if (IniMgr.Instance.KioskMode)
            {
                AuthForm authForm = new AuthForm(string.Empty);

                dialogResult = authForm.ShowDialog();
                authForm.Dispose();
    
                if (dialogResult == DialogResult.OK)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Help is shown without a modal wait, so this form stays usable underneath it.
        /// </summary>
        private void mnuItmHelp_Click(object sender, System.EventArgs e)
        {
            ReceiverHelp frmHelp = new ReceiverHelp();
            frmHelp.Show();
           
        }

        private void ReceiverMain_Deactivate(object sender, System.EventArgs e)
        {
        }

    }

    
    
}
