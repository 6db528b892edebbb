/*
 * Hosts the StockTaker entry point and its main screen. Main allows one running instance through a
 * named mutex and loads the settings, falling back to the settings form if they fail to load. It
 * then runs either this form or the receiver, depending on the configured default component. On
 * the form, the user chooses a transaction type and a schedule-based or list-based start. Before a
 * new transaction can begin, each start path and the facility menu check for finished data waiting
 * in the inventory folder, then for an incomplete transaction file. Those cases switch the form
 * into an upload or continue layout, and m_deleteState records which of the two is showing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices; 
using Resco.Controls;
using Resco.Controls.OutlookControls;
using StockTaker.Common.UI;
using System.Diagnostics;
using System.Reflection;

namespace StockTaker
{
	/// <summary>
	/// Main form of StockTaker.  StockTaker will determine whether a stock take is 
	/// waiting to be uploaded or has been partially completed, and lets the user 
	/// upload, continue, delete or start a new one.
	/// </summary>
	public class MainForm : HKeyForm
	{
		#region constants

		/// <summary>
		/// Windows CE event id passed to CeRunAppAtEvent so the executable is launched when the
		/// device wakes; used only in kiosk mode.
		/// </summary>
		public const int NOTIFICATION_EVENT_WAKEUP		= 11;
		/// <summary>
		/// Passing this id to CeRunAppAtEvent removes every event registration held for the given
		/// application path, so ApplicationInitialisation uses it to clear old registrations.
		/// </summary>
		public const int NOTIFICATION_EVENT_NONE		= 0;

		private const int k_TimerInterval				= 500;
		private const int k_NumAnimationCells			= 4;
		private const int k_MaxLength					= 255;

		/// <summary>
		/// Flag for SHFullScreen that hides the Start icon; MainForm_Activated applies it to this
		/// window each time it is activated.
		/// </summary>
		public const int HIDE_START                     = 32;
		public const int SHOW_SIP						= 1;
		public const int HIDE_SIP						= 0;

		/// <summary>
		/// Rectangle the SIP button window is moved back to when the user exits, undoing the
		/// zero-size move made in MainForm_Activated.
		/// </summary>
		public const int SIP_ICON_HEIGHT                = 24;
		public const int SIP_ICON_WIDTH                 = 36;
		public const int SIP_ICON_LEFT                  = 204;
		public const int SIP_ICON_TOP                   = 295;

		private const int SHDB_SHOW                     = 0x0001;
		private const int SHDB_HIDE                     = 0x0002;

		#endregion
		#region user32 method declarations

		/// <summary>
		/// Imported from the Windows CE core library rather than user32, because the form runs on a
		/// CE device.
		/// </summary>
		[DllImport("coredll.dll")] 
		extern public static bool SipShowIM(int dwFlag); 

		/*
		 * Changes the "window state" for the given window.  The window state may 
		 * be a system defined window state.  Or it may be an application defined 
		 * window state.  Application defined window states, place the main window 
		 * for the given thread into that window state.  The action taken for the 
		 * window is application defined.
		 */
		[DllImport("aygshell.dll")]
		extern public static bool SHFullScreen(IntPtr hWnd, int dwState);

		/// <summary>
		/// Toggles the Done/OK button in a window's caption (SHDB_SHOW or SHDB_HIDE).
		/// </summary>
		[DllImport("aygshell.dll")]
		extern static public bool SHDoneButton(IntPtr hWnd, int dwState);

		/// <summary>
		/// This function retrieves a handle to the top-level window whose class name and window name match the specified strings. 
		/// This function does not search child windows. This function does not perform a case-sensitive search.
		/// </summary>
		/// <param name="lpClassName">Null-terminated string that specifies the class name or a class atom created by a previous call to the RegisterClass or RegisterClassEx function.</param>
		/// <param name="lpWindowName">Null-terminated string that specifies the window name (the window's title). If this parameter is NULL, all window names match.</param>
		/// <returns>If the function succeeds, the return value is a handle to the window that has the specified class name and window name.</returns>
		[DllImport("coredll.dll")]
		public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
		#endregion
		#region Coredll method declarations

		/// <summary>
		/// Windows CE entry point renamed with a CE_ prefix so it cannot clash with a desktop
		/// declaration of the same name.
		/// </summary>
		[DllImport("CoreDll.dll", EntryPoint = "GetModuleFileName")]
		private static extern int CE_GetModuleFileName(IntPtr hModule, StringBuilder moduleName, int cch);

		///<summary>
		///Registers an application or a task to run when an event occurs on the system. 
		///</summary>
		///
		///<returns>
		///						If the function succeeds, the return value is nonzero.
		/// If the function fails, the return value is 0.
		///</returns>
		///
		///<param name="szAppPath">Pointer to a string that is the full path of the application to be run when the event occurs. The application should not call OpenProcess to retrieve a process handle for the process associated with the CeRunAppAtEvent call. Instead, the application should immediately terminate after calling CeRunAppAtEvent. The application should then perform any other work desired within the thread started by CeRunAppAtEvent. Attempting to hold open a process handle will cause CeRunAppAtEvent to fail.</param>
		///<param name="eventId">Event for which to register. For a list of possible values, see System Events.</param>
		[DllImport("CoreDll.dll")]
		public static extern bool CeRunAppAtEvent(string szAppPath, int eventId);
		
		/// <summary>
		/// Resolves a shell special folder (for example the Startup folder) into szPath; the
		/// hwndOwner is passed as an int.
		/// </summary>
		[DllImport("CoreDll.dll")]
		private static extern bool SHGetSpecialFolderPath(int hwndOwner, string szPath, int folderType, bool fCreate);

		/// <summary>
		/// Creates a .lnk file at szShortPath pointing to szAppPath; returns false on failure.
		/// ApplicationInitialisation uses it to put the executable in the startup folder for kiosk
		/// mode.
		/// </summary>
		[DllImport("CoreDll.dll")]
		public static extern bool SHCreateShortcut(string szShortPath, string szAppPath);

		/// <summary>
		/// Repositions and resizes a window; the SIP button window is moved to 0,0 with zero size
		/// to hide it, and restored on exit.
		/// </summary>
		[DllImport("CoreDll.dll")]
		public static extern bool MoveWindow(IntPtr hwndOwner, int x, int y, int width, int height);
		#endregion
		#region members

		/// <summary>
		/// Records which layout the Delete button belongs to. Yes means finished data is waiting to
		/// upload, No means an incomplete transaction can be continued, and None means neither; the
		/// Prepare* and Reset methods set it and cmdDelete_Click branches on it.
		/// </summary>
		private DialogResult m_deleteState = DialogResult.None;

		#endregion
		/// <summary>
		/// Central message label whose text changes with the current state (cradle prompt, upload
		/// date, partial notice).
		/// </summary>
		private Label lblDialog;
		private Label lblLocation;
		private STButton cmdDelete;
		private STButton cmdContinuePartial;
		private STButton cmdUpload;
		private PictureBox pbxStockTakerLogo;
		private STButton cmdStartNew;
		/// <summary>
		/// True when the last start path chosen was the schedule button, false after the stock-list
		/// button; cmdStartNew_Click uses it to decide between the schedule picker and the list
		/// download.
		/// </summary>
		private bool m_fScheduleBased;
		private STButton cmdCancel;
		private MainMenu mnuMain;
		private MenuItem mnuItmExit;
		private MenuItem mnuItmHelp;
		private MenuItem mnuItmSettings;
		private MenuItem mnuItmHlthFclty;
		private Label lblDate;
		/// <summary>
		/// The selected position doubles as the transaction type: positions 0 to 5 map to
		/// ProcessCart, Physical, DepartmentIssue, DepartmentReturn, InventoryRestockReq and
		/// PatientIssue in the switch statements below.
		/// </summary>
		private ComboBox cboTransaction;
		private MenuItem mnuItmStockReceiver;
		private MenuItem mnuItmSrStart;
		private MenuItem mnuMenu;
		private STButton cmdViewCarts;
		private STButton cmdViewSchedule;
		private Timer tmrWebMethMonitor;

		#region properties

		/// <summary>
		/// Property to set (the text of) the dialog form lblDialog
		/// </summary>
		public string Dialog
		{
			// Write-only; lets other forms replace the status message shown on this form.
			set {this.lblDialog.Text = value;}
		}

		#endregion

		/// <summary>
		/// Main routine for initializing StockTaker and starting the default component
		/// </summary>
		// Held for as long as the program runs, so that the collector does not let it go
		private static OpenNETCF.Threading.NamedMutex s_AppMutex;

		/// <summary>
		/// Entry point. At most one instance runs: the named mutex reports whether this process
		/// created it, and a second launch shows a message and returns at once. If settings load,
		/// the configured default component decides which form Application.Run owns for the life of
		/// the program.
		/// </summary>
		static void Main()
		{
			bool fFirstInstance;
            // The mutex is stored in a static field so it stays alive, and keeps the name claimed,
            // until the process exits.
            s_AppMutex = new OpenNETCF.Threading.NamedMutex(false, "StockTakerApp", out fFirstInstance);

			/*
			 * If another instance of the application already exists, exit.
			 */
			if (!fFirstInstance)
			{
				MessageBox.Show("StockTaker is already running");
				return;
			}
            
			StringBuilder sbErrors = new StringBuilder();

			// When the settings cannot be loaded, the settings form is shown alone with the load
			// error plus any detail from ErrorHandler; the program ends when that form closes, and
			// the user must start it again.
			if (!IniMgr.Instance.LoadSettings())
			{
				sbErrors.Append(ResMgr.Instance.GetString("MainFrmIniLoadErr"));

				if(ErrorHandler.Instance.ErrorMessage.Length > 0)
				{
					sbErrors.Append(ErrorHandler.Instance.ErrorMessage);
				}

				Application.Run(new SettingsForm(sbErrors.ToString(), true));
				return;
			}


			// StartComponent records which form is the Application.Run owner; mnuItmSrStart_Click
			// reads it later to decide whether to open the receiver or close this form.
			switch (IniMgr.Instance.DefaultComponent)
			{
				case ComponentType.STOCKRECEIVER:
					IniMgr.Instance.StartComponent = ComponentType.STOCKRECEIVER;
					Application.Run(new ReceiverMain());
					break;
				case ComponentType.STOCKTAKER:
					IniMgr.Instance.StartComponent = ComponentType.STOCKTAKER;
					Application.Run(new MainForm());
					break;
				default:
					// An unrecognised default component is treated as a settings error: the
					// settings form is shown with an explanatory message instead of either main
					// form.
					Application.Run(new SettingsForm(ResMgr.Instance.GetString("MainFrmInvalidDefault"), true));
					return;
			}
		}

        /// <summary>
        /// constructor for the StockTake main form
        /// </summary>
        public MainForm()
		{
			// Buttons get their shared style after the designer has created them, so
			// InitializeComponent must run first.
			InitializeComponent();
			this.cmdDelete.UpdateButtonStyle();
			this.cmdContinuePartial.UpdateButtonStyle();
			this.cmdUpload.UpdateButtonStyle();
			this.cmdStartNew.UpdateButtonStyle();
			this.cmdCancel.UpdateButtonStyle();
			this.cmdViewCarts.UpdateButtonStyle();
			this.cmdViewSchedule.UpdateButtonStyle();
			// The schedule-based path is the default until the user presses the stock-list button.
			this.m_fScheduleBased = true;
            // Selecting the combo by casting the current transaction type to int relies on the
            // enum's numeric values matching the six items' order. This assignment also raises
            // SelectedIndexChanged, which sets the view button's text and the schedule button's
            // visibility.
            this.cboTransaction.SelectedIndex = (int)StockListMgr.Instance.TransType;
		}

		#region release resources
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Form Designer generated code

		/// <summary>
		/// Lays out the form for a 234x265 client area. The upload, delete, continue, start-new and
		/// cancel buttons start hidden, and only the two view buttons and the transaction combo are
		/// shown. The logo picture box gets no size or image here, because MainForm_Load chooses
		/// them from the screen width.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDialog = new System.Windows.Forms.Label();
			this.cmdUpload = new StockTaker.Common.UI.STButton();
			this.cmdDelete = new StockTaker.Common.UI.STButton();
			this.cmdContinuePartial = new StockTaker.Common.UI.STButton();
			this.cmdStartNew = new StockTaker.Common.UI.STButton();
			this.pbxStockTakerLogo = new System.Windows.Forms.PictureBox();
			this.lblLocation = new System.Windows.Forms.Label();
			this.tmrWebMethMonitor = new System.Windows.Forms.Timer();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuItmExit = new System.Windows.Forms.MenuItem();
			this.mnuItmSettings = new System.Windows.Forms.MenuItem();
			this.mnuItmHlthFclty = new System.Windows.Forms.MenuItem();
			this.mnuItmHelp = new System.Windows.Forms.MenuItem();
			this.mnuItmStockReceiver = new System.Windows.Forms.MenuItem();
			this.mnuItmSrStart = new System.Windows.Forms.MenuItem();
			this.lblDate = new System.Windows.Forms.Label();
			this.cboTransaction = new System.Windows.Forms.ComboBox();
			this.cmdViewCarts = new StockTaker.Common.UI.STButton();
			this.cmdViewSchedule = new StockTaker.Common.UI.STButton();
			((System.ComponentModel.ISupportInitialize)(this.cmdUpload)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdDelete)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdContinuePartial)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdStartNew)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdViewCarts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdViewSchedule)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDialog
			// 
			this.lblDialog.Location = new System.Drawing.Point(5, 120);
			this.lblDialog.Name = "lblDialog";
			this.lblDialog.Size = new System.Drawing.Size(230, 72);
			this.lblDialog.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdUpload
			// 
			this.cmdUpload.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdUpload.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdUpload.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.RoundedButton;
			this.cmdUpload.Checked = false;
			this.cmdUpload.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdUpload.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdUpload.ForeColor = System.Drawing.Color.White;
			this.cmdUpload.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdUpload.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdUpload.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdUpload.Location = new System.Drawing.Point(88, 192);
			this.cmdUpload.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdUpload.Name = "cmdUpload";
			this.cmdUpload.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdUpload.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdUpload.Size = new System.Drawing.Size(64, 32);
			this.cmdUpload.TabIndex = 10;
			this.cmdUpload.TextDefault = "Upload";
			this.cmdUpload.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdUpload.Visible = false;
			this.cmdUpload.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
			// 
			// cmdDelete
			// 
			this.cmdDelete.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdDelete.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdDelete.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.RoundedButton;
			this.cmdDelete.Checked = false;
			this.cmdDelete.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdDelete.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.cmdDelete.ForeColor = System.Drawing.Color.White;
			this.cmdDelete.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdDelete.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdDelete.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdDelete.Location = new System.Drawing.Point(90, 232);
			this.cmdDelete.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdDelete.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdDelete.Size = new System.Drawing.Size(70, 32);
			this.cmdDelete.TabIndex = 8;
			this.cmdDelete.TextDefault = "Delete";
			this.cmdDelete.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdDelete.Visible = false;
			this.cmdDelete.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// cmdContinuePartial
			// 
			this.cmdContinuePartial.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdContinuePartial.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdContinuePartial.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.RoundedButton;
			this.cmdContinuePartial.Checked = false;
			this.cmdContinuePartial.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdContinuePartial.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdContinuePartial.ForeColor = System.Drawing.Color.White;
			this.cmdContinuePartial.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdContinuePartial.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdContinuePartial.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdContinuePartial.Location = new System.Drawing.Point(70, 192);
			this.cmdContinuePartial.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdContinuePartial.Name = "cmdContinuePartial";
			this.cmdContinuePartial.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdContinuePartial.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdContinuePartial.Size = new System.Drawing.Size(100, 32);
			this.cmdContinuePartial.TabIndex = 7;
			this.cmdContinuePartial.TextDefault = "Continue";
			this.cmdContinuePartial.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdContinuePartial.Visible = false;
			this.cmdContinuePartial.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdContinuePartial.Click += new System.EventHandler(this.cmdContinuePartial_Click);
			// 
			// cmdStartNew
			// 
			this.cmdStartNew.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdStartNew.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdStartNew.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.RoundedButton;
			this.cmdStartNew.Checked = false;
			this.cmdStartNew.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdStartNew.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.cmdStartNew.ForeColor = System.Drawing.Color.White;
			this.cmdStartNew.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdStartNew.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdStartNew.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdStartNew.Location = new System.Drawing.Point(4, 232);
			this.cmdStartNew.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdStartNew.Name = "cmdStartNew";
			this.cmdStartNew.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdStartNew.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdStartNew.Size = new System.Drawing.Size(80, 32);
			this.cmdStartNew.TabIndex = 9;
			this.cmdStartNew.TextDefault = "Start New";
			this.cmdStartNew.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdStartNew.Visible = false;
			this.cmdStartNew.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdStartNew.Click += new System.EventHandler(this.cmdStartNew_Click);
			// 
			// pbxStockTakerLogo
			// 
			this.pbxStockTakerLogo.Name = "pbxStockTakerLogo";
			// 
			// lblLocation
			// 
			this.lblLocation.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblLocation.Location = new System.Drawing.Point(5, 88);
			this.lblLocation.Name = "lblLocation";
			this.lblLocation.Size = new System.Drawing.Size(230, 15);
			this.lblLocation.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdCancel
			// 
			this.cmdCancel.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdCancel.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdCancel.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.RoundedButton;
			this.cmdCancel.Checked = false;
			this.cmdCancel.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdCancel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.cmdCancel.ForeColor = System.Drawing.Color.White;
			this.cmdCancel.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdCancel.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdCancel.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdCancel.Location = new System.Drawing.Point(166, 232);
			this.cmdCancel.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdCancel.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdCancel.Size = new System.Drawing.Size(70, 32);
			this.cmdCancel.TabIndex = 11;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdCancel.Visible = false;
			this.cmdCancel.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.Add(this.mnuMenu);
			this.mnuMain.MenuItems.Add(this.mnuItmStockReceiver);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mnuItmExit);
			this.mnuMenu.MenuItems.Add(this.mnuItmSettings);
			this.mnuMenu.MenuItems.Add(this.mnuItmHlthFclty);
			this.mnuMenu.MenuItems.Add(this.mnuItmHelp);
			this.mnuMenu.Text = "Menu";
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
			// mnuItmHlthFclty
			// 
			this.mnuItmHlthFclty.Text = "Health Facility";
			this.mnuItmHlthFclty.Click += new System.EventHandler(this.mnuItmHlthFclty_Click);
			// 
			// mnuItmHelp
			// 
			this.mnuItmHelp.Text = "Help";
			this.mnuItmHelp.Click += new System.EventHandler(this.mnuItmHelp_Click);
			// 
			// mnuItmStockReceiver
			// 
			this.mnuItmStockReceiver.MenuItems.Add(this.mnuItmSrStart);
			this.mnuItmStockReceiver.Text = "StockReceiver";
			// 
			// mnuItmSrStart
			// 
			this.mnuItmSrStart.Text = "Start";
			this.mnuItmSrStart.Click += new System.EventHandler(this.mnuItmSrStart_Click);
			// 
			// lblDate
			// 
			this.lblDate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblDate.Location = new System.Drawing.Point(5, 104);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new System.Drawing.Size(230, 15);
			this.lblDate.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cboTransaction
			// 
			this.cboTransaction.Items.Add("Process Exchange Cart");
			this.cboTransaction.Items.Add("Physical Inventory");
			this.cboTransaction.Items.Add("Department Issue");
			this.cboTransaction.Items.Add("Department Return");
			this.cboTransaction.Items.Add("Inventory Restock Requisition");
			this.cboTransaction.Items.Add("Patient Issue");
			this.cboTransaction.Location = new System.Drawing.Point(27, 168);
			this.cboTransaction.Name = "cboTransaction";
			this.cboTransaction.Size = new System.Drawing.Size(186, 22);
			this.cboTransaction.TabIndex = 0;
			this.cboTransaction.SelectedIndexChanged += new System.EventHandler(this.cboTransaction_SelectedIndexChanged);
			// 
			// cmdViewCarts
			// 
			this.cmdViewCarts.BackColor = System.Drawing.Color.Transparent;
			this.cmdViewCarts.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdViewCarts.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.RoundedButton;
			this.cmdViewCarts.Checked = false;
			this.cmdViewCarts.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdViewCarts.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.cmdViewCarts.ForeColor = System.Drawing.Color.White;
			this.cmdViewCarts.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.LightGray, System.Drawing.Color.SkyBlue, Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdViewCarts.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.DodgerBlue, System.Drawing.Color.LightGray, Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdViewCarts.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdViewCarts.Location = new System.Drawing.Point(4, 192);
			this.cmdViewCarts.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdViewCarts.Name = "cmdViewCarts";
			this.cmdViewCarts.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdViewCarts.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdViewCarts.Size = new System.Drawing.Size(227, 32);
			this.cmdViewCarts.TabIndex = 17;
			this.cmdViewCarts.TextDefault = "Available Stock Lists";
			this.cmdViewCarts.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdViewCarts.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdViewCarts.Click += new System.EventHandler(this.cmdViewCarts_Click);
			// 
			// cmdViewSchedule
			// 
			this.cmdViewSchedule.BackColor = System.Drawing.Color.Transparent;
			this.cmdViewSchedule.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdViewSchedule.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.RoundedButton;
			this.cmdViewSchedule.Checked = false;
			this.cmdViewSchedule.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdViewSchedule.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.cmdViewSchedule.ForeColor = System.Drawing.Color.White;
			this.cmdViewSchedule.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.LightGray, System.Drawing.Color.SkyBlue, Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdViewSchedule.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.DodgerBlue, System.Drawing.Color.LightGray, Resco.Controls.OutlookControls.FillDirection.Vertical);
			this.cmdViewSchedule.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdViewSchedule.Location = new System.Drawing.Point(4, 232);
			this.cmdViewSchedule.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdViewSchedule.Name = "cmdViewSchedule";
			this.cmdViewSchedule.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdViewSchedule.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdViewSchedule.Size = new System.Drawing.Size(227, 32);
			this.cmdViewSchedule.TabIndex = 12;
			this.cmdViewSchedule.TextDefault = "Stock Take Schedule";
			this.cmdViewSchedule.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdViewSchedule.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdViewSchedule.Click += new System.EventHandler(this.cmdViewSchedules_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 265);
			this.ControlBox = false;
			this.Controls.Add(this.cmdViewCarts);
			this.Controls.Add(this.cmdViewSchedule);
			this.Controls.Add(this.cboTransaction);
			this.Controls.Add(this.lblDate);
			this.Controls.Add(this.lblLocation);
			this.Controls.Add(this.pbxStockTakerLogo);
			this.Controls.Add(this.lblDialog);
			this.Controls.Add(this.cmdContinuePartial);
			this.Controls.Add(this.cmdDelete);
			this.Controls.Add(this.cmdStartNew);
			this.Controls.Add(this.cmdUpload);
			this.Controls.Add(this.cmdCancel);
			this.Menu = this.mnuMain;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.GotFocus += new System.EventHandler(this.MainForm_GotFocus);
			((System.ComponentModel.ISupportInitialize)(this.cmdUpload)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdDelete)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdContinuePartial)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdStartNew)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdViewCarts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdViewSchedule)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
		#region event procedures

		/// <summary>
		/// Finishes setup when the form loads. It chooses a logo to suit the screen, fills in the
		/// date, facility and cradle prompt, then applies kiosk settings through
		/// ApplicationInitialisation. If any step throws, the view buttons are hidden and the label
		/// asks for initialisation, so no transaction can start from a half-configured state.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Screens at least 480 pixels wide get the 460x176 logo at x=10. Anything
				// narrower, such as a 240-wide screen, gets the 230x88 logo at x=5. Both images
				// are read from resources embedded in the executing assembly.
				if (this.Width >= 480)
				{
					//HiRes Graphics
					this.pbxStockTakerLogo.Location    = new Point(10, 0);
					this.pbxStockTakerLogo.Size        = new System.Drawing.Size(460, 176);
					this.pbxStockTakerLogo.Image       = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.StockTakerLogo460x176.jpg"));
				} 
				else
				{
					//LoRes Graphics
					this.pbxStockTakerLogo.Location    = new Point(5, 0);
					this.pbxStockTakerLogo.Size        = new System.Drawing.Size(230, 88);
					this.pbxStockTakerLogo.Image       = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.StockTakerLogo.JPG"));
				}
                
                // Shows today's date with an abbreviated month, two-digit day and four-digit year.
                this.lblDate.Text = DateTime.Today.ToString("MMM dd, yyyy");
				this.lblLocation.Text = IniMgr.Instance.FacilityDescription;
				this.lblDialog.Text = ResMgr.Instance.GetString("CradleConnect");

				this.cmdViewCarts.Visible = true;
				this.cmdViewSchedule.Visible = true;

				this.mnuItmHlthFclty.Enabled = true;
				this.mnuItmSettings.Enabled = true;
				this.cboTransaction.Visible = true;

				// Runs last, so that if it throws (for example, a shortcut or event registration
				// fails) the labels above are already filled in when the catch block hides the
				// view buttons.
				ApplicationInitialisation();

			}
			catch(Exception ex)
			{
				StringBuilder sbMessage = new StringBuilder();
				sbMessage.Append(ResMgr.Instance.GetString("MainFrmLoadException"));
				sbMessage.Append(ex.Message);
                
				this.cmdViewCarts.Visible = false;
				this.cmdViewSchedule.Visible = false;
				this.lblDialog.Text = ResMgr.Instance.GetString("MainFrmInitRequired");
                MessageBox.Show(sbMessage.ToString(), "Initialisation Failure",
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}
		}

        /// <summary>
        /// Applies the kiosk setting to the device. In kiosk mode it makes sure a startup shortcut
        /// to the executable exists, clears earlier launch events and registers a launch on wake.
        /// Outside kiosk mode it deletes the shortcut and clears the events. Failures are thrown,
        /// not shown, so callers (MainForm_Load and mnuItmSettings_Click) decide how to report
        /// them.
        /// </summary>
        private void ApplicationInitialisation()
        {
            string shortCutpath = String.Empty;
            string appPath = String.Empty;
            string path = String.Empty;

            // The StockReceiver menu is usable only when that component appears in the configured
            // component list.
            this.mnuItmStockReceiver.Enabled = IniMgr.Instance.Components.Contains(ComponentType.STOCKRECEIVER); 
						
            // Full path of the startup-folder shortcut.
            shortCutpath = System.IO.Path.Combine(IniMgr.START_UP_PATH, IniMgr.LINK_NAME);
            
            /*
             * We have assumed that the executable and the library are both in the same directory, so 
             * we get the directory that the application is running in.
             */
            
            //KioskMode assumes that the StockTake DLL is loaded properly from the working directory of the executable. 
            path = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            // The executable path is wrapped in double quotes, so a directory containing spaces
            // stays one argument. For example, Dir and Exe become "Dir\Exe" with a quote at each
            // end, and this quoted form is what the shortcut and the event registrations receive.
            appPath = System.IO.Path.Combine(path, IniMgr.EXECUTABLE_NAME);
            appPath = appPath.Insert(0, "\"");
            appPath = appPath.Insert(appPath.Length, "\"");

            if (IniMgr.Instance.KioskMode)
            {
                // Only creates the shortcut when none exists yet; an existing file counts as
                // success and SHCreateShortcut is not called.
                if (!File.Exists(shortCutpath) && !SHCreateShortcut(shortCutpath, appPath))
                    throw(new Exception("Failed to create shortcut or shortcut already exists."));
                
                // Clearing every registration before adding the wake event means repeated
                // initialisation, such as after each visit to Settings, does not stack duplicate
                // registrations.
                if (!CeRunAppAtEvent(appPath, MainForm.NOTIFICATION_EVENT_NONE))
                {
                    throw(new Exception(ResMgr.Instance.GetString("MainFrmKisokSetupErr")));
                }
                if (!CeRunAppAtEvent(appPath, MainForm.NOTIFICATION_EVENT_WAKEUP))
                {
                    throw(new Exception(ResMgr.Instance.GetString("MainFrmKisokSetupErr")));
                }
            }
                // Remove autostart events (if any)
            else
            {
                // Leaving kiosk mode removes both automatic launch mechanisms: the startup
                // shortcut and every event registration for the executable.
                if (File.Exists(shortCutpath))
                    File.Delete(shortCutpath);
                if (!CeRunAppAtEvent(appPath, MainForm.NOTIFICATION_EVENT_NONE))
                {
                    throw(new Exception(ResMgr.Instance.GetString("MainFrmKisokSetupErr")));
                }
            }
        }

		/// <summary>
		/// Switches to the upload layout when finished data is waiting. Every control is hidden,
		/// then the message (with the data file's date), labels, logo and the Upload, Delete and
		/// Cancel buttons are shown. m_deleteState becomes Yes, so Delete removes the waiting data
		/// file.
		/// </summary>
		private void PrepareToUploadStockData(string szFileDate)
		{
			// Redo the form layout 
			foreach (Control objControl in this.Controls)
			{
				objControl.Visible = false;
			}
				                    
			// szFileDate is appended directly after the resource text, so the resource string is
			// expected to end with its own spacing or punctuation.
			this.lblDialog.Text = ResMgr.Instance.GetString("MainFrmStockTakeDataToUpload") + szFileDate;
			this.lblDialog.Visible = true;
			this.lblDate.Visible = true;
			this.lblLocation.Visible = true;
            this.cmdUpload.Visible = true;
            this.cmdDelete.Visible = true;
            this.cmdCancel.Visible = true;
            this.pbxStockTakerLogo.Visible = true;
            this.cmdViewCarts.Visible = false;
			this.cmdViewSchedule.Visible = false;

			this.m_deleteState = DialogResult.Yes;
		}

		/// <summary>
		/// Switches to the continue layout for an incomplete transaction. It shows Start New,
		/// Continue, Delete and Cancel, and sets m_deleteState to No, so Delete removes the
		/// incomplete file. Callers set StockListMgr's TransType first, because the message names
		/// it.
		/// </summary>
		private void PrepareToContinueStockTake()
		{
			// Redo the form layout 
			foreach (Control objControl in this.Controls)
			{
				objControl.Visible = false;
			}

			// The enum value's name is inserted as-is, so the text reads "A ProcessCart..." and so
			// on, followed by the resource text.
			this.lblDialog.Text = "A " + StockListMgr.Instance.TransType + ResMgr.Instance.GetString("MainFrmStockTakePartialComplete"); 

			this.lblDialog.Visible = true;
            this.cmdStartNew.Visible = true;
            this.cmdContinuePartial.Visible = true;
            this.cmdDelete.Visible = true;
            this.cmdCancel.Visible = true;

            this.pbxStockTakerLogo.Visible = true;
			this.lblLocation.Visible = true;
			this.lblDate.Visible = true;
			this.cmdViewCarts.Visible = false;
			this.cmdViewSchedule.Visible = false;

			this.m_deleteState = DialogResult.No;
		}

		/// <summary>
		/// Returns the form to its idle layout: logo, location, date, cradle prompt, the list
		/// button, and the schedule button only while position 0 (Process Exchange Cart) is
		/// selected. It also clears m_deleteState, so Delete does nothing destructive until a
		/// Prepare* method runs again.
		/// </summary>
		private void ResetFormAppearance()
		{
			// Redo the form layout 
			foreach (Control objControl in this.Controls)
			{
				objControl.Visible = false;
			}
			this.pbxStockTakerLogo.Visible = true;
			this.lblLocation.Visible = true;
			this.cmdViewCarts.Visible = true;
			this.cmdViewSchedule.Visible = (this.cboTransaction.SelectedIndex == 0) ? true : false;

			this.mnuItmHlthFclty.Enabled = true;
			this.mnuItmSettings.Enabled = true;
				
			this.lblDialog.Text = ResMgr.Instance.GetString("CradleConnect");
			this.lblDialog.Visible = true;
			this.lblDate.Visible = true;

			// Reset the state of the Delete Button
			this.m_deleteState = DialogResult.None;

			// Resynchronises the combo with the current transaction type; this also fires
			// SelectedIndexChanged, which relabels the list button.
			this.cboTransaction.SelectedIndex = (int)StockListMgr.Instance.TransType;
			this.cboTransaction.Visible = true;
		}

		/// <summary>
		/// Schedule-based start: clears the stock list state, then opens the day selector without
		/// waiting for it, and resets this form underneath it.
		/// </summary>
		private void StartNewStockTake()
		{
            StockListMgr.Instance.Reset();
			SelectDayForm objSelectDay = new SelectDayForm();
			
            objSelectDay.Show();
			ResetFormAppearance();
		}

		/// <summary>
		/// List-based start. It clears the stock list state and marks the transaction as not quick,
		/// then opens the stock-list download form if the network is connected. Without a
		/// connection only a message is shown, and this form keeps its current layout.
		/// </summary>
		private void ViewAll()
		{
            StockListMgr.Instance.Reset();
            StockListMgr.Instance.quickTransaction = false;
			if (NetworkMgr.Connected == true)
			{
				DnldAvailableMnemonicsForm objDnldMnemonics = new DnldAvailableMnemonicsForm(FormType.Main);
				ResetFormAppearance();
				objDnldMnemonics.Show();
			}
			else
			{
				MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable",
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}

		}

		/// <summary>
		/// Quick start with no downloaded lists. It marks the transaction as quick, replaces the
		/// inventories with a collection holding one new empty Inventory, and opens the new item
		/// form directly with zero and two empty strings.
		/// </summary>
		private void ViewNone()
		{
            StockListMgr.Instance.quickTransaction = true;
            InventoryCollection clnTract = new InventoryCollection();
            Inventory objInventory = new Inventory();
            clnTract.Add(objInventory);
            StockListMgr.Instance.Inventories = clnTract;
            ResetFormAppearance();

            NewItemForm objNewItem = new NewItemForm(0,"","");
            objNewItem.Show();
		}

		/// <summary>
		/// Deletes whatever the current layout refers to, after a Yes/No confirmation that defaults
		/// to No. In the upload state, m_deleteState is Yes; in the partial state it is No; when it
		/// is None, only a warning is shown. Any exception is reported and the form returns to
		/// idle.
		/// </summary>
		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
            DirectoryInfo invDir = null;
            DialogResult dialogResult = DialogResult.No;

            try
            {
                invDir = new DirectoryInfo(IniMgr.Instance.InvFilePath);
                switch (m_deleteState)
                {
                    case DialogResult.Yes: //Delete Stock Take but prepare to upload
                        dialogResult = MessageBox.Show(ResMgr.Instance.GetString("MainFrmConfirmDelUpload"),
                                "Confirm Deletion",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                        if (dialogResult == DialogResult.Yes)
                        {
                            // Removes the first file that GetFiles returns from the inventory
                            // folder.
                            File.Delete(invDir.GetFiles()[0].FullName);
							// An incomplete transaction can exist alongside the waiting upload; in
							// that case the form moves on to the continue layout instead of going
							// idle.
							if (File.Exists(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName))
							{
								this.PrepareToContinueStockTake();
							}
							else
							{
								ResetFormAppearance();
							}
                        }
                        break;
                    case DialogResult.No: //Delete partial Stock Take
                        dialogResult = MessageBox.Show(ResMgr.Instance.GetString("MainFrmConfirmDelPartial"),
                                "Confirm Deletion",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk,
                                MessageBoxDefaultButton.Button2);
                        if (dialogResult == DialogResult.Yes)
                        {							
							File.Delete(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName);
							ResetFormAppearance();                             
                        }
                        break;
                    default:
                        MessageBox.Show(ResMgr.Instance.GetString("MainFrmDeleteNotSet"), "Delete Failure",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        break;
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ResMgr.Instance.GetString("MainFrmStockTakeDelete") + ex.Message, "Delete Failure",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                ResetFormAppearance();
            }
        }


		/// <summary>
		/// Opens the upload form with true and resets this form behind it; the upload form runs
		/// without blocking this handler.
		/// </summary>
		private void cmdUpload_Click(object sender, System.EventArgs e)
		{
            UploadTransmissionForm objUpload = new UploadTransmissionForm(true);
            ResetFormAppearance();
            objUpload.Show();
		}

        /// <summary>
        /// Starts over from the continue layout. After confirmation (default No) it sets the
        /// transaction type from the combo and deletes the incomplete file, then starts through the
        /// same path the user last chose, schedule or stock list. File.Delete does not throw when
        /// the file is already gone.
        /// </summary>
        private void cmdStartNew_Click(object sender, System.EventArgs e)
		{
            DialogResult dialogResult = DialogResult.No;
            // SelectedItem is read before any check, so this relies on the combo always holding a
            // selection.
            string szConfirmMsg = ResMgr.Instance.GetString("MainFrmConfirmNewStockTake") + "  Your current transaction type is set as: " + this.cboTransaction.SelectedItem.ToString() + ".  Do you want to continue?";
            dialogResult = MessageBox.Show(szConfirmMsg, "Delete Old Transaction",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dialogResult == DialogResult.Yes)
            {
                try
                {
                    
                    // Positions outside 0 to 5 (for example -1 when nothing is selected) fall back
                    // to ProcessCart and show a warning.
                    switch (this.cboTransaction.SelectedIndex)
                    {
                        case 0:  //Process Exchange Cart
                            StockListMgr.Instance.TransType = TransactionType.ProcessCart;  
                            break;

                        case 1: //Physical Inventory
                            StockListMgr.Instance.TransType = TransactionType.Physical;
                            break;

                        case 2:  //Department Issue
                            StockListMgr.Instance.TransType = TransactionType.DepartmentIssue;
                            break;

                        case 3:  //Department Return
                            StockListMgr.Instance.TransType = TransactionType.DepartmentReturn;
                            break;

                        case 4:  //Inventory Restock Requisition
                            StockListMgr.Instance.TransType = TransactionType.InventoryRestockReq;
                            break;

                        case 5:  //Patient Issue
                            StockListMgr.Instance.TransType = TransactionType.PatientIssue;
                            break;

                        default:
                            StockListMgr.Instance.TransType = TransactionType.ProcessCart;
                            MessageBox.Show("There was an error selecting transaction type, so it was set to default (Process Exchange)", "TransType Error");
                            break;
                    }


                    File.Delete(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName);

                    if (this.m_fScheduleBased)
                    {
                        this.StartNewStockTake();
                    }
                    else
                    {
                        this.ViewAll();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ResMgr.Instance.GetString("MainFrmStockTakeDelete") + ex.Message, "Delete Failure",
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    ResetFormAppearance();
                }
            } //if dialog result yes
		}

		/// <summary>
		/// Resumes the incomplete transaction: FileMgr loads it, then the cart selection form
		/// opens. If loading throws, the message is shown and this form stays in the continue
		/// layout, so the user can still delete or start new.
		/// </summary>
		private void cmdContinuePartial_Click(object sender, System.EventArgs e)
		{
			try 
			{
				
				// Loading happens before the next form is created, so a failed load never opens
				// SelectCartForm.
				FileMgr.Instance.LoadPartialTract();

				SelectCartForm objSelect= new SelectCartForm();
				ResetFormAppearance();

				objSelect.Show();

			}
			catch (Exception ex)
			{
				MessageBox.Show(ResMgr.Instance.GetString("MainFrmPartialLoadError") + ex.Message, "Load Failure",
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}
		}

		//User Selects 'Non-Schedule Based' hence user may not delete stock take as part of this organisation, 
		// therefore omitted from member "StockListMgr.Reset();" 
		private void cmdViewCarts_Click(object sender, System.EventArgs e)
		{
			DirectoryInfo invDir = null;

			// Set before anything else, so a later Start New from the continue layout takes the
			// list path.
			this.m_fScheduleBased = false;

            try
            {

                invDir = new DirectoryInfo(IniMgr.Instance.InvFilePath);
                // The folder must exist and hold at least one file; the date shown is the creation
                // date of the first file returned, as a long date string.
                if ((invDir.Exists) && (invDir.GetFiles().Length > 0))
                {
                    this.PrepareToUploadStockData(invDir.GetFiles()[0].CreationTime.ToLongDateString());
                }
                else if (File.Exists(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName))
                {
                    string szLine = "";
                    string[] arrSzLine = null;
                    StreamReader sr = null;
                    // The incomplete file's first line is tab-separated and its second field is
                    // the transaction type as an integer. For example, a first line of A, tab, 3,
                    // tab, more fields sets TransType to the enum value 3. A missing second field
                    // or a non-number throws, and the catch below reports it.
                    sr = new StreamReader(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName);
                    szLine = sr.ReadLine();
                    sr.Close();
                    arrSzLine = szLine.Split("\t".ToCharArray());
                    StockListMgr.Instance.TransType = (TransactionType)Convert.ToInt32(arrSzLine[1]);

                    this.PrepareToContinueStockTake();
                }
                else
                {
                    switch (this.cboTransaction.SelectedIndex)
                    {
                        case 0:  //Process Exchange Cart
                            StockListMgr.Instance.TransType = TransactionType.ProcessCart;
                            break;

                        case 1: //Physical Inventory
                            StockListMgr.Instance.TransType = TransactionType.Physical;
                            break;

                        case 2:  //Department Issue
                            StockListMgr.Instance.TransType = TransactionType.DepartmentIssue;
                            break;

                        case 3:  //Department Return
                            StockListMgr.Instance.TransType = TransactionType.DepartmentReturn;
                            break;

                        case 4:  //Inventory Restock Requisition
                            StockListMgr.Instance.TransType = TransactionType.InventoryRestockReq;
                            break;

                        case 5:  //Patient Issue
                            StockListMgr.Instance.TransType = TransactionType.PatientIssue;
                            break;

                        default:
                            StockListMgr.Instance.TransType = TransactionType.ProcessCart;
                            MessageBox.Show("There was an error selecting transaction type, so it was set to default (Process Exchange)", "TransType Error");
                            break;
                    }
                    //The following error checking allows users to begin (non-pexc transactions) with no local stock data
                    if (this.cboTransaction.SelectedIndex == 2 || //Dept Issue
                        this.cboTransaction.SelectedIndex == 3 || //Dept Rtrn
                        this.cboTransaction.SelectedIndex == 4 || //Res rqst
                        this.cboTransaction.SelectedIndex == 5)   //Pat Issue
                    {
                        DialogResult dialogResult = DialogResult.No;
                        dialogResult = MessageBox.Show(ResMgr.Instance.GetString("MainFrmNoDownload"), "Download Stock Lists",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2); 
                        // Restock requisitions and patient issues download inventory details
                        // whatever the user answered, before the answer is acted on.
                        if (this.cboTransaction.SelectedIndex == 4 || this.cboTransaction.SelectedIndex == 5)
                        {
                            StockListMgr.Instance.DownloadInventoryDetails();
                        }

						if (dialogResult == DialogResult.No) //The user want's nothing to do with lists etc...
						{
							this.ViewNone();
						}
						else
						{
                            // Cached lists are reused only when cache mode is on and at least one
                            // inventory is held. Before reuse, each list is marked not uploaded
                            // and each item's on-hand quantity is set to -1, so values left by an
                            // earlier transaction are replaced.
                            if (IniMgr.Instance.CacheMode && StockListMgr.Instance.Inventories.Count > 0)
                            {
                                
                                StockListMgr.Instance.ResetLite();
                                foreach (Inventory objInventory in StockListMgr.Instance.Inventories)
                                {
                                    objInventory.Uploaded = false;
                                    foreach (StockItem si in objInventory.StockItems)
                                    {
                                        si.QuantityOnHand = -1;
                                    }
                                }
                                SelectCartForm objSelect = new SelectCartForm();
                                this.ResetFormAppearance();

                                objSelect.Show();
                                
                            }
                            else
                            {
                                ViewAll(); //Cache is off, or we have no lists cached so lets download everything.
                            }
						}
                    }
                    else //each new transaction type would be added above
                    {
                        // Process Exchange Cart and Physical Inventory (positions 0 and 1) always
                        // use stock lists: cached ones when available, otherwise a fresh download
                        // through ViewAll.
                        if (IniMgr.Instance.CacheMode && StockListMgr.Instance.Inventories.Count > 0)
                        {
                            StockListMgr.Instance.ResetLite();
                            foreach (Inventory objInventory in StockListMgr.Instance.Inventories)
                            {
                                objInventory.Uploaded = false;
                                foreach (StockItem si in objInventory.StockItems)
                                {
                                    si.QuantityOnHand = -1;
                                }
                            }
                            SelectCartForm objSelect = new SelectCartForm();
                            this.ResetFormAppearance();

                            objSelect.Show();

                        }
                        else
                        {
                            ViewAll(); //Cache is off, or we have no lists cached so lets download everything.
                        }
 
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResMgr.Instance.GetString("MainFrmBeginError") + ex.Message, "Begin Failure",
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                this.ResetFormAppearance();
            }
        }


        /// <summary>
        /// Schedule-based start. It runs the same checks as the list path, in the same order:
        /// waiting upload data first, then an incomplete transaction. A new transaction is started
        /// through the day selector only when neither exists. Unlike the list path, it hides both
        /// view buttons first.
        /// </summary>
        private void cmdViewSchedules_Click(object sender, System.EventArgs e)
		{
            DirectoryInfo invDir = null;

			// Marks the schedule path, so a later Start New from the continue layout opens the day
			// selector again.
			this.m_fScheduleBased = true;

			try
			{
				// Hidden before the checks, so they stay hidden in the upload and continue
				// layouts; an exception restores them through ResetFormAppearance.
				this.cmdViewCarts.Visible = false;
				this.cmdViewSchedule.Visible = false;

				invDir = new DirectoryInfo(IniMgr.Instance.InvFilePath);
				if ((invDir.Exists) && (invDir.GetFiles().Length > 0))
				{
					this.PrepareToUploadStockData(invDir.GetFiles()[0].CreationTime.ToLongDateString()); 
				}
				else if (File.Exists(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName))
				{
					string szLine = "";
					string[] arrSzLine = null;
					StreamReader sr = null;
					sr = new StreamReader(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName);
					szLine = sr.ReadLine();
					sr.Close();
					arrSzLine = szLine.Split("\t".ToCharArray());
					StockListMgr.Instance.TransType = (TransactionType)Convert.ToInt32(arrSzLine[1]);
					this.PrepareToContinueStockTake();
				}
				else
				{
					switch (this.cboTransaction.SelectedIndex)
					{
						case 0:  //Process Exchange Cart
							StockListMgr.Instance.TransType = TransactionType.ProcessCart;
							break;

						case 1: //Physical Inventory
							StockListMgr.Instance.TransType = TransactionType.Physical;
							break;

						case 2:  //Department Issue
							StockListMgr.Instance.TransType = TransactionType.DepartmentIssue;
							break;

						case 3:  //Department Return
							StockListMgr.Instance.TransType = TransactionType.DepartmentReturn;
							break;

						case 4:  //Inventory Restock Requisition
							StockListMgr.Instance.TransType = TransactionType.InventoryRestockReq;
							break;

						case 5:  //Patient Issue
							StockListMgr.Instance.TransType = TransactionType.PatientIssue;
							break;

						default:
							StockListMgr.Instance.TransType = TransactionType.ProcessCart;
							MessageBox.Show("There was an error selecting transaction type, so it was set to default (Process Exchange)", "TransType Error");
							break;
					}

					// Every transaction type goes through the day selector here. The combo only
					// shows the schedule button for position 0, but the mapping still covers all
					// six positions.
					this.StartNewStockTake();
				} //if existing stock  take 
			}
			catch (Exception ex)
			{
				MessageBox.Show(ResMgr.Instance.GetString("MainFrmBeginError") + ex.Message, "Begin Failure",
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				ResetFormAppearance();
			}
		}

		/// <summary>
		/// Leaves the upload or continue layout without changing any files; the waiting data is
		/// found again the next time a start path is chosen.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Don't want to do anything here as there is no actual viewing that can be done
			// after a stock take has been finalised.
			ResetFormAppearance();
		}

		/// <summary>
		/// Exits the application. It first moves the SIP button back to its normal rectangle, since
		/// activation hides it by moving it to zero size. In kiosk mode an authorisation dialog
		/// must return OK before the form closes; otherwise it closes at once. Closing the form
		/// passed to Application.Run ends the program.
		/// </summary>
		private void mnuItmExit_Click(object sender, System.EventArgs e)
		{
            DialogResult dialogResult = DialogResult.Cancel;

			MoveWindow(FindWindow("MS_SIPBUTTON", null), SIP_ICON_LEFT, SIP_ICON_TOP, SIP_ICON_WIDTH, SIP_ICON_HEIGHT);

            if (IniMgr.Instance.KioskMode)
            {
                AuthForm objAuthForm = new AuthForm(string.Empty);
                dialogResult = objAuthForm.ShowDialog();
                // The dialog is disposed explicitly, because a form shown with ShowDialog is not
                // disposed when it closes.
                objAuthForm.Dispose();
                if (dialogResult == DialogResult.OK)
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
		}

		private void mnuItmHelp_Click(object sender, System.EventArgs e)
		{
			HelpForm objHelpForm = new HelpForm();
			objHelpForm.Show();
		}

		/// <summary>
		/// Reclaims the whole screen on every activation: the SIP button is moved to zero size, and
		/// the Start icon is hidden on the window found by this form's title. The location label is
		/// also refreshed, so a facility set in another form appears when the user returns here.
		/// </summary>
		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			// Setting the working area to the full screen for the application.
			MoveWindow(FindWindow("MS_SIPBUTTON", null), 0, 0, 0, 0);
			SHFullScreen(FindWindow(null, this.Text), MainForm.HIDE_START);
			// An empty facility description leaves the label's previous text in place instead of
			// blanking it.
			if (IniMgr.Instance.FacilityDescription != string.Empty)
			{
				this.lblLocation.Text = IniMgr.Instance.FacilityDescription;
			}
		}

		/// <summary>
		/// Changing the health facility is allowed only when there is no waiting upload and no
		/// incomplete transaction; either case switches to the matching layout instead. Otherwise,
		/// with a network connection, the facility download form opens. Any exception is replaced
		/// by a generic setup error message.
		/// </summary>
		private void mnuItmHlthFclty_Click(object sender, System.EventArgs e)
		{
			DirectoryInfo invDir = null;

            try
            {

                invDir = new DirectoryInfo(IniMgr.Instance.InvFilePath);
                if ((invDir.Exists) && (invDir.GetFiles().Length > 0))
                {
                    this.PrepareToUploadStockData(invDir.GetFiles()[0].CreationTime.ToLongDateString());
                }
                else if (File.Exists(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName))
                {
                    StreamReader sr = new StreamReader(IniMgr.Instance.IncompleteTractPath + FileMgr.Instance.IncompleteFileName);
                    string szLine = sr.ReadLine();
                    sr.Close();
                    // Same first-line rule as the start paths: the second tab-separated field
                    // holds the transaction type as an integer.
                    StockListMgr.Instance.TransType = (TransactionType)Convert.ToInt32(szLine.Split("\t".ToCharArray())[1]);
                    this.PrepareToContinueStockTake();
                }
                else //Ok To Proceed with setting up Health Facility
                {
                    if (NetworkMgr.Connected)
                    {
                        DnldFacilityDetailsForm objFacility = new DnldFacilityDetailsForm();
                        objFacility.Show();
                    }
                    else
                    {
                        MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable",
                            MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            catch 
            {
                MessageBox.Show(ResMgr.Instance.GetString("MainFrmFacilityPrepErr"), "Setup Error",
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Shows settings modally, then reapplies kiosk setup, so a change to kiosk mode takes
        /// effect at once by adding or removing the shortcut and launch events.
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
                MessageBox.Show(ResMgr.Instance.GetString("MainFrmKisokSetupErr"), "Setup Error",
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Keeps the buttons in step with the chosen type. The schedule button is shown only for
        /// position 0. Positions 2 to 5 relabel the list button "Start Transaction", and positions
        /// 0 and 1 relabel it "View Available Stock Lists". For example, choosing Patient Issue (5)
        /// hides the schedule button and shows "Start Transaction".
        /// </summary>
        private void cboTransaction_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.cmdViewSchedule.Visible = (this.cboTransaction.SelectedIndex == 0) ? true : false;

            if (this.cboTransaction.SelectedIndex == 2 || //Dept Issue
                        this.cboTransaction.SelectedIndex == 3 || //Dept Rtrn
                        this.cboTransaction.SelectedIndex == 4 || //Res rqst
                        this.cboTransaction.SelectedIndex == 5)   //Pat Issue
            {
                this.cmdViewCarts.Text = "Start Transaction";
            }

            if (this.cboTransaction.SelectedIndex == 0 || this.cboTransaction.SelectedIndex == 1)
            {
                this.cmdViewCarts.Text = "View Available Stock Lists";
            }

        }

        /// <summary>
        /// Repeats the combo-driven button rules when focus returns, since another form may have
        /// changed the selection or layout.
        /// </summary>
        private void MainForm_GotFocus(object sender, EventArgs e)
        {

            this.cmdViewSchedule.Visible = (this.cboTransaction.SelectedIndex == 0) ? true : false;
            if (this.cboTransaction.SelectedIndex == 2 || //Dept Issue
                        this.cboTransaction.SelectedIndex == 3 || //Dept Rtrn
                        this.cboTransaction.SelectedIndex == 4 || //Res rqst
                        this.cboTransaction.SelectedIndex == 5)   //Pat Issue
            {
                this.cmdViewCarts.Text = "Start Transaction";
            }

            if (this.cboTransaction.SelectedIndex == 1 || this.cboTransaction.SelectedIndex == 0)
            {
                this.cmdViewCarts.Text = "View Available Stock Lists";
            }

            // A visible Delete button means the upload or continue layout is showing, where the
            // schedule button must stay hidden even when position 0 is selected.
            if (this.cmdDelete.Visible)
            {
                this.cmdViewSchedule.Visible = false;
            }

        }

        /// <summary>
        /// When StockTaker was the startup component, this form owns Application.Run, so the
        /// receiver opens as an extra form on top. In any other case this form was not the one
        /// passed to Application.Run in Main, so closing it does not end the program.
        /// </summary>
        private void mnuItmSrStart_Click(object sender, EventArgs e)
        {
            
            if (IniMgr.Instance.StartComponent == ComponentType.STOCKTAKER)   // start SR
            {
                ReceiverMain objReceiver = new ReceiverMain();
                objReceiver.Show();   
            }
            else
            {
                this.Close();
            }
        }

		#endregion
	}
}
