/*
 * Drives the real program from tests. OnForm runs Apc_Player.Main on a new STA thread, and a timer
 * inside its message loop hands the shown form to the test body, then closes the form so Main
 * returns. Private fields and methods are reached by name through reflection. Answer watches for
 * the next new visible form and runs its handler on that form's thread. Songs and Serve start
 * local HTTP servers that the program reaches through WebRequest.DefaultWebProxy, and the assembly
 * attribute turns off parallel tests because that proxy and the open forms are process-wide.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using 听啪啪音乐伴侣;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 测试辅助:像 Main 那样启动主窗体,在界面线程上操作它,并应答弹出的对话框
/// </summary>
static class Ui
{
	/// <summary>
	/// Includes non-public and static members, so Main and private fields are found.
	/// </summary>
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	/// <summary>
	/// GoInSys 从启动目录读 sys.ico;测试时启动目录是测试宿主的目录
	/// </summary>
	static Ui()
	{
		// The icon is copied at most once; an existing file is left as it is.
		string ico = Path.Combine(Application.StartupPath, "sys.ico");
		if (!File.Exists(ico))
			File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Apc_Player).Assembly.Location), "sys.ico"), ico);
	}

	/// <summary>
	/// 在新的界面线程上调用 Main,窗体淡入完毕后执行 body;Main 返回后才结束
	/// </summary>
	public static void OnForm(Action<Apc_Player> body)
	{
		Exception err = null;
		Thread th = new Thread(delegate()
		{
			// The timer is created before Main starts, so its first tick runs inside Main's
			// message loop, when the main form is OpenForms[0].
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = 100;
			t.Tick += delegate
			{
				t.Stop();
				Apc_Player f = (Apc_Player)Application.OpenForms[0];
				// Exceptions from the body are kept and rethrown on the test thread once Main has
				// returned.
				try
				{
					Wait(() => f.Opacity >= 1);
					body(f);
				}
				catch (Exception x) { err = x; }
				// Closes the form unless the body already did, so Main can return.
				if (!f.IsDisposed) f.Close();
			};
			t.Start();
			typeof(Apc_Player).GetMethod("Main", Any).Invoke(null, null);
		});
		th.SetApartmentState(ApartmentState.STA);
		th.Start();
		// A hung Main fails the test after 60 seconds instead of blocking the whole run.
		if (!th.Join(60000)) throw new TimeoutException("Main 没有返回");
		// Capture keeps the original stack trace when rethrowing.
		if (err != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(err).Throw();
	}

	/// <summary>
	/// 同上,其间程序经代理 proxy 连网,之后恢复原来的代理
	/// </summary>
	public static void OnForm(string proxy, Action<Apc_Player> body)
	{
		// The earlier proxy is restored even if the body fails.
		System.Net.IWebProxy before = System.Net.WebRequest.DefaultWebProxy;
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(proxy);
		try { OnForm(body); }
		finally { System.Net.WebRequest.DefaultWebProxy = before; }
	}

	static string songs;

	/// <summary>
	/// 搜索服务替身,歌曲目录是测试自己生成的:33 首"月亮NN.mp3",两首 love,一首"太阳.mp3",一首 .rm;
	/// 程序经代理设置连到它
	/// </summary>
	public static string Songs()
	{
		// The folder and server are built once per process. The server keeps running, and later
		// tests reuse the proxy set below.
		if (songs == null)
		{
			songs = Path.Combine(Path.GetTempPath(), "apc-songs-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(songs);
			// Produces 月亮01.mp3 to 月亮33.mp3; the zero padding keeps the names in numeric order.
			for (int i = 1; i <= 33; i++)
				File.WriteAllText(Path.Combine(songs, "月亮" + i.ToString("00") + ".mp3"), "ID3 moon " + i);
			foreach (string name in new string[] { "Love_Song.mp3", "love.wma", "太阳.mp3", "童年.rm" })
				File.WriteAllText(Path.Combine(songs, name), "ID3 " + name);
			int port = FreePort();
			new SearchServer.SearchServer(songs, port);
			System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:" + port);
		}
		return songs;
	}

	/// <summary>
	/// 不送 Content-Length 的 HTTP 服务:依次送出 bodies(最后一个一直重复);返回它的地址,作代理用
	/// </summary>
	public static string Serve(params string[] bodies)
	{
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		Thread th = new Thread(delegate()
		{
			// n counts connections, so each request gets bodies[min(n, last)]. With two bodies,
			// request 0 gets the first body and requests 1, 2 and later get the second.
			for (int n = 0; ; n++)
				using (System.Net.Sockets.TcpClient c = l.AcceptTcpClient())
				{
					Stream s = c.GetStream();
					// The request is read one byte at a time up to the blank line that ends the
					// headers, and anything after it is ignored.
					string head = "";
					while (!head.EndsWith("\r\n\r\n")) head += (char)s.ReadByte();
					// An HTTP/1.0 reply without Content-Length ends its body when the connection
					// closes at the end of the using block.
					byte[] b = System.Text.Encoding.UTF8.GetBytes("HTTP/1.0 200 OK\r\n\r\n" + bodies[Math.Min(n, bodies.Length - 1)]);
					s.Write(b, 0, b.Length);
				}
		});
		// A background thread does not keep the process alive after the tests finish.
		th.IsBackground = true;
		th.Start();
		return "http://127.0.0.1:" + ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
	}

	public static int FreePort()
	{
		// Port 0 makes the system assign a free port. After Stop nothing listens there, so
		// connections to it are refused.
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public static object Get(object o, string name)
	{
		// GetField returns null for an unknown name, so a wrong name ends in a
		// NullReferenceException here.
		return o.GetType().GetField(name, Any).GetValue(o);
	}

	public static T Get<T>(object o, string name)
	{
		return (T)Get(o, name);
	}

	public static object Call(object o, string name, params object[] args)
	{
		// Unwraps TargetInvocationException so tests see the method's own exception.
		try { return o.GetType().GetMethod(name, Any).Invoke(o, args); }
		catch (TargetInvocationException x) { throw x.InnerException; }
	}

	/// <summary>
	/// 点击窗体上名为 name 的菜单项
	/// </summary>
	public static void Click(Apc_Player f, string name)
	{
		Get<MenuItem>(f, name).PerformClick();
	}

	/// <summary>
	/// 处理消息直到 done 成立或超时
	/// </summary>
	public static bool Wait(Func<bool> done)
	{
		// Waits up to 15 seconds and returns the final check, so callers can assert on the result.
		DateTime end = DateTime.Now.AddSeconds(15);
		while (!done() && DateTime.Now < end)
		{
			// DoEvents keeps the calling UI thread processing messages while it waits.
			Application.DoEvents();
			Thread.Sleep(10);
		}
		return done();
	}

	/// <summary>
	/// 下一个弹出的对话框(此刻还没有打开的窗体)出现时,在它自己的线程上交给 how 应答
	/// </summary>
	public static void Answer(Action<Form> how)
	{
		// Forms already open are recorded so that only a form opened later counts as the dialog.
		System.Collections.Generic.List<Form> open = new System.Collections.Generic.List<Form>();
		foreach (Form d in Application.OpenForms) open.Add(d);
		System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
		t.Interval = 100;
		t.Tick += delegate
		{
			foreach (Form d in Application.OpenForms)
				if (!open.Contains(d) && d.Visible)
				{
					t.Stop();
					t.Dispose();
					// BeginInvoke queues the handler on the dialog's thread, so it runs after this
					// tick returns and the timer has been disposed.
					d.BeginInvoke(new MethodInvoker(delegate { how(d); }));
					return;
				}
		};
		t.Start();
	}

	/// <summary>
	/// 消息框的正文
	/// </summary>
	public static string Message(Form d)
	{
		// Reads the private msgbox_text field, so this works only for forms that declare that
		// field.
		return (string)Get(d, "msgbox_text");
	}

	/// <summary>
	/// 在对话框的输入框(文本框或文件名框)中填入 text 并确定
	/// </summary>
	public static void Accept(Form d, string text)
	{
		// If the dialog has no matching box, Find returns null and setting Text fails.
		Control box = Find(d);
		box.Text = text;
		((Button)d.AcceptButton).PerformClick();
	}

	static Control Find(Control c)
	{
		foreach (Control k in c.Controls)
		{
			// The search is depth-first and accepts a TextBox or an editable ComboBox. The exact
			// type check excludes classes derived from ComboBox.
			if (k is TextBox || (k.GetType() == typeof(ComboBox) && ((ComboBox)k).DropDownStyle == ComboBoxStyle.DropDown))
				return k;
			Control found = Find(k);
			if (found != null) return found;
		}
		return null;
	}
}
