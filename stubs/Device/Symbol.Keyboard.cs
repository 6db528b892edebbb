/*
 * Stand-in for the Symbol.Keyboard device library (the Motorola/Symbol hand-held's keypad), with
 * only what SymbolKeyboardController uses: KeyPad, SetKeyState and Dispose. The keypad's state
 * (e.g. 0x8010, ALT locked, that AuthForm, SelectItemForm, QuantityForm and the detail forms ask
 * for through the controller; 0x1, unlocked) is kept here; a PC keyboard has no such lock to set.
 */
using System;

namespace Symbol.Keyboard
{
	public class KeyPad : IDisposable
	{
		private int keyState;

		public void SetKeyState(int keyState, int unused, bool notify)
		{
			this.keyState = keyState;
		}

		public void Dispose()
		{
		}
	}
}
