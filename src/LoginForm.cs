/*
 * Lets a user either pick an existing user and log in, or enter a first and last name to register
 * a new one. On load, the combo box is bound to StockListMgr.Instance.SrUsers and preselects the
 * last user who logged in. When that list is empty, a placeholder string is added instead, and the
 * login handler checks for that string to tell that there are no users. Logging in records the
 * chosen user on StockListMgr and opens UploadDownloadForm. Adding a user checks the network, the
 * names and duplicates before handing the trimmed names to UploadUserForm. Both paths show the
 * next form before closing this one.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Data;

using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace StockTaker
{
    /// <summary>
    /// Login form
    /// </summary>
    public class LoginForm : System.Windows.Forms.Form
    {
        #region Constants

        /// <summary>
        /// Placeholder shown when there are no users; cmdLogin_Click compares the first combo item
        /// with this exact text to detect that case.
        /// </summary>
        const string k_NoUsers = "There are no available users";

        #endregion

        #region Private Variables

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ComboBox cboUsers;
        private System.Windows.Forms.Label lblExisting;
        private System.Windows.Forms.Label lblNew;
        private StockTaker.Common.UI.STButton cmdLogin;
        private System.Windows.Forms.MainMenu mnuMenu;
        private System.Windows.Forms.TextBox txtFirstName;
        private System.Windows.Forms.TextBox txtLastName;
        private System.Windows.Forms.Label lblFirstName;
        private System.Windows.Forms.Label lblLastName;
        private StockTaker.Common.UI.STButton cmdCancel;
        private StockTaker.Common.UI.STButton cmdAdd;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Soft keyboard component, owned by the components container created in
        /// InitializeComponent.
        /// </summary>
        private Microsoft.WindowsCE.Forms.InputPanel iplKeyboard;

        #endregion

        #region Dispose
        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose( disposing );
        }
        #endregion

        #region Initialise Component

        /// <summary>
        /// Initialise the display
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTitle = new System.Windows.Forms.Label();
            this.cboUsers = new System.Windows.Forms.ComboBox();
            this.lblExisting = new System.Windows.Forms.Label();
            this.lblNew = new System.Windows.Forms.Label();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.cmdLogin = new StockTaker.Common.UI.STButton();
            this.iplKeyboard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.lblLastName = new System.Windows.Forms.Label();
            this.cmdCancel = new StockTaker.Common.UI.STButton();
            this.mnuMenu = new System.Windows.Forms.MainMenu();
            this.cmdAdd = new StockTaker.Common.UI.STButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmdLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAdd)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(80, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(88, 24);
            this.lblTitle.Text = "Login";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // cboUsers
            // 
            this.cboUsers.Location = new System.Drawing.Point(8, 192);
            this.cboUsers.Name = "cboUsers";
            this.cboUsers.Size = new System.Drawing.Size(208, 22);
            this.cboUsers.TabIndex = 9;
            // 
            // lblExisting
            // 
            this.lblExisting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblExisting.Location = new System.Drawing.Point(88, 176);
            this.lblExisting.Name = "lblExisting";
            this.lblExisting.Size = new System.Drawing.Size(80, 16);
            this.lblExisting.Text = "Existing User";
            // 
            // lblNew
            // 
            this.lblNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblNew.Location = new System.Drawing.Point(96, 32);
            this.lblNew.Name = "lblNew";
            this.lblNew.Size = new System.Drawing.Size(64, 20);
            this.lblNew.Text = "New User";
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(8, 64);
            this.txtFirstName.MaxLength = 20;
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size(184, 21);
            this.txtFirstName.TabIndex = 6;
            // 
            // cmdLogin
            // 
            this.cmdLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdLogin.Location = new System.Drawing.Point(8, 224);
            this.cmdLogin.Name = "cmdLogin";
            this.cmdLogin.Size = new System.Drawing.Size(72, 32);
            this.cmdLogin.TabIndex = 5;
            this.cmdLogin.TextDefault = "Login";
            this.cmdLogin.Click += new System.EventHandler(this.cmdLogin_Click);
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(8, 104);
            this.txtLastName.MaxLength = 20;
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size(184, 21);
            this.txtLastName.TabIndex = 4;
            // 
            // lblFirstName
            // 
            this.lblFirstName.Location = new System.Drawing.Point(8, 48);
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.Size = new System.Drawing.Size(64, 16);
            this.lblFirstName.Text = "First Name:";
            // 
            // lblLastName
            // 
            this.lblLastName.Location = new System.Drawing.Point(8, 88);
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.Size = new System.Drawing.Size(64, 16);
            this.lblLastName.Text = "Last Name:";
            // 
            // cmdCancel
            // 
            this.cmdCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdCancel.Location = new System.Drawing.Point(144, 224);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(88, 32);
            this.cmdCancel.TabIndex = 1;
            this.cmdCancel.TextDefault = "Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdAdd
            // 
            this.cmdAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdAdd.Location = new System.Drawing.Point(8, 128);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new System.Drawing.Size(88, 32);
            this.cmdAdd.TabIndex = 0;
            this.cmdAdd.TextDefault = "Add User";
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // LoginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.cmdAdd);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.lblLastName);
            this.Controls.Add(this.lblFirstName);
            this.Controls.Add(this.txtLastName);
            this.Controls.Add(this.cmdLogin);
            this.Controls.Add(this.txtFirstName);
            this.Controls.Add(this.lblNew);
            this.Controls.Add(this.lblExisting);
            this.Controls.Add(this.cboUsers);
            this.Controls.Add(this.lblTitle);
            this.Menu = this.mnuMenu;
            this.Name = "LoginForm";
            this.Text = "StockReceiver";
            this.Load += new System.EventHandler(this.Login_Load);
            this.Activated += new System.EventHandler(this.Login_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.LoginForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.cmdLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAdd)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public LoginForm()
        {
            // The buttons exist only after InitializeComponent, so UpdateButtonStyle must be
            // called after it.
            InitializeComponent();

            //Used to update the STButtons' images
            this.cmdLogin.UpdateButtonStyle();
            this.cmdAdd.UpdateButtonStyle();
            this.cmdCancel.UpdateButtonStyle();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Form load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Login_Load(object sender, System.EventArgs e)
        {
            try
            {
                // existing SR users
                if (StockListMgr.Instance.SrUsers != null && StockListMgr.Instance.SrUsers.Count > 0)
                {
                    // DisplayMember and ValueMember are set before DataSource, so the binding uses
                    // them as soon as the list is attached.
                    this.cboUsers.DisplayMember = StUser.FULL_NAME_PROP;
                    this.cboUsers.ValueMember = StUser.USER_ID_PROP;
                    this.cboUsers.DataSource = StockListMgr.Instance.SrUsers;

                    //If the last user is available, display it as the selected user
                    if (StockListMgr.Instance.LastSrUser != -1)
                    {
                        for (int i = 0; i < this.cboUsers.Items.Count; i++)
                        {
                            // Example: if LastSrUser is 42 and the third bound user has UserId 42,
                            // SelectedIndex becomes 2 and the search stops.
                            if (((StUser)this.cboUsers.Items[i]).UserId == StockListMgr.Instance.LastSrUser)
                            {
                                this.cboUsers.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Login is disabled and the placeholder is added as item 0 so that the combo
                    // shows a message rather than an empty box.
                    cmdLogin.Enabled = false;
                    this.cboUsers.Enabled = false;
                    this.cboUsers.Items.Add(k_NoUsers);
                    this.cboUsers.SelectedIndex = 0;
                }

                // Finds the window with class name MS_SIPBUTTON and moves it to a fixed position
                // and size on every load.
                MainForm.MoveWindow(MainForm.FindWindow("MS_SIPBUTTON", null), MainForm.SIP_ICON_LEFT, MainForm.SIP_ICON_TOP, MainForm.SIP_ICON_WIDTH, MainForm.SIP_ICON_HEIGHT);
            }

            catch (Exception oEx)
            {
                MessageBox.Show(ResMgr.Instance.GetString("LgnFrmFrmLoadErr") + oEx.Message, 
                    "Form Load Error", MessageBoxButtons.OK, 
                    MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                // Any failure while loading ends the form after the message.
                this.Close();
            }
        }

        /// <summary>
        /// Logs the user on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdLogin_Click(object sender, System.EventArgs e)
        {
            try
            {
            // Item 0 equals k_NoUsers only when Login_Load found no users; otherwise the items are
            // the bound StUser objects.
            if (this.cboUsers.Items[0].ToString() != k_NoUsers)
            {
                // IndexOf locates the selected StUser in SrUsers, so CurrentSRUser is the matching
                // element of that list.
                StockListMgr.Instance.CurrentSRUser = 
                    StockListMgr.Instance.SrUsers[
                    StockListMgr.Instance.SrUsers.IndexOf(
                        (StUser)this.cboUsers.SelectedItem)];
                UploadDownloadForm nextForm = new UploadDownloadForm();
                nextForm.Show();
                // Saved so that the next Login_Load can preselect this user.
                StockListMgr.Instance.LastSrUser = StockListMgr.Instance.CurrentSRUser.UserId;
                this.Close();
            }
            else
            {
                MessageBox.Show(ResMgr.Instance.GetString("UpUsrFrmNoUser"), "No Existing Users");
            }
			
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Form activated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Login_Activated(object sender, System.EventArgs e)
        {
            //to fullscreen
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }
		
        /// <summary>
        /// Cancels program
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Adds a new user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdAdd_Click(Object sender, System.EventArgs e)
        {
            string sFullName = string.Empty;

            try
            {
                // Checks run in order: network, then first name, then last name, then duplicate
                // name; the first failure shows its message and stops.
                if(!NetworkMgr.Connected)
                {
                    MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"), "Network Unavailable",
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }
                if (this.txtFirstName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(ResMgr.Instance.GetString("LgnFrmFnameRequired"), "Frist Name Required");
                    return;
                }

                if (this.txtLastName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(ResMgr.Instance.GetString("LgnFrmLnameRequired"), "Last Name Required");
                    return;
                }

                // Names are trimmed, so "  Ann " and "Smith" give "Ann Smith".
                sFullName = this.txtFirstName.Text.Trim() + " " + this.txtLastName.Text.Trim();

                foreach (StUser srUser in StockListMgr.Instance.SrUsers)
                {
                    // The comparison ignores case, so "ann smith" matches an existing "Ann Smith"
                    // and is rejected.
                    if (string.Compare(srUser.FullName, sFullName, true) == 0)
                    {
                        MessageBox.Show(ResMgr.Instance.GetString("LgnFrmUserExists"));
                        return;
                    }

                }

                // Only trimmed, non-empty, non-duplicate names reach UploadUserForm.
                UploadUserForm nextForm = new UploadUserForm(
                    this.txtFirstName.Text.Trim(), this.txtLastName.Text.Trim());

                nextForm.Show();
                this.Close();
            }

            catch (Exception oEx)
            {
                throw oEx;
            }
        }
		
		private void LoginForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs on every close, whichever button caused it, and turns off the soft input panel.
			MainForm.SipShowIM(MainForm.HIDE_SIP);
		}
        #endregion

    }
}
