namespace StockTaker
{
	/// <summary>
	/// Singleton class for handling the application errors.
	/// For persistancy of the error during the user interaction it is needed just one insanse of this class.
	/// </summary>
	public class ErrorHandler
	{
		private static ErrorHandler m_Instance = null;
		private string m_szErrorMessage;
		private static readonly object m_Padlock = new object();
			
		private ErrorHandler()
		{
			this.m_szErrorMessage = "";
		}

		public static ErrorHandler Instance
		{
			get
			{
				lock (m_Padlock)
				{
					if (m_Instance == null)
					{
						m_Instance = new ErrorHandler();
					}
					return m_Instance;
				}
			}
		}

		public string ErrorMessage
		{
			get
			{
				return this.m_szErrorMessage;
			}
			set
			{
				if (value.Length == 0)
				{
					this.m_szErrorMessage = "";
				}
				else
				{
					this.m_szErrorMessage = value;
				}
			}
		}
	}
}
