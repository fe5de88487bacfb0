/*
 * Tests the list menus of Apc_Player: playing, play-and-minimize, copying, clearing and
 * downloading the selected or playing song. Each test runs inside Ui.OnForm on the form's own
 * thread. Search fills the list from the local song server that Ui.Songs starts. Dialogs are
 * answered by handlers registered with Ui.Answer before the click that opens them, and downloads
 * are awaited through the private Downloading flag.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AxWMPLib;
using Xunit;
using 听啪啪音乐伴侣;

/// <summary>
/// 列表上的播放、下载、复制、清空
/// </summary>
public class ListTests
{
	const string NOT_SELECTED = "对不起,您还没有在列表中选择!";
	/// <summary>
	/// Unlike NOT_SELECTED, this text uses full-width punctuation, and both must match the form's
	/// messages byte for byte.
	/// </summary>
	const string BUSY = "对不起，当前正在下载文件．";

	/// <summary>
	/// 搜索 word 并像用户点击那样选中第 index 条(焦点离开输入框)
	/// </summary>
	static ListBox Search(Apc_Player f, string word, int index)
	{
		// Starts the song server and points the default proxy at it the first time only, so every
		// search here reaches the generated songs.
		Ui.Songs();
		Ui.Get<TextBox>(f, "ApcUrl").Text = word;
		Ui.Get<Button>(f, "ApcSearch").PerformClick();
		ListBox list = Ui.Get<ListBox>(f, "ApcList");
		list.Focus();
		// An index of -1 clears the selection, which the no-selection tests rely on.
		list.SelectedIndex = index;
		return list;
	}

	static string Url(Apc_Player f)
	{
		return Ui.Get<AxWindowsMediaPlayer>(f, "Player").URL;
	}

	/// <summary>
	/// 点击菜单并返回它弹出的消息
	/// </summary>
	static string MessageOf(Apc_Player f, string menu)
	{
		string message = null;
		// The handler is registered before the click because the menu opens a modal box. Wait
		// returns at once if the box was already answered during the click, and otherwise keeps
		// pumping messages until the handler has run.
		Ui.Answer(delegate(Form d) { message = Ui.Message(d); d.Close(); });
		Ui.Click(f, menu);
		Ui.Wait(() => message != null);
		return message;
	}

	[Fact]
	public void MenusAndDoubleClickPlaySelectedSong()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			// The server sorts names ignoring case, and '.' sorts before '_', so love.wma is row 0
			// and Love_Song.mp3 is row 1.
			ListBox list = Search(f, "love", 1);
			Ui.Click(f, "MenuPlayCurrent");
			Assert.Equal(SearchServer.SearchServer.SONG_HOST + "Love_Song.mp3", Url(f));

			list.SelectedIndex = 0;
			Ui.Click(f, "OtherMenu_1");
			Assert.Equal(SearchServer.SearchServer.SONG_HOST + "love.wma", Url(f));
			Assert.Equal(Shortcut.CtrlP, Ui.Get<MenuItem>(f, "OtherMenu_1").Shortcut);

			list.SelectedIndex = 1;
			// OnDoubleClick is invoked by reflection to raise DoubleClick without a mouse.
			Ui.Call(list, "OnDoubleClick", EventArgs.Empty);
			Assert.Equal(SearchServer.SearchServer.SONG_HOST + "Love_Song.mp3", Url(f));
		});
	}

	[Fact]
	public void PlayExplainsNoSelectionShortAddressAndRm()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			// This keyword matches only the single .rm song. With nothing selected, play reports
			// no selection; once the song is selected, play refuses the format and leaves the
			// player empty.
			ListBox list = Search(f, "童年", -1);
			Assert.Equal(NOT_SELECTED, MessageOf(f, "MenuPlayCurrent"));

			list.SelectedIndex = 0;
			Assert.StartsWith("哈,真不好意思,为了稳定,暂时不支持RM,RAM格式!", MessageOf(f, "OtherMenu_1"));
			Assert.Equal("", Url(f));

			// Items.Add returns the new row's index, so this selects a hand-added address that is
			// too short to play. The rejected play-and-minimize must leave the window Normal.
			list.SelectedIndex = list.Items.Add("http://a.b");
			Assert.Equal("对不起,该地址字符串过于短小,不是有效的歌曲文件地址!", MessageOf(f, "OtherMenu_2"));
			Assert.Equal(FormWindowState.Normal, f.WindowState);
		});
	}

	[Fact]
	public void PlayAndMinimizeGoesToTray()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			Search(f, "love", 0);
			// With minimize-to-tray ticked, play-and-minimize hides the window into the tray. The
			// tray's third item then exits, so Main returns.
			Ui.Click(f, "MenuMinSys");
			Ui.Click(f, "OtherMenu_2");
			Assert.Equal(SearchServer.SearchServer.SONG_HOST + "love.wma", Url(f));
			NotifyIcon si = Ui.Get<NotifyIcon>(f, "si");
			Assert.True(Ui.Wait(() => !f.Visible && si.Visible));
			si.ContextMenu.MenuItems[2].PerformClick();
		});
	}

	[Fact]
	public void CopySelectedPutsAddressOnClipboard()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			// Copying with no selection must only show the message; the clipboard works here
			// because OnForm runs on an STA thread.
			ListBox list = Search(f, "love", -1);
			Assert.Equal(NOT_SELECTED, MessageOf(f, "OtherMenu_4"));
			list.SelectedIndex = 1;
			Ui.Click(f, "OtherMenu_4");
			Assert.Equal(SearchServer.SearchServer.SONG_HOST + "Love_Song.mp3", Clipboard.GetText());
		});
	}

	[Fact]
	public void ClearEmptiesTheList()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			ListBox list = Search(f, "月亮", 0);
			Ui.Click(f, "OtherMenu_5");
			Assert.Empty(list.Items);
		});
	}

	/// <summary>
	/// 点击下载菜单,在保存对话框中填入 path(null 为取消),等下载线程结束
	/// </summary>
	static void Download(Apc_Player f, string menu, string path)
	{
		// asked records the Downloading flag as seen while the save dialog is open, which proves
		// the flag is set before the dialog. The final Wait needs both that and the flag dropping
		// back, so it cannot pass before the download thread ends.
		bool asked = false;
		Ui.Answer(delegate(Form d)
		{
			asked = Ui.Get<bool>(f, "Downloading");
			// Closing the dialog without pressing a button cancels the save.
			if (path == null) d.Close();
			else Ui.Accept(d, path);
		});
		Ui.Click(f, menu);
		Assert.True(Ui.Wait(() => asked && !Ui.Get<bool>(f, "Downloading")));
	}

	[Fact]
	public void DownloadSelectedWritesSongWithProgress()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			// Index 32 is the 33rd row, 月亮33.mp3, which comes from the second page of 30 results.
			Search(f, "月亮", 32);
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp3");
			Download(f, "OtherMenu_3", path);
			byte[] song = File.ReadAllBytes(Path.Combine(Ui.Songs(), "月亮33.mp3"));
			Assert.Equal(song, File.ReadAllBytes(path));
			ProgressBar pbar = Ui.Get<ProgressBar>(f, "pbar");
			// After a finished download, Maximum and Value both equal the file's byte count, and
			// the bar is hidden again.
			Assert.Equal(song.Length, pbar.Maximum);
			Assert.Equal(song.Length, pbar.Value);
			Assert.False(pbar.Visible);
			Assert.Equal("文件下载完毕！", Ui.Get<StatusBarPanel>(f, "apc_status_1").Text);
		});
	}

	[Fact]
	public void DownloadPlayingWritesSong()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			Search(f, "love", 1);
			Ui.Click(f, "OtherMenu_1");
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp3");
			Download(f, "MenuDownCurrent", path);
			Assert.Equal(File.ReadAllBytes(Path.Combine(Ui.Songs(), "Love_Song.mp3")), File.ReadAllBytes(path));
		});
	}

	[Fact]
	public void DownloadWithoutLengthWritesSong()
	{
		// Ui.Serve acts as the proxy and never sends Content-Length, so this covers a download of
		// unknown length. The address is added by hand because no search runs.
		Ui.OnForm(Ui.Serve("ID3 no length"), delegate(Apc_Player f)
		{
			ListBox list = Ui.Get<ListBox>(f, "ApcList");
			list.SelectedIndex = list.Items.Add("http://songs.test/no-length.mp3");
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp3");
			Download(f, "OtherMenu_3", path);
			Assert.Equal("ID3 no length", File.ReadAllText(path));
		});
	}

	[Fact]
	public void CancelledSaveDialogWritesNothing()
	{
		// Removes any leftover file in the working directory first, so the check below sees only
		// what this run writes.
		File.Delete("love.wma");
		Ui.OnForm(delegate(Apc_Player f)
		{
			Search(f, "love", 0);
			Download(f, "OtherMenu_3", null);
			Assert.False(File.Exists("love.wma"));
		});
	}

	[Fact]
	public void DownloadExplainsNothingPlayingNothingSelectedAndBusy()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			// Before anything plays or is selected, both download menus explain why they do
			// nothing.
			Assert.Equal("当前并无文件播放．", MessageOf(f, "MenuDownCurrent"));
			Assert.Equal(NOT_SELECTED, MessageOf(f, "OtherMenu_3"));

			Search(f, "love", 0);
			Ui.Click(f, "OtherMenu_1");
			string busy = null, busyToo = null;
			// The save dialog of the first download is open, so Downloading is already set. Both
			// nested MessageOf calls, run on the dialog's thread, must therefore get the busy text
			// before the save is cancelled.
			Ui.Answer(delegate(Form save)
			{
				busy = MessageOf(f, "OtherMenu_3");
				busyToo = MessageOf(f, "MenuDownCurrent");
				save.Close();
			});
			Ui.Click(f, "OtherMenu_3");
			// Waits for the second busy message and for the cancelled download to clear its flag.
			Assert.True(Ui.Wait(() => busyToo != null && !Ui.Get<bool>(f, "Downloading")));
			Assert.Equal(BUSY, busy);
			Assert.Equal(BUSY, busyToo);
		});
	}
}
