/*
 * Holds plain property-only classes that act as row shapes: a database version string, a maximum
 * id, a row count, a study id with its list id, a section label, and a dated history record with
 * year, week and month plus right and wrong counts for pinyin and drawing.
 */
using System;
using SQLite;

namespace Chinese.Classes
{
    public class DATABASE
    {
        public string DB_VERSION { get; set; }
    }

    public class MAX
    {
        public int MAX_ID { get; set; }
    }
    public class COUNT
    {
        public int ROW_COUNT { get; set; }
    }

    public class STUDY
    {
        public string STUDY_ID { get; set; }
        public int LIST_ID { get; set; }
    }

    public class SECTION
    {
        public string LABEL { get; set; }
    }

    public class HISTORY
    {
        public DateTime date { get; set; }
        public int year { get; set; }
        public int week { get; set; }
        public int month { get; set; }
        public int pinyinRight { get; set; }
        public int pinyinWrong { get; set; }
        public int drawnRight { get; set; }
        public int drawnWrong { get; set; }
    }

}
