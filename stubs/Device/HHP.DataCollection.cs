/*
 * Stand-in for the HHP.DataCollection device library (an older Dolphin decoder control). The program
 * only names its DecodeBase.DecodeEventArgs in a handler that nothing attaches
 * (AdditionalTransInfoForm.decodeControl1_DecodeEvent), reading DecodeResults.pchMessage; that is
 * all there is here.
 */
using System;

namespace HHP.DataCollection.Decoding
{
	public class DecodeBase
	{
		public class DecodeEventArgs : EventArgs
		{
			public DecodeResults DecodeResults;
		}
	}

	public class DecodeResults
	{
		public string pchMessage;
	}
}
