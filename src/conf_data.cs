/*
 * Holds the usage data that is written to and read from XML: a day's log made of turns, each with
 * a start and last-active time, and a quote record. The log always holds at least one turn. Each
 * turn's span is its recorded end minus its start, and the log sums these.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace mytimer
{

    public class UsageLog
    {
        public DateTime date;

        /// <summary>
        /// The total counts only recorded turns, so gaps between turns are never included.
        /// </summary>
        public TimeSpan get_span()
        {
            TimeSpan span = new TimeSpan();

            for (int i = 0; i < this.turns.Count; i++)
            {
                span += ((turn_log)this.turns[i]).get_span();
            }
            return span;
        }

        [XmlArrayItemAttribute(typeof(turn_log))]
        public ArrayList turns = new ArrayList();

        public int tickCount = Environment.TickCount;
       
        /// <summary>
        /// Starts with one zero-length turn at the current time, dated today.
        /// </summary>
        public UsageLog()
        {
            this.turns.Add(new turn_log());

            this.date = System.DateTime.Now.Date;
        }

        /// <summary>
        /// Only the last turn is extended; earlier turns are fixed.
        /// </summary>
        public void renew()
        {
            ((turn_log)this.turns[this.turns.Count - 1]).renew();
        }
    }

    public class turn_log
    {
        public DateTime boot;
		public DateTime fin;

        /// <summary>
        /// Both times start equal, so a new turn's span is zero until renew is called.
        /// </summary>
        public turn_log()
        {
            this.boot = System.DateTime.Now;
            this.fin = System.DateTime.Now;
        }

        public void renew()
        {
            // 終了時刻の更新
           this.fin = System.DateTime.Now;
        }
        
        // ブートからの使用時間
        public TimeSpan get_span()
        {
            return this.fin - this.boot;
        }
    }

    public class Quote
    {
        public string text = "";
        public string author = "";
    }
}
