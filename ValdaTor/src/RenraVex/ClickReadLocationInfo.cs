/*
 * One tappable region on a textbook page. It holds a rectangle given by Left, Top, Width and
 * Height, an audio span from StartTime to EndTime, the text it reads, and a follow-read flag.
 * Every setter goes through Set, so a region changed in code updates its bindings.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 点读区域（毫秒计时）
    /// </summary>
    public class ClickReadLocationInfo : PropertyChangedBase
    {
        private int id;
        public int Id
        {
            get => id;
            set => Set(ref id, value);
        }

        private int serial;
        public int Serial
        {
            get => serial;
            set => Set(ref serial, value);
        }

        private int unitId;
        public int UnitId
        {
            get => unitId;
            set => Set(ref unitId, value);
        }

        /// <summary>
        /// The four box values are independent doubles. Nothing here keeps Width or Height
        /// non-negative or ties them to a page size.
        /// </summary>
        private double left;
        public double Left
        {
            get => left;
            set => Set(ref left, value);
        }

        private double top;
        public double Top
        {
            get => top;
            set => Set(ref top, value);
        }

        private double width;
        public double Width
        {
            get => width;
            set => Set(ref width, value);
        }

        private double height;
        public double Height
        {
            get => height;
            set => Set(ref height, value);
        }

        /// <summary>
        /// For example, a span from 1500 to 3200 covers 1.7 seconds. An EndTime before StartTime is
        /// not rejected here.
        /// </summary>
        private double startTime;
        public double StartTime
        {
            get => startTime;
            set => Set(ref startTime, value);
        }

        private double endTime;
        public double EndTime
        {
            get => endTime;
            set => Set(ref endTime, value);
        }

        private string cnText;
        public string CnText
        {
            get => cnText;
            set => Set(ref cnText, value);
        }

        private bool isFollowRead;
        public bool IsFollowRead
        {
            get => isFollowRead;
            set => Set(ref isFollowRead, value);
        }
    }
}
