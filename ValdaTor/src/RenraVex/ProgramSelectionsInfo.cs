/*
 * Models one selectable episode range with its id, interval text, search page, selected,
 * downloaded and finished flags, and background and border color strings for the view.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 选集的实体
    /// </summary>
    public class ProgramSelectionsInfo : PropertyChangedBase
    {
        #region 属性成员
        private int id;
        /// <summary>
        /// 标识Id
        /// </summary>
        public int Id 
        {
            get { return id; }
            set { Set(ref id, value); }
        }

        private string intervals;
        /// <summary>
        /// 区间
        /// </summary>
        public string Intervals
        {
            get { return intervals; }
            // Intervals and SearchPage notify through NotifyOfPropertyChange rather than Set, so
            // they raise PropertyChanged on every assignment, even when the value is unchanged.
            // The other properties notify only on a change.
            set { intervals = value; NotifyOfPropertyChange(() => Intervals); }
        }

        /// <summary>
        /// SearchPage is the page number tied to this range; the class does not check it against
        /// Intervals, so both must be set together.
        /// </summary>
        private int searchPage;
        /// <summary>
        /// 搜索的Page
        /// </summary>
        public int SearchPage
        {
            get { return searchPage; }
            set { searchPage = value; NotifyOfPropertyChange(() => SearchPage); }
        }

        private bool isSelected;
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }

        private bool isDownload;
        /// <summary>
        /// 是否已经下载
        /// </summary>
        public bool IsDownload
        {
            get { return isDownload; }
            set { Set(ref isDownload, value); }
        }

        private bool isFinished;
        /// <summary>
        /// 是否已经完成
        /// </summary>
        public bool IsFinished
        {
            get { return isFinished; }
            set { Set(ref isFinished, value); }
        }

        /// <summary>
        /// BgColor and BorderColor are not derived from IsSelected or IsFinished, so code that
        /// changes one of those flags must also reset the colors.
        /// </summary>
        private string bgColor;
        /// <summary>
        /// 背景色
        /// </summary>
        public string BgColor
        {
            get { return bgColor; }
            set { Set(ref bgColor, value); }
        }        
        
        private string borderColor;
        /// <summary>
        /// 边框颜色
        /// </summary>
        public string BorderColor
        {
            get { return borderColor; }
            set { Set(ref borderColor, value); }
        }
        #endregion
    }
}
