/*
 * Platform calls into coredll.dll to create child windows, swap a window's procedure through
 * SetWindowLong with GWL_WNDPROC and pass messages on with CallWindowProc. They also position
 * windows, set their text and focus, send messages and allocate local memory. The SendMessage
 * overloads differ only in how wParam and lParam are marshalled: as plain numbers, as pointers, or
 * as ints passed by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace GuiInterop
{
	/// <summary>
	/// Platform calls into the device's coredll.dll used to host and drive native windows.
	/// </summary>
	public class WindowsAPIs
	{
		public const uint WS_CHILD = 0x40000000;
		public const uint WS_VISIBLE = 0x10000000;
		public const int GWL_WNDPROC = -4;
		public const uint WM_DESTROY = 0x0002;

		/// <summary>
		/// The procedure passed to SetWindowLong has this shape. Its parameters are 32-bit, so a
		/// pointer-sized value doesn't fit them in a 64-bit process. The delegate must stay
		/// referenced while the window uses it, or the collector may free it.
		/// </summary>
		public delegate int WindowProcCallback(IntPtr hwnd, uint msg, uint wParam, uint lParam);

		[DllImport("coredll.dll", CharSet=CharSet.Unicode)]
		public static extern IntPtr CreateWindowExW(uint dwExStyle, string lpClassName, string lpWindowName, uint dwStyle,
			int x, int y, int nWidth, int nHeight, IntPtr hWndParent, int hMenu, int hInstance, int lpParam);

		[DllImport("coredll.dll")]
		public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("coredll.dll")]
		public static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, uint wParam, uint lParam);

		[DllImport("coredll.dll")]
		public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

		[DllImport("coredll.dll", CharSet=CharSet.Unicode)]
		public static extern bool SetWindowText(IntPtr hWnd, string lpString);

		[DllImport("coredll.dll")]
		public static extern IntPtr SetFocus(IntPtr hWnd);

		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint msg, uint wParam, IntPtr lParam);

		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Both ints are passed as pointers, so the window can write results into them, as
		/// EM_GETSEL does with the selection start and end.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint msg, ref int wParam, ref int lParam);

		[DllImport("coredll.dll")]
		public static extern IntPtr LocalAlloc(uint uFlags, uint uBytes);

		[DllImport("coredll.dll")]
		public static extern IntPtr LocalFree(IntPtr hMem);
	}
}
