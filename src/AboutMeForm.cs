/*
 * Defines a fixed-size About dialog with three labels and one button. That button is both the
 * accept and the cancel button and returns DialogResult.OK, so Enter, Escape or a click all close
 * the dialog when it is shown modally.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace 听啪啪音乐伴侣
{
	/// <summary>
	/// 关于窗体
	/// </summary>
	public class AboutMeForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button AboutOk;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutMeForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container's components are disposed here, and only on an explicit
			// dispose; the base call runs in both cases.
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
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.AboutOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "听啪啪音乐伴侣 V2.0版";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 34);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 14);
			this.label2.TabIndex = 1;
			this.label2.Text = "作者:pritero";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(200, 14);
			this.label3.TabIndex = 2;
			this.label3.Text = "网站:Http://www.talvovia.com";
			// 
			// AboutOk
			// 
			this.AboutOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.AboutOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.AboutOk.Location = new System.Drawing.Point(172, 82);
			this.AboutOk.Name = "AboutOk";
			this.AboutOk.Size = new System.Drawing.Size(64, 23);
			this.AboutOk.TabIndex = 3;
			this.AboutOk.Text = "确定";
			// 
			// AboutMeForm
			// 
			this.AcceptButton = this.AboutOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.AboutOk;
			this.ClientSize = new System.Drawing.Size(248, 113);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.AboutOk,
																		  this.label3,
																		  this.label2,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutMeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "关于 听啪啪音乐伴侣";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
