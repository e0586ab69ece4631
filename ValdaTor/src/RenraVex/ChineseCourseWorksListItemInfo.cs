/*
 * One row of the read-aloud works list, with book, unit and chapter names, a time and a score. The
 * setters use Set and notify only on change.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 跟读作品列表项
    /// </summary>
    public class ChineseCourseWorksListItemInfo : PropertyChangedBase
    {
        /// <summary>
        /// A string, so it is matched as text, not as a number.
        /// </summary>
        private string logId;
        public string LogId
        {
            get => logId;
            set => Set(ref logId, value);
        }

        private string bookName;
        public string BookName
        {
            get => bookName;
            set => Set(ref bookName, value);
        }

        private string unitName;
        public string UnitName
        {
            get => unitName;
            set => Set(ref unitName, value);
        }

        private string chapterName;
        public string ChapterName
        {
            get => chapterName;
            set => Set(ref chapterName, value);
        }

        /// <summary>
        /// Holds text already formatted for display; nothing here parses or validates it.
        /// </summary>
        private string workTime;
        public string WorkTime
        {
            get => workTime;
            set => Set(ref workTime, value);
        }

        private int score;
        public int Score
        {
            get => score;
            set => Set(ref score, value);
        }
    }
}
