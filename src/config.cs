/*
 * Holds the timer's settings as public fields: a number, a flag, a date-change reminder and two
 * twelve-slot arrays of reminders. Each reminder pairs a message with an on/off check, and the
 * constructor fills every slot with its default message.
 */
using System;
using System.Windows.Forms;

namespace mytimer
{
	public class config
	{
		public int distance = 5;

		public bool today_word = false; 
		public Reminder date_changed = new Reminder("日付が変わったよ。もう寝る時間。。");
		/// <summary>
		/// Slot i holds the message for (i+1)×30 minutes passed, so boot[0] is 30 minutes and
		/// boot[11] is 6 hours; day follows the same steps.
		/// </summary>
		public Reminder[] boot = new Reminder[12]; 
		public Reminder[] day = new Reminder[12];

		public double Version = Form1.version;
		
		public config()
		{
			boot[0] = new Reminder("30分過ぎたよ");
			boot[1] = new Reminder("1時間過ぎたよ");
			boot[2] = new Reminder("1時間半過ぎたよ");
			boot[3] = new Reminder("2時間過ぎたよ");
			boot[4] = new Reminder("2時間半過ぎたよ");
			boot[5] = new Reminder("3時間過ぎたよ");
			boot[6] = new Reminder("3時間半過ぎたよ");
			boot[7] = new Reminder("4時間過ぎたよ");
			boot[8] = new Reminder("4時間半過ぎたよ");
			boot[9] = new Reminder("5時間過ぎたよ");
			boot[10] = new Reminder("5時間半過ぎたよ");
			boot[11] = new Reminder("6時間過ぎたよ");
			day[0] = new Reminder("今日は、30分過ぎたよ");
			day[1] = new Reminder("今日は、1時間過ぎたよ");
			day[2] = new Reminder("今日は、1時間半過ぎたよ");
			day[3] = new Reminder("今日は、2時間過ぎたよ");
			day[4] = new Reminder("今日は、2時間半過ぎたよ");
			day[5] = new Reminder("今日は、3時間過ぎたよ");
			day[6] = new Reminder("今日は、3時間半過ぎたよ");
			day[7] = new Reminder("今日は、4時間過ぎたよ");
			day[8] = new Reminder("今日は、4時間半過ぎたよ");
			day[9] = new Reminder("今日は、5時間過ぎたよ");
			day[10] = new Reminder("今日は、5時間半過ぎたよ");
			day[11] = new Reminder("今日は、6時間過ぎたよ");
			// A new config gets Form1.version; XmlSerializer then sets the Version stored in the file.
			Version = Form1.version;
		}
	}
	public class Reminder
	{
		public string text = "";
		/// <summary>
		/// Every reminder built by either constructor starts unchecked.
		/// </summary>
		public bool check = false;
		/// <summary>
		/// The parameterless constructor lets a serializer create a Reminder before setting its
		/// fields.
		/// </summary>
		public Reminder(){ text = ""; check = false; }
		public Reminder(string t) { text = t; check = false; }
	}
}
