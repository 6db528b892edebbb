using System;
using System.Drawing;
using System.Windows.Forms;

using StockTaker.Common.UI;
namespace StockTaker
{
    partial class DownloadNPRsForm
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	this.lblDownloadNPRDialog = new System.Windows.Forms.Label();
        	this.cmdCancel = new StockTaker.Common.UI.STButton();
        	this.cmdContinue = new StockTaker.Common.UI.STButton();
        	this.cmdExit = new StockTaker.Common.UI.STButton();
        	this.txtDialog = new System.Windows.Forms.TextBox();
        	this.tmrWebMethMonitor = new System.Windows.Forms.Timer();
        	((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
        	((System.ComponentModel.ISupportInitialize)(this.cmdContinue)).BeginInit();
        	((System.ComponentModel.ISupportInitialize)(this.cmdExit)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// lblDownloadNPRDialog
        	// 
        	this.lblDownloadNPRDialog.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
        	this.lblDownloadNPRDialog.Location = new System.Drawing.Point(40, 16);
        	this.lblDownloadNPRDialog.Name = "lblDownloadNPRDialog";
        	this.lblDownloadNPRDialog.Size = new System.Drawing.Size(160, 56);
        	this.lblDownloadNPRDialog.Text = "Downloading Available NPRs";
        	this.lblDownloadNPRDialog.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        	// 
        	// cmdCancel
        	// 
        	this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
        	this.cmdCancel.Location = new System.Drawing.Point(76, 248);
        	this.cmdCancel.Name = "cmdCancel";
        	this.cmdCancel.Size = new System.Drawing.Size(88, 32);
        	this.cmdCancel.TabIndex = 2;
        	this.cmdCancel.TextDefault = "Cancel";
        	this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
        	// 
        	// cmdContinue
        	// 
        	this.cmdContinue.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
        	this.cmdContinue.Location = new System.Drawing.Point(8, 248);
        	this.cmdContinue.Name = "cmdContinue";
        	this.cmdContinue.Size = new System.Drawing.Size(88, 32);
        	this.cmdContinue.TabIndex = 4;
        	this.cmdContinue.TextDefault = "Continue";
        	this.cmdContinue.Visible = false;
        	this.cmdContinue.Click += new System.EventHandler(this.cmdContinue_Click);
        	// 
        	// cmdExit
        	// 
        	this.cmdExit.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
        	this.cmdExit.Location = new System.Drawing.Point(144, 248);
        	this.cmdExit.Name = "cmdExit";
        	this.cmdExit.Size = new System.Drawing.Size(88, 32);
        	this.cmdExit.TabIndex = 1;
        	this.cmdExit.TextDefault = "Exit";
        	this.cmdExit.Visible = false;
        	this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
        	// 
        	// txtDialog
        	// 
        	this.txtDialog.Location = new System.Drawing.Point(15, 88);
        	this.txtDialog.Multiline = true;
        	this.txtDialog.Name = "txtDialog";
        	this.txtDialog.ReadOnly = true;
        	this.txtDialog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        	this.txtDialog.Size = new System.Drawing.Size(216, 128);
        	this.txtDialog.TabIndex = 0;
        	this.txtDialog.Visible = false;
        	// 
        	// tmrWebMethMonitor
        	// 
        	this.tmrWebMethMonitor.Tick += new System.EventHandler(this.tmrWebMethMonitor_Tick);
        	// 
        	// DownloadNPRsForm
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        	this.ClientSize = new System.Drawing.Size(234, 288);
        	this.ControlBox = false;
        	this.Controls.Add(this.txtDialog);
        	this.Controls.Add(this.cmdExit);
        	this.Controls.Add(this.cmdCancel);
        	this.Controls.Add(this.lblDownloadNPRDialog);
        	this.Controls.Add(this.cmdContinue);
        	this.Name = "DownloadNPRsForm";
        	this.Text = "StockTaker";
        	this.Load += new System.EventHandler(this.DownloadNPRsForm_Load);
        	this.Activated += new System.EventHandler(this.DownloadNPRsForm_Activated);
        	((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
        	((System.ComponentModel.ISupportInitialize)(this.cmdContinue)).EndInit();
        	((System.ComponentModel.ISupportInitialize)(this.cmdExit)).EndInit();
        	this.ResumeLayout(false);
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                // Stop the animation before its drawing objects go
                lock(this)
                {
                    if (m_AniTimer != null) m_AniTimer.Dispose();
                    m_AniTimer = null;
                    if (m_Graphic != null) m_Graphic.Dispose();
                    if (m_bmpAnim != null) m_bmpAnim.Dispose();
                    m_Attr.Dispose();
                }
            }
            base.Dispose( disposing );            
        }
        #endregion

        private STButton cmdCancel;
        private int m_CurAnimCell;
        private System.Threading.Timer m_AniTimer;
        private STButton cmdExit;
        private TextBox txtDialog;
        private STButton cmdContinue;
        private Label lblDownloadNPRDialog;
        private Timer tmrWebMethMonitor;
    }
}
