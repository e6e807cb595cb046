using System.IO;

using System.Windows.Forms;

namespace AgileNotesTouch
{
	/// <summary>
	/// Wraps File calls so a path without the RTFEXT extension gets it appended first, e.g. "a"
	/// becomes "a.rtf" while "a.rtf" is left alone.
	/// </summary>
	public sealed class File2
	{
		/// <summary>
		/// The extension forced here; every method below keys on it.
		/// </summary>
		public const string RTFEXT = ".rtf";
		public static bool Exists(string path) 
		{
			string fname = path;
			// The extension is matched ignoring case, so "a.RTF" is left alone.
			if (Path.GetExtension(fname).ToLower() != File2.RTFEXT) fname += File2.RTFEXT;

			return File.Exists(fname);
		}
		public static void Move(string sourceFileName, string destFileName) 
		{
			string sfname = sourceFileName;
			string dfname = destFileName;
			if (Path.GetExtension(sfname).ToLower() != File2.RTFEXT) sfname += File2.RTFEXT;
			if (Path.GetExtension(dfname).ToLower() != File2.RTFEXT) dfname += File2.RTFEXT;

			File.Move(sfname, dfname);
		}
		public static void Copy(string sourceFileName, string destFileName) 
		{
			string sfname = sourceFileName;
			string dfname = destFileName;
			if (Path.GetExtension(sfname).ToLower() != File2.RTFEXT) sfname += File2.RTFEXT;
			if (Path.GetExtension(dfname).ToLower() != File2.RTFEXT) dfname += File2.RTFEXT;

			File.Copy(sfname, dfname);
		}
		/// <summary>
		/// Same as Copy, but lets the target be replaced when overwrite is true.
		/// </summary>
		public static void Copy(string sourceFileName, string destFileName, bool overwrite) 
		{
			string sfname = sourceFileName;
			string dfname = destFileName;
			if (Path.GetExtension(sfname).ToLower() != File2.RTFEXT) sfname += File2.RTFEXT;
			if (Path.GetExtension(dfname).ToLower() != File2.RTFEXT) dfname += File2.RTFEXT;

			File.Copy(sfname, dfname, overwrite);
		}
		public static void Delete(string path)
		{
			string fname = path;
			if (Path.GetExtension(fname).ToLower()!=File2.RTFEXT) fname += File2.RTFEXT;

			File.Delete(fname);
		}
	}
}
