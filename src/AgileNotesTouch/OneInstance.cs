using System;
using System.Reflection; // to get Assembly name
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace AgileNotesTouch
{
	/// <summary>
	/// Summary description for OneInstance.
	/// </summary>
	public class OneInstance : Microsoft.WindowsCE.Forms.MessageWindow
	{
		const int ERROR_ALREADY_EXISTS = 183;
		const string applicationName = "AgileNotesTouch";
		int ourActivateMessage;
		/// <summary>
		/// Broadcast handle: the posted message reaches all top-level windows.
		/// </summary>
		IntPtr HWND_BROADCAST = (IntPtr) 0xffff;

		[DllImport("CoreDll.Dll")]
		private static extern int RegisterWindowMessage(string lpString);

		[DllImport("CoreDll.dll")]
		static extern int GetLastError();

		[DllImport("CoreDll.dll", EntryPoint="CreateMutexW")]
		static extern int CreateMutex(IntPtr  lpMutexAttributes, bool InitialOwner, string MutexName);

		/// <summary>
		/// A mutex with this name from an earlier instance makes CreateMutex succeed with
		/// ERROR_ALREADY_EXISTS as the last error.
		/// </summary>
		bool IsInstanceRunning()
		{
			if (CreateMutex(IntPtr.Zero, true, applicationName) != 0) 
			{
				if (GetLastError() == ERROR_ALREADY_EXISTS) 
				{
					return true;
				}    
			}
			return false;
		}

		/// <summary>
		/// Set when an earlier instance runs; Main then returns before it makes the form.
		/// </summary>
		public bool closing = false;

		void ActivateInstance()
		{
			if (IsInstanceRunning() == true)
			{
				// Posts the registered message so the running instance can react; Main then quits
				// this one, as no message loop runs yet for Exit to end.
				closing = true;
				Microsoft.WindowsCE.Forms.Message m = Microsoft.WindowsCE.Forms.Message.Create(HWND_BROADCAST, ourActivateMessage, IntPtr.Zero, IntPtr.Zero);
				Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref m);
				Application.Exit();
			}
		}


		public OneInstance()
		{
			string s = Assembly.GetExecutingAssembly().GetName().Name;
			// Both instances register the same assembly name and so get the same message number.
			ourActivateMessage = RegisterWindowMessage(s);
			ActivateInstance();
		}


		protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg)
		{
			// A closing instance also gets its own broadcast, and leaves it alone.
			if (msg.Msg == ourActivateMessage && !closing) 
			{
				MessageBox.Show("Got it!");
			}
			base.WndProc (ref msg);
		}

	}
}
