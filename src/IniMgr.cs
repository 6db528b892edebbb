/*
 * Holds the application's device settings in one shared instance, loading them from the settings
 * file beside the executable and writing edited values back to it. LoadSettings reads each key and
 * value line, checks it with ValidateSetting and applies it with SaveSetting. SaveSetting stores
 * the value in a member and returns the normalized text to keep. SaveSettings rewrites the file,
 * replacing lines whose keys were submitted and appending submitted keys the file lacked. Order
 * matters: the licence key fills the licensed component list that DefaultStart is checked against
 * and falls back on, so the licence must be applied first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Web.Services.Protocols;

namespace StockTaker
{
    public class IniMgr
    {
      
        #region Constants

        public const string START_UP_PATH = @"\Windows\StartUp\";
        public const string APP_PATH = @"\Program Files\StockTaker\StockTaker.exe";
        public const string LINK_NAME = "StockTaker.lnk";        
        public const string EXECUTABLE_NAME = "StockTaker.exe";
        private const string CRLF = "\r\n";       

        #endregion

        #region Members

        private static readonly string[] k_SymbolLibNames = new string[] { @"\Windows\Symbol Managed Class Libraries 2.0.GAC" };

        /// <summary>
        /// Created lazily on the first read of Instance.
        /// </summary>
        private static IniMgr m_Instance = null;

        /// <summary>
        /// Lock object guarding creation of m_Instance, so two threads cannot each build a separate
        /// instance.
        /// </summary>
        private static readonly object m_Padlock = new object();

        const int k_MaxSettingSize = 100;

        private string m_szInvFilePath;

        private string m_szIncompleteTractFilePath;

        private string m_szFacilityMnemonic;

        private string m_szLicence;

        private string m_szFacilityDescription;

        private string m_szHHTFilePrefix;

        private string m_szLicenceNumber;

        private string m_szAdminPw;

        /// <summary>
        /// Kept as text; this class neither parses it nor checks its range.
        /// </summary>
        private string m_QtyWarningNumber;

        /// <summary>
        /// Licensed components, filled only by the LicenceKey case of SaveSetting. ValidateSetting
        /// checks DefaultStart against this list, and SaveSetting takes its first entry as the
        /// fallback start.
        /// </summary>
        private System.Collections.ArrayList m_Components;

        private ComponentType m_DefaultComponent;

        /// <summary>
        /// No setting in this class sets this; only the StartComponent property writes it.
        /// </summary>
        private ComponentType m_InitialStartComp;

        private bool m_fKioskMode;

        private bool m_fCacheMode;

        private bool m_fZeroFeature;

        private bool m_fSingleScan;

        private bool m_allowStockListReset;

        /// <summary>
        /// Reset to false whenever a licence key is applied; nothing in this class sets it to true.
        /// </summary>
        private bool m_fScannerPresent;

        private bool m_fKeyboadPresent;

        #endregion

        #region Properties

        public static IniMgr Instance
        {
            get
            {
                // The whole check-and-create runs under the lock, so every read of Instance takes
                // the lock, not just the first.
                lock (m_Padlock)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new IniMgr();
                    }
                    return m_Instance;
                }
            }           
        }

        public System.Collections.ArrayList Components
        {
            get { return m_Components; }
            // The setter replaces the list object itself, and ValidateSetting and SaveSetting then
            // work on whatever list was assigned.
            set { m_Components = value; }
        }

        public ComponentType DefaultComponent
        {
            get { return m_DefaultComponent; }
            set { m_DefaultComponent = value; }
        }

        /// <summary>
        /// Indiactes startup form
        /// </summary>
        public ComponentType StartComponent
        {
            get { return m_InitialStartComp; }
            set { m_InitialStartComp = value; }
        }

        /// <summary>
        /// File path of location to save files for manual upload
        /// </summary>
        public string InvFilePath
        {
            get { return m_szInvFilePath; }
        }

        /// <summary>
        /// Raises flag to indicate that hardware button/trigger scanner is present
        /// </summary>
        public bool ScannerPresent
        {
            get { return m_fScannerPresent; }
        }

        /// <summary>
        /// Raises flag to indicate keyboard is present
        /// </summary>
        public bool KeyboardPresent
        {
            get { return m_fKeyboadPresent; }
        }  

        /// <summary>
        /// File path of location to store transaction data.  All files saved here
        /// will have '.work' extension
        /// </summary>
        public string IncompleteTractPath
        {
            get { return m_szIncompleteTractFilePath; }
        }        
        /// <summary>
        /// Licence key indicating what components are installed
        /// </summary>
        public string LicenceKey
        {
            get { return m_szLicence; }
        }

        /// <summary>
        /// Prefix desitgnator for work files which indicate HHT name
        /// </summary>
        public string HHTFilePrefix
        {
            get { return m_szHHTFilePrefix; }
            set { m_szHHTFilePrefix = value; }
        }

        public string QtyWarningNumber
        {
            get { return m_QtyWarningNumber; }
            set { m_QtyWarningNumber = value; }
        }

        /// <summary>
        /// Facility mnemonic of device for stock list retrieval
        /// </summary>
        public string FacilityMnemonic
        {
            get { return m_szFacilityMnemonic; }
            set { m_szFacilityMnemonic = value; }
        }

        public string FacilityDescription
        {
            get { return m_szFacilityDescription; }
            set { m_szFacilityDescription = value; }
        }

        /// <summary>
        /// Indicates if device is set to 'kiosk mode', i.e., administrator cannot set back to 'normal'
        /// </summary>
        public bool KioskMode
        {
            get { return m_fKioskMode; }
        }

        /// <summary>
        /// Indicates if device is set to Catch mode which will retrieve scans directly for deposit
        /// </summary>
        public bool CacheMode
        {
            get { return m_fCacheMode; }
        }

        /// <summary>
        /// Indicates if Zero Feature set, and if Audit mode will check for base pack quantity of 0
        /// </summary>
        public bool ZeroFeature
        {
            get { return m_fZeroFeature; }
        }

        /// <summary>
        /// Reflects whether the SingleScan feature is enabled
        /// </summary>
        public bool SingleScan
        {
            get { return m_fSingleScan; }
        }

        /// <summary>
        /// Reflects whether the AllowStockListReset feature is enabled
        /// </summary>
        public bool AllowStockListReset
        {
            get { return m_allowStockListReset; }
        }

        /// <summary>
        /// Administrator password for device
        /// </summary>
        public string AdminPassword
        {
            get { return m_szAdminPw; }
        }

        /// <summary>
        /// Device licence Number
        /// </summary>
        public string LicenceNumber
        {
            get { return m_szLicenceNumber; }
        }

        #endregion


        #region Ctor

        /// <summary>
        /// Private constructor
        /// </summary>
        private IniMgr()
        {
            // init members
            m_DefaultComponent = ComponentType.NONE;
            m_InitialStartComp = ComponentType.NONE;
            m_Components = new System.Collections.ArrayList();         
            m_szInvFilePath = string.Empty;
            m_szIncompleteTractFilePath = string.Empty;
            m_szLicence = string.Empty;
            m_szFacilityMnemonic = string.Empty;
            m_szFacilityDescription = string.Empty;
            m_szHHTFilePrefix = string.Empty;
            m_szLicenceNumber = string.Empty;
            // The default admin password applies until an AdminPw line is loaded; an empty AdminPw
            // value also falls back to it.
            m_szAdminPw = StockTakerIni.DEFAULT_ADMIN_PW;
            m_fKioskMode = false;
            m_fCacheMode = false;
            m_fZeroFeature = false;
            m_fSingleScan = false;
            m_allowStockListReset = false;
            m_fScannerPresent = false;
            m_fKeyboadPresent = false;
            // Matches the warning value that LoadSettings writes into a newly created default
            // file.
            m_QtyWarningNumber = "1000";
        }

        #endregion

        #region Methods


        /// <summary>
        /// Save device settings to stock taker ini file.  If fValidateSettings is set then settings will be validated first, and ini file will not be updated unless
        /// all submitted changes are valid
        /// </summary>
        public void SaveSettings(Dictionary<string, string> settings, bool fValidateSettings)
        {
            // Every submitted pair is validated before the file is opened. One bad value throws
            // and leaves both the file and the in-memory members unchanged.
            if (fValidateSettings)
            {
                foreach (KeyValuePair<string, string> setting in settings)
                {
                    ValidateSetting(setting.Key, setting.Value);
                }
            }

            // The file is looked for in the folder of the running assembly. CodeBase is a URI, so
            // it is turned into a local path before its directory is taken.
            string szIniFile = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            szIniFile = System.IO.Path.Combine(szIniFile, StockTakerIni.INI_FILE_NAME);
            // Unlike LoadSettings, saving never creates a missing file; it throws a localized
            // error instead.
            if (!File.Exists(szIniFile))
            {
                throw new System.Exception(ResMgr.Instance.GetString("IniMgrNoIniFile"));
            }

            System.Text.StringBuilder resultLines = new StringBuilder();
            // The whole file is read into resultLines before it is reopened for writing, because
            // the later write truncates it.
            using (System.IO.StreamReader tr = new System.IO.StreamReader(szIniFile, Encoding.ASCII))
            {
                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    // The key is the text before the first delimiter character, and the line is
                    // not trimmed first. A line with no delimiter uses the whole line as its key,
                    // and lines that match no submitted key are copied through unchanged.
                    string key = line.Split(StockTakerIni.INI_DELIMITER.ToCharArray())[0];
                    // The matched line is rebuilt from the key and the saved value, so any other
                    // text on it is dropped. SaveSetting runs with fLoad false, which updates the
                    // member but creates no folders. If it throws, nothing is written, but members
                    // set by earlier calls keep their new values.
                    if (settings.ContainsKey(key))
                    {
                        // save setting does a few interim updates if setting is to be saved (admin pw, default start)
                        string savedValue = SaveSetting(key, settings[key], false); 
                        // replace original line with potentially updated
                        line = key + StockTakerIni.INI_DELIMITER + savedValue;
                        settings.Remove(key); //remove since already read/handled
                    }
                    resultLines.AppendLine(line);
                }
                // next append and remaining non-set values
                foreach (KeyValuePair<string, string> setting in settings)
                {
                    resultLines.AppendLine(setting.Key + StockTakerIni.INI_DELIMITER + SaveSetting(setting.Key, setting.Value, false));
                }
            }

            // FileMode.Create truncates the existing file, so the full text is written again on
            // every save.
            using (System.IO.FileStream fs = new FileStream(szIniFile, FileMode.Create, FileAccess.Write))
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs))
                {
                    sw.Write(resultLines.ToString());
                }
            }
        }

        /// <summary>
        /// Load the StockTaker ini file from the application directory
        /// </summary>
        public bool LoadSettings()
        {
            // The reader is declared outside the try so the finally block can close it after any
            // failure.
            System.IO.StreamReader tr = null;

            int lineCount = 0;
            string[] setting = null;
            string line = "";
            string szIniDir = string.Empty;
            string szIniFile = string.Empty;
            try
            {
                // Uses the same location rule as SaveSettings: the settings file sits beside the
                // running assembly.
                szIniDir = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                
                szIniFile = System.IO.Path.Combine(szIniDir, StockTakerIni.INI_FILE_NAME);
                if (File.Exists(szIniFile))
                {
                    tr = new System.IO.StreamReader(szIniFile);
                    line = tr.ReadLine();
                    while (line != null)
                    {
                        lineCount++;
                        line = line.Trim();
                        // Each trimmed line must split into exactly two parts. A blank line, a
                        // line without the delimiter, or a value that itself contains a delimiter
                        // character stops loading with a format error.
                        setting = line.Split(StockTakerIni.INI_DELIMITER.ToCharArray());
                        if (setting == null || setting.Length != 2)
                        {
                            throw new System.Exception(ResMgr.Instance.GetString("IniMgrIniIncorrectFormat"));
                        }
                        // Validation comes before applying, so an invalid line throws before
                        // changing anything, but the lines above it stay applied. DefaultStart is
                        // checked against m_Components here, so the LicenceKey line must come
                        // earlier in the file.
                        ValidateSetting(setting[0], setting[1]);
                        // fLoad true lets SaveSetting create the backup and transaction folders if
                        // they are missing.
                        SaveSetting(setting[0], setting[1], true);
                        line = tr.ReadLine();
                    }
                }
                else
                {
                    // create default ini
                    StockTakerIni.CreateIni(szIniDir, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,false, string.Empty, ComponentType.NONE, "1000");
                    // A newly created file still counts as a failed load: the method returns false
                    // with a message, and no settings are applied in this call.
                    ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("IniMgrDefaultIniCreated");
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Every failure, including an exception thrown by SaveSetting, is reported the
                // same way: its message goes to ErrorHandler and the method returns false instead
                // of throwing.
                ErrorHandler.Instance.ErrorMessage = ex.Message;
                return false;
            }
            finally
            {
                if (tr != null)
                    tr.Close();
            }
            return true;
        }

        /// <summary>
        /// Validates inidividual ini setting for correct number of entries and correct format
        /// </summary>
        public void ValidateSetting(string szSetting, string szValue)
        {
            SettingType setting;
            // The name must exactly match a SettingType member name, since Enum.IsDefined on a
            // string is case-sensitive. Reflection then reads that member's value.
            if (Enum.IsDefined(typeof(SettingType), szSetting))
            {
                setting = (SettingType)typeof(SettingType).GetField(szSetting, System.Reflection.BindingFlags.Static |
                                                                            System.Reflection.BindingFlags.Public |
                                                                            System.Reflection.BindingFlags.GetField).GetValue(null);
            }
            else
            {
                throw new System.Exception(ResMgr.Instance.GetString("IniMgrIniIncorrectFormat"));
            }

            // Accepts text that starts with http and ends with .asmx, with at least one character
            // between. An https address also passes because it begins with http.
            System.Text.RegularExpressions.Regex exp = new System.Text.RegularExpressions.Regex(@"^(http).+(\.asmx)$");
            ComponentType[] array = null;
            ComponentType type;
            switch (setting)
            {
                case SettingType.StockTakeBackUp:
                    // Only emptiness is checked here. Whether the folder exists or can be created
                    // is left to SaveSetting during load.
                    if (szValue.Length == 0)
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrNoBackUpPath"));
                    break;
                case SettingType.TransactionPath:
                    if (szValue.Length == 0)
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrNoTranactionPath"));
                    break;
                case SettingType.LicenceKey:
                    // ValidateLicence must return at least one component. SaveSetting then reads
                    // the licence again itself, character by character.
                    array = StockTakerIni.ValidateLicence(szValue);
                    if (array == null || array.Length == 0)
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrInvalidLicence"));
                    break;
                case SettingType.FacilityId:
                    if (szValue.Length == 0)
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrNoHfMnemonic"));
                    break;
                case SettingType.WebServiceUrl:
                    if (szValue.Length == 0)
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrNoWsUrl"));
                    if (exp.IsMatch(szValue) == false)
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrUrlPoorForm"));
                    break;
                case SettingType.KioskMode:
                    // An empty value is allowed and means true in SaveSetting. Otherwise
                    // Convert.ToBoolean must accept it as True or False in any letter case, and
                    // any failure is rethrown with a localized message.
                    try
                    {
                        if (szValue.Length == 0)
                            break;
                        System.Convert.ToBoolean(szValue);
                    }
                    catch
                    {
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrKioskSettingErr"));
                    }
                    break;
                case SettingType.AdminPw:
                    // Empty means the default password. Otherwise the value must parse as a 32-bit
                    // integer and be exactly PW_LENGTH characters long; the string itself is kept,
                    // so leading zeros count toward the length.
                    try
                    {
                        if (szValue.Length == 0)
                            break;
                        System.Convert.ToInt32(szValue);
                        if (szValue.Length != StockTakerIni.PW_LENGTH)
                        {
                            throw new System.Exception();
                        }
                    }
                    catch
                    {
                        throw new System.Exception(ResMgr.Instance.GetString("IniMgrPwordErr"));
                    }
                    break;
                case SettingType.DefaultStart:
                    // ErrorHandler.ErrorMessage is cleared here, then used to carry the specific
                    // reason out of the bare exceptions thrown inside the try so the catch can
                    // rethrow with it. It stays set after a failure.
                    ErrorHandler.Instance.ErrorMessage = string.Empty;
                    if (szValue.Length == 0)
                    {
                        ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("IniMgrDefltStrtNotSet");
                        throw new System.Exception(ErrorHandler.Instance.ErrorMessage);
                    }
                    try
                    {
                        // The value is trimmed and upper-cased before lookup, so " stocktaker "
                        // names STOCKTAKER. NONE is accepted without a licence check; any other
                        // component must already be in m_Components.
                        if (Enum.IsDefined(typeof(ComponentType), szValue.Trim().ToUpper()))
                        {                            
                            type = (ComponentType)typeof(ComponentType).GetField(szValue.Trim().ToUpper(), System.Reflection.BindingFlags.Static |
                                                                                System.Reflection.BindingFlags.Public |
                                                                                System.Reflection.BindingFlags.GetField).GetValue(null);
                            if (type != ComponentType.NONE && !m_Components.Contains(type))
                            {
                                ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("IniMgrDefltNotLicenced");
                                throw new System.Exception();
                            }
                        }
                        else
                        {
                            ErrorHandler.Instance.ErrorMessage = ResMgr.Instance.GetString("IniMgrDefltStrtErr");
                            throw new System.Exception();
                        }
                    }
                    catch
                    {
                        if (ErrorHandler.Instance.ErrorMessage != string.Empty)
                        {
                            throw new System.Exception(ErrorHandler.Instance.ErrorMessage);
                        }
                        else
                        {
                            throw new System.Exception(ResMgr.Instance.GetString("IniMgrDefltStrtErr"));
                        }
                    }
                    break;
                // These settings pass with any value here. The boolean ones are converted only
                // later in SaveSetting, where an unparseable value throws a FormatException
                // instead of a localized message.
                case SettingType.FacilityDesc:
                case SettingType.HHTFilePrefix:
                case SettingType.CacheMode:
                case SettingType.ZeroFeature:
                case SettingType.SingleScan:
                case SettingType.AllowStockListReset:
                case SettingType.QtyWarning:
                    break;
                // Reached by any SettingType member not listed above, so a new setting needs a
                // case here and in SaveSetting or loading fails.
                default:
                    throw new System.Exception(ResMgr.Instance.GetString("IniMgrIniIncorrectFormat"));
            }
        }

        /// <summary>
        /// Save ini setting to IniMgr memebrs
        /// </summary>
        private string SaveSetting(string szSetting, string szValue, bool fLoad)
        {
            SettingType setting;
            string validValue = string.Empty;

            // This repeats ValidateSetting's name lookup because SaveSettings can call this method
            // without validating first.
            if (Enum.IsDefined(typeof(SettingType), szSetting))
            {
                setting  = (SettingType)typeof(SettingType).GetField(szSetting, System.Reflection.BindingFlags.Static |
                                                                            System.Reflection.BindingFlags.Public |
                                                                            System.Reflection.BindingFlags.GetField).GetValue(null);
            }
            else
            {
                throw new System.Exception(ResMgr.Instance.GetString("IniMgrIniIncorrectFormat"));
            }

            ComponentType coms;
            switch (setting)
            {                
                case SettingType.StockTakeBackUp:
                    m_szInvFilePath = szValue;
                    validValue = szValue;
                    // Folders are created only while loading; SaveSettings passes false, so
                    // editing a path does not create the folder.
                    if (fLoad && !Directory.Exists(m_szInvFilePath))// create dir if does not exist
                    {
                        try
                        {
                            Directory.CreateDirectory(m_szInvFilePath);
                        }
                        catch
                        {
                            throw new System.Exception(ResMgr.Instance.GetString("IniMgrNoBackUpDir"));
                        }
                    }
                    break;
                case SettingType.TransactionPath:
                    // assumes that file path has passed validation
                    m_szIncompleteTractFilePath = szValue;
                    validValue = szValue;
                    if (fLoad && !Directory.Exists(m_szIncompleteTractFilePath))// create dir if does not exist
                    {
                        try
                        {
                            Directory.CreateDirectory(m_szIncompleteTractFilePath);
                        }
                        catch
                        {
                            throw new System.Exception(ResMgr.Instance.GetString("IniMgrNoTransactionDir"));
                        }
                    }
                    break;
                case SettingType.LicenceKey:
                    // The list is rebuilt each time a licence is applied, so components from a
                    // previous key are dropped.
                    m_Components.Clear();
                    m_szLicence = szValue;
                    validValue = szValue;

                    // parse licence characters and set options
                    if (m_szLicence[3] == '1')
                        m_Components.Add(ComponentType.STOCKTAKER);
                    if (m_szLicence[4] == '1')
                        m_Components.Add(ComponentType.STOCKRECEIVER);
                    m_fScannerPresent = false;
                    break;
                case SettingType.FacilityId:
                    // For example, " ab12 " is stored and written back as "AB12".
                    m_szFacilityMnemonic = szValue.Trim().ToUpper();
                    validValue = szValue.Trim().ToUpper();
                    break;
                case SettingType.FacilityDesc:
                    // Emptiness is checked before trimming, so a value of only spaces is stored as
                    // an empty string rather than the placeholder text.
                    if (szValue.Length == 0)
                    {
                        m_szFacilityDescription = "Facility Description Unavailable";
                        validValue = "Facility Description Unavailable";

                    }
                    else
                    {
                        m_szFacilityDescription = szValue.Trim();
                        validValue = szValue.Trim();
                    }
                    break;
                case SettingType.HHTFilePrefix:
                    if (szValue.Length == 0)
                    {
                        m_szHHTFilePrefix = "";
                        validValue = "";
                    }
                    else
                    {
                        m_szHHTFilePrefix = szValue.Trim();
                        validValue = szValue.Trim();
                    }
                    break;
                case SettingType.QtyWarning:
                     // Stored as given, with no trimming or parsing.
                     m_QtyWarningNumber = szValue;
                     validValue = szValue;
                    break;
                case SettingType.WebServiceUrl:
                     // The URL goes straight to the stock list proxy and is not kept in a member.
                     // The proxy gets the untrimmed value, while the trimmed one is written back.
                     StockListMgr.Instance.Proxy.Url = szValue;
                    validValue = szValue.Trim();
                    break;
                case SettingType.KioskMode:
                    // An empty flag means true and is written back as "True", so the file no
                    // longer holds an empty value. A non-empty value is parsed for the member but
                    // written back exactly as given. The four flags below follow the same rule.
                    if (szValue.Length == 0)
                    {
                        m_fKioskMode = true;
                        validValue = m_fKioskMode.ToString();
   
                    }
                    else
                    {
                        m_fKioskMode = Convert.ToBoolean(szValue);
                        validValue = szValue;
                    }
                    break;               
                case SettingType.CacheMode:
                    if (szValue.Length == 0)
                    {
                         m_fCacheMode = true;
                         validValue = m_fCacheMode.ToString();
                    }
                    else
                    {
                        m_fCacheMode = Convert.ToBoolean(szValue);
                        validValue = szValue;
                    }
                    break;
                case SettingType.ZeroFeature:
                    if (szValue.Length == 0)
                    {                      
                        m_fZeroFeature = true;
                        validValue = m_fZeroFeature.ToString();
                    }
                    else
                    {
                        m_fZeroFeature = Convert.ToBoolean(szValue);
                        validValue = szValue;
                    }
                    break;
                case SettingType.SingleScan:
                    if (szValue.Length == 0)
                    {
                        m_fSingleScan = true;
                        validValue = m_fSingleScan.ToString();
                    }
                    else
                    {
                        m_fSingleScan = Convert.ToBoolean(szValue);
                        validValue = szValue;
                    }
                    break;
                case SettingType.AllowStockListReset:
                    if (szValue.Length == 0)
                    {
                        m_allowStockListReset = true;
                        validValue = m_allowStockListReset.ToString();
                    }
                    else
                    {
                        m_allowStockListReset = Convert.ToBoolean(szValue);
                        validValue = szValue;
                    }
                    break;
                case SettingType.AdminPw:
                    // An empty password falls back to the default, and that default is what gets
                    // written to the file.
                    if (szValue.Length == 0)
                    {
                        m_szAdminPw = StockTakerIni.DEFAULT_ADMIN_PW; // default
                        validValue = StockTakerIni.DEFAULT_ADMIN_PW;
                    }
                    else
                    {
                        m_szAdminPw = szValue;
                        validValue = szValue;
                    }
                    break;
                case SettingType.DefaultStart:
                    // The name is not checked here; this relies on ValidateSetting having
                    // confirmed that it names a ComponentType member.
                    coms = (ComponentType)typeof(ComponentType).GetField(szValue.Trim().ToUpper(), System.Reflection.BindingFlags.Static |
                                                                                                     System.Reflection.BindingFlags.Public |
                                                                                                     System.Reflection.BindingFlags.GetField).GetValue(null);
                   // NONE is replaced by the first licensed component, and that component's name
                   // is written back. For example, with a licence enabling only STOCKRECEIVER,
                   // NONE becomes STOCKRECEIVER in the file. This needs at least one entry in
                   // m_Components.
                   if (coms != ComponentType.NONE)
                    {
                        m_DefaultComponent = coms;
                        validValue = coms.ToString();
                    }
                    else
                    {
                        // set default start to first comp in array
                        m_DefaultComponent = (ComponentType)m_Components[0];
                        validValue = m_Components[0].ToString();                        
                    }
                   break;
                default:
                    throw new System.Exception(ResMgr.Instance.GetString("IniMgrIniIncorrectFormat"));
            }

            return validValue; // if all valid or there was default
        }

        #endregion
    }
}
