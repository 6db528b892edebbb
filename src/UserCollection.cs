using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// The receiving users of the facility; bound to a combo box by FullName and UserId.
	/// </summary>
	public class UserCollection: System.Collections.CollectionBase
	{
		public StUser this[int index]
		{
			get{ return (StUser)List[index]; }
			set{ List[index] = value; }
		}

		public int Add(StUser value)
		{
			return List.Add(value);
		}

		public int IndexOf(StUser value)
		{
			return List.IndexOf(value);
		}
	}
}
