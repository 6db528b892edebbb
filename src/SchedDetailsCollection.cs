using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// The schedules of one day; bound to a combo box by Description and ScheduleId.
	/// </summary>
	public class SchedDetailsCollection: System.Collections.CollectionBase
	{
		public ScheduleDetails this[int index]
		{
			get{ return (ScheduleDetails)List[index]; }
			set{ List[index] = value; }
		}

		public int Add(ScheduleDetails value)
		{
			return List.Add(value);
		}
	}
}
