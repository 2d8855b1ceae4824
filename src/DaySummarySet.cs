/*
 * A typed DataSet with a single table, "repo", of five columns: year, month, day, dow and span.
 * The nested table overrides GetRowType and NewRowFromBuilder, so rows it creates are repoRow
 * instances. Each repoRow property reads or writes its column by name and casts it to the column's
 * type.
 */
using System;
using System.Data;

namespace mytimer
{
    /// <summary>
    /// 日毎の使用時間 (ds.config). The table repo holds one row per day.
    /// </summary>
    public class DaySummarySet : System.Data.DataSet
    {
        public DaySummarySet()
        {
            this.DataSetName = "DaySummarySet";
            // The table is added in the constructor, so Tables["repo"] and Tables[0] exist on
            // every new instance before any XML is read into it.
            this.Tables.Add(new repoDataTable());
        }

        public class repoDataTable : System.Data.DataTable
        {
            public repoDataTable() : base("repo")
            {
                this.Columns.Add("year", typeof(int));
                this.Columns.Add("month", typeof(int));
                this.Columns.Add("day", typeof(int));
                this.Columns.Add("dow", typeof(string));
                this.Columns.Add("span", typeof(int));
            }

            protected override Type GetRowType()
            {
                return typeof(repoRow);
            }

            /// <summary>
            /// DataTable.NewRow creates rows through this method, so casting NewRow() to repoRow
            /// works; J8 in the tests relies on that cast.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new repoRow(builder);
            }
        }

        public class repoRow : System.Data.DataRow
        {
            internal repoRow(DataRowBuilder rb) : base(rb)
            {
            }

            public int year
            {
                // Each getter casts the raw value, so a column never assigned holds DBNull and
                // throws InvalidCastException; set all five columns before reading a row back.
                get { return (int)this["year"]; }
                set { this["year"] = value; }
            }

            public int month
            {
                get { return (int)this["month"]; }
                set { this["month"] = value; }
            }

            public int day
            {
                get { return (int)this["day"]; }
                set { this["day"] = value; }
            }

            public string dow
            {
                get { return (string)this["dow"]; }
                set { this["dow"] = value; }
            }

            public int span
            {
                get { return (int)this["span"]; }
                set { this["span"] = value; }
            }
        }
    }
}
