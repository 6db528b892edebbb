// Stand-in for the Resco AdvancedList control (outside code not served by any registry): a
// Windows Forms list that draws a header row and one row per record of its DataSource (a
// DataTable, read through its DefaultView so that the caller's Sort and RowFilter apply), each
// row laid out by a RowTemplate whose TextCells show the bound column's value, plus rows the
// caller inserts with their own strings. A click selects a row; a scroll bar appears when the
// rows do not fit. Only the members ViewPO uses are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.AdvancedList
{
	/// <summary>
	/// Where a TextCell puts its text inside its rectangle; TopLeft is the default.
	/// </summary>
	public enum Alignment
	{
		TopLeft,
		BottomRight
	}

	/// <summary>
	/// The data column a cell shows.
	/// </summary>
	public class CellSource
	{
		public string ColumnName { get; set; }
	}

	/// <summary>
	/// A text box inside a row template. A width of -1 runs to the next cell on the same line, or
	/// to the row's edge.
	/// </summary>
	public class TextCell
	{
		public TextCell()
		{
			this.CellSource = new CellSource();
			this.Size = new Size(-1, 16);
		}

		public CellSource CellSource { get; private set; }
		public Point Location { get; set; }
		public string Name { get; set; }
		public Size Size { get; set; }
		public Alignment Alignment { get; set; }
	}

	/// <summary>
	/// The layout of one kind of row: its height, background and cells.
	/// </summary>
	public class RowTemplate
	{
		public RowTemplate()
		{
			this.CellTemplates = new List<TextCell>();
			this.Height = 16;
			this.BackColor = Color.Empty;
		}

		public Color BackColor { get; set; }
		public List<TextCell> CellTemplates { get; private set; }
		public int Height { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// The header: the texts shown, cell by cell, in the given template.
	/// </summary>
	public class HeaderRow
	{
		internal int TemplateIndex;
		internal string[] Texts;

		public HeaderRow(int templateIndex, string[] texts)
		{
			this.TemplateIndex = templateIndex;
			this.Texts = texts;
		}
	}

	/// <summary>
	/// One row of the list: drawn with one template, or another while selected. Its cells show
	/// the bound record's columns, or else StringData cell by cell.
	/// </summary>
	public class Row
	{
		internal int TemplateIndex;
		internal int SelectedTemplateIndex;
		internal DataRowView Source;

		public Row(int templateIndex, int selectedTemplateIndex, int fieldCount)
		{
			this.TemplateIndex = templateIndex;
			this.SelectedTemplateIndex = selectedTemplateIndex;
			this.StringData = new string[fieldCount];
		}

		public string[] StringData { get; set; }

		internal string GetText(int cellIndex, TextCell cell)
		{
			string column = cell.CellSource.ColumnName;
			if (this.Source != null && !string.IsNullOrEmpty(column))
			{
				return Convert.ToString(this.Source[column]);
			}
			if (this.StringData != null && cellIndex < this.StringData.Length)
			{
				return this.StringData[cellIndex];
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// The rows shown; any change redraws the list.
	/// </summary>
	public class RowCollection : Collection<Row>
	{
		private AdvancedList m_Owner;

		internal RowCollection(AdvancedList owner)
		{
			m_Owner = owner;
		}

		protected override void InsertItem(int index, Row item)
		{
			base.InsertItem(index, item);
			m_Owner.RowsChanged();
		}

		protected override void SetItem(int index, Row item)
		{
			base.SetItem(index, item);
			m_Owner.RowsChanged();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			m_Owner.RowsChanged();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			m_Owner.RowsChanged();
		}
	}

	public class AdvancedList : Control
	{
		private List<RowTemplate> m_Templates = new List<RowTemplate>();
		private RowCollection m_Rows;
		private HeaderRow m_HeaderRow;
		private bool m_ShowHeader;
		private Color m_GridColor = Color.Gray;
		private object m_DataSource;
		private DataView m_View;
		private int m_Selected = -1;
		private VScrollBar m_Scroll = new VScrollBar();

		public AdvancedList()
		{
			m_Rows = new RowCollection(this);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			m_Scroll.Dock = DockStyle.Right;
			m_Scroll.Visible = false;
			m_Scroll.ValueChanged += delegate { this.Invalidate(); };
			this.Controls.Add(m_Scroll);
		}

		public List<RowTemplate> Templates
		{
			get { return m_Templates; }
		}

		public RowCollection DataRows
		{
			get { return m_Rows; }
		}

		public HeaderRow HeaderRow
		{
			get { return m_HeaderRow; }
			set { m_HeaderRow = value; this.RowsChanged(); }
		}

		public bool ShowHeader
		{
			get { return m_ShowHeader; }
			set { m_ShowHeader = value; this.RowsChanged(); }
		}

		public Color GridColor
		{
			get { return m_GridColor; }
			set { m_GridColor = value; this.Invalidate(); }
		}

		/// <summary>
		/// Template of the rows made from the DataSource's records.
		/// </summary>
		public int TemplateIndex { get; set; }

		/// <summary>
		/// Template of a record's row while it is selected.
		/// </summary>
		public int SelectedTemplateIndex { get; set; }

		/// <summary>
		/// A DataTable (or null). Its DefaultView's records become the rows, and any change of the
		/// view (Sort, RowFilter, edits) rebuilds them.
		/// </summary>
		public object DataSource
		{
			get { return m_DataSource; }
			set
			{
				if (m_View != null)
				{
					m_View.ListChanged -= this.View_ListChanged;
				}
				m_DataSource = value;
				m_View = value is DataTable ? ((DataTable)value).DefaultView : null;
				if (m_View != null)
				{
					m_View.ListChanged += this.View_ListChanged;
				}
				this.LoadRows();
			}
		}

		public void InsertRow(Row row, int index)
		{
			m_Rows.Insert(index, row);
		}

		private void View_ListChanged(object sender, ListChangedEventArgs e)
		{
			this.LoadRows();
		}

		private void LoadRows()
		{
			m_Rows.Clear();
			if (m_View != null)
			{
				foreach (DataRowView record in m_View)
				{
					Row row = new Row(this.TemplateIndex, this.SelectedTemplateIndex, 0);
					row.Source = record;
					m_Rows.Add(row);
				}
			}
		}

		internal void RowsChanged()
		{
			if (m_Selected >= m_Rows.Count)
			{
				m_Selected = -1;
			}
			int total = 0;
			foreach (Row row in m_Rows)
			{
				total += this.TemplateOf(row, false).Height;
			}
			int room = this.ClientSize.Height - this.HeaderHeight;
			if (total > room && room > 0)
			{
				m_Scroll.Value = Math.Min(m_Scroll.Value, total - room);
				m_Scroll.Maximum = total - 1;
				m_Scroll.LargeChange = room;
				m_Scroll.SmallChange = Math.Max(1, total / Math.Max(1, m_Rows.Count));
				m_Scroll.Visible = true;
			}
			else
			{
				m_Scroll.Value = 0;
				m_Scroll.Visible = false;
			}
			this.Invalidate();
		}

		private int HeaderHeight
		{
			get
			{
				if (!m_ShowHeader || m_HeaderRow == null || m_HeaderRow.TemplateIndex >= m_Templates.Count)
				{
					return 0;
				}
				return m_Templates[m_HeaderRow.TemplateIndex].Height;
			}
		}

		private RowTemplate TemplateOf(Row row, bool selected)
		{
			int index = selected ? row.SelectedTemplateIndex : row.TemplateIndex;
			if (index >= 0 && index < m_Templates.Count)
			{
				return m_Templates[index];
			}
			return new RowTemplate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (m_Rows != null)
			{
				this.RowsChanged();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.Focus();
			int top = this.HeaderHeight - m_Scroll.Value;
			if (e.Y < this.HeaderHeight)
			{
				return;
			}
			for (int i = 0; i < m_Rows.Count; i++)
			{
				int height = this.TemplateOf(m_Rows[i], i == m_Selected).Height;
				if (e.Y >= top && e.Y < top + height)
				{
					m_Selected = i;
					this.RowsChanged();
					return;
				}
				top += height;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int width = this.ClientSize.Width - (m_Scroll.Visible ? m_Scroll.Width : 0);
			int header = this.HeaderHeight;
			Color fore = this.Enabled ? this.ForeColor : SystemColors.GrayText;

			if (header > 0)
			{
				RowTemplate template = m_Templates[m_HeaderRow.TemplateIndex];
				string[] texts = m_HeaderRow.Texts ?? new string[0];
				this.DrawRow(g, template, new Rectangle(0, 0, width, header), template.BackColor, fore,
					delegate(int i, TextCell cell) { return i < texts.Length ? texts[i] : string.Empty; });
			}

			g.SetClip(new Rectangle(0, header, width, Math.Max(0, this.ClientSize.Height - header)));
			int top = header - m_Scroll.Value;
			for (int i = 0; i < m_Rows.Count && top < this.ClientSize.Height; i++)
			{
				Row row = m_Rows[i];
				bool selected = i == m_Selected;
				RowTemplate template = this.TemplateOf(row, selected);
				if (top + template.Height > header)
				{
					this.DrawRow(g, template, new Rectangle(0, top, width, template.Height),
						selected ? SystemColors.Highlight : template.BackColor,
						selected ? SystemColors.HighlightText : fore, row.GetText);
				}
				top += template.Height;
			}
			g.ResetClip();
			base.OnPaint(e);
		}

		private delegate string CellText(int cellIndex, TextCell cell);

		private void DrawRow(Graphics g, RowTemplate template, Rectangle rect, Color back, Color fore, CellText text)
		{
			if (!back.IsEmpty)
			{
				using (Brush brush = new SolidBrush(back))
				{
					g.FillRectangle(brush, rect);
				}
			}
			using (Brush brush = new SolidBrush(fore))
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.Trimming = StringTrimming.EllipsisCharacter;
				for (int i = 0; i < template.CellTemplates.Count; i++)
				{
					TextCell cell = template.CellTemplates[i];
					int x = rect.X + cell.Location.X;
					int y = rect.Y + cell.Location.Y;
					int right = rect.Right;
					if (cell.Size.Width >= 0)
					{
						right = x + cell.Size.Width;
					}
					else
					{
						foreach (TextCell other in template.CellTemplates)
						{
							int otherX = rect.X + other.Location.X;
							if (otherX > x && otherX < right && other.Location.Y == cell.Location.Y)
							{
								right = otherX;
							}
						}
					}
					Rectangle box = Rectangle.Intersect(new Rectangle(x, y, right - x, cell.Size.Height), rect);
					format.Alignment = cell.Alignment == Alignment.BottomRight ? StringAlignment.Far : StringAlignment.Near;
					format.LineAlignment = format.Alignment;
					g.DrawString(text(i, cell), this.Font, brush, box, format);
				}
			}
			using (Pen pen = new Pen(m_GridColor))
			{
				g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
			}
		}
	}
}
