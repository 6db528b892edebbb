/*
 * Lists the purchase orders still awaiting delivery, grouped by department, and lets the user
 * accept or refuse each one. Every list reads from the shared StockListMgr.Instance.PurchaseOrders
 * tables DeptPO, Department and LineItem, and pending means a DeptPO row whose DP_Status is null.
 * Load binds the controls, and each step then narrows the next one through DefaultView.RowFilter:
 * the pending rows pick which departments show, the department picks the POs, and the PO picks the
 * line items. Refuse writes a status into the shared table, and Activated rebuilds the filters
 * whenever the form regains focus. The filters and sorts are set on the shared tables'
 * DefaultViews, and Closing does not reset them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Resco.Controls.AdvancedList;

namespace StockTaker
{
	public class ViewPO : System.Windows.Forms.Form
	{
        /// <summary>
        /// Handler for the Activated event, kept in a field so the error paths can detach it while
        /// a MessageBox is open and attach it again afterwards. Otherwise the form reactivating
        /// after the box closes would run the refresh again.
        /// </summary>
        private EventHandler m_ActivateHandler;
        private System.Windows.Forms.Label lblPO;
        private StockTaker.Common.UI.STButton cmdAccept;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ComboBox cboDept;
        private System.Windows.Forms.ComboBox cboPo;
        private StockTaker.Common.UI.STButton cmdDone;
        private Resco.Controls.AdvancedList.AdvancedList advLstLineItems;
        private StockTaker.Common.UI.STButton cmdRefuse;
        private System.Windows.Forms.Label lblDept;

		public ViewPO()
		{
			this.InitializeComponent();
            this.cmdAccept.UpdateButtonStyle();
            this.cmdDone.UpdateButtonStyle();
            this.cmdRefuse.UpdateButtonStyle();

            // Only cboDept starts enabled. The PO list, the line items and both action buttons
            // stay off until a department and a PO are selected.
            this.cboPo.Enabled = false;
            this.advLstLineItems.Enabled = false;
            this.cmdAccept.Enabled = false;
            this.cmdRefuse.Enabled = false;
			m_ActivateHandler = new EventHandler( ViewPO_Activated );
            
		}

        /// <summary>
        /// Only passes the call to the base form. This form disposes of nothing extra itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer code. It adds three list templates: index 0 is the header, index 1 is the
		/// line-item row whose cells bind to LI_ItemDesc, LI_Quantity, LI_Unit and LI_VendorCatNo,
		/// and index 2 is UserMessage, a single bottom-right text cell used for the no-deliveries
		/// message.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewPO));
            Resco.Controls.AdvancedList.RowTemplate rowTemplate1 = new Resco.Controls.AdvancedList.RowTemplate();
            Resco.Controls.AdvancedList.TextCell textCell1 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.TextCell textCell2 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.TextCell textCell3 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.TextCell textCell4 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.RowTemplate rowTemplate2 = new Resco.Controls.AdvancedList.RowTemplate();
            Resco.Controls.AdvancedList.TextCell textCell5 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.TextCell textCell6 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.TextCell textCell7 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.TextCell textCell8 = new Resco.Controls.AdvancedList.TextCell();
            Resco.Controls.AdvancedList.RowTemplate rowTemplate3 = new Resco.Controls.AdvancedList.RowTemplate();
            Resco.Controls.AdvancedList.TextCell textCell9 = new Resco.Controls.AdvancedList.TextCell();
            this.cmdAccept = new StockTaker.Common.UI.STButton();
            this.lblPO = new System.Windows.Forms.Label();
            this.lblDept = new System.Windows.Forms.Label();
            this.cmdRefuse = new StockTaker.Common.UI.STButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.cboDept = new System.Windows.Forms.ComboBox();
            this.cboPo = new System.Windows.Forms.ComboBox();
            this.cmdDone = new StockTaker.Common.UI.STButton();
            this.advLstLineItems = new Resco.Controls.AdvancedList.AdvancedList();
            this.SuspendLayout();
            // 
            // cmdAccept
            // 
            this.cmdAccept.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdAccept.Location = new System.Drawing.Point(83, 248);
            this.cmdAccept.Name = "cmdAccept";
            this.cmdAccept.Size = new System.Drawing.Size(70, 32);
            this.cmdAccept.TabIndex = 8;
            this.cmdAccept.TextDefault = "Accept";
            this.cmdAccept.Click += new System.EventHandler(this.cmdAccept_Click);
            // 
            // lblPO
            // 
            this.lblPO.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblPO.Location = new System.Drawing.Point(8, 48);
            this.lblPO.Name = "lblPO";
            this.lblPO.Size = new System.Drawing.Size(56, 20);
            this.lblPO.Text = "P. O. #:";
            // 
            // lblDept
            // 
            this.lblDept.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblDept.Location = new System.Drawing.Point(8, 24);
            this.lblDept.Name = "lblDept";
            this.lblDept.Size = new System.Drawing.Size(48, 20);
            this.lblDept.Text = "Dept:";
            // 
            // cmdRefuse
            // 
            this.cmdRefuse.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdRefuse.Location = new System.Drawing.Point(164, 248);
            this.cmdRefuse.Name = "cmdRefuse";
            this.cmdRefuse.Size = new System.Drawing.Size(70, 32);
            this.cmdRefuse.TabIndex = 5;
            this.cmdRefuse.TextDefault = "Refuse";
            this.cmdRefuse.Click += new System.EventHandler(this.cmdRefuse_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(240, 24);
            this.lblTitle.Text = "Purchase Order Details";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // cboDept
            // 
            this.cboDept.Location = new System.Drawing.Point(70, 24);
            this.cboDept.Name = "cboDept";
            this.cboDept.Size = new System.Drawing.Size(168, 22);
            this.cboDept.TabIndex = 3;
            this.cboDept.SelectedIndexChanged += new System.EventHandler(this.cboDept_SelectedIndexChanged);
            // 
            // cboPo
            // 
            this.cboPo.Location = new System.Drawing.Point(70, 48);
            this.cboPo.Name = "cboPo";
            this.cboPo.Size = new System.Drawing.Size(168, 22);
            this.cboPo.TabIndex = 2;
            this.cboPo.SelectedIndexChanged += new System.EventHandler(this.cboPo_SelectedIndexChanged);
            // 
            // cmdDone
            // 
            this.cmdDone.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.cmdDone.Location = new System.Drawing.Point(2, 248);
            this.cmdDone.Name = "cmdDone";
            this.cmdDone.Size = new System.Drawing.Size(70, 32);
            this.cmdDone.TabIndex = 1;
            this.cmdDone.TextDefault = "Done";
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
            // 
            // advLstLineItems
            // 
            this.advLstLineItems.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.advLstLineItems.GridColor = System.Drawing.Color.Black;
            this.advLstLineItems.HeaderRow = new Resco.Controls.AdvancedList.HeaderRow(0, new string[] {
                        resources.GetString("advLstLineItems.HeaderRow"),
                        resources.GetString("advLstLineItems.HeaderRow1"),
                        resources.GetString("advLstLineItems.HeaderRow2"),
                        resources.GetString("advLstLineItems.HeaderRow3")});
            this.advLstLineItems.Location = new System.Drawing.Point(2, 72);
            this.advLstLineItems.Name = "advLstLineItems";
            this.advLstLineItems.SelectedTemplateIndex = 1;
            this.advLstLineItems.ShowHeader = true;
            this.advLstLineItems.Size = new System.Drawing.Size(236, 168);
            this.advLstLineItems.TabIndex = 0;
            this.advLstLineItems.TemplateIndex = 1;
            rowTemplate1.BackColor = System.Drawing.Color.LightGray;
            textCell1.Location = new System.Drawing.Point(2, 2);
            textCell1.Name = "Item";
            textCell1.Size = new System.Drawing.Size(-1, 20);
            textCell2.Location = new System.Drawing.Point(2, 18);
            textCell2.Name = "Qty";
            textCell2.Size = new System.Drawing.Size(-1, 20);
            textCell3.Location = new System.Drawing.Point(45, 18);
            textCell3.Name = "Unit";
            textCell3.Size = new System.Drawing.Size(-1, 20);
            textCell4.Location = new System.Drawing.Point(90, 18);
            textCell4.Name = "Vendor Catalogue #";
            textCell4.Size = new System.Drawing.Size(-1, 20);
            rowTemplate1.CellTemplates.Add(textCell1);
            rowTemplate1.CellTemplates.Add(textCell2);
            rowTemplate1.CellTemplates.Add(textCell3);
            rowTemplate1.CellTemplates.Add(textCell4);
            rowTemplate1.Height = 36;
            rowTemplate1.Name = "Header";
            textCell5.CellSource.ColumnName = "LI_ItemDesc";
            textCell5.Location = new System.Drawing.Point(5, 2);
            textCell5.Name = "Item";
            textCell5.Size = new System.Drawing.Size(-1, 20);
            textCell6.CellSource.ColumnName = "LI_Quantity";
            textCell6.Location = new System.Drawing.Point(5, 18);
            textCell6.Name = "Qty";
            textCell6.Size = new System.Drawing.Size(-1, 20);
            textCell7.CellSource.ColumnName = "LI_Unit";
            textCell7.Location = new System.Drawing.Point(50, 18);
            textCell7.Name = "Unit";
            textCell7.Size = new System.Drawing.Size(-1, 20);
            textCell8.CellSource.ColumnName = "LI_VendorCatNo";
            textCell8.Location = new System.Drawing.Point(100, 18);
            textCell8.Name = "V. Cat #";
            textCell8.Size = new System.Drawing.Size(-1, 20);
            rowTemplate2.CellTemplates.Add(textCell5);
            rowTemplate2.CellTemplates.Add(textCell6);
            rowTemplate2.CellTemplates.Add(textCell7);
            rowTemplate2.CellTemplates.Add(textCell8);
            rowTemplate2.Height = 36;
            rowTemplate2.Name = "LineItems";
            textCell9.Alignment = Resco.Controls.AdvancedList.Alignment.BottomRight;
            textCell9.Location = new System.Drawing.Point(0, 4);
            textCell9.Size = new System.Drawing.Size(-1, 20);
            rowTemplate3.CellTemplates.Add(textCell9);
            rowTemplate3.Height = 30;
            rowTemplate3.Name = "UserMessage";
            this.advLstLineItems.Templates.Add(rowTemplate1);
            this.advLstLineItems.Templates.Add(rowTemplate2);
            this.advLstLineItems.Templates.Add(rowTemplate3);
            // 
            // ViewPO
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(234, 288);
            this.ControlBox = false;
            this.Controls.Add(this.advLstLineItems);
            this.Controls.Add(this.cmdDone);
            this.Controls.Add(this.cboPo);
            this.Controls.Add(this.cboDept);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.cmdRefuse);
            this.Controls.Add(this.lblDept);
            this.Controls.Add(this.lblPO);
            this.Controls.Add(this.cmdAccept);
            this.Name = "ViewPO";
            this.Text = "StockReceiver";
            this.Load += new System.EventHandler(this.ViewPO_Load);
            this.Activated += new System.EventHandler(this.ViewPO_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ViewPO_Closing);
            this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Binds the three data sources, or shows a no-deliveries message when nothing is pending.
		/// </summary>
		private void ViewPO_Load(object sender, System.EventArgs e)
		{
            System.Text.StringBuilder filter = new System.Text.StringBuilder();
            System.Text.StringBuilder filterDelvs = new System.Text.StringBuilder();
            DataRow[] forDept = null;
			Row UserMessage=null;
            
            try
            {
                // The handler is held once, as m_ActivateHandler, so that it can be taken off
                this.Activated -= this.m_ActivateHandler;
                this.Activated += this.m_ActivateHandler;
                
                // Builds "ISNULL (DP_Status, -1) = -1", which keeps only rows whose status has
                // never been set. Refuse sets the status, so refused rows drop out of this filter.
                filter.Append("ISNULL (");
                filter.Append("DP_Status"); 
                filter.Append(", -1) = -1");

                forDept = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Select(filter.ToString());

                // With nothing pending, none of the data sources get bound. The null checks in the
                // selection handlers and in Activated then take their disabled or no-op branches.
                if ( forDept.Length == 0)
                {
                    this.cboDept.Enabled = false;
                    this.cboPo.Enabled = false;
                    this.advLstLineItems.Enabled = false;
                    this.cmdAccept.Enabled = false;
                    this.cmdRefuse.Enabled = false;

                    // Clear items from list
                    this.advLstLineItems.DataRows.Clear();
                    // The message row is inserted at the top of the now empty list, using the
                    // UserMessage template.
                    UserMessage = new Row(2, 1, 1);
                    UserMessage.StringData=new string[] {ResMgr.Instance.GetString("VwPoNoDels")};
                    this.advLstLineItems.InsertRow(UserMessage, 0);
                }
                else
                {
                    // define data souce for advanced list of lnie items
                    this.advLstLineItems.DataSource = StockListMgr.Instance.PurchaseOrders.Tables["LineItem"];
                    ((DataTable)this.advLstLineItems.DataSource).DefaultView.Sort = "LI_ItemDesc";
   
                    // define data souce for Po combobox
                    this.cboPo.DisplayMember = "DP_PO_ID";
                    // Binding order matters. Setting cboDept.DataSource raises its
                    // SelectedIndexChanged, which needs cboPo already bound. cboPo's event in turn
                    // needs advLstLineItems bound. So the list is bound first, then cboPo, then
                    // cboDept. Setting ValueMember before DataSource makes SelectedValue return
                    // DP_ID from the very first event.
                    this.cboPo.ValueMember = "DP_ID";
                    this.cboPo.DataSource = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"];
                    ((DataTable)this.cboPo.DataSource).DefaultView.Sort = "DP_PO_ID";
                
					// Create a filter to specify which addresses to view.
                    filterDelvs.Append("DT_ID");
                    filterDelvs.Append(" IN ('");
                    // Example: pending rows with DP_DT_ID 3 and 7 give "DT_ID IN ('3','7','" here.
                    // Duplicate department ids only repeat inside the IN list.
                    foreach (DataRow po in forDept)
                    {
                        filterDelvs.Append(po["DP_DT_ID"]);
                        filterDelvs.Append("','");
                    }
                    // Removes the trailing ",'" so the string ends "('3','7')" once the
                    // parenthesis is added. This relies on forDept being non-empty, which the
                    // branch above guarantees.
                    filterDelvs.Remove(filterDelvs.Length - 2,2);
                    filterDelvs.Append(")");

                    
                    this.cboDept.ValueMember = "DT_ID";
                    this.cboDept.DisplayMember = "DT_DeptName";
                    this.cboDept.DataSource = StockListMgr.Instance.PurchaseOrders.Tables["Department"];
   
                    ((DataTable)this.cboDept.DataSource).DefaultView.RowFilter = filterDelvs.ToString();
                    ((DataTable)this.cboDept.DataSource).DefaultView.Sort = "DT_DeptName";
                    // The RowFilter and Sort just applied can leave the combo with no selection,
                    // so the current row is selected again.
                    this.SelectPosition(this.cboDept);

                }
			}
            catch(Exception Ex)
			{
			    System.Text.StringBuilder sb = new System.Text.StringBuilder(); 
                sb.Append(ResMgr.Instance.GetString("VwPoFrmLoadErr"));
                sb.Append(Ex.Message);
				// The handler is not reattached because the form is closing.
				this.Activated -= this.m_ActivateHandler;
				MessageBox.Show(sb.ToString(), "Load Error", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				this.Close();
			}
		}

		/// <summary>
		/// After confirmation, marks the selected PO as refused. Then it shrinks the department
		/// list to the departments still pending, or shows the no-deliveries message if none
		/// remain.
		/// </summary>
		private void cmdRefuse_Click(object sender, System.EventArgs e)
		{
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Text.StringBuilder filter = new System.Text.StringBuilder();
            System.Text.StringBuilder filterDelvs = new System.Text.StringBuilder();
            DataRow[] forDept = null;
			Row UserMessage=null;
            DialogResult dlgRes = DialogResult.No;
            DataRow dr = null;

            try
            {
                dlgRes = MessageBox.Show(ResMgr.Instance.GetString("VwPoFrmConfirmRefuse"), "Confirm Refuse", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

				if (dlgRes == DialogResult.Yes)
				{
                
                    // Rows.Find looks up DeptPO's primary key using cboPo.SelectedValue, which is
                    // DP_ID because of the ValueMember set in Load.
                    dr = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Rows.Find(this.cboPo.SelectedValue);
                
                    // locate the delivery item
                    if (dr == null)
                        throw new Exception(ResMgr.Instance.GetString("VwPoFrmDeptPoRecNotFound"));

                    
                    // update the delivery item that match this department and po with delivery request status and fill in the delivery information
                    dr["DP_Status"] = false;
                    // The refusal stores false as the status, together with the current user and
                    // today's date. This takes the row out of every pending filter.
                    dr["DP_UR_ID"] = StockListMgr.Instance.CurrentSRUser.UserId;
                    dr["DP_DelDate"] = DateTime.Today;
                    // Commits the edits in memory. The RejectChanges in the catch block can only
                    // roll back edits that fail before this line.
                    StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].AcceptChanges();
                

                    filter.Append("ISNULL (");
                    filter.Append("DP_Status"); 
                    filter.Append(", -1) = -1");

                    forDept = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Select(filter.ToString());

                    filterDelvs.Append("DT_ID");

                    // With no pending rows, the IN ('') filter leaves cboDept with no departments,
                    // and the message row replaces the line items.
                    if (forDept.Length == 0)
                    {
                        filterDelvs.Append(" IN ('')");
                        ((DataTable)this.cboDept.DataSource).DefaultView.RowFilter = filterDelvs.ToString();
                        this.cboDept.Enabled = false;
                        this.cboPo.Enabled = false;
                        this.advLstLineItems.Enabled = false;
                        this.cmdAccept.Enabled = false;
                        this.cmdRefuse.Enabled = false;
                        // Clear items from list
                        this.advLstLineItems.DataRows.Clear();
                        UserMessage = new Row(2, 1, 1);
                        UserMessage.StringData=new string[] {ResMgr.Instance.GetString("VwPoNoDels")};
                        this.advLstLineItems.InsertRow(UserMessage, 0);
                    }
                    else
                    {
                        // filter depts data souce for combobox
                        
                        // Create a filter to specify which addresses to view.

                        filterDelvs.Append(" IN ('");
                        foreach (DataRow po in forDept)
                        {
                            filterDelvs.Append(po["DP_DT_ID"]);
                            filterDelvs.Append("','");
                        }
                        filterDelvs.Remove(filterDelvs.Length - 2,2);
                        filterDelvs.Append(")");

                        ((DataTable)this.cboDept.DataSource).DefaultView.RowFilter = filterDelvs.ToString();
                        this.SelectPosition(this.cboDept);
                        // Department first, because its SelectedIndexChanged refilters cboPo. The
                        // PO is then selected again against the narrowed view.
                        this.SelectPosition(this.cboPo);

                    }

				}


			} 
			catch (Exception Ex)
			{
				// Discards any uncommitted DeptPO edits left by the failed refusal before
				// reporting the error.
				StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].RejectChanges();

				sb.Append(ResMgr.Instance.GetString("VwPoFrmRefuseErr"));
                sb.Append(ResMgr.Instance.GetString("StSupport"));
				sb.Append(Ex.Message);
				MessageBox.Show(sb.ToString(), "Refuse Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}
		//Here the signature is set.
		private void cmdAccept_Click(object sender, System.EventArgs e)
		{
			// The cast requires SelectedValue to be an int DP_ID. Accept is enabled only when
			// cboPo has a selected value. The signature form opens non-modally, and Activated
			// rebuilds the filters when this form regains focus.
			SignatureFrm sigFrm = new SignatureFrm((int)this.cboPo.SelectedValue);
            sigFrm.Show();
		}

        /// <summary>
        /// Restricts the PO combo to the selected department's pending POs.
        /// </summary>
        private void cboDept_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            System.Text.StringBuilder filter = new System.Text.StringBuilder();

            try
            {
                // cboPo is unbound when Load found nothing pending, or after Closing clears it. In
                // those cases the dependent controls are just disabled.
                if (this.cboPo.DataSource != null)
                {
                    filter.Append("DP_DT_ID");
                    filter.Append(" = '");
                    // Example: department 3 gives "DP_DT_ID = '3' AND ISNULL (DP_Status, -1) =
                    // -1", so POs already refused leave this list.
                    filter.Append(this.cboDept.SelectedValue);
                    filter.Append("'");
                    filter.Append(" AND ISNULL (");
                    filter.Append("DP_Status"); 
                    filter.Append(", -1) = -1");

                    ((DataTable)this.cboPo.DataSource).DefaultView.RowFilter = filter.ToString();
                    this.SelectPosition(this.cboPo);
                    this.cboPo.Enabled = true;
                }
                else
                {
					this.advLstLineItems.Enabled = false;
                    this.cboPo.Enabled = false;
                    this.cmdAccept.Enabled = false;
                    this.cmdRefuse.Enabled = false;
                }


            }

			catch (Exception Ex)
			{
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Detached while the box is shown and reattached afterwards, so dismissing it does
                // not run the refresh in the middle of the error.
                this.Activated -= this.m_ActivateHandler;
				sb.Append(ResMgr.Instance.GetString("VwPoFrmDeptSelectErr"));
                sb.Append(ResMgr.Instance.GetString("StSupport"));
				sb.Append(Ex.Message);
				MessageBox.Show(sb.ToString(), "Select Departmentt Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                this.Activated += this.m_ActivateHandler;
			}

        }

        /// <summary>
        /// Shows the selected PO's line items and enables the actions that work on it.
        /// </summary>
        private void cboPo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            System.Text.StringBuilder filter = new System.Text.StringBuilder();

            try
            {
				// SelectedValue is null when the department filter leaves cboPo empty. The list
				// and buttons are then turned off instead of being filtered.
				if (this.advLstLineItems.DataSource!= null && this.cboPo.SelectedValue != null)
				{
					filter.Append("LI_DPO_FK");
					filter.Append(" = ");
					// The value is added without quotes, e.g. "LI_DPO_FK = 12", matching it
					// against the numeric DP_ID.
					filter.Append(this.cboPo.SelectedValue);
					((DataTable)this.advLstLineItems.DataSource).DefaultView.RowFilter = filter.ToString();

					this.advLstLineItems.Enabled = true;
					this.cmdAccept.Enabled = true;
					this.cmdRefuse.Enabled = true;
				}
				else
				{
					this.advLstLineItems.Enabled = false;
					this.cmdAccept.Enabled = false;
					this.cmdRefuse.Enabled = false;
				}

            }

            catch (Exception Ex)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                this.Activated -= this.m_ActivateHandler;
                sb.Append(ResMgr.Instance.GetString("VwPoFrmPoSelectErr"));
                sb.Append(ResMgr.Instance.GetString("StSupport"));
                sb.Append(Ex.Message);
                MessageBox.Show(sb.ToString(), "Select P. O. Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                this.Activated += this.m_ActivateHandler;
            }

        }

		/// <summary>
		/// Runs on every activation, so changes made to the shared tables while another window had
		/// focus show up here.
		/// </summary>
		private void ViewPO_Activated(object sender, System.EventArgs e)
        {
            System.Text.StringBuilder filter = new System.Text.StringBuilder();
            System.Text.StringBuilder filterRemainingDeliveries = new System.Text.StringBuilder();
            DataRow[] forDept = null;
			Row UserMessage = null;

            // Finds this form's window by its caption and passes it to MainForm.SHFullScreen with
            // MainForm.HIDE_START. This runs outside the try, so a failure here is not caught
            // below.
            MainForm.SHFullScreen(MainForm.FindWindow(null, this.Text), MainForm.HIDE_START);

            try
            {
               	// cboDept is bound only after Load took its pending-rows branch. Otherwise there
               	// is nothing to refresh.
               	if (this.cboDept.DataSource!= null )
                {
	               	filterRemainingDeliveries.Append("ISNULL (");
					filterRemainingDeliveries.Append("DP_Status");
					filterRemainingDeliveries.Append(", -1) = -1");
					forDept = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Select(filterRemainingDeliveries.ToString());
					
                    filter.Append("DT_ID");

					// Same rebuild as after a refusal. No pending rows empties the departments and
					// shows the message. Otherwise the IN list is rebuilt and both selections are
					// restored.
					if (forDept.Length == 0)
					{
						filter.Append(" IN ('')");
						((DataTable)this.cboDept.DataSource).DefaultView.RowFilter = filter.ToString();
						this.cboDept.Enabled = false;
						this.cboPo.Enabled = false;
						this.advLstLineItems.Enabled = false;
						this.cmdAccept.Enabled = false;
						this.cmdRefuse.Enabled = false;
						// Clear items from list
						this.advLstLineItems.DataRows.Clear();
						UserMessage = new Row(2, 1, 1);
						UserMessage.StringData=new string[] {ResMgr.Instance.GetString("VwPoNoDels")};
						this.advLstLineItems.InsertRow(UserMessage, 0);
					}
                    else
                    {
                        // filter depts data souce for combobox
                        
                        // Create a filter to specify which addresses to view.

                        filter.Append(" IN ('");
                        foreach (DataRow po in forDept)
                        {
                            filter.Append(po["DP_DT_ID"]);
                            filter.Append("','");
                        }
                        // Drops the trailing ",'" so the list closes cleanly, as in Load.
                        filter.Remove(filter.Length - 2,2);
                        filter.Append(")");

                        ((DataTable)this.cboDept.DataSource).DefaultView.RowFilter = filter.ToString();
                        this.SelectPosition(this.cboDept);
                        this.SelectPosition(this.cboPo);

                    }
				}
			}
			
			catch(Exception Ex)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
                this.Activated -= this.m_ActivateHandler;
				sb.Append(ResMgr.Instance.GetString("VwPwFrmActivateErr"));
                sb.Append(ResMgr.Instance.GetString("StSupport"));
				sb.Append(Ex.Message);
				MessageBox.Show(sb.ToString(), "Activate Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				// The handler stays detached since the form is closing anyway.
				this.Close();
			}
		}

		/// <summary>
		/// Closes at once when nothing is pending. Otherwise it closes only after the user confirms
		/// leaving deliveries incomplete.
		/// </summary>
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
            System.Text.StringBuilder filter = new System.Text.StringBuilder();
            DataRow[] forDept = null;
            DialogResult dlgRes = DialogResult.No;

            try
            {
                filter.Append("ISNULL (");
                filter.Append("DP_Status"); 
                filter.Append(", -1) = -1");
                forDept = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Select(filter.ToString());

                if (forDept.Length > 0)
                {
                     dlgRes = MessageBox.Show(ResMgr.Instance.GetString("VwPoFrmIncompleteDels"), "Incomplete Deliveries", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (dlgRes == DialogResult.Yes)
                    {
                        this.Close();
                    }
                }
                else
                {
                    this.Close();
                }

            }

            catch(Exception Ex)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(ResMgr.Instance.GetString("VwPoFrmDoneErr"));
                sb.Append(ResMgr.Instance.GetString("StSupport"));
                sb.Append(Ex.Message);
                MessageBox.Show(sb.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

        }

        // Mono's ComboBox drops its selection when the view it is bound to is reset (a new Sort or
        // RowFilter) while the list keeps its position; select that position again.
        private void SelectPosition(ComboBox combo)
        {
            // Acts only when nothing is selected and the combo has items, so an existing selection
            // is left alone. Position is the current row of the currency manager that the form's
            // BindingContext keeps for the combo's data source.
            if (combo.SelectedIndex == -1 && combo.Items.Count > 0)
            {
                combo.SelectedIndex = this.BindingContext[combo.DataSource].Position;
            }
        }

        /// <summary>
        /// Unbinds all three controls when the form closes. Any selection events raised afterwards
        /// then see null data sources and take their disabled branches instead of filtering the
        /// shared tables.
        /// </summary>
        private void ViewPO_Closing(object sender, CancelEventArgs e)
        {
            this.cboDept.DataSource = null;
            this.cboPo.DataSource = null;
            this.advLstLineItems.DataSource = null;
        }

    }
}
