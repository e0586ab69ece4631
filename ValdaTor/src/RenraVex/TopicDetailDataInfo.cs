/*
 * Bindable data for a question's detail: the correct answer and the user's answer, a correctness
 * flag, a border colour held as a string and a kind number, plus pinyin options and title
 * fragments, each kept both singly and as a list. All three classes derive from Caliburn.Micro's
 * PropertyChangedBase, and every property setter goes through Set, so a bound view updates when a
 * value is replaced. TopicDetailDataInfo contains the other two types, and none of them holds any
 * logic beyond storing values.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 主观题详情
    /// </summary>
    public class TopicDetailDataInfo : PropertyChangedBase
    {
        private string answer;
        public string Answer
        {
            get => answer;
            // Set stores the value and raises PropertyChanged only when it differs from the old
            // one, so assigning the same answer again does not notify the view.
            set => Set(ref answer, value);
        }

        private string myAnswer;
        public string MyAnswer
        {
            get => myAnswer;
            set => Set(ref myAnswer, value);
        }

        private string errorBorderLineColor;
        public string ErrorBorderLineColor
        {
            get => errorBorderLineColor;
            set => Set(ref errorBorderLineColor, value);
        }

        private bool isCorrect;
        public bool IsCorrect
        {
            get => isCorrect;
            set => Set(ref isCorrect, value);
        }

        private int kindType;
        public int KindType
        {
            get => kindType;
            set => Set(ref kindType, value);
        }

        private TopicPinYinInfo pinYinInfo;
        public TopicPinYinInfo PinYinInfo
        {
            get => pinYinInfo;
            set => Set(ref pinYinInfo, value);
        }

        /// <summary>
        /// Assigning a new collection raises PropertyChanged for PinYinList. Adding or removing
        /// items in the current one raises the BindableCollection's own change events instead.
        /// </summary>
        private BindableCollection<TopicPinYinInfo> pinYinList;
        public BindableCollection<TopicPinYinInfo> PinYinList
        {
            get => pinYinList;
            set => Set(ref pinYinList, value);
        }

        private TopicTitleInfo titleInfo;
        public TopicTitleInfo TitleInfo
        {
            get => titleInfo;
            set => Set(ref titleInfo, value);
        }

        /// <summary>
        /// The same rule applies as for PinYinList: replacing the list notifies through this
        /// property, and editing it notifies through the collection.
        /// </summary>
        private BindableCollection<TopicTitleInfo> titleList;
        public BindableCollection<TopicTitleInfo> TitleList
        {
            get => titleList;
            set => Set(ref titleList, value);
        }
    }

    /// <summary>
    /// 题目标题片段
    /// </summary>
    public class TopicTitleInfo : PropertyChangedBase
    {
        private string title;
        public string Title
        {
            get => title;
            set => Set(ref title, value);
        }

        private bool isTopic;
        public bool IsTopic
        {
            get => isTopic;
            set => Set(ref isTopic, value);
        }
    }

    /// <summary>
    /// 题目拼音选项
    /// </summary>
    public class TopicPinYinInfo : PropertyChangedBase
    {
        private string letter;
        public string Letter
        {
            get => letter;
            set => Set(ref letter, value);
        }

        private string pinYin;
        public string PinYin
        {
            get => pinYin;
            set => Set(ref pinYin, value);
        }

        private string pinYinMargin;
        public string PinYinMargin
        {
            get => pinYinMargin;
            set => Set(ref pinYinMargin, value);
        }

        private int detailIndex;
        public int DetailIndex
        {
            get => detailIndex;
            set => Set(ref detailIndex, value);
        }

        private int selectedOpacity;
        public int SelectedOpacity
        {
            get => selectedOpacity;
            set => Set(ref selectedOpacity, value);
        }
    }
}
