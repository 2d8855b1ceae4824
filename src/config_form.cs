/*
 * Edits a config object that is kept as XML in config.xml in the current working directory. On
 * load the form reads that file, or builds a default config, and binds twelve message rows plus
 * the interval, date-change and topics controls to it. Every change handler writes straight into
 * con, into either the day or the boot list depending on the combo box selection. Save serializes
 * con and closes. Cancel and the Closing handler write a fresh default config only when no file
 * exists (or, for Cancel, when new_check is set), so a file always exists after the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace mytimer {
	public class config_form : System.Windows.Forms.Form {
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown distancebox;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox thirty;
		private System.Windows.Forms.TextBox one;
		private System.Windows.Forms.TextBox two;
		private System.Windows.Forms.TextBox three;
		private System.Windows.Forms.TextBox four;
		private System.Windows.Forms.TextBox five;
		private System.Windows.Forms.ComboBox which;
		private System.Windows.Forms.TextBox date;
		private System.Windows.Forms.CheckBox topics;
		private System.Windows.Forms.LinkLabel today_word;
		private System.Windows.Forms.Button save;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		/// <summary>
		/// The settings under edit. Every change handler writes into it, so Load must assign it
		/// before anything raises those handlers.
		/// </summary>
		private mytimer.config con;
		private System.Windows.Forms.CheckBox date_check;
		private System.Windows.Forms.CheckBox one_check;
		private System.Windows.Forms.CheckBox thirty_check;
		private System.Windows.Forms.CheckBox two_check;
		private System.Windows.Forms.CheckBox three_check;
		private System.Windows.Forms.CheckBox four_check;
		private System.Windows.Forms.CheckBox five_check;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.CheckBox oneh_check;
		private System.Windows.Forms.TextBox oneh;
		private System.Windows.Forms.CheckBox twoh_check;
		private System.Windows.Forms.TextBox twoh;
		private System.Windows.Forms.CheckBox threeh_check;
		private System.Windows.Forms.TextBox threeh;
		private System.Windows.Forms.CheckBox fourh_check;
		private System.Windows.Forms.TextBox fourh;
		private System.Windows.Forms.CheckBox fiveh_check;
		private System.Windows.Forms.TextBox fiveh;
		private System.Windows.Forms.CheckBox six_check;
		private System.Windows.Forms.TextBox six;

		/// <summary>
		/// Nothing in this class sets it. When true, Cancel overwrites config.xml with defaults
		/// even if the file already exists.
		/// </summary>
		public bool new_check = false;

		public config_form() {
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
			this.label1 = new System.Windows.Forms.Label();
			this.distancebox = new System.Windows.Forms.NumericUpDown();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.one_check = new System.Windows.Forms.CheckBox();
			this.thirty_check = new System.Windows.Forms.CheckBox();
			this.thirty = new System.Windows.Forms.TextBox();
			this.one = new System.Windows.Forms.TextBox();
			this.two = new System.Windows.Forms.TextBox();
			this.three = new System.Windows.Forms.TextBox();
			this.four = new System.Windows.Forms.TextBox();
			this.five = new System.Windows.Forms.TextBox();
			this.two_check = new System.Windows.Forms.CheckBox();
			this.three_check = new System.Windows.Forms.CheckBox();
			this.four_check = new System.Windows.Forms.CheckBox();
			this.five_check = new System.Windows.Forms.CheckBox();
			this.oneh_check = new System.Windows.Forms.CheckBox();
			this.oneh = new System.Windows.Forms.TextBox();
			this.twoh_check = new System.Windows.Forms.CheckBox();
			this.twoh = new System.Windows.Forms.TextBox();
			this.threeh_check = new System.Windows.Forms.CheckBox();
			this.threeh = new System.Windows.Forms.TextBox();
			this.fourh_check = new System.Windows.Forms.CheckBox();
			this.fourh = new System.Windows.Forms.TextBox();
			this.fiveh_check = new System.Windows.Forms.CheckBox();
			this.fiveh = new System.Windows.Forms.TextBox();
			this.six_check = new System.Windows.Forms.CheckBox();
			this.six = new System.Windows.Forms.TextBox();
			this.which = new System.Windows.Forms.ComboBox();
			this.date_check = new System.Windows.Forms.CheckBox();
			this.date = new System.Windows.Forms.TextBox();
			this.topics = new System.Windows.Forms.CheckBox();
			this.today_word = new System.Windows.Forms.LinkLabel();
			this.save = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.distancebox)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "更新間隔(秒)";
			// 
			// distancebox
			// 
			this.distancebox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.distancebox.Location = new System.Drawing.Point(120, 16);
			this.distancebox.Minimum = new System.Decimal(new int[] {
																		1,
																		0,
																		0,
																		0});
			this.distancebox.Name = "distancebox";
			this.distancebox.Size = new System.Drawing.Size(48, 19);
			this.distancebox.TabIndex = 1;
			this.distancebox.Value = new System.Decimal(new int[] {
																	  1,
																	  0,
																	  0,
																	  0});
			this.distancebox.ValueChanged += new System.EventHandler(this.distancebox_ValueChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.one_check);
			this.groupBox1.Controls.Add(this.thirty_check);
			this.groupBox1.Controls.Add(this.thirty);
			this.groupBox1.Controls.Add(this.one);
			this.groupBox1.Controls.Add(this.two);
			this.groupBox1.Controls.Add(this.three);
			this.groupBox1.Controls.Add(this.four);
			this.groupBox1.Controls.Add(this.five);
			this.groupBox1.Controls.Add(this.two_check);
			this.groupBox1.Controls.Add(this.three_check);
			this.groupBox1.Controls.Add(this.four_check);
			this.groupBox1.Controls.Add(this.five_check);
			this.groupBox1.Controls.Add(this.oneh_check);
			this.groupBox1.Controls.Add(this.oneh);
			this.groupBox1.Controls.Add(this.twoh_check);
			this.groupBox1.Controls.Add(this.twoh);
			this.groupBox1.Controls.Add(this.threeh_check);
			this.groupBox1.Controls.Add(this.threeh);
			this.groupBox1.Controls.Add(this.fourh_check);
			this.groupBox1.Controls.Add(this.fourh);
			this.groupBox1.Controls.Add(this.fiveh_check);
			this.groupBox1.Controls.Add(this.fiveh);
			this.groupBox1.Controls.Add(this.six_check);
			this.groupBox1.Controls.Add(this.six);
			this.groupBox1.Location = new System.Drawing.Point(8, 72);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(472, 312);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "メッセージ";
			// 
			// one_check
			// 
			this.one_check.Location = new System.Drawing.Point(8, 40);
			this.one_check.Name = "one_check";
			this.one_check.TabIndex = 3;
			this.one_check.Text = "1時間";
			// 
			// thirty_check
			// 
			this.thirty_check.Location = new System.Drawing.Point(8, 16);
			this.thirty_check.Name = "thirty_check";
			this.thirty_check.TabIndex = 2;
			this.thirty_check.Text = "30分";
			// 
			// thirty
			// 
			this.thirty.Location = new System.Drawing.Point(112, 16);
			this.thirty.Name = "thirty";
			this.thirty.Size = new System.Drawing.Size(344, 19);
			this.thirty.TabIndex = 0;
			this.thirty.Text = "";
			// 
			// one
			// 
			this.one.Location = new System.Drawing.Point(112, 40);
			this.one.Name = "one";
			this.one.Size = new System.Drawing.Size(344, 19);
			this.one.TabIndex = 0;
			this.one.Text = "";
			// 
			// two
			// 
			this.two.Location = new System.Drawing.Point(112, 88);
			this.two.Name = "two";
			this.two.Size = new System.Drawing.Size(344, 19);
			this.two.TabIndex = 0;
			this.two.Text = "";
			// 
			// three
			// 
			this.three.Location = new System.Drawing.Point(112, 136);
			this.three.Name = "three";
			this.three.Size = new System.Drawing.Size(344, 19);
			this.three.TabIndex = 0;
			this.three.Text = "";
			// 
			// four
			// 
			this.four.Location = new System.Drawing.Point(112, 184);
			this.four.Name = "four";
			this.four.Size = new System.Drawing.Size(344, 19);
			this.four.TabIndex = 0;
			this.four.Text = "";
			// 
			// five
			// 
			this.five.Location = new System.Drawing.Point(112, 232);
			this.five.Name = "five";
			this.five.Size = new System.Drawing.Size(344, 19);
			this.five.TabIndex = 0;
			this.five.Text = "";
			// 
			// two_check
			// 
			this.two_check.Location = new System.Drawing.Point(8, 88);
			this.two_check.Name = "two_check";
			this.two_check.TabIndex = 3;
			this.two_check.Text = "2時間";
			// 
			// three_check
			// 
			this.three_check.Location = new System.Drawing.Point(8, 136);
			this.three_check.Name = "three_check";
			this.three_check.TabIndex = 3;
			this.three_check.Text = "3時間";
			// 
			// four_check
			// 
			this.four_check.Location = new System.Drawing.Point(8, 184);
			this.four_check.Name = "four_check";
			this.four_check.TabIndex = 3;
			this.four_check.Text = "4時間";
			// 
			// five_check
			// 
			this.five_check.Location = new System.Drawing.Point(8, 232);
			this.five_check.Name = "five_check";
			this.five_check.TabIndex = 3;
			this.five_check.Text = "5時間";
			// 
			// oneh_check
			// 
			this.oneh_check.Location = new System.Drawing.Point(8, 64);
			this.oneh_check.Name = "oneh_check";
			this.oneh_check.TabIndex = 3;
			this.oneh_check.Text = "1時間半";
			// 
			// oneh
			// 
			this.oneh.Location = new System.Drawing.Point(112, 64);
			this.oneh.Name = "oneh";
			this.oneh.Size = new System.Drawing.Size(344, 19);
			this.oneh.TabIndex = 0;
			this.oneh.Text = "";
			// 
			// twoh_check
			// 
			this.twoh_check.Location = new System.Drawing.Point(8, 112);
			this.twoh_check.Name = "twoh_check";
			this.twoh_check.TabIndex = 3;
			this.twoh_check.Text = "2時間半";
			// 
			// twoh
			// 
			this.twoh.Location = new System.Drawing.Point(112, 112);
			this.twoh.Name = "twoh";
			this.twoh.Size = new System.Drawing.Size(344, 19);
			this.twoh.TabIndex = 0;
			this.twoh.Text = "";
			// 
			// threeh_check
			// 
			this.threeh_check.Location = new System.Drawing.Point(8, 160);
			this.threeh_check.Name = "threeh_check";
			this.threeh_check.TabIndex = 3;
			this.threeh_check.Text = "3時間半";
			// 
			// threeh
			// 
			this.threeh.Location = new System.Drawing.Point(112, 160);
			this.threeh.Name = "threeh";
			this.threeh.Size = new System.Drawing.Size(344, 19);
			this.threeh.TabIndex = 0;
			this.threeh.Text = "";
			// 
			// fourh_check
			// 
			this.fourh_check.Location = new System.Drawing.Point(8, 208);
			this.fourh_check.Name = "fourh_check";
			this.fourh_check.TabIndex = 3;
			this.fourh_check.Text = "4時間半";
			// 
			// fourh
			// 
			this.fourh.Location = new System.Drawing.Point(112, 208);
			this.fourh.Name = "fourh";
			this.fourh.Size = new System.Drawing.Size(344, 19);
			this.fourh.TabIndex = 0;
			this.fourh.Text = "";
			// 
			// fiveh_check
			// 
			this.fiveh_check.Location = new System.Drawing.Point(8, 256);
			this.fiveh_check.Name = "fiveh_check";
			this.fiveh_check.TabIndex = 3;
			this.fiveh_check.Text = "5時間半";
			// 
			// fiveh
			// 
			this.fiveh.Location = new System.Drawing.Point(112, 256);
			this.fiveh.Name = "fiveh";
			this.fiveh.Size = new System.Drawing.Size(344, 19);
			this.fiveh.TabIndex = 0;
			this.fiveh.Text = "";
			// 
			// six_check
			// 
			this.six_check.Location = new System.Drawing.Point(8, 280);
			this.six_check.Name = "six_check";
			this.six_check.TabIndex = 3;
			this.six_check.Text = "6時間";
			// 
			// six
			// 
			this.six.Location = new System.Drawing.Point(112, 280);
			this.six.Name = "six";
			this.six.Size = new System.Drawing.Size(344, 19);
			this.six.TabIndex = 0;
			this.six.Text = "";
			// 
			// which
			// 
			this.which.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.which.Items.AddRange(new object[] {
													   "一日通算",
													   "起動してから"});
			this.which.Location = new System.Drawing.Point(8, 40);
			this.which.Name = "which";
			this.which.Size = new System.Drawing.Size(121, 20);
			this.which.TabIndex = 3;
			this.which.SelectedIndexChanged += new System.EventHandler(this.which_SelectedIndexChanged);
			// 
			// date_check
			// 
			this.date_check.Location = new System.Drawing.Point(8, 392);
			this.date_check.Name = "date_check";
			this.date_check.Size = new System.Drawing.Size(120, 24);
			this.date_check.TabIndex = 4;
			this.date_check.Text = "日付が変わった時";
			this.date_check.CheckedChanged += new System.EventHandler(this.date_check_CheckedChanged);
			// 
			// date
			// 
			this.date.Location = new System.Drawing.Point(136, 392);
			this.date.Name = "date";
			this.date.Size = new System.Drawing.Size(344, 19);
			this.date.TabIndex = 0;
			this.date.Text = "";
			this.date.TextChanged += new System.EventHandler(this.date_TextChanged);
			// 
			// topics
			// 
			this.topics.Location = new System.Drawing.Point(8, 416);
			this.topics.Name = "topics";
			this.topics.Size = new System.Drawing.Size(152, 24);
			this.topics.TabIndex = 5;
			this.topics.Text = "今日の言葉を表示する";
			this.topics.CheckedChanged += new System.EventHandler(this.topics_CheckedChanged);
			// 
			// today_word
			// 
			this.today_word.Location = new System.Drawing.Point(176, 416);
			this.today_word.Name = "today_word";
			this.today_word.TabIndex = 6;
			this.today_word.TabStop = true;
			this.today_word.Text = "変更";
			this.today_word.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.today_word_LinkClicked);
			// 
			// save
			// 
			this.save.Location = new System.Drawing.Point(8, 448);
			this.save.Name = "save";
			this.save.TabIndex = 7;
			this.save.Text = "上書き";
			this.save.Click += new System.EventHandler(this.save_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(96, 448);
			this.button1.Name = "button1";
			this.button1.TabIndex = 7;
			this.button1.Text = "キャンセル";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(208, 448);
			this.button2.Name = "button2";
			this.button2.TabIndex = 7;
			this.button2.Text = "デフォルト";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// config_form
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(482, 477);
			this.Controls.Add(this.save);
			this.Controls.Add(this.today_word);
			this.Controls.Add(this.topics);
			this.Controls.Add(this.date_check);
			this.Controls.Add(this.which);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.distancebox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.date);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "config_form";
			this.Text = "config";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.closing);
			this.Load += new System.EventHandler(this.config_form_Load);
			((System.ComponentModel.ISupportInitialize)(this.distancebox)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void today_word_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			words_form wf = new words_form();
			wf.ShowDialog();
		}

		/// <summary>
		/// Pushes con into every control. Unlike which_SelectedIndexChanged it indexes 0 to 11
		/// without a length check, so both lists need at least twelve entries. Each assignment
		/// raises the change handlers, which write the same values back into con.
		/// </summary>
		private void renew() {
			this.distancebox.Value = con.distance;
			if(this.which.SelectedIndex==0) {
				for(int i=0;i<12;i++) {
					tb[i].Text = con.day[i].text;
					cb[i].Checked = con.day[i].check;
				}
			}
			else {
				for(int i=0;i<12;i++) {
					tb[i].Text = con.boot[i].text;
					cb[i].Checked = con.boot[i].check;
				}
			}
			this.date_check.Checked = con.date_changed.check;
			this.date.Text = con.date_changed.text;
			this.topics.Checked = con.today_word;
		}

		/// <summary>
		/// FileMode.Create truncates or creates the file. Close then raises Closing, which finds
		/// the file present and writes nothing more.
		/// </summary>
		private void save_Click(object sender, System.EventArgs e) {
			System.Xml.Serialization.XmlSerializer serializer =
				new System.Xml.Serialization.XmlSerializer(typeof(config));
			FileStream fs = new FileStream("config.xml", System.IO.FileMode.Create);
			serializer.Serialize(fs, con);
			fs.Close();
			this.Close();
		}

		/// <summary>
		/// Discards in-memory edits: con is never written here, only a fresh default config when
		/// required.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e) {
			if(new_check || !System.IO.File.Exists("config.xml")) {
				System.Xml.Serialization.XmlSerializer serializer =
					new System.Xml.Serialization.XmlSerializer(typeof(config));
				FileStream fs = new FileStream("config.xml", System.IO.FileMode.Create);
				serializer.Serialize(fs, new config());
				fs.Close();
			}
			this.Close();
		}

		//便利配列
		TextBox[] tb = new TextBox[12];
		/// <summary>
		/// A shared index pairs a text box with its check box and with con.day[i] or con.boot[i].
		/// By the labels, index n stands for (n+1)×30 minutes; for example, index 4 is twoh,
		/// "2時間半".
		/// </summary>
		CheckBox[] cb = new CheckBox[12];

		private void config_form_Load(object sender, System.EventArgs e) {
			//設定ファイル読み込み
			if(System.IO.File.Exists("config.xml")) {
				System.Xml.Serialization.XmlSerializer serializer =
					new System.Xml.Serialization.XmlSerializer(typeof(config));
				using(FileStream fs = new FileStream("config.xml", System.IO.FileMode.Open))
					con = (config)serializer.Deserialize(fs);
				// Files with an empty boot or day list, or a Version below Form1.version, are
				// replaced by defaults in memory only. The file on disk stays as it is until
				// something writes it.
				if(con.boot.Length == 0 || con.day.Length == 0 || con.Version < Form1.version) {
					con = new config();
				}
			}
			else {
				con = new config();
			}
			// The arrays are filled before the handlers are attached and before SelectedIndex is
			// set, because both the handlers and the reload loop index into them.
			this.tb[0] = thirty;
			this.tb[1] = one;
			this.tb[2] = oneh;
			this.tb[3] = two;
			this.tb[4] = twoh;
			this.tb[5] = three;
			this.tb[6] = threeh;
			this.tb[7] = four;
			this.tb[8] = fourh;
			this.tb[9] = five;
			this.tb[10] = fiveh;
			this.tb[11] = six;
			this.cb[0] = thirty_check;
			this.cb[1] = one_check;
			this.cb[2] = oneh_check;
			this.cb[3] = two_check;
			this.cb[4] = twoh_check;
			this.cb[5] = three_check;
			this.cb[6] = threeh_check;
			this.cb[7] = four_check;
			this.cb[8] = fourh_check;
			this.cb[9] = five_check;
			this.cb[10] = fiveh_check;
			this.cb[11] = six_check;
			//イベント追加
			foreach(TextBox box in tb) {
				box.TextChanged += new EventHandler(_TextChanged);
			}
			foreach(CheckBox box in cb) {
				box.CheckedChanged += new EventHandler(_CheckedChanged);
			}
			// Going from -1 to 0 raises which_SelectedIndexChanged, which fills the twelve rows.
			// renew then also sets the interval, date and topics controls.
			this.which.SelectedIndex = 0;
			renew();
		}

		/// <summary>
		/// Finds the sender's slot by linear search; n stays -1 for a sender outside cb. For
		/// example, ticking oneh_check (index 2) while selection 0 is shown sets con.day[2].check.
		/// </summary>
		private void _CheckedChanged(object sender, EventArgs e) {
			int n=-1;
			for(int i=0;i<cb.Length;i++) {
				if(cb[i].Equals(sender)) {
					n = i;
					break;
				}
			}
			if(n>-1) {
				if(this.which.SelectedIndex==0) {
					con.day[n].check = this.cb[n].Checked;
				}
				else {
					con.boot[n].check = this.cb[n].Checked;
				}
			}
		}

		/// <summary>
		/// Same lookup as _CheckedChanged, copying the text into the currently selected list.
		/// </summary>
		private void _TextChanged(object sender, EventArgs e) {
			int n=-1;
			for(int i=0;i<tb.Length;i++) {
				if(tb[i].Equals(sender)) {
					n = i;
					break;
				}
			}
			if(n>-1) {
				if(this.which.SelectedIndex==0) {
					con.day[n].text = this.tb[n].Text;
				}
				else {
					con.boot[n].text = this.tb[n].Text;
				}
			}
		}

		/// <summary>
		/// The combo box index has already changed, so the change handlers that fire while rows
		/// reload write back into the newly selected list the values just read from it. Rows past a
		/// shorter list's length keep whatever they showed before.
		/// </summary>
		private void which_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(this.which.SelectedIndex==0) {
				for(int i=0;i<12;i++) {
					if(con.day.Length>i) {
						tb[i].Text = con.day[i].text;
						cb[i].Checked = con.day[i].check;
					}
				}
			}
			else {
				for(int i=0;i<12;i++) {
					if(con.boot.Length>i) {
						tb[i].Text = con.boot[i].text;
						cb[i].Checked = con.boot[i].check;
					}
				}
			}
		}

		/// <summary>
		/// Runs on every close, including after Save. It only writes defaults when the file is
		/// absent, so an existing file is left untouched.
		/// </summary>
		private void closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if(!System.IO.File.Exists("config.xml")) {
				System.Xml.Serialization.XmlSerializer serializer =
					new System.Xml.Serialization.XmlSerializer(typeof(config));
				FileStream fs = new FileStream("config.xml", System.IO.FileMode.Create);
				serializer.Serialize(fs, new config());
				fs.Close();
			}
		}

		/// <summary>
		/// Resets only the in-memory settings; nothing reaches disk unless Save is clicked.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e) {
			con = new config();
			renew();
		}

		private void distancebox_ValueChanged(object sender, System.EventArgs e) {
			// The cast truncates the decimal, and the control's Minimum of 1 keeps the stored
			// interval at 1 or more.
			con.distance = (int)this.distancebox.Value;
		}

		private void date_check_CheckedChanged(object sender, System.EventArgs e) {
			con.date_changed.check = this.date_check.Checked;
		}

		private void date_TextChanged(object sender, System.EventArgs e) {
			con.date_changed.text = this.date.Text;
		}

		private void topics_CheckedChanged(object sender, System.EventArgs e) {
			con.today_word = this.topics.Checked;
		}
	}
}
