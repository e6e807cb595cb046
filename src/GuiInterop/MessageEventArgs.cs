using System;

namespace GuiInterop
{
	/// <summary>
	/// Event handler delegate type for handling messages.
	/// </summary>
	public delegate void MessageEventHandler(object sender, MessageEventArgs e);

	/// <summary>
	/// Summary description for MessageEventArgs.
	/// </summary>
	public class MessageEventArgs : System.EventArgs
	{
		private IntPtr    m_hwnd;
		private uint      m_msg;
		private uint      m_wParam;
		private uint      m_lParam;
		private bool      m_fHandled;
		private int       m_ret;
		
		/// <summary>
		/// The constructor 
		/// </summary>
		/// <param name="hwnd">HWND of the Window for which the message was generated.</param>
		/// <param name="msg">The Windows message.</param>
		/// <param name="wParam">Windows message-specific parameter.</param>
		/// <param name="lParam">Windows message-specific parameter.</param>
		public MessageEventArgs(IntPtr hwnd, uint msg, uint wParam, uint lParam)
		{
			m_hwnd = hwnd;
			m_msg = msg;
			m_wParam = wParam;
			m_lParam = lParam;
			// Starts true, meaning the original window procedure still runs; handlers clear it to
			// take over the message.
			m_fHandled = true;
		}
		
		/// <summary>
		/// Get the HWND of the window for which the message was generated.
		/// </summary>
		public IntPtr Hwnd 
		{
			get{return m_hwnd;}
		}

		/// <summary>
		/// Get the Windows message.
		/// </summary>
		public uint Msg 
		{
			get{return m_msg;}
		}

		/// <summary>
		/// Get Windows message-specific parameter.
		/// </summary>
		public uint wParam 
		{
			get{return m_wParam;}
		}

		/// <summary>
		/// Get Windows message-specific parameter.
		/// </summary>
		public uint lParam 
		{
			get{return m_lParam;}
		}

		/// <summary>
		/// Return whether the message has been handled.
		/// </summary>
		public bool Handled
		{
			get{return m_fHandled;}
			set{m_fHandled = value;}
		}
		/// <summary>
		/// Return the return value for a handled message.
		/// </summary>
		public int ReturnValue
		{
			// Used only when Handled has been set to false.
			get{return m_ret;}
			set{m_ret = value;}
		}
	}
}
