/*
 * Checks the main window's start-up state, its player menus, the tray behaviour and the About and
 * Exit items. Each test runs through Ui.OnForm, reads private fields by name and answers dialogs
 * with Ui.Answer. Where a test only needs something playing, it sets the URL directly on the
 * player field.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AxWMPLib;
using Xunit;
using 听啪啪音乐伴侣;

/// <summary>
/// 窗体、播放器菜单、托盘和关于
/// </summary>
public class PlayerTests
{
	static AxWindowsMediaPlayer Player(Apc_Player f)
	{
		return Ui.Get<AxWindowsMediaPlayer>(f, "Player");
	}

	[Fact]
	public void StartShowsWindowWithIconAndFadesIn()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			Assert.True(f.Visible);
			Assert.Equal("听啪啪音乐伴侣", f.Text);
			Assert.NotNull(f.Icon);
			Assert.NotNull(Ui.Get<StatusBarPanel>(f, "apc_status_2").Icon);
			Assert.Equal(3, f.Menu.MenuItems.Count);
			// An opacity of at least 1 means the fade-in has finished.
			Assert.True(f.Opacity >= 1);
		});
	}

	[Fact]
	public void OpenUrlPlaysTypedAddressAndCancelKeepsPlayer()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			// Accept types into the URL dialog's text box and presses OK, so the player must then
			// hold exactly the typed text.
			Ui.Answer(d => Ui.Accept(d, "http://music.test/a.mp3"));
			Ui.Click(f, "MenuOpenUrl");
			Assert.Equal("http://music.test/a.mp3", Player(f).URL);

			// Pressing the dialog's own Cancel button must leave the earlier URL in place.
			Ui.Answer(d => ((Button)d.CancelButton).PerformClick());
			Ui.Click(f, "MenuOpenUrl");
			Assert.Equal("http://music.test/a.mp3", Player(f).URL);
		});
	}

	[Fact]
	public void OpenLocalPlaysChosenFileAndCancelKeepsPlayer()
	{
		string song = Path.Combine(Path.GetTempPath(), "本地歌曲.mp3");
		// The file is written first so that the chosen path exists.
		File.WriteAllText(song, "mp3");
		Ui.OnForm(delegate(Apc_Player f)
		{
			Ui.Answer(d => Ui.Accept(d, song));
			Ui.Click(f, "MenuOpenLocal");
			Assert.Equal(song, Player(f).URL);

			Ui.Answer(d => d.Close());
			Ui.Click(f, "MenuOpenLocal");
			Assert.Equal(song, Player(f).URL);
		});
	}

	[Fact]
	public void StopClosesMediaFromBothMenus()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			// Both stop items, the pause item included, must clear the player's URL.
			foreach (string menu in new string[] { "MenuCloseAll", "MenuPauseCurrent" })
			{
				Player(f).URL = "http://music.test/a.mp3";
				Ui.Click(f, menu);
				Assert.Equal("", Player(f).URL);
			}
		});
	}

	[Fact]
	public void CopyCurrentPutsPlayingAddressOnClipboard()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			Player(f).URL = "http://music.test/copy.mp3";
			Ui.Click(f, "MenuCopyCurrent");
			Assert.Equal("http://music.test/copy.mp3", Clipboard.GetText());
		});
	}

	[Fact]
	public void TopMostTogglesWithCheckMark()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			MenuItem item = Ui.Get<MenuItem>(f, "MenuTopMost");
			Ui.Click(f, "MenuTopMost");
			Assert.True(f.TopMost && item.Checked);
			Ui.Click(f, "MenuTopMost");
			Assert.False(f.TopMost || item.Checked);
		});
	}

	[Fact]
	public void MinimizeGoesToTrayOnlyWhenTicked()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			NotifyIcon si = Ui.Get<NotifyIcon>(f, "si");
			// Without minimize-to-tray ticked, minimizing keeps the window shown and the tray icon
			// hidden. The Waits let the state changes be processed as messages.
			f.WindowState = FormWindowState.Minimized;
			Assert.True(Ui.Wait(() => f.WindowState == FormWindowState.Minimized));
			Assert.True(f.Visible);
			Assert.False(si.Visible);
			f.WindowState = FormWindowState.Normal;
			Assert.True(Ui.Wait(() => f.WindowState == FormWindowState.Normal));

			Ui.Click(f, "MenuMinSys");
			Assert.True(Ui.Get<MenuItem>(f, "MenuMinSys").Checked);
			f.WindowState = FormWindowState.Minimized;
			Assert.True(Ui.Wait(() => !f.Visible && si.Visible));
			Assert.NotNull(si.Icon);
			Assert.Equal("显示主窗口", si.ContextMenu.MenuItems[0].Text);

			// The tray's first item brings the window back as Normal and hides the icon again.
			si.ContextMenu.MenuItems[0].PerformClick();
			Assert.True(Ui.Wait(() => f.Visible && !si.Visible));
			Assert.Equal(FormWindowState.Normal, f.WindowState);

			f.WindowState = FormWindowState.Minimized;
			Assert.True(Ui.Wait(() => si.Visible));
			MenuItem exit = si.ContextMenu.MenuItems[2];
			Assert.Equal("退出系统", exit.Text);
			// The exit item closes and disposes the form, which lets Main return.
			exit.PerformClick();
			Assert.True(f.IsDisposed);
		});
	}

	[Fact]
	public void AboutShowsProgramAuthorAndSiteAndCloses()
	{
		Ui.OnForm(delegate(Apc_Player f)
		{
			string text = "";
			// Collects the text of every control in the About dialog, then presses its accept
			// button to close it.
			Ui.Answer(delegate(Form d)
			{
				Assert.IsType<AboutMeForm>(d);
				foreach (Control c in d.Controls) text += c.Text + "\n";
				((Button)d.AcceptButton).PerformClick();
			});
			Ui.Click(f, "AboutMe");
			Assert.Contains("听啪啪音乐伴侣 V2.0版", text);
			Assert.Contains("pritero", text);
			Assert.Contains("www.talvovia.com", text);
			// Once About has closed, only the main form is left open.
			Assert.Single(Application.OpenForms);
		});
	}

	[Fact]
	public void ExitEndsTheProgram()
	{
		Apc_Player closed = null;
		Ui.OnForm(delegate(Apc_Player f)
		{
			closed = f;
			Ui.Click(f, "MenuExit");
		});
		// This is checked after OnForm returns, which happens only after Main has returned.
		Assert.True(closed.IsDisposed);
	}
}
