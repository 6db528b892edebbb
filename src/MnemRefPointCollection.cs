/*
 * Typed list of MnemonicRefPoint entries with a bulk append and a lookup by mnemonic.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Mnemonics of a stock list file with their offsets in the file.
	/// </summary>
	public class MnemRefPointCollection: System.Collections.CollectionBase
	{
		public MnemonicRefPoint this[int index]
		{
			get{ return (MnemonicRefPoint)List[index]; }
			set{ List[index] = value; }
		}

		public int Add(MnemonicRefPoint value)
		{
			return List.Add(value);
		}

		public int Add(MnemRefPointCollection collection)
		{
			foreach (MnemonicRefPoint refPoint in collection)
			{
				List.Add(refPoint);
			}
			// Index of the last entry, or -1 when the list is still empty.
			return List.Count - 1;
		}

		public bool Contains(string szMnemonic)
		{
			foreach (MnemonicRefPoint refPoint in List)
			{
				// Both sides are trimmed, so " AB" matches "AB ".
				if (refPoint.Mnemonic.Trim() == szMnemonic.Trim())
					return true;
			}
			return false;
		}
	}
}
