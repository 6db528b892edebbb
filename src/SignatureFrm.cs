/*
 * Records a signature for one department purchase order, identified by the id given to the
 * constructor. The constructor places a signature capture control over the hidden grey panel, and
 * OnPaint draws a frame around that area. Save checks that a signature exists, then finds the
 * DeptPO row by that id and writes the user, today's date, a true status and the signature bytes
 * into it. If anything fails, pending changes are rejected and an error is shown. The form closes
 * in either case.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;

namespace StockTaker
{
	/// <summary>
	/// Summary description for SignatureFrm.
	/// </summary>
	public class SignatureFrm : Form
	{
		/// <summary>
		/// Key of the DeptPO row that Save looks up with Rows.Find. It is set once, in the
		/// constructor.
		/// </summary>
		private int m_DeptPoId;

		private SignatureCaptureBoxControl sigCaptureBox;
		private Label lblSign;
		private StockTaker.Common.UI.STButton cmdSave;
		private StockTaker.Common.UI.STButton cmdClear;
		private Panel pnlSignature;
		private StockTaker.Common.UI.STButton cmdCancel;

		private void InitializeComponent()
		{
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.pnlSignature = new System.Windows.Forms.Panel();
			this.lblSign = new System.Windows.Forms.Label();
			this.cmdSave = new StockTaker.Common.UI.STButton();
			this.cmdClear = new StockTaker.Common.UI.STButton();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdSave)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdClear)).BeginInit();
			this.SuspendLayout();
			// 
			// cmdCancel
			// 
			this.cmdCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.cmdCancel.Location = new System.Drawing.Point(160, 248);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 32);
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// pnlSignature
			// 
			this.pnlSignature.BackColor = System.Drawing.Color.Gainsboro;
			this.pnlSignature.Location = new System.Drawing.Point(2, 86);
			this.pnlSignature.Name = "pnlSignature";
			this.pnlSignature.Size = new System.Drawing.Size(232, 120);
			this.pnlSignature.Visible = false;
			// 
			// lblSign
			// 
			this.lblSign.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblSign.Location = new System.Drawing.Point(8, 48);
			this.lblSign.Name = "lblSign";
			this.lblSign.Size = new System.Drawing.Size(100, 20);
			this.lblSign.Text = "Sign in box";
			// 
			// cmdSave
			// 
			this.cmdSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.cmdSave.Location = new System.Drawing.Point(8, 248);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(72, 32);
			this.cmdSave.TabIndex = 1;
			this.cmdSave.TextDefault = "Save";
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			// 
			// cmdClear
			// 
			this.cmdClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.cmdClear.Location = new System.Drawing.Point(160, 16);
			this.cmdClear.Name = "cmdClear";
			this.cmdClear.Size = new System.Drawing.Size(72, 32);
			this.cmdClear.TabIndex = 0;
			this.cmdClear.TextDefault = "Clear";
			this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
			// 
			// SignatureFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.cmdClear);
			this.Controls.Add(this.cmdSave);
			this.Controls.Add(this.lblSign);
			this.Controls.Add(this.pnlSignature);
			this.Controls.Add(this.cmdCancel);
			this.Name = "SignatureFrm";
			this.Text = "StockReceiver";
			this.Load += new System.EventHandler(this.SignatureFrm_Load);
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdSave)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdClear)).EndInit();
			this.ResumeLayout(false);

		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		public SignatureFrm(int deptPoId)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			cmdCancel.UpdateButtonStyle();
			cmdClear.UpdateButtonStyle();
			cmdSave.UpdateButtonStyle();

			sigCaptureBox = new SignatureCaptureBoxControl();
			// The capture control takes the hidden panel's bounds, so the panel only marks the
			// area that OnPaint frames.
			sigCaptureBox.Bounds = pnlSignature.Bounds;
			this.Controls.Add(sigCaptureBox);

			m_DeptPoId = deptPoId;
		}

		private void SignatureFrm_Load(object sender, EventArgs e)
		{

		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void cmdClear_Click(object sender, EventArgs e)
		{
			sigCaptureBox.Clear(true);
		}

		private void cmdSave_Click(object sender, EventArgs e)
		{
			DataRow DeptPORow = null;
			
			try
			{
				// With no signature the handler returns before the Close below, so the form stays
				// open for another try.
				if (!sigCaptureBox.SignatureExists())
				{
					MessageBox.Show(ResMgr.Instance.GetString("SigFrmNoSignature"));
					return;
				}

				// Find searches the table's primary key. A missing row is turned into an
				// exception, so it takes the same reject-and-report path as any other failure.
				DeptPORow = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Rows.Find(m_DeptPoId);

				if (DeptPORow == null)
				{
					throw new Exception(ResMgr.Instance.GetString("SigFrmDeptPoRecNotFound"));
				}

				DeptPORow["DP_UR_ID"] = StockListMgr.Instance.CurrentSRUser.UserId;
				DeptPORow["DP_DelDate"] = DateTime.Today;
				DeptPORow["DP_Status"] = true;
				DeptPORow["DP_Signature"] = sigCaptureBox.GetByteArray();

				// accept changes
				StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].AcceptChanges();
			}
			catch (Exception aException)
			{
				// reject changes
				StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].RejectChanges();

				MessageBox.Show(ResMgr.Instance.GetString("SigFrmSaveErr") + aException.Message, "Save Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}

			// Reached after either a successful save or a failed one, but not after the
			// no-signature return.
			this.Close();
		}

		protected override void OnPaint (PaintEventArgs e)
		{
			base.OnPaint(e);
			// DrawRectangle covers x through x+width, so starting one pixel out and adding one to
			// the size puts the outline just outside the panel on all four sides.
			e.Graphics.DrawRectangle(System.Drawing.Pens.Black, pnlSignature.Left - 1, pnlSignature.Top - 1, pnlSignature.Width + 1, pnlSignature.Height + 1);

		}

		private void SignatureFrm_Activated(object sender, EventArgs e)
		{
			
			MainForm.SHFullScreen( MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);


		}

	}
}
