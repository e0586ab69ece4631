/*
 * Backs a word-recitation page. On initialization it reads the course units and words from the
 * course database and groups the words into units in UnitList. Selecting a unit fills WordList and
 * a dictation order, which is either a saved list or a shuffled copy. Audio is driven through the
 * IsPlay, IsStop and MediaPlayBytes properties, which CloseMedia resets. The back action first
 * closes the word-study panel, then the dictation panel, and only then stops audio and closes the
 * page.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using RenraVex;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Linq.Expressions;
using System.IO;

namespace QuaveNex.ViewModels
{
    public class ReciteBookWordTableViewModel : ViewModelBase
    {
        private bool isShowQuitPrompt;
        private bool isShowWordsDictate;
        private BindableCollection<CourseWordsItemInfo> wordDictateList;
        private int selectedWordsIndex = -1;
        private bool isSwitch;
        private bool isShowWordsPlay;
        private BindableCollection<CourseWordsItemInfo> wordList;
        private int selectedUnitIndex;
        private BindableCollection<CourseWordUnitInfo> unitList;
        private bool isClose;
        /// <summary>
        /// 是否停止播放背单词音频
        /// </summary>
        private bool isStop;
        /// <summary>
        /// 是否播放背单词音频
        /// </summary>
        private bool isPlay;
        /// <summary>
        /// 背单词音频流
        /// </summary>
        private byte[] mediaPlayBytes;
        /// <summary>
        /// 是否开通课程背单词
        /// </summary>
        public bool IsEnableReciteWord { get; set; }
        /// <summary>
        /// 单词单元Id 用来设置背单词时要跳转到单词的第几个
        /// </summary>
        public int WordUnitId { get; set; }
        /// <summary>
        /// 是否显示退出提示
        /// </summary>
        public bool IsShowQuitPrompt { get => isShowQuitPrompt; set => Set(ref isShowQuitPrompt, value); }
        /// <summary>
        /// 显示单词听写
        /// </summary>
        public bool IsShowWordsDictate { get => isShowWordsDictate; set => Set(ref isShowWordsDictate, value); }
        /// <summary>
        /// 单词听写列表
        /// </summary>
        public BindableCollection<CourseWordsItemInfo> WordDictateList { get => wordDictateList; set => Set(ref wordDictateList, value); }
        /// <summary>
        /// 单词听写切换按钮
        /// </summary>
        public bool IsSwitch { get => isSwitch; set => Set(ref isSwitch, value); }
        /// <summary>
        /// 当前选中的单词下标
        /// </summary>
        public int SelectedWordsIndex { get => selectedWordsIndex; set => Set(ref selectedWordsIndex, value); }
        /// <summary>
        /// 显示单词学习界面
        /// </summary>
        public bool IsShowWordsPlay { get => isShowWordsPlay; set => Set(ref isShowWordsPlay, value); }
        /// <summary>
        /// 课程单词列表
        /// </summary>
        public BindableCollection<CourseWordsItemInfo> WordList { get => wordList; set => Set(ref wordList, value); }
        /// <summary>
        /// 单词单元当前选中的下标
        /// </summary>
        public int SelectedUnitIndex { get => selectedUnitIndex; set => Set(ref selectedUnitIndex, value); }
        /// <summary>
        /// 单词单元列表
        /// </summary>
        public BindableCollection<CourseWordUnitInfo> UnitList { get => unitList; set => Set(ref unitList, value); }
        /// <summary>
        /// 退出背单词
        /// </summary>
        public bool IsClose { get => isClose; set => Set(ref isClose, value); }
        /// <summary>
        /// 停止播放背单词音频
        /// </summary>
        public bool IsStop { get => isStop; set => Set(ref isStop, value); }
        /// <summary>
        /// 是否播放背单词音频
        /// </summary>
        public bool IsPlay { get => isPlay; set => Set(ref isPlay, value); }
        /// <summary>
        /// 背单词音频流
        /// </summary>
        public byte[] MediaPlayBytes { get => mediaPlayBytes; set => Set(ref mediaPlayBytes, value); }

        /// <summary>
        /// 听写完成
        /// </summary>
        public void DictateFinished()
        {
            // Marks the unit at SelectedUnitIndex as practiced, so UnitList must be loaded and the
            // index must be a valid position; at -1 the collection indexer throws.
            UnitList[SelectedUnitIndex].IsPraciteFinish = true;
        }
        /// <summary>
        /// 单词听写激活
        /// </summary>
        public void WordDictateClick()
        {
            IsShowWordsDictate = true;
        }
        /// <summary>
        /// 单词学习激活
        /// </summary>
        public void WordPlayClick()
        {
            // Needs at least one word in WordList, because index 0 is read before SelectedWordInfo
            // checks the count.
            SelectedWordInfo(WordList[0]);
        }
        /// <summary>
        /// 播放该单词声音
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task ImageSoundClick(CourseWordsItemInfo info)
        {
            if (info != null)
            {
                // A null info is ignored, so no flags or audio change for it.
                info.IsPlayWord = true;
                // Stopping and clearing the bytes first, then waiting 50 ms before setting the new
                // bytes, gives the bound player a stopped state before each new play, even when
                // the same word's audio is requested twice.
                CloseMedia();
                await Task.Delay(50);
                // Only the UK voice is played here; USVoice is loaded but not used by this method.
                MediaPlayBytes = info.UKVoice;
                IsStop = false;
                IsPlay = true;
            }
        }
        /// <summary>
        /// 设置单词学习界面当前选中的单词信息
        /// </summary>
        /// <param name="info"></param>
        public void SelectedWordInfo(CourseWordsItemInfo info)
        {
            if (WordList?.Count > 0 && info != null)
            {
                IsShowWordsPlay = true;
                // Resetting to -1 first makes the assignment below a change even when the word
                // already selected is chosen again.
                SelectedWordsIndex = -1;
                // Words are matched by their text, so when two entries share the same word, the
                // first one is selected.
                SelectedWordsIndex = WordList.FindIndex(p => p.Word == info.Word);
            }
        }
        /// <summary>
        /// 改变单词单元
        /// </summary>
        /// <returns></returns>
        public async Task SelectedUnitInfo()
        {
            // -1 means no unit is selected, and in that case WordList and the dictation list are
            // left unchanged.
            if (SelectedUnitIndex > -1)
            {
                // CourseId of a unit holds the UnitId group key set in LoadUnitInfoList, so
                // WordUnitId is a unit id.
                WordUnitId = UnitList[SelectedUnitIndex].CourseId;
                WordList = UnitList[SelectedUnitIndex].WordsList;
                // The course id and unit id are joined with no separator, e.g. course 12 and unit
                // 3 give "DictateWord_123".
                string key = $"DictateWord_{AppConfigDataInfo.CourseId}{WordUnitId}";
                var dictateList = await GetContentInfo<List<CourseWordsItemInfo>>(key);
                if (!(dictateList?.Count > 0))
                {
                    // When no saved list exists or it is empty, sorting by a fresh Guid per word
                    // gives a random dictation order for this selection.
                    dictateList = WordList.OrderBy(p => Guid.NewGuid()).Select(p => p).ToList();
                }
                WordDictateList = dictateList?.ToBindableCollection();
            }
        }


        /// <summary>
        /// 定义页面退出时的方法操作
        /// </summary>
        /// <returns></returns>
        protected override Task BackPageOperate()
        {
            // Each back press closes only the innermost open panel and returns early, so
            // base.BackPageOperate runs only when neither panel is shown.
            if (IsShowWordsPlay)
            {
                IsShowWordsPlay = false;
                return Task.Delay(1);
            }
            if (IsShowWordsDictate)
            {
                IsShowWordsDictate = false;
                return Task.Delay(1);
            }
            CloseMedia();
            IsClose = true;
            return base.BackPageOperate();
        }

        /// <summary>
        /// 加载页面数据
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // Runs the unit load through the base loading helper with a loading caption.
            return LoadingDataOperateInfo(LoadUnitInfoList(), "加载中");
        }

        private void CloseMedia()
        {
            // IsPlay is cleared before IsStop is set and the bytes are dropped, so a bound player
            // sees playback off before it sees the stop request.
            IsPlay = false;
            IsStop = true;
            MediaPlayBytes = null;
        }

        private async Task LoadUnitInfoList()
        {
            // Creates the WordTable folder under the spoken-test record path if it is missing, so
            // each word's RecordPath below points into an existing folder.
            string path = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), @"WordTable");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            var uList = await DBExtension.GetAllEntity<CourseUnitTable>(CourseDBContext.Instance);
            var wList = await DBExtension.GetAllEntity<CourseWordsTable>(CourseDBContext.Instance);
            if (IsEnableReciteWord)
            {
                // With recitation enabled, the inner join keeps only words whose SectionId matches
                // a section of Type 0, and drops words without such a section.
                var sectionList = await DBExtension.GetEntityListByWhere<CourseWordsSectionTable>(CourseDBContext.Instance, p => p.Type == 0);
                wList = wList.Join(sectionList, w => w.SectionId, ws => ws.Id, (w, ws) => w);
            }
            // Each UnitId group becomes one unit, and its name comes from the unit row with the
            // same Id (null if there is none, and SingleOrDefault throws if there are several).
            // Words with IsBlack 1 are sorted first, and ShortMeaning is decrypted. For the word
            // "apple", RecordPath is the folder plus "\apple" and the record check looks for
            // "apple.wav" there. The word is trimmed for display but not for these paths. If wList
            // is null, UnitList becomes null.
            UnitList = wList?.GroupBy(p => p.UnitId)
                .Select(p => new CourseWordUnitInfo { CourseId = p.Key, CourseName = uList?.SingleOrDefault(u => p.Key == u.Id)?.CourseName, WordsList = p.OrderByDescending(w => w.IsBlack).Select(w => new CourseWordsItemInfo { Word = w.Word.Trim(), ShortMeaning = AppConfigDataInfo.DataDecryptPassword.DecryptString(AppConfigDataInfo.DataDecryptIvSign, w.ShortMeaning), UKPronunciation = w.UKPronunciation, USPronunciation = w.USPronunciation, UKVoice = w.UKVoice, USVoice = w.USVoice, EnContent = w.EnContent, CnContent = w.CnContent, IsBlack = w.IsBlack == 1, RecordPath = (path + "\\" + w.Word), IsExistsRecord = File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path + "\\" + w.Word + ".wav")) }).ToBindableCollection() })
                .ToBindableCollection();
        }
    }
}
