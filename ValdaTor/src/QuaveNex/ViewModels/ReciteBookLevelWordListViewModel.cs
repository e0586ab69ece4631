/*
 * Shows the words of one recite level and opens that level's test and ranking. OnInitialize loads
 * the words for LevelId from the local course database, so LevelId must be set before the view
 * model is initialized. Audio is driven only through the bindable MediaPlayBytes, IsPlay and
 * IsStop values: ImageSoundClick loads a word's UK voice and starts it, and CloseMedia resets all
 * three before any new sound and when leaving the page. StartTest and SearchRankList each open a
 * new window seeded with this level's identifiers.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 单词背诵课程关卡单词列表视图模型类
    /// </summary>
    public class ReciteBookLevelWordListViewModel : ViewModelBase
    {
        /// <summary>
        /// 是否显示排行
        /// </summary>
        private bool isShowRank;
        /// <summary>
        /// 是否关闭
        /// </summary>
        private bool isClose;
        /// <summary>
        /// 是否停止播放
        /// </summary>
        private bool isStop;
        /// <summary>
        /// 是否播放
        /// </summary>
        private bool isPlay;
        /// <summary>
        /// 用于读音媒体播放的二进制流
        /// </summary>
        private byte[] mediaPlayBytes;
        /// <summary>
        /// 词汇集合列表
        /// </summary>
        BindableCollection<CourseWordsItemInfo> wordList;
        /// <summary>
        /// 课程关卡ID
        /// </summary>
        private int levelId;

        /// <summary>
        /// 课程单元标识
        /// </summary>
        public int UnitId { get; set; }
        /// <summary>
        /// 课程小节标识
        /// </summary>
        public int SectionId { get; set; }
        /// <summary>
        /// 是否复习小节
        /// </summary>
        public bool IsReviewLevel { get; set; }
        /// <summary>
        /// 是否已过测试关卡
        /// </summary>
        public bool IsPassLevel { get; set; }

        /// <summary>
        /// 是否显示排行
        /// </summary>
        public bool IsShowRank
        {
            get { return isShowRank; }
            set { Set(ref isShowRank, value); }
        }

        /// <summary>
        /// 是否关闭
        /// </summary>
        public bool IsClose
        {
            get { return isClose; }
            set { Set(ref isClose, value); }
        }

        /// <summary>
        /// 是否停止
        /// </summary>
        public bool IsStop
        {
            get { return isStop; }
            set { Set(ref isStop, value); }
        }

        /// <summary>
        /// 是否播放
        /// </summary>
        public bool IsPlay
        {
            get { return isPlay; }
            set { Set(ref isPlay, value); }
        }

        /// <summary>
        /// 用于读音媒体播放的二进制流
        /// </summary>
        public byte[] MediaPlayBytes
        {
            get { return mediaPlayBytes; }
            set { Set(ref mediaPlayBytes, value); }
        }

        /// <summary>
        /// 词汇集合列表
        /// </summary>
        public BindableCollection<CourseWordsItemInfo> WordList
        {
            get { return wordList; }
            set { Set(ref wordList, value); }
        }

        /// <summary>
        /// 课程关卡ID
        /// </summary>
        public int LevelId
        {
            get { return levelId; }
            set { Set(ref levelId, value); }
        }

        /// <summary>
        /// 开始综合测试
        /// </summary>
        /// <returns></returns>
        public async Task StartTest()
        {
            // The test needs a microphone; without one the user is notified and no window opens.
            if (!MediaOperate.OperateInstance.CheckIsExistsMicrophone())
            {
                NotifyInfo("请插入麦克风");
                return;
            }
            // The unit, section, review and pass values are passed through unchanged, so they must
            // be set on this view model beforehand. The null-conditional width check yields false
            // when no window is found, so the test then opens unmaximized.
            await NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = new ReciteWordDetailViewModel
                {
                    LevelId = levelId,
                    UnitId = UnitId,
                    SectionId = SectionId,
                    IsReviewLevel = IsReviewLevel,
                    IsPassLevel = IsPassLevel,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView)?.ActualWidth > 920
            });
        }

        /// <summary>
        /// 查看排行榜
        /// </summary>
        /// <returns></returns>
        public async Task SearchRankList()
        {
            // The ranking is looked up by LevelId with RankType 1 and opens maximized when the
            // current window is wider than 920.
            await NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = new RankViewModel
                {
                    SearchId = LevelId,
                    Title = "单词背诵排行榜",
                    RankType = 1,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            });
        }

        /// <summary>
        /// 图片音频按钮被单击
        /// </summary>
        /// <param name="info">词汇信息</param>
        public void ImageSoundClick(CourseWordsItemInfo info)
        {
            // A null word is ignored.
            if (info != null)
            {
                //停止播放内容音频
                CloseMedia();
                //读取音频资源并播放
                MediaPlayBytes = info.UKVoice;
                // The previous sound has already been stopped and its bytes cleared, so the new
                // bytes are in place before IsPlay turns true. Only UKVoice is played here.
                IsStop = false;
                IsPlay = true;
            }
        }

        /// <summary>
        /// 选中词汇信息
        /// </summary>
        /// <param name="info">词汇信息</param>
        public void SelectedWordInfo(CourseWordsItemInfo info)
        {
        }

        /// <summary>
        /// 返回上一页操作
        /// </summary>
        /// <returns></returns>
        protected override async Task BackPageOperate()
        {
            //停止音频播放
            CloseMedia();
            // Audio state is cleared before IsClose is raised and the base back-navigation runs.
            IsClose = true;
            await base.BackPageOperate();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // The word list is loaded with the "加载中" loading text passed to
            // LoadingDataOperateInfo.
            return LoadingDataOperateInfo(LoadLevelWordList(), "加载中");
        }

        /// <summary>
        /// 停止媒体播放
        /// </summary>
        private void CloseMedia()
        {
            // IsPlay is cleared before IsStop is set, and the bytes are dropped last, so nothing
            // is left to replay.
            IsPlay = false;
            IsStop = true;
            MediaPlayBytes = null;
        }

        /// <summary>
        /// 加载关卡词汇列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadLevelWordList()
        {
            // Only rows whose LevelId matches this level are read, and they come from the local
            // course database rather than the service.
            var list= await RaldaVel.CourseDBContext.Instance.GetEntityListByWhere<RenraVex.Tables.CourseWordsTable>(p => p.LevelId == LevelId);
            // Rows with a higher IsBlack value come first, so entries with IsBlack 1 are listed
            // before those with 0, and a null query result leaves WordList null. ShortMeaning is
            // stored encrypted and is decrypted per row with the app's configured password and IV,
            // while the other fields are copied as read. IsBlack becomes true only for the value
            // 1.
            WordList = list?.OrderByDescending(p=>p.IsBlack).Select(p => new CourseWordsItemInfo()
            {
                Word = p.Word,
                ShortMeaning = QuaroDor.Common.DecryptString(RenraVex.AppConfigDataInfo.DataDecryptPassword, RenraVex.AppConfigDataInfo.DataDecryptIvSign, p.ShortMeaning, true, true),
                UKPronunciation = p.UKPronunciation,
                USPronunciation = p.USPronunciation,
                UKVoice = p.UKVoice,
                USVoice = p.USVoice,
                EnContent = p.EnContent,
                CnContent = p.CnContent,
                IsBlack=p.IsBlack==1
            }).ToBindableCollection();
        }
    }
}
