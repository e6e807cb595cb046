/*
 * xUnit tests that drive the main form through its own buttons and menu items by name, using a
 * fresh MainScreen in each test. Modal boxes are scripted with Dialogs: its answers are used in
 * the order given, Press for a message box and Enter for a name plus format index. Seen holds the
 * prompts that appeared, in order. Files for the file manager are written under screen.Home.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;

namespace AgileNotesTouch.Tests
{
	/// <summary>
	/// The editor screen, driven through FormMain's own buttons.
	/// </summary>
	public class EditorTests
	{
		[Fact]
		public void EditorAndFileManagerButtonsSwitchScreens()
		{
			using (MainScreen screen = new MainScreen())
			{
				screen.Click("btnEditor");
				Assert.True(screen.Get<Panel>("pnlEditor").Visible);
				Assert.False(screen.Get<Panel>("pnlFile").Visible);
				screen.Click("btnFileManager");
				Assert.False(screen.Get<Panel>("pnlEditor").Visible);
				Assert.True(screen.Get<Panel>("pnlFile").Visible);
			}
		}

		[Fact]
		public void NewAsksToSaveEmptiesTheEditorAndTheNextSaveAsksForAName()
		{
			using (MainScreen screen = new MainScreen())
			{
				File.WriteAllText(screen.Home + "a.txt", "alpha");
				screen.Click("btnHome");
				screen.Activate("a.txt");
				// Changes the zoom so that a later check can see New reset it.
				screen.Editor.Zoom = 200;
				screen.Ink.SelectedText = "1";
				// Cancel at the save question leaves the note and its text as they were.
				using (new Dialogs(Dialogs.Press(DialogResult.Cancel)))
					screen.Click("btnNewDoc");
				Assert.Equal("1alpha", screen.Editor.GetText());
				// Yes saves to the opened file before emptying the editor, so a.txt gets the typed
				// "1" in front of "alpha".
				using (new Dialogs(Dialogs.Press(DialogResult.Yes)))
					screen.Click("btnNewDoc");
				Assert.Equal("1alpha", File.ReadAllText(screen.Home + "a.txt"));
				Assert.Equal("", screen.Editor.GetText());
				// The reset zoom depends on the form's scale: 75 at 192 dpi, twice the 96 of
				// design, and 100 otherwise.
				Assert.Equal(screen.Form.CurrentAutoScaleDimensions.Height == 192 ? 75 : 100, screen.Editor.Zoom);
				Assert.Equal("", Program.CurrentFile);

				screen.Ink.SelectedText = "new";
				// On an unnamed note, the second answer, Cancel, stops New, so the typed text
				// stays.
				using (new Dialogs(Dialogs.Press(DialogResult.Yes), Dialogs.Press(DialogResult.Cancel)))
					screen.Click("btnNewDoc");
				Assert.Equal("new", screen.Editor.GetText());
				Dialogs dialogs;
				// Save on an unnamed note asks for a name first. Format index 2 gives n.txt.
				using (dialogs = new Dialogs(Dialogs.Enter("n", 2)))
					screen.Click("btnSave");
				Assert.Equal(new[] { Consts.sNewFileName }, dialogs.Seen);
				Assert.Equal("new", File.ReadAllText(screen.Home + "n.txt"));
			}
		}

		[Fact]
		public void SaveWritesOnlyANamedModifiedNoteInPlace()
		{
			using (MainScreen screen = new MainScreen())
			{
				File.WriteAllText(screen.Home + "a.txt", "alpha");
				screen.Click("btnHome");
				screen.Activate("a.txt");
				// With the file removed, any save of the unmodified note would recreate it, and
				// the next assertion shows that none happens.
				File.Delete(screen.Home + "a.txt");
				screen.Click("btnSave");
				Assert.False(File.Exists(screen.Home + "a.txt"));
				// Once the note is modified, Save writes to the same name with no dialog scripted.
				screen.Ink.SelectedText = "1";
				screen.Click("btnSave");
				Assert.Equal("1alpha", File.ReadAllText(screen.Home + "a.txt"));
				Assert.False(screen.Editor.IsModified);
			}
		}

		[Fact]
		public void SaveAsWritesEachFormatRefusesAnEmptyNameAndAsksBeforeReplacing()
		{
			using (MainScreen screen = new MainScreen())
			{
				File.WriteAllText(screen.Home + "n.rtf", "old");
				screen.Click("btnEditor");
				screen.Ink.Text = "hello world";
				screen.Ink.Select(0, 5);
				screen.Editor.FontBold = true;
				Dialogs dialogs;
				// The answers, in order: an empty name, which is asked for again without an
				// overwrite question; "n" as RTF, refused at the overwrite question; then "n" as
				// RTF again, accepted.
				using (dialogs = new Dialogs(Dialogs.Enter("", 1), Dialogs.Enter("n", 1), Dialogs.Press(DialogResult.No), Dialogs.Enter("n", 1), Dialogs.Press(DialogResult.Yes)))
					screen.Click("btnSaveAs");
				Assert.Equal(new[] { Consts.sNewFileName, Consts.sNewFileName, Consts.sFileExists_OverwriteIt, Consts.sNewFileName, Consts.sFileExists_OverwriteIt }, dialogs.Seen);
				// The label shows the name the note was last saved under.
				Assert.Equal("n.rtf", screen.Form.labelFile.Text);
				using (new Dialogs(Dialogs.Enter("n", 2)))
					screen.Click("btnSaveAs");
				using (new Dialogs(Dialogs.Enter("n", 0)))
					screen.Click("btnSaveAs");
				// The listing holds the parent entry and one file per format, because n.rtf was
				// replaced rather than added again.
				Assert.Equal(new[] { "..", "n.pwi", "n.rtf", "n.txt" }, screen.Listed);
				Assert.Equal("hello world", File.ReadAllText(screen.Home + "n.txt"));
				// A .pwi is written as RTF, while the .txt holds only the plain text.
				Assert.StartsWith(@"{\rtf", File.ReadAllText(screen.Home + "n.pwi"));

				foreach (string name in new[] { "n.rtf", "n.pwi", "n.txt" })
				{
					screen.Activate(name);
					Assert.Equal("hello world", screen.Editor.GetText().TrimEnd());
					screen.Ink.Select(0, 5);
					// Bold survives in the two RTF-based formats only.
					Assert.Equal(name != "n.txt", screen.Editor.FontBold);
				}
			}
		}

		[Fact]
		public void FormatButtonsChangeTheWordAtTheCaret()
		{
			using (MainScreen screen = new MainScreen())
			{
				screen.Click("btnEditor");
				screen.Click("btnFormatTools");
				Assert.True(screen.Get<ToolPanel>("pnlFormatTools").Visible);
				Assert.True(screen.Get<ImageButton>("btnFormatTools").Pushed);
				screen.Ink.Text = "hello world";
				// Puts the caret inside "hello" with nothing selected.
				screen.Ink.Select(2, 0);
				screen.Click("tBold");
				// Bold with an empty selection first widens the selection to the word at the
				// caret.
				Assert.Equal("hello", screen.Ink.SelectedText);
				screen.Click("tItalic");
				screen.Click("tUnderline");
				screen.Click("tStrikeout");
				screen.Click("tBullet");
				Assert.True(screen.Editor.FontBold && screen.Editor.FontItalic && screen.Editor.FontUnderline && screen.Editor.FontStrikeout && screen.Editor.FontBullet);
				screen.Click("tBold");
				// A second press of Bold turns it off again.
				Assert.False(screen.Editor.FontBold);
				string[] buttons = { "tBlue", "tGreen", "tRed", "tBlack" };
				InkFontColor[] colors = { InkFontColor.Blue, InkFontColor.Green, InkFontColor.Red, InkFontColor.Black };
				for (int i = 0; i < buttons.Length; i++)
				{
					screen.Click(buttons[i]);
					Assert.Equal(colors[i], screen.Editor.FontColor);
				}
			}
		}

		[Fact]
		public void ZoomStepsUndoRedoAndToolPanelsCloseEachOther()
		{
			using (MainScreen screen = new MainScreen())
			{
				screen.Click("btnEditor");
				screen.Click("btnEditorTools");
				screen.Click("btnFormatTools");
				// Opening one tool panel closes the other and releases its button.
				Assert.False(screen.Get<ToolPanel>("pnlEditorTools").Visible);
				Assert.False(screen.Get<ImageButton>("btnEditorTools").Pushed);
				screen.Click("btnEditorTools");
				Assert.False(screen.Get<ToolPanel>("pnlFormatTools").Visible);
				Assert.False(screen.Get<ImageButton>("btnFormatTools").Pushed);
				Assert.True(screen.Get<ToolPanel>("pnlEditorTools").Visible);
				Assert.True(screen.Get<ImageButton>("btnEditorTools").Pushed);

				screen.Click("opNoZoom");
				// Zoom in steps from 100 through 125, 150, 200 and 250 to 300, and stays at 300.
				foreach (int zoom in new[] { 125, 150, 200, 250, 300, 300 })
				{
					screen.Click("opZoomIn");
					Assert.Equal(zoom, screen.Editor.Zoom);
				}
				// 300 percent reaches the control as a ZoomFactor of 3.
				Assert.Equal(3f, ((RichTextBox) screen.Ink).ZoomFactor);
				// Zoom out walks the same steps back, then goes below 100 through 75 to a floor of
				// 50.
				foreach (int zoom in new[] { 250, 200, 150, 125, 100, 75, 50, 50 })
				{
					screen.Click("opZoomOut");
					Assert.Equal(zoom, screen.Editor.Zoom);
				}
				screen.Click("opNoZoom");
				Assert.Equal(100, screen.Editor.Zoom);

				screen.Ink.SelectedText = "typed";
				// Undo removes the whole insertion in one step, and Redo puts it back.
				screen.Click("opUndo");
				Assert.Equal("", screen.Editor.GetText());
				screen.Click("opRedo");
				Assert.Equal("typed", screen.Editor.GetText());
			}
		}

		[Fact]
		public void MenuOpensOverTheShownScreenAndAboutShowsTheText()
		{
			using (MainScreen screen = new MainScreen())
			{
				MenuItem menu = screen.Get<MenuItem>("mnuMain");
				ToolPanel panel = screen.Get<ToolPanel>("pnlMenu");
				menu.PerformClick();
				Assert.True(panel.Visible);
				// The menu panel is placed on whichever screen is shown, which at start is the
				// file manager.
				Assert.Same(screen.Get<Panel>("pnlFile"), panel.Parent);
				menu.PerformClick();
				Assert.False(panel.Visible);
				screen.Click("btnEditor");
				menu.PerformClick();
				Assert.Same(screen.Get<Panel>("pnlEditor"), panel.Parent);

				Dialogs dialogs;
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.OK)))
					screen.Get<MenuItem>("mnuAbout").PerformClick();
				Assert.Equal(new[] { Consts.sAboutText }, dialogs.Seen);

				bool high = screen.Form.CurrentAutoScaleDimensions.Height == 192;
				// At 192 dpi the menu item gets a caption, and the toolbar images and bar are
				// twice their 96-dpi size: 64 against 32 pixels wide, and 80 against 40 high.
				Assert.Equal(high ? Consts.sMenu : "", menu.Text);
				Assert.Equal(high ? 64 : 32, screen.Get<ImageButton>("btnHome").Image.Width);
				Assert.Equal(high ? 80 : 40, screen.Get<Panel>("pnlFileToolbar").Height);
			}
		}

		[Fact]
		public void ExitAndClosingAskToSaveAndCancelKeepsTheProgram()
		{
			using (MainScreen screen = new MainScreen())
			{
				screen.Click("btnEditor");
				screen.Ink.SelectedText = "x";
				Dialogs dialogs;
				// Cancel at the save question keeps the program open.
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.Cancel)))
					screen.Click("btnExit");
				Assert.Equal(new[] { Consts.sFileWasModified_ToSave }, dialogs.Seen);
				Assert.True(screen.Form.Visible);
				// Yes on an unnamed note leads to the name box, and cancelling that also keeps the
				// program open.
				using (dialogs = new Dialogs(Dialogs.Press(DialogResult.Yes), Dialogs.Press(DialogResult.Cancel)))
					screen.Click("btnExit");
				Assert.Equal(new[] { Consts.sFileWasModified_ToSave, Consts.sNewFileName }, dialogs.Seen);
				Assert.True(screen.Form.Visible);
				using (new Dialogs(Dialogs.Press(DialogResult.Cancel)))
					screen.Form.Close();
				Assert.False(screen.Form.IsDisposed);
				using (new Dialogs(Dialogs.Press(DialogResult.Yes), Dialogs.Press(DialogResult.Cancel)))
					screen.Form.Close();
				Assert.False(screen.Form.IsDisposed);
				using (new Dialogs(Dialogs.Press(DialogResult.No)))
					screen.Form.Close();
				Assert.True(screen.Form.IsDisposed);
			}
		}

		[Fact]
		public void SoftKeyboardShrinksTheScreenAndLiftsTheToolPanels()
		{
			using (MainScreen screen = new MainScreen())
			{
				InputPanel keyboard = screen.Get<InputPanel>("inputPanel");
				Panel main = screen.Get<Panel>("pnlMain");
				ToolPanel tools = screen.Get<ToolPanel>("pnlFileTools");
				int height = screen.Form.ClientSize.Height;
				keyboard.Enabled = true;
				// With the keyboard up, the main panel loses the keyboard's height, and the tool
				// panel sits 2 pixels above the keyboard.
				Assert.Equal(height - keyboard.Bounds.Height, main.Height);
				Assert.Equal(height - tools.Height - 2 - keyboard.Bounds.Height, tools.Top);
				keyboard.Enabled = false;
				Assert.Equal(height, main.Height);
				Assert.Equal(height - tools.Height - 2, tools.Top);

				screen.Form.ClientSize = new Size(300, 300);
				Rectangle display = Screen.PrimaryScreen.Bounds;
				// The tool panel keeps a right margin of 30 on a landscape display and 2
				// otherwise, and a bottom margin of 2.
				Assert.Equal(300 - tools.Width - (display.Height < display.Width ? 30 : 2), tools.Left);
				Assert.Equal(300 - tools.Height - 2, tools.Top);
			}
		}
	}
}
