/*
 * Runs a small music player window: a typed keyword drives a background search that pages through
 * web results, keeps links whose tail looks like an audio file and fills the list. List entries
 * can be played in the embedded Windows Media Player control, copied to the clipboard or saved to
 * disk. Searching and downloading each start a worker thread, and the workers reach the controls
 * only through Invoke, while the UI thread keeps pumping messages with DoEvents. The Searching and
 * Downloading flags are the state both threads read to tell whether an operation is still running.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace 听啪啪音乐伴侣
{
	/// <summary>
	/// 窗体主体
	/// </summary>
	public class Apc_Player : System.Windows.Forms.Form
	{
        /// <summary>
        /// 淡入窗体间隔
        /// </summary>
        private const int TIMER_INTERVAL= 25;
        /// <summary>
        /// Form width and height captured in the Load handler.
        /// </summary>
        private int Fx, Fy;
        /// <summary>
        /// Searching is written by both the UI thread and the search thread: true while a search
        /// runs, cleared by the cancel button or by the thread when it finishes. Downloading guards
        /// DownFile against a second concurrent download.
        /// </summary>
        private bool Searching, Downloading;
        /// <summary>
        /// Path chosen in the save dialog, or empty when the dialog is cancelled.
        /// </summary>
        private string filename;
		private System.Windows.Forms.MenuItem Menu1;
		private System.Windows.Forms.MenuItem MenuOpenUrl;
		private System.Windows.Forms.MenuItem MenuOpenLocal;
		private System.Windows.Forms.MenuItem MenuCloseAll;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem MenuExit;
		private System.Windows.Forms.MenuItem Menu2;
		private System.Windows.Forms.MenuItem MenuPlayCurrent;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem MenuDownCurrent;
		private System.Windows.Forms.MenuItem MenuCopyCurrent;
		private System.Windows.Forms.MainMenu ApcMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem MenuTopMost;
		private System.Windows.Forms.MenuItem MenuMinSys;
		private System.Windows.Forms.StatusBar apc_status;
		private System.Windows.Forms.StatusBarPanel apc_status_1;
		private System.Windows.Forms.StatusBarPanel apc_status_2;
		private System.Windows.Forms.ContextMenu OtherMenu;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem OtherMenu_1;
		private System.Windows.Forms.MenuItem OtherMenu_2;
		private System.Windows.Forms.MenuItem OtherMenu_3;
		private System.Windows.Forms.MenuItem OtherMenu_4;
		private System.Windows.Forms.MenuItem OtherMenu_5;
		private System.Windows.Forms.ProgressBar pbar;
		private AxWMPLib.AxWindowsMediaPlayer Player;
		private System.Windows.Forms.ListBox ApcList;
		private System.Windows.Forms.TextBox ApcUrl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button ApcSearch;
		private System.Windows.Forms.MenuItem AboutMe;
        /// <summary>
        /// CurrentFileName, TempDown and WhichDown are filled by the download menu handlers before
        /// they start the DownFile thread, which reads them instead of taking parameters.
        /// </summary>
        private string CurrentFileName;
        private string TempDown;
        private int WhichDown;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// 是否进入了系统状态栏
        /// </summary>
        public bool InSys =false;
		/// <summary>
		/// The tray icon is created directly rather than through the components container, so
		/// Dispose releases it separately.
		/// </summary>
		private System.Windows.Forms.NotifyIcon si = new System.Windows.Forms.NotifyIcon();
		private System.Windows.Forms.MenuItem MenuPauseCurrent;

		/// <summary>
		/// Added to Opacity on each fade-in tick: at 0.1 per 25 ms tick the form reaches full
		/// opacity after about ten ticks, roughly a quarter second.
		/// </summary>
		double m_dblOpacityIncrement=0.1; 
		/// <summary>
		/// Delegate signatures matching ListBox.Items.Add, a text read and the MessageBox.Show
		/// overload, so worker threads can pass these calls to Invoke.
		/// </summary>
		private delegate int AddItem(object item);
		private delegate string GetText();
		private delegate DialogResult ShowMessage(string text,string caption,MessageBoxButtons buttons,MessageBoxIcon icon);

		public Apc_Player()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
                    components.Dispose();
				}
				// The tray icon is not owned by components, so without this call it would stay in
				// the notification area after the form is gone.
				si.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Apc_Player));
            this.ApcMenu = new System.Windows.Forms.MainMenu();
            this.Menu1 = new System.Windows.Forms.MenuItem();
            this.MenuOpenUrl = new System.Windows.Forms.MenuItem();
            this.MenuOpenLocal = new System.Windows.Forms.MenuItem();
            this.MenuCloseAll = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.MenuExit = new System.Windows.Forms.MenuItem();
            this.Menu2 = new System.Windows.Forms.MenuItem();
            this.MenuPlayCurrent = new System.Windows.Forms.MenuItem();
            this.MenuPauseCurrent = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.MenuDownCurrent = new System.Windows.Forms.MenuItem();
            this.MenuCopyCurrent = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.MenuTopMost = new System.Windows.Forms.MenuItem();
            this.MenuMinSys = new System.Windows.Forms.MenuItem();
            this.AboutMe = new System.Windows.Forms.MenuItem();
            this.OtherMenu = new System.Windows.Forms.ContextMenu();
            this.OtherMenu_1 = new System.Windows.Forms.MenuItem();
            this.OtherMenu_2 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.OtherMenu_3 = new System.Windows.Forms.MenuItem();
            this.OtherMenu_4 = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.OtherMenu_5 = new System.Windows.Forms.MenuItem();
            this.apc_status = new System.Windows.Forms.StatusBar();
            this.apc_status_1 = new System.Windows.Forms.StatusBarPanel();
            this.apc_status_2 = new System.Windows.Forms.StatusBarPanel();
            this.pbar = new System.Windows.Forms.ProgressBar();
            this.Player = new AxWMPLib.AxWindowsMediaPlayer();
            this.ApcList = new System.Windows.Forms.ListBox();
            this.ApcUrl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ApcSearch = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.apc_status_1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.apc_status_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Player)).BeginInit();
            this.SuspendLayout();
            // 
            // ApcMenu
            // 
            this.ApcMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.Menu1,
                                                                                    this.Menu2,
                                                                                    this.AboutMe});
            // 
            // Menu1
            // 
            this.Menu1.Index = 0;
            this.Menu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                  this.MenuOpenUrl,
                                                                                  this.MenuOpenLocal,
                                                                                  this.MenuCloseAll,
                                                                                  this.menuItem5,
                                                                                  this.MenuExit});
            this.Menu1.Text = "文件(&F)";
            // 
            // MenuOpenUrl
            // 
            this.MenuOpenUrl.Index = 0;
            this.MenuOpenUrl.Text = "打开URL...";
            this.MenuOpenUrl.Click += new System.EventHandler(this.MenuOpenUrl_Click);
            // 
            // MenuOpenLocal
            // 
            this.MenuOpenLocal.Index = 1;
            this.MenuOpenLocal.Text = "打开本地歌曲文件";
            this.MenuOpenLocal.Click += new System.EventHandler(this.MenuOpenLocal_Click);
            // 
            // MenuCloseAll
            // 
            this.MenuCloseAll.Index = 2;
            this.MenuCloseAll.Text = "关闭所有";
            this.MenuCloseAll.Click += new System.EventHandler(this.MenuCloseAll_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 3;
            this.menuItem5.Text = "-";
            // 
            // MenuExit
            // 
            this.MenuExit.Index = 4;
            this.MenuExit.Text = "退出";
            this.MenuExit.Click += new System.EventHandler(this.MenuExit_Click);
            // 
            // Menu2
            // 
            this.Menu2.Index = 1;
            this.Menu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                  this.MenuPlayCurrent,
                                                                                  this.MenuPauseCurrent,
                                                                                  this.menuItem4,
                                                                                  this.MenuDownCurrent,
                                                                                  this.MenuCopyCurrent,
                                                                                  this.menuItem1,
                                                                                  this.MenuTopMost,
                                                                                  this.MenuMinSys});
            this.Menu2.Text = "操作(&E)";
            // 
            // MenuPlayCurrent
            // 
            this.MenuPlayCurrent.Index = 0;
            this.MenuPlayCurrent.Text = "播放当前文件";
            this.MenuPlayCurrent.Click += new System.EventHandler(this.MenuPlayCurrent_Click);
            // 
            // MenuPauseCurrent
            // 
            this.MenuPauseCurrent.Index = 1;
            this.MenuPauseCurrent.Text = "停止当前文件";
            this.MenuPauseCurrent.Click += new System.EventHandler(this.MenuPauseCurrent_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "-";
            // 
            // MenuDownCurrent
            // 
            this.MenuDownCurrent.Index = 3;
            this.MenuDownCurrent.Text = "下载当前播放的文件";
            this.MenuDownCurrent.Click += new System.EventHandler(this.MenuDownCurrent_Click);
            // 
            // MenuCopyCurrent
            // 
            this.MenuCopyCurrent.Index = 4;
            this.MenuCopyCurrent.Text = "复制当前播放的文件地址";
            this.MenuCopyCurrent.Click += new System.EventHandler(this.MenuCopyCurrent_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 5;
            this.menuItem1.Text = "-";
            // 
            // MenuTopMost
            // 
            this.MenuTopMost.Index = 6;
            this.MenuTopMost.Text = "位于其它窗口顶端";
            this.MenuTopMost.Click += new System.EventHandler(this.MenuTopMost_Click);
            // 
            // MenuMinSys
            // 
            this.MenuMinSys.Index = 7;
            this.MenuMinSys.Text = "最小化时缩入状态栏";
            this.MenuMinSys.Click += new System.EventHandler(this.MenuMinSys_Click);
            // 
            // AboutMe
            // 
            this.AboutMe.Index = 2;
            this.AboutMe.Text = "关于(&H)";
            this.AboutMe.Click += new System.EventHandler(this.AboutMe_Click);
            // 
            // OtherMenu
            // 
            this.OtherMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.OtherMenu_1,
                                                                                      this.OtherMenu_2,
                                                                                      this.menuItem6,
                                                                                      this.OtherMenu_3,
                                                                                      this.OtherMenu_4,
                                                                                      this.menuItem12,
                                                                                      this.OtherMenu_5});
            this.OtherMenu.Popup += new System.EventHandler(this.OtherMenu_Popup);
            // 
            // OtherMenu_1
            // 
            this.OtherMenu_1.Index = 0;
            this.OtherMenu_1.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.OtherMenu_1.Text = "播放所选文件";
            this.OtherMenu_1.Click += new System.EventHandler(this.OtherMenu_1_Click);
            // 
            // OtherMenu_2
            // 
            this.OtherMenu_2.Index = 1;
            this.OtherMenu_2.Text = "播放文件并最小化";
            this.OtherMenu_2.Click += new System.EventHandler(this.OtherMenu_2_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "-";
            // 
            // OtherMenu_3
            // 
            this.OtherMenu_3.Index = 3;
            this.OtherMenu_3.Text = "下载所选文件";
            this.OtherMenu_3.Click += new System.EventHandler(this.OtherMenu_3_Click);
            // 
            // OtherMenu_4
            // 
            this.OtherMenu_4.Index = 4;
            this.OtherMenu_4.Text = "复制文件地址到剪贴板";
            this.OtherMenu_4.Click += new System.EventHandler(this.OtherMenu_4_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 5;
            this.menuItem12.Text = "-";
            // 
            // OtherMenu_5
            // 
            this.OtherMenu_5.Index = 6;
            this.OtherMenu_5.Text = "清空列表";
            this.OtherMenu_5.Click += new System.EventHandler(this.OtherMenu_5_Click);
            // 
            // apc_status
            // 
            this.apc_status.Location = new System.Drawing.Point(0, 269);
            this.apc_status.Name = "apc_status";
            this.apc_status.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                          this.apc_status_1,
                                                                                          this.apc_status_2});
            this.apc_status.ShowPanels = true;
            this.apc_status.Size = new System.Drawing.Size(356, 22);
            this.apc_status.SizingGrip = false;
            this.apc_status.TabIndex = 5;
            this.apc_status.Text = " >> 欢迎使用听啪啪.";
            // 
            // apc_status_1
            // 
            this.apc_status_1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.apc_status_1.Text = "欢迎使用听啪啪音乐伴侣.";
            this.apc_status_1.Width = 271;
            // 
            // apc_status_2
            // 
            this.apc_status_2.Icon = ((System.Drawing.Icon)(resources.GetObject("apc_status_2.Icon")));
            this.apc_status_2.MinWidth = 85;
            this.apc_status_2.Text = "作者:pritero";
            this.apc_status_2.Width = 85;
            // 
            // pbar
            // 
            this.pbar.Location = new System.Drawing.Point(2, 181);
            this.pbar.Name = "pbar";
            this.pbar.Size = new System.Drawing.Size(350, 20);
            this.pbar.Step = 1;
            this.pbar.TabIndex = 16;
            this.pbar.Visible = false;
            // 
            // Player
            // 
            this.Player.Enabled = true;
            this.Player.Location = new System.Drawing.Point(2, 205);
            this.Player.Name = "Player";
            this.Player.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("Player.OcxState")));
            this.Player.Size = new System.Drawing.Size(351, 64);
            this.Player.TabIndex = 11;
            // 
            // ApcList
            // 
            this.ApcList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ApcList.ContextMenu = this.OtherMenu;
            this.ApcList.ItemHeight = 12;
            this.ApcList.Location = new System.Drawing.Point(2, 29);
            this.ApcList.Name = "ApcList";
            this.ApcList.Size = new System.Drawing.Size(351, 170);
            this.ApcList.TabIndex = 15;
            this.ApcList.DoubleClick += new System.EventHandler(this.ApcList_DoubleClick);
            // 
            // ApcUrl
            // 
            this.ApcUrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ApcUrl.Location = new System.Drawing.Point(76, 4);
            this.ApcUrl.Name = "ApcUrl";
            this.ApcUrl.Size = new System.Drawing.Size(228, 21);
            this.ApcUrl.TabIndex = 13;
            this.ApcUrl.Text = "";
            this.ApcUrl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ApcUrl_KeyUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 14);
            this.label1.TabIndex = 12;
            this.label1.Text = "搜索关键字:";
            // 
            // ApcSearch
            // 
            this.ApcSearch.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ApcSearch.Location = new System.Drawing.Point(308, 3);
            this.ApcSearch.Name = "ApcSearch";
            this.ApcSearch.Size = new System.Drawing.Size(40, 23);
            this.ApcSearch.TabIndex = 14;
            this.ApcSearch.Text = "搜索";
            this.ApcSearch.Click += new System.EventHandler(this.ApcSearch_Click);
            // 
            // Apc_Player
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(356, 291);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pbar,
                                                                          this.Player,
                                                                          this.ApcList,
                                                                          this.ApcUrl,
                                                                          this.label1,
                                                                          this.ApcSearch,
                                                                          this.apc_status});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Menu = this.ApcMenu;
            this.Name = "Apc_Player";
            this.Opacity = 0;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "听啪啪音乐伴侣";
            this.Resize += new System.EventHandler(this.Apc_Player_Resize);
            this.Load += new System.EventHandler(this.Apc_Player_Load);
            ((System.ComponentModel.ISupportInitialize)(this.apc_status_1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.apc_status_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Player)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// STAThread on Main is required for Windows Forms, the ActiveX player control and
			// clipboard access.
			Application.Run(new Apc_Player());
		}

		private void Apc_Player_Resize(object sender, System.EventArgs e)
		{
            // Minimizing hides the form behind a tray icon only when the tray option is on. Any
            // other state, including a restore from ShowMainForm, shows the form and removes the
            // tray icon.
            if (this.WindowState == FormWindowState.Minimized)
            {
                if (InSys)
                {
                    this.Hide();
                    GoInSys();
                }
            }
            else
            {
                this.Show();
                si.Visible=false;
            }
		}

		/// <summary>
		/// 关闭窗口
		/// </summary>
		private void MenuExit_Click(object sender, System.EventArgs e)
		{
			// Also wired to the tray menu's exit item, so both routes close the form and end the
			// message loop.
			this.Close();
			Application.Exit();
		}

		/// <summary>
		/// 设置窗口是否位于其它窗口的顶端
		/// </summary>
		private void MenuTopMost_Click(object sender, System.EventArgs e)
		{
			// Toggles TopMost and keeps the menu check mark in step with it.
			if (this.TopMost==false)
			{
				this.TopMost=true;
				this.MenuTopMost.Checked=true;			
			}
			else
			{
				this.TopMost=false;
				this.MenuTopMost.Checked=false;				
			}
		}
		
		/// <summary>
		/// 设置最小化时时候进入系统托盘
		/// </summary>
		private void MenuMinSys_Click(object sender, System.EventArgs e)
		{
			// Only sets the flag; the tray behaviour itself happens in Apc_Player_Resize.
			if (this.InSys==false)
			{
				this.InSys=true;
				this.MenuMinSys.Checked=true;
			}
			else
			{
				this.InSys=false;
				this.MenuMinSys.Checked=false;
			}
		}
		
		/// <summary>
		/// Load窗体时调用的方法
		/// </summary>
		private void Apc_Player_Load(object sender, System.EventArgs e)
		{
            //Timer对象
            System.Windows.Forms.Timer tt = new System.Windows.Forms.Timer();
            //设置时间间隔
            tt.Interval = TIMER_INTERVAL;
            //绑定Time事件
            tt.Tick += new EventHandler(tt_Tick);
            //显示前透明度为0
			this.Opacity=0;
            //启动Timer
			tt.Start();
			// Opacity starts at 0 in InitializeComponent as well, so the form never flashes fully
			// drawn before the fade starts.
			Fx=this.Width;
			Fy=this.Height;
		}
		/// <summary>
		/// Raises opacity by one step per tick until it reaches 1.
		/// </summary>
		private void tt_Tick(object sender, EventArgs e)
		{
            //不透明度
			if (this.Opacity <1)
                this.Opacity += m_dblOpacityIncrement;
		}

		#region OtherMenu 相关事件
		/// <summary>
		/// 弹出自定义右键菜单
		/// </summary>
		private void OtherMenu_Popup(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// 清空列表
		/// </summary>
		private void OtherMenu_5_Click(object sender, System.EventArgs e)
		{
			// Only empties the list; playback and any running search are left alone.
			ApcList.Items.Clear();
		}
		/// <summary>
		/// 播放选中文件
		/// </summary>
		private void OtherMenu_1_Click(object sender, System.EventArgs e)
		{
			// With no selection SelectedIndex is -1, so the indexer throws and the catch shows the
			// nothing-selected message. Strings of 10 characters or fewer are refused before
			// PlayMusic, which needs at least 8 characters to inspect the tail.
			try
			{
				string strselect=ApcList.Items[ApcList.SelectedIndex].ToString();
				if (strselect.Length>10)
				{
					PlayMusic(strselect);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("对不起,该地址字符串过于短小,不是有效的歌曲文件地址!",
						"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch(Exception)
			{
				System.Windows.Forms.MessageBox.Show("对不起,您还没有在列表中选择!",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		#endregion
		#region MenuPlay相关方法
		/// <summary>
		/// 播放当前文件
		/// </summary>
		private void MenuPlayCurrent_Click(object sender, System.EventArgs e)
		{
			try
			{
				string strselect=ApcList.Items[ApcList.SelectedIndex].ToString();
				if (strselect.Length>10)
				{
					PlayMusic(strselect);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("对不起,该地址字符串过于短小,不是有效的歌曲文件地址!",
						"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch(Exception)
			{
				System.Windows.Forms.MessageBox.Show("对不起,您还没有在列表中选择!",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// 播放选中文件并最小化
		/// </summary>
		private void OtherMenu_2_Click(object sender, System.EventArgs e)
		{
			try
			{
				string strselect=ApcList.Items[ApcList.SelectedIndex].ToString();
				if (strselect.Length>10)
				{
					PlayMusic(strselect);
					// With the tray option on, this minimize goes through Apc_Player_Resize and
					// hides the window to the tray.
					this.WindowState=FormWindowState.Minimized;
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("对不起,该地址字符串过于短小,不是有效的歌曲文件地址!",
						"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch(Exception)
			{
				System.Windows.Forms.MessageBox.Show("对不起,您还没有在列表中选择!",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		/// <summary>
		/// 双击列表,添加到播放器，并播放
		/// </summary>
		private void ApcList_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				string strselect=ApcList.Items[ApcList.SelectedIndex].ToString();
				if (strselect.Length>10)
				{
					PlayMusic(strselect);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("对不起,该地址字符串过于短小,不是有效的歌曲文件地址!",
						"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch(Exception)
			{
				System.Windows.Forms.MessageBox.Show("对不起,您还没有在列表中选择!",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		#endregion
		#region 搜索方法
		/// <summary>
		/// 搜索方法
		/// </summary>
		private void ApcSearch_Click(object sender, System.EventArgs e)
		{
			// The button caption doubles as the mode: the search caption starts a search, any
			// other caption (the cancel text set below) cancels one.
			if(this.ApcSearch.Text=="搜索")		//进行搜索
			{
				if (this.ApcUrl.Text=="")
				{
					System.Windows.Forms.MessageBox.Show("不好意思,你想搜索什么 ?"," 听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Question);
					// Puts a hint into the empty box and focuses it instead of starting a search.
					this.ApcUrl.Text="输入你想搜索的歌曲名或者歌手名";
					this.ApcUrl.Focus();
				}
				else
				{
					Searching=true;
					apc_status_1.Text="请稍候...正在执行搜索...";
					this.ApcSearch.Text="取消";
					//线程的启动
					Thread pp = new Thread(new ThreadStart(GetUrlList));
					//线程的名称
					pp.Name="searching";
					//线程开始
					pp.Start();
					//判断搜索是否结束
					while (Searching==true)
					{
						// Keeps the UI responsive while waiting: DoEvents lets this same button's
						// click re-enter and clear Searching, which ends the loop.
						Application.DoEvents();
					}
					//线程结束
					pp.Abort();
					// Reports the count in the list after the worker has stopped or been
					// cancelled.
					this.apc_status_1.Text="搜索已经结束!当前列表共 "+ApcList.Items.Count.ToString()+" 条结果!";
					this.ApcSearch.Text="搜索";
				}
			}				
			else				//取消搜索
			{
				Searching=false;
			}
		}
		#endregion

		private void MenuPauseCurrent_Click(object sender, System.EventArgs e)
		{
			// Closes the player's current media, the same call that MenuCloseAll_Click makes.
			this.Player.close();
		}

		/// <summary>
		/// 响应搜索方法
		/// </summary>
		private void ApcUrl_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in the keyword box runs the same start-search sequence as the search button.
			if (e.KeyCode==Keys.Enter)
			{
				if (this.ApcUrl.Text=="")
				{
					System.Windows.Forms.MessageBox.Show("不好意思,你想搜索什么 ?"," 听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Question);
					this.ApcUrl.Text="输入你想搜索的歌曲名或者歌手名";
					this.ApcUrl.Focus();
				}
				else
				{
					Searching=true;
					apc_status_1.Text="请稍候...正在执行搜索...";
					this.ApcSearch.Text="取消";
					//线程的启动
					Thread pp = new Thread(new ThreadStart(GetUrlList));
					pp.Name="searching";
					pp.Start();
					//判断搜索是否结束
					while (Searching==true)
					{
						Application.DoEvents();
					}
					//线程结束
					pp.Abort();
					this.apc_status_1.Text="搜索已经结束!当前列表共 "+ApcList.Items.Count.ToString()+" 条结果!";
					this.ApcSearch.Text="搜索";
				}
			}	
		}
		#region 托盘方法
		/// <summary>
		/// Loads the tray icon from sys.ico beside the executable each time the form is minimized
		/// to the tray.
		/// </summary>
		private void GoInSys()
		{
			System.Drawing.Icon ii=new System.Drawing.Icon(Application.StartupPath+"\\sys.ico");
			si.Text="听啪啪音乐伴侣 V2.0版.\n网站:Http://www.talvovia.com";
			si.Icon=ii;
			si.Visible=true;
			MenuItem exitItem = new MenuItem("退出系统",new EventHandler(this.MenuExit_Click),Shortcut.None);
			exitItem.DefaultItem=true;
			ContextMenu scm = new ContextMenu(
				new MenuItem[]{
								  new MenuItem("显示主窗口",new EventHandler(ShowMainForm)),
								  new MenuItem("-"),
								  exitItem
							  }
				);
			// Removing the handler before adding it keeps exactly one DoubleClick subscription
			// however many times the form is minimized.
			si.DoubleClick-=new EventHandler(ShowMainForm);
			si.DoubleClick+=new EventHandler(ShowMainForm);
			si.ContextMenu=scm;
		}
		private void ShowMainForm(object sender, System.EventArgs e)
		{
			this.Show();
			// Setting Normal fires Apc_Player_Resize, which hides the tray icon again.
			this.WindowState=FormWindowState.Normal;
		}
		#endregion

		#region 基本方法
		private string GetHttp(string a_url)
		{
			// Fetches the whole page as text, decoded with the system default code page; network
			// errors propagate to the caller.
			System.Net.WebRequest wRequest = System.Net.WebRequest.Create(a_url);
			System.Net.WebResponse wResponse = wRequest.GetResponse();
			System.IO.Stream wStream = wResponse.GetResponseStream();
			System.IO.StreamReader wReader = new System.IO.StreamReader(wStream, System.Text.Encoding.Default);
			string wResponseString = wReader.ReadToEnd();
			wReader.Close();
			wStream.Close();
			wResponse.Close();
			return (wResponseString);
		}
		/// <summary>
		/// 判断是否是歌曲文件
		/// </summary>
		private bool IsMusic(string strMusic)
		{
			string ss=strMusic.Substring(Math.Max(strMusic.Length-10,0)).ToLower();
			if(ss.IndexOf(".mp3")>0 || ss.IndexOf(".wma")>0 ||
				ss.IndexOf(".wmv")>0 || ss.IndexOf(".asf")>0 ||
				ss.IndexOf(".asx")>0 || ss.IndexOf(".dat")>0 ||
				ss.IndexOf(".r3u")>0 || ss.IndexOf(".wav")>0 ||
				ss.IndexOf(".rm")>0 || ss.IndexOf(".ram")>0
			)
			return true;
			else
				return false;
		
		}
		/// <summary>
		/// 得到准确的歌曲URL地址
		/// </summary>
		///<param name="strMusic">需要处理的字符串</param>
		///<returns>返回歌曲地址</returns>
		private string TrueMusic(string strMusic)
		{
			int i = strMusic.LastIndexOf("http://",strMusic.Length-1,strMusic.Length);
			return strMusic.Substring(i,strMusic.Length-i);
		}
		/// <summary>
		/// 将中文字符转为16位的编码
		/// </summary>
		///<param name="strMusic">需要处理的中文字符串</param>
		/// <returns>返回16位编码的字符串</returns>
		private string To16(string strMusic)
		{
			// HttpUtility.UrlEncode with the default code page turns Chinese characters into %XX
			// bytes of that code page and spaces into "+", so "a b" becomes "a+b".
			strMusic=System.Web.HttpUtility.UrlEncode(strMusic,System.Text.Encoding.Default);
			return strMusic;
		}
		#endregion
		/// <summary>
		/// 搜索方法
		/// </summary>
		private void GetUrlList()
		{
				//清空列表(列表和状态栏都在界面线程上改,Mono 的控件不能从搜索线程直接改)
				ApcList.Invoke(new MethodInvoker(ApcList.Items.Clear));
				// Each pass fetches one result page at offset p; the loop stops after a page that
				// yields no music links, or on a network error.
				bool hasnext=false;
				short p=0;
				while (hasnext==false)
				{
					// The keyword is read through Invoke because the text box belongs to the UI
					// thread.
					string url="http://mp3.baidu.com/m?rn=&tn=baidump3&ct=134217728&word="+To16((string)ApcUrl.Invoke(new GetText(delegate{return ApcUrl.Text;})))+"&lm=-1&pn="+p.ToString();
					string url_u;
					try
					{
						// A WebException while Searching is false means the UI thread is aborting
						// this thread after a cancel, so it is rethrown without a message.
						url_u=GetHttp(url);
					}
					catch(System.Net.WebException w)
					{
						//取消搜索时线程被中止,不提示
						if (Searching==false)
							throw;
						//连不上搜索服务:提示出错,结束搜索
						this.Invoke(new ShowMessage(System.Windows.Forms.MessageBox.Show),new object[]{w.Message,"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information});
						break;
					}
					int i = url_u.IndexOf("http://");
					int j=url_u.Length;
					int k=0;
					string nn =",'\"> ";
					char[] cc= nn.ToCharArray();
					int round=0;
					while (i>0)
					{
						j=url_u.Length;
						url_u= url_u.Substring(i, j-i);
						k=url_u.IndexOfAny(cc,0,url_u.Length);
						//页尾的链接后面没有分隔符
						if (k<0)
							k=url_u.Length;
						if(IsMusic(url_u.Substring(0,k))==true)
						{
							Application.DoEvents();
							// Each accepted link is reduced by TrueMusic and added on the UI
							// thread; round counts links found on this page.
							ApcList.Invoke(new AddItem(ApcList.Items.Add),new object[]{TrueMusic(url_u.Substring(0,k))});
							round=round+1;
						}
						url_u=url_u.Substring(k,url_u.Length-k);
						i=url_u.IndexOf("http://");
					}
					//循环条件
					p=(short)(p+30);
					if (round==0)
						hasnext=true;
				}
				// Updates the status bar and button on the UI thread before clearing Searching,
				// which releases the wait loop in the handler that started the search.
				this.Invoke(new MethodInvoker(SearchDone));
				Searching=false;
		}
		/// <summary>
		/// 搜索完毕,显示结果数
		/// </summary>
		private void SearchDone()
		{
				// Shows the final count and puts the button back into search mode.
				this.apc_status_1.Text="搜索完毕!共找到 "+ApcList.Items.Count.ToString()+" 条结果!";
				this.ApcSearch.Enabled=true;
				this.ApcSearch.Text="搜索";
		}

		private bool PlayMusic(string strUrl)
		{
			// Callers pass only strings longer than 10 characters, so taking the last 8 is always
			// in range. RM and RAM links are refused with a message; anything else is loaded into
			// the player.
			string strMusic=strUrl.ToLower();
			string ss=strMusic.Substring(strMusic.Length-8,8);
			if(ss.IndexOf(".rm")>0 || ss.IndexOf(".ram")>0)
				System.Windows.Forms.MessageBox.Show("哈,真不好意思,为了稳定,暂时不支持RM,RAM格式! \n\n敬请期待 听啪啪音乐伴侣V3.0版!"," 听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			else
			{
				Player.URL=strUrl;
				Player.BringToFront();
			}
			// Always returns true, and the callers ignore the result.
			return true;
		}
		/// <summary>
		/// 强制停止正在播放的曲目
		/// </summary>
		private void MenuCloseAll_Click(object sender, System.EventArgs e)
		{
			this.Player.close();
		}
		/// <summary>
		/// 打开本地文件
		/// </summary>
		private void MenuOpenLocal_Click(object sender, System.EventArgs e)
		{
			// OpenFileDialog fills FileName only when a file is chosen; a cancelled dialog leaves
			// it empty, which the check below relies on.
			OpenFileDialog op = new OpenFileDialog();
			op.Title="打开本地歌曲文件";
			op.CheckFileExists=true;
			op.CheckPathExists=true;
			op.DefaultExt="*.mp3";
			op.DereferenceLinks=true;
			// Filter entries come in description|pattern pairs, one per extension.
			op.Filter="*.mp3|*.mp3|*.wma|*.wma|*.wmv|*.wmv|*.asf|*.asf|*.dat|*.dat|*.wav|*.wav|*.asx|*.asx";
			op.ShowDialog(this);
			if(op.FileName!="")
				Player.URL=op.FileName;
		}
		/// <summary>
		/// 启用URL打开文件
		/// </summary>
		private void MenuOpenUrl_Click(object sender, System.EventArgs e)
		{
			OpenUrlForm oof = new OpenUrlForm();
			// The URL is taken from the dialog's Text property once it closes with OK.
			if (oof.ShowDialog(this)==DialogResult.OK)
				Player.URL=oof.Text;
		}
		/// <summary>
		/// 复制当前播放文件
		/// </summary>
		private void MenuCopyCurrent_Click(object sender, System.EventArgs e)
		{
			// The true argument keeps the copied text on the clipboard after the program exits.
			System.Windows.Forms.Clipboard.SetDataObject(Player.URL,true);
		}
		/// <summary>
		/// 复制列表中的文件
		/// </summary>
		private void OtherMenu_4_Click(object sender, System.EventArgs e)
		{
			// Checks the selection explicitly instead of catching the indexer's exception as the
			// play handlers do.
			if (ApcList.SelectedIndex<0)
				System.Windows.Forms.MessageBox.Show("对不起,您还没有在列表中选择!",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			else
				System.Windows.Forms.Clipboard.SetDataObject(ApcList.Items[ApcList.SelectedIndex].ToString(),true);
		}
		#region 下载方法
		/// <summary>
		/// 下载当前播放的文件
		/// </summary>
		private void MenuDownCurrent_Click(object sender, System.EventArgs e)
		{
			if (this.Downloading==false)
			{
				// An empty Player.URL makes TempDown empty, and DownFile then shows the
				// nothing-playing message because WhichDown is 1.
				CurrentFileName=Player.URL;
				TempDown=Player.URL;
				WhichDown=1;
				Thread pp = new Thread(new ThreadStart(DownFile));
				pp.Start();
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("对不起，当前正在下载文件．",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		/// <summary>
		/// 下载列表中的文件
		/// </summary>
		private void OtherMenu_3_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Same selection and length checks as the play handlers before starting a download
				// of the selected entry.
				string strselect=ApcList.Items[ApcList.SelectedIndex].ToString();
				if (strselect.Length>10)
				{
					if (this.Downloading==false)
					{
						CurrentFileName=strselect;
						TempDown=strselect;
						WhichDown=1;
						Thread pp = new Thread(new ThreadStart(DownFile));
						pp.Start();
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("对不起，当前正在下载文件．",
							"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}

				}
				else
				{
					System.Windows.Forms.MessageBox.Show("对不起,该地址字符串过于短小,不是有效的歌曲文件地址!",
						"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch(Exception)
			{
				System.Windows.Forms.MessageBox.Show("对不起,您还没有在列表中选择!",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		/// <summary>
		/// 下载文件
		/// </summary>
		private void DownFile()
		{
			//下载线程把下载交给界面线程做(Mono 的控件和对话框不能从别的线程直接改;读流时有 DoEvents,界面照常响应)
			if (this.InvokeRequired)
			{
				// The started thread only hands the whole download to the UI thread and blocks
				// until it finishes; the read loop's DoEvents keeps the window responsive.
				this.Invoke(new MethodInvoker(DownFile));
				return;
			}
			// Empty TempDown falls through to a message chosen by WhichDown.
			if (TempDown!="")
			{
				// Downloading is set here, in DownFile, not by the menu handlers that
				// start it.
				if(this.Downloading==false)
				{
					apc_status_1.Text="正在连接到 "+TempDown;
					Downloading=true;
					System.Net.WebRequest wRequest;
					try
					{
						wRequest = System.Net.WebRequest.Create(TempDown);
						// This first request only reads ContentLength and is closed at once; the
						// content is fetched by a second request through WebClient.
						System.Net.WebResponse wResponse = wRequest.GetResponse();
						long ss=wResponse.ContentLength;
						wResponse.Close();
						apc_status_1.Text="连接成功..开始下载..";
						pbar.Value=0;
						// The bar counts bytes, so each Read adds its byte count to Value.
						// The server may send no length (-1): the bar then stays at 0.
						pbar.Maximum=(int)Math.Max(ss,0);
						pbar.Visible=true;
						// The list is shortened while the progress bar is shown and set back to
						// 170 once the file is written.
						ApcList.Height=156;
						//WebClient操作
						System.Net.WebClient wClient = new System.Net.WebClient();
						//保存文件
						System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
						sfd.Title = "请选择文件存放的位置";
						filename=CurrentFileName;
						sfd.FileName=filename.Substring(filename.LastIndexOf("/")+1,filename.Length-filename.LastIndexOf("/")-1);
						filename=sfd.ShowDialog(this)==DialogResult.OK ? sfd.FileName : "";
						// A cancelled dialog leaves filename empty, and nothing is fetched.
						if(filename!="")
						{
							//获得流
							System.IO.Stream stream = wClient.OpenRead(TempDown);
							//声明数组(没有长度时整个读进内存)
							System.IO.MemoryStream ms = new System.IO.MemoryStream();
							// With no known length the whole stream is copied into memory, the
							// buffer becomes that copy and the read loop below is skipped.
							if (ss<0)
								stream.CopyTo(ms);
							byte[] btContent = ss<0 ? ms.ToArray() : new byte[ss];
							System.Int32 iStart = btContent.Length;
							System.Int32 newBytes = 0;
							System.Int32 total;
							System.Int32 kb;
							System.Int32 tt;
							// Reads into the buffer at offset newBytes for up to iStart remaining
							// bytes until the server sends 0. With ss = 2,500,000 the status shows
							// progress against 2441 KB.
							while (ss>0)
							{
								Application.DoEvents();
								//流读出
								total = stream.Read(btContent,newBytes,iStart);
								if(total==0)
								{
									break;
								}
								newBytes = newBytes + total;
								iStart = iStart - total;
								pbar.Value=pbar.Value+total;
								kb=newBytes/1024;
								tt=(int)ss/1024;
								apc_status_1.Text="连接成功..开始下载.."+kb.ToString()+"/"+tt.ToString()+"KB";
							}
							// Writes the whole buffer in one call, then closes both streams. A
							// zero ContentLength gives an empty buffer and an empty file.
							System.IO.FileStream fstream = new System.IO.FileStream(filename,System.IO.FileMode.Create);
							fstream.Write(btContent,0,btContent.Length);
							fstream.Flush();
							stream.Close();
							fstream.Close();
							ApcList.Height=170;
							pbar.Visible=false;
							apc_status_1.Text="文件下载完毕！";
						}
					}
					catch(System.Net.WebException w)
					{
						System.Windows.Forms.MessageBox.Show(w.Message,"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
					// Cleared after both success and a WebException, so a failed download does not
					// block the next one.
					this.Downloading=false;
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("对不起，当前正在下载文件．",
						"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			else if (WhichDown==1)
			{
				System.Windows.Forms.MessageBox.Show("当前并无文件播放．",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("请在列表中选择好想要下载的文件．",
					"听啪啪 提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		#endregion

		private void AboutMe_Click(object sender, System.EventArgs e)
		{
			// Shown modally, owned by the main form.
			AboutMeForm abm = new AboutMeForm();
			abm.ShowDialog(this);
		}
	}
}
