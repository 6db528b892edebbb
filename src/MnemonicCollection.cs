using System;
using System.Collections;
namespace StockTaker
{
	/// <summary>
	/// Summary description for MnemonicCollection.
	/// </summary>
	public class MnemonicCollection: System.Collections.CollectionBase
	{
		public string this[int index]
		{
			get
			{
				return (string)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		// Add a new string into the underlying List
		public int Add(string value)
		{
            return(List.Add(value));
		}

        public int AddMnCollection(MnemonicCollection collection)
        {
            foreach (string szMnemonic in collection)
            {
                List.Add(szMnemonic);
            }

            return (List.Count - 1); //Return the index of the last element
        }

		// Find a string in the underlying List
		public int IndexOf(string value)
		{
			return(List.IndexOf(value));
		}

		// Insert a string into the underlying List
		public void Insert(int index, string value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes the specified value from the list.
		/// </summary>
		public void Remove(string value)
		{
			List.Remove(value);
		}

		// Cehcks whether the underlying List has the specified value
		public bool Contains(string value)
		{
			return(List.Contains(value));
		}

		// Checks the value before inserting it in the underlying List
		protected override void OnInsert(int index, Object value)
		{
			if (value.GetType() != Type.GetType("System.String"))
			{
				throw new ArgumentException("value must be of type String.", "value");
			}
		}

		// Checks the value before removing it from the underlying List
		protected override void OnRemove(int index, Object value)
		{
			if(value.GetType() != Type.GetType("System.String"))
			{
				throw new ArgumentException("value must be of type String.", "value");
			}
		}	

		// Checks the new value before setting an item in the List
		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if(newValue.GetType() != Type.GetType("System.String"))
			{
				throw new ArgumentException("newValue must be of type String.", "newValue");
			}
		}

		// Validates that a value is a string
		protected override void OnValidate(Object value)
		{
			if(value.GetType() != Type.GetType("System.String"))
			{
				throw new ArgumentException("value must be of type String.");
			}
		}
	}
}
