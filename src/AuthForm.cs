/*
 * A modal dialog that collects an admin password of up to four digits. Digits come from an
 * on-screen number pad built at runtime and from hardware key presses, and both routes pass
 * through PasswordUpdateByKey into a disabled text box. OK compares the entry with the admin
 * password from IniMgr and sets DialogResult.OK on a match; Cancel sets DialogResult.Cancel. On
 * load the form shows any error message passed in and, if the device supplies a keyboard
 * controller, locks its ALT key. Closing unlocks and disposes that controller.
 */
using Resco.Controls.OutlookControls;
using StockTaker.Common.UI;
using StockTaker.Device;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace StockTaker
{
	/// <summary>
	/// Summary description for AuthForm.
	/// </summary>
	public class AuthForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Label of the on-screen backspace button, and also the value PasswordUpdateByKey compares
		/// against to tell a backspace from a digit.
		/// </summary>
		private const string k_BackSpaceText = "<-";
		/// <summary>
		/// Enforced by PasswordUpdateByKey; keep it in step with the text box MaxLength of 4 set in
		/// InitializeComponent.
		/// </summary>
		private const int k_MaxPwLen = 4;
		/// <summary>
		/// Shown once on load unless it equals string.Empty.
		/// </summary>
		private string	m_szErrMessage;
		private Label   lblAuthInstructions;
		private STButton  cmdOk;
		private STButton  cmdCancel;
		private TextBox txtPassword;
		private Label   lblPassword;
		private SIPControl sipNumPad;
		private KeyboardController _keyboard;

		#region Designer stuff

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthForm));
			this.lblAuthInstructions = new System.Windows.Forms.Label();
			this.cmdOk = new StockTaker.Common.UI.STButton();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cmdOk)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			this.SuspendLayout();
			// 
			// lblAuthInstructions
			// 
			this.lblAuthInstructions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblAuthInstructions.Location = new System.Drawing.Point(0, 16);
			this.lblAuthInstructions.Name = "lblAuthInstructions";
			this.lblAuthInstructions.Size = new System.Drawing.Size(232, 64);
			this.lblAuthInstructions.Text = "Please enter the StockTaker admin password to continue.  Contact your systems adm" +
				"inistrator if your require further support.";
			this.lblAuthInstructions.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdOk
			// 
			this.cmdOk.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdOk.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdOk.ButtonStyle = ImageButton.ButtonType.GradientVista;
			this.cmdOk.Checked = false;
			this.cmdOk.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdOk.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdOk.ForeColor = System.Drawing.Color.White;
			this.cmdOk.GradientColors = new GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), FillDirection.ToLeft);
			this.cmdOk.GradientColorsPressed = new GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), FillDirection.ToLeft);
			this.cmdOk.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdOk.Location = new System.Drawing.Point(24, 248);
			this.cmdOk.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdOk.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdOk.Size = new System.Drawing.Size(70, 32);
			this.cmdOk.TabIndex = 3;
			this.cmdOk.TextDefault = "OK";
			this.cmdOk.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdOk.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.BackColor = System.Drawing.Color.PowderBlue;
			this.cmdCancel.BorderColor = System.Drawing.Color.SteelBlue;
			this.cmdCancel.ButtonStyle = ImageButton.ButtonType.GradientVista;
			this.cmdCancel.Checked = false;
			this.cmdCancel.FocusedColor = System.Drawing.Color.DimGray;
			this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdCancel.ForeColor = System.Drawing.Color.White;
			this.cmdCancel.GradientColors = new GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), FillDirection.ToLeft);
			this.cmdCancel.GradientColorsPressed = new GradientColor(System.Drawing.Color.FromArgb(((System.Byte)(114)), ((System.Byte)(210)), ((System.Byte)(255))), System.Drawing.Color.FromArgb(((System.Byte)(65)), ((System.Byte)(166)), ((System.Byte)(201))), FillDirection.ToLeft);
			this.cmdCancel.ImageLocation = new System.Drawing.Point(-1, -1);
			this.cmdCancel.Location = new System.Drawing.Point(136, 248);
			this.cmdCancel.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.PressedBackColor = System.Drawing.Color.PowderBlue;
			this.cmdCancel.PressedBorderColor = System.Drawing.Color.SteelBlue;
			this.cmdCancel.Size = new System.Drawing.Size(70, 32);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.TextLocation = new System.Drawing.Point(-1, -1);
			this.cmdCancel.VistaButtonInflate = new System.Drawing.Size(-2, -2);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// txtPassword
			// 
			this.txtPassword.Enabled = false;
			this.txtPassword.Location = new System.Drawing.Point(112, 120);
			this.txtPassword.MaxLength = k_MaxPwLen;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(100, 21);
			this.txtPassword.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 120);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(96, 20);
			this.lblPassword.Text = "Admin Password:";
			// 
			// AuthForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.lblAuthInstructions);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AuthForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.AuthForm_Load);
			this.Activated += new System.EventHandler(this.AuthForm_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AuthForm_Closing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AuthForm_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.cmdOk)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		public AuthForm( string szErrMessage )
		{
			InitializeComponent();
						
			// The password box is disabled, so hardware keys only reach AuthForm_KeyPress because
			// the form previews key events.
			this.KeyPreview = true;			
			this.cmdCancel.UpdateButtonStyle();
			this.cmdOk.UpdateButtonStyle();
			m_szErrMessage = szErrMessage;
				
			this.cmdOk.Focus();

			// Runs after InitializeComponent because SetupNumPad reads this.Width to choose its
			// scale.
			SetupNumPad();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
	
		#region Event Handlers

		private void AuthForm_Load(object sender, System.EventArgs e)
		{
			if (m_szErrMessage != string.Empty)
			{
				MessageBox.Show(m_szErrMessage);
			}

			// May be null; the ALT lock is then skipped, and Closing has nothing to release.
			_keyboard = DeviceFacade.GetKeybaordController();
			if (_keyboard != null)
			{
				//Disable Intermec keyboard ALT key 
				_keyboard.AltLocked = true;
			}			
		}

		private void SetupNumPad()
		{
			int scale = 1;
			
			// Only a width of exactly 480 doubles the layout; for example, the pad then sits at
			// (160, 300) and is 200 by 200.
			if (this.Width == 480)
			{
				scale = 2;
			}

			//Create numpad
			sipNumPad = new SIPControl();
			sipNumPad.Location = new Point(80 * scale, 150 * scale);
			sipNumPad.Size = new Size(100 * scale, 100 * scale);

			
			ButtonRow row1, row2, row3, row4;

			row1 = new ButtonRow(new string[] {"7", "8", "9", k_BackSpaceText}, 0, 0 , scale);
			row1.Space = 4;
			sipNumPad.Rows.Add(row1);
		
			// Rows are 22 * scale apart, so row 2 starts at y = 22 on a 240-wide form and at y =
			// 44 on a 480-wide one.
			row2 = new ButtonRow(new string[] {"4", "5", "6"}, 0, (22 * scale), scale);
			row2.Space = 4;
			sipNumPad.Rows.Add(row2);

			row3 = new ButtonRow(new string[] {"1", "2", "3"}, 0, (44 * scale), scale);
			row3.Space = 4;
			sipNumPad.Rows.Add(row3);

			// The lone 0 key is indented by 24 * scale instead of starting at the left edge.
			row4 = new ButtonRow(new string[] {"0"}, 24 * scale, (66 * scale), scale);
			row4.Space = 4;
			sipNumPad.Rows.Add(row4);

			sipNumPad.ButtonClick += new ButtonClickEventHandler(sipNumPad_ButtonClick);

			this.Controls.Add(sipNumPad);
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;		
		}

		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			if ( txtPassword.Text.Trim().Length == 0 )
			{
				MessageBox.Show(ResMgr.Instance.GetString("AuthFrmNoPassword"));
				return;
			}

			// The third argument makes the comparison ignore case; on a match the DialogResult
			// closes the modal dialog.
			if ( string.Compare( txtPassword.Text, IniMgr.Instance.AdminPassword, true) == 0 )
			{
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				// A wrong entry is cleared so the next attempt starts from an empty box.
				txtPassword.Text = string.Empty;
				MessageBox.Show(ResMgr.Instance.GetString("AuthFrmPwordIncorrect"));
			}
		}

		private void sipNumPad_ButtonClick( object sender, ButtonClickEventArgs e )
		{
			PasswordUpdateByKey(e.Button.Text);
		}

		private void AuthForm_Activated( object sender, EventArgs e )
		{
			// The window is found by its title, so this relies on Text still being the form's
			// caption.
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}

		private void AuthForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//Numbers and backspace only from hardware keys
			if ( Char.IsDigit(e.KeyChar) || e.KeyChar == 8 )
			{
				// A hardware backspace (char 8) becomes the string "\b", which PasswordUpdateByKey
				// treats as backspace.
				PasswordUpdateByKey(new String(e.KeyChar, 1));
			}
		}

		/// <summary>
		/// Builds up the password from clicks and HW Key press events
		/// </summary>
		private void PasswordUpdateByKey( string key )
		{
			if ( key == k_BackSpaceText || key == "\b" ) //BackSpace
			{
				if ( txtPassword.Text.Length > 0 )
				{
					txtPassword.Text = txtPassword.Text.Substring(0, txtPassword.Text.Length-1);
				}
			}
			else
			{
				// Once four characters are entered, further digits are ignored until a backspace
				// is pressed.
				if ( txtPassword.Text.Length < k_MaxPwLen )
				{
					txtPassword.Text += key;
				}
			}
		}

		#endregion

		private void AuthForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_keyboard != null)
			{
				// The ALT key is unlocked before disposing, and the field is cleared so a repeated
				// Closing does nothing.
				_keyboard.AltLocked = false;
				_keyboard.Dispose();
				_keyboard = null;
			}	
		}
	}
}
