using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// The schedules of each requested day.
	/// </summary>
	public class DaySchedsCollection: System.Collections.CollectionBase
	{
		public DaySchedules this[int index]
		{
			get{ return (DaySchedules)List[index]; }
			set{ List[index] = value; }
		}

		public int Add(DaySchedules value)
		{
			return List.Add(value);
		}
	}
}
