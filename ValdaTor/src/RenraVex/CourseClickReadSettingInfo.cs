/*
 * Holds the background colour of each click-read setting button as text, in five groups. These are
 * speed (normal, fast, slow), interval (zero, one, two), read count (one, two, three), and two
 * show/unshow pairs for the rectangle and the translation. Every property notifies through Set, so
 * recolouring one button touches only its own binding.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 点读设置各选项的背景色
    /// </summary>
    public class CourseClickReadSettingInfo : PropertyChangedBase
    {
        /// <summary>
        /// The three speed colours are independent strings. Nothing here keeps exactly one
        /// highlighted, so moving the highlight means reassigning all three.
        /// </summary>
        private string normalBgColor;
        public string NormalBgColor
        {
            get => normalBgColor;
            set => Set(ref normalBgColor, value);
        }

        private string fastBgColor;
        public string FastBgColor
        {
            get => fastBgColor;
            set => Set(ref fastBgColor, value);
        }

        private string slowBgColor;
        public string SlowBgColor
        {
            get => slowBgColor;
            set => Set(ref slowBgColor, value);
        }

        /// <summary>
        /// The interval trio works the same way. For example, choosing interval two means setting
        /// IntervalTwoBgColor to the highlight colour and the other two back to normal.
        /// </summary>
        private string intervalZeroBgColor;
        public string IntervalZeroBgColor
        {
            get => intervalZeroBgColor;
            set => Set(ref intervalZeroBgColor, value);
        }

        private string intervalOneBgColor;
        public string IntervalOneBgColor
        {
            get => intervalOneBgColor;
            set => Set(ref intervalOneBgColor, value);
        }

        private string intervalTwoBgColor;
        public string IntervalTwoBgColor
        {
            get => intervalTwoBgColor;
            set => Set(ref intervalTwoBgColor, value);
        }

        /// <summary>
        /// The three read-count colours are also unlinked; each is changed only by its own setter.
        /// </summary>
        private string readOneCountBgColor;
        public string ReadOneCountBgColor
        {
            get => readOneCountBgColor;
            set => Set(ref readOneCountBgColor, value);
        }

        private string readTwoCountBgColor;
        public string ReadTwoCountBgColor
        {
            get => readTwoCountBgColor;
            set => Set(ref readTwoCountBgColor, value);
        }

        private string readThreeCountBgColor;
        public string ReadThreeCountBgColor
        {
            get => readThreeCountBgColor;
            set => Set(ref readThreeCountBgColor, value);
        }

        /// <summary>
        /// Each show/unshow pair is two separate strings, so both can hold the same colour unless
        /// the caller sets them apart.
        /// </summary>
        private string showRectBgColor;
        public string ShowRectBgColor
        {
            get => showRectBgColor;
            set => Set(ref showRectBgColor, value);
        }

        private string unShowRectBgColor;
        public string UnShowRectBgColor
        {
            get => unShowRectBgColor;
            set => Set(ref unShowRectBgColor, value);
        }

        private string showTransBgColor;
        public string ShowTransBgColor
        {
            get => showTransBgColor;
            set => Set(ref showTransBgColor, value);
        }

        private string unShowTransBgColor;
        public string UnShowTransBgColor
        {
            get => unShowTransBgColor;
            set => Set(ref unShowTransBgColor, value);
        }
    }
}
