/*
 * Asks for a song address in a fixed dialog. OK returns DialogResult.OK, and UrlOk_Click copies
 * the typed text into the form's own Text, where the caller reads it after the dialog closes.
 * Cancel or Escape returns DialogResult.Cancel and leaves Text as the dialog title, so a caller
 * must check the result before using Text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace 听啪啪音乐伴侣
{
	/// <summary>
	/// 打开URL窗体
	/// </summary>
	public class OpenUrlForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox UrlText;
		private System.Windows.Forms.Button UrlOk;
		private System.Windows.Forms.Button UrlCancel;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OpenUrlForm()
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
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.UrlText = new System.Windows.Forms.TextBox();
			this.UrlOk = new System.Windows.Forms.Button();
			this.UrlCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "请输入歌曲文件的URL地址:";
			// 
			// UrlText
			// 
			this.UrlText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UrlText.Location = new System.Drawing.Point(8, 32);
			this.UrlText.Name = "UrlText";
			this.UrlText.Size = new System.Drawing.Size(340, 21);
			this.UrlText.TabIndex = 1;
			this.UrlText.Text = "http://";
			// 
			// UrlOk
			// 
			this.UrlOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.UrlOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.UrlOk.Location = new System.Drawing.Point(208, 62);
			this.UrlOk.Name = "UrlOk";
			this.UrlOk.Size = new System.Drawing.Size(64, 23);
			this.UrlOk.TabIndex = 2;
			this.UrlOk.Text = "确定";
			this.UrlOk.Click += new System.EventHandler(this.UrlOk_Click);
			// 
			// UrlCancel
			// 
			this.UrlCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.UrlCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.UrlCancel.Location = new System.Drawing.Point(284, 62);
			this.UrlCancel.Name = "UrlCancel";
			this.UrlCancel.Size = new System.Drawing.Size(64, 23);
			this.UrlCancel.TabIndex = 3;
			this.UrlCancel.Text = "取消";
			// 
			// OpenUrlForm
			// 
			this.AcceptButton = this.UrlOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.UrlCancel;
			this.ClientSize = new System.Drawing.Size(356, 93);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.UrlCancel,
																		  this.UrlOk,
																		  this.UrlText,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OpenUrlForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "打开URL";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 确定:把输入的地址放入窗体的Text,由主窗体取去播放
		/// </summary>
		private void UrlOk_Click(object sender, System.EventArgs e)
		{
			this.Text=this.UrlText.Text;
		}
	}
}
