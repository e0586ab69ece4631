/*
 * Shows a list of quiz topics one at a time in fvList and scores each answer type as its child
 * control reports a result. It also decides whether the learner may move on or must redo the
 * topic. Bound dependency properties supply the topic list and mode flags. Setting TopicList
 * selects the first unanswered topic, and each selection change refreshes the header and starts
 * that topic's audio. The result handlers write correctness, score, saved answer and button text
 * back onto the TestingTopicInfo. Topic audio and recording playback share one media element, and
 * isRecord decides whether the topic's end time pauses it. A timer counts seconds into
 * TopicUseTime until NextTopicClick passes the last topic, which raises TestingTopicCompleted.
 */
using QuaveNex.ViewModels;
using QuaroDor;
using QuaroDor.ReviewInfo;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Windows.UI.Xaml.Media;
using Unosquare.FFME.Common;
using Unosquare.FFME;
using Caliburn.Micro;

namespace RalriRel
{
    /// <summary>
    /// TestingTopicInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class TestingTopicInfoControl : UserControl
    {
        #region ... 变量 定义 ...

        /// <summary>
        /// Holds DataContext cast to ViewModelBase, captured only in Loaded. It is null before
        /// Loaded or when DataContext is another type, which is why most calls use the
        /// null-conditional operator.
        /// </summary>
        private ViewModelBase vm;
        /// <summary>
        /// Holds the second-counting timer. KeepTime(false) creates one only while this is null,
        /// and KeepTime(true) stops it and sets it back to null, so this field holds at most one
        /// timer.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// isNext blocks re-entry into NextTopicClick while it awaits media.Close. isRecord is true
        /// while a recording plays, so MediaPositionChanged does not pause it at the topic's audio
        /// end time.
        /// </summary>
        private bool isNext, isRecord;

        #endregion

        #region ... 事件 定义 ...

        /// <summary>
        /// Raised by NextTopicClick when it runs on the last item of fvList, after the timer has
        /// been stopped and the time panel hidden.
        /// </summary>
        public event EventHandler TestingTopicCompleted;

        /// <summary>
        /// 点击退出事件，需要其他模块响应
        /// </summary>
        public event EventHandler QuitClicked;

        /// <summary>
        /// 点击关闭事件，需要其他模块响应
        /// </summary>
        public event EventHandler CloseClicked;

        #endregion

        #region ... 公共方法 ...

        /// <summary>
        /// InitializeComponent must run first so the named elements exist. Loaded later captures
        /// the view model and subscribes to the media events, and Unloaded closes any audio.
        /// </summary>
        public TestingTopicInfoControl()
        {
            InitializeComponent();
            Loaded += TestingTopicInfoControlLoaded;
            Unloaded += TestingTopicInfoControlUnloaded;
        }

        #region 绑定属性

        #region NextButtonOperateProperty

        /// <summary>
        /// A change to true advances to the next topic, as if the next button were clicked. WPF
        /// calls the callback only when the value actually changes, so a binding must set it back
        /// to false before another true can advance again.
        /// </summary>
        public static readonly DependencyProperty NextButtonOperateProperty =
           DependencyProperty.Register("NextButtonOperate", typeof(bool), typeof(TestingTopicInfoControl), new PropertyMetadata(false, new PropertyChangedCallback(OnNextButtonOperateChanged)));

        public bool NextButtonOperate
        {
            get { return (bool)GetValue(NextButtonOperateProperty); }
            set { SetValue(NextButtonOperateProperty, value); }
        }

        /// <summary>
        /// Passes a null sender, so NextTopicClick falls back to the topic currently selected in
        /// fvList.
        /// </summary>
        private static void OnNextButtonOperateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((e.NewValue is bool) && (bool)e.NewValue)
            {
                (d as TestingTopicInfoControl).NextTopicClick(null, null);
            }
        }
        #endregion

        #region IsWantHeaderProperty

        /// <summary>
        /// Read only in Loaded, where it shows or collapses the header and its line. Changes made
        /// after Loaded are not applied by the code here.
        /// </summary>
        public static readonly DependencyProperty IsWantHeaderProperty =
            DependencyProperty.Register("IsWantHeader", typeof(bool), typeof(TestingTopicInfoControl), new PropertyMetadata(true));

        public bool IsWantHeader
        {
            get { return (bool)GetValue(IsWantHeaderProperty); }
            set { SetValue(IsWantHeaderProperty, value); }
        }
        #endregion

        #region IsErrorTopicProperty

        /// <summary>
        /// Switches on error-topic mode. In Loaded it shows the error title and the delete icon. It
        /// also keeps RecordFinished from showing the loading overlay, and when every topic is
        /// already answered it shows the switch buttons instead of finishing the set.
        /// </summary>
        public static readonly DependencyProperty IsErrorTopicProperty =
           DependencyProperty.Register("IsErrorTopic", typeof(bool), typeof(TestingTopicInfoControl), new PropertyMetadata(false));

        public bool IsErrorTopic
        {
            get { return (bool)GetValue(IsErrorTopicProperty); }
            set { SetValue(IsErrorTopicProperty, value); }
        }
        #endregion

        #region TopicUseTimeProperty

        /// <summary>
        /// Holds the elapsed seconds for the topic set. Any change to a value of 0 or more starts
        /// the timer through KeepTime(false). Each tick's increment also lands here, but KeepTime
        /// then finds a timer already running and does nothing. Because the default is 0, binding 0
        /// fires no callback and leaves the timer off, while binding 5 starts it counting from 5.
        /// </summary>
        public static readonly DependencyProperty TopicUseTimeProperty =
            DependencyProperty.Register("TopicUseTime", typeof(int), typeof(TestingTopicInfoControl), new PropertyMetadata(0, new PropertyChangedCallback(OnTopicUseTimeChanged)));

        public int TopicUseTime
        {
            get { return (int)GetValue(TopicUseTimeProperty); }
            set { SetValue(TopicUseTimeProperty, value); }
        }

        private static void OnTopicUseTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((e.NewValue is int))
            {
                int value = (int)e.NewValue;
                // Negative values, such as -1, are ignored, so they neither start nor stop the
                // timer.
                if (value > -1)
                {
                    (d as TestingTopicInfoControl).KeepTime(false);
                }
            }
        }
        #endregion

        #region IsUseKeepTimeProperty

        /// <summary>
        /// Read only when TopicList is set and an unanswered topic exists. It then decides whether
        /// tbTime is visible or hidden.
        /// </summary>
        public static readonly DependencyProperty IsUseKeepTimeProperty =
            DependencyProperty.Register("IsUseKeepTime", typeof(bool), typeof(TestingTopicInfoControl), new PropertyMetadata(false));

        public bool IsUseKeepTime
        {
            get { return (bool)GetValue(IsUseKeepTimeProperty); }
            set { SetValue(IsUseKeepTimeProperty, value); }
        }
        #endregion

        #region QuitPromptVisibilityProperty

        /// <summary>
        /// Bound in Loaded as the visibility of the quit dialog, so an owner shows or hides that
        /// dialog by setting this property.
        /// </summary>
        public static readonly DependencyProperty QuitPromptVisibilityProperty =
            DependencyProperty.Register("QuitPromptVisibility", typeof(Visibility), typeof(TestingTopicInfoControl), new PropertyMetadata(Visibility.Collapsed));

        public Visibility QuitPromptVisibility
        {
            get { return (Visibility)GetValue(QuitPromptVisibilityProperty); }
            set { SetValue(QuitPromptVisibilityProperty, value); }
        }
        #endregion

        #region ViewTopicIndexProperty

        /// <summary>
        /// Holds the index of the shown topic. Values of 0 or more move fvList's selection, and -1
        /// or below is ignored. NextTopicClick writes the current selection here before advancing,
        /// so a bound source sees the index the learner was on. The callback that follows only
        /// reassigns the same index.
        /// </summary>
        public static readonly DependencyProperty ViewTopicIndexProperty =
            DependencyProperty.Register("ViewTopicIndex", typeof(int), typeof(TestingTopicInfoControl), new PropertyMetadata(-1, new PropertyChangedCallback(OnViewTopicIndexChanged)));

        public int ViewTopicIndex
        {
            get { return (int)GetValue(ViewTopicIndexProperty); }
            set { SetValue(ViewTopicIndexProperty, value); }
        }

        private static void OnViewTopicIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((e.NewValue is int))
            {
                int value = (int)e.NewValue;
                if (value > -1)
                {
                    (d as TestingTopicInfoControl).fvList.SelectedIndex = value;
                }
            }
        }
        #endregion

        #region TopicListProperty

        /// <summary>
        /// Assigning a collection resets the view. It becomes fvList's items, the time panel is
        /// shown and the first topic whose IsAnswerTopic is false is selected.
        /// </summary>
        public static readonly DependencyProperty TopicListProperty =
            DependencyProperty.Register("TopicList", typeof(BindableCollection<TestingTopicInfo>), typeof(TestingTopicInfoControl), new PropertyMetadata(null, new PropertyChangedCallback(OnTopicListChanged)));

        public BindableCollection<TestingTopicInfo> TopicList
        {
            get { return (BindableCollection<TestingTopicInfo>)GetValue(TopicListProperty); }
            set { SetValue(TopicListProperty, value); }
        }

        private static void OnTopicListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is BindableCollection<TestingTopicInfo> value)
            {
                TestingTopicInfoControl tc = d as TestingTopicInfoControl;
                tc.gdTime.Visibility = Visibility.Visible;
                tc.fvList.ItemsSource = value;
                // Takes the index of the first unanswered topic. With topics answered as yes, yes,
                // no, no, this gives 2, which becomes the selection. An index of -1 means every
                // topic is answered, or the list is empty.
                var index = value?.FindIndex(p => !p.IsAnswerTopic);
                if (index > -1)
                {
                    tc.fvList.SelectedIndex = (int)index;
                    // The running time is shown only when IsUseKeepTime is set. Otherwise tbTime
                    // is hidden but still keeps its layout space.
                    tc.tbTime.Visibility = tc.IsUseKeepTime ? Visibility.Visible : Visibility.Hidden;
                }
                else//默认跳过已经做过的题目时判断是全部完成还是从做过题的最后一道继续往下走
                {
                    if (tc.IsErrorTopic)
                    {
                        // In error mode the switch buttons appear instead, and UpdateLayout
                        // applies that visibility before the callback returns.
                        tc.fvList.SwitchButtonVisibility = Visibility.Visible;
                        tc.UpdateLayout();
                    }
                    else if (value.Count > 0)
                    {
                        // Outside error mode the last topic is selected and NextTopicClick runs on
                        // it. At the last index this finishes the set: the timer stops and
                        // TestingTopicCompleted is raised. An empty list matches neither branch
                        // and leaves nothing selected.
                        tc.fvList.SelectedIndex = value.Count - 1;
                        tc.NextTopicClick(tc, null);
                    }
                }
            }
        }
        #endregion

        #region TopicSourceProperty

        public static readonly DependencyProperty TopicSourceProperty =
           DependencyProperty.Register("TopicSource", typeof(int), typeof(TestingTopicInfoControl), new PropertyMetadata(0));

        /// <summary>
        /// Marks where the topics come from. Value 2 hands finished-topic feedback to a
        /// ReadTestingDetailViewModel. Value 1 lets ChoiceResultCompleted show the learner's own
        /// wrong answer. Other values use the local storyboards only.
        /// </summary>
        public int TopicSource
        {
            get { return (int)GetValue(TopicSourceProperty); }
            set { SetValue(TopicSourceProperty, value); }
        }
        #endregion

        #endregion



        #region 测试完成事件

        #region 删除错题
        /// <summary>
        /// 取消删除
        /// </summary>
        private void CancelDelClick(object sender, RoutedEventArgs e)
        {
            // Hides the delete dialog and leaves the list untouched.
            scDelDia.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 点击确认删除
        /// </summary>
        private async void DeleteClick(object sender, RoutedEventArgs e)
        {
            // A topic is deleted only when the view model is a TestingErrorDetailViewModel and its
            // DeleteTopic reports success. In every case the dialog is closed at the end.
            ViewModelBase vmBase = vm;
            if (vmBase is TestingErrorDetailViewModel tedVM)
            {
                var st = await tedVM.DeleteTopic(TopicList[fvList.SelectedIndex].TopicId);
                if (st)
                {
                    // The index is saved before removal so the selection can stay in the same
                    // position. With five topics, deleting index 2 leaves index 2 on what was the
                    // fourth topic, while deleting index 4 clamps to 3. Removing the only
                    // remaining topic calls BackPage instead.
                    var topicIndex = fvList.SelectedIndex;
                    TopicList.Remove(TopicList[fvList.SelectedIndex]);
                    if (TopicList.Count > 0)
                    {
                        fvList.SelectedIndex = topicIndex >= TopicList.Count ? TopicList.Count - 1 : topicIndex;
                    }
                    else
                    {
                        await tedVM.BackPage();
                    }
                }
            }
            scDelDia.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 点击删除图标
        /// </summary>
        private void DeleteTopicClick(object sender, MouseButtonEventArgs e)
        {
            // Marks the mouse event handled so it does not bubble to enclosing elements. The
            // deletion itself waits for DeleteClick.
            e.Handled = true;
            scDelDia.Visibility = Visibility.Visible;
        }
        #endregion
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            // Only forwards the click; closing is left to whatever handles CloseClicked.
            CloseClicked?.Invoke(sender, EventArgs.Empty);
        }

        private void QuitSaveClick(object sender, RoutedEventArgs e)
        {
            // Stops the timer before QuitClicked is raised, so the elapsed time stops counting at
            // the moment of quitting.
            KeepTime(true);
            QuitClicked?.Invoke(sender, EventArgs.Empty);
        }

        private void OnlyButtonTopicClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // The result handlers set OnlyButtonText, based on IsEnableNextTopic, to one of two
            // labels. The label used when moving on is allowed calls NextTopicClick, the other
            // calls ResetTopicClick, and any other text is ignored.
            if ((sender as Border)?.DataContext is TestingTopicInfo info)
            {
                if (info.OnlyButtonText == "下一题")
                {
                    NextTopicClick(sender, e);
                }
                else if (info.OnlyButtonText == "重做本题")
                {
                    ResetTopicClick(sender, e);
                }
            }
        }
        #region 点击切换下一题
        /// <summary>
        /// 下一题
        /// </summary>
        private async void NextTopicClick(object sender, RoutedEventArgs e)
        {
            if (!isNext)
            {
                // isNext is set before the first await, so clicks that arrive while media closes
                // return at once. It is cleared only after the selection moves or completion is
                // raised.
                isNext = true;
                await media.Close();
                // A button passes its own topic. Other callers, such as the property callbacks or
                // OnlyButtonTopicClick whose sender is a Border, fall back to the selected topic.
                var info = (sender as SCButton)?.DataContext as TestingTopicInfo ?? TopicList[fvList.SelectedIndex];
                info.IsPlayAudio = false;
                // Turns both feedback storyboards off so they do not carry over into the next
                // topic.
                tasbTopic.IsStartCorrectStoryboard = tasbTopic.IsStartErrorStoryboard = false;
                ViewTopicIndex = fvList.SelectedIndex;
                // The view model's SetTopicLogInfo runs while the old topic is still selected.
                vm?.SetTopicLogInfo();
                // At the last index, for example index 9 of 10 items, the set is complete: the
                // timer stops, the time panel hides and TestingTopicCompleted is raised. Otherwise
                // the selection moves on by one, which runs TopicInfoSelectionChanged.
                if (fvList.SelectedIndex >= fvList.Items.Count - 1)
                {
                    KeepTime(true);
                    gdTime.Visibility = Visibility.Hidden;
                    TestingTopicCompleted?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    fvList.SelectedIndex++;
                }
                isNext = false;
            }
        }
        #endregion

        #region 点击重做本题
        /// <summary>
        /// 重做本题
        /// </summary>
        private async void ResetTopicClick(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is TestingTopicInfo info)
            {
                // RePraciteCount gates the result handlers. Scores and answers are recorded only
                // while it is 0, and once it passes 1, next is enabled whatever the result. For
                // example, the first try runs at count 0, and after two resets the count is 2, so
                // the third try always allows moving on.
                info.RePraciteCount++;
                // Clearing the answered, correct and shown-answer flags returns the topic to an
                // unanswered state before the per-type refresh below.
                info.IsAnswerTopic = info.IsCorrect = info.IsShowCorrectAnswer = false;
                // The refresh a topic needs depends first on whether SubjectType is 2 and then on
                // TopicType. Types not listed in either switch get no refresh.
                if (info.SubjectType == 2)
                {
                    switch (info.TopicType)
                    {
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 8:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                            // Setting the flag to true and straight back to false leaves it false.
                            // Its only effect is whatever the setter and its listeners do on each
                            // assignment.
                            info.IsResetTopic = true;
                            info.IsResetTopic = false;
                            break;
                        case 1:
                        case 9:
                        case 16:
                        case 17:
                            // Blanks the answer and then restores it, so the stored value is
                            // unchanged but two assignments pass through the setter.
                            var answer = info.MyTopicAnswer;
                            info.MyTopicAnswer = "";
                            info.MyTopicAnswer = answer;
                            break;
                    }

                }
                else
                {
                    switch (info.TopicType)
                    {
                        case 1:
                        case 6:
                        case 7:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                        case 18:
                        case 19:
                        case 21:
                        case 22:
                            info.IsResetTopic = true;
                            info.IsResetTopic = false;
                            break;
                        case 2:
                        case 8:
                        case 9:
                        case 20:
                            var answer = info.MyTopicAnswer;
                            info.MyTopicAnswer = "";
                            info.MyTopicAnswer = answer;
                            break;
                        case 5:
                            // Uses the same pulse on TopicAnswer, with null as the value in
                            // between.
                            var sortAnswer = info.TopicAnswer;
                            info.TopicAnswer = null;
                            info.TopicAnswer = sortAnswer;
                            break;
                    }
                }
                // Replays audio only for a topic that is not finished, is now unanswered, shows
                // its audio icon and has a non-empty audio URL. This is the same rule the
                // selection change applies.
                if (!info.IsFinishTopic && !info.IsAnswerTopic && info.IsShowAudioIcon && !string.IsNullOrEmpty(info.TopicAudioUrl))
                {
                    await SetAudioPlay(info);
                }
                // Finds the enclosing grid named gdTopic and scrolls its scvRoot viewer to the
                // top, so the redone topic starts from its beginning.
                var gr = (sender as FrameworkElement)?.GetParentByType<Grid>("gdTopic");
                if (gr != null)
                {
                    var scv = gr.GetFirstLogicalChildByType<SCScrollViewer>(true, "scvRoot");
                    scv?.ScrollToTop();
                }
            }
        }
        #endregion
        #endregion

        #region 点击查看解析
        /// <summary>
        /// 关闭解析面板
        /// </summary>
        private void CloseAnalyMaskClick(object sender, RoutedEventArgs e)
        {
            // Only hides the panel; the fetched analysis stays cached on the topic.
            scAnalyze.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 查看解析
        /// </summary>
        private async void LookAnalyzeClick(object sender, RoutedEventArgs e)
        {
            if ((sender as SCButton)?.DataContext is TestingTopicInfo info)
            {
                // On the first view, fetches the answer text from CourseService and caches it in
                // AnalyzeInfo together with the topic's analysis and translation, so later views
                // skip the request.
                if (info.AnalyzeInfo == null)
                {
                    info.AnalyzeInfo = new TopicAnalyzeInfo()
                    {
                        TopicAnswerInfo = await CourseService.ServiceInstance.GetTopicAnswerInfo(info.TopicId),
                        TopicAnalyze = info.TopicAnalyze,
                        TopicTranslate = info.TopicTranslate,
                        IsHasAnalyze = info.IsHasAnalyze,
                        IsHasTranslate = info.IsHasTranslate
                    };
                }
                tbAlyInfo.Text = info.AnalyzeInfo.TopicAnswerInfo;
                // Each translation and analysis heading and body is visible only when its IsHas
                // flag is set.
                tbTransText.Visibility = info.AnalyzeInfo.IsHasTranslate ? Visibility.Visible : Visibility.Collapsed;
                tbTransContent.Text = info.AnalyzeInfo.TopicTranslate;
                tbTransContent.Visibility = info.AnalyzeInfo.IsHasTranslate ? Visibility.Visible : Visibility.Collapsed;
                tbAlyText.Visibility = info.AnalyzeInfo.IsHasAnalyze ? Visibility.Visible : Visibility.Collapsed;
                tbAlyContent.Text = info.AnalyzeInfo.TopicAnalyze;
                tbAlyContent.Visibility = info.AnalyzeInfo.IsHasAnalyze ? Visibility.Visible : Visibility.Collapsed;
                scAnalyze.Visibility = Visibility.Visible;
                // UpdateLayout forces a measure so ActualHeight reflects the new text. The prompt
                // height is that height plus a fixed 36.
                spAly.UpdateLayout();
                scAnalyze.PromptHeight = spAly.ActualHeight + 36;
            }
        }
        #endregion

        /// <summary>
        /// 返回
        /// </summary>
        private void TopicBackClick(object sender, RoutedEventArgs e)
        {
            // Leaves navigation to the view model. Before Loaded has captured it, nothing happens.
            vm?.BackPage();
        }
        #endregion

        #region ... 观察题目点击安装填空说明按钮 ...

        private void FillDescCloseClick(object sender, EventArgs e)
        {
            // Hides the dialog that FillDescClick shows.
            scDia.Visibility = Visibility.Collapsed;
        }

        private void FillDescClick(object sender, EventArgs e)
        {
            scDia.Visibility = Visibility.Visible;
        }
        private void FillPromptClick(object sender, EventArgs e)
        {

        }
        #endregion

        #region ... 点击语音播放按钮 ...

        private async void PlayVoiceClick(object sender, RoutedEventArgs e)
        {
            if ((sender as SCButton)?.DataContext is TestingTopicInfo info)
            {
                // Closes any playing audio and resets its topic flags first, then starts this
                // topic's audio again from its start time.
                await CloseAudio();
                await SetAudioPlay(info);
            }
        }

        #endregion


        #region ... 当录音可回放时播放录音操作 ...

        private async void PlayRecordVoice(object sender, SolnoroBaseEventArgs e)
        {
            if ((sender as RecordReviewControl)?.DataContext is TestingTopicInfo info)
            {
                // Looks for the recording at RecordPath with ".wav" appended. If the file is
                // missing, the view model shows a notice instead.
                string path = info.RecordPath + ".wav";
                if (File.Exists(path))
                {
                    try
                    {
                        // isRecord is set before opening so MediaPositionChanged lets the
                        // recording play past the topic's audio end time. MediaMediaEnded or the
                        // next SetAudioPlay clears it. Open or play failures are logged rather
                        // than thrown.
                        isRecord = true;
                        info.IsCloseAudio = false;
                        await media.Open(new Uri(path, UriKind.RelativeOrAbsolute));
                        await media.Play();
                        await Task.Delay(200);
                    }
                    catch (Exception ex)
                    {
                        vm?.Logger.Error(ex, $"{this}___{ex.Message}");
                    }
                }
                else
                {
                    vm.NotifyInfo("暂无音频数据");
                }
            }
        }

        #endregion

        #region ... 录音完成事件 ...

        private async void RecordFinished(object sender, EventArgs e)
        {
            // The loading overlay is used only outside error mode, both when it is shown here and
            // when it is cleared below.
            if (!IsErrorTopic)
            {
                vm?.LoadingOperate("计算分值中");
            }
            double result = 0;
            if ((sender as RecordReviewControl)?.DataContext is TestingTopicInfo info)
            {
                // A finished topic reloads the score saved earlier under
                // "RecordTopic{id}_{TestType}", which needs a SynchroTestingDetailViewModel and
                // otherwise leaves 0. An unfinished topic is scored by ReviewManager from the
                // topic's answer text and the recording file, and a missing result counts as 0.
                if (info.IsFinishTopic)
                {
                    if (vm is SynchroTestingDetailViewModel srt)
                    {
                        result = await vm.GetContentInfo<double>($"RecordTopic{info.TopicId}_{srt.TestType}");
                    }
                }
                else
                {
                    var data = await ReviewManager.ReviewDataResult(
                                    QuaroDor.ReviewInfo.ReviewType.答题录音,
                                    AppConfigDataInfo.ReviewEngine,
                                    AppConfigDataInfo.UserId.ToString(),
                                    info.TopicAnswer,
                                    info.RecordPath + ".wav");
                    result = data?.ResultInfo?.TotalScore ?? 0;
                }
                if (!IsErrorTopic)
                {
                    vm?.LoadingOperate("");
                }
                info.IsAnswerTopic = true;
                // Only a score strictly above 60 counts as correct, so 61 passes and 60 does not.
                // A wrong answer shows the correct one. Next is enabled for a finished topic, a
                // correct answer, or once RePraciteCount passes 1.
                info.IsCorrect = result > 60;
                info.IsShowCorrectAnswer = !info.IsCorrect;
                info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || info.RePraciteCount > 1;
                info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                // Only the first attempt at an unfinished topic, with RePraciteCount at 0, records
                // a score of 100 or 0. It also saves the raw result under the key read back above
                // and plays the feedback storyboard.
                if (!info.IsFinishTopic && info.RePraciteCount < 1)
                {
                    info.TopicScore = info.IsCorrect ? 100 : 0;
                    if (vm is SynchroTestingDetailViewModel srt)
                    {
                        await vm.SaveContentInfo(result, $"RecordTopic{info.TopicId}_{srt.TestType}");
                    }

                    tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                    tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                }
                // Scrolls the enclosing scvRoot viewer to the bottom so the result and the button
                // are in view.
                SetToBottom(sender as FrameworkElement);
            }
        }
        #endregion

        #region ... 多选题答题完成事件 ...

        private async void CheckBoxTopicResultCompleted(object sender, CheckBoxResultEventArgs e)
        {
            List<(string Letter, string Content, bool IsCorrect)> resultList = e.ResultList;
            // A null or empty result list is ignored. Correctness requires every item to be
            // correct.
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as CheckBoxTopicControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                    info.IsShowAnswerInfo = true;
                    // When IsThreeCountNext is false, the learner may move on after any answer.
                    // When it is true, a wrong answer must be redone until RePraciteCount passes
                    // 1.
                    info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                    info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        // Gives partial credit: 100 divided by the item count, times the correct
                        // items, rounded by ChinaRound and cast to int. For example, 3 items with
                        // 2 correct gives 66.66… before rounding.
                        info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                        // Joins every item's content with spaces, whether or not that item was
                        // correct.
                        info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", resultList.Select(p => p.Content));
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                    SetToBottom(sender as FrameworkElement);
                }
            }
        }

        #endregion

        #region ... 图片归类答题操作 ...

        private async void PictureResult(object sender, EventArgs e)
        {
            await CloseAudio();
            if ((sender as ListenPictureSortControl)?.DataContext is TestingTopicInfo info)
            {
                info.IsAnswerTopic = true;
                // The topic is correct only when every picture in PictureList is marked correct.
                // If it is wrong, the sort answer is shown instead of the correct or own answer.
                info.IsCorrect = info.PictureList.Count(p => p.IsCorrect) == info.PictureList.Count;
                info.IsShowCorrectAnswer = false;
                info.IsShowSortAnswer = !info.IsCorrect;
                info.IsShowMyAnswer = false;
                info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || info.RePraciteCount > 1;
                info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                // The expected order is rebuilt from TopicAnswer on every result, split on "|"
                // with empty parts dropped. For example, "a||b|c" gives three entries: a, b and c.
                info.SortAnswer = info.TopicAnswer.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.ToBindableCollection();
                if (!info.IsFinishTopic && info.RePraciteCount < 1)
                {
                    // With 4 pictures and 3 correct, the score is 75. Each picture's SelectedNo is
                    // then joined with spaces as the saved answer.
                    info.TopicScore = (int)(100.0 / info.PictureList.Count * info.PictureList.Count(p => p.IsCorrect)).ChinaRound();
                    info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", info.PictureList.Select(p => p.SelectedNo));
                    tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                    tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                }
                SetToBottom(sender as FrameworkElement);
            }
        }
        #endregion

        #region ... 匹配词组答题结果 ...

        private async void MatchResult(object sender, MatchSentenceResultEventArgs e)
        {
            var resultList = e.ResultList;
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as MatchSentenceControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                    // First-attempt scoring happens before the subject-specific display settings,
                    // and it is the same for both branches.
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                        info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", resultList.Select(p => p.Content));
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                    // SubjectType 2 uses the answer-info view and the IsThreeCountNext rule. Other
                    // subjects show a sort or match answer, chosen by TopicType, when wrong, and
                    // do not check IsThreeCountNext.
                    if (info.SubjectType == 2)
                    {
                        info.IsShowAnswerInfo = true;
                        info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                    }
                    else
                    {
                        info.IsShowCorrectAnswer = false;
                        info.IsShowSortAnswer = new int[] { 11, 15 }.Contains(info.TopicType) && !info.IsCorrect;
                        info.IsShowMatchAnswer = info.TopicType == 7 && !info.IsCorrect;
                        info.IsShowMyAnswer = false;
                        info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || info.RePraciteCount > 1;
                        if (info.TopicType == 7)
                        {
                            // Pairs each "|"-separated part with its 1-based position, so "x|y"
                            // becomes (1, x) and (2, y).
                            info.MatchAnswer = info.TopicAnswer.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) => new Tuple<int, string>(i + 1, p)).ToBindableCollection();
                        }
                        else if (new int[] { 11, 15 }.Contains(info.TopicType))
                        {
                            info.SortAnswer = info.TopicAnswer.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.ToBindableCollection();
                        }
                    }
                    // The button text is set last because IsEnableNextTopic is computed in both
                    // branches above.
                    info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                    SetToBottom(sender as FrameworkElement);
                }
            }
        }
        #endregion

        #region ... 连词成句答题结果 ...

        private void ContinueWordSentenceResult(object sender, ContinueWordSentenceResultEventArgs e)
        {
            if ((sender as ContinueWordSentenceControl)?.DataContext is TestingTopicInfo info)
            {
                info.IsAnswerTopic = true;
                // Correctness comes straight from the event, and the correct answer is shown
                // whether the learner was right or wrong.
                info.IsCorrect = e.IsCorrect;
                info.IsShowCorrectAnswer = true;
                info.IsShowMyAnswer = false;
                info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || info.RePraciteCount > 1;
                info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                if (!info.IsFinishTopic && info.RePraciteCount < 1)
                {
                    info.TopicScore = e.IsCorrect ? 100 : 0;
                    info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", e.AnswerWordList);
                }
                // With TopicSource 2 and a ReadTestingDetailViewModel, the view model plays the
                // finish storyboard for unfinished topics and is told of every result. With any
                // other source, the local storyboards run on a first attempt only.
                if (TopicSource == 2)
                {
                    if (vm is ReadTestingDetailViewModel rtVM)
                    {
                        if (!info.IsFinishTopic)
                        {
                            rtVM.PlayTopicFinishStoryboard(info.IsCorrect);
                        }
                        rtVM.CurrentTopicFinish(info);
                    };
                }
                else
                {
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                }
                SetToBottom(sender as FrameworkElement);
            }
        }
        #endregion

        #region ... 附图题答题结果 ...

        private async void AttachmentResult(object sender, AttachmentProblemResultEventArgs e)
        {
            List<(int SortId, int AttachmentIndex, bool IsCorrect)> resultList = e.ResultList;
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as AttachmentProblemControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    // For SubjectType 2, the chosen attachment indexes are saved under
                    // "CNAttachmentTopic{id}" when the view model is a
                    // ChineseSynchroTestDetailViewModel. Both branches record only on a first
                    // attempt at an unfinished topic.
                    if (info.SubjectType == 2)
                    {
                        info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                        info.IsShowAnswerInfo = true;
                        info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                        info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                        if (!info.IsFinishTopic && info.RePraciteCount < 1)
                        {
                            info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                            // Keeps the attachment index of each result in order. For example,
                            // indexes 2, 0 and 1 are saved as "2 0 1".
                            info.AttachmentAnswer = resultList.Select(p => p.AttachmentIndex).ToList();
                            if (vm is ChineseSynchroTestDetailViewModel cst)
                            {
                                await vm?.SaveContentInfo(string.Join(" ", info.AttachmentAnswer), $"CNAttachmentTopic{info.TopicId}");
                            }
                            tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                            tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                        }

                    }
                    else
                    {
                        // Outside SubjectType 2, a finished topic is always marked incorrect, so
                        // next becomes available through IsFinishTopic alone. Its indexes go under
                        // "AttachmentTopic{id}" with a SynchroTestingDetailViewModel.
                        info.IsCorrect = info.IsFinishTopic ? false : resultList.Count(p => p.IsCorrect) == resultList.Count;
                        info.IsShowCorrectAnswer = false;
                        info.IsShowMyAnswer = false;
                        info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || info.RePraciteCount > 1;
                        info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                        if (!info.IsFinishTopic && info.RePraciteCount < 1)
                        {
                            info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                            info.AttachmentAnswer = resultList.Select(p => p.AttachmentIndex).ToList();
                            if (vm is SynchroTestingDetailViewModel sst)
                            {
                                await vm?.SaveContentInfo(string.Join(" ", info.AttachmentAnswer), $"AttachmentTopic{info.TopicId}");
                            }
                            tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                            tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                        }
                    }
                }
                SetToBottom(sender as FrameworkElement);
            }
        }

        #endregion

        #region ... 填空题+数学正确结果 ...

        private async void MathsFillResultCompleted(object sender, FillResultEventArgs e)
        {
            var resultList = e.ResultList;
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as MathsFillControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                    info.IsShowCorrectAnswer = !info.IsCorrect;
                    info.IsShowMyAnswer = false;
                    info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                    info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                    // Unlike most handlers here, the feedback storyboard runs on every attempt at
                    // an unfinished topic. The score and answer are still recorded only on the
                    // first attempt.
                    if (!info.IsFinishTopic)
                    {
                        if (info.RePraciteCount < 1)
                        {
                            info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                            info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", resultList.Select(p => p.MyAnswer));
                        }
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                }
                SetToBottom(sender as FrameworkElement);
            }
        }

        #endregion

        #region ... 数学公式输入相关 ...

        private void MathsInputLateXValueChanged(object sender, MathsEquationEventArgs e)
        {
            // Hides the equation input and passes the image bytes and LaTeX string to the selected
            // topic by assigning each and then clearing it. Both properties end up empty, so the
            // values reach the topic only through what the setters do on assignment.
            mathsInput.Visibility = Visibility.Collapsed;
            TopicList[fvList.SelectedIndex].InputImageBytes = e.InputEquationImg;
            TopicList[fvList.SelectedIndex].InputImageBytes = null;
            TopicList[fvList.SelectedIndex].MathsLateXStr = e.LateXString;
            TopicList[fvList.SelectedIndex].MathsLateXStr = "";
        }

        private void HiddenKeyboardedOperate(object sender, EventArgs e)
        {
            mathsInput.Visibility = Visibility.Collapsed;
            // Checks that a topic is selected before pulsing IsFillCancel on it, the same
            // set-then-clear pattern used elsewhere.
            if (fvList.SelectedIndex > -1)
            {
                TopicList[fvList.SelectedIndex].IsFillCancel = true;
                TopicList[fvList.SelectedIndex].IsFillCancel = false;
            }
        }

        private void PopupKeyboardOperate(object sender, MathsInputEventArgs e)
        {
            // Shows the equation input and moves focus into it so typing goes there at once.
            mathsInput.Visibility = Visibility.Visible;
            mathsInput.SetFocus();
        }

        #endregion

        #region ... 词汇题答题结果 ...

        private async void ChineseOptionWordFillResultCompleted(object sender, FillResultEventArgs e)
        {
            var resultList = e.ResultList;
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as ChineseOptionWordFillControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                    info.IsShowAnswerInfo = true;
                    info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                    info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                        // TopicType 14 joins the answers with "|" and other types with a space.
                        // For example, answers A and B become "A|B" or "A B".
                        info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(info.TopicType == 14 ? "|" : " ", resultList.Select(p => p.MyAnswer));
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                }
                SetToBottom(sender as FrameworkElement);
            }
        }
        #endregion

        #region ... 拼音题答题结果 ...

        private async void ChineseSpellFillResultCompleted(object sender, FillResultEventArgs e)
        {
            var resultList = e.ResultList;
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as ChineseSpellFillTopicControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                    info.IsShowAnswerInfo = true;
                    info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                    info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                        // Saves each blank's MyAnswer joined with spaces, and only on a first
                        // attempt at an unfinished topic.
                        info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", resultList.Select(p => p.MyAnswer));
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                }
                SetToBottom(sender as FrameworkElement);
            }
        }
        #endregion

        #region ... 句子修改题答题结果 ...

        private async void ChineseFillResultCompleted(object sender, FillResultEventArgs e)
        {
            var resultList = e.ResultList;
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as ChineseFillTopicControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                    info.IsShowAnswerInfo = true;
                    info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                    info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                        // Uses the same first-attempt rule as the other fill handlers: the answers
                        // are joined with spaces and the partial score is computed from the
                        // correct blanks.
                        info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", resultList.Select(p => p.MyAnswer));
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                }
                SetToBottom(sender as FrameworkElement);
            }
        }
        #endregion

        #region ... 英文段落选择填空及句子训练填空答题结果 ...

        private async void FillResultCompleted(object sender, FillResultEventArgs e)
        {
            var resultList = e.ResultList;
            if (resultList?.Count > 0)
            {
                await CloseAudio();
                if ((sender as WordFillControl)?.DataContext is TestingTopicInfo info)
                {
                    info.IsAnswerTopic = true;
                    info.IsCorrect = resultList.Count(p => p.IsCorrect) == resultList.Count;
                    // Shows the correct answer only when the topic is wrong. Below, a TopicSource
                    // of 2 sends feedback to the reading view model instead of the local
                    // storyboards.
                    info.IsShowCorrectAnswer = !info.IsCorrect;
                    info.IsShowMyAnswer = false;
                    info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                    info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        info.TopicScore = (int)(100.0 / resultList.Count * resultList.Count(p => p.IsCorrect)).ChinaRound();
                        info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : string.Join(" ", resultList.Select(p => p.MyAnswer));
                    }
                    if (TopicSource == 2)
                    {
                        if (vm is ReadTestingDetailViewModel rtVM)
                        {
                            if (!info.IsFinishTopic)
                            {
                                rtVM.PlayTopicFinishStoryboard(info.IsCorrect);
                            }
                            rtVM.CurrentTopicFinish(info);
                        };
                    }
                    else
                    {
                        if (!info.IsFinishTopic && info.RePraciteCount < 1)
                        {
                            tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                            tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                        }
                    }

                }
                SetToBottom(sender as FrameworkElement);
            }
        }
        #endregion

        #region ... 听录音选择，阅读选择，词汇，句子训练及会话训练选择，连词成句，词汇比较选择结果 ...

        private async void ChoiceResultCompleted(object sender, ChoiceResultEventArgs e)
        {
            if ((sender as ChoiceTopicControl)?.DataContext is TestingTopicInfo info)
            {
                info.IsAnswerTopic = true;
                info.IsCorrect = e.IsCorrect;
                // Disables further choices on this topic once it is answered.
                info.IsEnableSelected = false;
                info.IsEnableNextTopic = info.IsFinishTopic || info.IsCorrect || !info.IsThreeCountNext || info.RePraciteCount > 1;
                info.OnlyButtonText = info.IsEnableNextTopic ? "下一题" : "重做本题";
                if (!info.IsFinishTopic && info.RePraciteCount < 1)
                {
                    info.TopicScore = e.IsCorrect ? 100 : 0;
                    // Saves the chosen letter as the answer on a first attempt at an unfinished
                    // topic.
                    info.MyTopicAnswer = info.IsFinishTopic ? info.MyTopicAnswer : e.Letter;
                }
                // SubjectType 2 leaves audio playing and shows the answer info. Other subjects
                // close audio unless TopicType is 22, then mark the answer selected and show the
                // correct answer when wrong.
                if (info.SubjectType == 2)
                {
                    info.IsShowAnswerInfo = true;
                    if (!info.IsFinishTopic && info.RePraciteCount < 1)
                    {
                        tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                        tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                    }
                }
                else
                {
                    if (info.TopicType != 22)
                    {
                        await CloseAudio();
                    }

                    info.IsSelectedAnswer = true;
                    info.IsShowCorrectAnswer = !e.IsCorrect;
                    // The learner's own wrong answer is shown only when TopicSource is 1.
                    info.IsShowMyAnswer = TopicSource == 1 && !e.IsCorrect;
                    if (TopicSource == 2)
                    {
                        if (vm is ReadTestingDetailViewModel rtVM)
                        {
                            if (!info.IsFinishTopic)
                            {
                                rtVM.PlayTopicFinishStoryboard(info.IsCorrect);
                            }
                            rtVM.CurrentTopicFinish(info);
                        }
                    }
                    else
                    {
                        if (!info.IsFinishTopic && info.RePraciteCount < 1)
                        {
                            tasbTopic.IsStartCorrectStoryboard = info.IsCorrect;
                            tasbTopic.IsStartErrorStoryboard = !info.IsCorrect;
                        }
                    }
                }
                SetToBottom(sender as FrameworkElement);
            }
        }

        #endregion

        #region ... 面板选择题目改变操作 ...

        private async void TopicInfoSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the refresh when nothing is selected, which is the case while fvList has no
            // items or no selection.
            if (fvList.SelectedIndex > -1)
            {
                var info = TopicList[fvList.SelectedIndex];
                // Error mode writes the title and position into the error header, with the
                // position in parentheses such as "(3 / 10)". Otherwise the plain header gets "3 /
                // 10".
                if (IsErrorTopic)
                {
                    tbErrTitle.Text = info.TopicTitle;
                    tbErrIndex.Text = $"({fvList.SelectedIndex + 1} / {TopicList.Count})";
                }
                else
                {
                    tbTitle.Text = info.TopicTitle;
                    tbIndex.Text = $"{fvList.SelectedIndex + 1} / {TopicList.Count}";
                }

                // SubjectType 2 with TopicType 8 gets the reading pane. Its row takes the star
                // height, the topic row is limited to 53–440, the reading list is filled from
                // ReadText, and the splitter and shading are shown. Every other topic resets the
                // rows and clears the list.
                if (info.SubjectType == 2 && info.TopicType == 8)
                {
                    gdRowRead.Height = new GridLength(1, GridUnitType.Star);
                    gdRowTopic.MinHeight = 53;
                    gdRowTopic.MaxHeight = 440;
                    sclvReadList.Visibility = Visibility.Visible;
                    gdReadLines.Visibility = Visibility.Visible;
                    gsRead.Visibility = Visibility.Visible;
                    dseffList.Opacity = 0.3;
                    sclvReadList.ItemsSource = info.ReadText;
                }
                else
                {
                    gdRowRead.Height = new GridLength(1, GridUnitType.Auto);
                    gdRowTopic.Height = new GridLength(1, GridUnitType.Star);
                    gdRowTopic.MinHeight = 0;
                    gdRowTopic.MaxHeight = double.PositiveInfinity;
                    sclvReadList.Visibility = Visibility.Collapsed;
                    gdReadLines.Visibility = Visibility.Collapsed;
                    gsRead.Visibility = Visibility.Collapsed;
                    dseffList.Opacity = 0;
                    sclvReadList.ItemsSource = null;
                }

                // Only the selected topic keeps IsFillCurrent true.
                TopicList.ForEach(p => p.IsFillCurrent = false);
                info.IsFillCurrent = true;
                // Starts the audio automatically only for an unfinished, unanswered topic that
                // shows an audio icon and has an audio URL.
                if (!info.IsFinishTopic && !info.IsAnswerTopic && info.IsShowAudioIcon && !string.IsNullOrEmpty(info.TopicAudioUrl))
                {
                    await SetAudioPlay(info);
                }
            }
        }
        #endregion

        #region ... 媒体切换，播放截止时间 ...

        private async void MediaMediaEnded(object sender, EventArgs e)
        {
            // Any ending clears isRecord, so later position changes enforce topic end times again.
            // Audio is closed only while a topic is selected.
            isRecord = false;
            if (fvList.SelectedIndex > -1)
            {
                await CloseAudio();
            }
        }
        private async void MediaPositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Pauses topic audio once it reaches TopicAudioEndTime. This happens only for topics
            // whose TopicAudioStartTime is 0 or more, and never during recording playback. For
            // example, with a start of 5000 and an end of 12000, SetAudioPlay seeks to 5 s and
            // this pauses at 12 s.
            if (isRecord || fvList.SelectedIndex <= -1 || TopicList[fvList.SelectedIndex].TopicAudioStartTime <= -1 || media.Position.TotalMilliseconds < TopicList[fvList.SelectedIndex].TopicAudioEndTime)
            {
                return;
            }
            try
            {
                await media.Pause();
            }
            catch (Exception ex)
            {
                vm?.Logger.Error(ex, $"{this}___{ex.Message}");
            }
            // The selected topic's IsPlayAudio is cleared even when the pause threw.
            TopicList[fvList.SelectedIndex].IsPlayAudio = false;
        }

        #endregion

        private async void TestingTopicInfoControlUnloaded(object sender, RoutedEventArgs e)
        {
            // Closes audio on unload so playback does not continue after the control leaves the
            // tree.
            await CloseAudio();
        }

        #region ... 控件Loaded事件 ...
        private void TestingTopicInfoControlLoaded(object sender, RoutedEventArgs e)
        {
            // Captures the view model from DataContext only here, so it reflects the DataContext
            // at load time.
            vm = DataContext as ViewModelBase;
            if (IsErrorTopic)
            {
                tbErrIndex.Margin = new Thickness(2, 0, 0, 0);
                imgDel.Visibility = Visibility.Visible;
            }
            else
            {
                // The two modes use different index blocks, and each gets its own margin before
                // the visibility switch below.
                tbIndex.Margin = new Thickness(0, 0, 0, 12);
            }
            gdErrorTitle.Visibility = IsErrorTopic ? Visibility.Visible : Visibility.Collapsed;
            tbIndex.Visibility = IsErrorTopic ? Visibility.Collapsed : Visibility.Visible;
            tbTitle.Visibility = IsErrorTopic ? Visibility.Collapsed : Visibility.Visible;
            // The binding is set in code so the quit dialog's visibility follows
            // QuitPromptVisibility on this control.
            scQuitDia.SetBinding(VisibilityProperty, new System.Windows.Data.Binding() { Source = this, Path = new PropertyPath("QuitPromptVisibility") });
            // Subscribes to the media events here, so segment pausing and end handling apply only
            // after Loaded.
            media.PositionChanged += MediaPositionChanged;
            media.MediaEnded += MediaMediaEnded;
            lineHeader.Visibility = gdHeader.Visibility = IsWantHeader ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region ... 题目操作，播放时间 ...

        /// <summary>
        /// 滚动到底部
        /// </summary>
        private void SetToBottom(FrameworkElement ele)
        {
            // Walks up from the element to an SCScrollViewer named scvRoot. A null element or no
            // match does nothing.
            var scv = ele?.GetParentByType<SCScrollViewer>("scvRoot");
            scv?.ScrollToBottom();
        }

        private void KeepTime(bool isClose)
        {
            // KeepTime(true) stops the timer and drops it. KeepTime(false) creates one only if
            // none exists, so repeated starts do not stack timers.
            if (isClose)
            {
                timer?.Stop();
                timer = null;
            }
            else if (timer == null)
            {
                timer = CommonHelper.CreateTimeKeeping(() =>
                {
                    // Each tick adds one to TopicUseTime and formats it as seconds. For example,
                    // 125 shows "02:05" and 3725 shows "01:02:05", with hours only when they are
                    // nonzero.
                    TimeSpan time = TimeSpan.FromSeconds(++TopicUseTime);
                    tbTime.Text = $"{(time.Hours > 0 ? string.Format("{0:D2}:", time.Hours) : "")}{time.Minutes:D2}:{time.Seconds:D2}";
                }, 1, false);
            }
        }

        /// <summary>
        /// 关闭应用程序音频
        /// </summary>
        private async Task CloseAudio()
        {
            try
            {
                // Errors from closing are logged rather than thrown, so callers can await this
                // from event handlers.
                await media.Close();
                // The flags are set on the selected topic, which need not be the topic whose audio
                // was playing.
                if (TopicList?.Count > 0 && fvList.SelectedIndex > -1)
                {
                    TopicList[fvList.SelectedIndex].IsPlayAudio = false;
                    TopicList[fvList.SelectedIndex].IsCloseAudio = true;
                }
            }
            catch (Exception ex)
            {
                vm?.Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        /// <summary>
        /// 设置播放音频
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private async Task SetAudioPlay(TestingTopicInfo info)
        {
            if (info != null)
            {
                try
                {
                    // Clears isRecord so the topic's end time applies again, and sets IsPlayAudio
                    // before the media is opened.
                    isRecord = false;
                    info.IsPlayAudio = true;
                    await media.Open(new Uri(info.TopicAudioUrl, UriKind.RelativeOrAbsolute));
                    await media.Play();
                    // The seek happens after Play and a 200 ms delay. Topics with a
                    // TopicAudioStartTime of -1 play from the beginning.
                    await Task.Delay(200);
                    if (info.TopicAudioStartTime > -1)
                    {
                        await media.Seek(TimeSpan.FromMilliseconds(info.TopicAudioStartTime));
                    }
                }
                catch (Exception ex)
                {
                    vm?.Logger.Error(ex, $"{this}___{ex.Message}");
                }
            }
        }
        #endregion

    }
}
