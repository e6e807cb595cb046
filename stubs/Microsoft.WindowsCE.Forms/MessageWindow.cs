// Stand-in for Microsoft.WindowsCE.Forms.MessageWindow of the .NET Compact Framework, which can't be had
// on this host. Each window is a hidden control on the thread that made it; a message posted to
// HWND_BROADCAST goes by loopback UDP to every MessageWindow of every program on this machine, each of
// which names its port by a file in a folder under the temp folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public class MessageWindow : IDisposable
	{
		static readonly IntPtr HWND_BROADCAST = (IntPtr) 0xffff;
		static readonly string folder = Path.Combine(Path.GetTempPath(), "MessageWindows");
		static readonly Dictionary<IntPtr, MessageWindow> windows = new Dictionary<IntPtr, MessageWindow>();

		readonly Control host = new Control();
		readonly IntPtr hwnd;
		readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		readonly string portFile;

		public MessageWindow()
		{
			hwnd = host.Handle;
			lock (windows)
				windows[hwnd] = this;
			Directory.CreateDirectory(folder);
			portFile = Path.Combine(folder, ((IPEndPoint) udp.Client.LocalEndPoint).Port.ToString());
			File.WriteAllText(portFile, Process.GetCurrentProcess().Id.ToString());
			Thread receiver = new Thread(Receive);
			receiver.IsBackground = true;
			receiver.Start();
		}

		public IntPtr Hwnd
		{
			get { return hwnd; }
		}

		protected virtual void WndProc(ref Message m)
		{
		}

		/// <summary>
		/// Delivers at once and sets m.Result: to a MessageWindow, or else to an InkX window.
		/// </summary>
		public static void SendMessage(ref Message m)
		{
			MessageWindow window = Find(m.HWnd);
			if (window == null)
			{
				m.Result = InkX.Send(m.HWnd, (uint) m.Msg, m.WParam, m.LParam);
				return;
			}
			Message sent = m;
			if (window.host.InvokeRequired)
				window.host.Invoke((MethodInvoker) delegate { window.WndProc(ref sent); });
			else
				window.WndProc(ref sent);
			m.Result = sent.Result;
		}

		/// <summary>
		/// Delivers later, on the thread of the window.
		/// </summary>
		public static void PostMessage(ref Message m)
		{
			if (m.HWnd == HWND_BROADCAST)
			{
				Broadcast(m);
				return;
			}
			MessageWindow window = Find(m.HWnd);
			if (window != null)
				window.Post(m);
		}

		static MessageWindow Find(IntPtr hWnd)
		{
			MessageWindow window;
			lock (windows)
				windows.TryGetValue(hWnd, out window);
			return window;
		}

		void Post(Message m)
		{
			host.BeginInvoke((MethodInvoker) delegate { WndProc(ref m); });
		}

		static void Broadcast(Message m)
		{
			byte[] data = new byte[12];
			BitConverter.GetBytes(m.Msg).CopyTo(data, 0);
			BitConverter.GetBytes(m.WParam.ToInt32()).CopyTo(data, 4);
			BitConverter.GetBytes(m.LParam.ToInt32()).CopyTo(data, 8);
			using (UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				foreach (string file in Directory.GetFiles(folder))
				{
					int pid;
					if (!int.TryParse(File.ReadAllText(file), out pid))
						continue;
					try
					{
						Process.GetProcessById(pid);
					}
					catch (ArgumentException)
					{
						// The program that named this port has ended.
						File.Delete(file);
						continue;
					}
					sender.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, int.Parse(Path.GetFileName(file))));
				}
			}
		}

		void Receive()
		{
			IPEndPoint from = null;
			try
			{
				while (true)
				{
					byte[] data = udp.Receive(ref from);
					if (data.Length == 12)
						Post(Message.Create(hwnd, BitConverter.ToInt32(data, 0), (IntPtr) BitConverter.ToInt32(data, 4), (IntPtr) BitConverter.ToInt32(data, 8)));
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
				// Disposed while a message was on its way to the window.
			}
		}

		public void Dispose()
		{
			lock (windows)
				windows.Remove(hwnd);
			File.Delete(portFile);
			udp.Close();
			host.Dispose();
		}
	}
}
