/*
 * Plays a list of words one by one in a carousel, voicing each stored clip a set number of times,
 * then waiting on a timer before moving to the next item; the user can also record and score their
 * own reading. Selection flows from the SelectedIndex property into SetWordsIndex, which binds and
 * selects carList. Each carList selection change resets the repeat count, loads the saved score
 * and calls PlayVoice. When a clip ends, rCount is compared to count to decide between replaying
 * and starting the interval timer, whose tick advances the carousel; at the last word the finished
 * panel is shown instead. A settings dialog edits wordSaveInfo, a separate copy of isUS, interval
 * and count that OkClick commits and CancelClick discards.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;

using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ShaneControl;
using RenraVex;
using System.IO;
using ValdaTor;

using QuaroDor;
using QuaroDor.ReviewInfo;
using static QuaroDor.ReviewInfo.ReviewManager;
using ShaneControl.Common;

namespace QuaveNex.Views
{
    /// <summary>
    /// WordsPlayControl.xaml 的交互逻辑
    /// </summary>
    public partial class WordsPlayControl : UserControl
    {
        public WordsPlayControl()
        {
            InitializeComponent();
            // Loaded is where the view model and the initial settings copy are taken from the
            // control.
            Loaded += WordsPlayControlLoaded;
        }

        public static readonly DependencyProperty WordsListProperty =
           DependencyProperty.Register("WordsList", typeof(IList<CourseWordsItemInfo>),
          typeof(WordsPlayControl),
           new PropertyMetadata(null));

        public IList<CourseWordsItemInfo> WordsList
        {
            get { return (IList<CourseWordsItemInfo>)GetValue(WordsListProperty); }
            set { SetValue(WordsListProperty, value); }
        }

        /// <summary>
        /// The default of -1 makes SetWordsIndex clear carList; the callback runs only when the
        /// value actually changes.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex",
                                        typeof(int),
                                        typeof(WordsPlayControl),
                                        new PropertyMetadata(-1, new PropertyChangedCallback(OnSelectedIndexChanged)));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Setting this to true counts as the end of one reading, like a finished clip; the
        /// callback runs only on a change, so the value must return to false before it can fire
        /// again.
        /// </summary>
        public static readonly DependencyProperty IsSwitchWordProperty =
          DependencyProperty.Register("IsSwitchWord",
                                     typeof(bool),
                                     typeof(WordsPlayControl),
                                     new PropertyMetadata(false, OnIsSwitchWordChanged));

        public bool IsSwitchWord
        {
            get { return (bool)GetValue(IsSwitchWordProperty); }
            set { SetValue(IsSwitchWordProperty, value); }
        }

        private async static void OnIsSwitchWordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool && (bool)e.NewValue)
            {
                //切换保存记录
                var control = d as WordsPlayControl;
                // Same repeat rule as MediaWordMediaEnded: with count 2, the first end gives
                // rCount 1, so the word plays again; the second gives 2, so the interval timer
                // starts instead.
                control.rCount++;
                if (control.rCount < control.count && !control.isPause)
                {
                    await control.PlayVoice(1);
                }
                else
                {
                    // While paused, neither a replay nor the timer starts, so playback stays on
                    // the current word until resumed.
                    if (!control.isPause)
                    {
                        control.WordsPlayIntervalTime(false);
                    }
                }
            }
        }

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as WordsPlayControl).SetWordsIndex();
        }

        //播放结束
        private void BackPlayClick(object sender, RoutedEventArgs e)
        {
            mediaWord.Close();
            bdFinished.Visibility = Visibility.Hidden;
            btnResPlay.Visibility = Visibility.Hidden;
            gdOp.Visibility = Visibility.Visible;
            vm?.BackPage();
        }

        private void ResPlayClick(object sender, RoutedEventArgs e)
        {
            bdFinished.Visibility = Visibility.Hidden;
            btnResPlay.Visibility = Visibility.Hidden;
            gdOp.Visibility = Visibility.Visible;
            // When this changes the index to 0, WordListSelectionChanged starts playback again
            // from the first word.
            carList.SelectedIndex = 0;
        }

        //阅读方式，美音或英音
        private void ReadIsUSMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var setting = sender as Border;
            if (setting != null && wordSaveInfo != null)
            {
                // The Border's Tag holds the option as text read by Convert.ToBoolean, so it must
                // be "True" or "False" in any casing, or a FormatException is thrown.
                var tagVal = setting.Tag as string;
                if (tagVal != null)
                {
                    // Only the pending copy changes here; isUS stays unchanged until OkClick, and
                    // SetSettingBgColor(false) only repaints the highlights.
                    wordSaveInfo.IsUSVoice = Convert.ToBoolean(tagVal);
                    SetSettingBgColor(false);
                }
            }
        }

        //阅读间隔
        private void ReadIntervalMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var setting = sender as Border;
            if (setting != null && wordSaveInfo != null)
            {
                var tagVal = setting.Tag as string;
                if (tagVal != null)
                {
                    // The Tag must parse as an integer; SetSettingBgColor highlights only 3, 6 or
                    // 9, so other values leave every interval option grey.
                    wordSaveInfo.ReadInterval = Convert.ToInt32(tagVal);
                    SetSettingBgColor(false);
                }
            }
        }

        //读几遍
        private void ReadCountMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var setting = sender as Border;
            if (setting != null && wordSaveInfo != null)
            {
                var tagVal = setting.Tag as string;
                if (tagVal != null)
                {
                    // Only 1, 2 and 3 get a highlight; once OkClick copies the value into count,
                    // it sets how many times each word is voiced.
                    wordSaveInfo.ReadCount = Convert.ToInt32(tagVal);
                    SetSettingBgColor(false);
                }
            }
        }

        //设置取消事件
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            scdSetting.Visibility = Visibility.Hidden;
            // Dropping the edited copy and passing true rebuilds wordSaveInfo from the committed
            // isUS, interval and count, so the dialog reopens showing the values in use.
            wordSaveInfo = null;
            SetSettingBgColor(true);
        }

        //设置确认事件
        private async void OkClick(object sender, RoutedEventArgs e)
        {
            // wordSaveInfo is kept rather than cleared, so it already matches the committed fields
            // the next time the dialog opens.
            isUS = wordSaveInfo.IsUSVoice;
            interval = wordSaveInfo.ReadInterval;
            count = wordSaveInfo.ReadCount;
            scdSetting.Visibility = Visibility.Hidden;
            // Stopping the timer discards one built with the old interval, and resetting rCount
            // applies the new count to the current word from its first reading.
            WordsPlayIntervalTime(true);
            rCount = 0;
            await PlayVoice(1);
        }

        //设置
        private void SettingClick(object sender, RoutedEventArgs e)
        {
            scdSetting.Visibility = Visibility.Visible;
        }

        //下一个单词
        private void NextWordMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // If this is not the last item, moving the selection lets WordListSelectionChanged
            // play the next word.
            if (carList.SelectedIndex < carList.Items.Count - 1)
            {
                carList.SelectedIndex++;
                return;
            }
            // At the last item the timer stops and the finished panel replaces the controls; the
            // interval timer reaches this path by calling the handler with a null event argument.
            WordsPlayIntervalTime(true);
            bdFinished.Visibility = Visibility.Visible;
            btnResPlay.Visibility = Visibility.Visible;
            gdOp.Visibility = Visibility.Hidden;
        }

        //上一个单词
        private void PrevWordMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (carList.SelectedIndex > 0)
            {
                carList.SelectedIndex--;
            }
        }

        //播放暂停
        private async void PlayPauseWordMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isPause)
            {
                // Resuming restarts the current word from its first reading rather than from where
                // it stopped.
                isPause = false;
                rCount = 0;
                await PlayVoice(1);
            }
            else
            {
                isPause = true;
                // Both item flags are reset so the bound display no longer shows the word as
                // playing; stopping the timer keeps the carousel from advancing while paused.
                WordsList[carList.SelectedIndex].IsPlayWord = false;
                WordsList[carList.SelectedIndex].MyVoiceIsPlayFinish = true;
                await mediaWord.Close();
                WordsPlayIntervalTime(true);
            }
            imgPlay.Visibility = isPause ? Visibility.Visible : Visibility.Hidden;
            imgPause.Visibility = isPause ? Visibility.Hidden : Visibility.Visible;
        }

        //录音播放
        private async void RecordReviewControlPlayRecordVoicing(object sender, SolnoroBaseEventArgs e)
        {
            if (carList?.SelectedIndex > -1)
            {
                // The timer is stopped so the carousel does not move on while the recording plays.
                WordsPlayIntervalTime(true);
                WordsList[carList.SelectedIndex].IsPlayWord = false;
                WordsList[carList.SelectedIndex].MyVoiceIsPlayFinish = false;
                // The recording path is RecordPath with ".wav" appended, the same file the scoring
                // step in RecordReviewControlRecordCompleted reads.
                await mediaWord.Open(new Uri($"{WordsList[carList.SelectedIndex].RecordPath}.wav", UriKind.RelativeOrAbsolute));
                await mediaWord.Play();
            }
        }

        //录音完成
        private async void RecordReviewControlRecordCompleted(object sender, EventArgs e)
        {
            if (carList?.SelectedIndex > -1)
            {
                vm.LoadingOperate("计算分值中");
                var res = await ReviewDataResult(ReviewType.WORD, AppConfigDataInfo.ReviewEngine, AppConfigDataInfo.UserId.ToString(), WordsList[carList.SelectedIndex].Word, $"{WordsList[carList.SelectedIndex].RecordPath}.wav");
                // A missing result or result info gives a score of 0; the value then goes through
                // ChinaRound(0) before it is saved and shown.
                var score = res?.ResultInfo?.TotalScore ?? 0.00;
                score = score.ChinaRound(0);
                // Scores are stored under "WordTable_" plus the word, the same key
                // WordListSelectionChanged reads back, so words with identical text share one
                // score.
                await vm.SaveContentInfo(score, $"WordTable_{WordsList[carList.SelectedIndex].Word}");
                WordsList[carList.SelectedIndex].IsExistsRecord = true;
                WordsList[carList.SelectedIndex].ScoreText = score.ToString();//更新分值
                vm.LoadingOperate("");
            }
        }

        //播放原声
        private async void RecordReviewControlPlayVoicing(object sender, SolnoroBaseEventArgs e)
        {
            WordsPlayIntervalTime(true);
            await PlayVoice(1);
        }

        private async void SentenceSoundClick(object sender, RoutedEventArgs e)
        {
            // Type 2 voices the item's EnContent, fetched through the view model.
            WordsPlayIntervalTime(true);
            await PlayVoice(2);
        }

        //播放完成
        private async void MediaWordMediaEnded(object sender, EventArgs e)
        {
            if (WordsList?.Count > 0)
            {
                WordsList[carList.SelectedIndex].IsPlayWord = false;
                WordsList[carList.SelectedIndex].MyVoiceIsPlayFinish = true;
                // rCount counts finished readings of the current word; selection changes, resuming
                // and confirming settings each reset it to 0.
                rCount++;
                if (rCount < count && !isPause)
                {
                    await PlayVoice(1);
                }
                else
                {
                    if (!isPause)
                    {
                        // Once the readings are used up, the interval timer starts; its tick
                        // performs the move to the next word.
                        WordsPlayIntervalTime(false);
                    }
                }
            }
        }

        //改变单词选项
        private async void WordListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // isFirst stays true until SetWordsIndex first binds ItemsSource, and index -1 comes
            // from SetWordsIndex resetting the selection; both cases skip playback.
            if (!isFirst && carList.SelectedIndex > -1)
            {
                rCount = 0;
                WordsPlayIntervalTime(true);
                // Writing the index back keeps the bound SelectedIndex in step with manual and
                // timer-driven moves.
                SelectedIndex = carList.SelectedIndex;
                // The title shows a 1-based position: index 4 in a list of 10 gives (5/10).
                txtCourseUnitTitle.Text = $"单词播放({SelectedIndex+1}/{WordsList.Count})";//修改单词计数显示
                //获取评分
                var wordname = WordsList[carList.SelectedIndex];
                var res = await vm?.GetContentInfo<double>($"WordTable_{WordsList[carList.SelectedIndex].Word}");
                wordname.ScoreText = $"{res.ToString()}";
                await PlayVoice(1);
            }
        }
        //加载控件
        private void WordsPlayControlLoaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is not a ViewModelBase, vm is null and only the view model calls
            // guarded by ?. are skipped.
            vm = DataContext as ViewModelBase;
            SetSettingBgColor(true);
        }

        private bool isFirst = true;
        private ViewModelBase vm;
        /// <summary>
        /// The defaults match the 9 interval and single-reading options; interval is passed to
        /// CommonHelper.CreateTimeKeeping each time a timer is built.
        /// </summary>
        private int interval = 9;
        private int count = 1;
        private WordsReadSettingSaveInfo wordSaveInfo;
        private bool isUS;
        private int rCount;
        private bool isPause;
        /// <summary>
        /// Null when no wait is pending; WordsPlayIntervalTime(true) stops and clears it, and false
        /// creates one only if it is null, so at most one timer exists.
        /// </summary>
        DispatcherTimer intervalTimer;
        private void WordsPlayIntervalTime(bool isClose)
        {
            if (isClose)
            {
                intervalTimer?.Stop();
                intervalTimer = null;
            }
            else
            {
                if (intervalTimer == null)
                {
                    intervalTimer = CommonHelper.CreateTimeKeeping(() =>
                    {
                        // With 3 words at index 1, the tick selects index 2 and closes its own
                        // timer; a new one is made only after that word's readings end. At index
                        // 2, the tick shows the finished panel instead.
                        if (carList.SelectedIndex < WordsList.Count - 1)
                        {
                            carList.SelectedIndex++;
                            WordsPlayIntervalTime(true);
                        }
                        else
                        {
                            NextWordMouseLeftButtonUp(imgNext, null);
                        }
                    }, interval);
                }
            }
        }
        /// <summary>
        /// 设置读词设置背景颜色
        /// </summary>
        private void SetSettingBgColor(bool isNew = false)
        {
            if (isNew)
            {
                // With true, a missing copy is rebuilt from the committed fields; with false, only
                // an existing copy is repainted.
                if (wordSaveInfo == null)
                {
                    // The dialog edits a copy built from the current voice, interval and count.
                    wordSaveInfo = new WordsReadSettingSaveInfo() { IsUSVoice = isUS, ReadInterval = interval, ReadCount = count };
                }
            }
            if (wordSaveInfo != null)
            {
                // The first color marks the chosen option and the second marks the rest; the US
                // and UK borders test the same flag, so exactly one of them is highlighted.
                bdUSBgColor.Background = new SolidColorBrush(wordSaveInfo.IsUSVoice ? "#FF00BA6B".StringToHexStringToColor() : "#FF999999".StringToHexStringToColor());
                bdUKBgColor.Background = new SolidColorBrush(wordSaveInfo.IsUSVoice ? "#FF999999".StringToHexStringToColor() : "#FF00BA6B".StringToHexStringToColor());
                bdIntervalThreeBgColor.Background = new SolidColorBrush(wordSaveInfo.ReadInterval == 3 ? "#FF00BA6B".StringToHexStringToColor() : "#FF999999".StringToHexStringToColor());
                bdIntervalSixBgColor.Background = new SolidColorBrush(wordSaveInfo.ReadInterval == 6 ? "#FF00BA6B".StringToHexStringToColor() : "#FF999999".StringToHexStringToColor());
                bdIntervalNineBgColor.Background = new SolidColorBrush(wordSaveInfo.ReadInterval == 9 ? "#FF00BA6B".StringToHexStringToColor() : "#FF999999".StringToHexStringToColor());
                bdReadOneCountBgColor.Background = new SolidColorBrush(wordSaveInfo.ReadCount == 1 ? "#FF00BA6B".StringToHexStringToColor() : "#FF999999".StringToHexStringToColor());
                bdReadTwoCountBgColor.Background = new SolidColorBrush(wordSaveInfo.ReadCount == 2 ? "#FF00BA6B".StringToHexStringToColor() : "#FF999999".StringToHexStringToColor());
                bdReadThreeCountBgColor.Background = new SolidColorBrush(wordSaveInfo.ReadCount == 3 ? "#FF00BA6B".StringToHexStringToColor() : "#FF999999".StringToHexStringToColor());
            }
        }

        /// <summary>
        /// 1：读单词  2：读句子
        /// </summary>
        /// <returns></returns>
        private async Task PlayVoice(int type)
        {
            // type 1 plays the stored word audio in the chosen voice and marks the item as playing.
            // type 2 fetches the sentence pronunciation from the view model. Any other type plays
            // nothing.
            if (carList?.SelectedIndex > -1)
            {
                MemoryStream ms = null;
                switch (type)
                {
                    case 1:
                        // The clip comes from the word's stored byte array: the US voice when isUS
                        // is true, otherwise the UK voice.
                        ms = new MemoryStream(isUS ? WordsList[carList.SelectedIndex].USVoice : WordsList[carList.SelectedIndex].UKVoice);
                        WordsList[carList.SelectedIndex].MyVoiceIsPlayFinish = true;
                        // IsPlayWord marks the item as playing; MediaWordMediaEnded and pausing
                        // set it back to false.
                        WordsList[carList.SelectedIndex].IsPlayWord = true;
                        break;
                    case 2:
                        ms = new MemoryStream(await vm?.GetAndSaveWordPronounce(WordsList[carList.SelectedIndex].EnContent));
                        break;
                }
                // ms stays null for any type other than 1 or 2, so nothing is opened.
                if (ms != null)
                {
                    MediaInputStream msInput = new MediaInputStream(ms);
                    await mediaWord.Open(msInput);
                    await Task.Delay(200);
                    await mediaWord.Play();
                }
            }
        }

        /// <summary>
        /// 读取数据项
        /// </summary>
        private void SetWordsIndex()
        {
            if (SelectedIndex > -1)
            {
                if (WordsList?.Count > 0)
                {
                    // ItemsSource is bound only while it is null, so a later WordsList is picked
                    // up only after an index of -1 or an empty list clears it.
                    if (carList.ItemsSource == null)
                    {
                        bdFinished.Visibility = Visibility.Hidden;
                        btnResPlay.Visibility = Visibility.Hidden;
                        gdOp.Visibility = Visibility.Visible;
                        carList.ItemsSource = WordsList?.ToBindableCollection();
                        // Clearing isFirst before selecting lets the selection below start
                        // playback.
                        isFirst = false;
                    }
                    // Resetting to -1 first makes the next assignment a real change even for the
                    // same index, so SelectionChanged still fires and the word plays;
                    // WordListSelectionChanged ignores the -1 step itself.
                    carList.SelectedIndex = -1;
                    // An index past the end leaves carList with no selection.
                    if (SelectedIndex <= carList.Items.Count - 1)
                    {
                        carList.SelectedIndex = SelectedIndex;
                    }
                }
                else
                {
                    // A null or empty list unbinds carList and sets isFirst, so later selection
                    // events do nothing.
                    carList.ItemsSource = null;
                    isFirst = true;
                }
            }
            else
            {
                carList.ItemsSource = null;
                isFirst = true;
            }

        }
    }
}
