/*
 * Shows the stock items of one inventory from the shared StockListMgr singleton and lets the user
 * pick one by scanning, by typing digits on the hardware keys or the on-screen keypad, or by
 * tapping a row; the chosen item goes to a QuantityForm. The list view mirrors the inventory's
 * StockItems collection row for row, so row indices and m_ListIndex index both. Sorting reorders
 * the collection itself and then rebuilds the rows. Each activation appends rows for items added
 * elsewhere and refreshes the quantity column. The Done, Back, New and Zero buttons close, reset,
 * hand off or clear depending on the transaction type.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Text;
using StockTaker.Device;

	/// <summary>
	/// Column header that keeps its own sort direction flag, which SortByColumn reads and toggles.
	/// </summary>
	public class ColHeader : ColumnHeader
	{
		/// <summary>
		/// SortByColumn flips this before each sort and passes the flipped value on, so a header
		/// built with true is first sorted with false.
		/// </summary>
		public bool ascending;
		public ColHeader(string text, int width, HorizontalAlignment align, bool asc)
		{
			Text = text;
			Width = width;
			TextAlign = align;
			ascending = asc;
		}
	}
/// <summary>
/// Pairs a list view row with a column index so the text of that one cell can be compared.
/// </summary>
public class SortWrapper
    {
        internal ListViewItem sortItem;
        internal int sortColumn;

        public SortWrapper(ListViewItem Item, int iColumn)
        {
            sortItem = Item;
            sortColumn = iColumn;
        }

        public string Text
        {
            get
            {
                return (sortItem.SubItems[sortColumn].Text);
            }
        }

        /// <summary>
        /// Orders wrappers by string comparison of their cell text, with the sign flipped when
        /// descending; text order puts "10" before "9".
        /// </summary>
        public class SortComparer : IComparer
        {
            private bool ascending;
            public SortComparer(bool asc)
            {
                ascending = asc;
            }
            /// <summary>
            /// Both arguments must be SortWrapper instances, or the casts throw
            /// InvalidCastException.
            /// </summary>
            public int Compare(Object x, Object y)
            {
                SortWrapper item1 = (SortWrapper)x;
                SortWrapper item2 = (SortWrapper)y;
                string item1Val = item1.sortItem.SubItems[item1.sortColumn].Text;
                string item2Val = item2.sortItem.SubItems[item2.sortColumn].Text;
                return (item1Val.CompareTo(item2Val) * (ascending ? 1 : -1));
            }
        }
    }



namespace StockTaker
{
	public class SelectItemForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Caption of the on-screen key that deletes the last character; sipFull_ButtonClick tells
		/// it apart from digit keys by this text.
		/// </summary>
		private const string k_BackSpaceText = "<-";
        
		private System.Windows.Forms.Label lblTitle;
        private StockTaker.Common.UI.STButton cmdDone;
		private System.Windows.Forms.TextBox txtGoto;
		private System.Windows.Forms.Label lblGoto;
		private System.Windows.Forms.ListView lvwStockItems;

        /// <summary>
        /// A single quantity form reused across scans: created on first need and later only made
        /// visible again.
        /// </summary>
        private QuantityForm currentQuantityForm;

        private KeyboardController _keyboard = null;
        /// <summary>
        /// Static, so the last clicked sort column carries over to later instances; Load re-applies
        /// it only when it is greater than 0.
        /// </summary>
        private static int SelectedCol;
        private static string SortOrder;
		
		private SIPControl sipFull;

		/// <summary>
		/// Set in Load; the activation refresh does nothing to the list until this is true.
		/// </summary>
		private bool m_fLoaded;
        /// <summary>
        /// Index into StockListMgr.Instance.Inventories of the inventory this form shows.
        /// </summary>
        private int m_InventoryIndex;
		/// <summary>
		/// Current item position, valid for both the rows and StockItems because they share order;
		/// a failed search sets it to -1.
		/// </summary>
		private int m_ListIndex;
		/// <summary>
		/// Transaction type kept as an int for the comparisons below and for QuantityForm.
		/// </summary>
		private int m_TransactionType;
        
		private System.Windows.Forms.Label lblStockListTitle;
		private System.Windows.Forms.Label lblStockList;
        private StockTaker.Common.UI.STButton cmdNew;
        private StockTaker.Common.UI.STButton cmdCancel;
		private StockTaker.Common.UI.STButton cmdClear;
       
		private StockTaker.Device.BarcodeScanner barcodeScanner;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		System.Windows.Forms.Label lblTransactionTypeTitle;
		System.Windows.Forms.Label lblTransactionType;
		/// <summary>
		/// Second activation handler, attached in Load rather than in the designer, so after
		/// loading both it and SelectItemForm_GotFocus run on each activation.
		/// </summary>
		System.EventHandler m_ActivateHandler;
		
		/// <summary>
		/// Designer layout only; the on-screen keypad and the list columns are added later by
		/// SetupFullSIP and SetupListView.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblTitle = new System.Windows.Forms.Label();
			this.cmdDone = new StockTaker.Common.UI.STButton();
			this.txtGoto = new System.Windows.Forms.TextBox();
			this.lblGoto = new System.Windows.Forms.Label();
			this.lvwStockItems = new System.Windows.Forms.ListView();
			this.lblStockListTitle = new System.Windows.Forms.Label();
			this.lblStockList = new System.Windows.Forms.Label();
			this.cmdNew = new StockTaker.Common.UI.STButton();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.cmdClear = new StockTaker.Common.UI.STButton();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.lblTransactionTypeTitle = new System.Windows.Forms.Label();
			this.lblTransactionType = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdNew)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdClear)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(240, 24);
			this.lblTitle.Text = "Select a Stock Item";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdDone
			// 
			this.cmdDone.Location = new System.Drawing.Point(1, 256);
			this.cmdDone.Name = "cmdDone";
			this.cmdDone.Size = new System.Drawing.Size(60, 32);
			this.cmdDone.TabIndex = 9;
			this.cmdDone.TextDefault = "Done";
			this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
			// 
			// txtGoto
			// 
			this.txtGoto.Enabled = false;
			this.txtGoto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.txtGoto.Location = new System.Drawing.Point(124, 198);
			this.txtGoto.MaxLength = 10;
			this.txtGoto.Name = "txtGoto";
			this.txtGoto.Size = new System.Drawing.Size(108, 19);
			this.txtGoto.TabIndex = 8;
			this.txtGoto.TextChanged += new System.EventHandler(this.txtGoto_TextChanged);
			// 
			// lblGoto
			// 
			this.lblGoto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblGoto.Location = new System.Drawing.Point(2, 200);
			this.lblGoto.Name = "lblGoto";
			this.lblGoto.Size = new System.Drawing.Size(118, 16);
			this.lblGoto.Text = "Search by Stock #:";
			// 
			// lvwStockItems
			// 
			this.lvwStockItems.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.lvwStockItems.FullRowSelect = true;
			this.lvwStockItems.Location = new System.Drawing.Point(0, 64);
			this.lvwStockItems.MultiSelect = false;
			this.lvwStockItems.Name = "lvwStockItems";
			this.lvwStockItems.Size = new System.Drawing.Size(240, 128);
			this.lvwStockItems.TabIndex = 6;
			this.lvwStockItems.View = System.Windows.Forms.View.Details;
			this.lvwStockItems.ItemActivate += new System.EventHandler(this.lvwStockItems_ItemActivate);
			// 
			// lblStockListTitle
			// 
			this.lblStockListTitle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblStockListTitle.Location = new System.Drawing.Point(8, 24);
			this.lblStockListTitle.Name = "lblStockListTitle";
			this.lblStockListTitle.Size = new System.Drawing.Size(88, 20);
			this.lblStockListTitle.Text = "Stock List:";
			// 
			// lblStockList
			// 
			this.lblStockList.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblStockList.Location = new System.Drawing.Point(96, 24);
			this.lblStockList.Name = "lblStockList";
			this.lblStockList.Size = new System.Drawing.Size(112, 20);
			// 
			// cmdNew
			// 
			this.cmdNew.Location = new System.Drawing.Point(65, 220);
			this.cmdNew.Name = "cmdNew";
			this.cmdNew.Size = new System.Drawing.Size(60, 32);
			this.cmdNew.TabIndex = 3;
			this.cmdNew.TextDefault = "New";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(65, 256);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(60, 32);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.TextDefault = "Back";
			this.cmdCancel.Click += new System.EventHandler(this.cmdBack_Click);
			// 
			// cmdClear
			// 
			this.cmdClear.Location = new System.Drawing.Point(1, 220);
			this.cmdClear.Name = "cmdClear";
			this.cmdClear.Size = new System.Drawing.Size(60, 32);
			this.cmdClear.TabIndex = 0;
			this.cmdClear.TextDefault = "Zero";
			this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
			// 
			// lblTransactionTypeTitle
			// 
			this.lblTransactionTypeTitle.Location = new System.Drawing.Point(8, 40);
			this.lblTransactionTypeTitle.Name = "lblTransactionTypeTitle";
			this.lblTransactionTypeTitle.Size = new System.Drawing.Size(88, 20);
			this.lblTransactionTypeTitle.Text = "Transaction:";
			// 
			// lblTransactionType
			// 
			this.lblTransactionType.Location = new System.Drawing.Point(96, 40);
			this.lblTransactionType.Name = "lblTransactionType";
			this.lblTransactionType.Size = new System.Drawing.Size(112, 20);
			// 
			// SelectItemForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.lblTransactionType);
			this.Controls.Add(this.lblTransactionTypeTitle);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdNew);
			this.Controls.Add(this.lblStockList);
			this.Controls.Add(this.lblStockListTitle);
			this.Controls.Add(this.lvwStockItems);
			this.Controls.Add(this.lblGoto);
			this.Controls.Add(this.txtGoto);
			this.Controls.Add(this.cmdDone);
			this.Controls.Add(this.cmdClear);
			this.Controls.Add(this.lblTitle);
			this.Name = "SelectItemForm";
            this.Text = "StockTaker";
			this.Load += new System.EventHandler(this.SelectItemForm_Load);
			this.Activated += new System.EventHandler(this.SelectItemForm_GotFocus);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SelectItemForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectItemForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.cmdDone)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdNew)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdClear)).EndInit();
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
        {
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}


		/// <summary>
		/// InitializeComponent must run first because every later step touches its controls;
		/// m_InventoryIndex and m_ListIndex must be set before SetupListView fills and selects
		/// rows.
		/// </summary>
		public SelectItemForm(int index)
		{
			InitializeComponent();
			cmdCancel.UpdateButtonStyle();
			cmdDone.UpdateButtonStyle();
			cmdNew.UpdateButtonStyle();

			this.KeyPreview = true;

			//Variable declarations
			m_ListIndex = 0;
			m_InventoryIndex = index;
			m_fLoaded = false;			
			
			m_TransactionType = (int)StockListMgr.Instance.TransType;

			this.m_ActivateHandler = new EventHandler(this.SelectItemForm_Activated);

			lblTransactionType.Text = StockListMgr.Instance.TransType.ToString();
			// The chained assignment also stores the inventory's mnemonic in
			// StockListMgr.Instance.InventoryListItem.
			lblStockList.Text = StockListMgr.Instance.InventoryListItem = StockListMgr.Instance.Inventories[m_InventoryIndex].InventoryMnemonic;

			// Caps typed input at the stock number size; the keypad and key handlers enforce the
			// same limit.
			txtGoto.MaxLength = (int)Inventory.StockNumberSize;

			// Cart processing and physical counts hide both New and Back.
			if(m_TransactionType== (int)TransactionType.ProcessCart ||
				m_TransactionType== (int)TransactionType.Physical)
			{
				cmdNew.Visible = false;
				cmdCancel.Visible = false;
			}
            
			// Together with the check above, Back stays visible only for quick transactions that
			// are neither ProcessCart nor Physical.
			if (!StockListMgr.Instance.quickTransaction)
			{
				cmdCancel.Visible = false;
			}
            
			if(!IniMgr.Instance.ZeroFeature)
			{
				cmdClear.Visible = false;
			}
			else
			{
				cmdClear.Visible = true;
			}
            
			SetupListView();
			SetupFullSIP();
		}

		/// <summary>
		/// Runs after construction: marks the form loaded, locks Alt on the keyboard, subscribes to
		/// scans, adds the activation handler and re-applies any remembered sort column.
		/// </summary>
		private void SelectItemForm_Load(object sender, System.EventArgs e)
		{			
			//Variable declarations
			m_fLoaded = true;

			// Either device lookup may return null; each device is used only when present.
			_keyboard = DeviceFacade.GetKeybaordController();
			if (_keyboard != null)
			{
				_keyboard.AltLocked = true;
			}

			barcodeScanner = DeviceFacade.GetBarcodeScanner(this);
			if (barcodeScanner != null)
			{
				barcodeScanner.BarcodeScan += new BarcodeScanner.BarcodeScanEventHandler(this.barcodeScanner_BarcodeScan);
			}
			Activated +=  this.m_ActivateHandler;
			// Column 0 is never re-applied here, since the test is strictly greater than 0.
			if(SelectedCol > 0)
			{
				this.SortByColumn(SelectItemForm.SelectedCol);
			}
		}
		
		/// <summary>
		/// Builds a three-row numeric keypad; every coordinate and size doubles when the form is
		/// 480 wide.
		/// </summary>
		private void SetupFullSIP()
		{
			int scale;
            ButtonRow row1;
            ButtonRow row2;
            ButtonRow row3;

			scale = 1;
			if(this.Width == 480)
			{
				scale = 2;
			}

			sipFull = new SIPControl();
			// At scale 2 the keypad sits at (262, 440) with size 240 x 200.
			sipFull.Location = new Point(131*scale, 220*scale);
			sipFull.Size = new Size(120*scale, 100*scale);

            // Backspace shares the top row with 7, 8 and 9; the middle row has only three keys.
            row1 = new ButtonRow(new string[4] { "7", "8", "9", k_BackSpaceText }, 0, 0, 4, scale);
			row2 = new ButtonRow(new string[3] { "4", "5", "6" }, 0, 22*scale, 4, scale);
			row3 = new ButtonRow(new string[4] { "0", "1", "2", "3" }, 0, 44*scale, 4, scale);

			sipFull.Rows.Add(row1);
			sipFull.Rows.Add(row2);
			sipFull.Rows.Add(row3);

			sipFull.ButtonClick +=  new ButtonClickEventHandler(this.sipFull_ButtonClick);
			this.Controls.Add(sipFull);
		}

		/// <summary>
		/// The order in which columns are added fixes the SubItems indices used everywhere: 0
		/// quantity, 1 stock number, 2 description, 3 location.
		/// </summary>
		private void SetupListView()
		{
			int scale;
			scale = 1;
			if(this.Width == 480)
			{
				scale = 2;
			}
            
 
			//The first column type -2 lets it be autosized
			lvwStockItems.Columns.Add(new ColHeader("Qty", -2, HorizontalAlignment.Right, true));
			((ColHeader)(lvwStockItems.Columns[0])).Width = 40 * scale;

		
		
            lvwStockItems.Columns.Add(new ColHeader("Stock #", -1, HorizontalAlignment.Left, true));
			((ColHeader)(lvwStockItems.Columns[1])).Width = 65 * scale;
				
			lvwStockItems.Columns.Add(new ColHeader("Description", -1, HorizontalAlignment.Left, true));
			((ColHeader)(lvwStockItems.Columns[2])).Width = 200 * scale;            

            lvwStockItems.Columns.Add(new ColHeader("Location", -1, HorizontalAlignment.Left, true));
			((ColHeader)(lvwStockItems.Columns[3])).Width = 75 * scale;
			
			// Fills the rows, then selects row m_ListIndex, which is 0 at this point.
			RepopulateStockListView();
			if(lvwStockItems.Items.Count>0)
			{
				lvwStockItems.Items[m_ListIndex].Selected = true;
			}

			lvwStockItems.ColumnClick += new ColumnClickEventHandler(this.lvwStockItems_ColumnClick);
		}

		/// <summary>
		/// Rebuilds every row in StockItems order; a quantity of -1 means not yet entered and
		/// leaves the cell blank, while 5 shows as "5".
		/// </summary>
		private void RepopulateStockListView()
		{
			lvwStockItems.Items.Clear();
			ListViewItem newItem;
            foreach (StockItem stkItem in StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems )
            {
                newItem = new ListViewItem();

                if (stkItem.QuantityOnHand != -1)
                {
                    newItem.Text = stkItem.QuantityOnHand.ToString();
                }

                newItem.SubItems.Add(stkItem.StockNumber);
                newItem.SubItems.Add(stkItem.Description);
                newItem.SubItems.Add(stkItem.Location);

                lvwStockItems.Items.Add(newItem);
            }
		}
        
		/// <summary>
		/// Public entry for scan data from outside the scanner event; it is handled as a non-laser
		/// scan.
		/// </summary>
		public void HandleScanData(string itemCode)
        {
			HandleScanData(itemCode, false);
		}

		/// <summary>
		/// The search must run first, because NewQuantityForm builds the form for whatever
		/// m_ListIndex then holds.
		/// </summary>
		private void HandleScanData(string scanData, bool LaserScan)
		{
			// Loads the index for the next step
			// The stockItems.SearchStockNumComplete simply returns an index of the variable passed in 
			// If there is no match it will return -1
			m_ListIndex = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.SearchStockNumComplete(scanData);

			// Checks for a error result
			if((m_ListIndex) < 0)
			{
				MessageBox.Show(ResMgr.Instance.GetString("SelItmItemNotFound") + scanData);
			}
			else
			{
                // The first scan creates the form; later scans re-show the existing one, so it
                // keeps its state between items.
                if (currentQuantityForm == null)
                {
				    NewQuantityForm();
                }
                else
                {
                    currentQuantityForm.Visible = true;
                }

                currentQuantityForm.HandleScanData(scanData, LaserScan);
            }
        }        

        /// <summary>
        /// Builds a quantity form for the item at m_ListIndex, passes it to the scanner's Start and
        /// shows it.
        /// </summary>
        private void NewQuantityForm()
        {
            currentQuantityForm = new QuantityForm(m_InventoryIndex, m_ListIndex, m_TransactionType);
            if (barcodeScanner != null)
            {
                barcodeScanner.Start(currentQuantityForm);
            }

            currentQuantityForm.Show();
		}

		/// <summary>
		/// Each change to txtGoto fires txtGoto_TextChanged, so every key press re-runs the search.
		/// </summary>
		private void sipFull_ButtonClick(object sender, ButtonClickEventArgs e)
		{
			if(e.Button.Text == k_BackSpaceText)
			{
				if(txtGoto.Text.Length>0)
				{
					txtGoto.Text = txtGoto.Text.Substring(0, (txtGoto.Text.Length)-1);
				}
			}
			else
			{
				// Digits are ignored once the text reaches Inventory.StockNumberSize.
				if(txtGoto.Text.Length < Inventory.StockNumberSize)
				{
					txtGoto.Text = txtGoto.Text + e.Button.Text;
				}
			}
		}

		/// <summary>
		/// Prefix search over the typed characters; a match selects and scrolls to that row, and no
		/// match leaves m_ListIndex at -1.
		/// </summary>
		private void txtGoto_TextChanged(object sender, System.EventArgs e)
		{
            if (txtGoto.Text.Length <= Inventory.StockNumberSize)
            {
                m_ListIndex = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.SearchStockNumPartial(txtGoto.Text, txtGoto.Text.Length);
                if (m_ListIndex > -1)
                {
                    lvwStockItems.Items[m_ListIndex].Selected = true;
                    lvwStockItems.EnsureVisible(m_ListIndex);
                }
            }
		}

		/// <summary>
		/// Toggles the column's direction, sorts the underlying StockItems with the matching
		/// comparer, and rebuilds the rows, so rows and collection indices stay aligned.
		/// </summary>
		private void SortByColumn(int columnOffset)
		{
			ColHeader column=(ColHeader)lvwStockItems.Columns[columnOffset];
			column.ascending = !column.ascending;
			
			// Suspends repainting until EndUpdate while all rows are cleared and re-added.
			lvwStockItems.BeginUpdate();

			// Selects the type of sort to be done and sorts Stocklist.
			switch(columnOffset)
			{
				case 0:
                    QoHComparer qoHComparer = new QoHComparer();
					StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Sort(qoHComparer,column.ascending);
					break;
				case 1:
                    StockItemNumberComparer stockItemNumberComparer = new StockItemNumberComparer();
					StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Sort(stockItemNumberComparer,column.ascending);
					break;
				case 2:
                    ItemDescComparer itemDescComparer = new ItemDescComparer();
					StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Sort(itemDescComparer,column.ascending);
					break;
                case 3:
                    ItemLocDescComparer itemLocDescComparer = new ItemLocDescComparer();
                    StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Sort(itemLocDescComparer,column.ascending);
                    break;
				default:
                    StockItemNumberComparer defaultStockItemNumberComparer = new StockItemNumberComparer();
					StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Sort(defaultStockItemNumberComparer,column.ascending);
					break;
			}
			

			RepopulateStockListView();

			lvwStockItems.EndUpdate();
	
		}

		/// <summary>
		/// Remembers the column statically for later instances before sorting; a header that is not
		/// a ColHeader raises InvalidCastException, which is logged rather than shown.
		/// </summary>
		private void lvwStockItems_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			try
			{
				SelectItemForm.SelectedCol = e.Column;
				SortByColumn(e.Column);
			}
			catch(InvalidCastException te)
			{
				Console.WriteLine("cast problem", te);
			}
		}

		/// <summary>
		/// Does nothing when no row is selected; otherwise always opens a new quantity form, unlike
		/// the scan path, which reuses one.
		/// </summary>
		private void lvwStockItems_ItemActivate(object sender, System.EventArgs e)
		{
			if (lvwStockItems.SelectedIndices.Count == 0)
				return;
			m_ListIndex = lvwStockItems.SelectedIndices[0];
            NewQuantityForm();
		}
		/// <summary>
		/// Wired to Activated. Clearing txtGoto fires a search on the empty text before the list
		/// refresh below.
		/// </summary>
		private void SelectItemForm_GotFocus(object sender, System.EventArgs e)
		{
			// Clears the search by item #
			txtGoto.Text = "";
				
			// This was causing the title to be visible whenever your were in in the items frame.  It shouldn't be visible
			// However this lable needs to be put here or it will not update the counts display.
			lblTitle.Visible = true;

			try
			{
				if(m_fLoaded == true)
				{
					// Only appends: items added to the end of StockItems while another form was
					// active get rows, with a blank quantity until the loop below fills it.
					while(StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Count > lvwStockItems.Items.Count)
					{
						int index = lvwStockItems.Items.Count;
						ListViewItem newItem = new ListViewItem();
						newItem.SubItems.Add(StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[index].StockNumber);
						newItem.SubItems.Add(StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[index].Description);
						newItem.SubItems.Add(StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[index].Location);
						lvwStockItems.Items.Add(newItem);
						index++;
					}
	
					// Repopulate the column
	
					for (int j=0;j<StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.Count;j++)
					{
						// Refreshes the quantity cell of every row, including the rows just
						// appended: blank for -1, the count otherwise.
						if(StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[j].QuantityOnHand == -1)
						{
							lvwStockItems.Items[j].SubItems[0].Text = "";
						}
						else
						{
							lvwStockItems.Items[j].SubItems[0].Text = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems[j].QuantityOnHand.ToString();
						}
					}
				
					// Scrolls to the current item, or to the top when the last search found
					// nothing.
					if (m_ListIndex > -1 && lvwStockItems.Items.Count>0)
                    {
                        lvwStockItems.EnsureVisible(m_ListIndex);
                    }
                    else if (lvwStockItems.Items.Count > 0)
                    {
                        lvwStockItems.EnsureVisible(0);
                    }
				}
			}
			catch(Exception ex)
			{
                // Builds the warning from two resource strings and the exception text, separated
                // by a blank line.
                StringBuilder errMessage = new StringBuilder();
                errMessage.Append(ResMgr.Instance.GetString("SelItmFrmGotFocusErr"));
                errMessage.Append(ResMgr.Instance.GetString("StSupport"));
                errMessage.Append("\r\n\r\n");
                errMessage.Append(ex.Message);

                MessageBox.Show(errMessage.ToString(), "Form Got Focus", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Physical counts ask for confirmation if any item is still uncounted; ProcessCart closes
		/// directly; quick transactions need an entered quantity before opening the follow-up form;
		/// all other types just close.
		/// </summary>
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			DialogResult cancelResult = DialogResult.Yes;
			bool valuesExist = false;
			
			if(StockListMgr.Instance.TransType == TransactionType.Physical)
			{
				foreach(StockItem currentItem in  StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems)
				{
					if(currentItem.QuantityOnHand == -1)
					{
						// The default button is No, and the first uncounted item ends the scan, so
						// the question is asked at most once.
						cancelResult = MessageBox.Show(ResMgr.Instance.GetString("SelItmPhysIncompQuantity"), "Confirm Exit", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
						break;
					}
				}
				if(cancelResult != DialogResult.No)
				{	
					this.Close();
					this.Dispose();
				}
			}
			else if(StockListMgr.Instance.TransType == TransactionType.ProcessCart)
			{
				this.Close();
				this.Dispose();
			}
			else
			{
				if(StockListMgr.Instance.quickTransaction)
				{
					// This check looks at Inventories[0], not at m_InventoryIndex.
					foreach(StockItem currentItem in  StockListMgr.Instance.Inventories[0].StockItems)
					{
						if(currentItem.QuantityOnHand != -1)
						{
							valuesExist = true;
							break;
						}
					}
					if(valuesExist)
					{
						// Here the form is closed without Dispose, and the follow-up form depends
						// on whether this is a patient issue.
						this.Close();
						if(StockListMgr.Instance.TransType == TransactionType.PatientIssue)
						{
							PatientAdditionalInfoForm f = new PatientAdditionalInfoForm();
							f.Show();
						}
						else
						{
							AdditionalTransInfoForm f = new AdditionalTransInfoForm(0);
							f.Show();
						}
					}
					else
					{
						MessageBox.Show(ResMgr.Instance.GetString("SelItmNoQuantity"),"No Quantities Entered");
					}
				}
				else
				{
					this.Close();
					this.Dispose();
				}
			}
		}

		/// <summary>
		/// Marks scanner input as a laser scan and turns any failure into a warning box instead of
		/// letting it leave the scanner event.
		/// </summary>
		private void barcodeScanner_BarcodeScan(object sender, BarcodeScannerEventArgs e)
		{
			try
			{
				HandleScanData(e.Data, true);
			}
			catch(Exception ex)
			{
                StringBuilder errMessage = new StringBuilder();
                errMessage.Append(ResMgr.Instance.GetString("SelItmScanNofityErr"));
                errMessage.Append(ResMgr.Instance.GetString("StSupport"));
                errMessage.Append("\r\n\r\n");
                errMessage.Append(ex.Message);

                MessageBox.Show(errMessage.ToString(), "Scan Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		private void SelectItemForm_Activated(object sender, System.EventArgs e)
		{
			// Hides the Start button through the shell full-screen call on the window found by
			// this form's title.
			MainForm.SHFullScreen(MainForm.FindWindow(null, Text), MainForm.HIDE_START);
		}

		/// <summary>
		/// Unlocks Alt and releases the keyboard and scanner; the keyboard field is cleared, the
		/// scanner field is not.
		/// </summary>
		private void SelectItemForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_keyboard != null)
			{
				_keyboard.AltLocked = false;
				_keyboard.Dispose();
				_keyboard = null;
			}

			if (barcodeScanner != null)
			{
				barcodeScanner.Dispose();
			}
		}

		/// <summary>
		/// Closes this list and opens the new-item form for the same inventory; the title label is
		/// hidden before the new form is shown.
		/// </summary>
		private void cmdNew_Click(object sender, System.EventArgs e)
		{
			this.Close();
            NewItemForm newItemFrm = new NewItemForm(m_InventoryIndex, "-2", "");
			lblTitle.Visible=false;
			newItemFrm.Show();
		}

		/// <summary>
		/// Asks with No as the default; on Yes, closes and resets the shared StockListMgr state.
		/// </summary>
		private void cmdBack_Click(object sender, System.EventArgs e)
		{
			DialogResult cancelResult = DialogResult.No;
			cancelResult = MessageBox.Show(ResMgr.Instance.GetString("SelItemQuitFromItemList"),"Quit Transaction?",MessageBoxButtons.YesNo,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button2);
			
			if(cancelResult == DialogResult.Yes)
			{
				this.Close();
				StockListMgr.Instance.Reset();
			}
		}

		/// <summary>
		/// Display the quantity form for the specified stock number.
		/// </summary>
		/// <param name="stockNumber"></param>
		public void immediateQuantityForm(string stockNumber)
		{
			// When no quantity form exists yet, it only creates one for the found index and
			// returns without passing the stock number; an existing form is re-shown and receives
			// it.
			m_ListIndex = StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems.SearchStockNumComplete(stockNumber);
            if (currentQuantityForm == null)
            {
			    NewQuantityForm();
			    return;
            }
            else
            {
                currentQuantityForm.Visible = true;
            }

            currentQuantityForm.HandleScanData(stockNumber);
		}

		/// <summary>
		/// KeyPreview set in the constructor routes keys here first. Up and Down move m_ListIndex
		/// and stop at the ends, Space and Return activate, Delete and Back trim the search, and
		/// digits extend it.
		/// </summary>
		private void SelectItemForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Up:
                    if (this.lvwStockItems.Items.Count == 0)
                        break;
                    if (this.m_ListIndex > 0)
                        this.m_ListIndex--;
                    this.lvwStockItems.Items[this.m_ListIndex].Selected = true;
                    this.lvwStockItems.EnsureVisible(this.m_ListIndex);
                    break;
                case System.Windows.Forms.Keys.Down:
                    if (this.lvwStockItems.Items.Count == 0)
                        break;
                    if (this.m_ListIndex + 1 < this.lvwStockItems.Items.Count)
                        this.m_ListIndex++;
                    this.lvwStockItems.Items[this.m_ListIndex].Selected = true;
                    this.lvwStockItems.EnsureVisible(this.m_ListIndex);
                    break;
                case System.Windows.Forms.Keys.Space:
                    this.lvwStockItems_ItemActivate(this.lvwStockItems, null);
                    break;
                case System.Windows.Forms.Keys.Return:
                    this.lvwStockItems_ItemActivate(this.lvwStockItems, null);
                    break;
                case System.Windows.Forms.Keys.Tab:
                    this.lvwStockItems.Focus();
                    break;
                //this should allow you to delete
                case System.Windows.Forms.Keys.Delete:
                case System.Windows.Forms.Keys.Back:
                    if (this.txtGoto.Text.Length > 0)
                        this.txtGoto.Text = this.txtGoto.Text.Substring(0, (this.txtGoto.Text.Length) - 1);
                    break;
                default:
                    // Key values 48 to 57 are the digit keys; the cast appends the digit itself,
                    // so 53 adds "5".
                    if (e.KeyValue >= 48 && e.KeyValue <= 57 && this.txtGoto.Text.Length < Inventory.StockNumberSize)
                        this.txtGoto.Text = this.txtGoto.Text + (char)e.KeyValue;
                    break;
            }
		}

		/// <summary>
		/// After confirmation (No is the default), sets every item's quantity to 0, so the cells
		/// show "0" rather than blank, then rebuilds the rows and clears any open quantity form.
		/// </summary>
		private void cmdClear_Click(object sender, System.EventArgs e)
		{
           DialogResult ask = DialogResult.No;
            ask = MessageBox.Show("Are you sure you want to reset all quantites to zero?", "Reset Quantites", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            if (ask == DialogResult.No)
                return;

            foreach (StockItem currentItem in StockListMgr.Instance.Inventories[m_InventoryIndex].StockItems)
            {
                currentItem.QuantityOnHand = 0;
            }
            RepopulateStockListView();

            if (currentQuantityForm != null)
            {
                currentQuantityForm.ClearForm();
            }
		}
	}
}
