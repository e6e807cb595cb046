/*
 * A user control that lists the subfolders and the .pwi, .rtf and .txt files of the directory held
 * in path. The user can walk up and down folders, and the control raises FileLoadNotify with the
 * full name when a file is activated. The owner sets path before calling Load. Navigation keeps
 * path ending in the separator, and every handler builds full names as path plus item text. Items
 * are told apart only by ImageIndex: 0 is a folder, 1 is a file and 2 is the ".." entry. Copy and
 * Cut only record a source and an action, and Paste later moves or copies that file into the
 * current path and refills the list.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



namespace AgileNotesTouch
{
	/// <summary>
	/// Summary description for FileListExplorer.
	/// </summary>
	public class FileListExplorer : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ImageList imageList64;
		private System.Windows.Forms.ColumnHeader itemsColumnHeader;
		private System.Windows.Forms.Label txtDir;
		private System.Windows.Forms.ImageList imageList32;
		private System.ComponentModel.IContainer components = null;
	
		/// <summary>
		/// Text of the parent entry. The handlers compare item text with it to recognise the entry.
		/// </summary>
		private const string UPDIR = "..";


		/// <summary>
		/// Must end in the directory separator. Both the concatenations with item names and the
		/// up-one-level substring depend on that.
		/// </summary>
		public String path;
		/// <summary>
		/// Set just before FileLoadNotify so that the event can send path plus this name. Cleared
		/// by SelectCurrentDirectory.
		/// </summary>
		public string fileName = string.Empty;

		/// <summary>
		/// Full source path recorded by Copy or Cut. It is emptied after each paste.
		/// </summary>
		private string clipboardFileName = string.Empty;
		/// <summary>
		/// Scratch flag shared by the handlers. Each handler overwrites it from the selected item
		/// before using it.
		/// </summary>
		private bool isFolder = false;
		private ClipboardAction clipboardAction = ClipboardAction.None;
		private enum ClipboardAction {None, Cut, Copy};


		public FileListExplorer()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		// {{{ Properties

		public System.Windows.Forms.ListView fileList
		{
			get { return listView; }
			// The setter ignores its value, so the list cannot be replaced from outside.
			set { }
		}

		// }}} Properties
		// {{{ Methods

		public void FillList()
		{
			// Rebuilds every item from disk, so each refill reflects files changed by other
			// programs too.
			Cursor.Current = Cursors.WaitCursor;
			listView.BeginUpdate();
			listView.Items.Clear();

			// add parent item?
			if (path.Length > 1)
			{
				// Added whenever path is longer than one character. The root path "\" therefore
				// gets no ".." entry.
				ListViewItem parItem = new ListViewItem(UPDIR);
				parItem.ImageIndex = 2;
				listView.Items.Add(parItem);
			}
		    
			// add sub directories
			String[] paths = Directory.GetDirectories(path);
			// Folders are added before any file, each group sorted by name without regard to case.
			ArrayList lst = new ArrayList(paths.Length);
			for (int i = 0; i < paths.Length; i++)
				lst.Add(paths[i]);
			lst.Sort(new SimpleComparer());
			foreach (string p in lst)
			{
				ListViewItem item = new ListViewItem(Path.GetFileName(p));
				item.ImageIndex = 0;
				listView.Items.Add(item);
			}


			// add files

			string[] filesPWI = Directory.GetFiles(path, @"*.pwi");
			string[] filesRTF = Directory.GetFiles(path, @"*.rtf");
			string[] filesTXT = Directory.GetFiles(path, @"*.txt");

			// All three extensions go into one list before sorting, so the files appear
			// interleaved by name rather than grouped by extension.
			lst = new ArrayList(filesPWI.Length + filesRTF.Length + filesTXT.Length);
			for (int i = 0; i < filesPWI.Length; i++)
				lst.Add(filesPWI[i]);
			for (int i = 0; i < filesRTF.Length; i++)
				lst.Add(filesRTF[i]);
			for (int i = 0; i < filesTXT.Length; i++)
				lst.Add(filesTXT[i]);
			lst.Sort(new SimpleComparer());
			foreach (string f in lst)
			{
				ListViewItem item = new ListViewItem(Path.GetFileName(f));
				item.ImageIndex = 1;
				listView.Items.Add(item);
			}

			listView.EndUpdate();
			// Selecting the first item gives SelectedIdx and the keyboard a starting point after
			// each refill.
			if (listView.Items.Count > 0)
			{
				listView.Items[0].Selected = true;
				listView.Items[0].Focused = true;
			}

			Cursor.Current = Cursors.Default;
		}

		#region Properties
		/// <summary>
		/// Returns the first selected index, or 0 when nothing is selected. With no selection, the
		/// handlers therefore act on the top item, usually "..".
		/// </summary>
		public int SelectedIdx
		{
			get 
			{
				int iSelected = 0;
				if (listView.SelectedIndices != null)
				{
					if (listView.SelectedIndices.Count > 0)
						iSelected = listView.SelectedIndices[0];
				}

				return iSelected;
			}
			set			{			}
		}
		#endregion

		private void listView_ItemActivate(object sender, System.EventArgs e)
		{
            // Example of going up: from "\My Documents\Notes\", dropping the last character gives
            // "\My Documents\Notes", whose last separator sits at index 13. The substring of
            // length 14 is then "\My Documents\". Entering folder "A" from there appends "A\".
            ListViewItem item = listView.Items[this.SelectedIdx];
			// The ".." entry has ImageIndex 2, so it is never a folder here; it is handled by the
			// text test first.
			isFolder = item.ImageIndex == 0;
			// try to determine which item was clicked
			if (item.Text == UPDIR)
			{
				// go one level up
				path = path.Substring(0, path.Substring(0, path.Length-1).LastIndexOf(Path.DirectorySeparatorChar)+1);
				txtDir.Text = path;

				FillList();
			}
			else if (isFolder)
			{
				// deep dive..
				path += item.Text + Path.DirectorySeparatorChar;
				txtDir.Text = path;

				FillList();
			}
			else 
			{
				// fileName must be set before the event fires, because the event sends path plus
				// fileName.
				this.fileName = item.Text;
				OnFileLoadNotify();
			}

		}

		/// <summary>
		/// Navigates exactly as activation does, but returns a file's name instead of raising
		/// FileLoadNotify. It returns an empty string whenever it navigated instead.
		/// </summary>
		public string getSelectedFileName()
		{
			ListViewItem item = listView.Items[this.SelectedIdx];
			isFolder = item.ImageIndex == 0;
			// try to determine which item was clicked
			if (item.Text == UPDIR)
			{
				// go one level up
				path = path.Substring(0, path.Substring(0, path.Length-1).LastIndexOf(Path.DirectorySeparatorChar)+1);
				txtDir.Text = path;

				FillList();
			}
			else if (isFolder)
			{
				// deep dive..
				path += item.Text + Path.DirectorySeparatorChar;
				txtDir.Text = path;

				FillList();
			}
			else 
			{
				return item.Text; 
			}

			return string.Empty;
		}


		/// <summary>
		/// Compares with CaseInsensitiveComparer, so "b.rtf" and "B.rtf" are ordered as equal
		/// names.
		/// </summary>
		private class SimpleComparer : IComparer 
		{
			int IComparer.Compare(object x, object y)
			{
				return new CaseInsensitiveComparer().Compare(x, y);
			}
		}
		// }}} Methods
		// {{{ Event Handlers
		
		
		private void FileManager_Resize(object sender, System.EventArgs e)
		{
			// Keeps the single column 32 pixels narrower than the control on each resize.
			itemsColumnHeader.Width = this.ClientSize.Width-32;
		}

		public event EventHandler FileLoadNotify; 
		/// <summary>
		/// The sender passed is the full file path string, not this control, so handlers must read
		/// sender as a string.
		/// </summary>
		protected void OnFileLoadNotify()
		{
			if(FileLoadNotify!= null)
				FileLoadNotify(path+fileName, EventArgs.Empty);
		}

		public event EventHandler FileDeleteNotify; 
		/// <summary>
		/// The sender is path plus the deleted name. The delete handler raises this only after the
		/// file is gone.
		/// </summary>
		protected void OnFileDeleteNotify(string name)
		{
			if(FileDeleteNotify!= null)
				FileDeleteNotify(path+name, EventArgs.Empty);
		}



		// }}} Event Handlers



		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileListExplorer));
			this.listView = new System.Windows.Forms.ListView();
			this.itemsColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.imageList64 = new System.Windows.Forms.ImageList();
			this.txtDir = new System.Windows.Forms.Label();
			this.imageList32 = new System.Windows.Forms.ImageList();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.BackColor = System.Drawing.Color.White;
			this.listView.Columns.Add(this.itemsColumnHeader);
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView.LargeImageList = this.imageList64;
			this.listView.Location = new System.Drawing.Point(0, 14);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(150, 136);
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.List;
			this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
			// 
			// itemsColumnHeader
			// 
			this.itemsColumnHeader.Text = "Items";
			this.itemsColumnHeader.Width = 170;

			// 
			// imageList64
			// 
			this.imageList64.ImageSize = new System.Drawing.Size(48, 48);
			this.imageList64.Images.Clear();
			this.imageList64.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
			this.imageList64.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource1"))));
			this.imageList64.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource2"))));
			// 
			// txtDir
			// 
			this.txtDir.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.txtDir.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtDir.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.txtDir.ForeColor = System.Drawing.Color.Black;
			this.txtDir.Location = new System.Drawing.Point(0, 0);
			this.txtDir.Name = "txtDir";
			this.txtDir.Size = new System.Drawing.Size(150, 14);
			// 
			// imageList32
			// 
			this.imageList32.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList32.Images.Clear();
			this.imageList32.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource3"))));
			this.imageList32.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource4"))));
			this.imageList32.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource5"))));
			// 
			// FileListExplorer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.listView);
			this.Controls.Add(this.txtDir);
			this.Name = "FileListExplorer";
			this.Resize += new System.EventHandler(this.FileManager_Resize);
			this.ResumeLayout(false);

		}


		/// <summary>
		/// Must follow setting path. Icons from the 48-pixel list are used when the scale height is
		/// 192, twice the designed 96, and 32-pixel icons otherwise.
		/// </summary>
		public void Load()
		{
			txtDir.Text = path;

			FillList();

			if (this.CurrentAutoScaleDimensions.Height == 192) //96
				listView.SmallImageList = imageList64;
			else 
				listView.SmallImageList = imageList32;	
		}

	
		/// <summary>
		/// Selects the top item and forgets the last activated file. Expects the list to hold at
		/// least one item.
		/// </summary>
		public void SelectCurrentDirectory()
		{
			listView.Items[0].Selected = true;
			listView.Items[0].Focused = true;
			fileName = string.Empty;
		}

		/// <summary>
		/// Folders and ".." are ignored, so only files reach the clipboard. A new Copy replaces any
		/// pending Copy or Cut.
		/// </summary>
		public void callCopy_Click(object sender, System.EventArgs e) 
		{
			ListViewItem item = listView.Items[this.SelectedIdx];
			isFolder = item.ImageIndex == 0;
			// try to determine which item was clicked
			if ((item.Text == UPDIR) || (isFolder))
			{
				return;
			}
			clipboardFileName = path + item.Text; 
			clipboardAction = ClipboardAction.Copy;

		}

		public void callCut_Click(object sender, System.EventArgs e) 
		{
			ListViewItem item = listView.Items[this.SelectedIdx];
			isFolder = item.ImageIndex == 0;
			// try to determine which item was clicked
			if ((item.Text == UPDIR) || (isFolder))
			{
				return;
			}
			clipboardFileName = path + item.Text; 
			clipboardAction = ClipboardAction.Cut;
		}

		/// <summary>
		/// Checks run in order: same folder, then missing source, then an existing destination.
		/// With nothing recorded, dest equals path and no file exists there, so the switch does
		/// nothing and only the list is refilled.
		/// </summary>
		public void callPaste_Click(object sender, System.EventArgs e) 
		{
			string dest = path + Path.GetFileName(clipboardFileName);

			if (dest == clipboardFileName)
			{
				MessageBox.Show(Consts.sFileCantBeCopied, Consts.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				return;
			}

			// A source renamed or deleted since Copy or Cut can't be pasted, and the file in its way
			// is kept.
			if (clipboardAction != ClipboardAction.None && !File.Exists(clipboardFileName))
			{
				MessageBox.Show(Consts.sCantOpenFile, Consts.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				return;
			}

			if (File.Exists(dest))
			{
				// After Yes, the old destination is deleted first, so the later Copy with
				// overwrite set to false cannot fail on it.
				if (MessageBox.Show(Consts.sFileExists_OverwriteIt, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
					File.Delete(dest);
				else 
					return;
			}  

			switch (clipboardAction)
			{
				case ClipboardAction.Cut: 
					File.Move(clipboardFileName, dest);
					break;
				case ClipboardAction.Copy:
					File.Copy(clipboardFileName, dest, false);
					break;
			}
				
			// The clipboard is cleared after both Cut and Copy, so each recorded file pastes only
			// once.
			clipboardAction = ClipboardAction.None;
			clipboardFileName = string.Empty;

			FillList();
		}

		public void callNewFolder_Click(object sender, System.EventArgs e) 
		{
			// The InputBox calls callbackNewFolderName with the typed name. The list is refilled
			// only when the dialog ends with OK.
			InputBox inBox = new InputBox(Program.frmMain, Consts.sNewFolderName, "", new ActionDelegate(callbackNewFolderName));
			if (inBox.ShowDialog() == DialogResult.OK)
				FillList();

			listView.Focus();
		}

		/// <summary>
		/// Returns false to reject a name that is already taken by a folder, and true after
		/// creating the folder. The name is appended directly to path.
		/// </summary>
		public bool callbackNewFolderName(string name)
		{
			if (Directory.Exists(path + name))
			{		
				MessageBox.Show(Consts.sFolderAlreadyExists, Consts.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				return false;
			}
			Directory.CreateDirectory(path + name);
			return true;
		}

		public void callRename_Click(object sender, System.EventArgs e) 
		{
			ListViewItem item = listView.Items[this.SelectedIdx];
			
			if (item.Text == UPDIR)
				return;

			isFolder = item.ImageIndex == 0;

			// The name and extension are passed separately, and the callback joins them again. For
			// a folder named "Notes.old", the extension passed is ".old".
			RenameBox TextRenameBox = new RenameBox( 
				Program.frmMain, 
				Consts.sNewNameToRename, 
				Path.GetFileNameWithoutExtension(item.Text), 
				Path.GetExtension(item.Text), 
				new ActionDelegateRename(callbackRename) );
				
			if (TextRenameBox.ShowDialog() == DialogResult.OK) 
				FillList();

			listView.Focus();
		}

		/// <summary>
		/// Re-reads the selected item, so the selection must not change while the dialog is open.
		/// It rejects an unchanged name, or a name already used by a file or a folder.
		/// </summary>
		public bool callbackRename(string name, string ext)
		{	
			ListViewItem item = listView.Items[this.SelectedIdx];
			isFolder = item.ImageIndex == 0;
			string oldFilePath = path + item.Text;
			string newFilePath = path + name + ext;
			if ( (oldFilePath == newFilePath) || File.Exists(newFilePath) || Directory.Exists(newFilePath))
			{
				if (isFolder)	MessageBox.Show(Consts.sFolderCantBeRenamed, Consts.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				else			MessageBox.Show(Consts.sFileCantBeRenamed, Consts.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				return false;
			}
			if (isFolder) Directory.Move(oldFilePath, newFilePath);
			else File.Move(oldFilePath, newFilePath);
			return true;
		}

		public void callDelete_Click(object sender, System.EventArgs e) 
		{
			ListViewItem item = listView.Items[this.SelectedIdx];
			if (item.Text == UPDIR)
				return;

			isFolder = item.ImageIndex == 0;

			try {
			if (MessageBox.Show(Consts.sToDelete + item.Text + " ?", Consts.sAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2) == DialogResult.Yes )
			{
				// Folders are deleted recursively. FileDeleteNotify is raised only for files.
				if (isFolder)	Directory.Delete(path + item.Text, true);
				else	
				{
					File.Delete(path + item.Text);
					OnFileDeleteNotify(item.Text);
				}
				FillList();
			}
			}
			catch (Exception)
			{
				MessageBox.Show(Consts.sCantDelete, Consts.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}
		}

	}
}
