/*
 * Tests the main form's file browser end to end: each test makes a temporary home folder on disk,
 * opens a MainScreen on it, and drives browsing, opening notes, paste, new folder, rename, delete
 * and set-home through the form's own button and list handlers. A Dialogs scope answers the modal
 * boxes that a step opens, in order, and its Seen list lets a test check which messages appeared.
 * Every MainScreen overwrites the stored DefaultRootFolder setting before building its form, so
 * that setting is the state the tests share. Two tests call FileListExplorer and File2 directly,
 * with no form.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgileNotesTouch.Tests
{
	/// <summary>
	/// The file manager screen, driven through FormMain's own buttons.
	/// </summary>
	public class FileManagerTests
	{
		[Fact]
		public void FillListShowsParentThenFoldersThenNotesEachSortedIgnoringCase()
		{
			// Temp.Folder ends with the separator, so plain concatenation below gives child paths.
			string folder = Temp.Folder();
			foreach (string name in new[] { "b", "A", "c" })
				Directory.CreateDirectory(folder + name);
			// The .doc file is expected to be left out of the list, while the .txt, .pwi and .rtf
			// notes all show.
			foreach (string name in new[] { "z.txt", "Y.pwi", "x.rtf", "skip.doc" })
				File.WriteAllText(folder + name, "");
			using (FileListExplorer files = new FileListExplorer())
			{
				files.path = folder;
				files.FillList();
				// Folders sort case-insensitively as A, b, c and notes as x.rtf, Y.pwi, z.txt,
				// with ".." first because this folder has a parent.
				Assert.Equal(new[] { "..", "A", "b", "c", "x.rtf", "Y.pwi", "z.txt" }, Temp.Names(files));
			}
			Directory.Delete(folder, true);
		}

		[Fact]
		public void StartsAtTheRootWhenNoHomeIsSetAndClimbsBackToIt()
		{
			// An empty home means no stored home, so the form falls back to the filesystem root
			// and writes "/" back as the setting.
			using (MainScreen screen = new MainScreen(""))
			{
				Assert.Equal("/", screen.Files.path);
				Assert.Equal("/", new Settings().GetSetting("DefaultRootFolder", ""));
				// The root has no parent entry.
				Assert.DoesNotContain("..", screen.Listed);
				screen.Activate("tmp");
				Assert.Equal("/tmp/", screen.Files.path);
				// Climbing from /tmp/ returns to the root and keeps its trailing slash.
				screen.Activate("..");
				Assert.Equal("/", screen.Files.path);
				Assert.Contains("tmp", screen.Listed);
			}
		}

		[Fact]
		public void BrowsingEntersFoldersClimbsAndOpensNotesAskingToSaveEdits()
		{
			using (MainScreen screen = new MainScreen())
			{
				Directory.CreateDirectory(screen.Home + "sub");
				File.WriteAllText(screen.Home + "sub/a.txt", "alpha");
				File.WriteAllText(screen.Home + "sub/b.txt", "beta");
				screen.Click("btnHome");
				screen.Activate("sub");
				Assert.Equal(screen.Home + "sub/", screen.Files.path);
				// The explorer's second child control shows the current path.
				Assert.Equal(screen.Home + "sub/", screen.Files.Controls[1].Text);
				Assert.Equal(new[] { "..", "a.txt", "b.txt" }, screen.Listed);
				screen.Activate("..");
				Assert.Equal(screen.Home, screen.Files.path);
				screen.Activate("sub");

				screen.Activate("a.txt");
				Assert.True(screen.Get<Panel>("pnlEditor").Visible);
				Assert.Equal("alpha", screen.Editor.GetText());
				Assert.Equal("a.txt", screen.Form.labelFile.Text);

				// Typing through the inner text box marks the note modified, so switching notes
				// asks whether to save it.
				screen.Ink.SelectedText = "1";
				// Cancel keeps the edited note open as "1alpha" and writes nothing to a.txt.
				using (new Dialogs(Dialogs.Press(DialogResult.Cancel)))
					screen.Activate("b.txt");
				Assert.Equal("1alpha", screen.Editor.GetText());
				// No drops the edit and opens b.txt, and a.txt on disk stays "alpha".
				using (new Dialogs(Dialogs.Press(DialogResult.No)))
					screen.Activate("b.txt");
				Assert.Equal("beta", screen.Editor.GetText());
				Assert.Equal("alpha", File.ReadAllText(screen.Home + "sub/a.txt"));

				screen.Ink.SelectedText = "2";
				screen.Select("a.txt");
				// With "2" typed into b, Yes saves "2beta" to b.txt before btnOpenDoc opens the
				// selected a.txt.
				using (new Dialogs(Dialogs.Press(DialogResult.Yes)))
					screen.Click("btnOpenDoc");
				Assert.Equal("2beta", File.ReadAllText(screen.Home + "sub/b.txt"));
				Assert.Equal("alpha", screen.Editor.GetText());

				// Yes to saving a note that has no name, then cancelling its name, keeps the note.
				screen.Click("btnNewDoc");
				screen.Ink.SelectedText = "3";
				using (new Dialogs(Dialogs.Press(DialogResult.Yes), Dialogs.Press(DialogResult.Cancel)))
					screen.Activate("b.txt");
				// The same holds when the switch comes from btnOpenDoc rather than a double-tap.
				screen.Select("a.txt");
				using (new Dialogs(Dialogs.Press(DialogResult.Yes), Dialogs.Press(DialogResult.Cancel)))
					screen.Click("btnOpenDoc");
				Assert.Equal("3", screen.Editor.GetText());
			}
		}

		[Fact]
		public void CopyOrCutThenPasteInAnotherFolder()
		{
			using (MainScreen screen = new MainScreen())
			{
				Directory.CreateDirectory(screen.Home + "sub");
				File.WriteAllText(screen.Home + "a.txt", "a");
				File.WriteAllText(screen.Home + "b.txt", "b");
				File.WriteAllText(screen.Home + "sub/b.txt", "old");
				screen.Click("btnHome");
				screen.Click("btnTools");
				Assert.True(screen.Get<ToolPanel>("pnlFileTools").Visible);
				Assert.True(screen.Get<ImageButton>("btnTools").Pushed);

				screen.Select("a.txt");
				// Pasting into the folder the file was copied from is refused with a single
				// message box.
				screen.Click("tCopy");
				Dialogs dialogs;
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.OK)))
					screen.Click("tPaste");
				Assert.Equal(new[] { Consts.sFileCantBeCopied }, dialogs.Seen);
				screen.Activate("sub");
				// In another folder the paste copies the file and leaves the source where it was.
				screen.Click("tPaste");
				Assert.Equal("a", File.ReadAllText(screen.Home + "sub/a.txt"));
				Assert.True(File.Exists(screen.Home + "a.txt"));

				screen.Activate("..");
				screen.Select("b.txt");
				screen.Click("tCut");
				screen.Activate("sub");
				// The cut file clashes with sub/b.txt; No keeps "old", and the next paste shows
				// that the cut is still pending.
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.No)))
					screen.Click("tPaste");
				Assert.Equal(new[] { Consts.sFileExists_OverwriteIt }, dialogs.Seen);
				Assert.Equal("old", File.ReadAllText(screen.Home + "sub/b.txt"));
				// Yes overwrites the target and, because this was a cut, removes the source b.txt.
				using (new Dialogs(Dialogs.Press(DialogResult.Yes)))
					screen.Click("tPaste");
				Assert.Equal("b", File.ReadAllText(screen.Home + "sub/b.txt"));
				Assert.False(File.Exists(screen.Home + "b.txt"));

				screen.Activate("..");
				screen.Select("a.txt");
				screen.Click("tCopy");
				// Deleting the source after copying makes the paste fail with sCantOpenFile, and
				// the earlier sub/a.txt stays untouched.
				File.Delete(screen.Home + "a.txt");
				screen.Activate("sub");
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.OK)))
					screen.Click("tPaste");
				Assert.Equal(new[] { Consts.sCantOpenFile }, dialogs.Seen);
				Assert.Equal("a", File.ReadAllText(screen.Home + "sub/a.txt"));

				// The tools button toggles: a second click hides the panel and releases the
				// button.
				screen.Click("btnTools");
				Assert.False(screen.Get<ToolPanel>("pnlFileTools").Visible);
				Assert.False(screen.Get<ImageButton>("btnTools").Pushed);
			}
		}

		[Fact]
		public void NewFolderIsMadeAndATakenNameKeepsTheBoxOpen()
		{
			using (MainScreen screen = new MainScreen())
			{
				Directory.CreateDirectory(screen.Home + "sub");
				screen.Click("btnHome");
				Dialogs dialogs;
				// "sub" is taken, so an error box follows and the name box opens again; "new" then
				// succeeds, which makes three boxes in all.
				using (dialogs = new Dialogs(Dialogs.Enter("sub"), Dialogs.Press(DialogResult.OK), Dialogs.Enter("new")))
					screen.Click("tNewFolder");
				Assert.Equal(new[] { Consts.sNewFolderName, Consts.sFolderAlreadyExists, Consts.sNewFolderName }, dialogs.Seen);
				Assert.True(Directory.Exists(screen.Home + "new"));
				Assert.Contains("new", screen.Listed);
			}
		}

		[Fact]
		public void RenameRefusesAnUnchangedOrTakenName()
		{
			using (MainScreen screen = new MainScreen())
			{
				Directory.CreateDirectory(screen.Home + "sub");
				Directory.CreateDirectory(screen.Home + "other");
				File.WriteAllText(screen.Home + "a.txt", "a");
				File.WriteAllText(screen.Home + "b.txt", "b");
				screen.Click("btnHome");
				screen.Select("a.txt");
				Dialogs dialogs;
				// Names are typed without an extension and the file keeps .txt: "a" maps to the
				// unchanged a.txt and "b" to the existing b.txt, so both are refused, and "c"
				// renames the file to c.txt.
				using (dialogs = new Dialogs(Dialogs.Enter("a"), Dialogs.Press(DialogResult.OK), Dialogs.Enter("b"), Dialogs.Press(DialogResult.OK), Dialogs.Enter("c")))
					screen.Click("tRename");
				Assert.Equal(new[] { Consts.sNewNameToRename, Consts.sFileCantBeRenamed, Consts.sNewNameToRename, Consts.sFileCantBeRenamed, Consts.sNewNameToRename }, dialogs.Seen);
				Assert.Equal("a", File.ReadAllText(screen.Home + "c.txt"));
				Assert.Contains("c.txt", screen.Listed);

				screen.Select("sub");
				// For a folder, a taken name gives sFolderCantBeRenamed, and the box reopens for
				// "renamed".
				using (dialogs = new Dialogs(Dialogs.Enter("other"), Dialogs.Press(DialogResult.OK), Dialogs.Enter("renamed")))
					screen.Click("tRename");
				Assert.Equal(Consts.sFolderCantBeRenamed, dialogs.Seen[1]);
				Assert.True(Directory.Exists(screen.Home + "renamed"));
			}
		}

		[Fact]
		public void DeleteRemovesAFolderWithItsContentsOrAFileAndReportsAFailure()
		{
			using (MainScreen screen = new MainScreen())
			{
				Directory.CreateDirectory(screen.Home + "sub/inner");
				File.WriteAllText(screen.Home + "sub/inner/x.txt", "x");
				File.WriteAllText(screen.Home + "a.txt", "alpha");
				File.WriteAllText(screen.Home + "b.txt", "b");
				screen.Click("btnHome");
				// a.txt is opened so that the deletes below can be checked against the note in the
				// editor.
				screen.Activate("a.txt");

				screen.Select("sub");
				Dialogs dialogs;
				// The confirmation is sToDelete, the name and " ?"; Yes removes sub together with
				// its nested folder and file.
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.Yes)))
					screen.Click("tDelete");
				Assert.Equal(new[] { Consts.sToDelete + "sub ?" }, dialogs.Seen);
				Assert.False(Directory.Exists(screen.Home + "sub"));
				Assert.True(screen.Get<Panel>("pnlFile").Visible);

				screen.Select("b.txt");
				// Deleting a file other than the open one leaves the editor and
				// Program.CurrentFile unchanged.
				using (new Dialogs(Dialogs.Press(DialogResult.Yes)))
					screen.Click("tDelete");
				Assert.False(File.Exists(screen.Home + "b.txt"));
				Assert.Equal("alpha", screen.Editor.GetText());
				Assert.Equal(screen.Home + "a.txt", Program.CurrentFile);

				screen.Select("a.txt");
				// Deleting the open note clears both the editor and Program.CurrentFile.
				using (new Dialogs(Dialogs.Press(DialogResult.Yes)))
					screen.Click("tDelete");
				Assert.False(File.Exists(screen.Home + "a.txt"));
				Assert.Equal("", screen.Editor.GetText());
				Assert.Equal("", Program.CurrentFile);

				Directory.CreateDirectory(screen.Home + "gone");
				screen.Click("btnHome");
				// "gone" is still listed but no longer exists, so after the confirmation the
				// delete fails and a second box reports sCantDelete.
				Directory.Delete(screen.Home + "gone");
				screen.Select("gone");
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.Yes), Dialogs.Press(DialogResult.OK)))
					screen.Click("tDelete");
				Assert.Equal(Consts.sCantDelete, dialogs.Seen[1]);
			}
		}

		[Fact]
		public void SetHomeStoresTheCurrentFolderForHomeAndTheNextStart()
		{
			using (MainScreen screen = new MainScreen())
			{
				Directory.CreateDirectory(screen.Home + "sub");
				screen.Click("btnHome");
				Dialogs dialogs;
				// The current folder is the stored home here, so the form only reports that it is
				// already the root.
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.OK)))
					screen.Click("btnSetHome");
				Assert.Equal(new[] { Consts.sCurrentFolderIsRoot }, dialogs.Seen);

				screen.Activate("sub");
				// Cancel leaves the stored setting at the old home.
				using (new Dialogs(Dialogs.Press(DialogResult.Cancel)))
					screen.Click("btnSetHome");
				Assert.Equal(screen.Home, new Settings().GetSetting("DefaultRootFolder", ""));
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.OK)))
					screen.Click("btnSetHome");
				Assert.Equal(new[] { Consts.sSetCurrentFolderAsRoot + screen.Home + " ?" }, dialogs.Seen);
				// OK stores sub/ as the new home.
				Assert.Equal(screen.Home + "sub/", new Settings().GetSetting("DefaultRootFolder", ""));

				screen.Activate("..");
				// btnHome now goes to sub/ even from its parent, and a newly shown FormMain starts
				// there too.
				screen.Click("btnHome");
				Assert.Equal(screen.Home + "sub/", screen.Files.path);
				using (FormMain next = new FormMain())
				{
					next.Show();
					Assert.Equal(screen.Home + "sub/", next.GetCurrentPath());
				}
			}
		}

		[Fact]
		public void File2AddsRtfToAPathThatLacksIt()
		{
			string folder = Temp.Folder();
			File.WriteAllText(folder + "a.rtf", "x");
			// Exists with a name that lacks .rtf finds a.rtf.
			Assert.True(File2.Exists(folder + "a"));
			Assert.True(File2.Exists(folder + "a.rtf"));
			// Copying to "b" makes b.rtf; the second copy passes the overwrite flag because b.rtf
			// now exists.
			File2.Copy(folder + "a", folder + "b");
			File2.Copy(folder + "a.rtf", folder + "b", true);
			// Move renames b.rtf to c.rtf, which leaves the folder with just a.rtf and c.rtf.
			File2.Move(folder + "b", folder + "c.rtf");
			Assert.Equal(new[] { folder + "a.rtf", folder + "c.rtf" }, Directory.GetFiles(folder).OrderBy(f => f));
			// Delete("c") removes c.rtf.
			File2.Delete(folder + "c");
			Assert.False(File.Exists(folder + "c.rtf"));
			Directory.Delete(folder, true);
		}
	}
}
