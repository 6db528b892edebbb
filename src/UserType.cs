/*
 * Lists user roles numbered from zero, StockReceiver 0 through User 3.
 */
namespace StockTaker
{
	public enum UserType
	{
		StockReceiver = 0,
		Manager,
		Administrator,
		User
	}
}
