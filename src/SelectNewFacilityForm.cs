/*
 * Lets the user pick a health facility from StockListMgr.FacilityDetails and save its id and
 * description through IniMgr. The constructor binds the combo box to that list, or shows a message
 * and disables the box when the list is empty. Load then preselects the facility that matches the
 * current mnemonic and enables Save only when there are items. Save writes both settings in one
 * call and closes the form, or shows a warning and stays open if that throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using StockTaker.Common.UI;

namespace StockTaker
{
    public class SelectNewFacilityForm : System.Windows.Forms.Form
    {
        public SelectNewFacilityForm()
        {
            InitializeComponent();
            this.cmdCancel.UpdateButtonStyle();
            this.cmdSave.UpdateButtonStyle();

            // Binding an empty list is skipped, so the combo box has no items and Load disables
            // Save.
            if (StockListMgr.Instance.FacilityDetails.Count > 0)
            {
                this.cboFacilities.DataSource = StockListMgr.Instance.FacilityDetails;
                this.cboFacilities.ValueMember = "Value";
                this.cboFacilities.DisplayMember = "Display";
                this.cboFacilities.SelectedIndex = 0;
            }
            else
            {
                this.lblInstructions.Text = ResMgr.Instance.GetString("SelHfNoneAvailable");
                this.cboFacilities.Enabled = false;
            }
        }

        private void SelectNewFacilityForm_Load(object sender, System.EventArgs e)
        {
            if (this.cboFacilities.Items != null && this.cboFacilities.Items.Count > 0)
            {
                //force the user to save the health facility if they are forced
                //to this screen from health facility records not updated
                //so they don't run into cascading errors
                this.cmdSave.Enabled = true;
                // Matches against the upper-cased mnemonic, so a Value that differs in case is not
                // selected.
                this.cboFacilities.SelectedValue = IniMgr.Instance.FacilityMnemonic.ToUpper();

                //if the current mnemonic doesn't equal the Id of a health
                //facility, select the first one
                if (this.cboFacilities.SelectedValue == null)
                {
                    this.cboFacilities.SelectedIndex = 0;
                }
            }
            else
            {
                this.cmdSave.Enabled = false;
                this.cboFacilities.Enabled = false;
            }
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();

            try
            {
                // The cast throws if the selected Value is not a string, and like any failure in
                // SaveSettings it lands in the catch, which leaves the form open.
                settings.Add(SettingType.FacilityId.ToString(), (string)this.cboFacilities.SelectedValue);
                // The combo box text is the Display member of the selected facility.
                settings.Add(SettingType.FacilityDesc.ToString(), this.cboFacilities.Text);
                IniMgr.Instance.SaveSettings(settings, true);
                this.Close();
            }
            catch
            {
                MessageBox.Show(ResMgr.Instance.GetString("SelHfSaveErr"), "Save Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	this.lblNewFacilityHeader = new System.Windows.Forms.Label();
        	this.cboFacilities = new System.Windows.Forms.ComboBox();
        	this.cmdSave = new StockTaker.Common.UI.STButton();
        	this.cmdCancel = new StockTaker.Common.UI.STButton();
        	this.lblInstructions = new System.Windows.Forms.Label();
        	((System.ComponentModel.ISupportInitialize)(this.cmdSave)).BeginInit();
        	((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// lblNewFacilityHeader
        	// 
        	this.lblNewFacilityHeader.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
        	this.lblNewFacilityHeader.Location = new System.Drawing.Point(56, 8);
        	this.lblNewFacilityHeader.Name = "lblNewFacilityHeader";
        	this.lblNewFacilityHeader.Size = new System.Drawing.Size(128, 80);
        	this.lblNewFacilityHeader.Text = "Select a New Health Facility";
        	this.lblNewFacilityHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        	// 
        	// cboFacilities
        	// 
        	this.cboFacilities.Location = new System.Drawing.Point(15, 152);
        	this.cboFacilities.Name = "cboFacilities";
        	this.cboFacilities.Size = new System.Drawing.Size(210, 22);
        	this.cboFacilities.TabIndex = 2;
        	// 
        	// cmdSave
        	// 
        	this.cmdSave.Enabled = false;
        	this.cmdSave.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
        	this.cmdSave.Location = new System.Drawing.Point(16, 248);
        	this.cmdSave.Name = "cmdSave";
        	this.cmdSave.Size = new System.Drawing.Size(88, 32);
        	this.cmdSave.TabIndex = 3;
        	this.cmdSave.TextDefault = "Save";
        	this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
        	// 
        	// cmdCancel
        	// 
        	this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
        	this.cmdCancel.Location = new System.Drawing.Point(136, 248);
        	this.cmdCancel.Name = "cmdCancel";
        	this.cmdCancel.Size = new System.Drawing.Size(88, 32);
        	this.cmdCancel.TabIndex = 1;
        	this.cmdCancel.TextDefault = "Cancel";
        	this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
        	// 
        	// lblInstructions
        	// 
        	this.lblInstructions.Location = new System.Drawing.Point(27, 96);
        	this.lblInstructions.Name = "lblInstructions";
        	this.lblInstructions.Size = new System.Drawing.Size(184, 40);
        	this.lblInstructions.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        	// 
        	// SelectNewFacilityForm
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        	this.ClientSize = new System.Drawing.Size(234, 288);
        	this.ControlBox = false;
        	this.Controls.Add(this.lblInstructions);
        	this.Controls.Add(this.cmdCancel);
        	this.Controls.Add(this.cboFacilities);
        	this.Controls.Add(this.cmdSave);
        	this.Controls.Add(this.lblNewFacilityHeader);
        	this.Name = "SelectNewFacilityForm";
        	this.Text = "StockTaker";
        	this.Load += new System.EventHandler(this.SelectNewFacilityForm_Load);
        	this.Activated += new System.EventHandler(this.SelectNewFacilityForm_Activated);
        	((System.ComponentModel.ISupportInitialize)(this.cmdSave)).EndInit();
        	((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
        	this.ResumeLayout(false);
        }

        
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );            
        }
        #endregion

        private Label lblNewFacilityHeader;
        private STButton cmdSave;
        private STButton cmdCancel;
        private Label lblInstructions;
        private ComboBox cboFacilities;

        private void SelectNewFacilityForm_Activated(object sender, EventArgs e)
        {
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);
        }
    }
}
