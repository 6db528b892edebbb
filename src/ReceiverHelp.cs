/*
 * Shows receiving help text loaded from the resource strings, with a Done button that closes the
 * form. Each time the form is activated it hides the device's start icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using OpenNETCF.Windows.Forms;


namespace StockTaker
{
	/// <summary>
	/// Form whose title text, StockReceiver, is also what the Activated handler passes to
	/// FindWindow, so changing Text changes which window is made full screen.
	/// </summary>
	public class ReceiverHelp : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StockTaker.ReceiverHelp));
			this.lblHelpTitle = new System.Windows.Forms.Label();
			this.cmdDone = new StockTaker.Common.UI.STButton();
			this.txtHelp = new System.Windows.Forms.TextBox();
			this.lblVersion = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHelpTitle
			// 
			this.lblHelpTitle.Font = new System.Drawing.Font("Arial Black", 14.25F, ((System.Drawing.FontStyle.Bold)));
			this.lblHelpTitle.Location = new System.Drawing.Point(80, 0);
			this.lblHelpTitle.Name = "lblHelpTitle";
			this.lblHelpTitle.Size = new System.Drawing.Size(80, 32);
			this.lblHelpTitle.Text = "Help";
			this.lblHelpTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdDone
			// 
			this.cmdDone.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle.Bold)));
			this.cmdDone.Location = new System.Drawing.Point(85, 248);
			this.cmdDone.Name = "cmdDone";
			this.cmdDone.Size = new System.Drawing.Size(70, 32);
			this.cmdDone.TabIndex = 2;
			this.cmdDone.TextDefault = "Done";
			this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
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
			this.lblVersion.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular);
			this.lblVersion.Location = new System.Drawing.Point(50, 32);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(140, 16);
			this.lblVersion.Text = "Version 2.0.0";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ReceiverHelp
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
			this.Name = "ReceiverHelp";
			this.Text = "StockReceiver";
			this.Load += new System.EventHandler(this.ReceiverHelp_Load);
			this.Activated += new System.EventHandler(this.ReceiverHelp_Activated);
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private System.Windows.Forms.Label lblHelpTitle;

		#region Member Declarations 
		/// <summary>
		/// Read-only and multiline with a vertical scroll bar, so long help text scrolls inside the
		/// fixed 236 by 192 box.
		/// </summary>
		private System.Windows.Forms.TextBox txtHelp;
		private System.Windows.Forms.Label lblVersion;
		private StockTaker.Common.UI.STButton cmdDone;
		#endregion

		#region Construction/Destruction
		/// <summary>
		/// Styles the Done button once it exists, then fills the read-only multiline box from the
		/// ReceiverHelpText resource.
		/// </summary>
		public ReceiverHelp()
		{
			// Must come first, because cmdDone and txtHelp are null until InitializeComponent
			// creates them.
			InitializeComponent();
			cmdDone.UpdateButtonStyle();
			this.txtHelp.Text = ResMgr.Instance.GetString("ReceiverHelpText");
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Handlers
		/// <summary>
		/// Wired in InitializeComponent but empty; all setup happens in the constructor.
		/// </summary>
		private void ReceiverHelp_Load(object sender, System.EventArgs e)
		{
		}

		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			// ControlBox is false, so this button is the form's own way to close itself.
			this.Close();
		}
		
		/// <summary>
		/// Looks up the window by its title, StockReceiver, and hides the start icon each time the
		/// form becomes active.
		/// </summary>
		private void ReceiverHelp_Activated(object sender, System.EventArgs e)
		{
			//don't let the user access the taskbar
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}
		#endregion
	}
}
