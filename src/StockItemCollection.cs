using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// The stock items of one stock list.
	/// </summary>
	public class StockItemCollection: System.Collections.CollectionBase
	{
		public StockItem this[int index]
		{
			get{ return (StockItem)List[index]; }
			set{ List[index] = value; }
		}

		public int Add(StockItem value)
		{
			return List.Add(value);
		}

		// True when at least one item has been counted
		public bool ItemsInventoried()
		{
			foreach (StockItem item in List)
			{
				if (item.QuantityOnHand >= 0)
					return true;
			}
			return false;
		}

		// Index of the item whose stock number is szStockNum, -1 when there is none
		public int SearchStockNumComplete(string szStockNum)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (this[i].StockNumber.Trim() == szStockNum.Trim())
					return i;
			}
			return -1;
		}

		// Index of the first item whose stock number starts with the first length characters of szStockNum
		public int SearchStockNumPartial(string szStockNum, int length)
		{
			string szStart = szStockNum.Substring(0, length);
			for (int i = 0; i < List.Count; i++)
			{
				if (this[i].StockNumber.Trim().StartsWith(szStart))
					return i;
			}
			return -1;
		}

		public void Sort(IComparer comparer, bool ascending)
		{
			InnerList.Sort(comparer);
			if (!ascending)
				InnerList.Reverse();
		}
	}
}
