/*
 * Loads a course's recite-book words from the content cache and splits them by mastery value (1
 * strange, 2 blur, 3 master) into three tab items with counted headers. Each tab item holds two
 * lists, one ordered by word and one by add date. The display index `scIndex` decides whether each
 * row shows the word, spelling and meaning. Sort and content switches rewrite those row flags
 * across all six lists. Audio playback is driven only through the bound `MediaPlayBytes`, `IsPlay`
 * and `IsStop` properties, which are reset before each new sound and on leaving the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValdaTor;
using Caliburn.Micro;
using RenraVex;
using System.Windows.Controls;
using QuaroDor;
using Serilog;
using ShaneControl.Common;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 背单词详细
    /// </summary>
  public  class ReciteBookWordManagerViewModel:ViewModelBase
    {
        /// <summary>
        /// Raw cache entries for the current course, filled by LoadWordMangerList; GetWordList
        /// filters and maps them, and stays null if the cache returned nothing.
        /// </summary>
        private List<ReciteWordBookCacheItemInfo> wbList;
        /// <summary>
        /// 内容显示切换索引 0全部展示 1全显示单词 2全显示释义
        /// </summary>
        private int scIndex = 0;

        /// <summary>
        /// 导航离开
        /// </summary>
        private bool isClose;
        /// <summary>
        /// 导航离开
        /// </summary>
        public bool IsClose
        {
            get { return isClose; }
            set
            {
                Set(ref isClose, value);
            }
        }
        /// <summary>
        /// 关闭媒体
        /// </summary>
        private bool isStop;
        /// <summary>
        /// 关闭媒体
        /// </summary>
        public bool IsStop
        {
            get { return isStop; }
            set { Set(ref isStop, value); }
        }
        /// <summary>
        /// 播放
        /// </summary>
        private bool isPlay;
        /// <summary>
        /// 播放
        /// </summary>
        public bool IsPlay
        {
            get { return isPlay; }
            set { Set(ref isPlay, value); }
        }

        /// <summary>
        /// 播放器资源
        /// </summary>
        private byte[] mediaPlayBytes;
        /// <summary>
        /// 播放器资源
        /// </summary>
        public byte[] MediaPlayBytes
        {
            get { return mediaPlayBytes; }
            set { Set(ref mediaPlayBytes, value); }
        }

        #region 绑定属性
        /// <summary>
        /// 行内单词显示图片地址
        /// </summary>
        private string wordContentIconUrl;
        /// <summary>
        /// 行内单词显示图片地址
        /// </summary>
        public string WordContentIconUrl
        {
            get { return wordContentIconUrl; }
            set { Set(ref wordContentIconUrl, value); }
        }

        /// <summary>
        /// 掌握单词
        /// </summary>
        private WordManagerItemInfo masterWordItem;
        /// <summary>
        /// 掌握单词
        /// </summary>
        public WordManagerItemInfo MasterWordItem
        {
            get { return masterWordItem; }
            set { Set(ref masterWordItem, value); }
        }
        /// <summary>
        /// 模糊单词
        /// </summary>
        private WordManagerItemInfo blurWordItem;
        /// <summary>
        /// 模糊单词
        /// </summary>
        public WordManagerItemInfo BlurWordItem
        {
            get { return blurWordItem; }
            set { Set(ref blurWordItem, value); }
        }
        /// <summary>
        /// 陌生单词
        /// </summary>
        private WordManagerItemInfo strangeWordItem;
        /// <summary>
        /// 陌生单词
        /// </summary>
        public WordManagerItemInfo StrangeWordItem
        {
            get { return strangeWordItem; }
            set { Set(ref strangeWordItem, value); }
        }


        /// <summary>
        /// 掌握Tab头部
        /// </summary>
        private string masterHeader;
        /// <summary>
        /// 掌握Tab头部
        /// </summary>
        public string MasterHeader
        {
            get { return masterHeader; }
            set { Set(ref masterHeader, value); }
        }
        /// <summary>
        /// 模糊Tab头部
        /// </summary>
        private string blurHeader;
        /// <summary>
        /// 模糊Tab头部
        /// </summary>
        public string BlurHeader
        {
            get { return blurHeader; }
            set { Set(ref blurHeader, value); }
        }

        /// <summary>
        /// 陌生Tab头部
        /// </summary>
        private string strangeHeader;
        /// <summary>
        /// 陌生Tab头部
        /// </summary>
        public string StrangeHeader
        {
            get { return strangeHeader; }
            set { Set(ref strangeHeader, value); }
        }

        /// <summary>
        /// 字母或日期排序索引 false 字母A-Z  true 日期升序
        /// </summary>
        private bool isDateSort;
        /// <summary>
        /// 字母或日期排序索引
        /// </summary>
        public bool IsDateSort
        {
            get { return isDateSort; }
            set { Set(ref isDateSort, value); }
        }
        #endregion
        /// <summary>
        /// 日期、字母 排序切换
        /// </summary>
        public void SortSwitchClick()
        {
            // Setting -1 makes the increment in ShowContentSwitchClick land on 0, so every sort
            // switch also resets rows to show word, spelling and meaning.
            scIndex = -1;
            IsDateSort = !IsDateSort;
            ShowContentSwitchClick();
            // These three items are dereferenced directly, so this relies on LoadWordMangerList
            // having created them during initialization.
            StrangeWordItem.IsShowDateList = !StrangeWordItem.IsShowDateList;
            BlurWordItem.IsShowDateList = !BlurWordItem.IsShowDateList;
            MasterWordItem.IsShowDateList = !MasterWordItem.IsShowDateList;
        }
        /// <summary>
        /// 单词、听写、释义展示切换
        /// </summary>
        public void ShowContentSwitchClick()
        {
            // Cycles 0 → 1 → 2 → 0; the icon follows it, e.g. 1 gives "/Images/wordshowe.png", 2
            // gives "wordshowz.png" and 0 gives "wordshowze.png", matching the image set in
            // OnInitialize.
            scIndex++;
            if (scIndex > 2)
            {
                scIndex = 0;
            }
            WordContentIconUrl = $"/Images/wordshow{(scIndex == 1 ? "e" : (scIndex == 2 ? "z" : "ze"))}.png";
            // Both the letter and date lists are updated because each holds its own row objects,
            // built by separate enumerations of GetWordList's deferred query.
            SetListContentShow(StrangeWordItem?.LetterWordList);
            SetListContentShow(StrangeWordItem?.DateWordList);
            SetListContentShow(BlurWordItem?.LetterWordList);
            SetListContentShow(BlurWordItem?.DateWordList);
            SetListContentShow(MasterWordItem?.LetterWordList);
            SetListContentShow(MasterWordItem?.DateWordList);
        }

        /// <summary>
        /// 音频播放
        /// </summary>
        /// <param name="info"></param>
        public async Task ImageSoundClick(ReciteWordBookItemInfo info)
        {
            if (info != null)
            {
                // Clears the current source first; the 50 ms await then lets bindings on these
                // properties receive the stopped, emptied state before the new bytes and play flag
                // are set. A null info does nothing.
                CloseMedia();
                await Task.Delay(50);
                MediaPlayBytes = info.WordVoice;
                IsStop = false;
                IsPlay = true;
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        protected override Task BackPageOperate()
        {
            // Stops any sound before signalling the view to close and handing navigation to the
            // base class.
            CloseMedia();
            IsClose = true;
            return base.BackPageOperate();
        }

        #region 内部 操作
        /// <summary>
        /// 初始化
        /// </summary>
        protected override Task OnInitialize()
        {
            // Starts on the all-visible image, in step with scIndex being 0.
            WordContentIconUrl = "/Images/wordshowze.png";
            return LoadWordMangerList();
        }

        /// <summary>
        /// 关闭媒体
        /// </summary>
        private void CloseMedia()
        {
            IsPlay = false;
            IsStop = true;
            MediaPlayBytes = null;
        }
        /// <summary>
        /// 设置列表 内容显示
        /// </summary>
        /// <param name="list"></param>
        private void SetListContentShow(BindableCollection<ReciteWordBookItemInfo> list)
        {
            if (list != null)
            {
                // Index 0 shows word, spelling and meaning. Index 1 shows the word only. Index 2
                // shows the meaning only.
                list.ForEach(p =>
                {
                    p.IsShowWord = scIndex != 2;
                    p.IsShowSpell = scIndex == 0;
                    p.IsShowMeaning = scIndex != 1;
                });
            }
        }
        /// <summary>
        /// 根据掌握度 获取列表
        /// </summary>
        /// <param name="mastery"></param>
        /// <returns></returns>
        private IEnumerable<ReciteWordBookItemInfo> GetWordList(int mastery)
        {
            // Deferred query: each enumeration (two OrderBy calls and a Count) builds fresh row
            // objects. It returns null when wbList is null. Dates are formatted as yyyy-MM-dd, so
            // sorting the strings is chronological. FirstLetter uses First(), which needs a
            // non-empty Word.
            return wbList?.Where(p => p.Mastery == mastery).Select(p => new ReciteWordBookItemInfo()
            {
                WordName = p.Word,
                WordSpell = p.Spell,
                WordDesc = p.Meaning,
                WordVoice = p.Voice,
                WordMastery = p.Mastery,
                WordAddDate = p.AddDate.UnixTimeToDataTime(false).ToString("yyyy-MM-dd"),
                IsShowWord = true,
                IsShowSpell = true,
                IsShowMeaning = true,
                FirstLetter = p.Word.ToUpper().First().ToString(),
            });
        }
        /// <summary>
        /// 加载单词数据
        /// </summary>
        private async Task LoadWordMangerList()
        {
            // The cache key is the course id followed by a fixed suffix, so each course reads its
            // own word list.
            var cacheKey = $"{AppConfigDataInfo.CourseId}ReciteWordBook";
            wbList = await this.GetContentInfo<List<ReciteWordBookCacheItemInfo>>(cacheKey);
            // Headers count by mastery, e.g. five entries with Mastery 1 give "陌生(5)"; a missing
            // list gives 0 in all three.
            StrangeHeader = $"陌生({wbList?.Count(p => p.Mastery == 1) ?? 0})";
            BlurHeader = $"模糊({wbList?.Count(p => p.Mastery == 2) ?? 0})";
            MasterHeader = $"掌握({wbList?.Count(p => p.Mastery == 3) ?? 0})";
            #region 陌生单词加载
            var wordDataList = GetWordList(1);
            // Items are created only when still null, so a later load refreshes the headers but
            // keeps the existing lists. With no data the lists stay null and IsExistsWordList is
            // false.
            if (StrangeWordItem == null)
            {
                StrangeWordItem = new WordManagerItemInfo()
                {
                    LetterWordList = wordDataList?.OrderBy(p => p.WordName).ToBindableCollection(),
                    DateWordList = wordDataList?.OrderBy(p => p.WordAddDate).ToBindableCollection(),
                    IsExistsWordList = wordDataList != null && wordDataList.Count() > 0
                };
            }
            #endregion
            #region 模糊单词加载
            // Same construction as the strange tab, for mastery value 2.
            var blurDataList = GetWordList(2);
            if (BlurWordItem == null)
            {
                BlurWordItem = new WordManagerItemInfo()
                {
                    LetterWordList = blurDataList?.OrderBy(p => p.WordName).ToBindableCollection(),
                    DateWordList = blurDataList?.OrderBy(p => p.WordAddDate).ToBindableCollection(),
                    IsExistsWordList = blurDataList != null && blurDataList.Count() > 0
                };
            }
            #endregion
            #region 掌握单词加载
            // Same construction again, for mastery value 3.
            var masterDataList = GetWordList(3);
            if (MasterWordItem == null)
            {
                MasterWordItem = new WordManagerItemInfo()
                {
                    LetterWordList = masterDataList?.OrderBy(p => p.WordName).ToBindableCollection(),
                    DateWordList = masterDataList?.OrderBy(p => p.WordAddDate).ToBindableCollection(),
                    IsExistsWordList = masterDataList != null && masterDataList.Count() > 0
                };
            }
            #endregion
        }
        #endregion
    }
}
