/*
 * Holds one inventory's list mnemonic, inventory mnemonic, stock items and uploaded flag. Static
 * read-only properties publish the start offset and width of each field in an 80-position
 * fixed-width record. The layout values are shared by every instance and have no setters.
 */
namespace StockTaker
{
	/// <summary>
	/// Summary description for Inventory.
	/// </summary>
	public class Inventory
	{
		/// <summary>
		/// Each start is the previous start plus its size plus one, which leaves one position
		/// between fields: list 0 to 9, inventory 11 to 20, location 22 to 31, description 33 to
		/// 62, smallest unit 64 to 67, stock number 69 to 77.
		/// </summary>
		private static byte	m_ListMnemonicStart			= 0;
		private static byte	m_ListMnemonicSize			= 10;
		private static byte	m_InventoryMnemonicStart		= 11;
		private static byte	m_InventoryMnemonicSize		= 10;
		private static byte	m_LocationStart				= 22;
		private static byte	m_LocationSize				= 10;
		private static byte	m_DescriptionStart			= 33;
		private static byte	m_DescriptionSize			= 30;
		private static byte	m_SmallestUnitStart			= 64;
		private static byte	m_SmallestUnitSize			= 4;
		private static byte	m_StockNumberStart			= 69;
		private static byte	m_StockNumberSize			= 9;

		/// <summary>
		/// The stock number ends at position 77, so of the 80 positions, 78 and 79 fall outside
		/// every field.
		/// </summary>
		private static byte m_RecordSize					= 80;
		string				m_szListMnemonic;
		string				m_szIventoryMnemonic;
		StockItemCollection	m_StockItems;
		bool				m_fUploaded;									// Flag to indicate whether this mnemonic has been uploaded to the transaction


		public static byte ListStart
		{
			get
			{
				return m_ListMnemonicStart;
			}
		}

		public static byte ListSize
		{
			get
			{
				return m_ListMnemonicSize;
			}
		}

		public static byte InventoryStart
		{
			get
			{
				return m_InventoryMnemonicStart;
			}
		}

		public static byte InventorySize
		{
			get
			{
				return m_InventoryMnemonicSize;
			}
		}

		public static byte LocationStart
		{
			get
			{
				return m_LocationStart;
			}
		}

		public static byte LocationSize
		{
			get
			{
				return m_LocationSize;
			}
		}

		public static byte DescriptionStart
		{
			get
			{
				return m_DescriptionStart;
			}
		}

		public static byte DescriptionSize
		{
			get
			{
				return m_DescriptionSize;
			}
		}

		public static byte SmallestUnitStart
		{
			get
			{
				return m_SmallestUnitStart;
			}
		}

		public static byte SmallestUnitSize
		{
			get
			{
				return m_SmallestUnitSize;
			}
		}

		public static byte StockNumberStart
		{
			get
			{
				return m_StockNumberStart;
			}
		}

		public static byte StockNumberSize
		{
			get
			{
				return m_StockNumberSize;
			}
		}

		public static byte RecordSize
		{
			get
			{
				return m_RecordSize;
			}
		}

		public bool Uploaded
		{
			get
			{
				return m_fUploaded;
			}
			set
			{
				m_fUploaded = value;
			}
		}

		public string ListMnemonic
		{
			get
			{
				return m_szListMnemonic;
			}
			set
			{
				m_szListMnemonic = value;
			}
		}

		public string InventoryMnemonic
		{
			get
			{
				return m_szIventoryMnemonic;
			}
			set
			{
				m_szIventoryMnemonic = value;
			}
		}

		public StockItemCollection StockItems
		{
			get
			{
				return m_StockItems;
			}
			set
			{
				m_StockItems = value;
			}
		}

		/// <summary>
		/// Starts with empty strings and an empty collection, so StockItems is not null for an
		/// object built this way.
		/// </summary>
		public Inventory()
		{
			m_szListMnemonic		= "";
			m_szIventoryMnemonic	= "";
			m_StockItems			= new StockItemCollection();
			m_fUploaded				= false;
		}

		/// <summary>
		/// Stores the given references as they are, with no null check; Uploaded keeps the bool
		/// default of false.
		/// </summary>
		public Inventory(StockItemCollection	stockItems,
						string					szListMnemonic,
						string					szInventoryMnemonic)
		{
			m_szListMnemonic		= szListMnemonic;
			m_szIventoryMnemonic	= szInventoryMnemonic;
			m_StockItems			= stockItems;
		}
	}
}
