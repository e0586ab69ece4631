using QuaroDor;
using ValdaTor;
using RenraVex;
using RenraVex.Tables;
using QuaveNex.ViewModels;
using Serilog;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Unosquare.FFME.Common;
using ShaneControl.Controls;
using Caliburn.Micro;
using RalriRel;
using System.Windows.Threading;
using Windows.UI.Xaml.Media;
using Path = System.IO.Path;

namespace QuaveNex.Views
{
    /// <summary>
    /// ClickReadControl.xaml 的交互逻辑
    /// </summary>
    public partial class ClickReadControl : UserControl
    {
        #region Field

        ViewModelBase vm;
        Canvas canvasSenInfo;
        ClickReadLocationInfo lInfo;
        ClickReadLocationInfo switchInfo;
        MediaInputStream inputStream;
        int currentIndex = -1;
        int reStart = -1;
        int reEnd = -1;
        int reCurrent = -1;

        List<(int unitId, byte[] source)> audioList;
        List<(int start, int sentenceId)> nodeList;
        List<(int, int, int, int)> audioNodeList;
        (int, int) currentSentence;
        int continueCurrent = -1;
        int courseSaleType = -1;
        List<FollowReadTestLogInfo> logList;
        int bookId;
        double originalImgWidth;
        double originalImgHeight;
        int currentUnitId;

        int count;
        bool isReread, isStartReread, isContinue;
        bool isPayRen = false, isCanNextPage = true;
        // 跟读评测
        bool isReview, isEnableReview, isConFollRead;
        DateTime readTime;
        bool isPlayRec;
        DispatcherTimer clickTimer;
        bool isPausing;

        #endregion Field

        #region DependencyProperty

        public static readonly DependencyProperty ItemsSourceProperty =
                                        DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(ClickReadControl), new PropertyMetadata(null, OnItemsSourceChanged));
        public static readonly DependencyProperty SelectedPageIndexProperty =
                                        DependencyProperty.Register(nameof(SelectedPageIndex), typeof(int), typeof(ClickReadControl), new PropertyMetadata(-1));
        public static readonly DependencyProperty IsShowTranslateProperty =
                                        DependencyProperty.Register(nameof(IsShowTranslate), typeof(bool), typeof(ClickReadControl), new PropertyMetadata(true, OnIsShowTranslateChanged));
        public static readonly DependencyProperty IsShowRectBorderProperty =
                                        DependencyProperty.Register(nameof(IsShowRectBorder), typeof(bool), typeof(ClickReadControl), new PropertyMetadata(false, OnIsShowRectBorderChanged));
        public static readonly DependencyProperty ReadSpeedProperty =
                                        DependencyProperty.Register(nameof(ReadSpeed), typeof(int), typeof(ClickReadControl), new PropertyMetadata(1, OnReadSpeedChanged));
        public static readonly DependencyProperty ReadIntervalProperty =
                                        DependencyProperty.Register(nameof(ReadInterval), typeof(int), typeof(ClickReadControl), new PropertyMetadata(0));
        public static readonly DependencyProperty ReadCountProperty =
                                        DependencyProperty.Register(nameof(ReadCount), typeof(int), typeof(ClickReadControl), new PropertyMetadata(1));
        public static readonly DependencyProperty PageItemInfoProperty =
                                        DependencyProperty.RegisterAttached(nameof(PageItemInfoProperty).Replace("Property", ""), typeof(CoursePageItemInfo),
                                        typeof(ClickReadControl), new PropertyMetadata(null, OnPageItemInfoChanged));
        public static readonly DependencyProperty TextWordProperty =
                                        DependencyProperty.RegisterAttached(nameof(TextWordProperty).Replace("Property", ""), typeof(IEnumerable<FollowReadWordInfo>),
                                        typeof(ClickReadControl), new PropertyMetadata(null, OnTextWordChanged));

        #region ItemsSource
        public object ItemsSource
        {
            get { return (object)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion ItemsSource

        #region SelectedPageIndex
        public int SelectedPageIndex
        {
            get { return (int)GetValue(SelectedPageIndexProperty); }
            set { SetValue(SelectedPageIndexProperty, value); }
        }
        #endregion SelectedPageIndex

        #region IsShowTranslate
        public bool IsShowTranslate
        {
            get { return (bool)GetValue(IsShowTranslateProperty); }
            set { SetValue(IsShowTranslateProperty, value); }
        }
        #endregion IsShowTranslate

        #region IsShowRectBorder
        public bool IsShowRectBorder
        {
            get { return (bool)GetValue(IsShowRectBorderProperty); }
            set { SetValue(IsShowRectBorderProperty, value); }
        }
        #endregion IsShowRectBorder

        #region ReadSpeed
        public int ReadSpeed
        {
            get { return (int)GetValue(ReadSpeedProperty); }
            set { SetValue(ReadSpeedProperty, value); }
        }
        #endregion ReadSpeed

        #region ReadInterval
        public int ReadInterval
        {
            get { return (int)GetValue(ReadIntervalProperty); }
            set { SetValue(ReadIntervalProperty, value); }
        }
        #endregion ReadInterval

        #region ReadCount
        public int ReadCount
        {
            get { return (int)GetValue(ReadCountProperty); }
            set { SetValue(ReadCountProperty, value); }
        }
        #endregion ReadCount

        #region TextWord
        public static IEnumerable<FollowReadWordInfo> GetTextWord(DependencyObject obj)
        {
            return (IEnumerable<FollowReadWordInfo>)obj.GetValue(TextWordProperty);
        }

        public static void SetTextWord(DependencyObject obj, IEnumerable<FollowReadWordInfo> value)
        {
            obj.SetValue(TextWordProperty, value);
        }
        #endregion TextWord

        #region PageItemInfo
        public static CoursePageItemInfo GetPageItemInfo(DependencyObject obj)
        {
            return (CoursePageItemInfo)obj.GetValue(PageItemInfoProperty);
        }

        public static void SetPageItemInfo(DependencyObject obj, CoursePageItemInfo value)
        {
            obj.SetValue(PageItemInfoProperty, value);
        }
        #endregion PageItemInfo

        private static void OnTextWordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtb = (d as TextBlock);
            // The first word and tokens that are not English letters get no leading space, so
            // punctuation stays attached to the preceding word.
            if (e.NewValue is IEnumerable<FollowReadWordInfo> newValue && newValue != null && newValue.Count() > 0)
            {
                txtb.Inlines?.Clear();
                for (int i = 0; i < newValue.Count(); i++)
                {
                    var inline = txtb.Inlines;
                    inline.Add(new Run()
                    {
                        Text = (i == 0 || !newValue.ElementAt(i).Word.ValidateEnglishLetter() ? "" : " ") + newValue.ElementAt(i).Word,
                        Foreground = new SolidColorBrush(newValue.ElementAt(i).WordForeground.StringToHexStringToColor())
                    });
                }
            }
        }

        private static void OnPageItemInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((d as Canvas) is Canvas canvas && e.NewValue is CoursePageItemInfo newValue && newValue != null)
            {
                if (canvas.GetParentByType<UserControl>("ucRoot") is ClickReadControl sc)
                {
                    sc.SetImageInfo(newValue.ImageInfo, canvas);
                    sc.SetLocationInfo(newValue.Location, canvas);
                }
            }
        }
        #endregion DependencyProperty

        #region Construct
        public ClickReadControl()
        {
            InitializeComponent();
            gdRoot.Loaded += OnClickReadControlLoaded;
        }
        #endregion Construct

        #region Event

        #region DependencyProperty Trigger
        private static void OnReadSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ClickReadControl sc = d as ClickReadControl;
            int newValue = (int)e.NewValue;
            // Speed levels map 2 to 1.5x, 0 to 0.5x, and everything else to 1x. This is the same
            // mapping used in SetPlaySource.
            sc.media.SpeedRatio = newValue == 2 ? 1.5 : newValue == 0 ? 0.5 : 1;
        }

        private static void OnIsShowRectBorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ClickReadControl sc = d as ClickReadControl;
            if (sc.fvList.SelectedItem != null)
            {
                int? index = (sc.fvList.SelectedItem as CoursePageItemInfo)?.BookPage;
                // Only the rectangles on the visible page change. Other pages pick up the current
                // setting when their canvas is rebuilt.
                Canvas canvas = sc.fvList.GetLogicalChildrenByType<Canvas>()?.FirstOrDefault(p => (p.DataContext as CoursePageItemInfo).BookPage == index);
                if (canvas != null)
                {
                    foreach (var item in canvas.Children)
                    {
                        var rect = item as Rectangle;
                        if (rect != null)
                        {
                            rect.StrokeThickness = (bool)e.NewValue ? 1d : 0d;
                        }
                    }
                }
            }
        }

        private static void OnIsShowTranslateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ClickReadControl sc = d as ClickReadControl;
            if (sc.fvList.SelectedItem != null)
            {
                sc.bdPrompt.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static async void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctol = d as ClickReadControl;
            if (e.NewValue is IEnumerable<CoursePageItemInfo> newValue && newValue != null && newValue.Count() > 0)
            {
                ctol.nodeList = new List<(int start, int sentenceId)>();
                newValue.ForEach(p => ctol.nodeList.AddRange(p.SentenceList.Select(q => (q.bookPage, q.sentenceId))));
                // nodeList is ordered by sentence id across all pages. SetContinuePlaySwitch
                // advances continuous reading by taking the next entry.
                ctol.nodeList = ctol.nodeList.OrderBy(p => p.sentenceId).ToList();

                ctol.fvList.ItemsSource = newValue.ToBindableCollection();
                ctol.fvList.UpdateLayout();
                ctol.fvList.SelectedIndex = -1;
                if (ctol.SelectedPageIndex > -1)
                {
                    // The short delay gives the carousel time to build its item containers before
                    // the saved page is selected.
                    await Task.Delay(200);
                    ctol.fvList.SelectedIndex = ctol.SelectedPageIndex;
                }
                else
                {
                    // With no saved page, the first page is selected so the toolbar state and side
                    // panels are still initialised.
                    ctol.fvList.SelectedIndex = 0;
                }
            }
            else
            {
                ctol.fvList.ItemsSource = null;
            }
        }
        #endregion DependencyProperty Trigger

        #region EventHandler
        private void PromptCloseClicked(object sender, RoutedEventArgs e)
        {
            scdPrompt.Visibility = Visibility.Collapsed;
        }

        private async void PromptOkClicked(object sender, RoutedEventArgs e)
        {
            await CloseMedia();
            object obj = fvList.SelectedItem;
            if (obj is CoursePageItemInfo content)
            {
                // The prefix matches every per-sentence key of this page, since those keys are
                // built as "clickread{book}_{page}_{sentenceId}".
                string key = $"clickread{content.BookId}_{content.BookPage}";
                var caches = await RaldaVel.UserDBContext.Instance.GetEntityListByWhere<UserDataCacheTable>(p => p.CacheName.StartsWith(key + "_"));
                if (caches != null && caches.Count() > 0)
                {
                    foreach (var cache in caches)
                    {
                        //清除缓存及删除录音
                        await RaldaVel.UserDBContext.Instance.DeleteEntity(cache);
                        string filePath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "ClickRead", cache.CacheName + ".wav");
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                }
                // The page is reloaded so that cleared sentences show as unrecorded.
                await SetFollowReadContentList(content.SentenceList.Select(p => p.sentenceId).OrderBy(p => p));
            }
            PromptCloseClicked(sender, e);
        }

        private async void NextPageClick(object sender, RoutedEventArgs e)
        {
            if (isCanNextPage == false)
            {
                vm?.NotifyInfo("慢点哦，本页还没有跟读");
                return;
            }

            // A one-second timer re-enables the next-page button, so repeated taps are ignored
            // instead of switching pages concurrently.
            clickTimer = CommonHelper.CreateTimeKeeping(() => //定时器实现避免用户频繁点击报错
            {
                isCanNextPage = true;
                clickTimer?.Stop();
                clickTimer = null;
            }, 1, false);

            if (fvList.SelectedIndex <= fvList.Items.Count - 1)
            {
                var item = fvList.SelectedItem as CoursePageItemInfo;
                // Pages after 5 are locked for paid courses when the user is not a VIP.
                if (courseSaleType > -1 && //具有销售体系
                    courseSaleType == 1 && //不免费
                    item?.BookPage > 5 && //不是第一课
                    !AppConfigDataInfo.UserIsVIP)//不是VIP
                {
                    BackButtonClick(btnBack, null);
                    await vm?.EventAggregator.PublishOnUIThreadAsync(new TextBookMessageTran() { IsWantVIPPrompt = true });
                    return;
                }

                //跟读评测时跳转下一个可跟读页
                var list = fvList.ItemsSource as BindableCollection<CoursePageItemInfo>;
                // The skip offsets the index. For example, with page 2 selected and the next
                // follow-read page found at skipped index 1, the new index is 2 + 1 + 1 = 4.
                var rlist = list.Skip(fvList.SelectedIndex + 1);
                int index = rlist.FindIndex(p => p.IsCanFollowRead);
                if (index > -1)
                {
                    await UploadSentenceScoreInfo();
                    readTime = DateTime.Now;
                    fvList.SelectedIndex = fvList.SelectedIndex + 1 + index;
                }
                else
                {
                    vm?.NotifyInfo("已无跟读页");
                }
            }
            isCanNextPage = false;
        }

        private void ReReviewClick(object sender, RoutedEventArgs e)
        {
            scdPrompt.Visibility = Visibility.Visible;
        }

        private async void RecordReviewControlPlayRecordVoicing(object sender, SolnoroBaseEventArgs e)
        {
            await CloseMedia();
            if ((sender as RecordReviewControl).DataContext is FollowReadSentenceInfo cS &&
                cS != null)
            {
                //再次点击是停止当前播放录音
                if (isPlayRec == true)
                {
                    isPlayRec = false;
                    cS.IsPlayRecordFinished = true;
                    // Setting true then false raises two change notifications, which the record
                    // control treats as a one-shot signal. The same pattern is used for
                    // IsAbortRecord and in SetSelectedItemInfo.
                    cS.IsPlayRecordFinished = false;
                }
                else
                {
                    string newPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cS.RecordPath + ".wav");//评测的录音
                    if (!string.IsNullOrEmpty(newPath))
                    {
                        isPlayRec = true;
                        media.MediaEnded -= MediaPlayerEndReached;
                        media.MediaEnded += MediaPlayerEndReached;
                        await media.Open(new System.Uri(newPath, UriKind.RelativeOrAbsolute));
                        await media.Play();
                    }
                }
            }
        }

        private async void RecordReviewControlRecordCompleted(object sender, EventArgs e)
        {
            var info = (sender as RecordReviewControl).DataContext;
            if (info is FollowReadSentenceInfo cS && cS != null)
            {
                cS.IsStartRecord = false;
                vm.LoadingOperate("计算分值中");
                var res = await QuaroDor.ReviewInfo.ReviewManager.ReviewDataResult(QuaroDor.ReviewInfo.ReviewType.ZhEn, AppConfigDataInfo.ReviewEngine,
                    AppConfigDataInfo.UserId.ToString(), cS.SentenceEn, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cS.RecordPath + ".wav"));
                await vm.SaveContentInfo(res, cS.Recordkey);
                vm.LoadingOperate("");
                cS.SentenceScore = (int)(res?.ResultInfo?.TotalScore ?? 0);
                // A sentence passes at 60 or above. This is the same threshold used when loading
                // saved results.
                cS.IsPassScore = cS.SentenceScore >= 60;
                cS.PassStrColor = cS.SentenceScore >= 60 ? "#FF0BA95C" : "#FFFF0000";
                cS.IsEnablePlayRecord = true;
                cS.SentenceWordList = null;
                cS.SentenceWordList = SentenceWordScore(cS.SentenceEn, res?.ResultInfo?.WordList, true)?.ToBindableCollection();
                //提前评测某句关闭状态
                cS.IsStartRecord = false;
                SetSentenceProgress(lvSenList.ItemsSource as BindableCollection<FollowReadSentenceInfo>);
                if (isConFollRead)
                {
                    if (lvSenList.SelectedIndex < lvSenList.Items.Count - 1)
                    {
                        // Auto-advance after recording never moves past the last sentence.
                        lvSenList.SelectedIndex = lvSenList.SelectedIndex = lvSenList.SelectedIndex + 1;
                    }
                }
            }
        }

        private async void RecordReviewControlRecording(object sender, EventArgs e)
        {
            await CloseMedia();
            if (!Common.CheckNetWorkConnection())
            {
                vm?.NotifyInfo("请连接网络在进行评测");
                return;
            }
            if ((sender as RecordReviewControl).DataContext is FollowReadSentenceInfo cS && cS != null)
            {
                cS.IsStartRecord = true;
            }
        }

        private void RecordReviewControlPlayVoicing(object sender, SolnoroBaseEventArgs e)
        {
            SenListSelectionChanged(lvSenList, null);
        }

        private void SenListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isReview)
            {
                if (sender is ListView lv)
                {
                    if (lv.ItemsSource is BindableCollection<FollowReadSentenceInfo> sList && lv.SelectedIndex > -1)
                    {
                        //关闭录音状态
                        var fRSen = sList.SingleOrDefault(p => p.IsStartRecord);
                        if (fRSen != null)
                        {
                            fRSen.IsAbortRecord = true;
                            fRSen.IsAbortRecord = false;
                        }
                        //更新listVew当前项
                        SetSelectedItemInfo(sList, lv.SelectedIndex);

                        //通过按钮事件切换评测句子
                        Canvas canvas = fvList.GetLogicalChildrenByType<Canvas>().FirstOrDefault(p => p.DataContext == fvList.SelectedItem);
                        List<Rectangle> rList = new List<Rectangle>();
                        if (canvas?.Children?.Count > 0)
                        {
                            foreach (var item in canvas.Children)
                            {
                                if (item is Rectangle rect)
                                {
                                    var data = rect.Tag as ClickReadLocationInfo;
                                    if (data?.IsFollowRead == true)
                                    {
                                        rList.Add(rect);
                                    }
                                }
                            }
                        }
                        if (rList?.Count > 0)
                        {
                            // This assumes the n-th follow-read rectangle on the canvas is the
                            // n-th sentence in lvSenList. Both lists are ordered by sentence id.
                            RectButtonUp(rList[lv.SelectedIndex], null);
                        }
                    }
                }
            }
        }

        private async void MediaWordMediaEnded(object sender, RoutedEventArgs e)
        {
            mediaWord.MediaEnded -= MediaWordMediaEnded;
            string path = mediaWord.Source.ToString();
            // The player must release the file before it can be deleted.
            mediaWord.Close();//必须先停止否则无法删除
            await Task.Delay(200);
            mediaWord.Source = null;
            try
            {
                File.Delete(path);
            }
            catch (Exception ex)
            {
                vm?.Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        private async void WordMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //点击任意位置清除连读、复读
            await CloseReConReadOp();
        }

        private async void ImageSoundClick(object sender, RoutedEventArgs e)
        {
            //点击任意位置清除连读、复读
            await CloseReConReadOp();
            if ((sender as Button).DataContext is CourseWordsItemInfo word && word != null)
            {
                if (!Directory.Exists("Word"))
                {
                    Directory.CreateDirectory("Word");
                }
                // Word audio is cached under the MD5 of the word, so repeated taps reuse the file.
                string path = "Word" + "\\" + Common.MD5EncryptString(word.Word) + ".mp3";
                if (!File.Exists(path))
                {
                    File.WriteAllBytes(path, word.UKVoice);
                }
                mediaWord.MediaEnded -= MediaWordMediaEnded;
                mediaWord.MediaEnded += MediaWordMediaEnded;
                mediaWord.Source = new Uri(path, UriKind.RelativeOrAbsolute);
                mediaWord.Play();
            }
        }

        private void MediaPlayerEndReached(object sender, System.EventArgs e)
        {
            // Media events are marshalled to the UI thread before touching controls and state.
            Dispatcher.Invoke(async () =>
            {
                if (isPlayRec == true)
                {
                    media.MediaEnded -= MediaPlayerEndReached;
                    isPlayRec = false;
                    var cS = (lvSenList.ItemsSource as BindableCollection<FollowReadSentenceInfo>)
                                          ?.SingleOrDefault(p => p.IsCurrentTest);
                    if (cS != null)
                    {
                        cS.IsPlayRecordFinished = true;
                        cS.IsPlayRecordFinished = false;
                    }
                }
                else if (isContinue && continueCurrent < audioList.Count - 1)//连读
                {
                    continueCurrent++;
                    await SetContinuePlaySource();
                }
            });
        }

        private void MediaPlayerPositionChanged(object sender, PositionChangedEventArgs e)
        {
            Dispatcher.Invoke(async () =>
            {
                if (isContinue)//连读
                {
                    bool isSwitchPage = false;
                    // audioNodeList holds (start, end, page, contentId) entries for the current
                    // audio unit. The last entry whose start the playhead has passed is the
                    // sentence being spoken. Before the first start the default tuple has page 0,
                    // so nothing is highlighted.
                    var (StartTime, EndTime, Page, ContentId) = audioNodeList.LastOrDefault(p => e.Position.TotalMilliseconds > p.Item1);
                    int result = ContentId;
                    if (fvList.SelectedIndex >= 0 && Page > 0)
                    {
                        // During continuous reading, audio crossing into another book page moves
                        // the carousel to that page. Playback is paused while the new page's
                        // canvas is located, then resumed below.
                        if ((fvList.SelectedItem as CoursePageItemInfo).BookPage != Page)
                        {
                            Canvas canvas1 = fvList.GetLogicalChildrenByType<Canvas>()?.FirstOrDefault(p => p.DataContext == fvList.SelectedItem);
                            foreach (var item in canvas1.Children)
                            {
                                if (item is Rectangle rect)
                                {
                                    rect.Fill = new SolidColorBrush(Colors.Transparent);
                                }
                            }
                            //重置当前选项
                            fvList.SelectedIndex = (ItemsSource as IEnumerable<CoursePageItemInfo>).FindIndex(p => p.BookPage == Page);
                            isSwitchPage = true;
                            await Pause(false);
                        }

                        Rectangle senRect = null;
                        Canvas canvas = fvList.GetLogicalChildrenByType<Canvas>()?.FirstOrDefault(p => p.DataContext == fvList.SelectedItem);
                        foreach (var item in canvas.Children)
                        {
                            if (item is Rectangle rect && rect.Tag is ClickReadLocationInfo data && data.Id == result)
                            {
                                senRect = rect;
                            }
                        }
                        if (senRect != null)
                        {
                            RectButtonUp(senRect, null);
                        }

                        if (isSwitchPage)
                        {
                            await media.Play(); //自动播放
                        }
                    }
                }
                //点读句子播放结束时停止
                else if (e.Position.TotalMilliseconds >= lInfo.EndTime &&
                        media.MediaState == MediaPlaybackState.Play &&
                        !isPausing)
                {
                    isPausing = true;
                    await Pause(true);
                    isPausing = false;
                }
            });
        }

        private async void MediaMediaReady(object sender, EventArgs e)
        {
            // Single-sentence playback always starts at the tapped sentence. Continuous reading
            // seeks only when a target was queued in switchInfo.
            if (!isContinue)
            {
                await media.Seek(TimeSpan.FromMilliseconds(lInfo.StartTime));
            }
            else//连读切换也播该点读点
            {
                if (switchInfo != null && switchInfo.StartTime > 0)
                {
                    // The seek lands 1 ms before the sentence start. This keeps the position
                    // strictly greater than that start under the ">" test in the position handler,
                    // so the intended sentence is matched straight away.
                    await media.Seek(TimeSpan.FromMilliseconds(switchInfo.StartTime - 1));
                    switchInfo = null;
                }
            }
            await media.Play();
        }

        private async void RectButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender is Rectangle rect) && rect != null)
            {
                //保证切换到上一页或下一页时连读自动开启该页最后一句复读,会触发句子来散播事件先赋值
                lInfo = rect.Tag as ClickReadLocationInfo;
                //改变时间段
                if (e != null)
                {
                    e.Handled = true;
                    // In continuous mode a tap only moves the playhead. The audio unit is switched
                    // first if the tapped sentence belongs to a different one.
                    if (isContinue)//连读下定位
                    {
                        int index = audioList.FindIndex(p => p.unitId == lInfo.UnitId);
                        if (index != continueCurrent)//当前语音不是播放的语音需要重置播放内容
                        {
                            switchInfo = lInfo;
                            continueCurrent = index;
                            await SetContinuePlaySource();
                        }
                        // This seeks 1 ms early for the same strict ">" comparison used when
                        // matching the playing sentence.
                        media.Position = TimeSpan.FromMilliseconds(lInfo.StartTime - 1);
                        currentSentence = nodeList.SingleOrDefault(p => p.sentenceId == lInfo.Id);
                        return;
                    }
                }

                canvasSenInfo = rect.GetParentByType<Canvas>();
                foreach (var item in canvasSenInfo?.Children)
                {
                    if (item is Rectangle rec)
                    {
                        rec.Fill = new SolidColorBrush(Colors.Transparent);
                    }
                }
                if (isReread && !isStartReread)
                {
                    btnReRead.Focus();
                    // The "1." prompt means the tap picks the start of the replay span. Any other
                    // prompt means it picks the end and starts replaying.
                    if (runNo.Text.StartsWith("1"))
                    {
                        rect.Stroke = new SolidColorBrush("#FFF89533".StringToHexStringToColor());
                        runNo.Text = "2.";
                        runText.Text = "终点";
                        runText.Foreground = new SolidColorBrush(Colors.Red);
                        for (int i = 0; i < canvasSenInfo.Children.Count; i++)
                        {
                            if (canvasSenInfo.Children[i] is Rectangle rec && rec.Tag == rect.Tag)
                            {
                                reStart = i;
                                break;
                            }
                        }
                        return;
                    }
                    else
                    {
                        rect.Stroke = new SolidColorBrush(Colors.Red);
                        gdTopReRead.Visibility = Visibility.Collapsed;
                        for (int i = 0; i < canvasSenInfo.Children.Count; i++)
                        {
                            if (canvasSenInfo.Children[i] is Rectangle rec && rec.Tag == rect.Tag)
                            {
                                reEnd = i;
                                break;
                            }
                        }
                        isStartReread = true;
                        fvList.IsHitTestVisible = false;
                        StartReRead();
                        return;
                    }
                }
                rect.Fill = new SolidColorBrush("#66F89533".StringToHexStringToColor());
                bdPrompt.Visibility = IsShowTranslate ? Visibility.Visible : Visibility.Collapsed;
                tbCn.Text = string.IsNullOrEmpty(lInfo.CnText) ? "暂无字幕" : lInfo.CnText;

                if (!isContinue)
                {
                    if (isReview)
                    {
                        var list = lvSenList.ItemsSource as BindableCollection<FollowReadSentenceInfo>;
                        // Tapping a follow-read sentence that is not selected only changes the
                        // list selection. SenListSelectionChanged then calls back here with e null
                        // to play it.
                        var index = list.FindIndex(p => p.SentenceId > 0 && lInfo.Id == p.SentenceId);
                        if (index > -1)
                        {
                            if (lvSenList.SelectedIndex != index)
                            {
                                lvSenList.SelectedIndex = index;
                                return;
                            }
                            else
                            {
                                list[index].IsPlayVoice = true;
                            }
                        }
                    }
                    var source = LoadAudioInfo(lInfo.UnitId);
                    SetPlaySource(source, false);
                }
            }
        }

        private async void FVListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (fvList.SelectedIndex > -1)
            {
                // Media is kept open while continuous reading, replay or review is active, because
                // those modes drive page changes themselves.
                if (!isContinue && !isReread && !isReview)
                {
                    await CloseMedia();
                }
                currentIndex = fvList.SelectedIndex;
                var item = fvList.SelectedItem as CoursePageItemInfo;
                // When browsing, pages after 6 are locked unless the user is a VIP or has paid.
                if (courseSaleType > -1 && //具有销售体系
                        courseSaleType == 1 && //不免费
                            item?.BookPage > 6 && //不是第一课
                            !AppConfigDataInfo.UserIsVIP && //不是VIP
                            !isPayRen) //没有续费
                {
                    BackButtonClick(btnBack, null);
                    await vm?.EventAggregator.PublishOnUIThreadAsync(new TextBookMessageTran() { IsWantVIPPrompt = true });
                    return;
                }
                SetReReadInfo();
                SetContinueReadInfo();
                SetVoiceReviewInfo();
                tbPage.Text = $"{item?.BookPage ?? 0}/{item?.TotalPage ?? 0}";
                await Task.WhenAll(new List<Task>() {
                    LoadUnitWordsInfo(item?.TopId??0),
                    SetFollowReadContentList(item?.SentenceList.Select(p=>p.sentenceId).OrderBy(p=>p))
                });
            }
        }

        private void TestContinueClick(object sender, RoutedEventArgs e)
        {
            isConFollRead = !isConFollRead;
            bdConTest.BorderBrush = isConFollRead ?
                new SolidColorBrush("#FF0BA95C".StringToHexStringToColor()) :
                new SolidColorBrush("#FF5E676E".StringToHexStringToColor());
            tbConTest.Foreground = isConFollRead ?
                new SolidColorBrush("#FF0BA95C".StringToHexStringToColor()) :
                new SolidColorBrush("#FF26292C".StringToHexStringToColor());
            vm?.NotifyInfo($@"录音后{(isConFollRead ? "自动" : "手动")}切换到下一句");
        }

        private async void QuitTestClick(object sender, RoutedEventArgs e)
        {
            await Pause(true);
            isReview = false;
            gdBottomLine.Visibility = Visibility.Visible;
            gdBottomButton.Visibility = Visibility.Visible;
            gdReview.Visibility = Visibility.Collapsed;
            EnableSwitchPage(!isReview);
            SetVoiceReviewInfo();
            await UploadSentenceScoreInfo();
        }

        private async void TestReviewTapped(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (!Common.CheckNetWorkConnection())
            {
                vm.NotifyInfo("请连接网络在进行评测");
                return;
            }
            if (!MediaOperate.OperateInstance.CheckIsExistsMicrophone())
            {
                vm.NotifyInfo("请插入麦克风");
                return;
            }
            if (!isEnableReview)
            {
                vm.NotifyInfo("暂无评测内容");
                return;
            }
            isReview = !isReview;
            await Pause(true);
            //如果开启跟读状态中不允许复读、连读两种状态
            if (isContinue) { this.isContinue = false; ContinueReadOp(); }
            else if (isReread) { isReread = false; RereadOp(); }
            readTime = DateTime.Now;
            if (string.IsNullOrEmpty((fvList.SelectedItem as CoursePageItemInfo)?.Location))
            {
                vm.NotifyInfo("本页面无句子播放不支持跟读评测");
                return;
            }
            await VoiceReviewOp();
        }

        private async void ContinueReadTapped(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            isContinue = !isContinue;
            await Pause(true);
            //如果开启连读状态中不允许复读状态
            if (isReread)
            {
                isReread = false;
                RereadOp();
            }
            if (string.IsNullOrEmpty((fvList.SelectedItem as CoursePageItemInfo)?.Location))
            {
                vm?.NotifyInfo("本页面无句子播放不支持连读");
                return;
            }
            vm?.NotifyInfo(isContinue ? "已开启课本连读,连读时无法翻页" : "已关闭课本连读");
            ContinueReadOp();
            if (isContinue)
            {
                await SetContinuePlaySwitch();
            }
        }

        private async void ReReadTapped(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            isReread = !isReread;
            await Pause(true);
            //如果开启复读状态中不允许连读状态
            if (isContinue)
            {
                isContinue = false;
                ContinueReadOp();
            }
            if (canvasSenInfo != null)
            {
                foreach (var item in canvasSenInfo.Children)//还原先前状态
                {
                    if (item is Rectangle rec)
                    {
                        rec.Fill = new SolidColorBrush(Colors.Transparent);
                    }
                }
            }
            if (string.IsNullOrEmpty((fvList.SelectedItem as CoursePageItemInfo)?.Location))
            {
                vm.NotifyInfo("本页面无句子播放不支持复读");
                return;
            }
            vm?.NotifyInfo(isReread ? "已开启课本复读,复读时无法翻页" : "已关闭课本复读");
            RereadOp();
        }

        private void SettingButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.vm is TextBookDetailViewModel vm)
            {
                vm?.SettingOperate();
            }
        }

        private async void BackButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                isReread = false;
                isContinue = false;
                isReview = false;
                //防止速率切换为负数导致点读机报错
                media.SpeedRatio = 1;
                fvList.ItemsSource = null;
                //必须首先关闭媒体资源否则播放器崩溃
                await CloseMedia();
                media.Dispose();//彻底释放播放器
                await vm?.BackPage();
            }
            catch (Exception ex)
            {
                vm?.Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        #endregion EventHandler

        #region OnLoad

        private async void OnClickReadControlLoaded(object sender, RoutedEventArgs e)
        {
            vm = this.DataContext as ViewModelBase;
            btnBack.Click += BackButtonClick;
            btnSetting.Click += SettingButtonClick;
            btnReRead.Click += ReReadTapped;
            btnContinue.Click += ContinueReadTapped;
            btnTest.Click += TestReviewTapped;
            btnQuitTest.Click += QuitTestClick;
            btnContinueRead.Click += TestContinueClick;
            fvList.SelectionChanged += FVListSelectionChanged;
            LoadAudioInfoList();
            if (vm is TextBookDetailViewModel tbdVM)
            {
                var csInfo = await RaldaVel.UserDBContext.Instance.GetEntityByWhere<CourseTable>(p => p.CourseId == tbdVM.CourseId);
                this.courseSaleType = csInfo?.CourseSaleType ?? 0;
                // isPayRen lifts the page lock used when browsing pages.
                this.isPayRen = tbdVM.IsPayed;
            }
            if (vm != null)
            {
                this.logList = await vm.GetContentInfo<List<FollowReadTestLogInfo>>("Frlog") ?? new List<FollowReadTestLogInfo>();
            }
        }

        #endregion OnLoad
        #endregion Event

        #region Function
        private async Task UploadSentenceScoreInfo()
        {
            try
            {
                var content = fvList.SelectedItem as CoursePageItemInfo;
                if (content != null)
                {
                    // At most one log entry exists per book, page and unit. A new entry is created
                    // and added the first time a page is left.
                    var item = logList?.SingleOrDefault(p =>
                               p.BookId == content.BookId &&
                               p.PageId == content.PageId &&
                               p.UnitId == content.TopId);
                    if (item == null)
                    {
                        //获取当前页需要填充的内容信息
                        var list = await RaldaVel.CourseDBContext.Instance.
                                                GetEntityListByWhere<CourseContentTable>(c => c.BookId == content.BookId && c.PageIndex == content.BookPage && c.IsTest == 1);
                        item = new FollowReadTestLogInfo()
                        {
                            BookId = content.BookId,
                            PageId = content.PageId,
                            UnitId = content.TopId,
                            SentenceTotal = list != null ? list.Count() : 0,//应答总数
                            SentenceList = list?.Select(p => new LogSentenceInfo()
                            {
                                SentenceEN = Common.DecryptString((int)AppType.AppWin, p.EnContent, true),
                                SentenceCN = p.CnContent,
                                SentenceId = p.Id
                            })?.ToList()
                        };
                        logList.Add(item);
                    }

                    int complate = 0;
                    foreach (var sentence in item.SentenceList)
                    {
                        string key = $"clickread{content.BookId}_{content.BookPage}_{sentence.SentenceId}";
                        string path = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "ClickRead", key + ".wav");
                        // Completion counts sentences whose recording file exists, not sentences
                        // that passed.
                        complate += File.Exists(path) ? 1 : 0;
                        //完成度
                        var res = await vm.GetContentInfo<ReviewInfo.ReviewResultDataInfo>(key);
                        sentence.Score = (int)(res?.ResultInfo?.TotalScore ?? 0);
                        sentence.WordList = res?.ResultInfo?.WordList?.Select(p => new LogWordInfo()
                        {
                            Word = p.Word.ReplaceAssignFormatString().Trim(),
                            Score = (int)(p.ScoreInfo?.Overall ?? 0)
                        })?.ToList();
                    }
                    item.UsedTime += (int)(DateTime.Now - readTime).TotalSeconds;//用时
                    // The average is an integer division. For example, scores 70, 85 and 90 give
                    // 245 / 3 = 81.
                    item.Point = item.SentenceList.Sum(p => p.Score) / item.SentenceList.Count;//平均分
                    item.Complate = complate;
                    //完成80再进入服务器
                    if ((double)item.Complate / (double)item.SentenceTotal > 0.8)
                    {
                        item.Timestamp = DateTime.Now.DateTimeToUnixTime(true);
                        await RaldaVel.CourseService.ServiceInstance.SetFollowReadTestScoreInfo(new List<FollowReadTestLogInfo>() { item });
                    }
                    else
                    {
                        await vm.SaveContentInfo(logList, "Frlog");
                    }
                }
            }
            catch (Exception ex)
            {
                vm?.Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        private void SetSelectedItemInfo(BindableCollection<FollowReadSentenceInfo> list, int index)
        {
            // An index out of range leaves every item unchanged.
            if (list?.Count > 0 && index > -1 && index < list.Count)
            {
                list.ForEach(p =>
                {
                    //将全部评测内容重置
                    p.IsStartRecord = false;
                    p.IsCurrentTest = false;//关闭其余句子选中状态（只出现在跟读评测状态）
                    p.IsPlayVoice = false;//关闭其余句子播放状态
                    p.IsPlayRecordFinished = true;//重置其余句子的播放录音选中状态
                    p.IsPlayRecordFinished = false;
                });
                list[index].IsCurrentTest = true;
            }
        }

        private void SetSentenceProgress(BindableCollection<FollowReadSentenceInfo> sList)
        {
            if (sList?.Count > 0)
            {
                //同步设置平均分
                tbAvgScore.Text = (sList.Sum(p => p.SentenceScore) / sList.Count).ToString();
                // A sentence counts as done when any word has a score above -1. For example, 3
                // done out of 4 shows "75%".
                int cnt = sList.Count(p => p.SentenceWordList?.Count(s => s.WordScore > -1) > 0);
                runProgress.Text = $"{(int)((double)cnt / (double)sList.Count * 100)}%";
            }
        }

        private IEnumerable<FollowReadWordInfo> SentenceWordScore(string sen, List<ReviewInfo.ReviewWordInfo> wList, bool isRecord)
        {
            if (string.IsNullOrEmpty(sen))
            {
                return null;
            }
            #region 处理通过单词结束符'分割的情况,方便评测语音识别
            string strSen = "";
            sen.Replace("\t", "").ForEach(p =>
            {
                // Punctuation is padded with spaces so it becomes its own token, while apostrophes
                // stay inside words. For example, "It's red." splits into "It's", "red" and ".".
                strSen += !p.ToString().ValidateEnglishLetter() &&
                                       p != ' ' && p != '\'' ? " " + p.ToString() + " " : p.ToString();
            });
            var strArr = strSen.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            #endregion 处理通过单词结束符'分割的情况,方便评测语音识别
            if (strArr == null)
            {
                return null;
            }
            var wordList = strArr.Select(p =>
            {
                // A word with no match in the result keeps -1, meaning unscored.
                var score = wList?.FirstOrDefault(w => w.Word.ReplaceAssignFormatString().Trim() == p)?.ScoreInfo?.Overall;
                var s = score.HasValue ? score.GetValueOrDefault() : -1;
                return new FollowReadWordInfo()
                {
                    Word = p,
                    WordScore = isRecord ? 0 : (int)s,
                    WordForeground = s > 70 ? "#FF0BA95C" : s == -1 || s > 29 ? "#FF26292C" : "#FFFF0000"
                };
            });
            return wordList;
        }

        //设置跟读评测内容时应首先将相关句子的时间点与内容请求完成赋值完毕
        private async Task SetFollowReadContentList(IEnumerable<int> idList)
        {
            // Review stays off until content has loaded and at least one sentence is found.
            isEnableReview = false;
            var tlist = await RaldaVel.CourseDBContext.Instance.
                                            GetEntityListByWhere<CourseContentTable>(c => idList.Contains(c.Id) && c.IsTest == 1);
            var vm = this.DataContext as TextBookDetailViewModel;
            var list = new BindableCollection<FollowReadSentenceInfo>();
            for (int i = 0; i < tlist.Count(); i++)
            {
                var content = tlist.ElementAtOrDefault(i);
                //造数据
                string sEn = Common.DecryptString((int)AppType.AppWin, content.EnContent, true);
                // This key names both the saved review result and the .wav file. It must match the
                // keys built in UploadSentenceScoreInfo and PromptOkClicked.
                string key = $"clickread{content.BookId}_{content.PageIndex}_{content.Id}";
                string path = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "ClickRead");
                var res = await vm.GetContentInfo<ReviewInfo.ReviewResultDataInfo>(key);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = Path.Combine(path, key);
                bool isExists = File.Exists(path + ".wav");
                list.Add(new FollowReadSentenceInfo()
                {
                    SentenceId = content.Id,
                    SentenceEn = sEn,
                    SentenceCn = content.CnContent,
                    StartTime = content.StartTime,
                    EndTime = content.EndTime,
                    IsTestPage = true,
                    SenTotalCount = tlist.Count(),
                    SenCurrentIndex = i + 1,
                    RecordPath = path,
                    Recordkey = key,
                    IsEnablePlayRecord = isExists,//必须初始化在跟读测试之前,否则播放按钮状态无法改变
                    IsEnablePlayRecordBgColor = isExists ? "#FF0BA95C" : "#33000000",
                    SentenceScore = (int)(res?.ResultInfo?.TotalScore ?? 0),
                    IsPassScore = (int)(res?.ResultInfo?.TotalScore ?? 0) >= 60,
                    PassStrColor = !isExists ? "#FFFFFFFF" :
                                   ((int)(res?.ResultInfo?.TotalScore ?? 0)) >= 60 ? "#FF0BA95C" : "#FFFF0000",
                    SentenceWordList = SentenceWordScore(sEn, res?.ResultInfo?.WordList, isExists)?.ToBindableCollection()
                });
            }

            if (list?.Count > 0)
            {
                //计算目前的进度与平均分
                SetSentenceProgress(list);
                // Review can be turned on only when at least one test sentence loaded for the
                // page.
                isEnableReview = true;//服务器成功加载后才能开启评测
                lvSenList.ItemsSource = list;
                //默认选中第一个未评测的句子若是已全部完成则选中第一行
                int index = list?.FindIndex(p => !p.IsEnablePlayRecord) ?? -1;
                lvSenList.SelectedIndex = index < 0 ? 0 : index;
            }
        }

        private async Task VoiceReviewOp()
        {
            gdBottomLine.Visibility = Visibility.Collapsed;
            gdBottomButton.Visibility = Visibility.Collapsed;
            gdReview.Visibility = Visibility.Visible;
            EnableSwitchPage(!isReview);

            SetVoiceReviewInfo();
            var content = fvList.SelectedItem as CoursePageItemInfo;
            await SetFollowReadContentList(content?.SentenceList?.Select(p => p.sentenceId).OrderBy(p => p));
        }

        private async Task LoadUnitWordsInfo(int topId)
        {
            if (currentUnitId != topId)
            {
                currentUnitId = topId;
                //加载课程单元名称
                var unit = await RaldaVel.CourseDBContext.Instance.GetEntityByWhere<CourseUnitTable>(p => p.Id == topId);
                if (unit != null)
                {
                    bookId = unit.BookId;
                    txtCourseUnitTitle.Text = unit.CourseName;
                }
                //异步加载单元词库信息
                var words = await RaldaVel.CourseDBContext.Instance.GetEntityListByWhere<CourseWordsTable>(p => p.UnitId == topId);
                if (words != null && words.Count() > 0)
                {
                    lvWords.ItemsSource = words?.Select(p => new CourseWordsItemInfo()
                    {
                        Word = p.Word,
                        ShortMeaning = Common.DecryptString((int)AppType.AppWin, p.ShortMeaning, true),
                        UKPronunciation = p.UKPronunciation,
                        USPronunciation = p.USPronunciation,
                        UKVoice = p.UKVoice,
                        USVoice = p.USVoice,
                        EnContent = p.EnContent,
                        CnContent = p.CnContent,
                    })?.ToBindableCollection();
                    lvWords.Visibility = Visibility.Visible;
                    tbDesc.Visibility = Visibility.Collapsed;
                }
                else
                {
                    lvWords.ItemsSource = null;
                    lvWords.Visibility = Visibility.Collapsed;
                    tbDesc.Visibility = Visibility.Visible;
                }
            }
        }

        private async Task CloseReConReadOp()
        {
            if (isReread)
            {
                ReReadTapped(btnReRead, null);
            }
            else if (isContinue)
            {
                ContinueReadTapped(btnContinue, null);
            }
            // The short delay lets the toggles' own asynchronous media calls run before the caller
            // continues.
            await Task.Delay(20);//防止media操作异步无法释放异常所以与media操作统一进行非阻塞
        }

        private async Task<List<(int startTime, int endTime, int Page, int contentId)>> LoadTimeNode(int uintId)
        {
            //异步懒加载以保证内容的完整性
            var list = await RaldaVel.CourseDBContext.Instance.GetEntityListByWhere<CourseContentTable>(c => c.AudioId == uintId);
            //每次返回的时间轴也是连续的
            return list?.Select(p => (p.StartTime, p.EndTime, p.PageIndex, p.Id))?.ToList();
        }

        private async Task SetContinuePlaySource()
        {
            // Timing nodes are loaded before the audio so that position events can map time to
            // sentences as soon as playback starts.
            audioNodeList = await LoadTimeNode(audioList[continueCurrent].unitId);//资源地址等于标识起止时间
            SetPlaySource(audioList[continueCurrent].source, false);
        }

        private async Task SetContinuePlaySwitch()
        {
            //每段语音播放内容不一定连续必须根据标识起止时间确认
            if (currentSentence.Item2 == 0) //第一页
            {
                if (fvList.SelectedIndex == 0)
                {
                    currentSentence = nodeList[0];
                }
                else
                {
                    currentSentence = nodeList.SingleOrDefault(p => p.Item2 == (fvList.SelectedItem as CoursePageItemInfo).SentenceList?[0].sentenceId);
                }
            }
            else //其余页
            {
                // Otherwise reading resumes with the sentence after the last one reached.
                currentSentence = nodeList[nodeList.FindIndex(p => p.Item2 == currentSentence.Item2) + 1];
            }
            ClickReadLocationInfo info = null;
            var childList = fvList.GetLogicalChildrenByType<Canvas>()?.FirstOrDefault(p => p.DataContext == fvList.SelectedItem)?.Children;
            foreach (var item in childList)
            {
                if (item is Rectangle rect && rect.Tag is ClickReadLocationInfo data && data.Id == currentSentence.Item2)
                {
                    info = data;
                }
            }
            // The audio unit to load is the one holding the chosen sentence. If none is found,
            // continuous reading does not start.
            continueCurrent = audioList.FindIndex(p => p.unitId == info?.UnitId);
            if (continueCurrent > -1)
            {
                switchInfo = info;
                await SetContinuePlaySource();
            }
        }

        private void ContinueReadOp()
        {
            switchInfo = null;
            continueCurrent = -1;
            // Clearing the cursor makes the next start pick the first sentence again.
            currentSentence = (0, 0);
            EnableSwitchPage(!isContinue);
            SetContinueReadInfo();
        }

        private void StartReRead()
        {
            if (reStart > -1 && reEnd > -1)
            {
                if (canvasSenInfo?.Children.Count > 0)
                {
                    // The replay cursor walks from reStart to reEnd and wraps around. For example,
                    // with reStart 2 and reEnd 4, successive calls give 2, 3, 4, 2, 3 and so on.
                    // The first call starts at reStart because reCurrent is -1.
                    if (reCurrent < reStart || reCurrent == reEnd)
                    {
                        reCurrent = reStart;
                    }
                    else if (reCurrent < reEnd)
                    {
                        reCurrent += 1;
                    }
                    else
                    {
                        reCurrent = reEnd;
                    }
                    RectButtonUp(canvasSenInfo.Children[reCurrent], null);
                }
            }
        }

        private void RereadOp()
        {
            gdTopReRead.Visibility = isReread ?
                Visibility.Visible : Visibility.Collapsed;
            EnableSwitchPage(!isReread);
            SetReReadInfo();
            if (!isReread)
            {
                fvList.IsHitTestVisible = true;
                // Turning replay off restores the start-point prompt and clears the span, so the
                // next replay begins with a new start tap.
                isStartReread = false;
                reStart = -1;
                reEnd = -1;
                reCurrent = -1;
                runNo.Text = "1.";
                runText.Text = "起点";
                runText.Foreground = new SolidColorBrush("#FFF89533".StringToHexStringToColor());
                if (canvasSenInfo?.Children?.Count > 0)
                {
                    foreach (var item in canvasSenInfo.Children)
                    {
                        if (item is Rectangle rect)
                        {
                            rect.Stroke = new SolidColorBrush("#FF0BA95C".StringToHexStringToColor());
                        }
                    }
                }
            }
        }

        private void SetVoiceReviewInfo()
        {
            var item = fvList.SelectedItem as CoursePageItemInfo;
            string uriImgSource = "pack://application:,,,/Images/clickreadtest" +
                       (string.IsNullOrEmpty(item?.Location) ? "dis" : "") + ".png";
            imgReview.Source = new BitmapImage(new Uri(uriImgSource, UriKind.RelativeOrAbsolute));
            tbReview.Foreground = new SolidColorBrush((string.IsNullOrEmpty(item?.Location) ? "#FF5E676E" : isReview ? "#FF0BA95C" : "#FF26292C").StringToHexStringToColor());
        }

        private void SetContinueReadInfo()
        {
            var item = fvList.SelectedItem as CoursePageItemInfo;
            string uriImgSource = "pack://application:,,,/Images/clickreadcontinue" +
                       (string.IsNullOrEmpty(item?.Location) ? "dis" : isContinue ? "cur" : "") + ".png";
            imgConRead.Source = new BitmapImage(new Uri(uriImgSource, UriKind.RelativeOrAbsolute));
            tbConRead.Foreground = new SolidColorBrush((string.IsNullOrEmpty(item?.Location) ? "#FF5E676E" : isContinue ? "#FF0BA95C" : "#FF26292C").StringToHexStringToColor());
        }

        private void SetReReadInfo()
        {
            var item = fvList.SelectedItem as CoursePageItemInfo;
            string uriImgSource = "pack://application:,,,/Images/clickreadreread" +
                       (string.IsNullOrEmpty(item?.Location) ? "dis" : isReread ? "cur" : "") + ".png";
            imgReRead.Source = new BitmapImage(new Uri(uriImgSource, UriKind.RelativeOrAbsolute));
            tbReRead.Foreground = new SolidColorBrush((string.IsNullOrEmpty(item?.Location) ? "#FF5E676E" : isReread ? "#FF0BA95C" : "#FF26292C").StringToHexStringToColor());
        }

        private async Task CloseMedia()
        {
            //必须卸载否则停止播放仍然继续播放下一个而且第一句会立刻再次播放影响视觉
            media.MediaReady -= MediaMediaReady;
            media.PositionChanged -= MediaPlayerPositionChanged;
            media.MediaEnded -= MediaPlayerEndReached;
            // The player is closed before the stream it reads from is disposed. Clearing
            // inputStream keeps a later close from disposing it twice.
            await media.Close();
            //media绑定了对象MediaInputStream必须释放否则会再次Open
            inputStream?.Dispose();
            inputStream = null;
            //必须强制释放否则无法及时释放资源
            GC.Collect();
            GC.Collect();
            GC.Collect();
        }

        private async Task PauseHandle()
        {
            //无法保证先重新赋值第一段语音会优先播放
            if (canvasSenInfo?.Children.Count > 0)
            {
                Rectangle rect = null;
                foreach (var item in canvasSenInfo.Children)
                {
                    if (item is Rectangle rec)
                    {
                        // The highlighted sentence is found by its fill colour. This string must
                        // match the brush set in RectButtonUp ("#66F89533"), or nothing is
                        // replayed.
                        if ((rec.Fill as SolidColorBrush).Color.ToString() == "#66F89533")
                        {
                            rect = rec;
                            break;
                        }
                    }
                }
                if (rect != null)
                {
                    //正常情况下可以结束则播放次数超过设定的值或未开启复读、跟读功能时则统一退出
                    if ((!isReview && ++count < ReadCount) && !isStartReread)
                    {
                        await Task.Delay(Math.Max(ReadInterval * 1000, 200));
                        RectButtonUp(rect, null);
                    }
                    else
                    {
                        count = 0;
                        //复读,停止时则取消原有内容显示下面一循环
                        if (isReread)
                        {
                            StartReRead();
                        }
                        //跟读评测若只播放语音则播放完成时只恢复评测状态而不播放下句
                        else if (isReview)
                        {
                            var list = lvSenList.ItemsSource as BindableCollection<FollowReadSentenceInfo>;
                            var index = list.FindIndex(p => p.SentenceId > 0 && lInfo.Id == p.SentenceId);
                            if (index > -1)
                            {
                                list[index].IsPlayVoice = false;
                            }
                        }
                    }
                }
            }
        }

        private async Task Pause(bool handleStop)
        {
            if (media.MediaState == MediaPlaybackState.Play)
            {
                //避免阻塞直接使用异步(必须通过media处理,本模块相关UI的处理在通过异步函数)
                if (isReread)
                {
                    await CloseMedia();
                }
                else
                {
                    await media.Pause();
                }

                if (handleStop)
                {
                    await PauseHandle();
                }
            }
        }

        /// <summary>
        /// 隔离点读机与课本等单词控件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="isWordsPlay"></param>
        private async void SetPlaySource(byte[] source, bool isWordsPlay)
        {
            if (source != null)
            {
                //必须首先关闭媒体栏否则,软件关闭语音还在播放
                await CloseMedia();
                //必须将RectButtonUp以上方法移动至2.11后方可开启否则每次都播放第一句
                int readSpeed = ReadSpeed;
                //单词播放则读数为1 速率为正常速度
                if (isWordsPlay)
                {
                    // Setting count to ReadCount makes PauseHandle take its exit branch, so a word
                    // sound never triggers sentence repetition.
                    count = ReadCount;
                    await PauseHandle();//用于跳出note.js
                    // An empty location info keeps the position handler from pausing against an
                    // earlier sentence's end time.
                    lInfo = new ClickReadLocationInfo();//用于跳出播放词调用的先前音标播放
                                                        //BUG FIX解决单击课单词播放速率没变化等于用户设定的值
                    readSpeed = 1;
                }
                else
                {
                    // Sentence playback needs these three handlers. CloseMedia above detaches
                    // them, so they are never attached twice.
                    media.MediaReady += MediaMediaReady;
                    media.PositionChanged += MediaPlayerPositionChanged;
                    media.MediaEnded += MediaPlayerEndReached;
                }

                //速率快慢为1.5、1、0.5对应UI的三挡
                media.SpeedRatio = readSpeed == 2 ? 1.5 : readSpeed == 0 ? 0.5 : 1;
                MemoryStream ms = new MemoryStream(source);
                inputStream = new MediaInputStream(ms, "local:///QuaveNex;component/");
                await media.Open(inputStream);
            }
        }

        private byte[] LoadAudioInfo(int uintId)
        {
            // Unit ids are unique after grouping. An unknown unit yields null, and SetPlaySource
            // then does nothing.
            return audioList.SingleOrDefault(p => p.unitId == uintId).source;
        }

        private async Task<BindableCollection<ClickReadLocationInfo>> GetLocationList(string location)
        {
            var list = new BindableCollection<ClickReadLocationInfo>();
            if (!string.IsNullOrEmpty(location))
            {
                // Location is a ';'-separated list of hotspots. Each hotspot is seven
                // ','-separated fields: left, right, top, bottom, serial, audio unit id and
                // content id. A segment with fewer than seven fields throws here.
                var info = location.Split(';');
                foreach (var item in info)
                {
                    var res = item.Split(',');
                    int id = Convert.ToInt32(res[6]);
                    var csinfo = await RaldaVel.CourseDBContext.Instance.GetEntityByWhere<CourseContentTable>(c => c.Id == id);
                    list.Add(new ClickReadLocationInfo()
                    {
                        Left = Convert.ToDouble(res[0]),
                        Top = Convert.ToDouble(res[2]),
                        Width = Convert.ToDouble(res[1]) - Convert.ToDouble(res[0]),
                        Height = Convert.ToDouble(res[3]) - Convert.ToDouble(res[2]),
                        Serial = Convert.ToInt32(res[4]),
                        UnitId = Convert.ToInt32(res[5]),
                        Id = id,
                        CnText = csinfo?.CnContent,
                        StartTime = csinfo?.StartTime ?? 0,
                        EndTime = csinfo?.EndTime ?? 0,
                        IsFollowRead = csinfo?.IsTest == 1,
                    });
                }
            }
            return list;
        }

        //异步方法造成界面视觉延迟
        private async void SetLocationInfo(string location, Canvas canvasInfo)
        {
            var list = await GetLocationList(location);
            canvasInfo?.Children.Clear();
            // The scale maps page-image pixels to canvas units. SetImageInfo must run first, which
            // OnPageItemInfoChanged does, so that originalImgWidth and the 320-wide canvas are
            // set. For example, a 1280-pixel-wide scan gives a scale of 4, so a hotspot at left
            // 400 is drawn at 100.
            double scale = originalImgWidth / canvasInfo.Width;
            // Rectangles are added in ascending content id order. The replay span indices
            // (reStart, reEnd, reCurrent) and the follow-read lookup by list position both index
            // canvas children in this order.
            list?.OrderBy(p => p.Id).ForEach(p =>
            {
                double left = p.Left / scale;
                double top = p.Top / scale;
                double width = p.Width / scale;
                double height = p.Height / scale;

                Rectangle rect = new Rectangle()
                {
                    Fill = new SolidColorBrush(Colors.Transparent),
                    Stroke = new SolidColorBrush("#FF0BA95C".StringToHexStringToColor()),
                    StrokeThickness = IsShowRectBorder == true ? 1 : 0,
                    RadiusX = 4,
                    RadiusY = 4,
                    Width = width,
                    Height = height,
                    Tag = p
                };
                rect.MouseLeftButtonUp += RectButtonUp;
                Canvas.SetLeft(rect, left);
                Canvas.SetTop(rect, top);
                canvasInfo.Children.Add(rect);
            });
        }

        private void SetImageInfo(byte[] arr, Canvas canvasInfo)
        {
            if (arr != null)
            {
                ImageBrush image = new ImageBrush();
                BitmapImage bitmap;
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(arr))
                {
                    bitmap = new BitmapImage();
                    // OnLoad caching decodes the image fully so the stream can be disposed. Freeze
                    // lets the bitmap be shared.
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = ms;
                    bitmap.EndInit();
                    bitmap.Freeze();
                }
                originalImgWidth = bitmap.PixelWidth;
                originalImgHeight = bitmap.PixelHeight;
                canvasInfo.Width = 320;
                // Height keeps the image aspect ratio at a fixed width of 320. For example, a 1280
                // x 1800 scan gives 1800 / (1280 / 320) = 450.
                canvasInfo.Height = (bitmap.PixelHeight) / ((double)bitmap.PixelWidth / 320);
                image.ImageSource = bitmap;
                if (canvasInfo != null)
                {
                    canvasInfo.Background = image;
                }
            }
        }

        private async void LoadAudioInfoList()
        {
            var audio = await RaldaVel.CourseDBContext.Instance?.GetAllEntity<CourseAudioTable>();
            if (audio != null && audio.Count() > 0)
            {
                // Audio rows with the same unit id are concatenated in query order into one buffer
                // per unit. Unit ids are therefore unique in audioList.
                audioList = audio.GroupBy(p => p.UnitId).Select(p =>
                {
                    List<byte> newBytes = new List<byte>();
                    p.ForEach(q => newBytes.AddRange(q.AudioData));
                    return (p.Key, newBytes.ToArray());
                }).ToList();
            }
        }

        private void EnableSwitchPage(bool isEnable)
        {
            fvList.SwitchButtonVisibility = isEnable ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion Function
    }
}
