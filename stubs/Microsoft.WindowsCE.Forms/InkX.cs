// Stand-in for the device's rich ink control (the window class "InkX" of inkx.dll), which can't be had on
// this host: the managed half that coredll.c starts from InitInkX. Each InkX window is a Windows Forms
// RichTextBox made a child of the parent handle given to CreateWindowExW, and its window procedure
// answers the messages that the program sends it.
// SendMessage comes straight to that procedure (InkX.Send), not through a procedure set with
// SetWindowLong: those have 32-bit parameters, and on this 64-bit host a pointer in wParam or lParam
// doesn't fit them. A number parameter can arrive with a dirty upper half, so numbers are read as
// their low 32 bits.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	internal class InkX : RichTextBox
	{
		delegate IntPtr CreateProc(IntPtr className, IntPtr parent);
		delegate IntPtr SetLongProc(IntPtr hWnd, int index, IntPtr value);
		delegate int SetPosProc(IntPtr hWnd, int x, int y, int cx, int cy);
		delegate int SetTextProc(IntPtr hWnd, IntPtr text);
		delegate IntPtr SetFocusProc(IntPtr hWnd);
		delegate IntPtr SendProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		delegate int WindowProc(IntPtr hWnd, uint msg, uint wParam, uint lParam);

		[DllImport("coredll.dll")]
		static extern void InkXRegister(CreateProc create, SetLongProc setLong, SetPosProc setPos, SetTextProc setText, SetFocusProc setFocus, SendProc send);

		[DllImport("coredll.dll")]
		static extern uint InkXStream(IntPtr callback, IntPtr cookie, IntPtr buffer, int cb, out int transferred);

		const int GWL_WNDPROC = -4;
		const int SF_TEXT = 0x0001;
		const int SF_RTF = 0x0002;
		const int chunk = 4096;

		// The 16 colours of the control, numbered as the program's InkFontColor.
		static readonly Color[] palette = {
			Color.Black, Color.Gray, Color.Silver, Color.White, Color.Red, Color.Lime, Color.Blue, Color.Aqua,
			Color.Fuchsia, Color.Yellow, Color.Purple, Color.Green, Color.Navy, Color.Teal, Color.Maroon, Color.Olive };

		// Kept in static fields: the C side holds pointers to them.
		static CreateProc create = Create;
		static SetLongProc setLong = SetLong;
		static SetPosProc setPos = SetPos;
		static SetTextProc setText = SetText;
		static SetFocusProc setFocus = SetFocusTo;
		static SendProc send = Send;
		static WindowProc procedure = Procedure;

		IntPtr windowProc = Marshal.GetFunctionPointerForDelegate(procedure);
		int view, pointer, layer, pageStyle, wrap, voiceBar;
		bool bullet, modified, streaming;

		static void Init()
		{
			InkXRegister(create, setLong, setPos, setText, setFocus, send);
		}

		static IntPtr Create(IntPtr className, IntPtr parent)
		{
			if (Marshal.PtrToStringUni(className) != "InkX")
				return IntPtr.Zero;
			InkX ink = new InkX();
			ink.Parent = Control.FromHandle(parent);
			return ink.Handle;
		}

		static InkX Find(IntPtr hWnd)
		{
			return Control.FromHandle(hWnd) as InkX;
		}

		static IntPtr SetLong(IntPtr hWnd, int index, IntPtr value)
		{
			InkX ink = Find(hWnd);
			if (ink == null || index != GWL_WNDPROC)
				return IntPtr.Zero;
			IntPtr old = ink.windowProc;
			ink.windowProc = value;
			return old;
		}

		static int SetPos(IntPtr hWnd, int x, int y, int cx, int cy)
		{
			InkX ink = Find(hWnd);
			if (ink == null)
				return 0;
			ink.Bounds = new Rectangle(x, y, cx, cy);
			return 1;
		}

		static int SetText(IntPtr hWnd, IntPtr text)
		{
			InkX ink = Find(hWnd);
			if (ink == null)
				return 0;
			ink.Text = Marshal.PtrToStringUni(text);
			return 1;
		}

		static IntPtr SetFocusTo(IntPtr hWnd)
		{
			InkX ink = Find(hWnd);
			if (ink != null)
				ink.Focus();
			return IntPtr.Zero;
		}

		// The control's own procedure as SetWindowLong hands it out, with 32-bit parameters.
		static int Procedure(IntPtr hWnd, uint msg, uint wParam, uint lParam)
		{
			return Send(hWnd, msg, (IntPtr) wParam, (IntPtr) lParam).ToInt32();
		}

		internal static IntPtr Send(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			InkX ink = Find(hWnd);
			return ink == null ? IntPtr.Zero : ink.Answer(msg, wParam, lParam);
		}

		IntPtr Answer(uint msg, IntPtr wParam, IntPtr lParam)
		{
			int w = (int) wParam.ToInt64();
			int l = (int) lParam.ToInt64();
			switch (msg)
			{
				case 0x000D:	// WM_GETTEXT: at most wParam characters with the terminator
					string text = Text.Length < w ? Text : Text.Substring(0, Math.Max(w - 1, 0));
					Marshal.Copy((text + "\0").ToCharArray(), 0, lParam, text.Length + 1);
					return (IntPtr) text.Length;
				case 0x000E:	// WM_GETTEXTLENGTH
					return (IntPtr) TextLength;
				case 0x00B0:	// EM_GETSEL
					Marshal.WriteInt32(wParam, SelectionStart);
					Marshal.WriteInt32(lParam, SelectionStart + SelectionLength);
					return (IntPtr) (SelectionStart | ((SelectionStart + SelectionLength) << 16));
				case 0x00B1:	// EM_SETSEL
					Select(w, l - w);
					break;
				case 0x00B8:	// EM_GETMODIFY
					return (IntPtr) (modified ? 1 : 0);
				case 0x00B9:	// EM_SETMODIFY
					modified = w != 0;
					break;
				case 0x0449:
					StreamIn(w, lParam);
					break;
				case 0x044A:
					StreamOut(w, lParam);
					break;
				case 0x04D4:
					GetFormat(lParam);
					break;
				case 0x04D5:
					SetFormat(lParam);
					break;
				case 0x04E3:
					return (IntPtr) wrap;
				case 0x04EA:
					Undo();
					Invalidate();
					break;
				case 0x04EB:
					Redo();
					Invalidate();
					break;
				case 0x04FE:
					return (IntPtr) view;
				case 0x051C:
					view = w;
					break;
				case 0x051F:
					pageStyle = w;
					break;
				case 0x0520:
					layer = w;
					break;
				case 0x0522:	// zoom, lParam in percent
					ZoomFactor = l / 100f;
					break;
				case 0x053F:
					wrap = w;
					break;
				case 0x0549:
					pointer = w;
					break;
				case 0x0607:	// clear
					streaming = true;
					Clear();
					ClearUndo();
					streaming = false;
					modified = false;
					break;
				case 0x0612:
					voiceBar = w;
					break;
			}
			return IntPtr.Zero;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (!streaming)
				modified = true;
			base.OnTextChanged(e);
		}

		// Calls the EDITSTREAM callback; the structure holds the cookie first and the callback third.
		static int Stream(IntPtr editStream, IntPtr buffer, int cb)
		{
			int transferred;
			if (InkXStream(Marshal.ReadIntPtr(editStream, 2 * IntPtr.Size), Marshal.ReadIntPtr(editStream), buffer, cb, out transferred) != 0)
				return 0;
			return transferred;
		}

		// Plain text, or RTF when the format has SF_RTF (a .pwi, 0x10802, is kept as RTF). As in the device's
		// control, a line break is one character inside and CR LF in a plain text stream.
		void StreamIn(int format, IntPtr editStream)
		{
			MemoryStream data = new MemoryStream();
			byte[] bytes = new byte[chunk];
			IntPtr buffer = Marshal.AllocHGlobal(chunk);
			int transferred;
			while ((transferred = Stream(editStream, buffer, chunk)) > 0)
			{
				Marshal.Copy(buffer, bytes, 0, transferred);
				data.Write(bytes, 0, transferred);
			}
			Marshal.FreeHGlobal(buffer);

			streaming = true;
			string text = Encoding.Default.GetString(data.ToArray());
			if ((format & SF_RTF) != 0)
				Rtf = text;
			else
				Text = text.Replace("\r\n", "\n");
			streaming = false;
			modified = false;
		}

		void StreamOut(int format, IntPtr editStream)
		{
			byte[] data = Encoding.Default.GetBytes((format & SF_RTF) != 0 ? Rtf : Text.Replace("\n", "\r\n"));
			IntPtr buffer = Marshal.AllocHGlobal(chunk);
			int transferred = 1;
			for (int pos = 0; pos < data.Length && transferred > 0; pos += transferred)
			{
				int cb = Math.Min(chunk, data.Length - pos);
				Marshal.Copy(data, pos, buffer, cb);
				transferred = Stream(editStream, buffer, cb);
			}
			Marshal.FreeHGlobal(buffer);
		}

		static byte ColorIndex(Color color)
		{
			for (int i = 0; i < palette.Length; i++)
				if (palette[i].ToArgb() == color.ToArgb())
					return (byte) i;
			return 0;
		}

		// The 128-byte block: 72 colour index, 74 fill colour index, 76 weight (7 bold, 1 normal),
		// 80 fill on, 84 effects (8 italic, 2 underline, 1 strikeout), 90 bullet (255); the mask
		// bytes 120 (effects), 121 (bullet) and 122 (1 colour, 2 fill, 4 weight).
		void GetFormat(IntPtr block)
		{
			Font font = SelectionFont ?? Font;
			Marshal.WriteByte(block, 72, ColorIndex(SelectionColor));
			Marshal.WriteByte(block, 74, ColorIndex(SelectionBackColor));
			Marshal.WriteByte(block, 76, (byte) (font.Bold ? 7 : 1));
			Marshal.WriteByte(block, 80, (byte) (SelectionBackColor.ToArgb() != BackColor.ToArgb() ? 1 : 0));
			Marshal.WriteByte(block, 84, (byte) ((font.Italic ? 8 : 0) | (font.Underline ? 2 : 0) | (font.Strikeout ? 1 : 0)));
			Marshal.WriteByte(block, 90, (byte) (bullet ? 255 : 0));
		}

		void SetFormat(IntPtr block)
		{
			byte effectsMask = Marshal.ReadByte(block, 120);
			byte mask = Marshal.ReadByte(block, 122);
			if ((mask & 1) != 0)
				SelectionColor = palette[Marshal.ReadByte(block, 72) & 15];
			if ((mask & 2) != 0)
				SelectionBackColor = Marshal.ReadByte(block, 80) != 0 ? palette[Marshal.ReadByte(block, 74) & 15] : BackColor;
			if ((mask & 4) != 0 || effectsMask != 0)
			{
				Font font = SelectionFont ?? Font;
				FontStyle style = font.Style;
				if ((mask & 4) != 0)
					style = Marshal.ReadByte(block, 76) == 7 ? style | FontStyle.Bold : style & ~FontStyle.Bold;
				byte effects = Marshal.ReadByte(block, 84);
				style = Effect(style, FontStyle.Italic, effectsMask & 8, effects & 8);
				style = Effect(style, FontStyle.Underline, effectsMask & 2, effects & 2);
				style = Effect(style, FontStyle.Strikeout, effectsMask & 1, effects & 1);
				SelectionFont = new Font(font, style);
			}
			if (Marshal.ReadByte(block, 121) != 0)
			{
				// Mono's RichTextBox draws no bullet; it reads back as it was set.
				bullet = Marshal.ReadByte(block, 90) == 255;
				SelectionBullet = bullet;
			}
			modified = true;
		}

		static FontStyle Effect(FontStyle style, FontStyle effect, int masked, int on)
		{
			if (masked == 0)
				return style;
			return on != 0 ? style | effect : style & ~effect;
		}
	}
}
