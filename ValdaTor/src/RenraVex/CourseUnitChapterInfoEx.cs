/*
 * Extends the base unit-chapter type with page and source ids, three scores, three flower images,
 * and practice and display flags. Each property uses the Set method inherited from the base type,
 * so a binding refreshes only when the value actually changes. The scores and images are all set
 * separately, and no image is derived from a score here.
 */
namespace RenraVex
{
    /// <summary>
    /// 课程单元章节及其练习状态
    /// </summary>
    public class CourseUnitChapterInfoEx : CourseUnitChapterInfo
    {
        private int sourceId;
        public int SourceId
        {
            get => sourceId;
            set => Set(ref sourceId, value);
        }

        private int chapterPage;
        public int ChapterPage
        {
            get => chapterPage;
            set => Set(ref chapterPage, value);
        }

        /// <summary>
        /// Scores are ints with no range check, so a value such as -1 or 120 is stored as given.
        /// </summary>
        private int score1;
        public int Score1
        {
            get => score1;
            set => Set(ref score1, value);
        }

        private int score2;
        public int Score2
        {
            get => score2;
            set => Set(ref score2, value);
        }

        private int score3;
        public int Score3
        {
            get => score3;
            set => Set(ref score3, value);
        }

        private string imgFlower1;
        public string ImgFlower1
        {
            get => imgFlower1;
            set => Set(ref imgFlower1, value);
        }

        private string imgFlower2;
        public string ImgFlower2
        {
            get => imgFlower2;
            set => Set(ref imgFlower2, value);
        }

        private string imgFlower3;
        public string ImgFlower3
        {
            get => imgFlower3;
            set => Set(ref imgFlower3, value);
        }

        /// <summary>
        /// IsEnablePracite and IsPraciteFinish are independent, so a chapter can be marked finished
        /// while practice is disabled.
        /// </summary>
        private bool isEnablePracite;
        public bool IsEnablePracite
        {
            get => isEnablePracite;
            set => Set(ref isEnablePracite, value);
        }

        private bool isPraciteFinish;
        public bool IsPraciteFinish
        {
            get => isPraciteFinish;
            set => Set(ref isPraciteFinish, value);
        }

        /// <summary>
        /// IsDeepenBackgroun and IsShowScore are plain view flags, and neither depends on the score
        /// values.
        /// </summary>
        private bool isDeepenBackgroun;
        public bool IsDeepenBackgroun
        {
            get => isDeepenBackgroun;
            set => Set(ref isDeepenBackgroun, value);
        }

        private bool isShowScore;
        public bool IsShowScore
        {
            get => isShowScore;
            set => Set(ref isShowScore, value);
        }

        /// <summary>
        /// IsLesson and IsSession are separate flags. Nothing here makes them exclusive, so both or
        /// neither may be true.
        /// </summary>
        private bool isLesson;
        public bool IsLesson
        {
            get => isLesson;
            set => Set(ref isLesson, value);
        }

        private bool isSession;
        public bool IsSession
        {
            get => isSession;
            set => Set(ref isSession, value);
        }
    }
}
