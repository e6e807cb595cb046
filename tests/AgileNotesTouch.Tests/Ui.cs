using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AgileNotesTouch.Tests
{
	/// <summary>
	/// Answers, in order, the modal boxes that a step opens, and records the text of each; a box with no
	/// answer left is cancelled and recorded as unexpected.
	/// </summary>
	public class Dialogs : IDisposable
	{
		readonly Queue<Action<Form>> answers;
		readonly HashSet<Form> answering = new HashSet<Form>();
		readonly Timer timer = new Timer();
		public readonly List<string> Seen = new List<string>();

		public Dialogs(params Action<Form>[] answers)
		{
			this.answers = new Queue<Action<Form>>(answers);
			timer.Interval = 50;
			timer.Tick += delegate { Answer(); };
			timer.Start();
		}

		void Answer()
		{
			Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f.DialogResult == DialogResult.None && !answering.Contains(f));
			if (box == null)
				return;
			FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			Seen.Add(text != null ? (string) text.GetValue(box) : box.Controls.Cast<Control>().First(c => c is Label).Text);
			if (answers.Count == 0)
				Seen.Add("unexpected");
			Action<Form> answer = answers.Count > 0 ? answers.Dequeue() : Press(DialogResult.Cancel);
			// Answered from the message loop, not from within the tick: the timer ticks again only
			// after this one returns, and the answer may open a box of its own.
			answering.Add(box);
			box.BeginInvoke((MethodInvoker) delegate
			{
				answer(box);
				answering.Remove(box);
			});
		}

		public static Action<Form> Press(DialogResult result)
		{
			return box => box.DialogResult = result;
		}

		/// <summary>
		/// Types into an input box, picks the save format when it offers one, and presses OK.
		/// </summary>
		public static Action<Form> Enter(string text, int format = 0)
		{
			return box =>
			{
				foreach (Control c in box.Controls)
				{
					if (c is TextBox) c.Text = text;
					if (c is ComboBox) ((ComboBox) c).SelectedIndex = format;
				}
				((Button) box.AcceptButton).PerformClick();
			};
		}

		public void Dispose()
		{
			timer.Dispose();
			Assert.Empty(answers);
			Assert.DoesNotContain("unexpected", Seen);
		}
	}

	/// <summary>
	/// FormMain made and shown as Program.Main makes it, with a home folder of its own.
	/// </summary>
	public class MainScreen : IDisposable
	{
		public readonly FormMain Form;
		public readonly string Home;

		public MainScreen() : this(Temp.Folder())
		{
		}

		/// <summary>
		/// An empty home means none was ever set.
		/// </summary>
		public MainScreen(string home)
		{
			Home = home;
			new Settings().PutSetting("DefaultRootFolder", Home);
			Form = new FormMain();
			typeof(Program).GetField("formMain", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Form);
			Program.CurrentFile = string.Empty;
			Form.Show();
			Application.DoEvents();
		}

		public T Get<T>(string name)
		{
			return (T) typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
		}

		public static void Raise(object control, string handler)
		{
			control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		public void Click(string button)
		{
			Raise(Get<ImageButton>(button), "OnClick");
			Application.DoEvents();
		}

		public RichInkControl Editor { get { return Get<RichInkControl>("richEdit"); } }
		public FileListExplorer Files { get { return Get<FileListExplorer>("fileManager"); } }
		public TextBoxBase Ink { get { return Temp.Ink(Editor); } }

		public string[] Listed
		{
			get { return Temp.Names(Files); }
		}

		public void Select(string item)
		{
			foreach (ListViewItem i in Files.fileList.Items)
				i.Selected = i.Text == item;
		}

		/// <summary>
		/// Double-tap on a list item.
		/// </summary>
		public void Activate(string item)
		{
			Select(item);
			Raise(Files.fileList, "OnItemActivate");
		}

		public void Dispose()
		{
			Editor.IsModified = false;
			Form.Dispose();
			if (Home != "")
				Directory.Delete(Home, true);
		}
	}

	public static class Temp
	{
		/// <summary>
		/// A new empty folder, ending with the separator as FileListExplorer keeps its path.
		/// </summary>
		public static string Folder()
		{
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(path);
			return path + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// The names that a file list shows, in order.
		/// </summary>
		public static string[] Names(FileListExplorer files)
		{
			return files.fileList.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		/// <summary>
		/// The InkX window inside a RichInkControl, where the user types.
		/// </summary>
		public static TextBoxBase Ink(RichInkControl editor)
		{
			return (TextBoxBase) editor.Controls[0].Controls[0];
		}
	}
}
