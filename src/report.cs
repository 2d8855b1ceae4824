using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mytimer {
	/// <summary>
	/// Lists the repo rows of ds (year, month, day, day of week, minutes), one line per day.
	/// </summary>
	public class report : System.Windows.Forms.Form {
		private System.Windows.Forms.DataGrid dataGrid1;
		public DaySummarySet ds;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public report() {
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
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
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.CaptionText = "使用時間(分)";
			this.dataGrid1.DataMember = "";
			this.dataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.ReadOnly = true;
			this.dataGrid1.TabIndex = 0;
			// 
			// report
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(424, 273);
			this.Controls.Add(this.dataGrid1);
			this.Name = "report";
			this.Text = "report";
			this.Load += new System.EventHandler(this.report_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void report_Load(object sender, System.EventArgs e) {
			this.dataGrid1.SetDataBinding(this.ds, "repo");
		}
	}
}
