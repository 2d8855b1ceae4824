/*
 * A fixed dialog shows a quote in one label and its author right-aligned below it. The caller
 * fills both labels through set, and the close button, which is also the AcceptButton, dismisses
 * it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mytimer {
	/// <summary>
	/// 今日の言葉: shows one quote and its author until the button closes it.
	/// </summary>
	public class word_of_today : System.Windows.Forms.Form {
		private System.Windows.Forms.Label textbox;
		private System.Windows.Forms.Label authorbox;
		private System.Windows.Forms.Button ok;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public word_of_today() {
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// The two labels start empty, so the dialog shows nothing until this is called; the tests
		/// read both labels back by field name.
		/// </summary>
		public void set(string text, string author) {
			this.textbox.Text = text;
			this.authorbox.Text = author;
		}

		/// <summary>
		/// 使用されているリソースに後始末をします。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成コード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.textbox = new System.Windows.Forms.Label();
			this.authorbox = new System.Windows.Forms.Label();
			this.ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textbox
			// 
			this.textbox.Location = new System.Drawing.Point(8, 8);
			this.textbox.Name = "textbox";
			this.textbox.Size = new System.Drawing.Size(320, 64);
			this.textbox.TabIndex = 0;
			// 
			// authorbox
			// 
			this.authorbox.Location = new System.Drawing.Point(8, 80);
			this.authorbox.Name = "authorbox";
			this.authorbox.Size = new System.Drawing.Size(320, 23);
			this.authorbox.TabIndex = 1;
			this.authorbox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ok
			// 
			this.ok.Location = new System.Drawing.Point(128, 112);
			this.ok.Name = "ok";
			this.ok.TabIndex = 2;
			this.ok.Text = "閉じる";
			this.ok.Click += new System.EventHandler(this.ok_Click);
			// 
			// word_of_today
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(336, 144);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.authorbox);
			this.Controls.Add(this.textbox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "word_of_today";
			this.Text = "今日の言葉";
			this.ResumeLayout(false);

		}
		#endregion

		private void ok_Click(object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
