/*
 * Shows an administrator a scrollable settings screen and writes the values the user changes back
 * through IniMgr. The constructor binds the TRUE/FALSE combos, and then the Load handler runs an
 * AuthForm check before any current value is put into the controls. If that check fails, the form
 * closes without showing any settings. Save compares each control with the current IniMgr or proxy
 * value and validates each changed item. It gathers them into one dictionary and hands that
 * dictionary to a single SaveSettings call. Depending on the settings-error flag and a licence
 * change, it then warns the user, exits the application or just closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using StockTaker.Common;
using StockTaker.Device;
using StockTaker.Common.UI;

namespace StockTaker
{
    public class SettingsForm : Form
    {
        /// <summary>
        /// Set by the caller when the settings are in error. When set, the licence prompt is
        /// skipped, the URL is always saved and a restart message is shown after saving.
        /// </summary>
        private bool m_fIniErr;
        /// <summary>
        /// Message text passed on to AuthForm when the form loads.
        /// </summary>
        private string m_szErr;

        private STButton cmdCancel;
        private TextBox txtPassword;
        private Label lblPassword;
        private Label lblSettingInstructions;
        private STButton cmdSave;
        private Label lblKiosk;
        private TextBox txtUrl;
        private ComboBox cboKiosk;
        private Label lblCache;
        private ComboBox cboCache;
        private Label lblUrl;
        private MainMenu mainMenu1;
        private Label lblLicence;
        private Label lblOEMdetails;
        private ComboBox cboDefaultStart;
        private Label lblDefaultStart;
        private TextBox txtHfId;
        private Label lblHfId;
        private TextBox txtFilePrefix;
        private Label lblFilePrefix;
        private Label allowStockListLlb;
        private ComboBox AllowStockListResetCbo;
        private ComboBox cboZeroQty;
        private Label lblZeroQty;
        private ComboBox cboSingleScan;
        private Label singleScanlbl;
        private NumericUpDown numericQtyWarning;
        private Label lblQtyWarning;
        private TextBox txtLicence;

        const string k_BackSpaceText = @"<-";
        /// <summary>
        /// Each combo is bound to its own array because combos bound to one list object share a
        /// single position through the form's BindingContext, so choosing in one would move the
        /// others. Index 0 is "TRUE" and index 1 is "FALSE", and Load relies on that to match
        /// upper-cased bool strings.
        /// </summary>
        static readonly string[] k_Bool = new string[] { "TRUE", "FALSE" };
        static readonly string[] k_BoolCache = new string[] { "TRUE", "FALSE" };
        static readonly string[] k_BoolZero = new string[] { "TRUE", "FALSE" };
        static readonly string[] k_BoolSingleScan = new string[] { "TRUE", "FALSE" };
        static readonly string[] k_BoolAllowStockListReset = new string[] { "TRUE", "FALSE" };

        /// <summary>
        /// Selects index 0 (TRUE) in each bool combo as a placeholder. Load overwrites it with the
        /// stored value once authentication succeeds.
        /// </summary>
        public SettingsForm(string szErr, bool fIniErr)
        {
            InitializeComponent();

            this.cmdCancel.UpdateButtonStyle();
            this.cmdSave.UpdateButtonStyle();

            m_fIniErr = fIniErr;
            m_szErr = szErr;

            // populate kiosk mode combo
            cboKiosk.DataSource = k_Bool;
            cboKiosk.SelectedIndex = 0;
            cboCache.DataSource = k_BoolCache;
            cboCache.SelectedIndex = 0;
            cboZeroQty.DataSource = k_BoolZero;
            cboZeroQty.SelectedIndex = 0;
            cboSingleScan.DataSource = k_BoolSingleScan;
            cboSingleScan.SelectedIndex = 0;
            AllowStockListResetCbo.DataSource = k_BoolAllowStockListReset;
            AllowStockListResetCbo.SelectedIndex = 0;
        }

        /// <summary>
        /// The controls reach down to about y=443 while the client area is 240x268, so AutoScroll
        /// is what lets the user reach the buttons and device info. The password box is never
        /// filled in, so leaving it empty means the current password is kept.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsForm));
            this.lblSettingInstructions = new Label();
            this.txtPassword = new TextBox();
            this.lblPassword = new Label();
            this.lblKiosk = new Label();
            this.lblCache = new Label();
            this.cboCache = new ComboBox();
            this.lblLicence = new Label();
            this.lblOEMdetails = new Label();
            this.lblUrl = new Label();
            this.txtLicence = new TextBox();
            this.txtUrl = new TextBox();
            this.cboKiosk = new ComboBox();
            this.mainMenu1 = new MainMenu();
            this.cboDefaultStart = new ComboBox();
            this.lblDefaultStart = new Label();
            this.txtHfId = new TextBox();
            this.lblHfId = new Label();
            this.txtFilePrefix = new TextBox();
            this.lblFilePrefix = new Label();
            this.allowStockListLlb = new Label();
            this.AllowStockListResetCbo = new ComboBox();
            this.cboZeroQty = new ComboBox();
            this.lblZeroQty = new Label();
            this.cmdCancel = new STButton();
            this.cmdSave = new STButton();
            this.cboSingleScan = new ComboBox();
            this.singleScanlbl = new Label();
            this.numericQtyWarning = new NumericUpDown();
            this.lblQtyWarning = new Label();
            ((ISupportInitialize)(this.cmdCancel)).BeginInit();
            ((ISupportInitialize)(this.cmdSave)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSettingInstructions
            // 
            this.lblSettingInstructions.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.lblSettingInstructions.Location = new Point(0, 0);
            this.lblSettingInstructions.Name = "lblSettingInstructions";
            this.lblSettingInstructions.Size = new Size(220, 22);
            this.lblSettingInstructions.Text = "Settings";
            this.lblSettingInstructions.TextAlign = ContentAlignment.TopCenter;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(121, 83);
            this.txtPassword.MaxLength = 4;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(91, 21);
            this.txtPassword.TabIndex = 11;
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new Point(3, 85);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(110, 20);
            this.lblPassword.Text = "Admin Password:";
            // 
            // lblKiosk
            // 
            this.lblKiosk.Location = new Point(3, 157);
            this.lblKiosk.Name = "lblKiosk";
            this.lblKiosk.Size = new Size(110, 20);
            this.lblKiosk.Text = "Kiosk Mode:";
            // 
            // lblCache
            // 
            this.lblCache.Location = new Point(3, 256);
            this.lblCache.Name = "lblCache";
            this.lblCache.Size = new Size(110, 20);
            this.lblCache.Text = "Cache Stock Lists:";
            // 
            // cboCache
            // 
            this.cboCache.Location = new Point(121, 254);
            this.cboCache.Name = "cboCache";
            this.cboCache.Size = new Size(91, 22);
            this.cboCache.TabIndex = 4;
            // 
            // lblLicence
            // 
            this.lblLicence.Location = new Point(3, 109);
            this.lblLicence.Name = "lblLicence";
            this.lblLicence.Size = new Size(110, 20);
            this.lblLicence.Text = "Licence Key:";
            // 
            // lblOEMdetails
            // 
            this.lblOEMdetails.Location = new Point(3, 403);
            this.lblOEMdetails.Name = "lblOEMdetails";
            this.lblOEMdetails.Size = new Size(96, 40);
            this.lblOEMdetails.Text = "Device Info:";
            // 
            // lblUrl
            // 
            this.lblUrl.Location = new Point(3, 25);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new Size(120, 20);
            this.lblUrl.Text = "Web Services URL:";
            // 
            // txtLicence
            // 
            this.txtLicence.Location = new Point(121, 107);
            this.txtLicence.MaxLength = 10;
            this.txtLicence.Name = "txtLicence";
            this.txtLicence.PasswordChar = '*';
            this.txtLicence.Size = new Size(91, 21);
            this.txtLicence.TabIndex = 6;
            // 
            // txtUrl
            // 
            this.txtUrl.Location = new Point(3, 41);
            this.txtUrl.MaxLength = 100;
            this.txtUrl.Multiline = true;
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new Size(209, 36);
            this.txtUrl.TabIndex = 5;
            // 
            // cboKiosk
            // 
            this.cboKiosk.Location = new Point(121, 155);
            this.cboKiosk.Name = "cboKiosk";
            this.cboKiosk.Size = new Size(91, 22);
            this.cboKiosk.TabIndex = 4;
            // 
            // cboDefaultStart
            // 
            this.cboDefaultStart.Location = new Point(121, 180);
            this.cboDefaultStart.Name = "cboDefaultStart";
            this.cboDefaultStart.Size = new Size(91, 22);
            this.cboDefaultStart.TabIndex = 2;
            // 
            // lblDefaultStart
            // 
            this.lblDefaultStart.Location = new Point(3, 182);
            this.lblDefaultStart.Name = "lblDefaultStart";
            this.lblDefaultStart.Size = new Size(110, 20);
            this.lblDefaultStart.Text = "Default Start:";
            // 
            // txtHfId
            // 
            this.txtHfId.Location = new Point(121, 131);
            this.txtHfId.MaxLength = 10;
            this.txtHfId.Name = "txtHfId";
            this.txtHfId.Size = new Size(91, 21);
            this.txtHfId.TabIndex = 0;
            // 
            // lblHfId
            // 
            this.lblHfId.Location = new Point(3, 133);
            this.lblHfId.Name = "lblHfId";
            this.lblHfId.Size = new Size(110, 20);
            this.lblHfId.Text = "Health Facility ID:";
            // 
            // txtFilePrefix
            // 
            this.txtFilePrefix.AcceptsReturn = true;
            this.txtFilePrefix.Location = new Point(121, 205);
            this.txtFilePrefix.MaxLength = 10;
            this.txtFilePrefix.Name = "txtFilePrefix";
            this.txtFilePrefix.Size = new Size(91, 21);
            this.txtFilePrefix.TabIndex = 16;
            // 
            // lblFilePrefix
            // 
            this.lblFilePrefix.Location = new Point(3, 207);
            this.lblFilePrefix.Name = "lblFilePrefix";
            this.lblFilePrefix.Size = new Size(120, 20);
            this.lblFilePrefix.Text = "HHT File Prefix:";
            // 
            // allowStockListLlb
            // 
            this.allowStockListLlb.Location = new Point(3, 281);
            this.allowStockListLlb.Name = "allowStockListLlb";
            this.allowStockListLlb.Size = new Size(110, 20);
            this.allowStockListLlb.Text = "Stock List Reset:";
            // 
            // AllowStockListResetCbo
            // 
            this.AllowStockListResetCbo.Location = new Point(121, 279);
            this.AllowStockListResetCbo.Name = "AllowStockListResetCbo";
            this.AllowStockListResetCbo.Size = new Size(91, 22);
            this.AllowStockListResetCbo.TabIndex = 40;
            // 
            // cboZeroQty
            // 
            this.cboZeroQty.Location = new Point(121, 229);
            this.cboZeroQty.Name = "cboZeroQty";
            this.cboZeroQty.Size = new Size(91, 22);
            this.cboZeroQty.TabIndex = 53;
            // 
            // lblZeroQty
            // 
            this.lblZeroQty.Location = new Point(3, 231);
            this.lblZeroQty.Name = "lblZeroQty";
            this.lblZeroQty.Size = new Size(110, 20);
            this.lblZeroQty.Text = "Enable Zero Qty:";
            // 
            // cmdCancel
            // 
            this.cmdCancel.BackColor = Color.PowderBlue;
            this.cmdCancel.BorderColor = Color.SteelBlue;
            this.cmdCancel.Checked = false;
            this.cmdCancel.FocusedColor = Color.DimGray;
            this.cmdCancel.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.cmdCancel.ForeColor = Color.White;
            this.cmdCancel.ImageLocation = new Point(-1, -1);
            this.cmdCancel.Location = new Point(137, 368);
            this.cmdCancel.MaxStretchImageSize = new Size(-1, -1);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.PressedBackColor = Color.PowderBlue;
            this.cmdCancel.PressedBorderColor = Color.SteelBlue;
            this.cmdCancel.Size = new Size(70, 32);
            this.cmdCancel.TabIndex = 12;
            this.cmdCancel.TextDefault = "Cancel";
            this.cmdCancel.TextLocation = new Point(-1, -1);
            this.cmdCancel.VistaButtonInflate = new Size(-2, -2);
            this.cmdCancel.Click += new EventHandler(this.cmdCancel_Click);
            // 
            // cmdSave
            // 
            this.cmdSave.BackColor = Color.PowderBlue;
            this.cmdSave.BorderColor = Color.SteelBlue;
            this.cmdSave.Checked = false;
            this.cmdSave.FocusedColor = Color.DimGray;
            this.cmdSave.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.cmdSave.ForeColor = Color.White;
            this.cmdSave.ImageLocation = new Point(-1, -1);
            this.cmdSave.Location = new Point(29, 368);
            this.cmdSave.MaxStretchImageSize = new Size(-1, -1);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.PressedBackColor = Color.PowderBlue;
            this.cmdSave.PressedBorderColor = Color.SteelBlue;
            this.cmdSave.Size = new Size(70, 32);
            this.cmdSave.TabIndex = 13;
            this.cmdSave.TextDefault = "Save";
            this.cmdSave.TextLocation = new Point(-1, -1);
            this.cmdSave.VistaButtonInflate = new Size(-2, -2);
            this.cmdSave.Click += new EventHandler(this.cmdSave_Click);
            // 
            // cboSingleScan
            // 
            this.cboSingleScan.Location = new Point(121, 304);
            this.cboSingleScan.Name = "cboSingleScan";
            this.cboSingleScan.Size = new Size(91, 22);
            this.cboSingleScan.TabIndex = 67;
            // 
            // singleScanlbl
            // 
            this.singleScanlbl.Location = new Point(3, 306);
            this.singleScanlbl.Name = "singleScanlbl";
            this.singleScanlbl.Size = new Size(129, 20);
            this.singleScanlbl.Text = "Patient Quick Count:";
            // 
            // numericQtyWarning
            // 
            this.numericQtyWarning.Location = new Point(142, 331);
            this.numericQtyWarning.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
            this.numericQtyWarning.Name = "numericQtyWarning";
            this.numericQtyWarning.Size = new Size(70, 22);
            this.numericQtyWarning.TabIndex = 86;
            // 
            // lblQtyWarning
            // 
            this.lblQtyWarning.Location = new Point(3, 333);
            this.lblQtyWarning.Name = "lblQtyWarning";
            this.lblQtyWarning.Size = new Size(140, 20);
            this.lblQtyWarning.Text = "Qty Warning (0 for off):";
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.numericQtyWarning);
            this.Controls.Add(this.lblQtyWarning);
            this.Controls.Add(this.cboSingleScan);
            this.Controls.Add(this.singleScanlbl);
            this.Controls.Add(this.cboZeroQty);
            this.Controls.Add(this.lblZeroQty);
            this.Controls.Add(this.AllowStockListResetCbo);
            this.Controls.Add(this.allowStockListLlb);
            this.Controls.Add(this.txtFilePrefix);
            this.Controls.Add(this.lblFilePrefix);
            this.Controls.Add(this.txtHfId);
            this.Controls.Add(this.lblHfId);
            this.Controls.Add(this.cboDefaultStart);
            this.Controls.Add(this.lblDefaultStart);
            this.Controls.Add(this.cboKiosk);
            this.Controls.Add(this.cboCache);
            this.Controls.Add(this.lblCache);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.txtLicence);
            this.Controls.Add(this.lblUrl);
            this.Controls.Add(this.lblLicence);
            this.Controls.Add(this.lblKiosk);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdSave);
            this.Controls.Add(this.lblOEMdetails);
            this.Controls.Add(this.lblSettingInstructions);
            this.Controls.Add(this.lblPassword);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "SettingsForm";
            this.Text = "StockTaker";
            this.Load += new EventHandler(this.SettingsForm_Load);
            this.Activated += new EventHandler(this.SettingsForm_Activated);
            ((ISupportInitialize)(this.cmdCancel)).EndInit();
            ((ISupportInitialize)(this.cmdSave)).EndInit();
            this.ResumeLayout(false);
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            DialogResult dlgRes = DialogResult.Cancel;
            
            // The settings are only read into the controls after this dialog returns OK. On any
            // other result, the method returns before the current values are shown.
            AuthForm authForm = new AuthForm(m_szErr);
            dlgRes = authForm.ShowDialog();
            authForm.Dispose();
            if (dlgRes != DialogResult.OK)
            {
                // no authentication carry on and close, once the form has been shown
                BeginInvoke(new MethodInvoker(Close));
                return;
            }

            txtLicence.Text = IniMgr.Instance.LicenceKey;
            txtUrl.Text = StockListMgr.Instance.Proxy.Url;
            txtHfId.Text = IniMgr.Instance.FacilityMnemonic;
            // For example, a stored true gives "True", then "TRUE", then index 0. A string missing
            // from the list gives IndexOf -1, which leaves the combo with no selection.
            cboKiosk.SelectedIndex = cboKiosk.Items.IndexOf(IniMgr.Instance.KioskMode.ToString().ToUpper());
            cboCache.SelectedIndex = cboCache.Items.IndexOf(IniMgr.Instance.CacheMode.ToString().ToUpper());
            AllowStockListResetCbo.SelectedIndex = AllowStockListResetCbo.Items.IndexOf(IniMgr.Instance.AllowStockListReset.ToString().ToUpper());
            cboZeroQty.SelectedIndex = cboZeroQty.Items.IndexOf(IniMgr.Instance.ZeroFeature.ToString().ToUpper());
            cboSingleScan.SelectedIndex = cboSingleScan.Items.IndexOf(IniMgr.Instance.SingleScan.ToString().ToUpper());
            txtFilePrefix.Text = IniMgr.Instance.HHTFilePrefix;
            numericQtyWarning.Value = Convert.ToInt32(IniMgr.Instance.QtyWarningNumber);
  
            if (IniMgr.Instance.Components.Count > 0)
            {
                // populate component combo
                foreach (ComponentType comp in IniMgr.Instance.Components)
                {
                    cboDefaultStart.Items.Add(comp);
                }
                // Falls back to the first listed component when the stored default is not among
                // the loaded components.
                if (cboDefaultStart.Items.Contains(IniMgr.Instance.DefaultComponent))
                {
                    cboDefaultStart.SelectedIndex = cboDefaultStart.Items.IndexOf(IniMgr.Instance.DefaultComponent);
                }
                else
                {
                    cboDefaultStart.SelectedIndex = 0;
                }
            }
            else
            {
                // shouldn't ever get to this condition...
                cboDefaultStart.Items.Add(ComponentType.NONE);
                cboDefaultStart.SelectedIndex = 0;
            }
            // Moves the soft input panel button to MainForm's fixed position while this form is
            // open.
            MainForm.MoveWindow(MainForm.FindWindow("MS_SIPBUTTON", null), MainForm.SIP_ICON_LEFT, MainForm.SIP_ICON_TOP, MainForm.SIP_ICON_WIDTH, MainForm.SIP_ICON_HEIGHT);

            // populate oem details
            lblOEMdetails.Text = "Device Info: " + DeviceFacade.GetOemInfo();
        }

        protected override void Dispose(bool disposing)
        {
            // Adds nothing beyond the base disposal.
            base.Dispose(disposing);
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Closes without writing anything, so all edits are discarded.
            Close();
        }

        /// <summary>
        /// Every ValidateSetting and SaveSettings call runs inside the try block. Any exception
        /// there shows the save-error text plus the message, and the form stays open with nothing
        /// written. Each key is added to the dictionary at most once on any path, so Add cannot
        /// meet a duplicate key.
        /// </summary>
        private void cmdSave_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> iniElements = new Dictionary<string, string>();
            bool fNeedRestart = false;
            DialogResult dlgRes = DialogResult.No;

            try
            {
                // licence key change
                if (String.Compare(IniMgr.Instance.LicenceKey, txtLicence.Text, true) != 0)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.LicenceKey.ToString(), txtLicence.Text.Trim().ToUpper());
                    if (m_fIniErr == false)
                    {
                        dlgRes = MessageBox.Show(ResMgr.Instance.GetString("SetFrmLicenceChanged"),
                        "New Licence Key", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (dlgRes == DialogResult.No)
                        {
                            // Answering No aborts the whole save, including the other edits,
                            // because nothing has reached SaveSettings yet.
                            return;
                        }
                        fNeedRestart = true;
                    }
                    iniElements.Add(SettingType.LicenceKey.ToString(), txtLicence.Text.Trim().ToUpper());
                }

                // we have a new password as long as its not max length and not all asterscks
                if (txtPassword.Text.Length <= StockTakerIni.PW_LENGTH
                    && txtPassword.Text.Length > 0
                    && String.Compare(IniMgr.Instance.AdminPassword, txtPassword.Text, false) != 0)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.AdminPw.ToString(), txtPassword.Text.Trim());
                    iniElements.Add(SettingType.AdminPw.ToString(), txtPassword.Text.Trim());
                }

                // facility id changed, so replace description with default value
                if (txtHfId.Text.Trim().Length > 0 && String.Compare(IniMgr.Instance.FacilityMnemonic, txtHfId.Text.Trim(), true) != 0)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.FacilityId.ToString(), txtHfId.Text.Trim());
                    iniElements.Add(SettingType.FacilityId.ToString(), txtHfId.Text.Trim());
                    // A new facility ID also resets the stored facility description to a fixed
                    // placeholder text.
                    iniElements.Add(SettingType.FacilityDesc.ToString(), "Facility Description Unavailable");
                }
                else if (txtHfId.Text.Trim().Length == 0)
                {
                    // An empty facility ID blocks the save before anything is written.
                    MessageBox.Show(ResMgr.Instance.GetString("SetFrmHfIdReq"));
                    return;
                }

                // if hhtfile prefix changed replace it
                iniElements.Add(SettingType.HHTFilePrefix.ToString(), txtFilePrefix.Text.Trim());

                // default component changed
                if ((ComponentType)cboDefaultStart.SelectedItem != IniMgr.Instance.DefaultComponent)
                {
                    // NONE skips validation but is still saved as the default start.
                    if ((ComponentType)cboDefaultStart.SelectedItem != ComponentType.NONE)
                    {
                        IniMgr.Instance.ValidateSetting(SettingType.DefaultStart.ToString(), cboDefaultStart.SelectedItem.ToString());
                    }
                    iniElements.Add(SettingType.DefaultStart.ToString(), cboDefaultStart.SelectedItem.ToString());
                }

                // cache mode changed
                if (Convert.ToBoolean(cboCache.SelectedValue) != IniMgr.Instance.CacheMode)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.CacheMode.ToString(), cboCache.SelectedValue.ToString());
                    iniElements.Add(SettingType.CacheMode.ToString(), cboCache.SelectedValue.ToString());
                }

                // zero qty feature changed
                if (Convert.ToBoolean(cboZeroQty.SelectedValue) != IniMgr.Instance.ZeroFeature)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.ZeroFeature.ToString(), cboZeroQty.SelectedValue.ToString());
                    iniElements.Add(SettingType.ZeroFeature.ToString(), cboZeroQty.SelectedValue.ToString());
                }

                // single scan changed
                if (Convert.ToBoolean(cboSingleScan.SelectedValue) != IniMgr.Instance.SingleScan)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.SingleScan.ToString(), cboSingleScan.SelectedValue.ToString());
                    iniElements.Add(SettingType.SingleScan.ToString(), cboSingleScan.SelectedValue.ToString());
                }

                // kiosk mode changed
                if (Convert.ToBoolean(cboKiosk.SelectedValue) != IniMgr.Instance.KioskMode)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.KioskMode.ToString(), cboKiosk.SelectedValue.ToString());
                    iniElements.Add(SettingType.KioskMode.ToString(), cboKiosk.SelectedValue.ToString());
                }

                // stock list reset changed
                if (Convert.ToBoolean(AllowStockListResetCbo.SelectedValue) != IniMgr.Instance.AllowStockListReset)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.AllowStockListReset.ToString(), AllowStockListResetCbo.SelectedValue.ToString());
                    iniElements.Add(SettingType.AllowStockListReset.ToString(), AllowStockListResetCbo.SelectedValue.ToString());
                }
          
                // webservice url changed and its poplulated (local file based component)
                if ((txtUrl.Text.Length > 0
                    && String.Compare(StockListMgr.Instance.Proxy.Url, txtUrl.Text, true) != 0)
                    || m_fIniErr == true)
                {
                    IniMgr.Instance.ValidateSetting(SettingType.WebServiceUrl.ToString(), txtUrl.Text.Trim());
                    iniElements.Add(SettingType.WebServiceUrl.ToString(), txtUrl.Text.Trim());
                }
                // The warning threshold is always sent, from 0 to the control's maximum of 999999.
                iniElements.Add(SettingType.QtyWarning.ToString(), numericQtyWarning.Value.ToString());

                // anything to change?
                IniMgr.Instance.SaveSettings(iniElements, false);

                // if we get here we need to restart...
                if (m_fIniErr)
                {
                    MessageBox.Show(ResMgr.Instance.GetString("SetFrmRestartApp"));
                }
                else if (fNeedRestart)
                {
                    Application.Exit();
                }
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResMgr.Instance.GetString("SetFrmSaveErr") + ex.Message,
                    "Save Error");
            }
        }

        private void SettingsForm_Activated(object sender, EventArgs e)
        {
            // Finds this form's window by its caption and hides the Start button every time the
            // form is activated.
            MainForm.SHFullScreen(MainForm.FindWindow(null, Text), 
                MainForm.HIDE_START);
        }
    }
}
