/*
 * Lists transaction kinds numbered from zero; NumTransactionTypes is 7, the count before it.
 */
namespace StockTaker
{	
	public enum TransactionType
	{
		ProcessCart = 0,
		Physical,
		DepartmentIssue,
		DepartmentReturn,
		InventoryRestockReq,
		PatientIssue,
		Initialize,
        NumTransactionTypes
	}
}
