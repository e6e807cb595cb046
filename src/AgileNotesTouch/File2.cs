using System.IO;

using System.Windows.Forms;

namespace AgileNotesTouch
{
	/// <summary>
	/// Wraps File calls so a path without the PWIEXT extension gets it appended first, e.g. "a"
	/// becomes "a.rtf" while "a.rtf" is left alone.
	/// </summary>
	public sealed class File2
	{
		/// <summary>
		/// Despite the name, the extension forced here is ".rtf"; every method below keys on it.
		/// </summary>
		public const string PWIEXT = ".rtf";
		public static bool Exists(string path) 
		{
			string fname = path;
			// The extension is matched ignoring case, so "a.RTF" is left alone.
			if (Path.GetExtension(fname).ToLower() != File2.PWIEXT) fname += File2.PWIEXT;

			return File.Exists(fname);
		}
		public static void Move(string sourceFileName, string destFileName) 
		{
			string sfname = sourceFileName;
			string dfname = destFileName;
			if (Path.GetExtension(sfname).ToLower() != File2.PWIEXT) sfname += File2.PWIEXT;
			if (Path.GetExtension(dfname).ToLower() != File2.PWIEXT) dfname += File2.PWIEXT;

			File.Move(sfname, dfname);
		}
		public static void Copy(string sourceFileName, string destFileName) 
		{
			string sfname = sourceFileName;
			string dfname = destFileName;
			if (Path.GetExtension(sfname).ToLower() != File2.PWIEXT) sfname += File2.PWIEXT;
			if (Path.GetExtension(dfname).ToLower() != File2.PWIEXT) dfname += File2.PWIEXT;

			File.Copy(sfname, dfname);
		}
		/// <summary>
		/// Same as Copy, but lets the target be replaced when overwrite is true.
		/// </summary>
		public static void Copy(string sourceFileName, string destFileName, bool overwrite) 
		{
			string sfname = sourceFileName;
			string dfname = destFileName;
			if (Path.GetExtension(sfname).ToLower() != File2.PWIEXT) sfname += File2.PWIEXT;
			if (Path.GetExtension(dfname).ToLower() != File2.PWIEXT) dfname += File2.PWIEXT;

			File.Copy(sfname, dfname, overwrite);
		}
		public static void Delete(string path)
		{
			string fname = path;
			if (Path.GetExtension(fname).ToLower()!=File2.PWIEXT) fname += File2.PWIEXT;

			File.Delete(fname);
		}
	}
}
