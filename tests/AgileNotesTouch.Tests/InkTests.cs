/*
 * Checks RichInkControl on a plain form: reading and writing RTF and text files, word selection at
 * the caret, style and colour toggles, undo and redo, the modified flag and view and wrap modes.
 * It also checks the single-instance handshake between two processes. xUnit builds a new instance
 * for each test, so each test gets its own temporary folder, form and editor, and Dispose removes
 * the folder afterwards. Text is typed and selected through the inner text box that Temp.Ink
 * returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace AgileNotesTouch.Tests
{
	/// <summary>
	/// RichInkControl over the InkX stand-in.
	/// </summary>
	public class InkTests : IDisposable
	{
		readonly string folder = Temp.Folder();
		readonly Form form = new Form();
		readonly RichInkControl editor = new RichInkControl();

		public InkTests()
		{
			// The editor is hosted on a form before any test uses it.
			form.Controls.Add(editor);
		}

		public void Dispose()
		{
			// Disposing the form also disposes the editor it holds.
			form.Dispose();
			Directory.Delete(folder, true);
		}

		[Fact]
		public void RtfFileKeepsTextAndBoldThroughReadAndWrite()
		{
			// A minimal RTF in which only the middle word is bold.
			File.WriteAllText(folder + "a.rtf", @"{\rtf1\ansi{\fonttbl{\f0 Tahoma;}}\f0 plain \b bold\b0  end\par}");
			editor.ReadFile(folder + "a.rtf", RichInkControl.FileFormat.RTF);
			editor.WriteFileAs(folder + "b.rtf", RichInkControl.FileFormat.RTF);
			editor.ClearAll();
			Assert.Equal("", editor.GetText());

			// The format is chosen from the .rtf extension of the name.
			editor.ReadFile(folder + "b.rtf", editor.GetFileFormat("b.rtf"));
			Assert.Equal("plain bold end", editor.GetText().TrimEnd());
			// In "plain bold end", offsets 6 to 9 hold "bold" and offsets 0 to 4 hold "plain".
			Temp.Ink(editor).Select(6, 4);
			Assert.True(editor.FontBold);
			Temp.Ink(editor).Select(0, 5);
			Assert.False(editor.FontBold);
		}

		[Fact]
		public void TxtFileRoundTripsItsText()
		{
			File.WriteAllText(folder + "a.txt", "first line\r\nвторая строка");
			editor.ReadFile(folder + "a.txt", editor.GetFileFormat("a.txt"));
			// Reading turns the CRLF into a single newline, and writing restores it below.
			Assert.Equal("first line\nвторая строка", editor.GetText());
			// "first line" and the newline take offsets 0 to 10 and the first Cyrillic word takes
			// 11 to 16, so offset 20 falls inside the last word, which becomes the selection.
			Temp.Ink(editor).Select(20, 0);
			editor.SelectWordAtPos();
			Assert.Equal("строка", Temp.Ink(editor).SelectedText);
			editor.WriteFileAs(folder + "b.txt", RichInkControl.FileFormat.TXT);
			Assert.Equal("first line\r\nвторая строка", File.ReadAllText(folder + "b.txt"));
		}

		[Fact]
		public void FormatChangesApplyToTheWordAtTheCaret()
		{
			Temp.Ink(editor).Text = "one two three";
			// Offset 5 falls inside "two" (offsets 4 to 6); a bare caret does not count as a
			// selection.
			Temp.Ink(editor).Select(5, 0);
			Assert.False(editor.IsSelected());
			editor.SelectWordAtPos();
			Assert.True(editor.IsSelected());
			Assert.Equal("two", Temp.Ink(editor).SelectedText);

			editor.ChangeBold();
			editor.ChangeItalic();
			editor.FontColor = InkFontColor.Red;
			Assert.True(editor.FontBold);
			Assert.True(editor.FontItalic);
			Assert.False(editor.FontUnderline);
			Assert.Equal(InkFontColor.Red, editor.FontColor);

			// A second ChangeBold turns bold off and leaves italic set.
			editor.ChangeBold();
			Assert.False(editor.FontBold);
			Assert.True(editor.FontItalic);
			Temp.Ink(editor).Select(0, 3);
			// The colour change touched only "two", so "one" stays black.
			Assert.Equal(InkFontColor.Black, editor.FontColor);
		}

		[Fact]
		public void UndoAndRedoTyping()
		{
			Temp.Ink(editor).SelectedText = "typed";
			editor.Undo();
			Assert.Equal("", editor.GetText());
			editor.Redo();
			Assert.Equal("typed", editor.GetText());
		}

		[Fact]
		public void LoadingClearsModifiedAndFormattingSetsIt()
		{
			File.WriteAllText(folder + "a.txt", "word");
			editor.ReadFile(folder + "a.txt", RichInkControl.FileFormat.TXT);
			// ReadFile leaves the note unmodified, while formatting or typing sets the flag.
			Assert.False(editor.IsModified);
			editor.SelectWordAtPos();
			editor.ChangeUnderline();
			Assert.True(editor.IsModified);
			editor.IsModified = false;
			Temp.Ink(editor).SelectedText = "x";
			Assert.True(editor.IsModified);
		}

		[Fact]
		public void ViewAndWrapReadBackWhatWasSet()
		{
			editor.Wrap = WrapMode.Page;
			editor.Action = ActionMode.Drawing;
			Assert.Equal(WrapMode.Page, editor.Wrap);
			Assert.Equal(ViewMode.Drawing, editor.View);
			// ClearAll resets wrap and view to their starting modes.
			editor.ClearAll();
			Assert.Equal(WrapMode.Window, editor.Wrap);
			Assert.Equal(ViewMode.Writing, editor.View);
		}

		[Fact]
		public void SecondProgramFindsTheFirstTellsItAndExits()
		{
			using (OneInstance first = new OneInstance())
			using (Dialogs dialogs = new Dialogs(Dialogs.Press(DialogResult.OK)))
			{
				// The second copy of the program runs as its own process from the test's output
				// folder.
				ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AgileNotesTouch.exe"));
				start.UseShellExecute = false;
				// A home of its own, where no home folder is set.
				string home = Temp.Folder();
				// Its own HOME gives it no stored settings.
				start.EnvironmentVariables["HOME"] = home;
				Process second = Process.Start(start);
				// The second process must exit within 60 seconds.
				Assert.True(second.WaitForExit(60000));
				// The first instance's message box is polled for up to 200 × 50 ms, about 10
				// seconds, pumping messages so that the Dialogs timer can fire.
				for (int i = 0; i < 200 && dialogs.Seen.Count == 0; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(50);
				}
				Assert.Equal(new[] { "Got it!" }, dialogs.Seen);
				// It went no further than the check: it made no form, which would store a home folder.
				Assert.False(Directory.Exists(home + ".mono"));
				Directory.Delete(home, true);
			}
		}
	}
}
