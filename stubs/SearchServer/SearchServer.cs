// 替身:MP3 搜索服务和存放歌曲的主机.程序经 http_proxy 设置连到这里,代码里的地址不用改.
// 搜索页(/m?...&word=关键字&pn=偏移)列出文件名含关键字的歌曲地址,每页至多 30 条;
// 其它地址按最后一段文件名(分大小写,和一般的主机一样)送出该歌曲文件,带 Content-Length.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace SearchServer
{
	public class SearchServer
	{
		/// <summary>
		/// 歌曲地址所在的主机
		/// </summary>
		public const string SONG_HOST="http://songs.test/";
		private const int PAGE_SIZE=30;
		private string folder;
		private HttpListener listener=new HttpListener();

		/// <summary>
		/// 用法: SearchServer.exe [歌曲目录] [端口]
		/// </summary>
		static void Main(string[] args)
		{
			string folder=args.Length>0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"songs");
			int port=args.Length>1 ? int.Parse(args[1]) : 8086;
			new SearchServer(folder,port);
			Console.WriteLine("搜索服务替身: http://127.0.0.1:"+port+"/ 目录 "+folder);
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}

		public SearchServer(string folder,int port)
		{
			this.folder=folder;
			listener.Prefixes.Add("http://*:"+port+"/");
			listener.Start();
			listener.BeginGetContext(new AsyncCallback(OnRequest),null);
		}

		private void OnRequest(IAsyncResult ar)
		{
			HttpListenerContext c;
			try
			{
				c=listener.EndGetContext(ar);
				listener.BeginGetContext(new AsyncCallback(OnRequest),null);
			}
			catch(Exception)
			{
				return;		//已停止
			}
			byte[] body;
			if(c.Request.Url.AbsolutePath=="/m")
			{
				body=Encoding.UTF8.GetBytes(SearchPage(c.Request.QueryString["word"],int.Parse(c.Request.QueryString["pn"])));
				c.Response.ContentType="text/html; charset=utf-8";
			}
			else
			{
				string name=Uri.UnescapeDataString(c.Request.Url.AbsolutePath.Substring(c.Request.Url.AbsolutePath.LastIndexOf('/')+1));
				string file=FindSong(name);
				if(file==null)
				{
					c.Response.StatusCode=404;
					c.Response.Close();
					return;
				}
				body=File.ReadAllBytes(file);
			}
			c.Response.ContentLength64=body.Length;
			c.Response.OutputStream.Write(body,0,body.Length);
			c.Response.Close();
		}

		/// <summary>
		/// 文件名含有关键字每个词的歌曲,按文件名排序
		/// </summary>
		private string[] Matches(string word)
		{
			string[] files=Directory.GetFiles(folder);
			Array.Sort(files,StringComparer.OrdinalIgnoreCase);
			System.Collections.ArrayList found=new System.Collections.ArrayList();
			foreach(string f in files)
			{
				string name=Path.GetFileName(f);
				bool all=true;
				foreach(string w in word.Split(' '))
					if(name.IndexOf(w,StringComparison.OrdinalIgnoreCase)<0)
						all=false;
				if(all)
					found.Add(name);
			}
			return (string[])found.ToArray(typeof(string));
		}

		/// <summary>
		/// 从偏移 pn 起的一页结果,每个链接以引号结束
		/// </summary>
		private string SearchPage(string word,int pn)
		{
			string[] found=Matches(word==null ? "" : word);
			StringBuilder sb=new StringBuilder("<html><body>\n");
			for(int i=pn;i<found.Length && i<pn+PAGE_SIZE;i++)
				sb.Append("<a href=\""+SONG_HOST+Uri.EscapeDataString(found[i])+"\">"+found[i]+"</a><br>\n");
			return sb.Append("</body></html>\n").ToString();
		}

		private string FindSong(string name)
		{
			foreach(string f in Directory.GetFiles(folder))
				if(Path.GetFileName(f)==name)
					return f;
			return null;
		}
	}
}
