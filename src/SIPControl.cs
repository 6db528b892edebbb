/*
 * Implements an on-screen keypad. ButtonRow lays out a row of KeyButton rectangles from an array
 * of captions, and SIPControl paints the rows, tracks presses with the mouse and raises
 * ButtonClick with the pressed key. A press inverts the key's colours at once by drawing straight
 * onto the control, and the release restores them and fires the event. Rows recompute their layout
 * when the control gets a parent or when SIPControl.Refresh is called.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace StockTaker
{
    public class ButtonClickEventArgs : EventArgs
    {
        private KeyButton button;

        public ButtonClickEventArgs(KeyButton button)
        {
            this.button = button;
        }

        public KeyButton Button
        {
            get { return button; }
        }
    }

    public class SIPControl : Control
    {
        ButtonClickEventHandler buttonClick;
        /// <summary>
        /// Add and remove are synchronized, which locks on the control instance, so handlers can be
        /// attached or detached from several threads.
        /// </summary>
        public event ButtonClickEventHandler ButtonClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { buttonClick += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { buttonClick -= value; }
        }

        Pen blackPen;
        Graphics gxOff;
        Bitmap bmpOff;
        ArrayList buttonArray;
        ArrayList rows;
        KeyButton activeButton;

        public SIPControl()
        {
            Font = new Font("Tahoma", 10.0F, FontStyle.Bold);
            Font = Font;
            blackPen = new Pen(Color.Black);
            // initialize colors to their SystemColors equivalents
            buttonArray = new ArrayList();
            rows = new ArrayList();
            BackColor = SystemColors.Control;
            ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Every entry must be a ButtonRow, because painting and hit testing cast each entry to
        /// that type.
        /// </summary>
        public ArrayList Rows
        {
            get { return rows; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            gxOff = e.Graphics;

            // Each paint clears to white and redraws every key: selected keys in white on black,
            // others in the control's colours.
            gxOff.Clear(Color.White);
            foreach (ButtonRow r in rows)
            {
                foreach (KeyButton b in r.Buttons)
                {
                    if (!b.Selected)
                        DrawButton(b.Text, gxOff, b.Bounds, ForeColor, BackColor);
                    else
                        DrawButton(b.Text, gxOff, b.Bounds, Color.White, Color.Black);
                }
            }
        }

        /// <summary>
        /// Left empty because OnPaint clears the whole surface itself; skipping the background
        /// erase avoids a flash between erase and redraw.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing	
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // activeButton is set on every press, to null when the press misses all keys, so a
            // release after a miss raises nothing.
            activeButton = HitTest(e.X, e.Y);
            if (activeButton != null)
            {
                activeButton.Selected = true;
                // Only the pressed key is redrawn, through a short-lived Graphics, instead of
                // invalidating the whole control.
                using (Graphics gx = CreateGraphics())
                {
                    DrawButton(activeButton.Text, gx, activeButton.Bounds, Color.White, Color.Black);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (activeButton != null)
            {
                activeButton.Selected = false;
                using (Graphics gx = CreateGraphics())
                {
                    DrawButton(activeButton.Text, gx, activeButton.Bounds, ForeColor, BackColor);
                }
            }
            // The click goes to the key pressed at mouse-down, even when the release happens
            // outside that key.
            if (activeButton != null)
                OnButtonClick(this, new ButtonClickEventArgs(activeButton));
        }

        protected override void OnResize(EventArgs e)
        {
            // A Bitmap cannot have a zero dimension, so the buffer is rebuilt only when both sizes
            // are positive, with the previous one disposed first.
            if (this.Width > 0 && this.Height > 0)
            {
                if (gxOff != null) gxOff.Dispose();
                if (bmpOff != null) bmpOff.Dispose();
                bmpOff = new Bitmap(this.Width, this.Height);
                gxOff = Graphics.FromImage(bmpOff);
            }
            base.OnResize(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Rows reposition their buttons once the control is placed in a parent.
            if (Parent != null)
            {
                foreach (ButtonRow r in rows)
                {
                    r.InitButtons();
                }
            }
        }

        /// <summary>
        /// Declared with new, so the rows are laid out again only when this is called through an
        /// SIPControl reference; a call through Control skips that step.
        /// </summary>
        public new void Refresh()
        {
            foreach (ButtonRow r in rows)
            {
                r.InitButtons();
            }
            base.Refresh();
        }

        protected virtual void OnButtonClick(object sender, ButtonClickEventArgs e)
        {
            //Invoke delegates
            if (buttonClick != null)
            {
                buttonClick(sender, e);
            }
        }

        private KeyButton HitTest(int X, int Y)
        {
            KeyButton hitButton = null;
            foreach (ButtonRow r in rows)
            {
                foreach (KeyButton b in r.Buttons)
                {
                    // Every key is checked and the last match wins, so where bounds overlap the
                    // later key in the later row is returned.
                    if (b.Bounds.Contains(X, Y))
                        hitButton = b;
                }
            }
            return hitButton;
        }

        private void DrawButton(string text, Graphics gx, Rectangle rc, Color foreColor, Color backColor)
        {
            Brush backBrush = new SolidBrush(backColor);
            Brush foreBrush = new SolidBrush(foreColor);
            gx.FillRectangle(backBrush, rc);
            SizeF size = gx.MeasureString(text, Font);
            // Centres the text. The cast applies before the division: a 40-pixel key with
            // 25.6-pixel text gives (int)14.4 = 14, halved to 7.
            int x = rc.Left + (int)(rc.Width - size.Width) / 2;
            int y = rc.Top + (int)(rc.Height - size.Height) / 2;
            gx.DrawString(text, Font, foreBrush, x, y);
            gx.DrawRectangle(blackPen, rc);
            backBrush.Dispose();
            foreBrush.Dispose();
        }
    }

    public class ButtonRow
    {
        /// <summary>
        /// Chains to the four-argument constructor, which lays buttons out with space 1. The given
        /// space is stored afterwards and is used the next time InitButtons repositions the
        /// existing buttons.
        /// </summary>
        public ButtonRow(string[] data, int left, int top, int space, int scale) : this(data, left, top, scale)
        {
            this.space = space;
            this.scale = scale;
        }


        private int left, top;
        private string[] data;
        private ArrayList buttons;
        private int buttonWidth, buttonHeight, space;
        /// <summary>
        /// Multiplier for button size and spacing; every constructor overwrites this default.
        /// </summary>
        private int scale = 2;

        public ButtonRow(string[] data, int left, int top, int scale)
        {
            buttons = new ArrayList();
            this.scale = scale;
            this.data = data;
            this.left = left;
            this.top = top;
            // Base key size and gap before scaling; at scale 2 each key is 40 by 40 pixels with a
            // 2-pixel gap.
            buttonWidth = 20;
            buttonHeight = 20;
            space = 1;
            InitButtons();
        }

        /// <summary>
        /// Grows the caption array by one, copying the old entries, then rebuilds every button,
        /// which also discards any Selected state.
        /// </summary>
        public void Add(string text)
        {
            string[] tempData = new string[data.Length + 1];
            Array.Copy(data, 0, tempData, 0, data.Length);
            tempData[data.Length] = text;
            data = null;
            data = tempData;
            buttons.Clear();
            InitButtons();
        }

        /// <summary>
        /// With no buttons, builds one per caption from left to right; with left 0, width 20, space
        /// 1 and scale 2, keys start at x 0, 42 and 84. With buttons already present, it only moves
        /// them and keeps each button's size. Changes to Left or Top show up here, but a new Data
        /// array does not until the list is cleared.
        /// </summary>
        internal void InitButtons()
        {
            int x = left, y = top;
            if (data != null)
            {
                if (buttons.Count == 0)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        Rectangle rc = new Rectangle(x, y, (buttonWidth * scale), (buttonHeight * scale));
                        KeyButton b = new KeyButton((data[i]).ToString(), rc, i);
                        x += (buttonWidth * scale) + (space * scale);
                        buttons.Add(b);
                    }
                }
                else
                {
                    foreach (KeyButton b in buttons)
                    {
                        b.Bounds = new Rectangle(x, y, b.Width, b.Height);
                        x += b.Width + (space * scale);
                    }
                }
            }
        }

        /// <summary>
        /// Changing the spacing clears and rebuilds every button from the captions; setting the
        /// same value does nothing. ButtonWidth and ButtonHeight behave the same way.
        /// </summary>
        public int Space
        {
            get { return space; }
            set
            {
                if (space != value)
                {
                    space = value;
                    buttons.Clear();
                    InitButtons();
                }
            }
        }

        public int ButtonWidth
        {
            get { return buttonWidth; }
            set
            {
                if (buttonWidth != value)
                {
                    buttonWidth = value;
                    buttons.Clear();
                    InitButtons();
                }
            }
        }

        public int ButtonHeight
        {
            get { return buttonHeight; }
            set
            {
                if (buttonHeight != value)
                {
                    buttonHeight = value;
                    buttons.Clear();
                    InitButtons();
                }
            }
        }
        public ArrayList Buttons
        {
            get { return buttons; }
        }

        public string[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Top
        {
            get { return top; }
            set { top = value; }
        }

    }

    public class KeyButton
    {

        private Rectangle bounds;
        private bool selected;
        private string text;
        private int left, top, width, height;
        private int index;

        public KeyButton(string text, Rectangle rc, int index)
        {
            selected = false;
            // Assigning through Bounds fills left, top, width and height; an empty rectangle
            // leaves all four at zero.
            Bounds = rc;
            this.text = text;
            this.index = index;
        }

        /// <summary>
        /// The key's position within its row, taken from the caption order when the row builds it.
        /// </summary>
        public int Index
        {
            get { return index; }
        }


        public int Top
        {
            get { return top; }
            set { top = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// The getter builds a new rectangle from the separate fields, so changes made through
        /// Left, Top, Width or Height show up here. The setter ignores Rectangle.Empty and keeps
        /// the previous position and size.
        /// </summary>
        public Rectangle Bounds
        {
            get { return new Rectangle(left, top, width, height); }
            set
            {
                bounds = value;
                if (bounds != Rectangle.Empty)
                {
                    left = bounds.Left;
                    top = bounds.Top;
                    width = bounds.Width;
                    height = bounds.Height;
                }
            }
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }
    }
}
