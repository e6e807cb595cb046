/*
 * Creates, or adopts, a native window as a child of this control and subclasses its window
 * procedure. Each message is first raised as MessageReceived. It is then passed to the original
 * procedure, unless a handler cleared Handled and supplied its own ReturnValue. Resizing, text
 * changes and focus of the control are forwarded to the native window.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GuiInterop;

namespace GuiInterop
{
	/// <summary>
	/// WindowHost class. Used to host open-frame windows in a .NET form.
	/// </summary>
	public class WindowHost : System.Windows.Forms.Control
	{
		private IntPtr m_hwnd;
		private IntPtr m_wndprocReal;
		/// <summary>
		/// Held in a field so the delegate stays alive while native code calls through its function
		/// pointer.
		/// </summary>
		private WindowsAPIs.WindowProcCallback m_delegate;
		public event MessageEventHandler MessageReceived;

		public IntPtr NativeHandle
		{
			get { return m_hwnd; }
		}

		/// <summary>
		/// Touching Handle forces this control's window to exist, so it can serve as the parent. A
		/// failed CreateWindowExW is reported as OutOfMemoryException.
		/// </summary>
		public WindowHost(string strClassName, uint wsEx, uint ws)
		{
			Debug.Assert(this.Handle != IntPtr.Zero, "Control should have a handle created by now");

			m_hwnd = WindowsAPIs.CreateWindowExW(
				wsEx, 
				strClassName, null, 
				ws | WindowsAPIs.WS_CHILD | WindowsAPIs.WS_VISIBLE, 
				0, 0, 0, 0, 
				this.Handle, 
				0, 0, 0);
			if (m_hwnd == IntPtr.Zero) 
			{
				Debug.Assert(false, "Class not registered"); 
				throw new OutOfMemoryException();
			}
			
			m_delegate = new WindowsAPIs.WindowProcCallback( WnProc );
			// SetWindowLong returns the previous procedure. It is kept for chaining and for
			// restoring on WM_DESTROY.
			m_wndprocReal = WindowsAPIs.SetWindowLong(m_hwnd, WindowsAPIs.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(m_delegate) );
		}

		public WindowHost(IntPtr hwndNativeControl)
		{
			Debug.Assert(hwndNativeControl != IntPtr.Zero, "Control should have a handle created by now");
			Debug.Assert(this.Handle != IntPtr.Zero, "Control should have a handle created by now");

			m_hwnd = hwndNativeControl;
			
			m_delegate = new WindowsAPIs.WindowProcCallback( WnProc );
			m_wndprocReal = WindowsAPIs.SetWindowLong(m_hwnd, WindowsAPIs.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(m_delegate) );
		}

		private int WnProc(IntPtr hwnd, uint msg, uint wParam, uint lParam)
		{
			int iRet;
			MessageEventArgs e = new MessageEventArgs(hwnd, msg, wParam, lParam);
			
			this.OnMessageReceived(e);
			// The original procedure is restored on WM_DESTROY, whether or not a handler took the
			// message.
			if (msg == WindowsAPIs.WM_DESTROY) {
				WindowsAPIs.SetWindowLong(m_hwnd, WindowsAPIs.GWL_WNDPROC, m_wndprocReal);
			}
			
			// Handled starts true in MessageEventArgs, and true here means "pass on to the
			// original procedure". A handler sets it to false to answer with ReturnValue instead.
			if (e.Handled)
			{
				iRet = WindowsAPIs.CallWindowProc(m_wndprocReal, hwnd, msg, wParam, lParam);
			}
			else
			    iRet = e.ReturnValue;
			
			return iRet;
			}
		

		protected override void OnResize(EventArgs e)
		{
			// Sizes the native window to fill this control's client area, from the origin.
			WindowsAPIs.SetWindowPos(m_hwnd, 0, 0, 0, this.ClientSize.Width, this.ClientSize.Height, 4);
			base.OnResize(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			WindowsAPIs.SetWindowText(m_hwnd, this.Text);
			base.OnTextChanged(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			WindowsAPIs.SetFocus(m_hwnd);
			base.OnGotFocus(e);
		}

		protected void OnMessageReceived(MessageEventArgs e)
		{
			if(this.MessageReceived!=null)
				MessageReceived(this, e);
		}
	}

}
