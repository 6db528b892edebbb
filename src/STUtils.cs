/*
 * Shared helpers for the stock-taking program. They append exception details to a log file, write
 * the settings file as delimited key/value lines, and check a licence code to decide which
 * components are enabled. They also provide plain holders for users, schedules, mnemonics, stock
 * list files and stock items, plus comparers for sorting stock items. CreateIni and
 * ValidateLicence both report caught exceptions through STLogger.LogException, so failures in
 * either go to the same log.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Net;
using System.IO;
using StockTaker;

namespace StockTaker
{
	/// <summary>
	/// Summary description for StLogger.
	/// </summary>
	public class STLogger
	{
		/// <summary>
		/// The file is only appended to if it already exists and is never created here, so logging
		/// stays off until the file is put in place. Each entry holds a timestamp, the HTTP details
		/// for a WebException that carries a response, the full exception text, a separator line
		/// and a blank line.
		/// </summary>
		public static void LogException( Exception e )
		{
            const string errLogPath = @"\Program Files\StockTaker\st_log.txt";
			if( System.IO.File.Exists( errLogPath ) )
			{
				using( StreamWriter errLog = System.IO.File.AppendText( errLogPath ) )
				{
					errLog.WriteLine( DateTime.Now.ToString() );
					if( e is WebException )
					{
						WebException webEx = ( WebException )e;
						// Response is null when no response was received, and the as-cast also
						// gives null for non-HTTP responses, so only real HTTP replies log headers
						// and status.
						HttpWebResponse resp = webEx.Response as HttpWebResponse;
						if( resp != null )
						{
							errLog.WriteLine( resp.Headers );
							// Writes the numeric code, the enum name and the server's description,
							// for example "404 - NotFound - Not Found".
							errLog.WriteLine( ( int )resp.StatusCode + " - " + resp.StatusCode + " - " + resp.StatusDescription );
							errLog.WriteLine(  );
						}
					}
					errLog.WriteLine( e.ToString() );
					errLog.WriteLine( "-------------------------------------------------" );
					errLog.WriteLine(  );
				}
			}
		}

		public STLogger()
		{
		}
	}

	/// <summary>
	/// Summary description for StockTakerIni.
	/// </summary>
	public class StockTakerIni
	{
		public static readonly string DEFAULT_ADMIN_PW = "2006";
		public static readonly string STOCK_TAKE_DATA_PATH = @"\Program Files\StockTaker\StockTakeFile";
		public static readonly string PARTIAL_STOCK_TAKE_PATH = @"\Program files\StockTaker\IncompleteTransaction";
		/// <summary>
		/// Each settings line is a SettingType name, this delimiter, then the value, which may be
		/// empty.
		/// </summary>
		public static readonly string INI_DELIMITER = "~";
		public static readonly int PW_LENGTH = 4;
		public static readonly string INI_FILE_NAME = "StockTaker.ini";
		public const string DEFAULT_DESC = "Facility Description Unavailable";
        public static readonly string DEFAULT_WS_URL = @"http://cloud.inventory-host.example/webservices.asmx";

        /// <summary>
        /// Creates or overwrites the settings file (append is false), writing the lines in a fixed
        /// order. The writer is closed in finally even when a write fails; any exception is logged
        /// and then thrown again to the caller.
        /// </summary>
        public static void CreateIni(string szIniPath, string szLicence, string szHfId, string szHfDesc, string szHHTFilePrefix, string szWsUrl, bool fKiosk, string szPw, ComponentType defaultComponent, string qtyWarning)
		{
			StreamWriter sw = null;
			string fileName = string.Empty;

			try
			{
				// Path.Combine adds a separator only when szIniPath does not already end with one.
				fileName = Path.Combine( szIniPath, INI_FILE_NAME );
				sw = new StreamWriter( fileName, false );
				sw.WriteLine( SettingType.StockTakeBackUp.ToString() + INI_DELIMITER + STOCK_TAKE_DATA_PATH );
				sw.WriteLine( SettingType.TransactionPath.ToString() + INI_DELIMITER + PARTIAL_STOCK_TAKE_PATH );
				sw.WriteLine( SettingType.LicenceKey.ToString() + INI_DELIMITER + szLicence );
				sw.WriteLine( SettingType.FacilityId.ToString() + INI_DELIMITER + szHfId );
				sw.WriteLine( SettingType.FacilityDesc.ToString() + INI_DELIMITER + szHfDesc );
				sw.WriteLine( SettingType.HHTFilePrefix.ToString() + INI_DELIMITER + szHHTFilePrefix );
				sw.WriteLine( SettingType.WebServiceUrl.ToString() + INI_DELIMITER + szWsUrl );
				sw.WriteLine( SettingType.KioskMode.ToString() + INI_DELIMITER + fKiosk.ToString() );
				// These four settings are written with an empty value, so the key is present but
				// its value is an empty string.
				sw.WriteLine( SettingType.CacheMode.ToString() + INI_DELIMITER );
				sw.WriteLine( SettingType.ZeroFeature.ToString() + INI_DELIMITER );
				sw.WriteLine( SettingType.SingleScan.ToString() + INI_DELIMITER );
				sw.WriteLine( SettingType.AllowStockListReset.ToString() + INI_DELIMITER );
                sw.WriteLine(SettingType.DefaultStart.ToString() + INI_DELIMITER + defaultComponent.ToString());
                sw.WriteLine(SettingType.QtyWarning.ToString() + INI_DELIMITER + qtyWarning);
                // An admin password is stored only in kiosk mode; a null or empty szPw falls back
                // to DEFAULT_ADMIN_PW. Outside kiosk mode the AdminPw key is written with an empty
                // value. The length is not checked against PW_LENGTH here.
                if( fKiosk )
				{
					if( szPw != null && szPw.Length > 0 )
						sw.WriteLine( SettingType.AdminPw.ToString() + INI_DELIMITER + szPw );
					else
						sw.WriteLine( SettingType.AdminPw.ToString() + INI_DELIMITER + DEFAULT_ADMIN_PW );
				}
				else
				{
					sw.WriteLine( SettingType.AdminPw.ToString() + INI_DELIMITER );
				}
			}
			catch( Exception ex )
			{
				STLogger.LogException( ex );
				throw ex;
			}
			finally
			{
				if( sw != null )
					sw.Close();
			}
		}

		/// <summary>
		/// Returns the enabled components, or null when the code is rejected. Worked example: a
		/// 10-character code with 'r' at index 2, '1' at index 3, '1' at index 4 and 'i' at index 5
		/// yields STOCKTAKER and STOCKRECEIVER. Letter checks ignore case; characters 0, 1 and 6 to
		/// 9 are never examined.
		/// </summary>
		public static ComponentType[] ValidateLicence( string szLicence )
		{
			ArrayList licChecker = new ArrayList();
			bool fSupported = false;

			try
			{
				// A null szLicence throws here; the exception is caught, logged, and null is
				// returned.
				if( szLicence.Length == 10 )
				{
					if( string.Compare( szLicence[2].ToString(), "R", true ) == 0 )
					{
						if( szLicence[3] == '1' )
							licChecker.Add( ComponentType.STOCKTAKER );
						if( szLicence[4] == '1' )
							licChecker.Add( ComponentType.STOCKRECEIVER );
						// When neither component flag is '1', fSupported stays false and the
						// method returns null, never an empty array.
						if( licChecker.Count > 0 )
						{
							if( string.Compare( szLicence[5].ToString(), "X", true ) == 0 || string.Compare( szLicence[5].ToString(), "I", true ) == 0 )
								fSupported = true;
						}
					}
				}
			}
			catch( Exception ex )
			{
				STLogger.LogException( ex );
				return null;
			}

			if( fSupported )
				return ( ComponentType[] )licChecker.ToArray( typeof( ComponentType ) );

			return null;
		}
	}

	/// <summary>
	/// Summary description for StUser.
	/// </summary>
	public class StUser
	{
		public static readonly string UR_ID_COL = "UR_ID";
		public static readonly string UR_USR_NAME_COL = "UR_UserName";
		public static readonly string UR_PWRD_COL = "UR_Password";
		public static readonly string UR_FNAME_COL = "UR_FirstName";
		public static readonly string UR_LNAME_COL = "UR_LastName";
		/// <summary>
		/// These two strings match the names of the FullName and UserId properties below.
		/// </summary>
		public static readonly string FULL_NAME_PROP = "FullName";
		public static readonly string USER_ID_PROP = "UserId";

		private string m_szFullName;
		private int m_UserId;

		public string FullName
		{
			get{ return m_szFullName; }
			set
			{ 
				m_szFullName = value; 
			}
		}

		public int UserId
		{
			get{ return m_UserId; }
			set{ m_UserId = value; }
		}		

		/// <summary>
		/// A UserId of -1 with an empty name is the default for a user not yet filled in.
		/// </summary>
		public StUser()
		{
			m_szFullName = string.Empty;
			m_UserId = -1;
		}

		/// <summary>
		/// Trims each part and joins them with one space, so an empty last name leaves a trailing
		/// space ("Ann" gives "Ann "). A null part throws.
		/// </summary>
		public StUser( string szFName, string szLName, int userId )
		{
			m_szFullName = szFName.Trim() + " " + szLName.Trim();
			m_UserId = userId;
		}

		/// <summary>
		/// The full name is stored as given, with no trimming.
		/// </summary>
		public StUser( string szFullName, int userId )
		{
			m_szFullName = szFullName;
			m_UserId = userId;
		}
	}

    /// <summary>
    /// Summary description for DaySchedules.
    /// </summary>
    public class DaySchedules
    {
        private DayOfWeek m_WeekDay;
        private SchedDetailsCollection m_SchedDetails;

        public DayOfWeek WeekDay 
        {
            get{ return m_WeekDay; }
            set{ m_WeekDay = value; }
        }

        public SchedDetailsCollection Details
        {
            get { return m_SchedDetails; }
            set { m_SchedDetails = value; }
        }

        public DaySchedules()
        {
            // Zero is DayOfWeek.Sunday.
            m_WeekDay = 0;
            m_SchedDetails = new SchedDetailsCollection();
        }
    }

    /// <summary>
    /// Summary description for SpecificMnems.
    /// </summary>
    public class SpecificMnems
    {
        private string[] m_InvalidFileNames;
        private MnemonicCollection m_MnemCollection;
        private SLFCollection m_SlfCollection;

        public MnemonicCollection Mnemonics
        {
            get{ return m_MnemCollection; }
            set{ m_MnemCollection = value; }
        }

        public SLFCollection StockListFiles
        {
            get{ return m_SlfCollection; }
            set{ m_SlfCollection = value; }
        }

        public string[] InvalidFileNames
        {
            get{ return m_InvalidFileNames; }
            set{ m_InvalidFileNames = value; }
        }

        public SpecificMnems()
        {
            // The default constructor makes the three members empty rather than null; the other
            // constructor stores its arguments as given, nulls included.
            m_InvalidFileNames = new string[0];
            m_MnemCollection = new MnemonicCollection();
            m_SlfCollection = new SLFCollection();
        }

        public SpecificMnems( string[] invalidFileNames, MnemonicCollection mnemonics, SLFCollection slfs )
        {
            m_InvalidFileNames = invalidFileNames;
            m_MnemCollection = mnemonics;
            m_SlfCollection = slfs;
        }
    }

    /// <summary>
    /// Summary description for ScheduleDetails.
    /// </summary>
    public class ScheduleDetails
    {
        private long m_ScheduleId;
        private string m_szDescription;

        public long ScheduleId
        {
            get{ return m_ScheduleId; }
            set{ m_ScheduleId = value; }
        }

        public string Description
        {
            get{ return m_szDescription; }
            set{ m_szDescription = value; }
        }

        public ScheduleDetails()
        {
            m_szDescription = "";
            // A ScheduleId of -1 marks details that have not been assigned an id.
            m_ScheduleId = -1;
        }
    }

    /// <summary>
    /// Summary description for MnemonicRefPoint.
    /// </summary>
    public class MnemonicRefPoint
    {
        private string m_szInventoryMnemonic;
        private long m_FileOffset;

        public string Mnemonic
        {
            get{ return m_szInventoryMnemonic; }
            set{ m_szInventoryMnemonic = value; }
        }

        public long Offset
        {
            get{ return m_FileOffset; }
            set{ m_FileOffset = value; }
        }

        public MnemonicRefPoint()
        {
            m_szInventoryMnemonic = "";
            m_FileOffset = 0;
        }

        /// <summary>
        /// Pairs a mnemonic with a long offset; the default constructor gives an empty string and
        /// zero.
        /// </summary>
        public MnemonicRefPoint( string szMnemonic, long offset )
        {
            m_szInventoryMnemonic = szMnemonic;
            m_FileOffset = offset;
        }

    }

    /// <summary>
    /// Summary description for StockListFile.
    /// </summary>
    public class StockListFile
    {
        private string m_szFileName;
        private MnemRefPointCollection m_MnemonicReferences;

        public string FileName
        {
            get{ return m_szFileName; }
            set{ m_szFileName = value; }
        }

        public MnemRefPointCollection MnemonicRefs
        {
            get{ return m_MnemonicReferences; }
            set{ m_MnemonicReferences = value; }
        }

        public StockListFile()
        {
            m_szFileName = "";
            m_MnemonicReferences = new MnemRefPointCollection();
        }

        public StockListFile( string szFileName, MnemRefPointCollection refPoints )
        {
            m_szFileName = szFileName;
            // A null refPoints leaves MnemonicRefs null, unlike the default constructor, which
            // creates an empty collection.
            if( refPoints != null )
                m_MnemonicReferences = refPoints;
            else
                m_MnemonicReferences = null;
        }
    }

    /// <summary>
    /// Summary description for StockItem.
    /// </summary>
    public class StockItem: IComparable
    {
        private string m_szLocation;
        private string m_szDescription;
        private string m_szSmallestUnit;
        private string m_szStockNumber;
        private int m_QuantityOnHand;
        public int QuantityOnHand
        {
            get{ return m_QuantityOnHand; }
            set{ m_QuantityOnHand = value; }
        }

        public string Location
        {
            get{ return m_szLocation; }
            set{ m_szLocation = value; }
        }

        public string Description
        {
            get{ return m_szDescription; }
            set{ m_szDescription = value; }
        }

        public string SmallestUnit
        {
            get
            { 
                return m_szSmallestUnit;
            }
            set{ m_szSmallestUnit = value; }
        }

        public string StockNumber
        {
            get
            {
                return m_szStockNumber;
            }
            set{ m_szStockNumber = value; }
        }

        public StockItem()
        {
            m_szLocation = "";
            m_szDescription = "";
            m_szSmallestUnit = "";
            m_szStockNumber = "";
			// A quantity of -1 is the default, so QoHComparer sorts such items before any item
			// with a quantity of zero or more.
			m_QuantityOnHand = -1;
		}

		/// <summary>
		/// Upper-cases this item's Location and compares it with obj cast to string, so obj must be
		/// a string or null; passing a StockItem throws InvalidCastException.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.m_szLocation.ToUpper().CompareTo( ( string )obj );
		}
    }

    /// <summary>
    /// Each comparer casts both arguments to StockItem, so sorting a list that holds any other type
    /// throws. string.Compare here is culture-sensitive and case-sensitive, and a null field sorts
    /// before any non-null one.
    /// </summary>
    public class StockItemComparer: IComparer
    {
        public StockItemComparer()
        {}

        public int Compare( object x, object y )
        {
            // Orders by Location only, so items at the same location keep no guaranteed order
            // between them.
            return string.Compare( ( ( StockItem )x ).Location, ( ( StockItem )y ).Location );
        }
    }

    public class QoHComparer: IComparer
    {
        public QoHComparer()
        {}

        public int Compare( object x, object y )
        {
            // Integer comparison of quantities, ascending; for example -1, 0, 5.
            return( ( StockItem )x ).QuantityOnHand.CompareTo( ( ( StockItem )y ).QuantityOnHand );
        }
    }

    public class StockItemNumberComparer: IComparer
    {
        public StockItemNumberComparer()
        {}

        public int Compare( object x, object y )
        {
            return string.Compare( ( ( StockItem )x ).StockNumber, ( ( StockItem )y ).StockNumber );
        }
    }

    public class ItemLocDescComparer: IComparer
    {
        public ItemLocDescComparer()
        {}

        /// <summary>
        /// Sorts by Location, and by Description only when locations tie. Example: ("A1","Bolt")
        /// comes before ("A1","Nut"), which comes before ("B2","Axe").
        /// </summary>
        public int Compare( object x, object y )
        {
            int val = 0;
            val = string.Compare( ( ( StockItem )x ).Location, ( ( StockItem )y ).Location );
            if( val == 0 )
            {
                val = string.Compare( ( ( StockItem )x ).Description, ( ( StockItem )y ).Description );
            }

            return val;
        }
    }

    public class ItemDescComparer: IComparer
    {
        public ItemDescComparer()
        {}

        public int Compare( object x, object y )
        {
            // Orders by Description alone, ignoring Location.
            return string.Compare( ( ( StockItem )x ).Description, ( ( StockItem )y ).Description );
        }
    }
}
