/*
 * A lazily created singleton that looks up strings by id in the EnglishStringTable resources
 * embedded in the executing assembly.
 */
using System.Reflection;
using System.Resources;

namespace StockTaker
{
	public class ResMgr
	{
		#region Data Members

		private static ResMgr m_Instance = null;
		private static readonly object m_Padlock = new object();
		private ResourceManager m_ResMgr;

		#endregion
		#region Properties

		public static ResMgr Instance
		{
			get
			{
				// The lock stops two threads from each creating an instance on first access.
				lock (m_Padlock)
				{
					if ( m_Instance == null )
					{
						m_Instance = new ResMgr();
					}
					return m_Instance;
				}
			
			}
		}

		#endregion
		#region Constructor

		private ResMgr()
		{
			m_ResMgr = new ResourceManager("StockTaker.EnglishStringTable", Assembly.GetExecutingAssembly());
		}

		#endregion
		#region Methods

		public string GetString(string szResourceId)
		{
			// Returns null for an id not found in the table.
			return m_ResMgr.GetString(szResourceId);
		}

		#endregion
	}
}
