/*
 * Holds a tab header's title and margin, both notifying through Set. The margin is a string rather
 * than a Thickness, so its format is not checked here.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 选项卡标题
    /// </summary>
    public class HeaderInfo : PropertyChangedBase
    {
        private string title;
        public string Title
        {
            get => title;
            set => Set(ref title, value);
        }

        private string titleMargin;
        public string TitleMargin
        {
            get => titleMargin;
            set => Set(ref titleMargin, value);
        }
    }
}
