/*
 * Stand-in for the Microsoft.WindowsCE.Forms library of the .NET Compact Framework, with only what
 * the program uses: InputPanel (the soft input panel; the forms only create it in their components
 * container, and a PC has its keyboard), MessageWindow (a hidden window whose Hwnd receives messages
 * such as the hot keys that RegisterHKeys registers; built on a NativeWindow) and Message (Msg,
 * WParam).
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : Component
	{
		public InputPanel(IContainer container)
		{
			container.Add(this);
		}
	}

	public struct Message
	{
		private System.Windows.Forms.Message message;

		internal Message(System.Windows.Forms.Message message)
		{
			this.message = message;
		}

		internal System.Windows.Forms.Message WindowsMessage
		{
			get { return message; }
		}

		public int Msg
		{
			get { return message.Msg; }
		}

		public IntPtr WParam
		{
			get { return message.WParam; }
		}
	}

	public class MessageWindow
	{
		private Window window;

		public MessageWindow()
		{
			new Window(this);
		}

		public IntPtr Hwnd
		{
			get { return window.Handle; }
		}

		protected virtual void WndProc(ref Message m)
		{
			System.Windows.Forms.Message message = m.WindowsMessage;
			window.DefaultWndProc(ref message);
			m = new Message(message);
		}

		private sealed class Window : NativeWindow
		{
			private readonly MessageWindow owner;

			public Window(MessageWindow owner)
			{
				this.owner = owner;
				owner.window = this;
				CreateParams cp = new CreateParams();
				cp.Caption = string.Empty;
				CreateHandle(cp);
			}

			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				Message message = new Message(m);
				owner.WndProc(ref message);
				m = message.WindowsMessage;
			}

			public void DefaultWndProc(ref System.Windows.Forms.Message m)
			{
				DefWndProc(ref m);
			}
		}
	}
}
