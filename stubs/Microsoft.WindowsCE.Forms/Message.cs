// Stand-in for Microsoft.WindowsCE.Forms.Message of the .NET Compact Framework, which can't be had on this host.
using System;

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>
	/// A window message: the window, its number, its two parameters and the answer.
	/// </summary>
	public struct Message
	{
		public IntPtr HWnd;
		public int Msg;
		public IntPtr WParam;
		public IntPtr LParam;
		public IntPtr Result;

		public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			Message m = new Message();
			m.HWnd = hWnd;
			m.Msg = msg;
			m.WParam = wparam;
			m.LParam = lparam;
			return m;
		}
	}
}
