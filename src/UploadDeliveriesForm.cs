using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace StockTaker
{
	/// <summary>
	/// Used to upload all delivery data to the server
	/// </summary>
	public class UploadDeliveriesForm : System.Windows.Forms.Form
	{
		#region Members

		private const int k_TimerInterval = 100;
        private const int k_NumAnimationCells = 4;
        private Bitmap m_bmpAnim;
        private Rectangle m_AnimPos;
        private Graphics m_Graphic;
        private ImageAttributes m_Attr;
        private System.Threading.Timer m_AniTimer;
        private System.Windows.Forms.Label lblUploadDelData;
        private StockTaker.Common.UI.STButton cmdCancel;
        private System.Windows.Forms.Timer tmrWebMethMonitor;
        private System.Windows.Forms.Timer tmrLoadTimer;
        private int m_CurAnimCell;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public UploadDeliveriesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            m_CurAnimCell = 0;
            m_AniTimer = null;
            m_Attr = new ImageAttributes();
            m_bmpAnim = null;
            m_AnimPos = new Rectangle(0, 0, 0, 0);
            m_Graphic = null;

			//GUI adjustments for different window sizes
            cmdCancel.UpdateButtonStyle();

			// Capture animation bitmap.
			m_bmpAnim = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("StockTaker.Graphics.animation2.bmp"));
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.lblUploadDelData = new System.Windows.Forms.Label();
			this.cmdCancel = new StockTaker.Common.UI.STButton();
			this.tmrWebMethMonitor = new System.Windows.Forms.Timer();
			this.tmrLoadTimer = new System.Windows.Forms.Timer();
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).BeginInit();
			this.SuspendLayout();
			// 
			// lblUploadDelData
			// 
			this.lblUploadDelData.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
			this.lblUploadDelData.Location = new System.Drawing.Point(40, 16);
			this.lblUploadDelData.Name = "lblUploadDelData";
			this.lblUploadDelData.Size = new System.Drawing.Size(160, 56);
			this.lblUploadDelData.Text = "Uploading Delivery Data";
			this.lblUploadDelData.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.cmdCancel.Location = new System.Drawing.Point(85, 248);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(70, 32);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.TextDefault = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// tmrWebMethMonitor
			// 
			this.tmrWebMethMonitor.Tick += new System.EventHandler(this.tmrWebMethMonitor_Tick);
			// 
			// tmrLoadTimer
			// 
			this.tmrLoadTimer.Tick += new System.EventHandler(this.tmrLoadTimer_Tick);
			// 
			// UploadDeliveriesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.ControlBox = false;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblUploadDelData);
			this.Name = "UploadDeliveriesForm";
			this.Text = "StockReceiver";
			this.Load += new System.EventHandler(this.UploadDeliveriesForm_Load);
			this.Activated += new System.EventHandler(this.UploadDeliveriesForm_Activated);
			((System.ComponentModel.ISupportInitialize)(this.cmdCancel)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region UI Event Handlers

		/// <summary>
		/// Page_Load
		/// </summary>
		private void UploadDeliveriesForm_Load(object sender, System.EventArgs e)
		{
            try
            {
				// Create animation viewing rectangle, and set that as the clipping rectangle 
				// for our graphics object. Place it in the center of the available client area.
				m_AnimPos.X = (Screen.PrimaryScreen.Bounds.Width - (m_bmpAnim.Width / k_NumAnimationCells)) >> 1;
                m_AnimPos.Y = (Screen.PrimaryScreen.Bounds.Height - (m_bmpAnim.Height * 2)) >> 1;
                m_AnimPos.Width = m_bmpAnim.Width / k_NumAnimationCells;
                m_AnimPos.Height = m_bmpAnim.Height;

				// Define color "Key" from our animation bitmap. This includes the color to be
				// made transparent when we're drawing our animation.
				m_Attr.SetColorKey(m_bmpAnim.GetPixel(0, 0), m_bmpAnim.GetPixel(0, 0));
                
				// Set up "clipping" rectangle for display (aligned to center).
				m_Graphic = this.CreateGraphics();
                m_Graphic.Clip = new Region(m_AnimPos);

                // start animation
                TimerCallback timerCb = new TimerCallback(Draw);
                m_AniTimer = new System.Threading.Timer(timerCb, null, k_TimerInterval, k_TimerInterval);
                //Kick off the load timer
                tmrLoadTimer.Interval = k_TimerInterval;
                tmrLoadTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                StringBuilder strErr = new StringBuilder();

                if (m_AniTimer != null)
                {
                    m_AniTimer.Dispose();
                }
                tmrLoadTimer.Enabled = false;

                strErr.Append(ResMgr.Instance.GetString("UpDelFrmLoadErr"));
                strErr.Append(ResMgr.Instance.GetString("StSupport"));
                strErr.Append(ex.Message);

                MessageBox.Show(strErr.ToString(), "Error", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.None, 
                                MessageBoxDefaultButton.Button1);
            
                this.Close();
            }
        }

		/// <summary>
		/// Used to monitor the upload process
		/// </summary>
		/// <param name="sender">NID</param>
		/// <param name="e">NID</param>
		private void tmrWebMethMonitor_Tick(object sender, System.EventArgs e)
		{
			//If the web method has completed, take appropriate action
			if (StockListMgr.Instance.AscynResult != null &&
				StockListMgr.Instance.AscynResult.IsCompleted)
			{
				try
				{
					//Allow some time for the web service to do all the cleanup it needs 
					//before we kill our instance of it
					Thread.Sleep(k_TimerInterval);
					
					//Grab the exclusive lock
					StockListMgr.Instance.WebMethMutex.WaitOne();

					//Stop falling into this method
					tmrWebMethMonitor.Enabled = false;

					//Clear the graphic and kill the timer, while no frame is drawn
					lock(this)
					{
						m_Graphic.Clear(Color.White);
						m_AniTimer.Dispose();
						m_AniTimer = null;
					}
					
					//Clear the async result
					StockListMgr.Instance.AscynResult = null;

					//If the web method didn't succeed
					if (StockListMgr.Instance.WebMethSuccess == false)
					{
                        //Restore the deletion of batches from the tables
                        StockListMgr.Instance.PurchaseOrders.RejectChanges();

						//If the method was cancelled
						if (StockListMgr.Instance.WebMethCanceled)
						{
							this.Close();
						}
						//The method didn't complete and wasn't cancelled
						else
						{
							throw new Exception(ErrorHandler.Instance.ErrorMessage);
						}
					}
					//Web method succeeded
					else
					{
						//The batches that were prepared for upload are now actually removed from
						//the transmission data
                        for (int i = 0; i < StockListMgr.Instance.PurchaseOrders.Tables["Department"].Rows.Count; i++)
                        {
                            //If the department has no deliveries left, then remove it
                            if (StockListMgr.Instance.PurchaseOrders.Tables["Department"].Rows[i]
                                .GetChildRows("DeptPORelation").Length == 0)
                            {
                                //Remove the department from the output
                                StockListMgr.Instance.PurchaseOrders.Tables["Department"].Rows[i].Delete();
                            }
                        }
                        //Write out the changes
                        StockListMgr.Instance.PurchaseOrders.AcceptChanges();

                        this.Close();
					}
				}
				catch(Exception ex)
				{
					//Restore the deletion of batches from the tables
					StockListMgr.Instance.PurchaseOrders.RejectChanges();

					StringBuilder strErr = new StringBuilder();

					//Kill the timer
					tmrWebMethMonitor.Enabled = false;
					if (m_AniTimer != null)
					{
						m_AniTimer.Dispose();
					}
					
					strErr.Append(ResMgr.Instance.GetString("UpDelFrmUploadErr"));
					strErr.Append(ResMgr.Instance.GetString("StSupport"));
					strErr.Append(ex.Message);

					//Show an error message
					MessageBox.Show(strErr.ToString(), "Upload Error",
									MessageBoxButtons.OK, 
									MessageBoxIcon.None, 
									MessageBoxDefaultButton.Button1);
					
					this.Close();
				}
				finally
				{
					//Release the mutex
					try
					{
						StockListMgr.Instance.WebMethMutex.ReleaseMutex();
					}
					catch { }	//Nothing to do if mutex
								//was already released
				}
			}
		}

		#endregion
        
		#region Methods

		/// <summary>
		/// Shows animated graphic for our splash screen.
		/// </summary>
		/// <param name="state">Object</param>
		private void Draw(object state)
		{
			if(m_Graphic == null)
			{
				return;
			}

			lock(this)
			{
				// A frame still due when the animation was stopped is not drawn
				if (m_AniTimer == null)
					return;
				m_CurAnimCell++;
				if(m_CurAnimCell >= k_NumAnimationCells)
				{
					m_CurAnimCell = 0;
				}

				m_Graphic.Clear(Color.White);

				// There are four frames in this splash animation.
				m_Graphic.DrawImage(m_bmpAnim, 
					m_AnimPos, 
					(m_CurAnimCell * m_bmpAnim.Width) / k_NumAnimationCells,
					0, 
					m_bmpAnim.Width / k_NumAnimationCells, 
					m_bmpAnim.Height, 
					GraphicsUnit.Pixel, 
					m_Attr);
			}
		}

		#endregion

		#region Event Response

		/// <summary>
		/// Cancel
		/// </summary>
		/// <param name="sender">The button which was clicked on this form</param>
		/// <param name="e">NID</param>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			//If the web method is running
			if (StockListMgr.Instance.AscynResult != null)
			{
				//Grab the exclusive lock
				StockListMgr.Instance.WebMethMutex.WaitOne();

				//Request that the web method be aborted, if it can.
				StockListMgr.Instance.AscynResult.Abort();

				//Release the mutex
				StockListMgr.Instance.WebMethMutex.ReleaseMutex();

				//Pause to allow the web method to abort
				Thread.Sleep(k_TimerInterval);

				//If the web method succeded in cancelling
				if (StockListMgr.Instance.WebMethCanceled)
				{
					//Remove the cancel button
					cmdCancel.Visible = false;
				}			
			}
		}

		#endregion

        private void UploadDeliveriesForm_Activated(object sender, EventArgs e)
        {
            MainForm.SHFullScreen(MainForm.FindWindow(null, Text), MainForm.HIDE_START);
        }

		/// <summary>
		/// Prepares the finished deliveries and starts uploading them
		/// </summary>
        private void tmrLoadTimer_Tick(object sender, System.EventArgs e)
        {
            StringBuilder strDeptFilter = new StringBuilder();
            DataRow[] drDeliveries = null;
            DataSet dsUploadDeliveries = null;
            StringBuilder strErr = new StringBuilder();

            try
            {
                tmrLoadTimer.Enabled = false;
                dsUploadDeliveries = StockListMgr.Instance.PurchaseOrders.Clone();

                if (StockListMgr.Instance.PurchaseOrders.Tables["Department"].Rows.Count == 0)
                {
                    throw new Exception(ResMgr.Instance.GetString("UpDelFrmNoDepts"));
                }

                for (int i = 0; i < StockListMgr.Instance.PurchaseOrders.Tables["Department"].Rows.Count; i++)
                {
                    strDeptFilter.Length = 0;
                        
                    strDeptFilter.Append("DP_DT_ID");
                    strDeptFilter.Append(" = '");
                    strDeptFilter.Append(StockListMgr.Instance.PurchaseOrders.Tables["Department"].Rows[i]["DT_ID"].ToString());
                    strDeptFilter.Append("' AND iSNULL (");
                    strDeptFilter.Append("DP_Status");
                    strDeptFilter.Append(", -1) <> -1");

                    drDeliveries = StockListMgr.Instance.PurchaseOrders.Tables["DeptPO"].Select(strDeptFilter.ToString());

                    if (drDeliveries.Length > 0)
                    {
                        //Copy the department and deliveries to the upload data set
                        dsUploadDeliveries.Tables["Department"].ImportRow(StockListMgr.Instance.PurchaseOrders.Tables["Department"].Rows[i]);

                        //Add the deliveries to the output data set. Also add line items to the output
                        //data set.
                        for (int j = 0; j < drDeliveries.Length; j++)
                        {
                            //If this delivery is finished
                            if (drDeliveries[j]["DP_Status"] != DBNull.Value)
                            {
                                //Copy the delivery to the output
                                dsUploadDeliveries.Tables["DeptPO"].ImportRow(drDeliveries[j]);

                                //Copy the line items for this delivery to the output
                                DataRow[] drLineItems = drDeliveries[j].GetChildRows("POItemRelation");
                                foreach (DataRow drLineItem in drLineItems)
                                {
                                    dsUploadDeliveries.Tables["LineItem"].ImportRow(drLineItem);
                                }

                                //Remove the delivery from the data to transmit
                                drDeliveries[j].Delete();
                            }
                        }
                    }
                }

                //Copy the dataset we just created and then initiate the web services call to upload it
                StockListMgr.Instance.UploadDeliveries(dsUploadDeliveries);

                //Start polling for completion of the web method
                tmrWebMethMonitor.Interval = k_TimerInterval;
                tmrWebMethMonitor.Enabled = true;
            }
            catch(Exception ex)
            {
                //Restore the row changes
                StockListMgr.Instance.PurchaseOrders.RejectChanges();
                
                //Clean up the timer
                if (m_AniTimer != null)
                {
                    m_AniTimer.Dispose();
                }
                tmrWebMethMonitor.Enabled = false;
                tmrLoadTimer.Enabled = false;
                
                strErr.Append(ResMgr.Instance.GetString("UpDelUploadPrepErr"));
                strErr.Append(ResMgr.Instance.GetString("StSupport"));
                strErr.Append(ex.Message);

                MessageBox.Show(strErr.ToString(), "Error", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.None, 
                                MessageBoxDefaultButton.Button1);

                this.Close();
            }
        }
	}
}
