/*
 * Hosts a native ink-editing window inside a WinForms control and exposes its modes, text,
 * formatting, undo and file I/O as properties and methods. Each mode setter maps an enum value to
 * an integer code, caches the value and sends the code to the hosted window's handle. The View and
 * Wrap getters ask the window for its state. Formatting properties fetch a 128-byte format block
 * from the window, patch single bytes and send it back. ReadFile and WriteFileAs stream documents
 * through callbacks that share the static fields fstream, fsize, fpos and buff, so only one stream
 * operation can run at a time across all instances.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.WindowsCE.Forms;
using GuiInterop;

namespace AgileNotesTouch
{
	/// <summary>
	/// The constructor must create the hosted window before any property setter runs, because every
	/// setter sends to its handle.
	/// </summary>
	public class RichInkControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The hosted native window; every message in this class goes to its NativeHandle.
		/// </summary>
		private WindowHost m_RichInk;
		/// <summary>
		/// Cached mode values, assigned before each setter's switch. The Action, Pointer, Layer and
		/// PageStyle getters return only these cached values, even when no handle existed and
		/// nothing was sent.
		/// </summary>
		private ActionMode m_Action;
		private ViewMode m_View;
		private PointerMode m_Pointer;
		private LayerMode m_Layer;
		private PageStyleMode m_PageStyle;
		private WrapMode m_Wrap;

		/// <summary>
		/// Cached values for VoiceBar and Zoom; their getters never query the window.
		/// </summary>
		private bool m_VoiceBar;
		private int m_Zoom;
		/// <summary>
		/// Stream state shared by ReadFile, WriteFileAs and the edit-stream callbacks; ReadFile and
		/// WriteFileAs reset it on every call.
		/// </summary>
		private static FileStream fstream;
		/// <summary>
		/// Byte count: the file length when reading, or the sum built up by the size callback when
		/// writing.
		/// </summary>
		private static int fsize;
		/// <summary>
		/// Offset into buff, advanced by the read and write callbacks.
		/// </summary>
		private static int fpos;
		/// <summary>
		/// Holds the whole document's bytes during a read or write.
		/// </summary>
		private static byte[] buff;
		#region Ink APIs
		/// <summary>
		/// The int overload is used for queries that return a code; the bool overload serves the
		/// IsModified getter.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint message, IntPtr wParam, uint lParam);

		[DllImport("coredll.dll")]
		public static extern bool SendMessage(IntPtr hWnd, uint message, uint wParam, uint lParam);
		#endregion
		#region Ink Interop APIs
		/// <summary>
		/// Called once in InitializeRichInk, before the "InkX" window is created.
		/// </summary>
		[DllImport("inkx.dll")]
		public static extern void InitInkX();
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		private void InitializeComponent()
		{ 
			this.SuspendLayout();
			// 
			// RichInkControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.Name = "RichInkControl";
			this.Size = new System.Drawing.Size(177, 170);

			this.ResumeLayout(false);

		}

		/// <summary>
		/// Builds the designer layout, creates the native window, then pushes default modes through
		/// the setters so the window and the cached fields start out in agreement.
		/// </summary>
		public RichInkControl()
		{
			InitializeComponent();
			InitializeRichInk();
			View = ViewMode.Writing;
			Pointer = PointerMode.Select;
			Layer = LayerMode.Smart;
			PageStyle = PageStyleMode.None;
			Wrap = WrapMode.Window;
			// Zoom and VoiceBar send without checking for a zero handle, unlike the mode setters
			// above.
			Zoom = 100;
			VoiceBar = false;
		}

		/// <summary>
		/// InitInkX runs before WindowHost creates the "InkX" window. Docking and parenting let the
		/// child fill this control and resize with it.
		/// </summary>
		private void InitializeRichInk() {
			InitInkX();
			m_RichInk = new WindowHost("InkX", 0, 0);
			m_RichInk.Dock = DockStyle.Fill;
			m_RichInk.Parent = this;
		}

		#region Public
		/// <summary>
		/// Sets three modes in one step. For example, Drawing sends View code 3, Pointer code 0 and
		/// Layer code 2. An unknown value throws ArgumentOutOfRangeException.
		/// </summary>
		public ActionMode Action
		{
			set
			{
				m_Action = value;
				switch (value)
				{
					case ActionMode.Smart:
						View = ViewMode.Typing;
						Pointer = PointerMode.Select;
						Layer = LayerMode.Smart;
						break;
					case ActionMode.Writing:
						View = ViewMode.Typing;
						Pointer = PointerMode.Select;
						Layer = LayerMode.Writing;
						break;
					case ActionMode.Drawing:
						View = ViewMode.Drawing;
						Pointer = PointerMode.Pen;
						Layer = LayerMode.Drawing;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown Action Mode.");
				}
			}
			// Returns the cached value and does not query the window.
			get
			{
				return m_Action;
			}
		}

		public ViewMode View
		{
			set
			{
				m_View = value;
				int mode = 0;
				// Typing maps to 0, Writing to 2 and Drawing to 3; code 1 is never sent.
				switch (value)
				{
					case ViewMode.Typing:
						mode = 0x0000;
						break;
					case ViewMode.Writing:
						mode = 0x0002;
						break;
					case ViewMode.Drawing:
						mode = 0x0003;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown ViewMode.");
				}
				// With a zero handle the value is only cached.
				if ((mode != -1) && (m_RichInk.NativeHandle != IntPtr.Zero))
					WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x051C, Convert.ToUInt32(mode), 0);
			}
			get
			{
				// Reads the mode back with a different message than the setter uses and refreshes
				// m_View. Any code other than 0, 2 or 3 throws.
				switch (RichInkControl.SendMessage(m_RichInk.NativeHandle, 0x04FE, IntPtr.Zero, 0))
				{
					case 0x0000:
						m_View = ViewMode.Typing;
						break;
					case 0x0002:
						m_View = ViewMode.Writing;
						break;
					case 0x0003:
						m_View = ViewMode.Drawing;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown ViewMode.");
				}
				return m_View;
			}
		}

		/// <summary>
		/// Select maps to 1, Pen to 0 and Space to 2.
		/// </summary>
		public PointerMode Pointer
		{
			set
			{
				m_Pointer = value;
				int mode = 0;
				switch (value)
				{
					case PointerMode.Select:
						mode = 0x0001;
						break;
					case PointerMode.Pen:
						mode = 0x0000;
						break;
					case PointerMode.Space:
						mode = 0x0002;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown PointerMode.");
				}
				if ((mode != -1) && (m_RichInk.NativeHandle != IntPtr.Zero))
					WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x0549, Convert.ToUInt32(mode), 0);
			}
			get
			{
				return m_Pointer;
			}
		}

		/// <summary>
		/// Smart maps to 0, Writing to 1, Drawing to 2, Links to 3 and SmartLinks to 4.
		/// </summary>
		public LayerMode Layer
		{
			set
			{
				m_Layer = value;
				int mode = 0;
				switch (value)
				{
						case LayerMode.Writing:
						mode = 0x0001;
						break;
					case LayerMode.Drawing:
						mode = 0x0002;
						break;
					case LayerMode.Smart:
						mode = 0x0000;
						break;
					case LayerMode.Links:
						mode = 0x0003;
						break;
					case LayerMode.SmartLinks:
						mode = 0x0004;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown LayerMode.");
				}
				if ((mode != -1) && (m_RichInk.NativeHandle != IntPtr.Zero))
					WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x0520, Convert.ToUInt32(mode), 0);
			}
			get
			{
				return m_Layer;
			}
		}

		/// <summary>
		/// Only one code is ever sent; styles are not combined. None sends 0x10, while LeftMargin
		/// sends 0.
		/// </summary>
		public PageStyleMode PageStyle
		{
			set
			{
				m_PageStyle = value;
				int mode = 0;
				switch (value)
				{
					case PageStyleMode.Yellow:
						mode = 0x0040;
						break;
					case PageStyleMode.DottedLines:
						mode = 0x0020;
						break;
					case PageStyleMode.GridLines:
						mode = 0x0004;
						break;
					case PageStyleMode.RuledLines:
						mode = 0x0002;
						break;
					case PageStyleMode.TopMargin:
						mode = 0x0001;
						break;
					case PageStyleMode.LeftMargin:
						mode = 0x0000;
						break;
					case PageStyleMode.TopLeftMargin:
						mode = 0x0008;
						break;
					case PageStyleMode.None:
						mode = 0x0010;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown PageStyleMode.");
				}
				if ((mode != -1) && (m_RichInk.NativeHandle != IntPtr.Zero))
					WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x051F, Convert.ToUInt32(mode), 0);
			}
			get	
			{
				return m_PageStyle;
			}
		}

		/// <summary>
		/// Window maps to 1 and Page to 0. The getter queries the window, and any other code
		/// throws.
		/// </summary>
		public WrapMode Wrap
		{
			set
			{
				m_Wrap = value;
				int mode = 0;
				switch (value)
				{
					case WrapMode.Window:
						mode = 0x0001;
						break;
					case WrapMode.Page:
						mode = 0x0000;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown WrapMode.");
				}
				if ((mode != -1) && (m_RichInk.NativeHandle != IntPtr.Zero))
					WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x053F, Convert.ToUInt32(mode), 0);
			}
			get
			{
				switch (RichInkControl.SendMessage(m_RichInk.NativeHandle, 0x04E3, IntPtr.Zero, 0))
				{
					case 0x0001:
						m_Wrap = WrapMode.Window;
						break;
					case 0x0000:
						m_Wrap = WrapMode.Page;
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown WrapMode.");
				}
				return m_Wrap;
			}
		}

		/// <summary>
		/// Convert.ToUInt32 turns the bool into 1 or 0 in wParam.
		/// </summary>
		public bool VoiceBar
		{
			set
			{
				m_VoiceBar = value;
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x0612, Convert.ToUInt32(m_VoiceBar), 0);
			}
			get
			{
				return m_VoiceBar;
			}
		}

		/// <summary>
		/// The zoom value goes in lParam with wParam 0. A negative value makes Convert.ToUInt32
		/// throw OverflowException after m_Zoom has been assigned.
		/// </summary>
		public int Zoom
		{
			set
			{
				m_Zoom = value;
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x0522, 0, Convert.ToUInt32(value));
			}
			get
			{
				return m_Zoom;
			}
		}

		/// <summary>
		/// Returns base.Text while no native handle exists. Otherwise it asks for the length,
		/// fetches the text into a native UTF-16 buffer and strips every "\r", so CRLF line breaks
		/// come back as "\n".
		/// </summary>
		public string GetText()
		{
			if (m_RichInk.NativeHandle == IntPtr.Zero)
				return base.Text;

			StringBuilder sb;
			try
			{
				sb = new StringBuilder();
			}
			catch (OutOfMemoryException)
			{
				GC.WaitForPendingFinalizers();
				sb = new StringBuilder();
			}

			// Length in characters; when it is zero or less, an empty string is returned.
			int nLength = WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x000E, IntPtr.Zero, IntPtr.Zero);
	
			if (nLength > 0)
			{			
				// Room for nLength characters plus a terminator at 2 bytes each; for example, 5
				// characters need 12 bytes.
				IntPtr pBuffer = WindowsAPIs.LocalAlloc(0x40, (uint) ((nLength + 1) * 2));
				// The capacity is passed in characters, including the terminator.
				Microsoft.WindowsCE.Forms.Message m = Microsoft.WindowsCE.Forms.Message.Create(m_RichInk.NativeHandle, 0x000D, new IntPtr(nLength + 1), pBuffer);
				MessageWindow.SendMessage(ref m);

				//0x000D-WM_GETTEXT
				if (m.Result.ToInt32() > 0)
					sb.Insert(0, Marshal.PtrToStringUni(pBuffer));
				// Freed whether or not any text was copied.
				WindowsAPIs.LocalFree(pBuffer);

				// Fix line endings.
				sb.Replace("\r", "");
			}
			return sb.ToString();
		}

		// returns true if selection exists
		public bool IsSelected()
		{
			//0x00B0-EM_GETSEL
			int selstart = 0;
			// Both values are filled through ref by EM_GETSEL.
			int selend = 0;
			int nSelLength = 0;

			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x00B0, ref selstart, ref selend);
			// Only end > start counts as a selection; an empty selection or a reversed range
			// returns false.
			if ((selend - selstart) > 0)
				nSelLength = (selend - selstart);

			if(nSelLength == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Expands from the caret (the selection end) to the surrounding run of characters that are
		/// not whitespace, punctuation or surrogates, then selects that run.
		/// </summary>
		public void SelectWordAtPos()
		{
			int selstart = 0;
			int selend = 0;

			//0x00B0-EM_GETSEL
			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x00B0, ref selstart, ref selend);

			string text = this.GetText();

			int textLength = text.Length;
			// Positions index the "\r"-stripped string from GetText.
			int start = selend;
			selstart = start;
			int i;

			// 1-search first whitespace backwards
			if (start >= textLength)
				return;

			// Backward scan. Example: "ab cd" with the caret at 4 moves through 'd' and 'c' and
			// stops at the space at index 2, so selstart = 2.
			i = start;

			while (i > 0) 
			{
				if (char.IsWhiteSpace(text[i]) || char.IsPunctuation(text[i]) || char.IsSurrogate(text[i]))
					break;
				selstart--;
				i--;
			}
			// The loop stops before testing index 0. Setting -1 makes the later selstart + 1 equal
			// 0, so the first character is included.
			if (selstart == 0)
				selstart = -1;

			// 2 - search first whitespace forwards
			selend = start;
			// Forward scan to the first delimiter or the end of the text. In the example it stops
			// at 5, and the selection sent is 3..5, which selects "cd". The +1 skips the delimiter
			// found by the backward scan.
			i = start;
			// Walks right to the end of the text at the most.
			while (i < textLength) 
			{
				if (char.IsWhiteSpace(text[i]) || char.IsPunctuation(text[i]) || char.IsSurrogate(text[i]))
					break;
				selend++;
				i++;
			}

			// 3 - make selection if needed
			if (selend > selstart)
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x00B1, (uint) (selstart + 1), (uint) selend);

		}

		/// <summary>
		/// Reads the format block, writes bytes 76 and 85 (7 and 8 for bold, 1 and 0 otherwise),
		/// ORs 4 into byte 122 and sends the block back. The getter reports true only when byte 76
		/// is exactly 7.
		/// </summary>
		public bool FontBold
		{
			set
			{
				// Each get or set allocates and frees its own 128-byte block and makes one round
				// trip to read it.
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffects = Marshal.ReadByte(ptr, 122);

				if (value)
				{
					Marshal.WriteByte(ptr, 76, 7);
					Marshal.WriteByte(ptr, 85, 8);
				}
				else {
					Marshal.WriteByte(ptr, 76, 1);
					Marshal.WriteByte(ptr, 85, 0);
				}

				attrEffects |= 4;
				Marshal.WriteByte(ptr, 122, attrEffects);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte weight = Marshal.ReadByte(ptr, 76);
				WindowsAPIs.LocalFree(ptr);

				return weight == 7;
			}
		}

		/// <summary>
		/// Clears bit 8 of byte 84 with 247, adds 8 back when true, and ORs 8 into byte 120.
		/// Example: 0x0A &amp; 247 = 0x02, and true gives 0x0A again. Other bits in byte 84 are
		/// preserved.
		/// </summary>
		public bool FontItalic
		{
			set
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffects = Marshal.ReadByte(ptr, 84);
				byte attrEffectsMask = Marshal.ReadByte(ptr, 120);
				attrEffects &= 247;
				if (value) attrEffects += 8;

				attrEffectsMask |= 8;

				Marshal.WriteByte(ptr, 84, attrEffects);
				Marshal.WriteByte(ptr, 120, attrEffectsMask);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffects = Marshal.ReadByte(ptr, 84);
				WindowsAPIs.LocalFree(ptr);

				return (attrEffects & 8) == 8;
			}
		}

		/// <summary>
		/// Same pattern as FontItalic with bit 2: 253 clears it and 2 sets it, in bytes 84 and 120.
		/// </summary>
		public bool FontUnderline
		{
			set
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffects = Marshal.ReadByte(ptr, 84);
				byte attrEffectsMask = Marshal.ReadByte(ptr, 120);
				attrEffects &= 253;
				if (value) attrEffects += 2;

				attrEffectsMask |= 2;

				Marshal.WriteByte(ptr, 84, attrEffects);
				Marshal.WriteByte(ptr, 120, attrEffectsMask);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffects = Marshal.ReadByte(ptr, 84);
				WindowsAPIs.LocalFree(ptr);

				return (attrEffects & 2) == 2;
			}
		}

		/// <summary>
		/// Same pattern with bit 1: 254 clears it and 1 sets it.
		/// </summary>
		public bool FontStrikeout
		{
			set
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffects = Marshal.ReadByte(ptr, 84);
				byte attrEffectsMask = Marshal.ReadByte(ptr, 120);
				attrEffects &= 254;
				if (value) attrEffects += 1;

				attrEffectsMask |= 1;

				Marshal.WriteByte(ptr, 84, attrEffects);
				Marshal.WriteByte(ptr, 120, attrEffectsMask);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffects = Marshal.ReadByte(ptr, 84);
				WindowsAPIs.LocalFree(ptr);

				return (attrEffects & 1) == 1;
			}
		}

		/// <summary>
		/// Writes the enum as a single byte at offset 72, so values above 255 are truncated. ORs 1
		/// into byte 122.
		/// </summary>
		public InkFontColor FontColor
		{
			set
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffectsMask = Marshal.ReadByte(ptr, 122);
				attrEffectsMask |= 1;

				Marshal.WriteByte(ptr, 72, (byte) value);
				Marshal.WriteByte(ptr, 122, attrEffectsMask);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte foreColor = Marshal.ReadByte(ptr, 72);
				WindowsAPIs.LocalFree(ptr);

				return (InkFontColor) foreColor;
			}
		}

		/// <summary>
		/// Writes the color byte at 74, sets byte 80 to 1 and ORs 2 into byte 122.
		/// </summary>
		public InkFontColor FillColor
		{
			set
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffectsMask = Marshal.ReadByte(ptr, 122);
				attrEffectsMask |= 2;

				Marshal.WriteByte(ptr, 74, (byte) value);
				Marshal.WriteByte(ptr, 80, 1);
				Marshal.WriteByte(ptr, 122, attrEffectsMask);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte backColor = Marshal.ReadByte(ptr, 74);
				WindowsAPIs.LocalFree(ptr);

				return (InkFontColor) backColor;
			}
		}

		/// <summary>
		/// Identical to FillColor except byte 80 is set to 0. The getter returns byte 74 just as
		/// FillColor's does.
		/// </summary>
		public InkFontColor FillColorNone
		{
			set
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte attrEffectsMask = Marshal.ReadByte(ptr, 122);
				attrEffectsMask |= 2;

				Marshal.WriteByte(ptr, 74, (byte) value);
				Marshal.WriteByte(ptr, 80, 0);
				Marshal.WriteByte(ptr, 122, attrEffectsMask);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte backColor = Marshal.ReadByte(ptr, 74);
				WindowsAPIs.LocalFree(ptr);

				return (InkFontColor) backColor;
			}
		}

		/// <summary>
		/// Byte 90 is 255 when on and 0 when off, and mask byte 121 is ORed with 127. The getter
		/// reports true only for exactly 255.
		/// </summary>
		public bool FontBullet
		{
			set
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte paraNumbering = Marshal.ReadByte(ptr, 90);
				byte paraNumberingMask = Marshal.ReadByte(ptr, 121);

				paraNumberingMask |= 127;
				if (value)
				{
					paraNumbering = 255;
				}
				else 
				{
					paraNumbering = 0;
				}

				Marshal.WriteByte(ptr, 90, paraNumbering);
				Marshal.WriteByte(ptr, 121, paraNumberingMask);

				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D5, 0, ptr);
				WindowsAPIs.LocalFree(ptr);
			}
			get
			{
				IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, 128);
				WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04D4, 0, ptr);

				byte paraNumbering = Marshal.ReadByte(ptr, 90);
				WindowsAPIs.LocalFree(ptr);

				return paraNumbering == 255;
			}
		}

		/// <summary>
		/// Each toggle reads the current state and writes its inverse, which costs two round trips
		/// to the window.
		/// </summary>
		public void ChangeBold()
		{
			bool bBold = this.FontBold;
			this.FontBold = !bBold;
		}

		public void ChangeItalic()
		{
			bool bItalic = this.FontItalic;
			this.FontItalic = !bItalic;
		}

		public void ChangeUnderline()
		{
			bool bUnderline = this.FontUnderline;
			this.FontUnderline = !bUnderline;
		}

		public void ChangeStrikeout()
		{
			bool bStrikeOut = this.FontStrikeout;
			this.FontStrikeout = !bStrikeOut;
		}

		public void ChangeBullet()
		{
			bool bBullet = this.FontBullet;
			this.FontBullet = !bBullet;
		}

		/// <summary>
		/// The return value of the send is ignored, as it is for Redo.
		/// </summary>
		public void Undo()
		{
			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04EA, 0, 0);
		}

		public void Redo()
		{
			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x04EB, 0, 0);
		}

		/// <summary>
		/// After the clear message, re-applies the constructor's default modes. Zoom and VoiceBar
		/// are left as they were.
		/// </summary>
		public void ClearAll()
		{
			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x0607, 0, 0);
			View = ViewMode.Writing;
			Pointer = PointerMode.Select;
			Layer = LayerMode.Smart;
			PageStyle = PageStyleMode.None;
			Wrap = WrapMode.Window;
		}

		/// <summary>
		/// The setter sends 1 or 0 in wParam. WriteFileAs sets it to false after a completed save.
		/// </summary>
		public bool IsModified
		{
			get
			{
				return RichInkControl.SendMessage(m_RichInk.NativeHandle, 0xB8, 0, 0);
			}
			set
			{
				if (!value)
					WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0xB9, 0, 0);
				else 
					WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0xB9, 1, 0);
			}
		}

		/// <summary>
		/// The extension comparison includes the dot and is case-sensitive, so ".RTF", no extension
		/// or a null path all give TXT.
		/// </summary>
		public FileFormat GetFileFormat(string file)
		{
			string ext = Path.GetExtension(file);
			if (ext == ".pwi")
				return FileFormat.PWI;
			if (ext == ".rtf")
				return FileFormat.RTF;
			return FileFormat.TXT;
		}

		/// <summary>
		/// Loads the whole file into buff, then the editor pulls it through EditStreamReadCallback
		/// during one synchronous send. The wait cursor is restored only if no exception occurs.
		/// </summary>
		public void ReadFile(string file, FileFormat fileformat)
		{
			Cursor.Current = Cursors.WaitCursor;

			EditStream es = new EditStream();
			Cookie cookie = new Cookie();
			fsize = 0;

			// Opened with FileShare.Read so other readers can still open the file.
			fstream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
			try {
			fsize = (int) fstream.Length;
			
			uint format;
			// The same format codes are used for reading and writing: PWI 0x10802, RTF 2, TXT 1.
			switch (fileformat)
			{
				case FileFormat.PWI:
					format = 0x10802;
					break;
				case FileFormat.RTF:
					format = 0x0002;
					break;
				case FileFormat.TXT:
					format = 0x0001;
					break;
				default:
					throw new ArgumentOutOfRangeException("Unknown File Format.");
			}
			buff = new byte[fsize];
			fstream.Read(buff, 0, fsize);
			
			// The Cookie is copied into native memory, but the callbacks here work from the static
			// fields and do not use its pointers.
			IntPtr ptrCookie = WindowsAPIs.LocalAlloc(0x40, (uint) Marshal.SizeOf(cookie));
					
			cookie.dwError = 0;
			cookie.pbStart = IntPtr.Zero;
			cookie.pbCur = cookie.pbStart;
			cookie.bCount = fsize;
					
			Marshal.StructureToPtr(cookie, ptrCookie, false);

			es.dwCookie = ptrCookie;
			es.dwError = 0;
			fpos = 0;
					
			// The function pointer comes from this delegate, and the KeepAlive after the send
			// keeps the delegate reachable until the send returns.
			RichInkControl.EditStreamCallback rcb = new
				RichInkControl.EditStreamCallback(EditStreamReadCallback);
			es.pfnCallback = Marshal.GetFunctionPointerForDelegate(rcb);

			IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, (uint) Marshal.SizeOf(es));
			Marshal.StructureToPtr(es, ptr, false);
					
			// Synchronous: every callback runs before this call returns, which is why both native
			// blocks can be freed right after.
			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x0449, format, ptr);
			// Keeps the delegate from being collected while the editor still calls it.
			GC.KeepAlive(rcb);

			WindowsAPIs.LocalFree(ptr);
			WindowsAPIs.LocalFree(ptrCookie);
			}
			finally {
			fstream.Close();
			fstream = null;
			}

			Cursor.Current = Cursors.Default;
		}
		
		/// <summary>
		/// Streams out twice. The first pass only counts bytes into fsize; the second copies them
		/// into a buff of that size. The buffer is then written to the file created by File.Create.
		/// </summary>
		public void WriteFileAs(string file, FileFormat fileformat)
		{
			Cursor.Current = Cursors.WaitCursor;

			EditStream es = new EditStream();
			Cookie cookie = new Cookie();
			fsize = 0;

			fstream = File.Create(file);
			try {
		
			uint format;
			switch (fileformat)
			{
				case FileFormat.PWI:
					format = 0x10802;
					break;
				case FileFormat.RTF:
					format = 0x0002;
					break;
				case FileFormat.TXT:
					format = 0x0001;
					break;
				default:
					throw new ArgumentOutOfRangeException("Unknown File Format.");
			}
		
			// Calc size of output file
			IntPtr ptrCookie = WindowsAPIs.LocalAlloc(0x40, (uint) Marshal.SizeOf(cookie));
	
			cookie.hFile = 0;
			cookie.dwError = 0;
			cookie.pbStart = IntPtr.Zero;
			cookie.pbCur = cookie.pbStart;
			cookie.bCount = 0;
			
			Marshal.StructureToPtr(cookie, ptrCookie, false);

			es.dwCookie = ptrCookie;
			es.dwError = 0;
			
			// Each delegate is kept alive after its synchronous SendMessage, until the native side
			// has stopped calling it.
			RichInkControl.EditStreamCallback ecb = new
				RichInkControl.EditStreamCallback(EditStreamSizeCallback);
			es.pfnCallback = Marshal.GetFunctionPointerForDelegate(ecb);

			IntPtr ptr = WindowsAPIs.LocalAlloc(0x40, (uint) Marshal.SizeOf(es));
			Marshal.StructureToPtr(es, ptr, false);
			
			// First pass: EditStreamSizeCallback adds each chunk's cb to fsize. For example,
			// chunks of 4096, 4096 and 1200 give 9392.
			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x044A, format, ptr);
			GC.KeepAlive(ecb);

			WindowsAPIs.LocalFree(ptr);
			WindowsAPIs.LocalFree(ptrCookie);
		
			// Write buffer to disk
			buff = new byte[fsize];

			cookie.pbStart = IntPtr.Zero;
			cookie.pbCur = cookie.pbStart;
			cookie.bCount = fsize;
			cookie.dwError = 0;
							
			ptrCookie = WindowsAPIs.LocalAlloc(0x40, (uint) Marshal.SizeOf(cookie));
			Marshal.StructureToPtr(cookie, ptrCookie, false);
			
			es.dwCookie = ptrCookie;
			es.dwError = 0;
			// The write callback appends at fpos, so fpos must start at 0.
			fpos = 0;
			
			RichInkControl.EditStreamCallback ecb2 = new
				RichInkControl.EditStreamCallback(EditStreamWriteCallback);
			es.pfnCallback = Marshal.GetFunctionPointerForDelegate(ecb2);

			ptr = WindowsAPIs.LocalAlloc(0x40, (uint) Marshal.SizeOf(es));
			Marshal.StructureToPtr(es, ptr, false);
			
			WindowsAPIs.SendMessage(m_RichInk.NativeHandle, 0x044A, format, ptr);
			GC.KeepAlive(ecb2);

			WindowsAPIs.LocalFree(ptr);
			WindowsAPIs.LocalFree(ptrCookie);

			// Writes the fsize bytes counted in the first pass.
			fstream.Write(buff, 0, fsize);
			}
			finally {
			fstream.Close();
			fstream = null;
			}

			// Skipped if any step above throws, because the exception leaves through the finally
			// block.
			this.IsModified = false;

			Cursor.Current = Cursors.Default;

		}		

		#endregion
		
		/// <summary>
		/// Copied to native memory with StructureToPtr; its address is passed as the stream
		/// descriptor's dwCookie.
		/// </summary>
		public struct Cookie 
		{
			public int hFile;
			public IntPtr pbStart;
			public IntPtr pbCur;
			public long bCount;
			public uint dwError;
		}

		/// <summary>
		/// Marshalled to native memory and passed as lParam of the stream messages; pfnCallback
		/// holds the delegate's function pointer.
		/// </summary>
		public struct EditStream 
		{
			public IntPtr dwCookie;
			public int dwError;
			public IntPtr pfnCallback;
		}

		/// <summary>
		/// The native side passes a buffer and its size in cb; each implementation here reports the
		/// count in transferred and returns 0.
		/// </summary>
		public delegate uint EditStreamCallback(ref Cookie cookie,
			IntPtr pbBuff, int cb, out int transferred);

		/// <summary>
		/// Clamps cb to the bytes left. Example: with fsize 10000, fpos 8192 and cb 4096, it copies
		/// 1808 and fpos reaches 10000; a later call then transfers 0.
		/// </summary>
		private uint EditStreamReadCallback(ref Cookie cookie,
			IntPtr pbBuff, int cb, out int transferred)
		{
			if (cb > (fsize-fpos))
				cb = fsize - fpos;
		    Marshal.Copy(buff, fpos, pbBuff, cb);
			fpos += cb;
			transferred = cb;
			return 0;
		}
		/// <summary>
		/// Counts bytes only and copies nothing.
		/// </summary>
		private uint EditStreamSizeCallback(ref
			Cookie cookie, IntPtr pbBuff, int cb, out int transferred)
		{
			fsize += cb;
			transferred = cb;
			return 0;
		}

		/// <summary>
		/// Copies each chunk into buff at fpos, then advances fpos. It is static and touches only
		/// the static fields.
		/// </summary>
		public static uint EditStreamWriteCallback(ref Cookie cookie,
			IntPtr pbBuff, int cb, out int transferred)
		{
			if (cb > 0)
				Marshal.Copy(pbBuff, buff, fpos, cb);
			fpos += cb;
			transferred = cb;
			return 0;
		}

		/// <summary>
		/// These values are not the format codes sent to the window; ReadFile and WriteFileAs map
		/// them with a switch.
		/// </summary>
		public enum FileFormat
		{
			RTF = 0,
			PWI = 1,
			TXT = 2
		}
	}
}
