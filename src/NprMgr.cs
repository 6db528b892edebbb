/*
 * Builds the empty schema of an untyped DataSet named by k_szDataSetName, with three tables:
 * Department, DeptPO and LineItem. CreateNPRDataSet adds all three tables first and the two
 * relations last, because each relation looks its columns up by table name and needs both tables
 * present. Department links to DeptPO through the department id. DeptPO links to LineItem through
 * its auto-numbered row id, which each line item holds in its foreign key column. The public
 * constants give other code the table, column and relation names, so changing one also changes the
 * schema built here.
 */
using System;
using System.Data;

namespace StockTaker
{
	/// <summary>
	/// Summary description for NprMgr.
	/// </summary>
	public class NprMgr
	{
			
			private const string		k_szDataSetName = "PurchaseOrder";
			public const int			NPR_FIELD_COUNT = 10;
			/// <summary>
			/// Custom DateTime format: three-letter month abbreviation, two-digit day, a comma,
			/// then a four-digit year.
			/// </summary>
			public const string			DATE_FORMAT = "MMM dd, yyyy";
			/// <summary>
			/// The # characters are not format specifiers and pass through literally, which wraps
			/// the value in # as DataColumn expressions expect for date literals.
			/// </summary>
			public const string			DB_DATE_FORMAT = "#MM/dd/yyyy#";

			public const string DEPT_DEPTPO_RELATION = "DeptPORelation";
			public const string DEPTPO_ITEM_RELATION = "POItemRelation";
	
			public const string DEPT_TABLE_NAME = "Department";
			public const string DT_NAME_COL					= "DT_DeptName";
			public const string DT_ID_COL					= "DT_ID";

			/// <summary>
			/// These lengths are not applied as MaxLength to the DataColumns created in
			/// CreateNPRDataSet.
			/// </summary>
			public const int    DT_NAME_LEN					= 30;
			public const int    DT_ID_LEN					= 15;
		
			public const string DEPT_PO_TABLE_NAME = "DeptPO";
			/// <summary>
			///  Name of the row ID column
			/// </summary>
			public const string DP_ID_COL					= "DP_ID";

			public const string DP_DEPT_ID_COL				= "DP_DT_ID";
			public const string DP_PO_ID_COL				= "DP_PO_ID";
			public const string DP_SIG_COL					= "DP_Signature";
			public const string DP_SIG_NAME_COL				= "DP_SigFileName";
			public const string DP_DATE_COL					= "DP_DelDate";
			public const string DP_DELIVERER_ID_COL			= "DP_UR_ID";
			public const string DP_STATUS_COL				= "DP_Status";
			public const int	DP_DEPT_IDE_LEN				= 30;
			public const int    DP_PO_ID_LEN				=	10;

		
			public const string  LINEITEM_TABLE_NAME = "LineItem";
			
			public const string	LI_LINE_NO_COL				= "LI_LineNo";
			public const string	LI_ITEM_NO_COL				= "LI_ItemNo";
			public const string	LI_VENDCATNO_COL			= "LI_VendorCatNo";
			public const string LI_QTY_COL					= "LI_Quantity";
			public const string LI_UNIT_COL					= "LI_Unit";
			public const string	LI_DESC_COL					= "LI_ItemDesc";
			public const string LI_DT_ID_COL				= "LI_DT_ID";
			public const string LI_PO_ID_COL				= "LI_PO_ID";
			public const string LI_TXNURN_COL				= "LI_TxnUrn";
			public const string LI_DP_FK_COL				= "LI_DPO_FK";
			public const int	LI_LINE_NO_LEN				= 10;
			public const int	LI_ITEM_NO_LEN				= 10;
			public const int	LI_DESC_LEN					= 30;
			public const int	LI_QTY_LEN					= 8;
			public const int	LI_UNIT_LEN					= 10;
			public const int	LI_VEND_CAT_LEN				= 15;

		public enum DeptPOIndexType
		{
			POIdIndex,
			DeptIdIndex
		};

		/// <summary>
		/// Numbering starts at 1, so DeptNameIndex is 2 and no member has the value 0.
		/// </summary>
		public enum DeptIndexType
		{
			DeptIdIndex = 1,
			DeptNameIndex
		};


		/// <summary>
		/// The explicit values are not in declaration order: POIdIndex is 0, DeptIdIndex is 1, then
		/// ItemDescIndex 3 through TxnUrnIndex 9, and no member has the value 2.
		/// </summary>
		public enum LineItemIndexType
		{	
			POIdIndex,
			DeptIdIndex,
			ItemNoIndex = 4,
			ItemDescIndex = 3,
			VendCatNoIndex = 7,
			QuantityIndex = 6,
			UnitIndex = 5,
			LineNoIndex = 8,
			TxnUrnIndex = 9
		}
		
		/// <summary>
		/// Each call returns a new DataSet with no rows. Any exception thrown while building is
		/// logged through STLogger and thrown again, so a caller never receives a partly built
		/// DataSet.
		/// </summary>
		public static DataSet CreateNPRDataSet()
		{
			DataSet		newDataSet = null;


			try
			{
				newDataSet = new DataSet(k_szDataSetName);
				
				System.Data.DataTable		deptTable = new DataTable(DEPT_TABLE_NAME);
				
				{
					DataColumn				deptIdCol = new DataColumn(DT_ID_COL, typeof(String));
					deptTable.Columns.Add(deptIdCol);

					DataColumn						deptNameCol = new DataColumn(DT_NAME_COL, typeof(String));
					deptTable.Columns.Add(deptNameCol);

					// Setting the primary key makes DT_ID unique and non-nullable, which the
					// department relation needs in its parent column.
					deptTable.PrimaryKey = new DataColumn[]{deptIdCol};
					newDataSet.Tables.Add(deptTable);
				}

				System.Data.DataTable		deptPOTable = new DataTable(DEPT_PO_TABLE_NAME);
				{
					DataColumn				deptPOIdCol = new DataColumn(DP_ID_COL, typeof(int));
					deptPOTable.Columns.Add(deptPOIdCol);

					DataColumn				deptPOPoIdCol = new DataColumn(DP_PO_ID_COL, typeof(String));
					deptPOTable.Columns.Add(deptPOPoIdCol);

					DataColumn				deptIdCol = new DataColumn(DP_DEPT_ID_COL, typeof(String));
					deptPOTable.Columns.Add(deptIdCol);

					DataColumn				deptPODeliveryDtCol = new DataColumn(DP_DATE_COL, typeof(DateTime));
					deptPOTable.Columns.Add(deptPODeliveryDtCol);

					DataColumn				deptPODelIdCol = new DataColumn(DP_DELIVERER_ID_COL, typeof(int)); // Deliverer person id
					deptPOTable.Columns.Add(deptPODelIdCol);

					DataColumn				deptPONprStatusCol = new DataColumn(DP_STATUS_COL, typeof(int));
					deptPONprStatusCol.DefaultValue = DBNull.Value;				// Use this column to keep track of the POs that has been uploaded.
					deptPOTable.Columns.Add(deptPONprStatusCol);

					// Type.GetType with System.Byte[] resolves to the byte array type, so the
					// signature is stored as raw bytes.
					DataColumn				deptPOSignatureCol = new DataColumn(DP_SIG_COL, System.Type.GetType("System.Byte[]"));
					deptPOTable.Columns.Add(deptPOSignatureCol);

					// The DataSet numbers DP_ID itself: the first added row gets 1 and the next
					// gets 2, so rows can be added without supplying it.
					deptPOIdCol.AutoIncrement = true;
					deptPOIdCol.AutoIncrementSeed = 1;
					deptPOIdCol.AutoIncrementStep = 1;

					deptPOTable.PrimaryKey		=	new DataColumn[]{deptPOIdCol};
					newDataSet.Tables.Add(deptPOTable);
				}

				{
					DataTable		lineItemTable = new DataTable(LINEITEM_TABLE_NAME);
				
					DataColumn				lineNumbCol = new DataColumn(LI_LINE_NO_COL, typeof(String));
					lineItemTable.Columns.Add(lineNumbCol);

					DataColumn				txnCol = new DataColumn(LI_TXNURN_COL, typeof(String));
					lineItemTable.Columns.Add(txnCol);

					DataColumn				poIdItemCol = new DataColumn(LI_PO_ID_COL, typeof(String));
					lineItemTable.Columns.Add(poIdItemCol);

					DataColumn				itemCol = new DataColumn(LI_ITEM_NO_COL, typeof(String));
					lineItemTable.Columns.Add(itemCol);

					DataColumn				descCol = new DataColumn(LI_DESC_COL, typeof(String));
					lineItemTable.Columns.Add(descCol);

					DataColumn				qtyCol = new DataColumn(LI_QTY_COL, typeof(String));
					lineItemTable.Columns.Add(qtyCol);

					DataColumn				unitCol = new DataColumn(LI_UNIT_COL, typeof(String));
					lineItemTable.Columns.Add(unitCol);

					DataColumn				catNoCol = new DataColumn(LI_VENDCATNO_COL, typeof(String));
					lineItemTable.Columns.Add(catNoCol);

					// Holds the DP_ID of the owning DeptPO row. It is typed int to match that
					// auto-increment column, because a relation needs parent and child columns of
					// the same type.
					DataColumn				fkKeyCol = new DataColumn(LI_DP_FK_COL, typeof(int));
					lineItemTable.Columns.Add(fkKeyCol);

					// The key spans three columns, so two rows may share a line number as long as
					// the PO id or transaction urn differs. A row that repeats all three values
					// throws a ConstraintException, and none of the three may be null.
					lineItemTable.PrimaryKey	= new DataColumn[]{lineNumbCol, poIdItemCol, txnCol};// primary key.
					newDataSet.Tables.Add(lineItemTable);
				}
				
				// Adding a relation this way also creates constraints: each non-null DP_DT_ID must
				// match an existing DT_ID, so a Department row has to be added before its DeptPO
				// rows.
				newDataSet.Relations.Add(DEPT_DEPTPO_RELATION, 
										newDataSet.Tables[DEPT_TABLE_NAME].Columns[DT_ID_COL],
										newDataSet.Tables[DEPT_PO_TABLE_NAME].Columns[DP_DEPT_ID_COL]);

				// The DeptPO primary key array is the parent, so a LineItem row's LI_DPO_FK must
				// be null or equal to an existing DP_ID.
				newDataSet.Relations.Add(DEPTPO_ITEM_RELATION,
										newDataSet.Tables[DEPT_PO_TABLE_NAME].PrimaryKey, // parent
										new DataColumn[]{ newDataSet.Tables[LINEITEM_TABLE_NAME].Columns[LI_DP_FK_COL] //child
										});
			}
			catch (Exception ex)
			{
				// The error is logged before it propagates, so it is recorded even if the caller
				// handles it.
				STLogger.LogException(ex);
				throw(ex);
			}
			return newDataSet;
		}
	}
}
