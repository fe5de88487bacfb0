// 替身:Windows Media Player ActiveX 控件(AxWMPLib.AxWindowsMediaPlayer)在这类机器上没有.
// 它不播放任何声音,只记住并显示交给它的地址(URL),close() 清空该地址.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxWMPLib
{
	/// <summary>
	/// Windows Media Player 控件的替身
	/// </summary>
	public class AxWindowsMediaPlayer : System.Windows.Forms.Label, ISupportInitialize
	{
		private string url="";
		private AxHost.State ocxState;

		public AxWindowsMediaPlayer()
		{
			this.BorderStyle=BorderStyle.FixedSingle;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// 控件的保存状态,替身只保留它
		/// </summary>
		public AxHost.State OcxState
		{
			get { return ocxState; }
			set { ocxState=value; }
		}

		/// <summary>
		/// 当前媒体的地址
		/// </summary>
		public string URL
		{
			get { return url; }
			set
			{
				url=value==null ? "" : value;
				this.Text=url;
			}
		}

		/// <summary>
		/// 关闭当前媒体
		/// </summary>
		public void close()
		{
			this.URL="";
		}
	}
}
