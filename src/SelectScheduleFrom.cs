/*
 * Lets the user pick one schedule per day from StockListMgr.Instance.DaySchedules and starts their
 * download. Load builds a day label and a combo box for each day inside pnlSchedules, binding each
 * combo to that day's details. Select collects the chosen ScheduleId of every enabled combo and
 * hands them to DnldScheduleForm, while Cancel goes back to SelectDayForm.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using StockTaker.Common.UI;

namespace StockTaker
{
	/// <summary>
	/// Summary description for SelectScheduleFrom.
	/// </summary>
	public class SelectScheduleFrom : System.Windows.Forms.Form
	{
		#region Member Variables
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Panel pnlSchedules;
		private StockTaker.Common.UI.STButton button2;

		/// <summary>
		/// Parallel arrays sized in Load to the day count; index i in both refers to
		/// DaySchedules[i].
		/// </summary>
		private System.Windows.Forms.Label []	lblDayLabels;		// Labels (Sun, Mon, ..)
		private System.Windows.Forms.ComboBox [] cboDescriptions;	// Combo
		/// <summary>
		/// Running y position of the next row in the panel.
		/// </summary>
		private int								m_Displacement;		// Used when dynamically adding control to the panel
		private StockTaker.Common.UI.STButton cmdSelect;
		#endregion
	

		private int								m_NumSchedules;		// Number of days which schedules have been created


		/// <summary>
		/// Doubles the layout offset fields on a 480-pixel-wide form before any controls are built.
		/// Their initializers have already run by then, so k_CboXOffset goes from 80 to 160.
		/// </summary>
		private void InitializeComponent()
		{
			// If we're on the MC70 (which has a resolution of 480 * 640 Set scalar to 2
			int scaleFactor = 1;
			if (this.Width == 480)
			{
				scaleFactor = 2;
			}
			
			k_LabelXOffset			*= scaleFactor;
			k_LabelYOffset			*= scaleFactor;
			k_CboXOffset			*= scaleFactor;
			k_YDisplacementFactor	*= scaleFactor;


			this.lblTitle = new System.Windows.Forms.Label();
			this.pnlSchedules = new System.Windows.Forms.Panel();
			this.cmdSelect = new StockTaker.Common.UI.STButton();
			this.button2 = new StockTaker.Common.UI.STButton();
			((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.button2)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(8, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(224, 48);
			this.lblTitle.Text = "Select the Schedule(s) you Require:";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// 
			// pnlSchedules
			// 
			this.pnlSchedules.BackColor = System.Drawing.Color.Transparent;
			this.pnlSchedules.Location = new System.Drawing.Point(8, 64);
			this.pnlSchedules.Name = "pnlSchedules";
			this.pnlSchedules.Size = new System.Drawing.Size(224, 176);
			// 
			// cmdSelect
			// 
			this.cmdSelect.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdSelect.Location = new System.Drawing.Point(8, 248);
			this.cmdSelect.Name = "cmdSelect";
			this.cmdSelect.Size = new System.Drawing.Size(80, 32);
			this.cmdSelect.TabIndex = 1;
			this.cmdSelect.TextDefault = "Select";
			this.cmdSelect.Click += new System.EventHandler(this.cmdDownload_Click);
			// 
			// button2
			// 
			this.button2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.button2.Location = new System.Drawing.Point(152, 248);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 32);
			this.button2.TabIndex = 0;
			this.button2.TextDefault = "Cancel";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// SelectScheduleFrom
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.button2);
			this.Controls.Add(this.cmdSelect);
			this.Controls.Add(this.pnlSchedules);
			this.Controls.Add(this.lblTitle);
			this.Name = "SelectScheduleFrom";
			this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.SelectScheduleFrom_Load);
			this.Activated += new System.EventHandler(this.SelectScheduleFrom_Activated);
			((System.ComponentModel.ISupportInitialize)(this.cmdSelect)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.button2)).EndInit();
			this.ResumeLayout(false);

		}

		// Controls for the edit cells.
		int	k_LabelXOffset			= 2;
		int	k_LabelYOffset			= 2;
		int	k_CboXOffset			= 80;
		
		/// <summary>
		/// Vertical gap between rows; with scale 1, rows sit at y 2, 27, 52 and so on.
		/// </summary>
		int	k_YDisplacementFactor	= 25;

		public SelectScheduleFrom()
		{
			InitializeComponent();
			cmdSelect.UpdateButtonStyle();
			button2.UpdateButtonStyle();
		}

		private void SelectScheduleFrom_Load(object sender, System.EventArgs e)
		{
			// Populate the panel with the days + descriptions
			bool noSchedules = true;
			m_NumSchedules = StockListMgr.Instance.DaySchedules.Count;
			lblDayLabels		= new Label[m_NumSchedules];
			cboDescriptions		= new ComboBox[m_NumSchedules];
			m_Displacement		= k_LabelYOffset;

			// If we're on the MC70 (which has a resolution of 480 * 640 Set scalar to 2
			int scaleFactor = 1;
			if (this.Width == 480)
			{
				scaleFactor = 2;
			}	
			

			for (int i=0; i < m_NumSchedules; i++)
			{
				lblDayLabels[i] = new Label();
				lblDayLabels[i].Text = StockListMgr.Instance.DaySchedules[i].WeekDay.ToString();
				lblDayLabels[i].Location = new Point(k_LabelXOffset, m_Displacement);
				lblDayLabels[i].Size = new Size(75* scaleFactor, 20* scaleFactor);
				pnlSchedules.Controls.Add(lblDayLabels[i]);

				cboDescriptions[i]			= new ComboBox();
				cboDescriptions[i].Location = new Point(k_CboXOffset, m_Displacement);
				cboDescriptions[i].Size		= new Size(140* scaleFactor, 20 * scaleFactor);

				// Days without schedules get a disabled placeholder combo, and disabled combos are
				// skipped when Select is pressed.
				if (StockListMgr.Instance.DaySchedules[i].Details.Count > 0)
				{
					cboDescriptions[i].DataSource    = StockListMgr.Instance.DaySchedules[i].Details;
					cboDescriptions[i].DisplayMember = "Description";
					cboDescriptions[i].ValueMember   = "ScheduleId";
					noSchedules						 = false;
				}
				else
				{
					cboDescriptions[i].Items.Add("No Schedules Exist");
					cboDescriptions[i].SelectedIndex		= 0;
					cboDescriptions[i].Enabled				= false;
				}

				pnlSchedules.Controls.Add(cboDescriptions[i]);
				
				m_Displacement += k_YDisplacementFactor;
			}

			// Select stays usable only if at least one day had schedules.
			if (noSchedules)
			{
				cmdSelect.Enabled = false;
			}
			else
			{
				cmdSelect.Enabled = true;
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void cmdDownload_Click(object sender, System.EventArgs e)
		{
			ArrayList		SelectedSchedules = new ArrayList();

			// Nothing is collected while NetworkMgr reports no connection.
			if (NetworkMgr.Connected)
			{
				for (int i=0; i < m_NumSchedules; i++)
				{
					if (cboDescriptions[i].Enabled)
					{
						// SelectedValue is the bound ScheduleId, cast to long to build the array
						// passed on.
						SelectedSchedules.Add((long)cboDescriptions[i].SelectedValue);
					}
				}

				if (SelectedSchedules.Count > 0)
				{
					this.Close();
					DnldScheduleForm dnldSheetForm = new DnldScheduleForm((long[])SelectedSchedules.ToArray(typeof(long)));
					dnldSheetForm.Show();
				}
				else
				{
					MessageBox.Show(ResMgr.Instance.GetString("SelSchFrmNoSchedSelected"),"No Schedules Selected", MessageBoxButtons.OK,MessageBoxIcon.None,MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				MessageBox.Show(ResMgr.Instance.GetString("NetworkConnectionFailed"),"Network Unavailable",MessageBoxButtons.OK,MessageBoxIcon.None,MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Cancel returns to day selection.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
			SelectDayForm selectDayForm = new SelectDayForm();
			selectDayForm.Show();
		}

		/// <summary>
		/// Hides the Start bar for the window carrying this form's title.
		/// </summary>
		private void SelectScheduleFrom_Activated(object sender, System.EventArgs e)
		{
			MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
		}

	}
}
