using System;
using System.Windows.Forms;
using System.IO;

namespace AgileNotesTouch
{
	static class Program
	{
		static private FormMain formMain;

		static private string currentFile = string.Empty;
		static private string currentPath = string.Empty;

		
		/// <summary>
		/// Главная точка входа для приложения.
		/// </summary>
		[MTAThread]
		static void Main(string[] args)
		{
			// Must run before the form is created; a second instance exits here.
			OneInstance oneInstance = new OneInstance();
			if (oneInstance.closing)
			{
				oneInstance.Dispose();
				return;
			}
			formMain = new FormMain();
			Application.Run(formMain);	
			// The message window must live as long as the form, to hear a later instance.
			GC.KeepAlive(oneInstance);
		}

		public static FormMain frmMain
		{
			get { return formMain; }
		}

		/// <summary>
		/// Определенный файл для открытия
		/// </summary>
		public static string CurrentFile {
			get {return currentFile;}
			set	
			{
				currentFile = value;
				// Requires formMain to exist, since the label is updated on every set.
				formMain.labelFile.Text = Path.GetFileName(value);
			}
		}
	}
}
