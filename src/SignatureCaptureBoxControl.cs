/*
 * Captures a hand-drawn signature into a white off-screen bitmap the size of the control and
 * paints that bitmap as the control's surface. Mouse down starts a stroke, and each move while the
 * button is held draws and records a segment from the last point to the new one. Mouse up ends the
 * stroke. When the control's size no longer matches the bitmap, painting builds a blank bitmap and
 * replays the recorded segments onto it. The bitmap can be read back as GIF bytes.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;


public class SignatureCaptureBoxControl : Control
{
	/// <summary>
	/// One recorded segment in client coordinates, kept so strokes can be replayed after the bitmap
	/// is rebuilt.
	/// </summary>
	struct LineToDraw
	{
		public int StartX;
		public int StartY;
		public int EndX;
		public int EndY;
	}

	private Bitmap BackGroundImage;
	/// <summary>
	/// Drawing surface bound to BackGroundImage; LoadBackgroundImage disposes and recreates both
	/// together.
	/// </summary>
	private Graphics GraphicsHandle;
	
	/// <summary>
	/// Holds LineToDraw values in drawing order.
	/// </summary>
	private ArrayList Points = new ArrayList();

	private Pen SignaturePen = new Pen(Color.Black);
	private bool CaptureMouseCoordinates = false;
	private Point LastMouseCoordinates = new Point(0,0);
	
	private string AppPath = "";
	private string ImageFileName = "";
	
	/// <summary>
	/// Set by the first drawn segment and reset by Clear(true); a click with no following move
	/// leaves it false.
	/// </summary>
	private bool hasBeenModified = false;

	public SignatureCaptureBoxControl() : this("", "test.png")
	{
		
	}

	// App path and image filename are not really used anymore
	public SignatureCaptureBoxControl(string ApplicationPath, string BaseImageFileName)
	{
		AppPath = ApplicationPath;
		ImageFileName = BaseImageFileName;
		hasBeenModified = false;
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		LoadBackgroundImageIfInvalid();
		e.Graphics.DrawImage(BackGroundImage, 0, 0);
	}

	/// <summary>
	/// Left empty so the default background fill is skipped, since OnPaint covers the control with
	/// the bitmap.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs e)
	{
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown (e);

		// A repeated press during a stroke keeps the current start point.
		if (CaptureMouseCoordinates)
			return;

		CaptureMouseCoordinates = true;

		LastMouseCoordinates.X = e.X;
		LastMouseCoordinates.Y = e.Y;                                         
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp (e);

		CaptureMouseCoordinates = false;
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove (e);

		if (!CaptureMouseCoordinates)
			return;
		
		LineToDraw LineInfo = new LineToDraw();
		LineInfo.StartX = LastMouseCoordinates.X;
		LineInfo.StartY = LastMouseCoordinates.Y;
		LineInfo.EndX = e.X;
		LineInfo.EndY = e.Y;

		Points.Add(LineInfo);

		// Drawn onto the bitmap; the Invalidate below then copies it to the screen.
		GraphicsHandle.DrawLine(SignaturePen, LineInfo.StartX, LineInfo.StartY, LineInfo.EndX, LineInfo.EndY);

		// The end becomes the next start, so consecutive moves form one connected line.
		LastMouseCoordinates.X = LineInfo.EndX;
		LastMouseCoordinates.Y = LineInfo.EndY;

		hasBeenModified = true;
		this.Invalidate();
	}

	public void DrawSignature()
	{
		if (Points.Count < 1)
			return;

		foreach (LineToDraw Line in Points)
		{
			GraphicsHandle.DrawLine(SignaturePen, Line.StartX, Line.StartY, Line.EndX, Line.EndY);
		}

		this.Invalidate();
	}

	public byte [] GetByteArray()
	{
		MemoryStream ms = new MemoryStream();
		BackGroundImage.Save(ms,System.Drawing.Imaging.ImageFormat.Gif);

		return ms.ToArray();
	}

	public void Save(string FileName)
	{
		byte[] imageBytes = GetByteArray();
	}

	public void Clear(bool ClearCapturedLines)
	{
		// With ClearCapturedLines false the picture is blanked but the segments remain, so a later
		// resize replays them.
		LoadBackgroundImage();
		this.Invalidate();

		if (!ClearCapturedLines)
			return;
		
		Points.Clear();
		hasBeenModified = false;
	}

	// signature exists if the user has drawn a line in the box
	public bool SignatureExists()
	{
		return hasBeenModified;
	}

	private void LoadBackgroundImageIfInvalid()
	{
		// Example: after a resize from 200x100 to 240x100 the widths differ, so a new 240x100
		// bitmap is made and every recorded segment is drawn again.
		if (BackGroundImage == null ||
			BackGroundImage.Width != this.Width || 
			BackGroundImage.Height != this.Height)
		{
			LoadBackgroundImage();
			// the lines drawn so far stay on the new image
			DrawSignature();
		}
	}

	private void LoadBackgroundImage()
	{
		if (GraphicsHandle != null) GraphicsHandle.Dispose();
		if (BackGroundImage != null) BackGroundImage.Dispose();
		BackGroundImage = new Bitmap(this.Width, this.Height);
		GraphicsHandle = Graphics.FromImage(BackGroundImage);

		using (SolidBrush brush = new SolidBrush(Color.White))
			GraphicsHandle.FillRectangle(brush, 0, 0, this.Width, this.Height);
	}

}
