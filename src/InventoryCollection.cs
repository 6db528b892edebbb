using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// The stock lists (inventories) held for the current transaction.
	/// </summary>
	public class InventoryCollection: System.Collections.CollectionBase
	{
		public Inventory this[int index]
		{
			get{ return (Inventory)List[index]; }
			set{ List[index] = value; }
		}

		public int Add(Inventory value)
		{
			return List.Add(value);
		}

		// True while any stock list has not been uploaded yet
		public bool InventoriesToBeUploaded()
		{
			foreach (Inventory inv in List)
			{
				if (!inv.Uploaded)
					return true;
			}
			return false;
		}

		// True while any stock list that has not been uploaded holds counted items
		public bool InventoriesToBeRecorded()
		{
			foreach (Inventory inv in List)
			{
				if (!inv.Uploaded && inv.StockItems.ItemsInventoried())
					return true;
			}
			return false;
		}
	}
}
