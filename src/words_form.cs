/*
 * Quotes are read from word.xml in the current directory with XmlSerializer as a Quote array. They
 * are kept in an ArrayList that runs parallel to the list box, which shows only each quote's text.
 * Add, change and delete edit both collections at the same index, and only save writes the whole
 * array back, overwriting the file and closing the form. Cancel closes without writing, so every
 * edit made since Load is dropped.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;

namespace mytimer {
	/// <summary>
	/// Editor of the quotes in word.xml (Quote[]). Nothing is written until save.
	/// </summary>
	public class words_form : System.Windows.Forms.Form {
		private System.Windows.Forms.ListBox list;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textbox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox authorbox;
		private System.Windows.Forms.Button add;
		private System.Windows.Forms.Button change;
		private System.Windows.Forms.Button delete;
		private System.Windows.Forms.Button save;
		private System.Windows.Forms.Button button1;
		//list と同じ順の Quote
		private ArrayList quotes = new ArrayList();

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public words_form() {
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
			this.list = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textbox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.authorbox = new System.Windows.Forms.TextBox();
			this.add = new System.Windows.Forms.Button();
			this.change = new System.Windows.Forms.Button();
			this.delete = new System.Windows.Forms.Button();
			this.save = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// list
			// 
			this.list.ItemHeight = 12;
			this.list.Location = new System.Drawing.Point(8, 8);
			this.list.Name = "list";
			this.list.Size = new System.Drawing.Size(408, 148);
			this.list.TabIndex = 0;
			this.list.SelectedIndexChanged += new System.EventHandler(this.list_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 168);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "言葉";
			// 
			// textbox
			// 
			this.textbox.Location = new System.Drawing.Point(56, 168);
			this.textbox.Name = "textbox";
			this.textbox.Size = new System.Drawing.Size(360, 19);
			this.textbox.TabIndex = 2;
			this.textbox.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 192);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "作者";
			// 
			// authorbox
			// 
			this.authorbox.Location = new System.Drawing.Point(56, 192);
			this.authorbox.Name = "authorbox";
			this.authorbox.Size = new System.Drawing.Size(360, 19);
			this.authorbox.TabIndex = 4;
			this.authorbox.Text = "";
			// 
			// add
			// 
			this.add.Location = new System.Drawing.Point(8, 224);
			this.add.Name = "add";
			this.add.TabIndex = 5;
			this.add.Text = "追加";
			this.add.Click += new System.EventHandler(this.add_Click);
			// 
			// change
			// 
			this.change.Location = new System.Drawing.Point(88, 224);
			this.change.Name = "change";
			this.change.TabIndex = 6;
			this.change.Text = "変更";
			this.change.Click += new System.EventHandler(this.change_Click);
			// 
			// delete
			// 
			this.delete.Location = new System.Drawing.Point(168, 224);
			this.delete.Name = "delete";
			this.delete.TabIndex = 7;
			this.delete.Text = "削除";
			this.delete.Click += new System.EventHandler(this.delete_Click);
			// 
			// save
			// 
			this.save.Location = new System.Drawing.Point(256, 224);
			this.save.Name = "save";
			this.save.TabIndex = 8;
			this.save.Text = "保存";
			this.save.Click += new System.EventHandler(this.save_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(336, 224);
			this.button1.Name = "button1";
			this.button1.TabIndex = 9;
			this.button1.Text = "キャンセル";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// words_form
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(424, 256);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.save);
			this.Controls.Add(this.delete);
			this.Controls.Add(this.change);
			this.Controls.Add(this.add);
			this.Controls.Add(this.authorbox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textbox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.list);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "words_form";
			this.Text = "今日の言葉";
			this.Load += new System.EventHandler(this.words_form_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void words_form_Load(object sender, System.EventArgs e) {
			// With no word.xml the list starts empty, and a later save creates the file.
			if(File.Exists("word.xml")) {
				XmlSerializer serializer = new XmlSerializer(typeof(Quote[]));
				FileStream fs = new FileStream("word.xml", FileMode.Open);
				// The form is new on each open, so quotes is empty here and ends up holding
				// exactly the file's entries in file order.
				quotes.AddRange((Quote[])serializer.Deserialize(fs));
				fs.Close();
			}
			foreach(Quote q in quotes) {
				list.Items.Add(q.text);
			}
		}

		private void list_SelectedIndexChanged(object sender, System.EventArgs e) {
			// SelectedIndex is -1 when nothing is selected, for example after delete removes the
			// chosen item; returning keeps quotes from being indexed with -1.
			if(list.SelectedIndex < 0) return;
			Quote q = (Quote)quotes[list.SelectedIndex];
			textbox.Text = q.text;
			authorbox.Text = q.author;
		}

		/// <summary>
		/// The quote is appended to both collections in one step, so index n in list still matches
		/// index n in quotes.
		/// </summary>
		private void add_Click(object sender, System.EventArgs e) {
			Quote q = new Quote();
			q.text = textbox.Text;
			q.author = authorbox.Text;
			quotes.Add(q);
			list.Items.Add(q.text);
		}

		/// <summary>
		/// The Quote object is changed in place inside quotes, and the list item is replaced so the
		/// visible text follows the edit.
		/// </summary>
		private void change_Click(object sender, System.EventArgs e) {
			int n = list.SelectedIndex;
			if(n < 0) return;
			Quote q = (Quote)quotes[n];
			q.text = textbox.Text;
			q.author = authorbox.Text;
			list.Items[n] = q.text;
		}

		private void delete_Click(object sender, System.EventArgs e) {
			int n = list.SelectedIndex;
			if(n < 0) return;
			// Removing at the same index from both collections keeps them aligned; removing from
			// only one would pair later texts with the wrong quotes.
			quotes.RemoveAt(n);
			list.Items.RemoveAt(n);
		}

		private void save_Click(object sender, System.EventArgs e) {
			XmlSerializer serializer = new XmlSerializer(typeof(Quote[]));
			// FileMode.Create truncates any existing file, so the saved array fully replaces the
			// old contents; an empty list writes an empty array.
			FileStream fs = new FileStream("word.xml", FileMode.Create);
			// ToArray(typeof(Quote)) yields a typed Quote[] matching the serializer's root type,
			// rather than an object array.
			serializer.Serialize(fs, (Quote[])quotes.ToArray(typeof(Quote)));
			fs.Close();
			this.Close();
		}

		/// <summary>
		/// The closing path skips serialization entirely, so word.xml is unchanged; J6 compares the
		/// file text before and after.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
