/*
 * Hosts the app's two screens inside one panel and switches between them: a folder browser
 * (FileListExplorer plus its toolbar) and a note editor (RichInkControl plus its toolbar). Only
 * one screen is visible and fill-docked at a time; ActivateEditor and ActivateFileManager swap
 * them by flipping Visible and Dock. Toolbar buttons toggle small pop-up tool panels, which are
 * placed in the bottom-right corner above the soft keyboard whenever the form resizes or the
 * keyboard appears. At load the form picks 64 or 32 pixel icons and the toolbar height from the
 * display scale, and reads the stored home folder. The open note's full path is kept in
 * Program.CurrentFile, and every action that would drop unsaved edits first offers Yes/No/Cancel
 * through the editor's IsModified flag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;


namespace AgileNotesTouch
{
    /// <summary>
    /// Summary description for FormMain.
    /// </summary>
    public class FormMain : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.Panel pnlFile;
        private System.Windows.Forms.Panel pnlFileManager;
        private System.Windows.Forms.Panel pnlFileToolbar;
        /// <summary>
        /// Folder browser; its path field is the folder being shown and is used directly as the
        /// prefix for opened and newly saved file names.
        /// </summary>
        private FileListExplorer fileManager;
        private ImageButton btnHome;
        private System.Windows.Forms.MenuItem mnuMain;
        private ImageButton btnNewDoc;
        private ImageButton btnTools;
        private ImageButton btnEditor;
        private ImageButton btnOpenDoc;
        private System.Windows.Forms.MenuItem mnuAbout;
        private ToolPanel pnlFileTools;
		private ImageButton tCopy;
		private ImageButton tNewFolder;
		private ImageButton tPaste;
		private ImageButton tCut;
		private ImageButton tDelete;
		private ImageButton tRename;
		private System.Windows.Forms.Panel pnlEditor;
		private System.Windows.Forms.Panel pnlEditorArea;
		private ToolPanel pnlEditorTools;
		private ImageButton opRedo;
		private ImageButton opUndo;
		private ImageButton opZoomOut;
		private ImageButton opNoZoom;
		private ImageButton opZoomIn;
		private System.Windows.Forms.Panel pnlEditorToolbar;
        private ImageButton btnFileManager;
		private ImageButton btnEditorTools;
		private ImageButton btnSaveAs;
		private ImageButton btnSave;
		private ImageButton btnFormatTools;
		private ToolPanel pnlFormatTools;
		private ImageButton tBullet;
		private ImageButton tRed;
		private ImageButton tGreen;
		private ImageButton tBlue;
		private ImageButton tUnderline;
		private ImageButton tItalic;
		private ImageButton tBold;
		private ImageButton tBlack;
		/// <summary>
		/// Note editor; its IsModified flag decides whether any save prompt appears before opening,
		/// creating, exiting or closing.
		/// </summary>
		private RichInkControl richEdit;
		private ImageButton tStrikeout;
		/// <summary>
		/// Soft keyboard; while it is enabled, its Bounds height is taken off the main panel and
		/// added to the pop-up offsets.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label txtFile;

        /// <summary>
        /// Pop-up with the set-home and exit buttons; mnuGeneral_Click moves it into whichever
        /// screen is showing before it is displayed.
        /// </summary>
        private ToolPanel pnlMenu;
        private ImageButton btnExit;
        private ImageButton btnSetHome;

        private OneInstance instance;

        /// <summary>
        /// Toolbar height in pixels: 80 at 192 DPI and 40 otherwise, set by LoadButtonIcons, which
        /// therefore has to run before the toolbars are sized.
        /// </summary>
        int sizeToolBarH;

        public FormMain()
        {
            // Captions and icons are not set here; mainForm_Load assigns them once the display
            // scale is known.
            InitializeComponent();
        }
        // end constructor

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.mnuMain = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.pnlFile = new System.Windows.Forms.Panel();
			this.pnlFileTools = new AgileNotesTouch.ToolPanel();
			this.tDelete = new AgileNotesTouch.ImageButton();
			this.tRename = new AgileNotesTouch.ImageButton();
			this.tNewFolder = new AgileNotesTouch.ImageButton();
			this.tPaste = new AgileNotesTouch.ImageButton();
			this.tCut = new AgileNotesTouch.ImageButton();
			this.tCopy = new AgileNotesTouch.ImageButton();
			this.pnlFileManager = new System.Windows.Forms.Panel();
			this.fileManager = new AgileNotesTouch.FileListExplorer();
			this.pnlFileToolbar = new System.Windows.Forms.Panel();
			this.btnEditor = new AgileNotesTouch.ImageButton();
			this.btnOpenDoc = new AgileNotesTouch.ImageButton();
			this.btnNewDoc = new AgileNotesTouch.ImageButton();
			this.btnTools = new AgileNotesTouch.ImageButton();
			this.btnHome = new AgileNotesTouch.ImageButton();
			this.pnlEditor = new System.Windows.Forms.Panel();
			this.pnlEditorTools = new AgileNotesTouch.ToolPanel();
			this.opRedo = new AgileNotesTouch.ImageButton();
			this.opUndo = new AgileNotesTouch.ImageButton();
			this.opZoomOut = new AgileNotesTouch.ImageButton();
			this.opNoZoom = new AgileNotesTouch.ImageButton();
			this.opZoomIn = new AgileNotesTouch.ImageButton();
			this.pnlEditorArea = new System.Windows.Forms.Panel();
			this.pnlFormatTools = new AgileNotesTouch.ToolPanel();
			this.tBlack = new AgileNotesTouch.ImageButton();
			this.tBullet = new AgileNotesTouch.ImageButton();
			this.tRed = new AgileNotesTouch.ImageButton();
			this.tGreen = new AgileNotesTouch.ImageButton();
			this.tStrikeout = new AgileNotesTouch.ImageButton();
			this.tBlue = new AgileNotesTouch.ImageButton();
			this.tUnderline = new AgileNotesTouch.ImageButton();
			this.tItalic = new AgileNotesTouch.ImageButton();
			this.tBold = new AgileNotesTouch.ImageButton();
			this.richEdit = new AgileNotesTouch.RichInkControl();
			this.txtFile = new System.Windows.Forms.Label();
			this.pnlEditorToolbar = new System.Windows.Forms.Panel();
			this.btnFileManager = new AgileNotesTouch.ImageButton();
			this.btnEditorTools = new AgileNotesTouch.ImageButton();
			this.btnSaveAs = new AgileNotesTouch.ImageButton();
			this.btnSave = new AgileNotesTouch.ImageButton();
			this.btnFormatTools = new AgileNotesTouch.ImageButton();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.pnlMenu = new AgileNotesTouch.ToolPanel();
			this.btnExit = new AgileNotesTouch.ImageButton();
			this.btnSetHome = new AgileNotesTouch.ImageButton();
			this.pnlFile.SuspendLayout();
			this.pnlFileTools.SuspendLayout();
			this.pnlFileManager.SuspendLayout();
			this.pnlFileToolbar.SuspendLayout();
			this.pnlEditor.SuspendLayout();
			this.pnlEditorTools.SuspendLayout();
			this.pnlEditorArea.SuspendLayout();
			this.pnlFormatTools.SuspendLayout();
			this.pnlEditorToolbar.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.pnlMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.mnuMain);
			this.mainMenu.MenuItems.Add(this.mnuAbout);
			// 
			// mnuMain
			// 
			this.mnuMain.Text = "";
			this.mnuMain.Click += new System.EventHandler(this.mnuGeneral_Click);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Text = "";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// pnlFile
			// 
			this.pnlFile.Controls.Add(this.pnlFileTools);
			this.pnlFile.Controls.Add(this.pnlFileManager);
			this.pnlFile.Controls.Add(this.pnlFileToolbar);
			this.pnlFile.Location = new System.Drawing.Point(0, 0);
			this.pnlFile.Name = "pnlFile";
			this.pnlFile.Size = new System.Drawing.Size(240, 268);
			// 
			// pnlFileTools
			// 
			this.pnlFileTools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlFileTools.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.pnlFileTools.Controls.Add(this.tDelete);
			this.pnlFileTools.Controls.Add(this.tRename);
			this.pnlFileTools.Controls.Add(this.tNewFolder);
			this.pnlFileTools.Controls.Add(this.tPaste);
			this.pnlFileTools.Controls.Add(this.tCut);
			this.pnlFileTools.Controls.Add(this.tCopy);
			this.pnlFileTools.Location = new System.Drawing.Point(91, 144);
			this.pnlFileTools.Name = "pnlFileTools";
			this.pnlFileTools.Size = new System.Drawing.Size(134, 82);
			this.pnlFileTools.Visible = false;
			// 
			// tDelete
			// 
			this.tDelete.Location = new System.Drawing.Point(89, 41);
			this.tDelete.Name = "tDelete";
			this.tDelete.Size = new System.Drawing.Size(44, 40);
			this.tDelete.TabIndex = 5;
			this.tDelete.TabStop = false;
			this.tDelete.Click += new System.EventHandler(this.tDelete_Click);
			// 
			// tRename
			// 
			this.tRename.Location = new System.Drawing.Point(45, 41);
			this.tRename.Name = "tRename";
			this.tRename.Size = new System.Drawing.Size(44, 40);
			this.tRename.TabIndex = 4;
			this.tRename.TabStop = false;
			this.tRename.Click += new System.EventHandler(this.tRename_Click);
			// 
			// tNewFolder
			// 
			this.tNewFolder.Location = new System.Drawing.Point(1, 41);
			this.tNewFolder.Name = "tNewFolder";
			this.tNewFolder.Size = new System.Drawing.Size(44, 40);
			this.tNewFolder.TabIndex = 3;
			this.tNewFolder.TabStop = false;
			this.tNewFolder.Click += new System.EventHandler(this.tNewFolder_Click);
			// 
			// tPaste
			// 
			this.tPaste.Location = new System.Drawing.Point(89, 1);
			this.tPaste.Name = "tPaste";
			this.tPaste.Size = new System.Drawing.Size(44, 40);
			this.tPaste.TabIndex = 2;
			this.tPaste.TabStop = false;
			this.tPaste.Click += new System.EventHandler(this.tPaste_Click);
			// 
			// tCut
			// 
			this.tCut.Location = new System.Drawing.Point(45, 1);
			this.tCut.Name = "tCut";
			this.tCut.Size = new System.Drawing.Size(44, 40);
			this.tCut.TabIndex = 1;
			this.tCut.TabStop = false;
			this.tCut.Click += new System.EventHandler(this.tCut_Click);
			// 
			// tCopy
			// 
			this.tCopy.Location = new System.Drawing.Point(1, 1);
			this.tCopy.Name = "tCopy";
			this.tCopy.Size = new System.Drawing.Size(44, 40);
			this.tCopy.TabIndex = 0;
			this.tCopy.TabStop = false;
			this.tCopy.Click += new System.EventHandler(this.tCopy_Click);
			// 
			// pnlFileManager
			// 
			this.pnlFileManager.Controls.Add(this.fileManager);
			this.pnlFileManager.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlFileManager.Location = new System.Drawing.Point(0, 0);
			this.pnlFileManager.Name = "pnlFileManager";
			this.pnlFileManager.Size = new System.Drawing.Size(240, 228);
			// 
			// fileManager
			// 
			this.fileManager.BackColor = System.Drawing.SystemColors.Window;
			this.fileManager.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileManager.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.fileManager.Location = new System.Drawing.Point(0, 0);
			this.fileManager.Name = "fileManager";
			this.fileManager.Size = new System.Drawing.Size(240, 228);
			this.fileManager.TabIndex = 0;
			this.fileManager.FileDeleteNotify += new System.EventHandler(this.fileManager_FileDeleteNotify);
			this.fileManager.FileLoadNotify += new System.EventHandler(this.fileManager_FileLoadNotify);
			// 
			// pnlFileToolbar
			// 
			this.pnlFileToolbar.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.pnlFileToolbar.Controls.Add(this.btnEditor);
			this.pnlFileToolbar.Controls.Add(this.btnOpenDoc);
			this.pnlFileToolbar.Controls.Add(this.btnNewDoc);
			this.pnlFileToolbar.Controls.Add(this.btnTools);
			this.pnlFileToolbar.Controls.Add(this.btnHome);
			this.pnlFileToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlFileToolbar.Location = new System.Drawing.Point(0, 228);
			this.pnlFileToolbar.Name = "pnlFileToolbar";
			this.pnlFileToolbar.Size = new System.Drawing.Size(240, 40);
			// 
			// btnEditor
			// 
			this.btnEditor.Location = new System.Drawing.Point(192, 0);
			this.btnEditor.Name = "btnEditor";
			this.btnEditor.Size = new System.Drawing.Size(48, 40);
			this.btnEditor.TabIndex = 4;
			this.btnEditor.TabStop = false;
			this.btnEditor.Click += new System.EventHandler(this.btnEditor_Click);
			// 
			// btnOpenDoc
			// 
			this.btnOpenDoc.Location = new System.Drawing.Point(96, 0);
			this.btnOpenDoc.Name = "btnOpenDoc";
			this.btnOpenDoc.ShowCaption = false;
			this.btnOpenDoc.Size = new System.Drawing.Size(48, 40);
			this.btnOpenDoc.TabIndex = 3;
			this.btnOpenDoc.TabStop = false;
			this.btnOpenDoc.Click += new System.EventHandler(this.btnOpenDoc_Click);
			// 
			// btnNewDoc
			// 
			this.btnNewDoc.Location = new System.Drawing.Point(144, 0);
			this.btnNewDoc.Name = "btnNewDoc";
			this.btnNewDoc.ShowCaption = false;
			this.btnNewDoc.Size = new System.Drawing.Size(48, 40);
			this.btnNewDoc.TabIndex = 2;
			this.btnNewDoc.TabStop = false;
			this.btnNewDoc.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// btnTools
			// 
			this.btnTools.Checked = true;
			this.btnTools.Location = new System.Drawing.Point(48, 0);
			this.btnTools.Name = "btnTools";
			this.btnTools.ShowCaption = false;
			this.btnTools.Size = new System.Drawing.Size(48, 40);
			this.btnTools.TabIndex = 1;
			this.btnTools.TabStop = false;
			this.btnTools.Click += new System.EventHandler(this.btnTools_Click);
			// 
			// btnHome
			// 
			this.btnHome.Checked = false;
			this.btnHome.Location = new System.Drawing.Point(0, 0);
			this.btnHome.Name = "btnHome";
			this.btnHome.ShowCaption = false;
			this.btnHome.Size = new System.Drawing.Size(48, 40);
			this.btnHome.TabIndex = 0;
			this.btnHome.TabStop = false;
			this.btnHome.Click += new System.EventHandler(this.btnGoHome_Click);
			// 
			// pnlEditor
			// 
			this.pnlEditor.Controls.Add(this.pnlFormatTools);
			this.pnlEditor.Controls.Add(this.pnlEditorTools);
			this.pnlEditor.Controls.Add(this.pnlEditorArea);
			this.pnlEditor.Controls.Add(this.pnlEditorToolbar);
			this.pnlEditor.Location = new System.Drawing.Point(0, 0);
			this.pnlEditor.Name = "pnlEditor";
			this.pnlEditor.Size = new System.Drawing.Size(240, 268);
			this.pnlEditor.Visible = false;
			// 
			// pnlEditorTools
			// 
			this.pnlEditorTools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlEditorTools.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.pnlEditorTools.Controls.Add(this.opRedo);
			this.pnlEditorTools.Controls.Add(this.opUndo);
			this.pnlEditorTools.Controls.Add(this.opZoomOut);
			this.pnlEditorTools.Controls.Add(this.opNoZoom);
			this.pnlEditorTools.Controls.Add(this.opZoomIn);
			this.pnlEditorTools.Location = new System.Drawing.Point(91, 144);
			this.pnlEditorTools.Name = "pnlEditorTools";
			this.pnlEditorTools.Size = new System.Drawing.Size(134, 82);
			this.pnlEditorTools.Visible = false;
			// 
			// opRedo
			// 
			this.opRedo.Location = new System.Drawing.Point(67, 41);
			this.opRedo.Name = "opRedo";
			this.opRedo.Size = new System.Drawing.Size(66, 40);
			this.opRedo.TabIndex = 4;
			this.opRedo.TabStop = false;
			this.opRedo.Click += new System.EventHandler(this.opRedo_Click);
			// 
			// opUndo
			// 
			this.opUndo.Location = new System.Drawing.Point(1, 41);
			this.opUndo.Name = "opUndo";
			this.opUndo.Size = new System.Drawing.Size(66, 40);
			this.opUndo.TabIndex = 3;
			this.opUndo.TabStop = false;
			this.opUndo.Click += new System.EventHandler(this.opUndo_Click);
			// 
			// opZoomOut
			// 
			this.opZoomOut.Location = new System.Drawing.Point(89, 1);
			this.opZoomOut.Name = "opZoomOut";
			this.opZoomOut.Size = new System.Drawing.Size(44, 40);
			this.opZoomOut.TabIndex = 2;
			this.opZoomOut.TabStop = false;
			this.opZoomOut.Click += new System.EventHandler(this.opZoomOut_Click);
			// 
			// opNoZoom
			// 
			this.opNoZoom.Location = new System.Drawing.Point(45, 1);
			this.opNoZoom.Name = "opNoZoom";
			this.opNoZoom.Size = new System.Drawing.Size(44, 40);
			this.opNoZoom.TabIndex = 1;
			this.opNoZoom.TabStop = false;
			this.opNoZoom.Click += new System.EventHandler(this.opNoZoom_Click);
			// 
			// opZoomIn
			// 
			this.opZoomIn.Location = new System.Drawing.Point(1, 1);
			this.opZoomIn.Name = "opZoomIn";
			this.opZoomIn.Size = new System.Drawing.Size(44, 40);
			this.opZoomIn.TabIndex = 0;
			this.opZoomIn.TabStop = false;
			this.opZoomIn.Click += new System.EventHandler(this.opZoomIn_Click);
			// 
			// pnlEditorArea
			// 
			this.pnlEditorArea.Controls.Add(this.richEdit);
			this.pnlEditorArea.Controls.Add(this.txtFile);
			this.pnlEditorArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlEditorArea.Location = new System.Drawing.Point(0, 0);
			this.pnlEditorArea.Name = "pnlEditorArea";
			this.pnlEditorArea.Size = new System.Drawing.Size(240, 228);
			// 
			// pnlFormatTools
			// 
			this.pnlFormatTools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlFormatTools.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.pnlFormatTools.Controls.Add(this.tBlack);
			this.pnlFormatTools.Controls.Add(this.tBullet);
			this.pnlFormatTools.Controls.Add(this.tRed);
			this.pnlFormatTools.Controls.Add(this.tGreen);
			this.pnlFormatTools.Controls.Add(this.tStrikeout);
			this.pnlFormatTools.Controls.Add(this.tBlue);
			this.pnlFormatTools.Controls.Add(this.tUnderline);
			this.pnlFormatTools.Controls.Add(this.tItalic);
			this.pnlFormatTools.Controls.Add(this.tBold);
			this.pnlFormatTools.Location = new System.Drawing.Point(3, 84);
			this.pnlFormatTools.Name = "pnlFormatTools";
			this.pnlFormatTools.Size = new System.Drawing.Size(134, 122);
			this.pnlFormatTools.Visible = false;
			// 
			// tBlack
			// 
			this.tBlack.Location = new System.Drawing.Point(89, 41);
			this.tBlack.Name = "tBlack";
			this.tBlack.Size = new System.Drawing.Size(44, 40);
			this.tBlack.TabIndex = 7;
			this.tBlack.TabStop = false;
			this.tBlack.Click += new System.EventHandler(this.btnBlack_Click);
			// 
			// tBullet
			// 
			this.tBullet.Location = new System.Drawing.Point(1, 41);
			this.tBullet.Name = "tBullet";
			this.tBullet.Size = new System.Drawing.Size(44, 40);
			this.tBullet.TabIndex = 6;
			this.tBullet.TabStop = false;
			this.tBullet.Click += new System.EventHandler(this.btnBullet_Click);
			// 
			// tRed
			// 
			this.tRed.Location = new System.Drawing.Point(89, 81);
			this.tRed.Name = "tRed";
			this.tRed.Size = new System.Drawing.Size(44, 40);
			this.tRed.TabIndex = 5;
			this.tRed.TabStop = false;
			this.tRed.Click += new System.EventHandler(this.btnRed_Click);
			// 
			// tGreen
			// 
			this.tGreen.Location = new System.Drawing.Point(45, 81);
			this.tGreen.Name = "tGreen";
			this.tGreen.Size = new System.Drawing.Size(44, 40);
			this.tGreen.TabIndex = 4;
			this.tGreen.TabStop = false;
			this.tGreen.Click += new System.EventHandler(this.btnGreen_Click);
			// 
			// tStrikeout
			// 
			this.tStrikeout.Location = new System.Drawing.Point(45, 41);
			this.tStrikeout.Name = "tStrikeout";
			this.tStrikeout.Size = new System.Drawing.Size(44, 40);
			this.tStrikeout.TabIndex = 8;
			this.tStrikeout.TabStop = false;
			this.tStrikeout.Click += new System.EventHandler(this.btnStrikeout_Click);
			// 
			// tBlue
			// 
			this.tBlue.Location = new System.Drawing.Point(1, 81);
			this.tBlue.Name = "tBlue";
			this.tBlue.Size = new System.Drawing.Size(44, 40);
			this.tBlue.TabIndex = 3;
			this.tBlue.TabStop = false;
			this.tBlue.Click += new System.EventHandler(this.btnBlue_Click);
			// 
			// tUnderline
			// 
			this.tUnderline.Location = new System.Drawing.Point(89, 1);
			this.tUnderline.Name = "tUnderline";
			this.tUnderline.Size = new System.Drawing.Size(44, 40);
			this.tUnderline.TabIndex = 2;
			this.tUnderline.TabStop = false;
			this.tUnderline.Click += new System.EventHandler(this.btnUnderline_Click);
			// 
			// tItalic
			// 
			this.tItalic.Location = new System.Drawing.Point(45, 1);
			this.tItalic.Name = "tItalic";
			this.tItalic.Size = new System.Drawing.Size(44, 40);
			this.tItalic.TabIndex = 1;
			this.tItalic.TabStop = false;
			this.tItalic.Click += new System.EventHandler(this.btnItalic_Click);
			// 
			// tBold
			// 
			this.tBold.Location = new System.Drawing.Point(1, 1);
			this.tBold.Name = "tBold";
			this.tBold.Size = new System.Drawing.Size(44, 40);
			this.tBold.TabIndex = 0;
			this.tBold.TabStop = false;
			this.tBold.Click += new System.EventHandler(this.btnBold_Click);
			// 
			// richEdit
			// 
			this.richEdit.BackColor = System.Drawing.Color.White;
			this.richEdit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.richEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richEdit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.richEdit.Location = new System.Drawing.Point(0, 14);
			this.richEdit.Name = "richEdit";
			this.richEdit.Size = new System.Drawing.Size(240, 214);
			this.richEdit.TabIndex = 0;
			// 
			// txtFile
			// 
			this.txtFile.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.txtFile.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtFile.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.txtFile.Location = new System.Drawing.Point(0, 0);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(240, 14);
			// 
			// pnlEditorToolbar
			// 
			this.pnlEditorToolbar.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.pnlEditorToolbar.Controls.Add(this.btnFileManager);
			this.pnlEditorToolbar.Controls.Add(this.btnEditorTools);
			this.pnlEditorToolbar.Controls.Add(this.btnSaveAs);
			this.pnlEditorToolbar.Controls.Add(this.btnSave);
			this.pnlEditorToolbar.Controls.Add(this.btnFormatTools);
			this.pnlEditorToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlEditorToolbar.Location = new System.Drawing.Point(0, 228);
			this.pnlEditorToolbar.Name = "pnlEditorToolbar";
			this.pnlEditorToolbar.Size = new System.Drawing.Size(240, 40);
			// 
			// btnFileManager
			// 
			this.btnFileManager.Location = new System.Drawing.Point(192, 0);
			this.btnFileManager.Name = "btnFileManager";
			this.btnFileManager.Size = new System.Drawing.Size(48, 40);
			this.btnFileManager.TabIndex = 4;
			this.btnFileManager.TabStop = false;
			this.btnFileManager.Click += new System.EventHandler(this.btnFileManager_Click);
			// 
			// btnEditorTools
			// 
			this.btnEditorTools.Checked = true;
			this.btnEditorTools.Location = new System.Drawing.Point(48, 0);
			this.btnEditorTools.Name = "btnEditorTools";
			this.btnEditorTools.ShowCaption = false;
			this.btnEditorTools.Size = new System.Drawing.Size(48, 40);
			this.btnEditorTools.TabIndex = 3;
			this.btnEditorTools.TabStop = false;
			this.btnEditorTools.Click += new System.EventHandler(this.btnEditorTools_Click);
			// 
			// btnSaveAs
			// 
			this.btnSaveAs.Location = new System.Drawing.Point(144, 0);
			this.btnSaveAs.Name = "btnSaveAs";
			this.btnSaveAs.Size = new System.Drawing.Size(48, 40);
			this.btnSaveAs.TabIndex = 2;
			this.btnSaveAs.TabStop = false;
			this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
			// 
			// btnSave
			// 
			this.btnSave.Checked = true;
			this.btnSave.Location = new System.Drawing.Point(96, 0);
			this.btnSave.Name = "btnSave";
			this.btnSave.ShowCaption = false;
			this.btnSave.Size = new System.Drawing.Size(48, 40);
			this.btnSave.TabIndex = 1;
			this.btnSave.TabStop = false;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnFormatTools
			// 
			this.btnFormatTools.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.btnFormatTools.Checked = true;
			this.btnFormatTools.ForeColor = System.Drawing.Color.Black;
			this.btnFormatTools.Location = new System.Drawing.Point(0, 0);
			this.btnFormatTools.Name = "btnFormatTools";
			this.btnFormatTools.Size = new System.Drawing.Size(48, 40);
			this.btnFormatTools.TabIndex = 0;
			this.btnFormatTools.TabStop = false;
			this.btnFormatTools.Click += new System.EventHandler(this.btnFormat_Click);
			// 
			// inputPanel
			// 
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.pnlEditor);
			this.pnlMain.Controls.Add(this.pnlMenu);
			this.pnlMain.Controls.Add(this.pnlFile);
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(240, 268);
			// 
			// pnlMenu
			// 
			this.pnlMenu.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pnlMenu.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.pnlMenu.Controls.Add(this.btnExit);
			this.pnlMenu.Controls.Add(this.btnSetHome);
			this.pnlMenu.Location = new System.Drawing.Point(0, 144);
			this.pnlMenu.Name = "pnlMenu";
			this.pnlMenu.Size = new System.Drawing.Size(50, 82);
			this.pnlMenu.Visible = false;
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(1, 41);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(48, 40);
			this.btnExit.TabIndex = 4;
			this.btnExit.TabStop = false;
			this.btnExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// btnSetHome
			// 
			this.btnSetHome.Location = new System.Drawing.Point(1, 1);
			this.btnSetHome.Name = "btnSetHome";
			this.btnSetHome.Size = new System.Drawing.Size(48, 40);
			this.btnSetHome.TabIndex = 3;
			this.btnSetHome.TabStop = false;
			this.btnSetHome.Click += new System.EventHandler(this.mnuSetHome_Click);
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.pnlMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "FormMain";
			this.Text = "AgileNotes 3.0 Touch";
			this.Load += new System.EventHandler(this.mainForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Resize += new System.EventHandler(this.FormMain_Resize);
			this.pnlFile.ResumeLayout(false);
			this.pnlFileTools.ResumeLayout(false);
			this.pnlFileManager.ResumeLayout(false);
			this.pnlFileToolbar.ResumeLayout(false);
			this.pnlEditor.ResumeLayout(false);
			this.pnlEditorTools.ResumeLayout(false);
			this.pnlEditorArea.ResumeLayout(false);
			this.pnlFormatTools.ResumeLayout(false);
			this.pnlEditorToolbar.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.pnlMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
        #endregion


        // ####################################################################
        // Work with form
        // ####################################################################

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Returns the folder currently shown in the browser, which is also the folder new files
        /// are saved into.
        /// </summary>
        public string GetCurrentPath()
        {
            return fileManager.path;
        }



        /// <summary>
        /// The setter discards the value, so callers change the label through the returned instance
        /// rather than replacing it.
        /// </summary>
        public System.Windows.Forms.Label labelFile
        {
            get { return txtFile;  }
            set {;}
        }



        // lang support

        private void LoadCaptionStrings()
        {
          // Copies each localized string from Consts onto the menu items and buttons;
          // mainForm_Load calls this only at 192 DPI, so at other scales the captions keep their
          // designer values.
          mnuMain.Text = Consts.sMenu;
          mnuAbout.Text = Consts.sAbout;
          btnSetHome.Text = Consts.sSetHome;
          btnExit.Text = Consts.sExit;
          btnHome.Text = Consts.sHome;
          btnTools.Text = Consts.sTools;
          btnNewDoc.Text = Consts.sNewDoc;
          btnOpenDoc.Text = Consts.sOpenDoc;
          btnEditor.Text = Consts.sEditor;
          tCopy.Text = Consts.sCopy;
          tCut.Text = Consts.sCut;
          tPaste.Text = Consts.sPaste;
          tNewFolder.Text = Consts.sNewFolder;
          tRename.Text = Consts.sRename;
          tDelete.Text = Consts.sDelete;
          btnFormatTools.Text = Consts.sFormatTools;
          btnSave.Text = Consts.sSave;
          btnSaveAs.Text = Consts.sSaveAs;
          btnEditorTools.Text = Consts.sEditorTools;
          btnFileManager.Text = Consts.sFileManager;
          tBold.Text = Consts.sBold;
          tItalic.Text = Consts.sItalic;
          tUnderline.Text = Consts.sUnderline;
          tStrikeout.Text = Consts.sStrikeout;
          tBullet.Text = Consts.sBullet;
          tBlue.Text = Consts.sBlue;
          tGreen.Text = Consts.sGreen;
          tRed.Text = Consts.sRed;
          tBlack.Text = Consts.sBlack;
          opZoomIn.Text = Consts.sZoomIn;
          opNoZoom.Text = Consts.sNoZoom;
          opZoomOut.Text = Consts.sZoomOut;
          opUndo.Text = Consts.sUndo;
          opRedo.Text = Consts.sRedo;

          // Turns captions on for the buttons in all six button panels after the texts are
          // assigned.
          setShowCaptions( true );
        }

        /// <summary>
        /// Covers the six panels that hold image buttons; a button placed in any other panel would
        /// not be affected.
        /// </summary>
        private void setShowCaptions(bool value)
        {
          setShowCaptions4Panel( pnlMenu, value );
          setShowCaptions4Panel( pnlFileToolbar, value );
          setShowCaptions4Panel( pnlFileTools, value );
          setShowCaptions4Panel( pnlEditorToolbar, value );
          setShowCaptions4Panel( pnlFormatTools, value );
          setShowCaptions4Panel( pnlEditorTools, value );
        }

        private void setShowCaptions4Panel(Panel panel, bool value)
        {
          foreach( Control ctrl in panel.Controls )
          {
            // Children that are not image buttons are skipped, so a panel may mix in other
            // controls.
            if( !(ctrl is ImageButton) ) continue;

            ((ImageButton)ctrl).ShowCaption = value;
          }
        }



        // ####################################################################
        // Work with images
        // ####################################################################

        private void LoadButtonIcons()
        {
          // A scale height of exactly 192 takes the large set: 64 pixel images and 80 pixel
          // toolbars. Any other value, for example 96 or 131, gets the 32 pixel images and 40
          // pixel toolbars.
          if( this.CurrentAutoScaleDimensions.Height == 192.0F )
          {
            sizeToolBarH = 80;

            btnSetHome.Image = Resources.AgileNotesTouch.set_home64;
            btnExit.Image = Resources.AgileNotesTouch.exit64;

            btnHome.Image = Resources.AgileNotesTouch.b_home64;
            btnTools.Image = Resources.AgileNotesTouch.b_tools64;
            btnNewDoc.Image = Resources.AgileNotesTouch.b_newdoc64;
            btnOpenDoc.Image = Resources.AgileNotesTouch.b_opendoc64;
            btnEditor.Image = Resources.AgileNotesTouch.b_editor64;

            tCopy.Image = Resources.AgileNotesTouch.t_copy64;
            tCut.Image = Resources.AgileNotesTouch.t_cut64;
            tPaste.Image = Resources.AgileNotesTouch.t_paste64;
            tNewFolder.Image = Resources.AgileNotesTouch.t_newfolder64;
            tRename.Image = Resources.AgileNotesTouch.t_rename64;
            tDelete.Image = Resources.AgileNotesTouch.t_delete64;

            btnFormatTools.Image = Resources.AgileNotesTouch.b_format64;
            btnSave.Image = Resources.AgileNotesTouch.b_save64;
            btnSaveAs.Image = Resources.AgileNotesTouch.b_saveas64;
            btnEditorTools.Image = Resources.AgileNotesTouch.b_editortools64;
            btnFileManager.Image = Resources.AgileNotesTouch.b_filemanager64;
            tBold.Image = Resources.AgileNotesTouch.t_bold64;
            tItalic.Image = Resources.AgileNotesTouch.t_italic64;
            tUnderline.Image = Resources.AgileNotesTouch.t_underline64;
            tStrikeout.Image = Resources.AgileNotesTouch.t_strikeout64;
            tBullet.Image = Resources.AgileNotesTouch.t_bullet64;
            tBlue.Image = Resources.AgileNotesTouch.c_blue64;
            tGreen.Image = Resources.AgileNotesTouch.c_green64;
            tRed.Image = Resources.AgileNotesTouch.c_red64;
            tBlack.Image = Resources.AgileNotesTouch.c_black64;
            opZoomIn.Image = Resources.AgileNotesTouch.op_zoomin64;
            opNoZoom.Image = Resources.AgileNotesTouch.op_nozoom64;
            opZoomOut.Image = Resources.AgileNotesTouch.op_zoomout64;
            opUndo.Image = Resources.AgileNotesTouch.op_undo64;
            opRedo.Image = Resources.AgileNotesTouch.op_redo64;
          }
          else
          {
            sizeToolBarH = 40;

            btnSetHome.Image = Resources.AgileNotesTouch.set_home32;
            btnExit.Image = Resources.AgileNotesTouch.exit32;

            btnHome.Image = Resources.AgileNotesTouch.b_home32;
            btnTools.Image = Resources.AgileNotesTouch.b_tools32;
            btnNewDoc.Image = Resources.AgileNotesTouch.b_newdoc32;
            btnOpenDoc.Image = Resources.AgileNotesTouch.b_opendoc32;
            btnEditor.Image = Resources.AgileNotesTouch.b_editor32;

            tCopy.Image = Resources.AgileNotesTouch.t_copy32;
            tCut.Image = Resources.AgileNotesTouch.t_cut32;
            tPaste.Image = Resources.AgileNotesTouch.t_paste32;
            tNewFolder.Image = Resources.AgileNotesTouch.t_newfolder32;
            tRename.Image = Resources.AgileNotesTouch.t_rename32;
            tDelete.Image = Resources.AgileNotesTouch.t_delete32;

            btnFormatTools.Image = Resources.AgileNotesTouch.b_format32;
            btnSave.Image = Resources.AgileNotesTouch.b_save32;
            btnSaveAs.Image = Resources.AgileNotesTouch.b_saveas32;
            btnEditorTools.Image = Resources.AgileNotesTouch.b_editortools32;
            btnFileManager.Image = Resources.AgileNotesTouch.b_filemanager32;
            tBold.Image = Resources.AgileNotesTouch.t_bold32;
            tItalic.Image = Resources.AgileNotesTouch.t_italic32;
            tUnderline.Image = Resources.AgileNotesTouch.t_underline32;
            tStrikeout.Image = Resources.AgileNotesTouch.t_strikeout32;
            tBullet.Image = Resources.AgileNotesTouch.t_bullet32;
            tBlue.Image = Resources.AgileNotesTouch.c_blue32;
            tGreen.Image = Resources.AgileNotesTouch.c_green32;
            tRed.Image = Resources.AgileNotesTouch.c_red32;
            tBlack.Image = Resources.AgileNotesTouch.c_black32;
            opZoomIn.Image = Resources.AgileNotesTouch.op_zoomin32;
            opNoZoom.Image = Resources.AgileNotesTouch.op_nozoom32;
            opZoomOut.Image = Resources.AgileNotesTouch.op_zoomout32;
            opUndo.Image = Resources.AgileNotesTouch.op_undo32;
            opRedo.Image = Resources.AgileNotesTouch.op_redo32;
          }
        }



        // ####################################################################
        // Work with panels and buttons
        // ####################################################################


        private void mainForm_Load(object sender, System.EventArgs e)
        {
          // The wait cursor and suspended layout cover the icon loading and the first directory
          // listing, which can take a moment.
          Cursor.Current = Cursors.WaitCursor;
            this.SuspendLayout();

          if( this.CurrentAutoScaleDimensions.Height == 192.0F )
          {
            LoadCaptionStrings();
            // This loop looks only at the form's direct children, of which pnlMain is the only
            // one; the panel buttons get their captions through LoadCaptionStrings.
            foreach( Control ctrl in this.Controls )
            {
              if( ctrl is ImageButton )
              {
                ((ImageButton)ctrl).ShowCaption = true;
              }
            }
          }

            // Must come before the toolbar heights below, since it sets sizeToolBarH.
            LoadButtonIcons();

            // pnlMain is not docked, so it is sized by hand to the client area here and again in
            // the resize and keyboard handlers.
            pnlMain.Height = ClientRectangle.Height;
            pnlMain.Width = ClientRectangle.Width;
            pnlMenu.Visible = false;

            pnlFile.Dock = DockStyle.Fill;

            pnlFile.Height = pnlMain.ClientRectangle.Height;
            pnlFile.Width  = pnlMain.ClientRectangle.Width;
            pnlFile.Dock = DockStyle.Fill;

            pnlFileToolbar.Height = sizeToolBarH;
            pnlFileToolbar.Width  = pnlMain.ClientRectangle.Width;

            // The list gets whatever height the toolbar leaves: at 96 DPI, 268 - 40 = 228 pixels.
            pnlFileManager.Height = pnlMain.ClientRectangle.Height - pnlFileToolbar.Height;
            pnlFileManager.Width  = pnlMain.ClientRectangle.Width;

            // The editor starts hidden and undocked so that only the browser claims the fill area;
            // ActivateEditor docks it later.
            pnlEditor.Visible = false;
            pnlEditor.Dock = DockStyle.None;

            pnlEditor.Height = pnlMain.ClientRectangle.Height;
            pnlEditor.Width  = pnlMain.ClientRectangle.Width;

            pnlEditorToolbar.Height = sizeToolBarH;
            pnlEditorToolbar.Width  = pnlMain.ClientRectangle.Width;

            // Uses the file toolbar's height, which matches the editor toolbar because both were
            // set to sizeToolBarH above.
            pnlEditorArea.Height = pnlMain.ClientRectangle.Height - pnlFileToolbar.Height;
            pnlEditorArea.Width  = pnlMain.ClientRectangle.Width;

            // An empty setting means no home folder was chosen. The device root is used and
            // stored, so later reads return the separator ("\\" on the device).
            string path = DefaultRootFolder;
            if( path == String.Empty )
            {
                     path = Path.DirectorySeparatorChar.ToString();
                     DefaultRootFolder = path;
            }

            fileManager.fileList.View = System.Windows.Forms.View.Details;

            // The path has to be assigned before Load, which lists that folder.
            fileManager.path = path;
            fileManager.Load();

            this.ResumeLayout();
            Cursor.Current = Cursors.Default;
        }



        /// <summary>
        /// Each read or write creates a new Settings object and uses the key "DefaultRootFolder"; a
        /// read returns an empty string when nothing is stored.
        /// </summary>
        public string DefaultRootFolder
        {
            get
            {
                 Settings settings = new Settings();
                 return settings.GetSetting("DefaultRootFolder", String.Empty);
            }

            set
            {
                 Settings settings = new Settings();
                 settings.PutSetting("DefaultRootFolder", value);
            }
        }

        /// <summary>
        /// Applies the same empty-setting fallback as mainForm_Load, so the home button also works
        /// before a home folder has been chosen.
        /// </summary>
        private void btnGoHome_Click(object sender, System.EventArgs e)
        {
            string path = DefaultRootFolder;
            if( path == String.Empty )
            {
                path = Path.DirectorySeparatorChar.ToString();
                DefaultRootFolder = path;
            }
            fileManager.path = path;
            fileManager.Load();
        }

        private void mnuSetHome_Click(object sender, System.EventArgs e)
        {
            // If the current folder is already home, this returns before the pop-up menu is
            // hidden.
            if (DefaultRootFolder == fileManager.path)
            {
                MessageBox.Show(Consts.sCurrentFolderIsRoot);
                return;
            }
            // The question shows the existing home folder; only OK replaces it with the current
            // folder, and the menu closes on either answer.
            DialogResult dr = MessageBox.Show(Consts.sSetCurrentFolderAsRoot + DefaultRootFolder + " ?", Consts.sAttention,
                                              MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                                              MessageBoxDefaultButton.Button1);
            if (dr == DialogResult.OK)
                DefaultRootFolder = fileManager.path;

            pnlMenu.Visible = false;
        }

        /// <summary>
        /// Panel visibility and the button's pushed state are each flipped; they stay paired
        /// because the keyboard handler resets both together.
        /// </summary>
        private void btnTools_Click(object sender, System.EventArgs e)
        {
          pnlFileTools.Visible = !pnlFileTools.Visible;
          setToolPanelLocation( pnlFileTools );

          btnTools.Pushed = !btnTools.Pushed;
        }

        private void btnEditor_Click(object sender, System.EventArgs e)
        {
            ActivateEditor();
        }

        /// <summary>
        /// Undocking the hidden file screen stops it from competing with the editor for the fill
        /// area.
        /// </summary>
        private void ActivateEditor()
        {
          this.SuspendLayout();

          pnlFile.Visible = false;
          pnlFile.Dock = DockStyle.None;

          pnlEditor.Visible = true;
          pnlEditor.Dock = DockStyle.Fill;

          richEdit.Focus();

          this.ResumeLayout();
        }

        /// <summary>
        /// An empty name means no file is selected in the list, and then nothing happens.
        /// </summary>
        private void btnOpenDoc_Click(object sender, System.EventArgs e)
        {
          string fname = fileManager.getSelectedFileName();
          if( fname != string.Empty )
          {
            // danger? file may not have been saved
			if( richEdit.IsModified ) 
            {
				// Yes saves and then loads, No discards the edits, and Cancel or a cancelled save
				// keeps the current document.
				DialogResult response = MessageBox.Show(Consts.sFileWasModified_ToSave, Consts.sAttention,
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				
                // Yes saves first; for an untitled note this opens the Save As dialog, and
                // cancelling that dialog leaves IsModified set, which the check below catches.
                if( response == DialogResult.Yes ) 
                    this.btnSave_Click(sender, e);		// save file first
				
                else if( response == DialogResult.Cancel )
					return;
				if( response == DialogResult.Yes && richEdit.IsModified ) return;	// the save was cancelled
			}

            // Stores the selected name in the browser before loading it.
            fileManager.fileName = fname;

            // The path and the file name are joined directly, so fileManager.path is expected to
            // end with the separator, as the default root does.
            FileLoad(fileManager.path + fileManager.fileName );

            // The editor is shown only after the file has been read into it.
            ActivateEditor();
          }
        }

        /// <summary>
        /// The file tool buttons forward to the browser's own handlers, passing the original sender
        /// and arguments.
        /// </summary>
        private void tCopy_Click(object sender, System.EventArgs e)
        {
          fileManager.callCopy_Click(sender, e);
        }

        private void tCut_Click(object sender, System.EventArgs e)
        {
          fileManager.callCut_Click(sender, e);
        }

        private void tPaste_Click(object sender, System.EventArgs e)
        {
          fileManager.callPaste_Click(sender, e);
        }

        private void tDelete_Click(object sender, System.EventArgs e)
        {
          // After a delete the browser screen is shown again, even if the delete notification had
          // switched to the editor.
          fileManager.callDelete_Click(sender, e);
          ActivateFileManager();
        }

        private void tRename_Click(object sender, System.EventArgs e)
        {
          fileManager.callRename_Click(sender, e);
        }

        private void tNewFolder_Click(object sender, System.EventArgs e)
        {
          fileManager.callNewFolder_Click(sender, e);
        }

        private void btnFileManager_Click(object sender, System.EventArgs e)
        {
          ActivateFileManager();
        }

        private void ActivateFileManager()
        {
          this.SuspendLayout();

          pnlEditor.Visible = false;
          pnlEditor.Dock = DockStyle.None;

          pnlFile.Visible = true;
          pnlFile.Dock = DockStyle.Fill;

          fileManager.Focus();

          this.ResumeLayout();
        }

        /// <summary>
        /// The two editor pop-ups are mutually exclusive, so the other one is closed and its button
        /// released before this one toggles.
        /// </summary>
        private void btnFormat_Click(object sender, System.EventArgs e)
        {
          if( pnlEditorTools.Visible )
          {
            pnlEditorTools.Visible = false;
            btnEditorTools.Pushed = false;
          }

          pnlFormatTools.Visible = !pnlFormatTools.Visible;
          setToolPanelLocation( pnlFormatTools );

          btnFormatTools.Pushed = !btnFormatTools.Pushed;

          // Brought to the front so it draws above the editor area it overlaps.
          if( pnlFormatTools.Visible ) pnlFormatTools.BringToFront();
        }

        private void btnEditorTools_Click(object sender, System.EventArgs e)
        {
          if( pnlFormatTools.Visible )
          {
            pnlFormatTools.Visible = false;
            btnFormatTools.Pushed = false;
          }

          pnlEditorTools.Visible = !pnlEditorTools.Visible;
          setToolPanelLocation( pnlEditorTools );

          btnEditorTools.Pushed = !btnEditorTools.Pushed;

          if( pnlEditorTools.Visible ) pnlEditorTools.BringToFront();
        }

        private void btnBold_Click(object sender, System.EventArgs e)
        {
          // With no selection, the word at the caret is selected first; if that still selects
          // nothing, no style is applied.
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.ChangeBold();
        }

        private void btnItalic_Click(object sender, System.EventArgs e)
        {
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.ChangeItalic();
        }

        private void btnUnderline_Click(object sender, System.EventArgs e)
        {
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.ChangeUnderline();
        }

        private void btnStrikeout_Click(object sender, System.EventArgs e)
        {
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.ChangeStrikeout();
        }

        private void btnBullet_Click(object sender, System.EventArgs e)
        {
          // Bullets apply to the current paragraph, so no selection step is needed.
          richEdit.ChangeBullet();
        }

        private void btnBlue_Click(object sender, System.EventArgs e)
        {
          // Colors use the same select-the-word-at-the-caret fallback as the style buttons.
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.FontColor = InkFontColor.Blue;
        }

        private void btnGreen_Click(object sender, System.EventArgs e)
        {
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.FontColor = InkFontColor.Green;
        }

        private void btnRed_Click(object sender, System.EventArgs e)
        {
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.FontColor = InkFontColor.Red;
        }

        private void btnBlack_Click(object sender, System.EventArgs e)
        {
          if( !richEdit.IsSelected() ) richEdit.SelectWordAtPos();
          if( richEdit.IsSelected() ) richEdit.FontColor = InkFontColor.Black;
        }

        private void opZoomIn_Click(object sender, System.EventArgs e)
        {
          int zoom = richEdit.Zoom;
             // Zoom steps by 25 below 150 and by 50 from 150 up, stopping at 300: 100 gives 125,
             // 150, 200, 250, 300, and after that it stays at 300.
             if( zoom >= 150 && zoom != 300 ) zoom += 50;
             else if ( zoom < 150 )           zoom += 25;
          richEdit.Zoom = zoom;
        }

        private void opNoZoom_Click(object sender, System.EventArgs e)
        {
          richEdit.Zoom = 100;
        }

        private void opZoomOut_Click(object sender, System.EventArgs e)
        {
          int zoom = richEdit.Zoom;
             // Mirrors zoom in and stops at 50: 300 gives 250, 200, 150, 125, 100, 75, 50, and 50
             // is left unchanged because it is not above 50.
             if( zoom > 150 )   zoom -= 50;
             else if( zoom > 50 ) zoom -= 25;
          richEdit.Zoom = zoom;
        }

        private void opUndo_Click(object sender, System.EventArgs e)
        {
          richEdit.Undo();
        }

        private void opRedo_Click(object sender, System.EventArgs e)
        {
          richEdit.Redo();
        }

        private void SetAction( ActionMode action )
        {
        }

        /// <summary>
        /// The editor is cleared and the flag reset before reading; the format is chosen from the
        /// file name.
        /// </summary>
        public void FileLoad(string fname)
        {
          richEdit.ClearAll();
          richEdit.IsModified = false;

          richEdit.ReadFile( fname, richEdit.GetFileFormat( fname ) );
          richEdit.Zoom = 100;

          // The flag is cleared again after reading and zooming so that the freshly loaded text
          // counts as unchanged.
          richEdit.IsModified = false;
          // Holds the full path, which FileSave reuses and fileManager_FileDeleteNotify compares
          // against.
          Program.CurrentFile = fname;       // set what curr files name is
        }

        public void FileSave()
        {
          // Three cases: a modified note with a name is written to that file; an untitled note
          // goes to Save As whether or not it was modified; a named, unmodified note is left
          // alone.
          if( richEdit.IsModified && Program.CurrentFile != String.Empty )
          {
            richEdit.WriteFileAs( Program.CurrentFile, richEdit.GetFileFormat( Program.CurrentFile ) );
            richEdit.IsModified = false;
          }
          else
          {
            if( Program.CurrentFile == String.Empty )
            {
              FileSaveAs();
            }
          }
        }

        private void FileSaveAs()
        {
          // The writing is done by callbackSaveFile through the delegate; this method only
          // refreshes the list on OK so the new file appears.
          SaveBox save = new SaveBox( Program.frmMain, Consts.sNewFileName, "", new ActionDelegateSave( callbackSaveFile ) );
          if( save.ShowDialog() == DialogResult.OK ) {
              fileManager.FillList();
          }
        }

        /// <summary>
        /// The sender is the full path of the file chosen in the browser and is cast to string for
        /// FileLoad.
        /// </summary>
        public void fileManager_FileLoadNotify(object sender, System.EventArgs e)
        {
          if( richEdit.IsModified ) {
			  DialogResult response = MessageBox.Show(Consts.sFileWasModified_ToSave, Consts.sAttention,
				  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			  if( response == DialogResult.Yes )		// save file first
				  this.btnSave_Click(sender, e);		// save file first
			  else if( response == DialogResult.Cancel )
				  return;
			  // Yes followed by a cancelled Save As leaves IsModified set, and the load is
			  // abandoned.
			  if( response == DialogResult.Yes && richEdit.IsModified ) return;	// the save was cancelled
		  }

          FileLoad( (string)sender );
          ActivateEditor();
        }

        /// <summary>
        /// Returns true only after the note has been written; the name is relative and is joined to
        /// the browser's current folder.
        /// </summary>
        public bool callbackSaveFile( string name )
        {
           // A name whose base part is empty, such as ".txt" or "", is rejected.
           if( Path.GetFileNameWithoutExtension(name) == string.Empty ) return false;

          if( name != String.Empty )    // create new
          {
	          name = fileManager.path + name;

    	     // An existing file is overwritten only after an explicit Yes, with No as the default;
    	     // it is deleted first, and a failed delete is reported and nothing is written.
    	     if( File.Exists( name ) ) {
				if( MessageBox.Show( Consts.sFileExists_OverwriteIt, Consts.sAttention, MessageBoxButtons.YesNo,
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.Yes ) {
					// delete file
					try {
						File.Delete( name );
					}
					catch( Exception ) {
						MessageBox.Show(Consts.sCantOverwriteFile, Consts.sWarning, MessageBoxButtons.OK,
							      MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
						return false;
					}
				} else
					return false;
			}

            // On success the note becomes the current file, so later Save clicks write to this
            // path without asking.
            richEdit.WriteFileAs( name, richEdit.GetFileFormat( name ) );
            richEdit.IsModified = false;
            Program.CurrentFile = name;
            return true;
          }
          else {    // empty title - file should be empty! (i.e. clear([ctrl]N) must be pressed)
            MessageBox.Show(Consts.sFileNameCantBeEmpty, Consts.sAttention, MessageBoxButtons.OK,
            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            return false;
          }
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
          FileSave();
        }

        private void btnSaveAs_Click(object sender, System.EventArgs e)
        {
          FileSaveAs();
        }

        private void fileManager_FileDeleteNotify(object sender, System.EventArgs e)
        {
          // Only the deletion of the open note empties the editor.
          if( (string)sender != Program.CurrentFile ) return;
          // The flag is cleared first so that btnNew_Click does not offer to save the note whose
          // file was just deleted.
          richEdit.IsModified = false;
          btnNew_Click( sender, e );
        }

        private void btnNew_Click(object sender, System.EventArgs e)
        {
          // The same Yes/No/Cancel handling as opening a file, but shown with the error icon.
          if( richEdit.IsModified ) {
			  DialogResult response = MessageBox.Show(Consts.sFileWasModified_ToSave, Consts.sAttention,
				  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			  if( response == DialogResult.Yes )	// save file first
				  btnSave_Click(sender, e);
			  else if( response == DialogResult.Cancel )
				  return;
			  if( response == DialogResult.Yes && richEdit.IsModified ) return;	// the save was cancelled
		  }

          richEdit.ClearAll();

          SizeF sf = this.CurrentAutoScaleDimensions;
          // New notes start at 75% zoom at 192 DPI and at 100% otherwise.
          if( sf.Height == 192.0F )   richEdit.Zoom = 75;
          else                        richEdit.Zoom = 100;

          richEdit.IsModified = false;

          fileManager.SelectCurrentDirectory();
          ActivateEditor();
          // An empty current file marks the note as untitled, so the next Save goes to Save As.
          Program.CurrentFile = String.Empty;          // set what curr files name is
        }

        private void mnuExit_Click(object sender, System.EventArgs e)
        {
          if( richEdit.IsModified ) {
			  DialogResult response = MessageBox.Show(Consts.sFileWasModified_ToSave, Consts.sAttention,
				  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			  // No discards the edits; Cancel, or a save that is cancelled, keeps the application
			  // running.
			  if( response == DialogResult.Yes )	// save file first
				  this.FileSave();
			  else if( response == DialogResult.Cancel )
				  return;
			  // Exit goes ahead only after No, or after a Yes whose save cleared the modified
			  // flag.
			  if( response == DialogResult.Yes && richEdit.IsModified ) return;	// the save was cancelled
		  }

          Application.Exit();
        }

        private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
          // Instead of returning, this sets e.Cancel, which keeps the form open on Cancel or when
          // the save did not complete.
          if( richEdit.IsModified ) {
			  DialogResult response = MessageBox.Show(Consts.sFileWasModified_ToSave, Consts.sAttention,
				  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			  if( response == DialogResult.Yes )	    // save file first
				  this.btnSave_Click(sender, e);
			  else if( response == DialogResult.Cancel )
                  e.Cancel = true;
			  if( response == DialogResult.Yes && richEdit.IsModified ) e.Cancel = true;	// the save was cancelled
		  }
        }

        private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
        {
          this.SuspendLayout();

          if( inputPanel.Enabled )
          {
            // The main panel shrinks by the keyboard's height so the visible screen ends above it.
            pnlMain.Height = ClientRectangle.Height - inputPanel.Bounds.Height;

            // soft keyboard is displayed
            if( Screen.PrimaryScreen.Bounds.Height <= Screen.PrimaryScreen.Bounds.Width )
            {
              // On a landscape or square screen (height not greater than width), both toolbars and
              // all three pop-ups are hidden and their buttons released, which leaves room for
              // text above the keyboard.
              pnlFileToolbar.Visible = false;

              pnlFileTools.Visible = false;
              btnTools.Pushed = false;

              pnlEditorToolbar.Visible = false;

              pnlFormatTools.Visible = false;
              btnFormatTools.Pushed = false;

              pnlEditorTools.Visible = false;
              btnEditorTools.Pushed = false;
            }
          }
          else
          {
            pnlMain.Height = ClientRectangle.Height;

            // When the keyboard hides, the toolbars come back, but the pop-ups stay closed until
            // toggled again.
            pnlFileToolbar.Visible = true;
            pnlEditorToolbar.Visible = true;
          }

          // Pop-ups are repositioned every time because their offset depends on the keyboard's
          // height.
          setToolPanelLocation( pnlFileTools );
          setToolPanelLocation( pnlFormatTools );
          setToolPanelLocation( pnlEditorTools );
          setMenuPanelLocation( pnlMenu );

          this.ResumeLayout();
        }

        /// <summary>
        /// Width always follows the client area; height subtracts the keyboard while it is shown,
        /// as in the keyboard handler.
        /// </summary>
        private void FormMain_Resize(object sender, System.EventArgs e)
        {
          this.SuspendLayout();

          pnlMain.Width = ClientRectangle.Width;

          if( inputPanel.Enabled )
          {
            pnlMain.Height = ClientRectangle.Height - inputPanel.Bounds.Height;
          }
          else
          {
            pnlMain.Height = ClientRectangle.Height;
          }

          setToolPanelLocation( pnlFileTools );
          setToolPanelLocation( pnlFormatTools );
          setToolPanelLocation( pnlEditorTools );
            setMenuPanelLocation(pnlMenu);
          this.ResumeLayout();
        }

        /// <summary>
        /// Places a pop-up at the bottom-right corner of the client area. On a 240x268 client with
        /// a 134x82 panel and no keyboard: x = 240 - 134 - 2 = 104 and y = 268 - 82 - 2 = 184.
        /// </summary>
        private void setToolPanelLocation(ToolPanel pnl)
        {
          int offsetX = 2;
          int offsetY = 2;

          // Only a strictly landscape screen moves the panel 30 pixels in from the right edge; a
          // square screen keeps the 2 pixel margin.
          if( Screen.PrimaryScreen.Bounds.Height < Screen.PrimaryScreen.Bounds.Width )
          {
            offsetX = 30;
          }

          // While the keyboard is up, its height is added so the panel sits just above it.
          if( inputPanel.Enabled ) {
              offsetY += inputPanel.Bounds.Height;
          }

          pnl.Location = new Point( ClientRectangle.Width - pnl.Width - offsetX, ClientRectangle.Height - pnl.Height - offsetY );
        }

        /// <summary>
        /// Places the menu pop-up 2 pixels from the left edge at the same bottom offset: a 50x82
        /// panel on a 268 tall client gets y = 268 - 82 - 2 = 184.
        /// </summary>
        private void setMenuPanelLocation(ToolPanel pnl)
        {
            const int offsetX = 2;
            int offsetY = 2;

            if( inputPanel.Enabled )
            {
                offsetY += inputPanel.Bounds.Height;
            }

            pnl.Location = new Point( offsetX, ClientRectangle.Height - pnl.Height - offsetY );
        }

        private void mnuGeneral_Click(object sender, System.EventArgs e)
        {
            pnlMain.SuspendLayout();
            // On opening, the pop-up is moved into the screen being shown so that it draws over
            // it; a second click hides it.
            if( !pnlMenu.Visible  )
            {
                if( pnlFileManager.Visible )
                {
                    pnlMenu.Parent = pnlFile;
                }
                else
                {
                    pnlMenu.Parent = pnlEditor;
                }
                pnlMenu.Visible = true;
                // The panel is positioned after it has been reparented, since its location is
                // relative to the new parent.
                setMenuPanelLocation(pnlMenu);
                pnlMenu.BringToFront();
            }
            else
                pnlMenu.Visible = false;
            pnlMain.ResumeLayout();
        }


        private void mnuAbout_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show(Consts.sAboutText, Consts.sAboutTitle);
        }
    }
}
