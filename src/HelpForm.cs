/*
 * A full-screen help form. It shows localized help text from ResMgr and a version label, and Done
 * closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace StockTaker
{
	/// <summary>
	/// Summary description for HelpForm.
	/// </summary>
	public class HelpForm : Form
	{
		private const int SHFS_HIDESTARTICON = 0x0020;

        private Label lblHelpTitle;
        private TextBox txtHelp;
		private Label lblVersion;
        private Common.UI.STButton cmdDone;
	
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpForm));
            this.lblHelpTitle = new System.Windows.Forms.Label();
            this.txtHelp = new System.Windows.Forms.TextBox();
			this.lblVersion = new System.Windows.Forms.Label();
            this.cmdDone = new StockTaker.Common.UI.STButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDone)).BeginInit();
			this.SuspendLayout();
			// 
            // lblHelpTitle
			// 
			this.lblHelpTitle.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold);
            this.lblHelpTitle.Location = new System.Drawing.Point(80, 0);
            this.lblHelpTitle.Name = "lblHelpTitle";
            this.lblHelpTitle.Size = new System.Drawing.Size(80, 32);
            this.lblHelpTitle.Text = "Help";
            this.lblHelpTitle.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
            // txtHelp
            // 
            this.txtHelp.Location = new System.Drawing.Point(2, 48);
            this.txtHelp.Multiline = true;
            this.txtHelp.Name = "txtHelp";
            this.txtHelp.ReadOnly = true;
            this.txtHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtHelp.Size = new System.Drawing.Size(236, 192);
            this.txtHelp.TabIndex = 1;
			// 
			// lblVersion
			// 
			this.lblVersion.Font = new System.Drawing.Font("Arial", 8.25F);
			this.lblVersion.Location = new System.Drawing.Point(50, 32);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(140, 16);
            this.lblVersion.Text = "Version 2.7.6";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
            // cmdDone
			// 
            this.cmdDone.BackColor = System.Drawing.Color.PowderBlue;
            this.cmdDone.BorderColor = System.Drawing.Color.SteelBlue;
            this.cmdDone.ButtonStyle = Resco.Controls.OutlookControls.ImageButton.ButtonType.Opaque;
            this.cmdDone.Checked = false;
            this.cmdDone.FocusedColor = System.Drawing.Color.DimGray;
            this.cmdDone.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.cmdDone.ForeColor = System.Drawing.Color.White;
            this.cmdDone.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(201))))), System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(210)))), ((int)(((byte)(255))))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
            this.cmdDone.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(210)))), ((int)(((byte)(255))))), System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(201))))), Resco.Controls.OutlookControls.FillDirection.LeftToRight);
            this.cmdDone.ImageLocation = new System.Drawing.Point(-1, -1);
            this.cmdDone.Location = new System.Drawing.Point(85, 248);
            this.cmdDone.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
            this.cmdDone.Name = "cmdDone";
            this.cmdDone.PressedBackColor = System.Drawing.Color.PowderBlue;
            this.cmdDone.PressedBorderColor = System.Drawing.Color.SteelBlue;
            this.cmdDone.Size = new System.Drawing.Size(70, 32);
            this.cmdDone.TabIndex = 2;
            this.cmdDone.TextDefault = "Done";
            this.cmdDone.TextLocation = new System.Drawing.Point(-1, -1);
            this.cmdDone.VistaButtonInflate = new System.Drawing.Size(-2, -2);
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
			// 
			// HelpForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
			this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.txtHelp);
            this.Controls.Add(this.cmdDone);
            this.Controls.Add(this.lblHelpTitle);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "HelpForm";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.HelpForm_Load);
			this.Activated += new System.EventHandler(this.HelpForm_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.cmdDone)).EndInit();
			this.ResumeLayout(false);

		}
			
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Form Constructors

		public HelpForm()
		{
			InitializeComponent();
            this.cmdDone.UpdateButtonStyle();
            // The help text comes from the resource key rather than the designer, so it follows
            // the current language.
            this.txtHelp.Text = ResMgr.Instance.GetString("HelpFrmHelpText");
        }
	
		#endregion
		#region Form Events

        private void HelpForm_Load(object sender, EventArgs e)
        {

        }

		private void cmdDone_Click(object sender, EventArgs e)
		{
            this.Close();
		}
		#endregion

		/// <summary>
		/// Runs on every activation. It finds the form's window by its caption and hides the start
		/// icon through MainForm.SHFullScreen.
		/// </summary>
		private void HelpForm_Activated(object sender, EventArgs e)
		{
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), SHFS_HIDESTARTICON);
		}
	}
}
