using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Stock list files, each with the mnemonics it holds.
	/// </summary>
	public class SLFCollection: System.Collections.CollectionBase
	{
		public StockListFile this[int index]
		{
			get{ return (StockListFile)List[index]; }
			set{ List[index] = value; }
		}

		public int Add(StockListFile value)
		{
			return List.Add(value);
		}

		public int Add(SLFCollection collection)
		{
			foreach (StockListFile slf in collection)
			{
				List.Add(slf);
			}
			return List.Count - 1;
		}

		// Index of the stock list file named szFileName, -1 when there is none
		public int IndexOf(string szFileName)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (this[i].FileName == szFileName)
					return i;
			}
			return -1;
		}

		// True when any file holds the mnemonic
		public bool Contains(string szMnemonic)
		{
			foreach (StockListFile slf in List)
			{
				if (slf.MnemonicRefs != null && slf.MnemonicRefs.Contains(szMnemonic))
					return true;
			}
			return false;
		}
	}
}
