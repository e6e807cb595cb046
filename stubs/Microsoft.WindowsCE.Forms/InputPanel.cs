// Stand-in for Microsoft.WindowsCE.Forms.InputPanel (the device's soft keyboard) of the .NET Compact
// Framework, which can't be had on this host: nothing shows; Enabled is set by code alone.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		const int keyboardHeight = 80;
		bool enabled;

		public event EventHandler EnabledChanged;

		/// <summary>
		/// Whether the soft keyboard is up; false at start. A change raises EnabledChanged.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled == value)
					return;
				enabled = value;
				if (EnabledChanged != null)
					EnabledChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The keyboard's rectangle along the bottom of the screen.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				Rectangle screen = Screen.PrimaryScreen.Bounds;
				return new Rectangle(screen.Left, screen.Bottom - keyboardHeight, screen.Width, keyboardHeight);
			}
		}
	}
}
