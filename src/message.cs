/*
 * A fixed, topmost dialog shows the Message text centred in a label, and its OK button, also the
 * AcceptButton so Enter works, closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mytimer {
	/// <summary>
	/// Reminder window: shows Message until the button closes it.
	/// </summary>
	public class message : System.Windows.Forms.Form {
		private System.Windows.Forms.Label messagebox;
		private System.Windows.Forms.Button ok;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public message() {
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// Message goes straight to the label text, so it can be set before or after the form is
		/// shown; the tests read it back to check which reminder opened.
		/// </summary>
		public string Message {
			get {
				return this.messagebox.Text;
			}
			set {
				this.messagebox.Text = value;
			}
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
			this.messagebox = new System.Windows.Forms.Label();
			this.ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messagebox
			// 
			this.messagebox.Location = new System.Drawing.Point(8, 8);
			this.messagebox.Name = "messagebox";
			this.messagebox.Size = new System.Drawing.Size(272, 56);
			this.messagebox.TabIndex = 0;
			this.messagebox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ok
			// 
			this.ok.Location = new System.Drawing.Point(104, 72);
			this.ok.Name = "ok";
			this.ok.TabIndex = 1;
			this.ok.Text = "OK";
			this.ok.Click += new System.EventHandler(this.ok_Click);
			// 
			// message
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(288, 104);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.messagebox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "message";
			this.Text = "message";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		private void ok_Click(object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
