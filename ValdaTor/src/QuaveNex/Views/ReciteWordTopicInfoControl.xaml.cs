/*
 * A WPF user control that shows one word-recitation question and reports how it was answered.
 * Setting TopicInfo to a non-null entity with a positive WordId picks a DataTemplate by topic
 * type, swaps it into ccTopic, shows the answer panel, scrolls to the top and, for listening
 * types, starts the audio. Answer events raised from the templates (spelling, choosing, recording)
 * mark TopicInfo as answered, store correctness and ask the detail view model to play its finish
 * storyboard. The view model is read from DataContext on Loaded, so handlers that cast it skip
 * their view-model work until then.
 */
using QuaveNex.ViewModels;
using QuaroDor.ReviewInfo;
using ValdaTor;
using RenraVex;
using RalriRel;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteWordTopicInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteWordTopicInfoControl : UserControl
    {
        #region TopicInfo依赖属性
        /// <summary>
        /// Registered with a null default; OnTopicInfoChanged runs whenever the bound value
        /// changes, including when it is cleared to null.
        /// </summary>
        public static readonly DependencyProperty TopicInfoProperty = DependencyProperty.Register("TopicInfo", typeof(LevelWordTopicInfo), typeof(ReciteWordTopicInfoControl), new PropertyMetadata(null, new PropertyChangedCallback(OnTopicInfoChanged)));

        /// <summary>
        /// Assigned only in the Loaded handler; every handler casts it to ReciteWordDetailViewModel
        /// and skips its view-model call when the cast yields null.
        /// </summary>
        private ViewModelBase vm = null;
        /// <summary>
        /// 题目信息
        /// </summary>
        public LevelWordTopicInfo TopicInfo
        {
            get { return (LevelWordTopicInfo)GetValue(TopicInfoProperty); }
            set { SetValue(TopicInfoProperty, value); }
        }
        private static void OnTopicInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value leaves the current template and content on screen.
            if (e.NewValue != null)
            {
                LevelWordTopicInfo newEntity = e.NewValue as LevelWordTopicInfo;
                ReciteWordTopicInfoControl wordTopicInfo = d as ReciteWordTopicInfoControl;
                // A WordId of zero or less also leaves the previous question displayed.
                if (newEntity.WordId > 0)
                {
                    wordTopicInfo.SetTopicDataInfo();
                    // Forces a layout pass so the newly applied template is measured before the
                    // scroll viewer is reset to the top.
                    wordTopicInfo.UpdateLayout();
                    wordTopicInfo.gpAnswer.Visibility = Visibility.Visible;
                    wordTopicInfo.svTopic.ScrollToTop();
                    // Only these four listening types play their audio automatically; every other
                    // type waits for the user to press play.
                    if (new int[] { (int)RenraVex.TopicType.ListenVoiceOptionMeaning, (int)RenraVex.TopicType.ListenVoiceOptionWord, (int)RenraVex.TopicType.ListenVoiceSpellWord, (int)RenraVex.TopicType.ListenSentenceVoiceSpellWord }.Contains(newEntity.TopicType))
                    {
                        // The handler is called directly with null event args, which it does not
                        // read; before Loaded has set vm, nothing plays.
                        wordTopicInfo.PlayVoiceClick(wordTopicInfo, null);
                    }
                }
            }
        }
        #endregion

        public ReciteWordTopicInfoControl()
        {
            InitializeComponent();
            this.Loaded += ReciteWordTopicInfoControlLoaded;
        }

        /// <summary>
        /// 下一题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void NextTopicClick(object sender, RoutedEventArgs e)
        {
            ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
            if (vm != null)
            {
                await vm.NextTopic();
            }
        }

        /// <summary>
        /// 查看解析
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LookAnalyzeClick(object sender, RoutedEventArgs e)
        {
            ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
            if (vm != null)
            {
                // IsShowImage becomes true only when WImage is non-empty, and is set before the
                // analysis mask is shown.
                this.TopicInfo.IsShowImage = TopicInfo.WImage.Length > 0;
                vm.IsShowAnalyzeMask = true;
            }
        }

        #region  填写完成
        /// <summary>
        /// The argument arrives as object and is unboxed to bool, so a sender passing any other
        /// type makes this cast throw.
        /// </summary>
        private void WordSpellFinished(object sender, object e)
        {
            this.TopicInfo.IsAnswerTopic = true;
            this.TopicInfo.IsSpellAnswer = true;
            this.TopicInfo.IsCorrect = (bool)e;
            ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
            if (vm != null)
            {
                vm.PlayTopicFinishStoryboard(TopicInfo.IsCorrect);
            }
            // After answering, the bottom of the scroll viewer is brought into view.
            svTopic.ScrollToBottom();
        }
        #endregion

        #region 选项完成
        private void ChoiceResultFinished(object sender, ChoiceResultEventArgs e)
        {
            this.TopicInfo.IsAnswerTopic = true;
            this.TopicInfo.IsSelectedAnswer = true;
            this.TopicInfo.IsCorrect = e.IsCorrect;
            // The chosen option's letter is kept alongside correctness so the answered state can
            // show which option was picked.
            this.TopicInfo.SelectedAnswerText = e.Letter;
            ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
            if (vm != null)
            {
                vm.PlayTopicFinishStoryboard(TopicInfo.IsCorrect);
            }
            svTopic.ScrollToBottom();
        }
        #endregion

        #region 点击图片播放题目音频
        /// <summary>
        /// Clicking the image and clicking the play button both end in the same PlayVoiceContent
        /// call with no path.
        /// </summary>
        private void ImageSoundClick(object sender, RoutedEventArgs e)
        {
            ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
            if (vm != null)
            {
                vm.PlayVoiceContent();
            }
        }
        #endregion

        #region 播放音频
        private void PlayVoiceClick(object sender, RoutedEventArgs e)
        {
            ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
            if (vm != null)
            {
                vm.PlayVoiceContent();
            }
        }
        #endregion

        #region 播放录音文件
        private void PlayRecordVoice(object sender, SolnoroBaseEventArgs e)
        {
            // The recording lives under the application base directory with ".wav" appended, e.g.
            // RecordPath "rec\12" becomes BaseDirectory\rec\12.wav.
            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TopicInfo.RecordPath + ".wav");
            if (File.Exists(fullPath))
            {
                ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
                if (vm != null)
                {
                    // When BoolValue is true the file is played through PlayVoiceContent;
                    // otherwise the flag is set to true and the same args object is passed to
                    // MediaPositionHandle.
                    if (e.BoolValue)
                    {
                        vm.PlayVoiceContent(fullPath);
                    }
                    else
                    {
                        e.BoolValue = true;
                        vm.MediaPositionHandle(e);
                    }
                }
            }
            else
            {
                // Shown when no recording file exists at the computed path.
                this.vm.NotifyInfo("暂无音频数据");
            }
        }

        /// <summary>
        /// 计算分值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void RecordFinished(object sender, EventArgs e)
        {
            // Scoring runs only once per topic: after IsAnswerTopic is set, later RecordFinished
            // events do nothing.
            if (TopicInfo != null && !TopicInfo.IsAnswerTopic)
            {
                // The loading overlay is cleared after scoring returns; ReviewDataResult gives null
                // rather than throwing, so the clearing call below is always reached.
                this.vm.LoadingOperate("计算分值中");
                // A null result or null ResultInfo anywhere in the chain yields a score of 0, so a
                // failed review counts as incorrect.
                double totalScore = (await ReviewManager.ReviewDataResult(ReviewType.WordReview, AppConfigDataInfo.ReviewEngine, AppConfigDataInfo.UserId.ToString(), TopicInfo.Word, TopicInfo.RecordPath + ".wav"))?.ResultInfo?.TotalScore ?? 0;
                // The pass mark is strictly above 60: a score of 75 is correct, while exactly 60
                // is not.
                TopicInfo.IsCorrect = totalScore > 60;
                TopicInfo.IsAnswerTopic = true;
                TopicInfo.IsVoiceAnswer = true;
                // An empty message is passed to LoadingOperate after scoring, once the answer
                // flags have been set.
                this.vm.LoadingOperate("");
                ReciteWordDetailViewModel vm = this.vm as ReciteWordDetailViewModel;
                if (vm != null)
                {
                    vm.PlayTopicFinishStoryboard(TopicInfo.IsCorrect);
                }
            }
        }
        #endregion

        /// <summary>
        /// DataContext is read once here; a DataContext changed after Loaded is not picked up by
        /// the handlers.
        /// </summary>
        private void ReciteWordTopicInfoControlLoaded(object sender, RoutedEventArgs e)
        {
            vm = this.DataContext as ViewModelBase;
        }

        /// <summary>
        /// 根据题目类型动态加载题目模板
        /// </summary>
        private void SetTopicDataInfo()
        {
            if (this.TopicInfo != null)
            {
                string resourceName = string.Empty;
                // Template and content are cleared first, so a topic type with no matching case
                // leaves the question area empty instead of showing the previous question.
                this.ccTopic.ContentTemplate = null;
                this.ccTopic.Content = null;
                switch (TopicInfo.TopicType)
                {
                    case (int)RenraVex.TopicType.LookWordReadWord:
                        resourceName = "ReciteWordLookWordReadWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookMeaningReadWord:
                        resourceName = "ReciteWordLookMeaningReadWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookPictureReadWord:
                        resourceName = "ReciteWordLookPictureReadWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookWordOptionMeaning:
                        resourceName = "ReciteWordLookWordOptionMeaningDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookMeaningOptionWord:
                        resourceName = "ReciteWordLookMeaningOptionWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookImageOptionWord:
                        resourceName = "ReciteWordLookImageOptionWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.ListenVoiceOptionMeaning:
                        resourceName = "ReciteWordListenVoiceOptionMeaningDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookWordOptionPicture:
                        resourceName = "ReciteWordLookWordOptionPictureDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.ListenVoiceOptionWord:
                        resourceName = "ReciteWordListenVoiceOptionWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.ListenSentenceVoiceSpellWord:
                        resourceName = "ReciteWordListenSentenceVoiceSpellWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.ListenVoiceSpellWord:
                        resourceName = "ReciteWordListenVoiceSpellWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookMeaningSpellWord:
                        resourceName = "ReciteWordLookMeaningSpellWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookPictureSpellWord:
                        resourceName = "ReciteWordLookPictureSpellWordDataTemplate";
                        break;

                    case (int)RenraVex.TopicType.LookPictureCompleteSpellWord:
                        resourceName = "ReciteWordLookPictureCompleteSpellWordDataTemplate";
                        break;
                }
                // resourceName stays empty only when no case matched.
                if (!string.IsNullOrEmpty(resourceName))
                {
                    // The template is looked up only in this control's own Resources; a missing
                    // key makes the as-cast give a null template while the content is still set.
                    this.ccTopic.ContentTemplate = this.Resources[resourceName] as DataTemplate;
                    this.ccTopic.Content = TopicInfo;
                }
            }
        }
    }
}
