/*
 * Declares LicenceFields, with explicit values, and SettingType, numbered in order from zero.
 */
namespace StockTaker
{
	/// <summary>
	/// Summary description for Settings.
	/// </summary>
	public enum LicenceFields
	{   SrAvailable=2,
		StLicence=3,
		SrLicence=4,
		Scanning=5,
		Length=10
	}

	public enum SettingType
	{
		StockTakeBackUp = 0,
		TransactionPath,
		LicenceKey,
		FacilityId,
		FacilityDesc,
		WebServiceUrl,
		KioskMode,
		AdminPw,
		DefaultStart,
        HHTFilePrefix,
		CacheMode,
        ZeroFeature,
        SingleScan,
		AllowStockListReset,
		/// <summary>
		/// SettingCount is 14, the number of members before it; QtyWarning gets 15.
		/// </summary>
		SettingCount,
		QtyWarning
	}
}
