/*
 * Identifies a component kind; NONE is zero, the enum's default value.
 */
namespace StockTaker
{
	public enum ComponentType
	{
		NONE = 0,
		STOCKTAKER = 1,
		STOCKRECEIVER = 2
	}
}
