/*
 * Stand-in for the OpenNETCF Smart Device Framework, with only what the program uses:
 * - Threading.NamedMutex (MainForm.Main detects a second start with it). Under Mono a named
 *   System.Threading.Mutex is shared between processes only with MONO_ENABLE_SHM, so the named
 *   mutex is an exclusive lock (fcntl, through FileStream.Lock) on the file /tmp/<name>.mutex
 *   (the temp folder, TMPDIR): it exists while a process holds that lock. Like an OS handle the
 *   program never closes (Main holds it in a static field), the lock is held until the process ends.
 * - Windows.Forms: two forms import the namespace and use nothing from it.
 * - Win32.Win32Window (GetCapture, SendMessage) and Win32.BitmapInfoHeader / BitmapFileHeader
 *   (the bitmap headers laid out as in a .bmp file), used by PictureBoxEx.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace OpenNETCF.Threading
{
	public class NamedMutex
	{
		// The locks this process holds, kept for its lifetime.
		private static readonly Dictionary<string, FileStream> held = new Dictionary<string, FileStream>();

		public NamedMutex(bool initiallyOwned, string name, out bool createdNew)
		{
			lock (held)
			{
				if (held.ContainsKey(name))
				{
					createdNew = false;
					return;
				}

				FileStream file = new FileStream(Path.Combine(Path.GetTempPath(), name + ".mutex"),
					FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				try
				{
					file.Lock(0, 1);
				}
				catch (IOException)
				{
					// Another process holds it: the mutex already exists.
					file.Dispose();
					createdNew = false;
					return;
				}
				held.Add(name, file);
				createdNew = true;
			}
		}
	}
}

namespace OpenNETCF.Windows.Forms
{
}

namespace OpenNETCF.Win32
{
	public static class Win32Window
	{
		/// <summary>
		/// The handle of the control that has the mouse captured, or IntPtr.Zero.
		/// </summary>
		public static IntPtr GetCapture()
		{
			foreach (Form form in Application.OpenForms)
			{
				Control captured = FindCapture(form);
				if (captured != null)
					return captured.Handle;
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Hands the message straight to the window procedure of the control with that handle.
		/// </summary>
		public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return 0;

			System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(hWnd, msg, (IntPtr) wParam, (IntPtr) lParam);
			object[] args = new object[] { m };
			typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
			return ((System.Windows.Forms.Message) args[0]).Result.ToInt32();
		}

		private static Control FindCapture(Control control)
		{
			if (control.Capture)
				return control;
			foreach (Control child in control.Controls)
			{
				Control captured = FindCapture(child);
				if (captured != null)
					return captured;
			}
			return null;
		}
	}

	/// <summary>
	/// A BITMAPINFOHEADER (40 bytes) kept in Data.
	/// </summary>
	public class BitmapInfoHeader
	{
		private readonly byte[] data = new byte[40];

		public byte[] Data
		{
			get { return data; }
		}

		public int Size
		{
			get { return BitConverter.ToInt32(data, 0); }
			set { BitConverter.GetBytes(value).CopyTo(data, 0); }
		}

		public int Width
		{
			get { return BitConverter.ToInt32(data, 4); }
			set { BitConverter.GetBytes(value).CopyTo(data, 4); }
		}

		public int Height
		{
			get { return BitConverter.ToInt32(data, 8); }
			set { BitConverter.GetBytes(value).CopyTo(data, 8); }
		}

		public short Planes
		{
			get { return BitConverter.ToInt16(data, 12); }
			set { BitConverter.GetBytes(value).CopyTo(data, 12); }
		}

		public short BitCount
		{
			get { return BitConverter.ToInt16(data, 14); }
			set { BitConverter.GetBytes(value).CopyTo(data, 14); }
		}
	}

	/// <summary>
	/// A BITMAPFILEHEADER (14 bytes) kept in Data.
	/// </summary>
	public class BitmapFileHeader
	{
		private readonly byte[] data = new byte[14];

		public byte[] Data
		{
			get { return data; }
		}

		public short Type
		{
			get { return BitConverter.ToInt16(data, 0); }
			set { BitConverter.GetBytes(value).CopyTo(data, 0); }
		}

		public int Size
		{
			get { return BitConverter.ToInt32(data, 2); }
			set { BitConverter.GetBytes(value).CopyTo(data, 2); }
		}

		public int OffBits
		{
			get { return BitConverter.ToInt32(data, 10); }
			set { BitConverter.GetBytes(value).CopyTo(data, 10); }
		}
	}
}
