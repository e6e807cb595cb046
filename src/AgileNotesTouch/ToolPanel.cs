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
		/// Made at the client size of the paint and reused until the panel is resized.
		/// </summary>
		private Bitmap bmpOffscreen;

		protected override void OnPaint(PaintEventArgs pe)
		{
			try {
			if (bmpOffscreen == null || bmpOffscreen.Size != this.ClientSize)
			{
				bmpOffscreen = new Bitmap(this.ClientSize.Width,this.ClientSize.Height);
			}
			}
			catch (OutOfMemoryException)
			{
				// On low memory, lets finalizers free native bitmaps before one retry.
				GC.WaitForPendingFinalizers();
				if (bmpOffscreen == null || bmpOffscreen.Size != this.ClientSize)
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
			gGraphOfSurface.DrawRectangle(Pens.Black, rect);
			gGraphOfSurface.Dispose();

			pe.Graphics.DrawImage(bmpOffscreen, 0, 0);
			
			base.OnPaint (pe);
		}

		public ToolPanel()
		{
		}
	} //CLASS
}
