using System;
using System.Drawing;
using System.Windows.Forms;

namespace AgileNotesTouch
{
	/// <summary>
	/// Summary description for ToolPanel.
	/// </summary>
	public class ToolPanel : System.Windows.Forms.Panel
	{		
		/// <summary>
		/// Created once at the first paint's client size and reused, so later resizes keep the
		/// first size.
		/// </summary>
		private Bitmap bmpOffscreen;

		protected override void OnPaint(PaintEventArgs pe)
		{
			try {
			if (bmpOffscreen == null)
			{
				bmpOffscreen = new Bitmap(this.ClientSize.Width,this.ClientSize.Height);
			}
			}
			catch (OutOfMemoryException)
			{
				// On low memory, lets finalizers free native bitmaps before one retry.
				GC.WaitForPendingFinalizers();
				if (bmpOffscreen == null)
				{
					bmpOffscreen = new Bitmap(this.ClientSize.Width,this.ClientSize.Height);
				}
			}

			Graphics gGraphOfSurface = Graphics.FromImage(bmpOffscreen);
			
			gGraphOfSurface.Clear(this.BackColor);
			// workspace

			Rectangle rect = this.ClientRectangle;
			// Shrinks by one pixel so the right and bottom edges of the frame stay inside the
			// panel.
			rect.Width -= 1;
			rect.Height -= 1;
			gGraphOfSurface.DrawRectangle(new Pen(Color.Black), rect);

			pe.Graphics.DrawImage(bmpOffscreen, 0, 0);
			
			base.OnPaint (pe);
		}

		public ToolPanel()
		{
		}
	} //CLASS
}
