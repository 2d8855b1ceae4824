/*
 * xUnit tests drive the timer application through Form1 and its dialogs, reaching private fields
 * and handlers by reflection. Each test gets its own temporary current directory, because the
 * program reads and writes config.xml, log.config, ds.config and word.xml by relative name. Tests
 * write these files first, start Form1, call handlers directly, then check labels, fields, open
 * forms and files. WhenShown acts on a modal dialog from inside the loop that shows it, and
 * WaitFor pumps messages until a value appears. Dispose closes every form left open.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using mytimer;
using Xunit;

// The program reads and writes relative file names in the current directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mytimer.Tests
{
    public class JobTests : IDisposable
    {
        /// <summary>
        /// These flags let GetMethod and GetField find private instance members; a static or
        /// misspelled member gives null, which surfaces as a NullReferenceException in Call or Get.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        readonly ArrayList forms = new ArrayList();

        public JobTests()
        {
            // The constructor runs once per test, and the Guid makes each directory unique, so
            // files left by one test never reach another.
            string dir = Path.Combine(Path.GetTempPath(), "mytimer-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            // The open forms are copied to an array first, because disposing a form changes
            // Application.OpenForms during enumeration. Forms owned by another thread, such as the
            // quote dialog in J7, are disposed through Invoke on that thread.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                if (f.InvokeRequired) f.Invoke(new MethodInvoker(f.Dispose)); else f.Dispose();
            foreach (Form f in forms) f.Dispose();
        }

        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, All).Invoke(o, args);
        }

        static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, All).GetValue(o);
        }

        static void Write(string file, object o)
        {
            // The serializer uses the runtime type, so passing a Quote array gives the same root
            // that words_form reads.
            using (FileStream fs = new FileStream(file, FileMode.Create))
                new XmlSerializer(o.GetType()).Serialize(fs, o);
        }

        static T Read<T>(string file)
        {
            using (FileStream fs = new FileStream(file, FileMode.Open))
                return (T)new XmlSerializer(typeof(T)).Deserialize(fs);
        }

        // Acts on the first open form of type T once the modal loop that shows it runs.
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks through this thread's message loop, so it still fires
            // while the call under test sits blocked in a modal dialog. Stopping it before act
            // stops act from running twice.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 50;
            t.Tick += delegate
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (f == null) return;
                t.Stop();
                act(f);
            };
            t.Start();
        }

        static T WaitFor<T>(Func<T> get) where T : class
        {
            // The loop tries 200 times at 50 ms, about ten seconds, before the TimeoutException
            // named after T. DoEvents lets this thread's timers and Invoke calls run between
            // checks.
            for (int i = 0; i < 200; i++)
            {
                T v = get();
                if (v != null) return v;
                Application.DoEvents();
                Thread.Sleep(50);
            }
            throw new TimeoutException(typeof(T).Name);
        }

        Form1 Start()
        {
            Form1 f = new Form1();
            // Keeping the form here lets Dispose reach it even if it has hidden itself.
            forms.Add(f);
            f.Show();
            return f;
        }

        Form1 StartWith(config con)
        {
            // Writing config.xml before Start matters: J1 shows that without it Start opens the
            // settings dialog, which would block a test that has no WhenShown handler.
            Write("config.xml", con);
            return Start();
        }

        static turn_log Turn(DateTime boot, DateTime fin)
        {
            turn_log t = new turn_log();
            t.boot = boot;
            t.fin = fin;
            return t;
        }

        static turn_log Last(Form1 f)
        {
            return (turn_log)f.today_log.turns[f.today_log.turns.Count - 1];
        }

        [Fact]
        public void J1_first_start_opens_settings_and_leaves_files_then_uses_distance()
        {
            bool shown = false;
            // The handler is registered before Start because the settings dialog opens during
            // Start and blocks until save_Click closes it.
            WhenShown<config_form>(cf => { shown = true; Call(cf, "save_Click", cf, EventArgs.Empty); });
            Start();
            Assert.True(shown);
            Assert.True(File.Exists("config.xml"));
            Assert.True(File.Exists("log.config"));

            config con = new config();
            con.distance = 7;
            Form1 f = StartWith(con);
            // A distance of 7 is expected to give a 7000 ms timer interval.
            Assert.Equal(7000, Get<System.Windows.Forms.Timer>(f, "main_timer").Interval);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Get<Label>(f, "datebox").Text);
        }

        [Fact]
        public void J2_tick_shows_span_and_a_long_gap_starts_a_new_turn()
        {
            Form1 f = StartWith(new config());
            Call(f, "tick", f, EventArgs.Empty);
            Assert.Contains("s /today", Get<Label>(f, "spanbox").Text);
            Assert.Contains("s /boot", Get<Label>(f, "spanbox").Text);

            // Moving fin 20 minutes back makes the next tick see a long gap; it is expected to
            // open a second turn and store one repo row.
            Last(f).fin = DateTime.Now.AddMinutes(-20);
            Call(f, "tick", f, EventArgs.Empty);
            Assert.Equal(2, f.today_log.turns.Count);
            Assert.Equal(1, f.daySummaries.Tables["repo"].Rows.Count);

            // A still cursor after 11 counted ticks is idle time.
            f.GetType().GetField("cursor", All).SetValue(f, Cursor.Position);
            // The cursor field is set to the current position so the cursor looks unmoved. With
            // cursor_count at 11, the tick is expected to leave fin unchanged.
            f.cursor_count = 11;
            DateTime fin = Last(f).fin;
            Call(f, "tick", f, EventArgs.Empty);
            Assert.Equal(fin, Last(f).fin);
        }

        [Fact]
        public void J2_midnight_stores_the_finished_day_and_shows_the_date_message()
        {
            config con = new config();
            con.date_changed.check = true;
            Form1 f = StartWith(con);
            DateTime yesterday = DateTime.Now.Date.AddDays(-1);
            // Setting the log's date to yesterday makes the next tick see a day change.
            f.today_log.date = yesterday;

            Call(f, "tick", f, EventArgs.Empty);
            Assert.Equal(con.date_changed.text, Application.OpenForms.OfType<message>().Single().Message);
            Assert.Equal(DateTime.Now.Date, f.today_log.date);
            // Row 0 holding yesterday's day shows the finished day is stored before today_log is
            // moved to today.
            DaySummarySet.repoRow row = (DaySummarySet.repoRow)f.daySummaries.Tables["repo"].Rows[0];
            Assert.Equal(yesterday.Day, row.day);
        }

        [Fact]
        public void J3_checked_reminder_shows_once_and_unchecked_never()
        {
            config con = new config();
            con.boot[0].check = true;
            Form1 f = StartWith(con);
            // The turn is made 61 minutes old and renewed; two check calls must still open exactly
            // one message with boot[0]'s text.
            Last(f).boot = DateTime.Now.AddMinutes(-61);
            Last(f).renew();

            f.check();
            f.check();
            message[] shown = Application.OpenForms.OfType<message>().ToArray();
            Assert.Single(shown);
            Assert.Equal(con.boot[0].text, shown[0].Message);
        }

        [Fact]
        public void J4_charts_split_turns_at_noon_and_hide()
        {
            Form1 f = StartWith(new config());
            DateTime d = DateTime.Now.Date;
            UsageLog lg = new UsageLog();
            // The log is cleared so only the turns added below drive the charts.
            lg.turns.Clear();
            lg.turns.Add(Turn(d.AddHours(9), d.AddHours(10)));
            Call(f, "renew_graph", lg);
            content[] am = Get<circle>(f, "am_").Contents;
            // A 9:00 to 10:00 turn is expected as 540 gray minutes before it, 60 navy minutes,
            // then 119 gray, 719 in all.
            Assert.Equal(new[] { 540, 60, 119 }, am.Select(c => c.value_));
            Assert.Equal(new[] { Color.LightGray, Color.Navy, Color.LightGray }, am.Select(c => c.color));

            lg.turns.Clear();
            // A turn from 11:00 to 13:00 crosses noon, so the last morning segment and the second
            // afternoon segment are both expected in navy.
            lg.turns.Add(Turn(d.AddHours(11), d.AddHours(13)));
            Call(f, "renew_graph", lg);
            Assert.Equal(Color.Navy, Get<circle>(f, "am_").Contents.Last().color);
            Assert.Equal(Color.Navy, Get<circle>(f, "pm_").Contents[1].color);

            // Null stands in for the link event args, so the handler is expected not to read them.
            Call(f, "linkLabel1_LinkClicked", f, null);
            Assert.False(Get<circle>(f, "am_").visible);
            Assert.False(Get<circle>(f, "pm_").visible);
            Assert.Equal("表示", Get<LinkLabel>(f, "linkLabel1").Text);
        }

        [Fact]
        public void J5_settings_saved_are_used_cancel_keeps_default_restores()
        {
            Form1 f = StartWith(new config());
            WhenShown<config_form>(cf =>
            {
                Get<NumericUpDown>(cf, "distancebox").Value = 9;
                Get<CheckBox>(cf, "thirty_check").Checked = true;
                Call(cf, "save_Click", cf, EventArgs.Empty);
            });
            Call(f, "config_link_LinkClicked", f, null);
            Assert.Equal(9000, Get<System.Windows.Forms.Timer>(f, "main_timer").Interval);
            // Checking thirty_check is expected to turn on day[0].check in Form1's config.
            Assert.True(Get<config>(f, "con").day[0].check);

            WhenShown<config_form>(cf =>
            {
                Get<NumericUpDown>(cf, "distancebox").Value = 3;
                // Cancelling with button1 must leave the earlier 9000 ms interval in place.
                Call(cf, "button1_Click", cf, EventArgs.Empty);
            });
            Call(f, "config_link_LinkClicked", f, null);
            Assert.Equal(9000, Get<System.Windows.Forms.Timer>(f, "main_timer").Interval);

            WhenShown<config_form>(cf =>
            {
                Get<TextBox>(cf, "thirty").Text = "changed";
                // button2 followed by save is expected to write day[0] back to a new config's
                // text, unchecked.
                Call(cf, "button2_Click", cf, EventArgs.Empty);
                Call(cf, "save_Click", cf, EventArgs.Empty);
            });
            Call(f, "config_link_LinkClicked", f, null);
            config saved = Read<config>("config.xml");
            Assert.Equal(new config().day[0].text, saved.day[0].text);
            Assert.False(saved.day[0].check);
        }

        [Fact]
        public void J6_word_list_adds_and_saves_cancel_writes_nothing()
        {
            Quote q = new Quote();
            q.text = "first";
            q.author = "a";
            Write("word.xml", new[] { q });
            // The settings form is created but never shown; its today_word link is what opens the
            // quote editor.
            config_form cf = new config_form();
            forms.Add(cf);

            WhenShown<words_form>(w =>
            {
                Get<TextBox>(w, "textbox").Text = "second";
                Get<TextBox>(w, "authorbox").Text = "b";
                // PerformClick raises Click only when the button can be selected, which holds here
                // because the editor is shown.
                Get<Button>(w, "add").PerformClick();
                Call(w, "save_Click", w, EventArgs.Empty);
            });
            Call(cf, "today_word_LinkClicked", cf, null);
            Quote[] saved = Read<Quote[]>("word.xml");
            Assert.Equal(new[] { "first", "second" }, saved.Select(x => x.text));
            Assert.Equal("b", saved[1].author);

            // The file text is saved so the check below proves that a delete followed by cancel
            // writes nothing.
            string before = File.ReadAllText("word.xml");
            WhenShown<words_form>(w =>
            {
                Get<ListBox>(w, "list").SelectedIndex = 0;
                Call(w, "delete_Click", w, EventArgs.Empty);
                Call(w, "button1_Click", w, EventArgs.Empty);
            });
            Call(cf, "today_word_LinkClicked", cf, null);
            Assert.Equal(before, File.ReadAllText("word.xml"));
        }

        [Fact]
        public void J7_word_of_today_shows_a_quote_then_wordbox_holds_it()
        {
            // A list saved with every quote deleted shows nothing (called here, not on Load's thread).
            Form1 e = StartWith(new config());
            Get<config>(e, "con").today_word = true;
            Write("word.xml", new Quote[0]);
            // today_word is called on the test thread with an empty list and is expected to show
            // no dialog and throw nothing.
            Call(e, "today_word");

            config con = new config();
            con.today_word = true;
            Quote a = new Quote(), b = new Quote();
            a.text = "one"; a.author = "x";
            b.text = "two"; b.author = "y";
            Write("word.xml", new[] { a, b });
            Form1 f = StartWith(con);

            // The dialog is expected to come from another thread, so WaitFor pumps and polls
            // instead of reading OpenForms once.
            word_of_today w = WaitFor(() => Application.OpenForms.OfType<word_of_today>().FirstOrDefault());
            string text = Get<Label>(w, "textbox").Text, author = Get<Label>(w, "authorbox").Text;
            Assert.Contains(text, new[] { "one", "two" });
            // Invoke runs the lambda on the dialog's own thread, so this reports that thread's
            // apartment state.
            Assert.Equal(ApartmentState.STA, (ApartmentState)w.Invoke(new Func<ApartmentState>(() => Thread.CurrentThread.GetApartmentState())));
            Label wordbox = Get<Label>(f, "wordbox");
            Thread setter = null;
            wordbox.TextChanged += delegate { setter = Thread.CurrentThread; };
            w.Invoke(new MethodInvoker(w.Close));
            // Closing is expected to set wordbox to text, a newline and author, on the test
            // thread, as the TextChanged handler above records.
            WaitFor(() => wordbox.Text == "" ? null : wordbox.Text);
            Assert.Equal(text + Environment.NewLine + author, wordbox.Text);
            Assert.Same(Thread.CurrentThread, setter);
        }

        [Fact]
        public void J8_report_lists_stored_days_and_today()
        {
            DaySummarySet ds = new DaySummarySet();
            // The cast works only because repoDataTable builds repoRow instances.
            DaySummarySet.repoRow row = (DaySummarySet.repoRow)ds.Tables[0].NewRow();
            row.year = 2020; row.month = 1; row.day = 2; row.span = 42; row.dow = "Thursday";
            ds.Tables[0].Rows.Add(row);
            // One stored day plus today's own row is why the grid below is expected to list 2
            // rows.
            ds.WriteXml("ds.config");
            Form1 f = StartWith(new config());

            Call(f, "report_link_LinkClicked", f, null);
            report r = f.OwnedForms.OfType<report>().Single();
            DataGrid grid = Get<DataGrid>(r, "dataGrid1");
            // The CurrencyManager for the grid's source and member counts the rows the grid is
            // bound to.
            CurrencyManager cm = (CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember];
            Assert.Equal(2, cm.Count);
        }

        [Fact]
        public void J9_menu_measures_from_now_and_close_saves_for_next_start()
        {
            Form1 f = StartWith(new config());
            // Get returns the array itself, so setting an element changes the form's own flags.
            bool[] boot_check = Get<bool[]>(f, "boot_check");
            boot_check[0] = true;
            // menuItem5 is expected to start a new turn and clear the boot reminder flags.
            Call(f, "menuItem5_Click", f, EventArgs.Empty);
            Assert.Equal(2, f.today_log.turns.Count);
            Assert.False(boot_check[0]);

            // The close box as Mono sends it: SC_CLOSE, then WM_CLOSE.
            File.Delete("log.config");
            Call(f, "WndProc", Message.Create(f.Handle, 274, (IntPtr)61536, IntPtr.Zero));
            Call(f, "WndProc", Message.Create(f.Handle, 16, IntPtr.Zero, IntPtr.Zero));
            Assert.False(f.Visible);
            Assert.False(File.Exists("log.config"));
            // A double click on the tray icon is expected to show the form again with the same two
            // turns.
            Call(f, "notify_doubleclick", f, EventArgs.Empty);
            Assert.True(f.Visible);
            Assert.Equal(2, f.today_log.turns.Count);

            // menuItem3 is expected to write both files, so a fresh Start reads back one stored
            // day.
            Call(f, "menuItem3_Click", f, EventArgs.Empty);
            Assert.True(File.Exists("ds.config"));
            Assert.True(File.Exists("log.config"));
            Assert.Single(Start().daySummaries.Tables["repo"].Rows);
        }

        [Fact]
        public void Day_total_stored_twice_keeps_one_row_with_latest_minutes()
        {
            Form1 f = StartWith(new config());
            // The second renew_ds is expected to update the same day's row, not add one; a boot 50
            // minutes before fin gives a span of 50.
            Call(f, "renew_ds");
            Last(f).boot = Last(f).fin.AddMinutes(-50);
            Call(f, "renew_ds");
            DaySummarySet.repoRow[] rows = f.daySummaries.Tables["repo"].Select().Cast<DaySummarySet.repoRow>().ToArray();
            Assert.Single(rows);
            Assert.Equal(50, rows[0].span);
            Assert.Equal(DateTime.Now.DayOfWeek.ToString(), rows[0].dow);
        }

        [Fact]
        public void J10_restart_same_day_adds_a_turn_later_day_starts_fresh()
        {
            UsageLog lg = new UsageLog();
            lg.turns.Add(new turn_log());
            // The saved log's turns plus one for this start are expected to total 3 when the date
            // is today.
            Write("log.config", lg);
            Assert.Equal(3, StartWith(new config()).today_log.turns.Count);

            // With yesterday's date, the start is expected to drop the saved turns and begin
            // today's log with a single turn.
            lg.date = DateTime.Now.Date.AddDays(-1);
            Write("log.config", lg);
            Form1 f = Start();
            Assert.Single(f.today_log.turns);
            Assert.Equal(DateTime.Now.Date, f.today_log.date);
        }
    }
}
