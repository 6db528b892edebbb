// Stand-in for the Resco OutlookControls ImageButton (outside code not served by any registry):
// a Windows Forms button that paints its gradient background, border and text and raises Click
// on a mouse click or on Enter/Space while focused. Only the members the StockTaker forms and
// STButton use are here.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Resco.Controls.OutlookControls
{
	/// <summary>
	/// Which way a GradientColor runs from its first colour to its second.
	/// </summary>
	public enum FillDirection
	{
		Vertical,
		TopToBottom,
		LeftToRight,
		ToRight,
		ToLeft,
		BackwardDiagonal
	}

	/// <summary>
	/// Two colours and a direction: the background of an ImageButton.
	/// </summary>
	public class GradientColor
	{
		private Color m_Start;
		private Color m_End;
		private FillDirection m_Direction;

		public GradientColor(Color start, Color end, FillDirection direction)
		{
			m_Start = start;
			m_End = end;
			m_Direction = direction;
		}

		internal Brush CreateBrush(Rectangle rect)
		{
			switch (m_Direction)
			{
				case FillDirection.LeftToRight:
				case FillDirection.ToRight:
					return new LinearGradientBrush(rect, m_Start, m_End, LinearGradientMode.Horizontal);
				case FillDirection.ToLeft:
					return new LinearGradientBrush(rect, m_End, m_Start, LinearGradientMode.Horizontal);
				case FillDirection.BackwardDiagonal:
					return new LinearGradientBrush(rect, m_Start, m_End, LinearGradientMode.BackwardDiagonal);
				default:
					return new LinearGradientBrush(rect, m_Start, m_End, LinearGradientMode.Vertical);
			}
		}
	}

	public class ImageButton : Control, ISupportInitialize
	{
		/// <summary>
		/// How the button is drawn. STButton selects the value 1 (Gradient) by number.
		/// </summary>
		public enum ButtonType
		{
			Opaque = 0,
			Gradient = 1,
			GradientVista = 2,
			RoundedButton = 3,
			ButtonTextOnly = 4,
			WinCE = 5
		}

		private ButtonType m_ButtonStyle = ButtonType.Gradient;
		private Color m_BorderColor = Color.Black;
		private Color m_FocusedColor = Color.Black;
		private Color m_PressedBackColor = SystemColors.Highlight;
		private Color m_PressedBorderColor = Color.Black;
		private GradientColor m_GradientColors = new GradientColor(SystemColors.Control, SystemColors.ControlDark, FillDirection.Vertical);
		private GradientColor m_GradientColorsPressed = new GradientColor(SystemColors.ControlDark, SystemColors.Control, FillDirection.Vertical);
		private Point m_TextLocation = new Point(-1, -1);
		private Size m_VistaButtonInflate = new Size(-2, -2);
		private string m_TextDefault = string.Empty;
		private bool m_Checked;
		private bool m_Pressed;

		public ImageButton()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.StandardClick | ControlStyles.SupportsTransparentBackColor, true);
		}

		public ButtonType ButtonStyle
		{
			get { return m_ButtonStyle; }
			set { m_ButtonStyle = value; this.Invalidate(); }
		}

		public Color BorderColor
		{
			get { return m_BorderColor; }
			set { m_BorderColor = value; this.Invalidate(); }
		}

		public Color FocusedColor
		{
			get { return m_FocusedColor; }
			set { m_FocusedColor = value; this.Invalidate(); }
		}

		public Color PressedBackColor
		{
			get { return m_PressedBackColor; }
			set { m_PressedBackColor = value; this.Invalidate(); }
		}

		public Color PressedBorderColor
		{
			get { return m_PressedBorderColor; }
			set { m_PressedBorderColor = value; this.Invalidate(); }
		}

		public GradientColor GradientColors
		{
			get { return m_GradientColors; }
			set { m_GradientColors = value; this.Invalidate(); }
		}

		public GradientColor GradientColorsPressed
		{
			get { return m_GradientColorsPressed; }
			set { m_GradientColorsPressed = value; this.Invalidate(); }
		}

		/// <summary>
		/// Drawn as pressed while true.
		/// </summary>
		public bool Checked
		{
			get { return m_Checked; }
			set { m_Checked = value; this.Invalidate(); }
		}

		/// <summary>
		/// Where the text's top-left corner goes; (-1, -1) centres it.
		/// </summary>
		public Point TextLocation
		{
			get { return m_TextLocation; }
			set { m_TextLocation = value; this.Invalidate(); }
		}

		/// <summary>
		/// How far the GradientVista fill is inflated (negative: inset) inside the border.
		/// </summary>
		public Size VistaButtonInflate
		{
			get { return m_VistaButtonInflate; }
			set { m_VistaButtonInflate = value; this.Invalidate(); }
		}

		/// <summary>
		/// Where an image would go; no caller gives the button an image, so it is only kept.
		/// </summary>
		public Point ImageLocation { get; set; }

		/// <summary>
		/// Largest size an image would be stretched to; kept like ImageLocation.
		/// </summary>
		public Size MaxStretchImageSize { get; set; }

		/// <summary>
		/// The text the button shows.
		/// </summary>
		public string TextDefault
		{
			get { return m_TextDefault; }
			set { m_TextDefault = value ?? string.Empty; this.Invalidate(); }
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			this.Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				this.Focus();
				m_Pressed = true;
				this.Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_Pressed = false;
			this.Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space)
			{
				e.Handled = true;
				this.OnClick(EventArgs.Empty);
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			return keyData == Keys.Enter || base.IsInputKey(keyData);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			bool pressed = m_Pressed || m_Checked;
			Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
			Color border = pressed ? m_PressedBorderColor : m_BorderColor;

			g.SmoothingMode = SmoothingMode.AntiAlias;
			using (GraphicsPath path = CreateOutline(rect, m_ButtonStyle == ButtonType.RoundedButton ? Math.Min(8, rect.Height / 2) : 0))
			{
				switch (m_ButtonStyle)
				{
					case ButtonType.ButtonTextOnly:
						break;
					case ButtonType.Opaque:
					case ButtonType.WinCE:
						using (Brush back = new SolidBrush(pressed ? m_PressedBackColor : this.BackColor))
						{
							g.FillPath(back, path);
						}
						break;
					case ButtonType.GradientVista:
						Rectangle inner = rect;
						inner.Inflate(m_VistaButtonInflate);
						using (Brush back = new SolidBrush(pressed ? m_PressedBackColor : this.BackColor))
						{
							g.FillPath(back, path);
						}
						if (inner.Width > 0 && inner.Height > 0)
						{
							using (Brush grad = (pressed ? m_GradientColorsPressed : m_GradientColors).CreateBrush(inner))
							{
								g.FillRectangle(grad, inner);
							}
						}
						break;
					default:
						using (Brush grad = (pressed ? m_GradientColorsPressed : m_GradientColors).CreateBrush(new Rectangle(0, 0, this.Width, this.Height)))
						{
							g.FillPath(grad, path);
						}
						break;
				}
				if (m_ButtonStyle != ButtonType.ButtonTextOnly)
				{
					using (Pen pen = new Pen(border))
					{
						g.DrawPath(pen, path);
					}
				}
			}
			g.SmoothingMode = SmoothingMode.Default;

			using (Brush fore = new SolidBrush(this.ForeColor))
			using (StringFormat format = new StringFormat())
			{
				if (m_TextLocation.X < 0 || m_TextLocation.Y < 0)
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					g.DrawString(m_TextDefault, this.Font, fore, new RectangleF(0, 0, this.Width, this.Height), format);
				}
				else
				{
					g.DrawString(m_TextDefault, this.Font, fore, m_TextLocation.X, m_TextLocation.Y);
				}
			}

			if (this.Focused)
			{
				Rectangle focus = new Rectangle(2, 2, this.Width - 5, this.Height - 5);
				using (Pen pen = new Pen(m_FocusedColor))
				{
					pen.DashStyle = DashStyle.Dot;
					g.DrawRectangle(pen, focus);
				}
			}
			base.OnPaint(e);
		}

		private static GraphicsPath CreateOutline(Rectangle rect, int radius)
		{
			GraphicsPath path = new GraphicsPath();
			if (radius <= 0)
			{
				path.AddRectangle(rect);
				return path;
			}
			int d = radius * 2;
			path.AddArc(rect.Left, rect.Top, d, d, 180, 90);
			path.AddArc(rect.Right - d, rect.Top, d, d, 270, 90);
			path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
			path.AddArc(rect.Left, rect.Bottom - d, d, d, 90, 90);
			path.CloseFigure();
			return path;
		}
	}
}
