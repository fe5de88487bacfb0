/*
 * Tests searching by button and by Enter, the empty keyword, cancelling a search that gets no
 * reply, a failed connection and parsing of a served page. The private IsMusic and TrueMusic rules
 * are called by reflection. Song searches reach Ui.Songs' server through the proxy. Other tests
 * set a proxy for one run through OnForm(proxy, ...), pointing it at a silent listener, a closed
 * port or Ui.Serve.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Xunit;
using 听啪啪音乐伴侣;

/// <summary>
/// 搜索和它依赖的规则
/// </summary>
public class SearchTests
{
	static List<string> Items(Apc_Player f)
	{
		List<string> items = new List<string>();
		foreach (object o in Ui.Get<ListBox>(f, "ApcList").Items) items.Add(o.ToString());
		return items;
	}

	[Fact]
	public void SearchButtonListsAllPagesOfMatchingSongs()
	{
		Ui.Songs();
		Ui.OnForm(delegate(Apc_Player f)
		{
			Ui.Get<TextBox>(f, "ApcUrl").Text = "月亮";
			Button search = Ui.Get<Button>(f, "ApcSearch");
			search.PerformClick();
			List<string> items = Items(f);
			// 33 matches with 30 links per page means the form must fetch a second page to list
			// them all, and the one other song must not appear.
			Assert.Equal(33, items.Count);
			// Links carry the escaped file name, as the server escapes each href.
			Assert.Equal(SearchServer.SearchServer.SONG_HOST + Uri.EscapeDataString("月亮01.mp3"), items[0]);
			Assert.DoesNotContain(items, i => i.Contains(Uri.EscapeDataString("太阳")));
			Assert.Equal("搜索", search.Text);
			Assert.Equal("搜索已经结束!当前列表共 33 条结果!", Ui.Get<StatusBarPanel>(f, "apc_status_1").Text);
		});
	}

	[Fact]
	public void EnterInBoxSearchesAndReplacesTheList()
	{
		Ui.Songs();
		Ui.OnForm(delegate(Apc_Player f)
		{
			Ui.Get<ListBox>(f, "ApcList").Items.Add("http://old.test/old.mp3");
			Ui.Get<TextBox>(f, "ApcUrl").Text = "LOVE";
			// Calls the key handler directly with Enter. Matching ignores case, so LOVE finds both
			// love files, and the old item is replaced.
			Ui.Call(f, "ApcUrl_KeyUp", null, new KeyEventArgs(Keys.Enter));
			Assert.Equal(new string[] { SearchServer.SearchServer.SONG_HOST + "love.wma", SearchServer.SearchServer.SONG_HOST + "Love_Song.mp3" }, Items(f));
		});
	}

	[Fact]
	public void EmptyKeywordAsksAndPutsHintInBox()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			string message = null;
			Ui.Answer(delegate(Form d) { message = Ui.Message(d); d.Close(); });
			Ui.Get<Button>(f, "ApcSearch").PerformClick();
			Assert.Equal("不好意思,你想搜索什么 ?", message);
			Assert.Equal("输入你想搜索的歌曲名或者歌手名", Ui.Get<TextBox>(f, "ApcUrl").Text);
			Assert.Empty(Items(f));
		});
	}

	[Fact]
	public void CancelStopsASearchThatGetsNoAnswer()
	{
		// Port 0 lets the system pick a free port. The listener accepts connections but never
		// answers, so the search hangs until it is cancelled.
		System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			Ui.OnForm("http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port, delegate(Apc_Player f)
			{
				Button search = Ui.Get<Button>(f, "ApcSearch");
				Ui.Get<TextBox>(f, "ApcUrl").Text = "月亮";
				// The tick arrives while PerformClick is still inside the search, so the form must
				// keep processing messages while a search runs. By then the button shows the
				// cancel caption, and a second click stops the search.
				Timer t = new Timer();
				t.Interval = 500;
				t.Tick += delegate
				{
					t.Stop();
					Assert.Equal("取消", search.Text);
					search.PerformClick();
				};
				t.Start();
				search.PerformClick();
				Assert.Equal("搜索", search.Text);
				Assert.StartsWith("搜索已经结束!", Ui.Get<StatusBarPanel>(f, "apc_status_1").Text);
			});
		}
		finally
		{
			silent.Stop();
		}
	}

	/// <summary>
	/// 搜索 word;10 秒后还在搜索就取消,搜索线程死掉时不一直等
	/// </summary>
	static void Search(Apc_Player f, string word)
	{
		Button search = Ui.Get<Button>(f, "ApcSearch");
		Ui.Get<TextBox>(f, "ApcUrl").Text = word;
		Timer t = new Timer();
		t.Interval = 10000;
		// The timer clicks only if the button still shows the cancel caption, so a search that has
		// already ended is not started again.
		t.Tick += delegate { t.Stop(); if (search.Text == "取消") search.PerformClick(); };
		t.Start();
		search.PerformClick();
		t.Stop();
	}

	[Fact]
	public void SearchThatCannotConnectShowsErrorAndEnds()
	{
		// FreePort returns a port whose listener was just stopped, so connecting fails. The search
		// must then show an error box and reset the button.
		Ui.OnForm("http://127.0.0.1:" + Ui.FreePort(), delegate(Apc_Player f)
		{
			string message = null;
			Ui.Answer(delegate(Form d) { message = Ui.Message(d); d.Close(); });
			Search(f, "月亮");
			Assert.NotNull(message);
			Assert.Equal("搜索", Ui.Get<Button>(f, "ApcSearch").Text);
		});
	}

	[Fact]
	public void SearchSkipsShortLinksAndKeepsLinkAtPageEnd()
	{
		// The page holds a bare scheme prefix inside a script, a quoted link and an unquoted link
		// at the very end. Serve returns the page first and empty bodies after that, so any later
		// page fetch finds nothing.
		string page = "<script>var h='http://';</script><a href=\"http://songs.test/a.mp3\">a</a> http://songs.test/b.mp3";
		Ui.OnForm(Ui.Serve(page, ""), delegate(Apc_Player f)
		{
			Search(f, "a");
			Assert.Equal(new string[] { "http://songs.test/a.mp3", "http://songs.test/b.mp3" }, Items(f));
		});
	}

	[Fact]
	public void IsMusicKnowsTheSongExtensions()
	{
		// GetUninitializedObject creates the form without running its constructor, so these rules
		// are tested without any window.
		object f = FormatterServices.GetUninitializedObject(typeof(Apc_Player));
		// The extension check ignores case, as the WMA entry shows.
		foreach (string ext in new string[] { "mp3", "WMA", "wmv", "asf", "asx", "dat", "r3u", "wav", "rm", "ram" })
			Assert.True((bool)Ui.Call(f, "IsMusic", "http://songs.test/song." + ext), ext);
		// Links ending in another extension fail, even when mp3 appears earlier in the address.
		foreach (string link in new string[] { "http://songs.test/index.html", "http://songs.test/mp3.txt" })
			Assert.False((bool)Ui.Call(f, "IsMusic", link), link);
	}

	[Fact]
	public void TrueMusicKeepsPlainLinkAndCutsEmbeddedOne()
	{
		object f = FormatterServices.GetUninitializedObject(typeof(Apc_Player));
		Assert.Equal("http://songs.test/a.mp3", Ui.Call(f, "TrueMusic", "http://songs.test/a.mp3"));
		// An address embedded after url= is cut out and returned on its own.
		Assert.Equal("http://songs.test/a.mp3", Ui.Call(f, "TrueMusic", "http://mp3.baidu.com/u?url=http://songs.test/a.mp3"));
	}
}
