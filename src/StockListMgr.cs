/*
 * Keeps the handheld's shared session state in one lazily created instance and runs its exchanges
 * with the HhWebServices proxy. Each public call clears the canceled flag, sets success to true,
 * starts an asynchronous Begin call and stores the returned WebClientAsyncResult, which callers
 * poll or abort through AscynResult. The matching callback runs on another thread. It takes
 * m_MutexThreadControl, calls End and writes the result into the shared fields. On failure it sets
 * WebMethSuccess false, sets WebMethCanceled for an aborted request and leaves a message in
 * ErrorHandler. ParseNPRDataSet then turns downloaded NPR lines into rows of the PurchaseOrders
 * data set.
 */
using System;
using System.Data;
using System.Threading;
using System.Collections;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace StockTaker
{
	public class StockListMgr
	{
		/// <summary>
		/// Created on the first read of Instance and kept for the life of the process.
		/// </summary>
		private static StockListMgr	m_Instance = null;

		/// <summary>
		/// Number of polling turns DeleteTransmissionFile waits before it aborts. With a 1000 ms
		/// interval the abort comes after the 46th sleep, about 46 seconds.
		/// </summary>
		private const int	k_MethodTimeout = 45;
		/// <summary>
		/// Line ending used inside the upload transmission text.
		/// </summary>
		private const string	k_CRLF = "\r\n";
		/// <summary>
		/// Separates the two parts of each facility entry returned by the service.
		/// </summary>
		private const char		k_HfDetailsDelimiter  = '|';
		/// <summary>
		/// Separates the fields of each NPR line item in ParseNPRDataSet.
		/// </summary>
		private const char		k_NPRDelimiter		  = ',';		

		private string			m_misNumber;
		private string			m_forInventory;
		private string			m_supplyInventory;
		/// <summary>
		/// Set to -1 by the constructor and changed only when UploadUserCallBack adds a user. Reset
		/// does not restore it.
		/// </summary>
		private int				m_LastSrUserId;
		private StUser			m_CurrentSrUser;
		/// <summary>
		/// Filled from the out parameters of the NPR and mnemonic download callbacks. DownloadNPRs
		/// sets it to null while its call is in flight.
		/// </summary>
		private string[]		m_InvalidFiles;
		private string[]		m_UndeletedNPRs;
		private UserCollection	m_SrUsers;
		private string[]		m_NPRLineItems;
		private HhWebServices	m_Proxy;
		private InventoryCollection		m_Inventories;
		private MnemonicCollection		m_MnemonicsToDownload;
		private MnemonicCollection		m_MnemonicsAvailable;
		/// <summary>
		/// Holds the handle of the most recent asynchronous call only. Each new Begin call replaces
		/// it, so a poller must read it after starting the call it waits for.
		/// </summary>
		private System.Web.Services.Protocols.WebClientAsyncResult    m_WebClientAsyncResult;
		private SLFCollection			m_SLFsToDownload;
		private SLFCollection			m_SLFsAvailable;
		private DaySchedsCollection		m_DaySchedsAvailable;
		private ArrayList		m_HfIdDescPairs;
		/// <summary>
		/// Set only in a callback when End reports a WebException with status RequestCanceled,
		/// which Abort on the async result produces.
		/// </summary>
		private bool			m_fWebMethodCanceled;		
		/// <summary>
		/// Starts true for each call. The callback sets it false on any failure, including results
		/// the code treats as empty.
		/// </summary>
		private bool			m_fWebMethodSuccess;
		private TransactionType m_TransType;
		/// <summary>
		/// Every callback holds this around its End call and field updates, and releases it in
		/// finally with any release error ignored.
		/// </summary>
		private Mutex m_MutexThreadControl;
		private ArrayList m_TransArray;
		private bool m_quicktransactionFlag;
		private DataSet m_dsPurchaseOrders;
		/// <summary>
		/// Lock object for the lazy creation in Instance.
		/// </summary>
		private static readonly object m_Padlock = new object();
		private string[] m_InventoryList;
		private string m_InventoryListItem;
		private string m_PatientID;

		public static StockListMgr Instance
		{
			get
			{
				// The lock means only one instance is created even when two threads read Instance
				// at the same time.
				lock( m_Padlock )
				{
					if ( m_Instance == null )
					{
						m_Instance = new StockListMgr();
					}

					return m_Instance;
				}
			}
		}
		
		public DataSet PurchaseOrders
		{
			get{ return m_dsPurchaseOrders; }
			set{ m_dsPurchaseOrders = value; }
		}

		public string[] NPRLineItems
		{
			get { return m_NPRLineItems; }
			set { m_NPRLineItems = value; }
		}

		public StUser CurrentSRUser
		{
			get { return m_CurrentSrUser; }
			set { m_CurrentSrUser = value; }
		}

		public string[] InvalidFiles
		{
			get { return m_InvalidFiles; }
			set { m_InvalidFiles = value; }
		}

		public string[] UndeletedNPRs
		{
			get { return m_UndeletedNPRs; }
			set { m_UndeletedNPRs = value; }
		}

		public UserCollection SrUsers
		{
			get { return m_SrUsers; }
			set { m_SrUsers = value; }
		}

		public TransactionType TransType
		{
			get { return m_TransType; }
			set { m_TransType = value; }
		}

		public bool quickTransaction
		{
			get { return m_quicktransactionFlag; }
			set { m_quicktransactionFlag = value;}
		}

		public string misNumber
		{
			get {return m_misNumber;}
			set {m_misNumber = value;}
		}

		public string forInventory
		{
			get {return m_forInventory;}
			set {m_forInventory = value;}
		}

		public string supplyInventory
		{
			get {return m_supplyInventory;}
			set {m_supplyInventory = value;}
		}
		public int LastSrUser
		{
			get { return m_LastSrUserId; }
			set { m_LastSrUserId = value; }
		}

		public InventoryCollection Inventories
		{
			get { return m_Inventories; }
			set { m_Inventories = value; }
		}

		public DaySchedsCollection DaySchedules
		{
			get { return m_DaySchedsAvailable; }
		}

		/// <summary>
		/// Every web call in this class goes through this one proxy, which is created in the
		/// constructor and kept across Reset and ResetLite.
		/// </summary>
		public HhWebServices Proxy
		{
			get{ return m_Proxy; }
		}

		/// <summary>
		/// Returns the handle of the last started call. Callers poll IsCompleted and may call
		/// Abort, after which the callback sets WebMethCanceled.
		/// </summary>
		public System.Web.Services.Protocols.WebClientAsyncResult AscynResult
		{
			get { return m_WebClientAsyncResult; }
			set { m_WebClientAsyncResult = value; }
		}

		public MnemonicCollection AvailableMnemonics
		{
			get{ return m_MnemonicsAvailable; }
		}
		
		public MnemonicCollection MnemonicsToDownload
		{
			get{ return m_MnemonicsToDownload; }
		}

		public SLFCollection SLFsAvailable
		{
			get{ return m_SLFsAvailable; }
		}

		public SLFCollection SLFsToDownload
		{
			get{ return m_SLFsToDownload; }
		}

		public bool WebMethCanceled
		{
			get{ return m_fWebMethodCanceled; }
		}

		public bool WebMethSuccess
		{
			get{ return m_fWebMethodSuccess; }
		}

		public ArrayList FacilityDetails
		{
			get{ return m_HfIdDescPairs; }
		}

		/// <summary>
		/// This is the same mutex the callbacks hold while they write results. Reset and ResetLite
		/// replace it, so read it again after a reset.
		/// </summary>
		public System.Threading.Mutex WebMethMutex
		{
			get{ return m_MutexThreadControl; }
		}

		//2004/28-Jan-Development for on-screen inventory list
		public string[] InventoryList
		{
			get{ return m_InventoryList;}
		}
		
		//2004/25-Feb
		public string InventoryListItem
		{
			get {return m_InventoryListItem;}
			set {m_InventoryListItem = value;}
		}

		//2004/05-May-change for prescription
		public string PatientID
		{
			get
			{
				// Null and empty values pass through unchanged. Any other value is trimmed on each
				// read, so " 1234 " reads as "1234" while the stored value keeps its spaces.
				if (m_PatientID == null || m_PatientID.Length == 0)
					return m_PatientID;
				else
					return m_PatientID.Trim();
			}
			set {m_PatientID = value;}
		}
				
		private StockListMgr()
		{
			// Use the private constructor here so that the StockListMgr can never be instantiated
			// except for from within the class
			m_SrUsers = null;
			m_NPRLineItems = null;
			// Success starts true, so WebMethSuccess reads true before any call has run.
			m_fWebMethodSuccess = true;
			m_fWebMethodCanceled = false;

			m_InvalidFiles = new string[0];
			m_UndeletedNPRs = new string[0];
			m_MnemonicsToDownload = new MnemonicCollection();
			m_MnemonicsAvailable = new MnemonicCollection();
			m_Inventories = new InventoryCollection();
			m_SLFsToDownload = new SLFCollection();
			m_SLFsAvailable = new SLFCollection();
			m_DaySchedsAvailable = new DaySchedsCollection();
			m_WebClientAsyncResult = null;
			m_HfIdDescPairs = new ArrayList();
			m_Proxy = new HhWebServices();
			m_TransType = TransactionType.ProcessCart;
			// Created unowned, so the first callback can take it at once.
			m_MutexThreadControl = new Mutex(false);
			m_TransArray = new ArrayList();
			m_CurrentSrUser = null;
			m_misNumber = "";
			m_forInventory = "";
			m_supplyInventory = "";	
			// -1 marks that no user has been uploaded in this session.
			m_LastSrUserId = -1;
			m_dsPurchaseOrders = null;
			m_quicktransactionFlag=false;
			m_InventoryList = null;
			m_InventoryListItem = "";
		}

		/// <summary>
		/// Clears the session data, all collections except day schedules, and the NPR, user and
		/// patient state, and replaces the mutex with a new one. It leaves the transaction type,
		/// the last user id, the quick-transaction flag and the inventory list as they are.
		/// </summary>
		public void Reset()
		{
			// User this function instead of trying to create a new StockListMgr object when 
			// you need to reset variables
			m_CurrentSrUser = null;
			m_InvalidFiles = new string[0];
			m_UndeletedNPRs = new string[0];
			m_SrUsers = null;
			m_NPRLineItems = null;
			m_MnemonicsToDownload = new MnemonicCollection();
			m_MnemonicsAvailable = new MnemonicCollection();
			m_Inventories = new InventoryCollection();
			m_SLFsToDownload = new SLFCollection();
			m_SLFsAvailable = new SLFCollection();
			m_HfIdDescPairs = new ArrayList();
			m_WebClientAsyncResult = null;
			m_MutexThreadControl = new Mutex();
			m_misNumber = "";
			m_forInventory = "";
			m_supplyInventory = "";
			m_dsPurchaseOrders = null;
			m_PatientID = "";
		}

		/// <summary>
		/// Clears the user, NPR, facility, purchase order and patient state and replaces the mutex.
		/// Unlike Reset, it keeps the invalid file list, both mnemonic collections, the inventories
		/// and both stock list file collections.
		/// </summary>
		public void ResetLite()
		{
			m_CurrentSrUser = null;
			m_UndeletedNPRs = new string[0];
			m_SrUsers = null;
			m_NPRLineItems = null;
			m_HfIdDescPairs = new ArrayList();
			m_WebClientAsyncResult = null;
			m_MutexThreadControl = new Mutex();
			m_misNumber = "";
			m_forInventory = "";
			m_supplyInventory = "";
			m_dsPurchaseOrders = null;
			m_PatientID = "";
		}

		/// <summary>
		/// Reads the transmission file, wraps its body in a header line and a trailer line, and
		/// starts the upload with the facility mnemonic and a description. The file's first line is
		/// the description, the second the stocked count and the third the not-stocked count.
		/// Everything after those lines is sent as the body. The method returns once the upload has
		/// started, and UploadTransmissionCallback records the outcome.
		/// </summary>
		public void UploadTransmission(int timerInterval)
		{
			int incrementStockedTransactionCount=0;
			int incrementNotStockedTransactionCount = 0;
			StreamReader	srTransaction = null;
			StreamWriter	swTransaction = null;
			FileStream		fsTransaction = null;
			AsyncCallback	ACBUploadTransmission = new AsyncCallback( UploadTransmissionCallback );
			StringBuilder	transmission;
			string szDesc = "";
			string szFullPath = "";

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;
				
				szFullPath = IniMgr.Instance.InvFilePath + FileMgr.Instance.TransmissionFileName;

				srTransaction = new StreamReader( szFullPath , Encoding.ASCII);
				// A file with no lines makes ReadLine return null and Trim throw. The exception is
				// logged and rethrown below.
				szDesc = srTransaction.ReadLine().Trim();
				// Convert.ToInt32 turns a null line into 0, but a non-numeric line throws
				// FormatException.
				incrementStockedTransactionCount = Convert.ToInt32( srTransaction.ReadLine() );
				incrementNotStockedTransactionCount = Convert.ToInt32( srTransaction.ReadLine() );

				// Header line: "001", a space, today's date as yyyyMMdd and 20 spaces, then CRLF.
				transmission = new StringBuilder( "001" );
				transmission.Append( " " );
				transmission.Append( DateTime.Now.ToString("yyyyMMdd") );
				for ( int i = 0; i < 20; i++ )
				{
					transmission.Append( " " );
				}
				transmission.Append( k_CRLF );
				// The rest of the file, from the fourth line on, is copied unchanged as the body.
				transmission.Append( srTransaction.ReadToEnd() );
				// Trailer line: "999", a space and the two counts, each left-padded with zeros to
				// six digits, then CRLF.
				transmission.Append( "999" );
				transmission.Append( " " );

				// Pads to six digits. A stocked count of 42 has 2 digits, so four zeros are added,
				// giving "000042". A count with six or more digits gets no padding.
				for ( int j = 0; j < 6 - incrementStockedTransactionCount.ToString().Length; j++ )
				{
					transmission.Append( "0" );
				}
				transmission.Append( incrementStockedTransactionCount.ToString() );

				// Same padding for the not-stocked count. With 42 and 7 the trailer reads "999
				// 000042000007".
				for ( int k = 0; k < 6 - incrementNotStockedTransactionCount.ToString().Length; k++ )
				{
					transmission.Append( "0" );
				}
				transmission.Append( incrementNotStockedTransactionCount.ToString() );
				transmission.Append( k_CRLF );

				// The reader is closed here so the file can be opened for writing below. Setting
				// it to null keeps the finally block from closing it a second time.
				srTransaction.Close();
				srTransaction = null;

				// A blank description is replaced by the facility mnemonic plus the current time
				// as dd-MM-yyyy-HHmmss, and that text is written into the transmission file.
				if ( szDesc.Trim().Length == 0 )
				{
					szDesc = IniMgr.Instance.FacilityMnemonic + " " + DateTime.Now.ToString("dd-MM-yyyy-HHmmss");
					fsTransaction = new FileStream( szFullPath, FileMode.Open, FileAccess.Write );
					swTransaction = new StreamWriter( fsTransaction );
					swTransaction.Write( szDesc );
					swTransaction.Close();
					swTransaction = null;
				}

				// When a handheld prefix is configured, it is joined to the description with a
				// hyphen: prefix "H2" and description "WARD1" give "H2-WARD1". Only the unprefixed
				// text is written to the file.
				string	hhtId = IniMgr.Instance.HHTFilePrefix;
				if ( hhtId != null && hhtId.Length > 0 )
					szDesc = hhtId + '-' + szDesc;

				// The body is sent as a char array. The async result is kept so callers can poll
				// IsCompleted or call Abort.
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginUploadTransmission(
							 transmission.ToString().ToCharArray(), 
							 IniMgr.Instance.FacilityMnemonic, 
							 szDesc,
							 ACBUploadTransmission,
							 null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
			finally
			{
				// Only a reader or writer left open by an exception reaches these closes. The
				// normal path has already closed and cleared both.
				if ( srTransaction != null )
				{
					srTransaction.Close();
				}

				if ( swTransaction != null )
				{
					swTransaction.Close();
				}
			}
		}

		/// <summary>
		/// Completes the upload on the callback thread without reading any return value, so success
		/// stays true unless End throws. An ArgumentException or other exception stores its own
		/// message. A SOAP fault or web failure goes through the shared handlers. A request
		/// canceled by Abort only sets the canceled flag.
		/// </summary>
		private void UploadTransmissionCallback( IAsyncResult ar )
		{
			try
			{
				// The mutex is taken before End, so result fields are never written while another
				// thread holds it.
				m_MutexThreadControl.WaitOne();
				m_Proxy.EndUploadTransmission(ar);
			}
			catch ( System.ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				// An aborted request arrives as a WebException with status RequestCanceled. It
				// sets only the canceled flag and leaves the error message as it was.
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					// ReleaseMutex throws if this thread does not own the mutex. The empty catch
					// keeps that from escaping the callback thread.
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}		
		}

		/// <summary>
		/// Asks the service to delete the named transmission for this facility and, unlike the
		/// other calls, waits for it on the calling thread. Each turn sleeps timerInterval
		/// milliseconds, and the counter counts turns, not milliseconds. After 46 turns the request
		/// is aborted, which makes the callback see RequestCanceled and set WebMethCanceled.
		/// </summary>
		public void DeleteTransmissionFile(int timerInterval, string szFileName)
		{
			uint			elapsedTime=0;
			AsyncCallback	ACBDelTransmission = new AsyncCallback( DeleteTransmissionCallback );

			m_fWebMethodCanceled = false;
			m_fWebMethodSuccess = true;

			try
			{
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDeleteTransmission(IniMgr.Instance.FacilityMnemonic, szFileName, ACBDelTransmission, null);

				while ( !m_WebClientAsyncResult.IsCompleted )
				{
					Thread.Sleep( timerInterval );
					elapsedTime++;
					if (elapsedTime > (k_MethodTimeout)) 
					{
						// Abort ends the request, and the loop is left at once without waiting for
						// the callback to finish.
						m_WebClientAsyncResult.Abort();
						break;
					}
				}
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}

		private void DeleteTransmissionCallback( IAsyncResult ar )
		{
			try
			{
				m_MutexThreadControl.WaitOne();
				// A false return from the service becomes an exception, so the general catch below
				// records its localized message and the failure.
				if (!m_Proxy.EndDeleteTransmission(ar))
				{
					throw new Exception(ResMgr.Instance.GetString("StLtMgrDelStockTakeFail"));
				}
			}
			catch ( ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}

		public void DownloadFacilityDetails()
		{
			AsyncCallback	ACBDnldDetails = new AsyncCallback( DownloadFacilityDetailsCallBack );

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;
				
				// The facility list is emptied before the call starts, so FacilityDetails stays
				// empty until the callback fills it.
				m_HfIdDescPairs.Clear();
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDownloadFacilityDetails( ACBDnldDetails, null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}

		private void DownloadFacilityDetailsCallBack( IAsyncResult ar )
		{
			string[]		aszFacilities = null;
			string[]	aszFacility = null;

			try
			{
				m_MutexThreadControl.WaitOne();
				aszFacilities =  m_Proxy.EndDownloadFacilityDetails( ar );
				if ( aszFacilities != null )
				{ 
					foreach( string szFacilityDetails in aszFacilities )
					{
						// Each entry must split into exactly two parts on '|'. For example,
						// "12|Main Ward" adds ListBoxItem("Main Ward", "12"), with the part after
						// the bar passed first. An entry with no bar or with extra bars throws,
						// and the catch below empties the whole list, including entries already
						// added.
						aszFacility = szFacilityDetails.Split( k_HfDetailsDelimiter );
						if ( aszFacility.Length == 2 )
						{
							m_HfIdDescPairs.Add( new ListBoxItem( aszFacility[1], aszFacility[0] ) );
						}
						else
						{
							throw new Exception(ResMgr.Instance.GetString("StLtMgrHfDetailsErr"));
						}
					}
				}
				else
				{
					// A null result leaves the list empty without marking the call as failed.
					m_HfIdDescPairs.Clear();
				}

			}
			catch ( ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_HfIdDescPairs.Clear();
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_HfIdDescPairs.Clear();
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_HfIdDescPairs.Clear();
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_HfIdDescPairs.Clear();
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{		
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}

		//Added begining 09/01/2004
		public void DownloadNPRs()
		{
			// Downloads the facility's NPR line items. The invalid file list is set to null first
			// and the current undeleted NPR list is passed in. The callback replaces both from the
			// service's out parameters.
			AsyncCallback	ACBDnldNPR = new AsyncCallback( DownloadNPRsCallBack );
			
			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;
				m_InvalidFiles=null;
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)this.m_Proxy.BeginDownloadNPRs( IniMgr.Instance.FacilityMnemonic, m_InvalidFiles,m_UndeletedNPRs,ACBDnldNPR, null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}


		private void DownloadNPRsCallBack( IAsyncResult ar )
		{

			try
			{
				m_MutexThreadControl.WaitOne();
				// End fills m_InvalidFiles and m_UndeletedNPRs through out parameters as it
				// returns the line items, which ParseNPRDataSet reads later.
				m_NPRLineItems = m_Proxy.EndDownloadNPRs( ar, out m_InvalidFiles,out m_UndeletedNPRs );

				if (m_NPRLineItems == null)
				{
					// A null result counts as a failure. On every failure path the line items and
					// invalid files end up null.
					throw new Exception(ResMgr.Instance.GetString("StLtMgrDlNprErr"));
				}

			}
			catch ( ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_NPRLineItems = null;
				m_InvalidFiles = null;
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_NPRLineItems = null;
				m_InvalidFiles = null;
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_NPRLineItems = null;
				m_InvalidFiles = null;
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				// Only this callback appends the support text resource to the error message.
				STLogger.LogException( e );
				m_NPRLineItems = null;
				m_InvalidFiles = null;
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
                ErrorHandler.Instance.ErrorMessage += ResMgr.Instance.GetString("StSupport");
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}
		//Added end 09/01/2004


		public void DownloadUsers()
		{
			AsyncCallback	ACBDnldUsers = new AsyncCallback( DownloadUsersCallBack );

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;
                
				// The user list is cleared before the call starts, so SrUsers reads null until the
				// callback stores the downloaded users.
				m_SrUsers = null;
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDownloadUsers(IniMgr.Instance.FacilityMnemonic, ACBDnldUsers, null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}

		private void DownloadUsersCallBack( IAsyncResult ar )
		{
			try
			{
				m_MutexThreadControl.WaitOne();
				m_SrUsers = m_Proxy.EndDownloadUsers( ar );
				// A null collection counts as a failure, and every failure path leaves SrUsers
				// null.
				if(m_SrUsers == null)
				{
					throw new Exception(ResMgr.Instance.GetString("StLtMgrUsrDnldFailed"));
				}
			}
			catch ( ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_SrUsers = null;
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_SrUsers = null;
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_SrUsers = null;
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_SrUsers = null;
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}

		public void UploadDeliveries( DataSet dsDeliveries )
		{
			AsyncCallback	ACBUploadDels = new AsyncCallback( UploadDeliveriesCallBack );

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;

				// Sends the given deliveries data set with the facility mnemonic. The callback
				// sets the success flag from the service's boolean reply.
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginUploadDeliveries( dsDeliveries, IniMgr.Instance.FacilityMnemonic, ACBUploadDels, null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}


		private void UploadDeliveriesCallBack( IAsyncResult ar )
		{
			try
			{
				m_MutexThreadControl.WaitOne();
				m_fWebMethodSuccess = m_Proxy.EndUploadDeliveries(ar);
				// A false reply is raised as an exception with a localized message, so it reaches
				// the general catch and ErrorHandler.
				if ( !m_fWebMethodSuccess )
				{
					throw new Exception(ResMgr.Instance.GetString("StLtMgrUpDelErr"));
				}
			}
			catch ( ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}


		public void UploadUser(string szFirstName, string szLastName)
		{
			AsyncCallback	ACBUploadUser = new AsyncCallback( UploadUserCallBack );

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;

				// Registers a new user by first and last name. On success the callback adds the
				// returned user to SrUsers and makes it the current user.
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginUploadUser( szFirstName, szLastName, IniMgr.Instance.FacilityMnemonic, ACBUploadUser, null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}


		private void UploadUserCallBack( IAsyncResult ar )
		{
			StUser	newUser = new StUser();
			int		usrIndex = -1;

			try
			{
				m_MutexThreadControl.WaitOne();
				newUser = m_Proxy.EndUploadUser( ar );

				if( newUser == null )
				{
					throw new Exception(ResMgr.Instance.GetString("StLtMgrUpldUsrFailed"));
				}

				// The user list is created when no download has filled it, so a user can be added
				// without running DownloadUsers first.
				if ( m_SrUsers == null )
				{
					m_SrUsers = new UserCollection();
				}

				// The index returned by Add selects the stored user, which becomes CurrentSRUser,
				// and its id is kept as LastSrUser. Every failure path clears CurrentSRUser but
				// leaves LastSrUser at its previous value.
				usrIndex = m_SrUsers.Add(newUser);
				m_CurrentSrUser = m_SrUsers[usrIndex];
				m_LastSrUserId = m_CurrentSrUser.UserId;
			}
			catch ( ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				m_CurrentSrUser = null;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				m_CurrentSrUser = null;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_fWebMethodSuccess = false;
				m_CurrentSrUser = null;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				m_CurrentSrUser = null;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}


		public void DownloadScheduleDetails( int timerInterval, DayOfWeek[] weekDays )
		{
			AsyncCallback	ACBDnldDetails = new AsyncCallback( DnldSchedDetailsCallBack );

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;

				// Requests schedule details for the given week days. The callback replaces or
				// clears DaySchedules.
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDownloadSchedDetails( weekDays, IniMgr.Instance.FacilityMnemonic, ACBDnldDetails, null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}


		private void DnldSchedDetailsCallBack( IAsyncResult ar )
		{
			DaySchedsCollection	daySchedDetails = null;

			try
			{
				m_MutexThreadControl.WaitOne();
				daySchedDetails = m_Proxy.EndDownloadSchedDetails( ar );
				// A non-null result replaces the collection object, so references taken earlier
				// from DaySchedules keep the old data. A null result or any failure clears the
				// current collection in place instead.
				if ( daySchedDetails != null )
				{
					m_DaySchedsAvailable = daySchedDetails;
				}
				else
				{
					m_DaySchedsAvailable.Clear();
				}
			}
			catch ( System.ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_DaySchedsAvailable.Clear();
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_DaySchedsAvailable.Clear();
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_DaySchedsAvailable.Clear();
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_DaySchedsAvailable.Clear();
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{	
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}


		public void DownloadSchedule(int timerInterval, long scheduleId)
		{
			AsyncCallback ACBDownloadSched = new AsyncCallback( DownloadScheduleCallback );

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;

				// Requests the inventory mnemonics of one schedule by id. Only a SoapException
				// raised while starting the call is caught here, where it is logged and turned
				// into an error message. Any other exception reaches the caller.
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDownloadSchedule( scheduleId,
																		IniMgr.Instance.FacilityMnemonic, 
																		ACBDownloadSched, 
																		null);
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				SoapExceptionErrHandling( se );
			}
		}

		private void DownloadScheduleCallback( IAsyncResult ar )
		{
			MnemonicCollection		mnemonicsReturned = null;

			try
			{
				m_MutexThreadControl.WaitOne();
				mnemonicsReturned = m_Proxy.EndDownloadSchedule( ar );
				// Returned names are merged into MnemonicsToDownload, skipping names already
				// present, so calls for several schedules build one list with no duplicates. For
				// example, schedules returning {A, B} and then {B, C} leave {A, B, C}.
				if ( mnemonicsReturned != null )
				{
					foreach (string name in mnemonicsReturned )
					{
						if ( !m_MnemonicsToDownload.Contains( name ) )
						{
							m_MnemonicsToDownload.Add( name );
						}
					}
				}
				else
				{
					// A null result sets a localized empty-schedule message and fails the call
					// without logging.
					ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("StLtMgrEmptySchedule");
					m_fWebMethodSuccess = false;
				}
			}
			catch ( System.ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}

		public void DownloadInventoryMnemonics( bool fAllMnemonics )
		{
			AsyncCallback		ACBDownloadAllMnems = null;

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;

				// With fAllMnemonics true, this fetches all stock list files for the facility,
				// passing the current invalid file list. Otherwise it fetches details for the
				// mnemonics gathered in MnemonicsToDownload. The chosen callback decides which
				// shared fields change.
				if ( fAllMnemonics )
				{
					ACBDownloadAllMnems = new AsyncCallback( DownloadAllMnemonicsCallback );
					m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDownloadAllInventoryMnemonics( IniMgr.Instance.FacilityMnemonic, 
						m_InvalidFiles,
																					 ACBDownloadAllMnems, null);
				}
				else
				{
					ACBDownloadAllMnems = new AsyncCallback( DownloadSpecificMnemonicsCallback );
					m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDownloadSpecificInventoryMnemonics( IniMgr.Instance.FacilityMnemonic,
																							  m_MnemonicsToDownload,
																							  ACBDownloadAllMnems, null);
				}
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}

		private void DownloadAllMnemonicsCallback( IAsyncResult ar )
		{
			SLFCollection		stockListsReturned = null;

			try
			{
				m_MutexThreadControl.WaitOne();
				// m_InvalidFiles is overwritten through the out parameter whenever End returns
				// normally, even if the stock list result is null.
				stockListsReturned = m_Proxy.EndDownloadAllInventoryMnemonics( ar, out m_InvalidFiles );
				// A non-null result replaces SLFsAvailable, while null clears the existing
				// collection in place.
				if ( stockListsReturned != null )
				{
					m_SLFsAvailable = stockListsReturned;
				}
				else
				{
					m_SLFsAvailable.Clear();
				}
				// FOR INVALID FILES - have to do on the caller function side.
			}
			catch ( System.ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}

		private void DownloadSpecificMnemonicsCallback( IAsyncResult ar )
		{
			SpecificMnems		specificMnemsReturned = null;

			try
			{
				m_MutexThreadControl.WaitOne();
				// A null reply becomes an empty SpecificMnems, so the checks below run against an
				// object rather than null.
				specificMnemsReturned = m_Proxy.EndDownloadSpecificInventoryMnemonics(ar) ?? new SpecificMnems();
				// With no mnemonics returned, the pending list is cleared in place. Otherwise the
				// returned collection replaces it, so MnemonicsToDownload then holds the service's
				// list rather than the one sent.
				if ( specificMnemsReturned.Mnemonics == null || specificMnemsReturned.Mnemonics.Count == 0 )
				{
					m_MnemonicsToDownload.Clear();
				}
				else
				{
					m_MnemonicsToDownload = specificMnemsReturned.Mnemonics;
				}
				// InvalidFiles is not left null here: an absent or empty list becomes an empty
				// array.
				if ( specificMnemsReturned.InvalidFileNames == null || specificMnemsReturned.InvalidFileNames.Length == 0 )
				{
					m_InvalidFiles = new string[0];
				}
				else
				{
					m_InvalidFiles = specificMnemsReturned.InvalidFileNames;
				}

				// Returned stock list files are added to SLFsToDownload, which only Reset empties,
				// so repeated calls accumulate. DownloadStockList reads from this collection by
				// index.
				if ( specificMnemsReturned.StockListFiles != null && 
					 specificMnemsReturned.StockListFiles.Count > 0 )
				{
					m_SLFsToDownload.Add( specificMnemsReturned.StockListFiles );
				}

			}
			catch ( System.ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}

		public void DownloadStockList( int listIndex )
		{
			AsyncCallback	ACBDnldSL = new AsyncCallback( DownloadStockListCallback );

			try
			{
				m_fWebMethodCanceled = false;
				m_fWebMethodSuccess = true;

				// Downloads the inventories of the stock list file at listIndex in SLFsToDownload,
				// so the index must be valid for that collection.
				m_WebClientAsyncResult = (System.Web.Services.Protocols.WebClientAsyncResult)m_Proxy.BeginDownloadStockList( m_SLFsToDownload[listIndex],
																		 IniMgr.Instance.FacilityMnemonic,
																		 ACBDnldSL, null);
			}
			catch ( Exception e )
			{
				StockTaker.STLogger.LogException( e );
				throw e;
			}
		}

		private void DownloadStockListCallback( IAsyncResult ar )
		{
			InventoryCollection	invReturned = null;

			try
			{
				m_MutexThreadControl.WaitOne();
				invReturned = m_Proxy.EndDownloadStockList( ar );
				// Returned inventories are appended to Inventories, so downloading several lists
				// gathers them into one collection. A null or empty result marks the call failed
				// without setting any error message.
				if ( invReturned != null && invReturned.Count > 0 )
				{
					foreach ( Inventory inv in invReturned )
					{
						m_Inventories.Add( inv );
					}
				}
				else
				{
					m_fWebMethodSuccess = false;
				}
			}
			catch ( System.ArgumentException ae )
			{
				STLogger.LogException( ae );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = ae.Message;
			}
			catch ( System.Web.Services.Protocols.SoapException se )
			{
				m_fWebMethodSuccess = false;
				SoapExceptionErrHandling( se );
			}
			catch ( System.Net.WebException we )
			{
				m_fWebMethodSuccess = false;
				if ( we.Status == System.Net.WebExceptionStatus.RequestCanceled )
				{
					m_fWebMethodCanceled = true;
				}
				else
				{
					WebExceptionErrHandling( we );
				}
			}
			catch ( Exception e )
			{
				STLogger.LogException( e );
				m_fWebMethodSuccess = false;
				ErrorHandler.Instance.ErrorMessage = e.Message;
			}
			finally
			{
				try
				{
					m_MutexThreadControl.ReleaseMutex();
				}
				catch {}
			}
		}
		// Start of NPR Service Variables/Methods (UC to PC).

		public bool LoadNPRDataSet()
		{
			return true;
		}

		/// <summary>
		/// Turns the downloaded NPR lines into rows of PurchaseOrders. That data set must already
		/// hold Department, DeptPO and LineItem tables, with a primary key on Department for
		/// Rows.Contains. With no lines it returns false and leaves the data set alone. Otherwise
		/// it adds the rows, clears the lines, accepts the changes and returns true, so a second
		/// call without a new download returns false.
		/// </summary>
		public bool ParseNPRDataSet()
		{
			DataRow[]		deptPORows;
			DataRow[]		curLine;
			string[]		strFields;
			StringBuilder	strQuery = new StringBuilder();

			try
			{
				if ( m_NPRLineItems != null && m_NPRLineItems.Length > 0 )
				{
					foreach ( string szData in m_NPRLineItems )
					{
						// Each line is split on commas, and its fields are picked by the NprMgr
						// index enums. A line with too few fields throws IndexOutOfRangeException,
						// and the whole parse is rolled back below.
						strFields = szData.Split(k_NPRDelimiter);

						// An unknown department gets a Department row and a new DeptPO row. Its
						// line item is then added without a duplicate check.
						if (!m_dsPurchaseOrders.Tables["Department"].Rows.Contains( strFields[(int)NprMgr.DeptIndexType.DeptIdIndex] ))
						{
							m_dsPurchaseOrders.Tables["Department"].Rows.Add(new object[2] 
								{
									strFields[(int)NprMgr.DeptIndexType.DeptIdIndex], strFields[(int)NprMgr.DeptIndexType.DeptNameIndex]
								});

							// The DeptPO row's first column is left null. The line item below
							// links to this row through its DP_ID value.
							deptPORows  = new DataRow[1]{
														m_dsPurchaseOrders.Tables["DeptPO"].Rows.Add
															(new object[3]{
																			null, strFields[(int)NprMgr.DeptPOIndexType.POIdIndex], strFields[(int)NprMgr.DeptPOIndexType.DeptIdIndex]
																		})
													 };
						}
						else
						{
							// Looks up the DeptPO row for this PO and department, with the values
							// unquoted. For example, PO 55 in department 3 gives the filter
							// DP_PO_ID = 55 AND DP_DT_ID = 3.
							strQuery.Length = 0;
							strQuery.Append("DP_PO_ID");
							strQuery.Append(" = ");
							strQuery.Append(strFields[(int)NprMgr.DeptPOIndexType.POIdIndex]);
							strQuery.Append(" AND ");
							strQuery.Append("DP_DT_ID");
							strQuery.Append(" = ");
							strQuery.Append(strFields[(int)NprMgr.DeptPOIndexType.DeptIdIndex]);
							deptPORows = m_dsPurchaseOrders.Tables["DeptPO"].Select(strQuery.ToString());

							if ( deptPORows.Length == 0 ) // Same PO number but different department.
							{
								deptPORows  = new DataRow[1]{
															m_dsPurchaseOrders.Tables["DeptPO"].Rows.Add
																(new object[3]{
																				null, strFields[(int)NprMgr.DeptPOIndexType.POIdIndex], strFields[(int)NprMgr.DeptPOIndexType.DeptIdIndex]
																			})
														 };
							}
							else
							{
								// For an existing PO row, the line is skipped when a LineItem with
								// the same line number, PO id and transaction URN already exists.
								// Single quotes are doubled for the filter, so a URN of O'B is
								// matched as 'O''B'.
								strQuery.Length = 0;
								strQuery.Append("LI_LineNo");
								strQuery.Append(" = '");
								strQuery.Append(strFields[(int)NprMgr.LineItemIndexType.LineNoIndex].Replace("'", "''"));
								strQuery.Append("' AND ");
								strQuery.Append("LI_PO_ID");
								strQuery.Append(" = '");
								strQuery.Append(strFields[(int)NprMgr.LineItemIndexType.POIdIndex].Replace("'", "''"));
								strQuery.Append("' AND ");
								strQuery.Append("LI_TxnUrn");
								strQuery.Append(" = '");
								strQuery.Append(strFields[(int)NprMgr.LineItemIndexType.TxnUrnIndex].Replace("'", "''"));
								strQuery.Append("'");
								curLine = m_dsPurchaseOrders.Tables["LineItem"].Select(strQuery.ToString());
								if ( curLine.Length > 0 )
									continue;
							}
						}
						// The nine values follow the LineItem column order and end with the DP_ID
						// of the matched or newly added DeptPO row.
						m_dsPurchaseOrders.Tables["LineItem"].Rows.Add(new object[9] 
							 {
								 strFields[(int)NprMgr.LineItemIndexType.LineNoIndex], strFields[(int)NprMgr.LineItemIndexType.TxnUrnIndex],
								 strFields[(int)NprMgr.LineItemIndexType.POIdIndex], strFields[(int)NprMgr.LineItemIndexType.ItemNoIndex],
								 strFields[(int)NprMgr.LineItemIndexType.ItemDescIndex], strFields[(int)NprMgr.LineItemIndexType.QuantityIndex],
								 strFields[(int)NprMgr.LineItemIndexType.UnitIndex], strFields[(int)NprMgr.LineItemIndexType.VendCatNoIndex],
								 (int)deptPORows[0]["DP_ID"]
							 });

					}
					// Clearing the lines before AcceptChanges keeps the same batch from being
					// parsed twice.
					m_NPRLineItems = null;
					m_dsPurchaseOrders.AcceptChanges();
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception e)
			{
				STLogger.LogException( e );
				// RejectChanges drops every row added since the last AcceptChanges, so a failure
				// partway through leaves none of this batch's rows. m_NPRLineItems keeps the
				// lines.
				m_dsPurchaseOrders.RejectChanges();
				throw e;
			}

			return true;
		}

		public bool SaveNPRDataSet()
		{
			return true;
		}
        // End of NPR Service Variables/Methods.

		private void SoapExceptionErrHandling( System.Web.Services.Protocols.SoapException se )
		{
			STLogger.LogException( se );
			
			// Faults carrying the client fault code get a fixed localized message, and the codes
			// are compared by local name only. Any other fault passes its own message on.
			if ( se.Code.Name == System.Web.Services.Protocols.SoapException.ClientFaultCode.Name )
			{
				ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("StLtMgrSoapClientErr");
			}
			else
			{
				ErrorHandler.Instance.ErrorMessage = se.Message;
			}
		}

		/// <summary>
		/// Logs the web failure and maps its status to a localized message for connection failures,
		/// name resolution failures, HTTP 404 and HTTP 405. Any other status or HTTP code passes
		/// the exception's own message on. The callbacks handle canceled requests before calling
		/// this, so they never reach it.
		/// </summary>
		private void WebExceptionErrHandling( System.Net.WebException we )
		{
			string			szExceptnMsg = we.Message;
			
			STLogger.LogException( we );

			switch ( we.Status )
			{
				case System.Net.WebExceptionStatus.ConnectFailure:
					ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("StLtMgrWebServiceConnectFailed");
					break;
				case System.Net.WebExceptionStatus.NameResolutionFailure:
					ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("StLtMgrNameResFailed");
					break;
				case System.Net.WebExceptionStatus.ProtocolError:
					// For ProtocolError the response is cast to HttpWebResponse to read the HTTP
					// status code.
					if ( ( (System.Net.HttpWebResponse)we.Response ).StatusCode == System.Net.HttpStatusCode.NotFound )
					{
						ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("StLtMgrWebServiceNotFound");
					}
					else if ( ( (System.Net.HttpWebResponse)we.Response ).StatusCode == System.Net.HttpStatusCode.MethodNotAllowed )
					{
						ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("StLtMgrReqNotAllowed");
					}
					else
					{
						ErrorHandler.Instance.ErrorMessage = szExceptnMsg;
					}
					break;
				default:
					ErrorHandler.Instance.ErrorMessage = szExceptnMsg;
					break;
			}
		}

		//2004/28-Jan-Development for on-screen inventory list
		public void DownloadInventoryDetails()
		{
			// Calls the service synchronously, blocking the caller, and does not touch the mutex
			// or the success and canceled flags used by the async calls. Instance.Proxy is this
			// object's own proxy.
			m_InventoryList = Instance.Proxy.DownloadInventoryDetails(IniMgr.Instance.FacilityMnemonic);
			
			// A null reply falls back to the two entries SUB and DEPT, so InventoryList is
			// non-null whenever this method returns normally.
			if (m_InventoryList == null) //2004/09-Feb-added default
				m_InventoryList = new string[]{"SUB", "DEPT"};
		}
	}
}
