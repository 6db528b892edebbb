/*
 * Lets the user tick one or more weekdays and, if the network is up, opens DnldSchedDetailsForm
 * with the indices of the ticked days. The constructor fills the list with one row per DayOfWeek
 * value and ticks today's row by default.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace StockTaker
{
	/// <summary>
	/// Summary description for SelectDayForm.
	/// </summary>
	public class SelectDayForm : System.Windows.Forms.Form
	{
        private StockTaker.Common.UI.STButton cmdDownloadSchedule;
        private System.Windows.Forms.ListView lvwWeekDays;
        private StockTaker.Common.UI.STButton cmdCancel;
        private System.Windows.Forms.Label lblTitle;

		private void InitializeComponent()
		{
            this.lblTitle = new System.Windows.Forms.Label();
            this.lvwWeekDays = new System.Windows.Forms.ListView();
            this.cmdCancel = new StockTaker.Common.UI.STButton();
            this.cmdDownloadSchedule = new StockTaker.Common.UI.STButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDownloadSchedule)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(8, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(224, 48);
            this.lblTitle.Text = "Select Required Schedule(s)";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lvwWeekDays
            // 
            this.lvwWeekDays.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwWeekDays.Location = new System.Drawing.Point(48, 64);
            this.lvwWeekDays.Name = "lvwWeekDays";
            this.lvwWeekDays.Size = new System.Drawing.Size(144, 160);
            this.lvwWeekDays.TabIndex = 1;
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(144, 248);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(88, 32);
            this.cmdCancel.TabIndex = 0;
            this.cmdCancel.TextDefault = "Cancel";
            this.cmdCancel.TextLocation = new System.Drawing.Point(-1, -1);
            this.cmdCancel.VistaButtonInflate = new System.Drawing.Size(-2, -2);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdDownloadSchedule
            // 
            this.cmdDownloadSchedule.Location = new System.Drawing.Point(8, 248);
            this.cmdDownloadSchedule.Name = "cmdDownloadSchedule";
            this.cmdDownloadSchedule.Size = new System.Drawing.Size(88, 32);
            this.cmdDownloadSchedule.TabIndex = 2;
            this.cmdDownloadSchedule.TextDefault = "View";
            this.cmdDownloadSchedule.TextLocation = new System.Drawing.Point(-1, -1);
            this.cmdDownloadSchedule.VistaButtonInflate = new System.Drawing.Size(-2, -2);
            this.cmdDownloadSchedule.Click += new System.EventHandler(this.cmdDownloadSchedule_Click);
            // 
            // SelectDayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.lvwWeekDays);
            this.Controls.Add(this.cmdDownloadSchedule);
            this.Controls.Add(this.lblTitle);
            this.Name = "SelectDayForm";
            this.Text = "StockTaker";
            this.Load += new System.EventHandler(this.SelectDayForm_Load);
            this.Activated += new System.EventHandler(this.SelectDayForm_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdDownloadSchedule)).EndInit();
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
		/// Default constructor
		/// </summary>
		public SelectDayForm()
		{
            ListViewItem li = null;

			InitializeComponent();

            cmdCancel.UpdateButtonStyle();
            cmdDownloadSchedule.UpdateButtonStyle();

            lvwWeekDays.View = View.Details;
            lvwWeekDays.CheckBoxes = true;
            lvwWeekDays.FullRowSelect = true;
            this.lvwWeekDays.Columns.Add("Week Day",-2,HorizontalAlignment.Center);
            // The single column takes the list's width less 2 pixels.
            this.lvwWeekDays.Columns[0].Width = this.lvwWeekDays.Width - 2 ;

            // Row index i equals (int)DayOfWeek, 0 for Sunday through 6 for Saturday, so the
            // indices passed on are DayOfWeek values; ticking Wednesday passes 3.
            for(int i=0; i<7;i++)
            {
                li = new ListViewItem(((DayOfWeek)i).ToString());
                this.lvwWeekDays.Items.Add(li);
                if ((int)DateTime.Today.DayOfWeek == i)
                {
					this.lvwWeekDays.Items[i].Checked = true;
                }
            }            
		}

		private void SelectDayForm_Load(object sender, System.EventArgs e)
		{
		}

		private void cmdDownloadSchedule_Click(object sender, System.EventArgs e)
        {
            ArrayList indexs = new ArrayList();

            //check network connection
            if (!NetworkMgr.Connected)
            {
                MessageBox.Show( ResMgr.Instance.GetString("NetworkConnectionFailed")
                              , "Network Unavailable", MessageBoxButtons.OK
                              , MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                return;
            }

            //loop thru list returning at least one checked item    
            foreach (ListViewItem item in this.lvwWeekDays.Items)
            {
                if (item.Checked)
                {
                    // Indices are collected in list order, so they arrive in ascending order.
                    indexs.Add(item.Index);
                }
            }

            if (indexs.Count > 0)
            {
                // Close does not end this handler, which still creates and shows the details form
                // after this one is closed.
                this.Close();                
                // ToArray(typeof(int)) returns an array that casts to int[].
                DnldSchedDetailsForm frmDnldSchedDetails = new DnldSchedDetailsForm((int[])indexs.ToArray(typeof(int)));
                frmDnldSchedDetails.Show();
            }
            else
            {                
                // If no day is ticked, the user is told and the form stays open.
                MessageBox.Show(ResMgr.Instance.GetString("SelDayFrmSelectSchedule"), "No Schedule Selected",
                				 MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}

		private void SelectDayForm_Activated(object sender, System.EventArgs e)
		{
            // Each time the form is activated, it looks up its own window by caption and passes it
            // to SHFullScreen with HIDE_START.
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}


	}
}
