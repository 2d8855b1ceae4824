/*
 * Tracks daily computer use from a tray icon, keeping the day's sessions in log.config and per-day
 * totals in ds.config. On load it reads both files and config.xml, shows a random quote on a
 * separate STA thread, then starts main_timer. Each tick extends the current session's end time
 * unless the cursor has stayed still. A gap over 15 minutes starts a new session, a new date
 * starts a new log, and configured messages appear as usage passes each half-hour mark.
 * renew_graph splits the day's sessions into morning and afternoon segments for the two circle
 * controls, and closing writes both files.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Data;

namespace mytimer
{
    public class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// Compared with the Version stored in config.xml; a stored value below this makes
        /// init_config reopen the settings dialog.
        /// </summary>
        public const double version = 1.2;
        /// <summary>
        /// Set once the date-change message has been shown, so a session running past midnight
        /// shows it only once; cleared whenever a new day's log starts.
        /// </summary>
        bool date_check = false;

        /// <summary>
        /// Per-day totals read from and written to ds.config; renew_ds updates the row for
        /// today_log's date, and the report form displays this set.
        /// </summary>
        public DaySummarySet daySummaries = new DaySummarySet();
        public int cursor_count = 0;
        public int cursor_count_max = 10;

        private System.Windows.Forms.Timer main_timer;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        System.Drawing.Point cursor;
        /// <summary>
        /// Filled by init_config during Load; tick, check and today_word read it, so none of them
        /// may run before that.
        /// </summary>
        config con;
        public Quote[] Quotes;
        /// <summary>
        /// The current day's log; its last turn is the session in progress, and tick, check and
        /// renew_graph all read that last entry.
        /// </summary>
        public UsageLog today_log;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.Label datebox;
        private System.Windows.Forms.Label wordbox;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.Label spanbox;
        private System.Windows.Forms.LinkLabel config_link;
        private System.Windows.Forms.LinkLabel report_link;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Data.DataSet today;
        private System.Data.DataTable dataTable1;
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private System.Data.DataColumn dataColumn3;
        private circle am_;
        private circle pm_;
        /// <summary>
        /// Enabled in the designer with a 300000 ms interval, so every five minutes it redraws the
        /// graphs and does nothing else.
        /// </summary>
        private System.Windows.Forms.Timer sub;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.Label tickbox;
        private bool[] today_check = new bool[12]; //今日の使用時間
        private bool[] boot_check = new bool[12]; //OSの起動からの時間
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem5;
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        public Form1()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
		}

        /// <summary>
        /// 型指定したメイン ウィンドウのインスタンスを実行します。
        /// </summary>
        [STAThread]
        static void Main() 
		{
            // The mutex name includes the second-to-last character of the startup path, so copies
            // started from paths differing there do not block each other.
            System.Threading.Mutex mutex;

            if (Application.StartupPath.Length >= 2)
                mutex = new System.Threading.Mutex(false, "mytimer-" + Application.StartupPath[Application.StartupPath.Length - 2]);
            else
                mutex = new System.Threading.Mutex(false, "mytimer");

            // A zero timeout means no waiting: when another process already owns the mutex, this
            // copy exits without creating a form.
            if (mutex.WaitOne(0, false))
                Application.Run(new Form1());

            // Keeps the mutex reachable until Run returns, so it is not collected and released
            // while the form is running.
            GC.KeepAlive(mutex);

		}

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                // Mono's NotifyIcon does not join components; left to its finalizer it hangs or
                // crashes the exit.
                notifyIcon1.Dispose();
            }
            base.Dispose( disposing );
        }


		#region Windows フォーム デザイナで生成されたコード 

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで
		/// 変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.main_timer = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.datebox = new System.Windows.Forms.Label();
            this.wordbox = new System.Windows.Forms.Label();
            this.spanbox = new System.Windows.Forms.Label();
            this.config_link = new System.Windows.Forms.LinkLabel();
            this.report_link = new System.Windows.Forms.LinkLabel();
            this.today = new System.Data.DataSet();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.am_ = new mytimer.circle();
            this.pm_ = new mytimer.circle();
            this.sub = new System.Windows.Forms.Timer(this.components);
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.tickbox = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.today)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            this.SuspendLayout();
            // 
            // main_timer
            // 
            this.main_timer.Interval = 4000;
            this.main_timer.Tick += new System.EventHandler(this.tick);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenu = this.contextMenu1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "タイマ~~";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notify_doubleclick);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2,
            this.menuItem3,
            this.menuItem4,
            this.menuItem1,
            this.menuItem5});
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 0;
            this.menuItem2.Text = "表示";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "閉じる";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "作者HPへ";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 3;
            this.menuItem1.Text = "-";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "今から計る";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // datebox
            // 
            this.datebox.Location = new System.Drawing.Point(208, 160);
            this.datebox.Name = "datebox";
            this.datebox.Size = new System.Drawing.Size(120, 23);
            this.datebox.TabIndex = 1;
            // 
            // wordbox
            // 
            this.wordbox.Location = new System.Drawing.Point(8, 112);
            this.wordbox.Name = "wordbox";
            this.wordbox.Size = new System.Drawing.Size(200, 64);
            this.wordbox.TabIndex = 2;
            // 
            // spanbox
            // 
            this.spanbox.Location = new System.Drawing.Point(152, 8);
            this.spanbox.Name = "spanbox";
            this.spanbox.Size = new System.Drawing.Size(192, 40);
            this.spanbox.TabIndex = 3;
            // 
            // config_link
            // 
            this.config_link.Location = new System.Drawing.Point(96, 80);
            this.config_link.Name = "config_link";
            this.config_link.Size = new System.Drawing.Size(48, 23);
            this.config_link.TabIndex = 4;
            this.config_link.TabStop = true;
            this.config_link.Text = "config..";
            this.toolTip1.SetToolTip(this.config_link, "今日の言葉やメッセージの設定ができます.");
            this.config_link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.config_link_LinkClicked);
            // 
            // report_link
            // 
            this.report_link.Location = new System.Drawing.Point(8, 80);
            this.report_link.Name = "report_link";
            this.report_link.Size = new System.Drawing.Size(48, 23);
            this.report_link.TabIndex = 5;
            this.report_link.TabStop = true;
            this.report_link.Text = "report..";
            this.toolTip1.SetToolTip(this.report_link, "使用時間等の統計をレポート表示します.");
            this.report_link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.report_link_LinkClicked);
            // 
            // today
            // 
            this.today.DataSetName = "today_data";
            this.today.Locale = new System.Globalization.CultureInfo("ja-JP");
            this.today.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTable1});
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3});
            this.dataTable1.TableName = "today";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "boot";
            this.dataColumn1.DataType = typeof(System.DateTime);
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "fin";
            this.dataColumn2.DataType = typeof(System.DateTime);
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "min";
            this.dataColumn3.DataType = typeof(int);
            // 
            // am_
            // 
            this.am_.Location = new System.Drawing.Point(208, 48);
            this.am_.Name = "am_";
            this.am_.Size = new System.Drawing.Size(80, 100);
            this.am_.TabIndex = 6;
            this.am_.title = "am";
            this.toolTip1.SetToolTip(this.am_, "午前中の使用時間概要. ");
            this.am_.visible = true;
            // 
            // pm_
            // 
            this.pm_.Location = new System.Drawing.Point(288, 48);
            this.pm_.Name = "pm_";
            this.pm_.Size = new System.Drawing.Size(80, 100);
            this.pm_.TabIndex = 6;
            this.pm_.title = "pm";
            this.toolTip1.SetToolTip(this.pm_, "午後の使用時間概要");
            this.pm_.visible = true;
            // 
            // sub
            // 
            this.sub.Enabled = true;
            this.sub.Interval = 300000;
            this.sub.Tick += new System.EventHandler(this.sub_tick);
            // 
            // linkLabel1
            // 
            this.linkLabel1.LinkColor = System.Drawing.Color.Silver;
            this.linkLabel1.Location = new System.Drawing.Point(328, 160);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(56, 16);
            this.linkLabel1.TabIndex = 7;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "非表示";
            this.toolTip1.SetToolTip(this.linkLabel1, "グラフの表示・非表示を切り替えます.");
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // linkLabel2
            // 
            this.linkLabel2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.linkLabel2.Location = new System.Drawing.Point(144, 80);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(56, 23);
            this.linkLabel2.TabIndex = 8;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "feedback..";
            this.toolTip1.SetToolTip(this.linkLabel2, "作者HPを表示します.");
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // tickbox
            // 
            this.tickbox.Location = new System.Drawing.Point(0, 56);
            this.tickbox.Name = "tickbox";
            this.tickbox.Size = new System.Drawing.Size(200, 23);
            this.tickbox.TabIndex = 9;
            this.toolTip1.SetToolTip(this.tickbox, "Windowsによる起動からの経過時間.");
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 40);
            this.label1.TabIndex = 10;
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(378, 180);
            this.ContextMenu = this.contextMenu1;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tickbox);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.am_);
            this.Controls.Add(this.report_link);
            this.Controls.Add(this.config_link);
            this.Controls.Add(this.wordbox);
            this.Controls.Add(this.datebox);
            this.Controls.Add(this.spanbox);
            this.Controls.Add(this.pm_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.Text = "My Timer";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.closing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.today)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Loads config.xml into con, showing config_form until the file holds usable settings, and
        /// then applies the tick interval.
        /// </summary>
        private void init_config()
        {
            //config.xmlの読み込み
            if (File.Exists("config.xml"))
            {
                // Repeats until the file passes the check below; each failed pass shows the dialog
                // with new_check set and then reads the file again.
                while (true)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(config));
                    using (FileStream fs = new FileStream("config.xml", FileMode.Open))
                        this.con = (config)serializer.Deserialize(fs);


                    // Both message lists must be non-empty and the stored Version must be at least
                    // the version constant.
                    if (this.con.boot.Length != 0 && this.con.day.Length != 0 && this.con.Version >= version)
                        break;
                    else
                    {
                        config_form c = new config_form();
                        c.new_check = true;
                        c.ShowDialog();
                    }
                }
            }
            else
            {
                config_form form = new config_form();
                form.ShowDialog();

                XmlSerializer serializer = new XmlSerializer(typeof(config));
                // FileMode.Open throws if the file is missing, so this branch relies on the dialog
                // having written config.xml.
                FileStream fs = new FileStream("config.xml", FileMode.Open);
                this.con = (config)serializer.Deserialize(fs);
                fs.Close();
            }

            // distance is in seconds and Interval is in milliseconds, so a distance of 4 gives
            // 4000 ms.
            this.main_timer.Interval = this.con.distance * 1000;
        }

        /// <summary>
        /// Any failure, including a missing ds.config on the first run, is ignored and leaves
        /// daySummaries as it was.
        /// </summary>
        private void read_ds()
        {
            try
            {
                this.daySummaries.ReadXml("ds.config");
            }
            catch { }
        }

        private void save_ds()
        {
            try
            {
                this.daySummaries.WriteXml("ds.config");
            }
            catch { }
        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Mono raises Load again each time ShowInTaskbar recreates the handle (notify_doubleclick).
            this.Load -= new System.EventHandler(this.Form1_Load);
            // Summaries and the log are loaded before the config because ready_log does not use
            // con, while today_word does.
            this.read_ds();
            this.ready_log();

            datebox.Text = get_date_string();
            init_config();

            // ShowDialog blocks its thread, so running it here lets Load finish and the timer
            // start while the quote is open; a form needs an STA thread.
            Thread word_thread = new Thread(new ThreadStart(today_word));
            word_thread.SetApartmentState(ApartmentState.STA);
            word_thread.Start();

            //thisformの前回以前までに経過した分には本日の言葉を表示しない
            int span = (int)today_log.get_span().TotalMinutes;
            // Marks every day-message threshold the saved usage has already passed. With 75
            // minutes used, indexes 0 (30) and 1 (60) are set and index 2 (90) stops the loop, so
            // those two messages are not repeated.
            for (int i = 0; i < 12; i++)
            {
                if (span > 30 + 30 * i)
                    this.today_check[i] = true;
                else
                    break;
            }

            //起動してからのｺﾝﾋﾟｭｰﾀ時間を計測する。 
            this.label1.Text = "今日の使用時間 : " + System.Environment.NewLine + "起動してからの使用時間 : ";

            // Draws the graphs once at startup; after this, main_timer and sub keep them updated.
            this.renew_graph(today_log);
            this.main_timer.Enabled = true;			
        }

        /// <summary>
        /// Runs on its own thread, started from Form1_Load.
        /// </summary>
        private void today_word()
        {
            // The non-short-circuit & evaluates both operands, so con must already be loaded even
            // when word.xml is missing.
            if (File.Exists("word.xml") & this.con.today_word == true)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Quote[]));
                FileStream fs = new FileStream("word.xml", FileMode.Open);
                this.Quotes = (Quote[])serializer.Deserialize(fs);
                fs.Close();
                // Every quote may have been deleted in words_form.
                if (this.Quotes.Length == 0)
                    return;

                Random r = new Random();
                // Next's upper bound is exclusive, so any index from 0 to Length - 1 can be
                // chosen.
                Quote w = this.Quotes[r.Next(0, this.Quotes.Length)];

                word_of_today wordform = new word_of_today();
                wordform.set(w.text, w.author);
                wordform.ShowDialog();

                // wordbox and toolTip1 belong to the form's thread; the form may be closed by now.
                if (!this.IsDisposed)
                    this.Invoke(new MethodInvoker(delegate
                    {
                        this.wordbox.Text = w.text + Environment.NewLine + w.author;
                        this.toolTip1.SetToolTip(this.wordbox, w.text + Environment.NewLine + w.author);
                    }));
            }
        }

        public string get_date_string()
        {
            //DateTime - 10桁の文字列に
            string str = DateTime.Now.Date.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // Whatever the user's locale, yyyy/MM/dd becomes yyyy-MM-dd.
            str = str.Replace("/", "-");
            // The formatted value is ten characters (four-digit year, two-digit month and day, two
            // separators), so Substring keeps all of it.
            return str.Substring(0, 10);
        }

        /// <summary>
        /// Picks today_log according to state and date. At startup it either continues the saved
        /// log with a new turn or starts a fresh one. Later calls from tick either replace a log
        /// from a past day or append a turn after an idle gap. A new day clears today_check, and a
        /// new turn clears boot_check.
        /// </summary>
        public void ready_log()
        {
            if (this.today_log == null)
            {
                if(File.Exists("log.config"))
                {
                    this.read_log("log.config");

                    // The saved log belongs to an earlier day, so a fresh log replaces it and is
                    // written at once, overwriting the old file.
                    if (this.today_log.date != DateTime.Now.Date)
                    {
                        this.today_log = new UsageLog();
                        this.date_check = false;

                        save_log();

                        for (int i = 0; i < 12; i++)
                        {
                            this.today_check[i] = false;
                        }
                    }
                    else
                    {
                        // Same day: the earlier turns stay in the total, and this new turn is the
                        // session measured by the boot messages.
                        this.today_log.turns.Add(new turn_log());

                        for (int i = 0; i < 12; i++)
                        {
                            this.boot_check[i] = false;
                        }
                    }
                }
                else
                {
                    this.today_log = new UsageLog();
                    this.date_check = false;

                    save_log();
                }
            }
            else
            {
                // Reached from tick after the date has changed; renew_ds has already recorded the
                // old day by then.
                if (this.today_log.date.Date != DateTime.Now.Date)
                {
                    this.today_log = new UsageLog();

                    this.date_check = false;

                    for (int i = 0; i < 12; i++)
                    {
                        this.today_check[i] = false;
                    }
                }
                else
                {
                    // Same day after a gap of more than 15 minutes: a new turn begins, so the idle
                    // time between turns is not counted.
                    this.today_log.turns.Add(new turn_log());

                    for (int i = 0; i < 12; i++)
                    {
                        this.boot_check[i] = false;
                    }
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing log.config, so the file always holds only the
        /// current log.
        /// </summary>
        private void save_log()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(UsageLog));
            FileStream fs = new FileStream("log.config", FileMode.Create);
            serializer.Serialize(fs, this.today_log);
            fs.Close();
        }

        private void read_log(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(UsageLog));
            FileStream fs = new FileStream(path, FileMode.Open);
            this.today_log = (UsageLog)serializer.Deserialize(fs);
            fs.Close();

            // The UsageLog constructor has already put a fresh turn in turns before XmlSerializer
            // appends the saved turns to that same list, so removing index 0 leaves exactly the
            // saved turns.
            this.today_log.turns.RemoveAt(0);
        }

        /// <summary>
        /// Fires every con.distance seconds and drives all usage recording, day rollover, messages
        /// and labels.
        /// </summary>
        private void tick(object sender, System.EventArgs e)
        {
            if (this.today_log.date.Date == DateTime.Now.Date)
            {
                // An unmoved cursor ends the tick only after cursor_count exceeds
                // cursor_count_max. Then fin stops advancing. When the cursor moves, the count
                // passes 11 and returns to 0, so about a dozen more ticks are counted even without
                // further movement.
                if (this.cursor == Cursor.Position && this.cursor_count > this.cursor_count_max)
                    return;
                else
                {
                    this.cursor_count++;
                    if (this.cursor_count > 11)
                        this.cursor_count = 0;
                }

                // Time since the current turn's recorded end; it grows only while the early return
                // above keeps skipping renew.
                TimeSpan m = DateTime.Now - ((turn_log)this.today_log.turns[this.today_log.turns.Count - 1]).fin;

                if (m.TotalMinutes > 15)
                {
                    // renew_ds runs before ready_log so the totals row is written while today_log
                    // still holds the finished turn.
                    this.renew_ds();
                    this.ready_log();

                    renew_graph(this.today_log);
                }

                // Moves the current turn's end to now; this is the only place active use is added
                // during a day.
                this.today_log.renew();
            }
            else if (this.today_log.date.Date != DateTime.Now.Date)
            {
                TimeSpan m = DateTime.Now - ((turn_log)this.today_log.turns[this.today_log.turns.Count - 1]).fin;

                // A gap under 15 minutes means the machine was in use as the date changed, so the
                // configured date-change message is shown once.
                if (m.TotalMinutes < 15 && con.date_changed.check && !this.date_check)
                {
                    date_check = true;
                    show_message(this.con.date_changed.text);
                }

                // Records the finished day's total before ready_log replaces today_log with the
                // new day's log.
                this.renew_ds();
                this.ready_log();
                renew_graph(this.today_log);
            }

            this.cursor = Cursor.Position;
            check();

            //span
            TimeSpan span = this.today_log.get_span();
            // The last turn's span, that is, the session since the last new turn.
            TimeSpan now_span = ((turn_log)this.today_log.turns[this.today_log.turns.Count - 1]).get_span();
            notifyIcon1.Text = span.Hours + "  h " + span.Minutes + " m " + span.Seconds + " s /today" + Environment.NewLine + now_span.Hours + "  h " + now_span.Minutes + " m " + now_span.Seconds + " s /boot";
            spanbox.Text = notifyIcon1.Text;

            //  起動時からの経過時間を計算
            int sec;
            int min;
            int hour;
            // Converts milliseconds since system start into h/m/s. For 3725 s: sec = 5, minutes =
            // 62, min = 2, hour = 1.
            int tickcount = Environment.TickCount / 1000;
            sec = tickcount % 60;
            min = (tickcount - sec) / 60;
            hour = min;
            min = min % 60;
            hour = (hour - min) / 60;
            tickbox.Text = "起動からの経過時間 : " + hour + "  h " + min + " m " + sec + " s ";
        }

        /// <summary>
        /// Show is non-modal, so the timer keeps running while messages are open.
        /// </summary>
        private void show_message(string s)
        {
            message form = new message();
            form.Message = s;
            form.Show();
        }

        #region 文字列操作

        private bool is_am(DateTime dt)
        {
            string str = dt.ToString("hh:mm:ss tt", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // The invariant format gives strings like "09:15:00 AM"; characters 9 and 10 are the
            // AM/PM designator. Midnight reads as "12:.. AM" and noon as "12:.. PM".
            str = str.Substring(9, 2);

            if (str == "AM")
                return true;
            return false;
        }

        private int get_last_minitus_am(DateTime dt)
        {
            if (is_am(dt))
                return (12 - dt.Hour) * 60 + dt.Minute;
            else
                return 0;
        }
        #endregion
    
        #region 二点間の経過分数を取得
        /// <summary>
        /// Duration makes the result independent of argument order, and the cast truncates; a
        /// 90-second gap gives 1.
        /// </summary>
        private int get_dis_minutes(DateTime dt1, DateTime dt2)
        {
            TimeSpan span = dt1 - dt2;

            return (int)span.Duration().TotalMinutes;
        }
        #endregion


        /// <summary>
        /// Shows at most one session message and one day message per call. Thresholds are 30 + 30i
        /// minutes for i from 0 to 11, that is 30 to 360, and each must be strictly exceeded. The
        /// flags keep each message from repeating until ready_log or menuItem5 clears them.
        /// </summary>
        public void check()
        {
            int now_min;

            // ブート -
            now_min = (int)((turn_log)this.today_log.turns[this.today_log.turns.Count - 1]).get_span().TotalMinutes;

            for (int i = 0; i < 12; i++)
            {
                // Indexes con.boot and con.day from 0 to 11, so both lists need twelve entries.
                if (!this.boot_check[i] && this.con.boot[i].check && now_min > 30 + i * 30)
                {
                    this.boot_check[i] = true;
                    show_message(con.boot[i].text);
                    break;
                }
            }

            //today-
            now_min = (int)this.today_log.get_span().TotalMinutes;

            for (int i = 0; i < 12; i++)
            {
                if (!this.today_check[i] && con.day[i].check && now_min > 30 + i * 30)
                {
                    this.today_check[i] = true;
                    show_message(this.con.day[i].text); break;
                }
            }
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            this.notify_doubleclick(new object(), new EventArgs());
        }

        /// <summary>
        /// Close raises closing, which saves the data; the close box only hides the form (see
        /// WndProc).
        /// </summary>
        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            this.Close();			
        }

        private void config_link_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            config_form cf = new config_form();
            cf.ShowDialog();

            // Reloads config.xml so the new interval and messages take effect at once.
            init_config();
        }

        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start("http://author-site.example/");
        }

        private void sub_tick(object sender, System.EventArgs e)
        {
            renew_graph(this.today_log);
        }
        
        /// <summary>
        /// Builds alternating idle and used segments in minutes for each half of the log's day.
        /// Each list holds time points: the half's start, then boot and fin of each turn, then the
        /// half's end. Consecutive pairs become content entries, LightGray for idle and Navy for
        /// use. Example: one turn 09:00 to 10:00 gives am [00:00, 09:00, 10:00, 11:59:59], which
        /// becomes gray 540, navy 60, gray 119.
        /// </summary>
        private void renew_graph(UsageLog lg)
        {
            DateTime date = lg.date.Date;

            ArrayList am = new ArrayList();
                am.Add(new System.DateTime(lg.date.Year, lg.date.Month, lg.date.Day, 0, 0,0));
            ArrayList pm = new ArrayList();
                pm.Add(new System.DateTime(lg.date.Year, lg.date.Month, lg.date.Day,12,0,0));
            //午前
            int i = 0;
            // Takes morning turns in order and stops at the first turn that boots in the
            // afternoon; i is left at that turn for the afternoon loop.
            while (i < lg.turns.Count)
            {
                turn_log turn = (turn_log)lg.turns[i];

                if (!this.is_am(turn.boot))
                    break;

                i++;

                am.Add(turn.boot);

                if (this.is_am(turn.fin))
                    am.Add(turn.fin);
                else
                {
                    // A turn that crosses noon contributes its boot to am and its fin to pm; i was
                    // already advanced, so the afternoon loop skips this turn.
                    pm.Add(turn.fin);
                    break;
                }
            }

            am.Add(new System.DateTime(lg.date.Year, lg.date.Month, lg.date.Day, 11, 59, 59));

            //午後
            
            for (int j = i; j < lg.turns.Count; j++)
            {
                turn_log turn = (turn_log)lg.turns[j];

                pm.Add(turn.boot);
                pm.Add(turn.fin);
            }

            pm.Add(new System.DateTime(lg.date.Year, lg.date.Month, lg.date.Day, 23, 59, 59));

            // There is one segment fewer than there are time points. Even indexes are idle gaps
            // and odd indexes are use; the break stops the loop before reading past the last
            // point.
            content[] am_contents = new content[am.Count - 1];

            for (int n = 0; n < am.Count - 1; n += 2)
            {
                am_contents[n] = new content(get_dis_minutes((DateTime)am[n + 1], (DateTime)am[n]), Color.LightGray);
                
                if (n >= am.Count - 2) break;
                
                am_contents[n + 1] = new content(get_dis_minutes((DateTime)am[n + 2], (DateTime)am[n + 1]), Color.Navy);
            }

            // An odd am count means the morning ended inside a turn. A point one millisecond after
            // noon adds a near-zero idle segment, so the afternoon still begins with gray and its
            // first Navy segment runs from noon to that turn's end.
            if (am.Count % 2 == 1)
                pm.Insert(1, new DateTime(lg.date.Year, lg.date.Month, lg.date.Day, 12, 0, 0, 1));

            content[] pm_contents = new content[pm.Count - 1];

            for (int n = 0; n < pm.Count - 1; n += 2)
            {
                pm_contents[n] = new content(get_dis_minutes((DateTime)pm[n + 1], (DateTime)pm[n]),Color.LightGray);
                
                if (n >= pm.Count - 2) break;
                
                pm_contents[n + 1] = new content(get_dis_minutes((DateTime)pm[n + 2], (DateTime)pm[n + 1]), Color.Navy);
            }

            this.am_.Contents = am_contents;
            this.pm_.Contents = pm_contents;
        }

        /// <summary>
        /// renew_ds first, so the report includes the current day's up-to-date minutes.
        /// </summary>
        private void report_link_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.renew_ds();
            
            report r = new report();
            this.AddOwnedForm(r);

            r.ds = this.daySummaries;
            r.Show();
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (this.linkLabel1.Text == "非表示")
            {
                this.am_.visible = false;
                this.pm_.visible = false;

                this.linkLabel1.Text = "表示";
            }
            else
            {
                this.am_.visible = true;
                this.pm_.visible = true;

                this.linkLabel1.Text = "非表示";
            }
        }
        // feedback
        private void linkLabel2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://author-site.example/");
        }

        private void renew_ds()
        {
            DataTable dt = this.daySummaries.Tables[0];
            // Finds today_log's date by its year, month and day columns in the first table.
            DaySummarySet.repoRow[] t = (DaySummarySet.repoRow[])dt.Select("year='" + this.today_log.date.Year + "' AND month='" + this.today_log.date.Month + "' AND day='" + this.today_log.date.Day + "'");

            // No row yet for this date: a new one is added. Otherwise the existing row is
            // overwritten, so calling this repeatedly keeps one row per day.
            if (t.Length == 0)
            {

                DaySummarySet.repoRow row = (DaySummarySet.repoRow)this.daySummaries.Tables[0].NewRow();

                row.span = (int)this.today_log.get_span().TotalMinutes;
                row.year = this.today_log.date.Year;
                row.month = this.today_log.date.Month;
                row.day = this.today_log.date.Day;
                row.dow = today_log.date.DayOfWeek.ToString();

                this.daySummaries.Tables[0].Rows.Add(row);
            }
            else
            {
                t[0].span = (int)this.today_log.get_span().TotalMinutes;

                t[0].year = this.today_log.date.Year;
                t[0].month = this.today_log.date.Month;
                t[0].day = this.today_log.date.Day;
                t[0].dow = this.today_log.date.DayOfWeek.ToString();
            }
        }

        /// <summary>
        /// The summary is refreshed before save_ds so the file holds the current day's final total;
        /// the log is then saved separately.
        /// </summary>
        private void closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            renew_ds();

            save_ds();
            save_log();
        }

        // Mono follows the close box's SC_CLOSE at once with WM_CLOSE (16); that one is dropped too.
        bool close_hidden = false;

        /// <summary>
        /// The command (message 274 with wParam 61536) is consumed and the form is hidden through
        /// notify_doubleclick instead of closing. close_hidden then drops the message 16 that
        /// directly follows.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 16 && close_hidden)
            {
                close_hidden = false;
                return;
            }
            // Any other message clears the flag, so only the message right after the intercepted
            // command can be dropped.
            close_hidden = false;

            if (m.Msg == 274)
            {
                if (m.WParam.ToInt32() == 61536)
                {
                    this.notify_doubleclick(new object(), new EventArgs());
                    close_hidden = true;
                    return;
                }
            }

            base.WndProc (ref m);           
        }

        /// <summary>
        /// Starts a new session now: the day total keeps earlier turns, while the session span and
        /// boot messages start again from zero.
        /// </summary>
        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            this.today_log.turns.Add(new turn_log());

            for (int i = 0; i < 12; i++)
            {
                this.boot_check[i] = false;
            }
        }

        /// <summary>
        /// Toggles between shown and hidden and keeps the tray menu's first item label in step.
        /// </summary>
        private void notify_doubleclick(object sender, System.EventArgs e)
        {
            // Under Mono a hidden form may still read as Normal, and the state must be Normal
            // before ShowInTaskbar recreates the window, or it comes back iconified.
            if (!this.Visible || this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
                this.ShowInTaskbar = true;
                this.Show();
                this.menuItem2.Text = "隠す";
            }
            else
            {
                Application.DoEvents();
                this.Hide();
                this.WindowState = FormWindowState.Minimized;
                this.menuItem2.Text = "表示";
            }
        }
    }
}
