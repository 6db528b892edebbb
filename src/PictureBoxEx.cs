/*
 * A signature pad control that records stylus strokes as black lines on a white off-screen bitmap
 * and repaints the control from it. Mouse down starts a stroke, each move draws a segment from the
 * last point, and mouse up ends it. GetBits has the control paint itself and copies the screen
 * pixels into a 1-bit DIB section. GetByteArray and SaveImage put a file header, an info header
 * and a two-entry palette in front of those bits, giving monochrome bitmap data either in memory
 * or on disk.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Win32;

namespace StockTaker
{
	/// <summary>
	/// Summary description for PictureBoxEx.
	/// </summary>
	public class PictureBoxEx : Control
	{
		#region Variables

		public const int SRCCOPY = 0x00CC0020;
		private const int WM_PAINT = 0x000F;

		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern IntPtr DeleteObject(IntPtr hObject);
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern int DeleteDC(IntPtr hdc);
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern IntPtr CreateDIBSection(IntPtr hdc, byte[] hdr, 
			uint colors, ref IntPtr pBits, IntPtr hFile, uint offset);
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

		/// <summary>
		/// Set by the first mouse down and never cleared by Clear, so callers reset it through
		/// SignatureExists.
		/// </summary>
		private bool m_fSigCreated;
		private Bitmap bmp;
		private Graphics gr;
		private Pen pen;
		private int lineWidth;
		/// <summary>
		/// Row stride times height. For the default 232×120 size this is 32 × 120 = 3840.
		/// </summary>
		private int bitsSize; // bmp size in bytes
		/// <summary>
		/// True only between mouse down and mouse up; it gates drawing in OnMouseMove.
		/// </summary>
		private bool _clicked;
		private int lastX, lastY;
		#endregion

		public bool SignatureExists
		{
			get { return m_fSigCreated; }
			set { m_fSigCreated = value; }
		}

		#region Constructors
		public PictureBoxEx()
		{
			m_fSigCreated = false;
			Size = new Size(232, 120);
			this.bmp = new Bitmap(Width, Height);
			this.gr  = Graphics.FromImage(bmp);
            this.pen = new Pen(System.Drawing.Color.Black);
			this.Clear();
			// Stride of a 1-bit row in bytes. For width 232: 232 >> 3 = 29, plus 4 = 33, and & ~3
			// = 32.
			this.lineWidth = (((bmp.Width >> 3) + 4) & ~3);
			this.bitsSize  = lineWidth * bmp.Height;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			this.bmp.Dispose();
			this.gr.Dispose();
			this.pen.Dispose();
		}
		
		#region Methods
		public void Clear()
		{
			Brush bsh = new SolidBrush(System.Drawing.Color.White);
			gr.FillRectangle(bsh, ClientRectangle);
			bsh.Dispose();
            this.Invalidate();
		}
		/// <summary>
		/// Takes mouse capture briefly so that GetCapture returns this control's window handle,
		/// then releases it.
		/// </summary>
		private IntPtr GetHwnd()
		{
			base.Capture = true;
			IntPtr hWnd = OpenNETCF.Win32.Win32Window.GetCapture();
			base.Capture = false;
			return hWnd;
		}
		public byte[] GetBits()
		{
			// The DIB section must be selected into the memory DC before BitBlt. Its pixels are
			// then read through pBits and the GDI objects are released afterwards.
			var hWnd = GetHwnd();
			var hdc = GetDC(hWnd);
			var dc = CreateCompatibleDC(hdc);
			var bi = GetInfoHeader();
			var pBits = System.IntPtr.Zero;
			var sigBmp = CreateDIBSection(hdc, bi.Data, 0, ref pBits, System.IntPtr.Zero, 0);
			var hOld = SelectObject(dc, sigBmp);

			// To Paint onto the selected bitmap, we must capture the HWND first
			OpenNETCF.Win32.Win32Window.SendMessage(GetHwnd(), WM_PAINT, 0, 0);

			BitBlt(dc, 0, 0, bmp.Width, bmp.Height, hdc, 0, 0, SRCCOPY);
			var res = new byte[bitsSize];
			System.Runtime.InteropServices.Marshal.Copy(pBits, res, 0, res.Length);

			SelectObject(dc, hOld);
			DeleteObject(sigBmp);
			DeleteDC(dc);
			ReleaseDC(hWnd, hdc);
			return res;
		}
		/// <summary>
		/// Describes a single-plane 1-bit image with the same width and height as the drawing
		/// bitmap, and is shared by GetBits and both writers.
		/// </summary>
		private BitmapInfoHeader GetInfoHeader()
		{
			BitmapInfoHeader bi = new BitmapInfoHeader();
			bi.Size     = bi.Data.Length;
			bi.BitCount = (short) 1;
			bi.Planes   = (short) 1;
			bi.Width    = bmp.Width;
			bi.Height   = bmp.Height;
			return bi;
		}
		/// <summary>
		/// Two four-byte colour entries, written right after the info header.
		/// </summary>
		private static readonly byte[] k_Palet = new byte[] 
		{
			0x00, 0x00, 0x00, 0x00,
			0xff, 0xff, 0xff, 0x00
		};
		public byte[] GetByteArray()
		{
			var bytes = new ArrayList();
			var bfh = new BitmapFileHeader();
			var bih = GetInfoHeader();

			// Bitmap file signature. OffBits is the pixel offset after both headers and the
			// palette.
			bfh.Type    = 0x4D42;
			bfh.Size    = bih.Data.Length + bfh.Data.Length + k_Palet.Length + bitsSize; 
			bfh.OffBits = 62;
			bytes.AddRange(bfh.Data);
			bytes.AddRange(bih.Data);
			bytes.AddRange(k_Palet);
			bytes.AddRange(GetBits());
			return (byte[]) bytes.ToArray(typeof(byte));
		}
		/// <summary>
		/// Writes the same layout as GetByteArray. FileMode.Create overwrites an existing file.
		/// </summary>
		public void SaveImage(string file)
		{
			var bfh = new BitmapFileHeader();
			var bih = GetInfoHeader();

			bfh.Type    = 0x4D42;
			bfh.Size    = bih.Data.Length + bfh.Data.Length + k_Palet.Length + bitsSize; 
			bfh.OffBits = 62;
			var bits = GetBits();
			using (var fs = new System.IO.FileStream(file, System.IO.FileMode.Create))
			{
				fs.Write(bfh.Data, 0, bfh.Data.Length);
				fs.Write(bih.Data, 0, bih.Data.Length);
				fs.Write(k_Palet , 0, k_Palet .Length);
				fs.Write(bits     , 0, bits     .Length);
			}
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// Left empty because OnPaint covers the whole control with the bitmap, so no erase is
		/// needed.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) 
		{
			// do nothing
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(this.bmp, 0, 0);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_clicked)
			{
				// Joins the previous point to the current one, so a fast stroke still draws as a
				// connected line.
				this.gr.DrawLine(this.pen, this.lastX, this.lastY, e.X, e.Y);
				this.Invalidate();

				this.lastX = e.X;
				this.lastY = e.Y;
			}
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.lastX = e.X;
			this.lastY = e.Y;
			_clicked = true;
			m_fSigCreated = true;
			
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_clicked = false;
		}
		#endregion
	}
}
