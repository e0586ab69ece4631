/*
 * A bindable background-music option. Each setter goes through Caliburn.Micro's Set, which stores
 * the value and raises PropertyChanged only when it differs from the current one.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 配乐选项
    /// </summary>
    public class ChineseCourseMusicInfoEx : PropertyChangedBase
    {
        private int musicId;
        public int MusicId
        {
            get => musicId;
            set => Set(ref musicId, value);
        }

        private string musicName;
        public string MusicName
        {
            get => musicName;
            set => Set(ref musicName, value);
        }

        private string musicUrl;
        public string MusicUrl
        {
            get => musicUrl;
            set => Set(ref musicUrl, value);
        }

        /// <summary>
        /// Selection is not exclusive here, so several options can have IsSelected true unless the
        /// caller clears the others.
        /// </summary>
        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set => Set(ref isSelected, value);
        }
    }
}
