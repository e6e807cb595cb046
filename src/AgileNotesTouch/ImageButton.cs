using System;
using System.Drawing;
using System.Windows.Forms;

namespace AgileNotesTouch
{
	/// <summary>
	/// Toolbar and tool-panel button: paints its Image, and its Text as a caption under it while
	/// ShowCaption is set. Pushed paints it held down, as for a button whose tool panel is open.
	/// </summary>
	public class ImageButton : System.Windows.Forms.Control
	{
		private Image image;
		private bool showCaption = true;
		private bool pushed = false;
		private bool check = false;

		public Image Image
		{
			get { return image; }
			set { image = value; Invalidate(); }
		}

		public bool ShowCaption
		{
			get { return showCaption; }
			set { showCaption = value; Invalidate(); }
		}

		public bool Pushed
		{
			get { return pushed; }
			set { pushed = value; Invalidate(); }
		}

		public bool Checked
		{
			get { return check; }
			set { check = value; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			Rectangle rect = this.ClientRectangle;
			// Held down: darker, framed, and the content one pixel lower and to the right.
			int shift = pushed ? 1 : 0;
			g.Clear(pushed ? ControlPaint.Dark(this.BackColor) : this.BackColor);

			int captionHeight = (showCaption && this.Text.Length > 0) ? this.Font.Height : 0;
			if (image != null)
			{
				g.DrawImage(image, (rect.Width - image.Width) / 2 + shift, (rect.Height - captionHeight - image.Height) / 2 + shift, image.Width, image.Height);
			}
			if (captionHeight > 0)
			{
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				using (Brush brush = new SolidBrush(this.ForeColor))
					g.DrawString(this.Text, this.Font, brush, new RectangleF(shift, rect.Height - captionHeight + shift, rect.Width, captionHeight), format);
			}
			if (pushed)
			{
				rect.Width -= 1;
				rect.Height -= 1;
				g.DrawRectangle(Pens.Black, rect);
			}
			base.OnPaint(pe);
		}
	}
}
