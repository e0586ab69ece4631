/*
 * Runs a record-and-review panel. A record button starts microphone recording through the shared
 * MediaOperate instance. Recording stops when the finish area is released, when a timer fires, or
 * when a bound flag is set, and the layout then switches to playback of the reference voice or the
 * learner's own WAV file. Several bound properties act as commands: setting IsAutoStartRecord,
 * IsFinishRecordAudio or IsReset to true runs the same handlers the clicks use. The autoTime field
 * links the start handler to the stop handler, and events report start, completion and playback
 * toggles to the host.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using ShaneControl.Controls;

namespace RalriRel
{
    /// <summary>
    /// RecordReviewControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordReviewControl
    {
        #region 依赖属性
        /// <summary>
        /// Duration handed to CommonHelper.CreateTimeKeeping when auto-stop is armed, default 6. It
        /// is read only when a recording starts, so a change affects the next recording, not the
        /// current one.
        /// </summary>
        public static readonly DependencyProperty AutoFinishedTimeProperty = DependencyProperty.Register("AutoFinishedTime", typeof(double), typeof(RecordReviewControl), new PropertyMetadata(6d));
        /// <summary>
        /// When true, the default, starting a recording also arms autoTime, so recording stops by
        /// itself without the finish area being released.
        /// </summary>
        public static readonly DependencyProperty IsAutoFinishedProperty = DependencyProperty.Register("IsAutoFinished", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(true));
        /// <summary>
        /// Setting this to true stops recording as if the finish area were released. While it is
        /// true, stopping a running recording does not raise RecordCompleted, and Loaded goes
        /// straight to the finished layout.
        /// </summary>
        public static readonly DependencyProperty IsFinishRecordAudioProperty = DependencyProperty.Register("IsFinishRecordAudio", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(false, OnIsFinishRecordAudioChanged));
        /// <summary>
        /// Review-only mode: the record button, the reference-play button and, on load, the
        /// own-recording group and the no-voice placeholder are hidden.
        /// </summary>
        public static readonly DependencyProperty IsOnlyReviewProperty = DependencyProperty.Register("IsOnlyReview", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(false));
        /// <summary>
        /// Recording path without extension. ".wav" is appended when the file is checked or
        /// deleted, but InitializeRecordAudio gets the bare value.
        /// </summary>
        public static readonly DependencyProperty RecordSaveFileNameProperty = DependencyProperty.Register("RecordSaveFileName", typeof(string), typeof(RecordReviewControl), new PropertyMetadata(null));
        /// <summary>
        /// Host signal that own-recording playback has ended. Only true acts: the play icon comes
        /// back and myRecord is stopped and hidden.
        /// </summary>
        public static readonly DependencyProperty IsVoicePlayFinishedProperty = DependencyProperty.Register("IsVoicePlayFinished", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(false,OnIsVoicePlayFinishedChanged));
        /// <summary>
        /// Mirrored into voicePlay.IsStart, so the host can start or stop the reference-voice
        /// indicator from outside.
        /// </summary>
        public static readonly DependencyProperty IsPlayVoiceProperty = DependencyProperty.Register("IsPlayVoice", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(false,OnIsPlayVoiceChanged));

        /// <summary>
        /// The values 1 and 2 each load a different feedback clip into media; any other value
        /// leaves media as it was.
        /// </summary>
        public static readonly DependencyProperty RecordIsCorrectProperty = DependencyProperty.Register("RecordIsCorrect", typeof(int), typeof(RecordReviewControl), new PropertyMetadata(0,OnRecordIsCorrectChanged));

        public static readonly DependencyProperty IsShowScoreProperty = DependencyProperty.Register("IsShowScore", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(false, OnIsShowScoreChanged));


        /// <summary>
        /// The text is copied into tbScore. A null value fails the string test, so clearing it
        /// leaves the old text showing.
        /// </summary>
        public static readonly DependencyProperty ScoreTextProperty = DependencyProperty.Register("ScoreText", typeof(string), typeof(RecordReviewControl), new PropertyMetadata(null,OnScoreTextChanged));

        /// <summary>
        /// Setting true deletes the saved WAV and re-runs the load logic. Change callbacks fire
        /// only when the value changes, so the host must set this back to false before another
        /// reset can take effect.
        /// </summary>
        public static readonly DependencyProperty IsResetProperty = DependencyProperty.Register("IsReset", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(false,OnIsResetChanged));


        /// <summary>
        /// Acts like a click on the record button when it turns true. The stop handler resets it to
        /// false, so the host can trigger it again.
        /// </summary>
        public static readonly DependencyProperty IsAutoStartRecordProperty = DependencyProperty.Register("IsAutoStartRecord", typeof(bool), typeof(RecordReviewControl), new PropertyMetadata(false,OnIsAutoStartRecordChanged));
        #endregion
        #region 属性
        public bool IsAutoStartRecord
        {
            get { return (bool)GetValue(IsAutoStartRecordProperty); }
            set { SetValue(IsAutoStartRecordProperty, value); }
        }
        public bool IsReset
        {
            get { return (bool)GetValue(IsResetProperty); }
            set { SetValue(IsResetProperty, value); }
        }

        public string ScoreText
        {
            get { return (string)GetValue(ScoreTextProperty); }
            set { SetValue(ScoreTextProperty, value); }
        }

        public bool IsShowScore
        {
            get { return (bool)GetValue(IsShowScoreProperty); }
            set { SetValue(IsShowScoreProperty, value); }
        }
        public int RecordIsCorrect
        {
            get { return (int)GetValue(RecordIsCorrectProperty); }
            set { SetValue(RecordIsCorrectProperty, value); }
        }

        public bool IsPlayVoice
        {
            get { return (bool)GetValue(IsPlayVoiceProperty); }
            set { SetValue(IsPlayVoiceProperty, value); }
        }

        public bool IsVoicePlayFinished
        {
            get { return (bool)GetValue(IsVoicePlayFinishedProperty); }
            set { SetValue(IsVoicePlayFinishedProperty, value); }
        }

        public string RecordSaveFileName
        {
            get { return (string)GetValue(RecordSaveFileNameProperty); }
            set { SetValue(RecordSaveFileNameProperty, value); }
        }

        public bool IsOnlyReview
        {
            get { return (bool)GetValue(IsOnlyReviewProperty); }
            set { SetValue(IsOnlyReviewProperty, value); }
        }
        public bool IsFinishRecordAudio
        {
            get { return (bool)GetValue(IsFinishRecordAudioProperty); }
            set { SetValue(IsFinishRecordAudioProperty, value); }
        }

        public bool IsAutoFinished
        {
            get { return (bool)GetValue(IsAutoFinishedProperty); }
            set { SetValue(IsAutoFinishedProperty, value); }
        }
        public double AutoFinishedTime
        {
            get { return (double)GetValue(AutoFinishedTimeProperty); }
            set { SetValue(AutoFinishedTimeProperty, value); }
        }
        #endregion

        #region 依赖属性值处理
        private static void OnIsAutoStartRecordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null event args make RecordMouseLeftClick skip its Handled step, as with any
            // programmatic call.
            if (e.NewValue is bool reset && reset)
            {
                (d as RecordReviewControl).RecordMouseLeftClick((d as RecordReviewControl).btnRecord, null);
            }
        }
        private static void OnIsResetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool reset && reset)
            {
                RecordReviewControl recordReviewControl = d as RecordReviewControl;
                // The WAV is deleted before the load logic runs, so that logic finds no file and
                // shows the no-voice placeholder instead of the own-recording button.
                if (File.Exists($"{recordReviewControl.RecordSaveFileName}.wav"))
                    File.Delete($"{recordReviewControl.RecordSaveFileName}.wav");
                
                recordReviewControl.RecordReviewControlLoaded(recordReviewControl, null);
                // The load logic never touches btnRecord. Because this runs after it, the button
                // is shown even in review-only mode.
                recordReviewControl.btnRecord.Visibility = Visibility.Visible;
            }
        }
        private static void OnScoreTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is string scoreText)
            {
                (d as RecordReviewControl).tbScore.Text = scoreText;
            }
        }
        private static void OnIsShowScoreChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool show)
            {
                (d as RecordReviewControl).bdScore.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static void OnIsFinishRecordAudioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reuses the finish handler with null args; the sender is not used there.
            if (e.NewValue is bool isFinishRecordAudio && isFinishRecordAudio)
            {
                (d as RecordReviewControl).RecordFinishedMouseLeftButtonUp((d as RecordReviewControl).gdFinished, null);
            }
        }

        private static void OnRecordIsCorrectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is int isCorrect)
            {
                RecordReviewControl recordReviewControl = d as RecordReviewControl;
                // The new Source is only assigned here; whether and when it plays is left to the
                // media element's own settings.
                switch (isCorrect)
                {
                    case 1:
                        recordReviewControl.media.Source = new Uri(@"./Audio/good_listen.mp3", UriKind.RelativeOrAbsolute);
                        break;
                    case 2:
                        recordReviewControl.media.Source = new Uri(@"./Audio/tryagain_listen.mp3", UriKind.RelativeOrAbsolute);
                        break;
                    default:
                        break;
                }
            }
        }

        private static void OnIsPlayVoiceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool isPlay)
            {
                (d as RecordReviewControl).voicePlay.IsStart = isPlay;
            }
        }

        private static void OnIsVoicePlayFinishedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A false value does nothing, so the host must reset it before the next end of
            // playback can be signalled.
            if (e.NewValue is bool isFinished && isFinished)
            {
                RecordReviewControl recordReviewControl = d as RecordReviewControl;
                recordReviewControl.imgMyPlay.Visibility = Visibility.Visible;
                recordReviewControl.myRecord.IsStart = false;
                recordReviewControl.myRecord.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        #region 定义事件

        /// <summary>
        /// Raised after a running recording has stopped and finished writing, unless
        /// IsFinishRecordAudio is true. It is also raised at once when the stop handler runs with
        /// no recording active.
        /// </summary>
        public event EventHandler RecordCompleted;
        /// <summary>
        /// Raised by the start handler unless starting threw, and also when a recording was already
        /// running.
        /// </summary>
        public event EventHandler Recording;
        public event EventHandler<SolnoroBaseEventArgs> PlayRecordVoicing;
        /// <summary>
        /// BoolValue carries voicePlay.IsStart after the toggle; PlayRecordVoicing does the same
        /// for myRecord.
        /// </summary>
        public event EventHandler<SolnoroBaseEventArgs> PlayVoicing;
        #endregion


        #region 成员变量
        /// <summary>
        /// Auto-stop timer, created by the start handler and stopped and cleared by the stop
        /// handler. The null check at creation keeps a second timer from being armed while one
        /// exists.
        /// </summary>
        DispatcherTimer autoTime;
        #endregion

        public RecordReviewControl()
        {
            InitializeComponent();
            // Layout setup runs on Loaded, and OnIsResetChanged calls the same handler again to
            // rebuild the layout.
            Loaded += RecordReviewControlLoaded;
        }


        #region 私有事件
        /// <summary>
        /// Toggles own-recording playback. Starting it first stops the reference-voice indicator,
        /// so only one of the two runs.
        /// </summary>
        private void MyVoicePlayMouseLeftClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // myRecord's visibility serves as the playing flag: collapsed means nothing is playing
            // yet.
            if (myRecord.Visibility == Visibility.Collapsed)
            {
                voicePlay.IsStart = false;
                imgMyPlay.Visibility = Visibility.Collapsed;
                myRecord.Visibility = Visibility.Visible;
                myRecord.IsStart = true;
            }
            else
            {
                myRecord.IsStart = false;
                myRecord.Visibility = Visibility.Collapsed;
                imgMyPlay.Visibility = Visibility.Visible;
            }
            PlayRecordVoicing?.Invoke(this, new SolnoroBaseEventArgs { BoolValue = (bool)myRecord.IsStart });
        }

        /// <summary>
        /// 录音按钮抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void RecordFinishedMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // The timer is stopped first, so it cannot call this handler again after a manual or
            // bound stop.
            if (autoTime != null)
                autoTime.Stop();
            autoTime = null;
            // After an auto-started recording the layout is left as it is; only a user-started
            // recording switches to the review layout here.
            if (!IsAutoStartRecord)
            {
                gdFinished.Visibility = Visibility.Collapsed;
                btnRecord.Visibility = IsOnlyReview ? Visibility.Collapsed : Visibility.Visible;
                btnVoicePlay.Visibility = IsOnlyReview ? Visibility.Collapsed : Visibility.Visible;
                gdMyRecord.Visibility = Visibility.Visible;
                bdMyNoVoice.Visibility = IsOnlyReview ? Visibility.Collapsed : Visibility.Collapsed;
                btnMyVoice.Visibility = Visibility.Visible;
            }
            // Clearing the flag lets a later true value fire OnIsAutoStartRecordChanged again.
            // That callback ignores false, so nothing starts here.
            IsAutoStartRecord = false;
            //发送停止录音
            if (MediaOperate.OperateInstance.IsStartRecord)
            {
                StartStopStoaryboard(true);
                // Stopping and waiting for IsFinishRecord run off the UI thread. The await resumes
                // on the dispatcher, so the event below is raised on the UI thread.
                await Task.Run(() =>
                {
                    MediaOperate.OperateInstance.StopRecordAudio();
                    while (!MediaOperate.OperateInstance.IsFinishRecord) { };
                });

                // When the stop came through the bound IsFinishRecordAudio, the host already
                // knows, so no completion event is sent.
                if (!IsFinishRecordAudio)
                {
                    RecordCompleted?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                RecordCompleted?.Invoke(this, EventArgs.Empty);
            }

        }
        /// <summary>
        /// 开始录音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecordMouseLeftClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // A start cue is loaded, both playback indicators are stopped, and the finish area
            // replaces the record controls before recording begins.
            media.Source = new Uri(@"./Audio/start_listen.mp3", UriKind.RelativeOrAbsolute);
            voicePlay.IsStart = false;
            myRecord.IsStart = false;
            btnVoicePlay.Visibility = Visibility.Collapsed;
            gdMyRecord.Visibility = Visibility.Collapsed;
            btnRecord.Visibility = Visibility.Collapsed;
            gdFinished.Visibility = Visibility.Visible;
            StartStopStoaryboard(false);

            try
            {
                // If recording is already active, nothing is initialized or armed, but Recording
                // is still raised below.
                if (!MediaOperate.OperateInstance.IsStartRecord)
                {
                    MediaOperate.OperateInstance.InitializeRecordAudio(RecordSaveFileName,false);
                    //创建自动结束录音任务
                    if (IsAutoFinished&&autoTime==null)
                    {
                        // On tick the stop handler is called with null args, the same path the
                        // bound IsFinishRecordAudio takes.
                        autoTime = CommonHelper.CreateTimeKeeping(() =>
                        {
                            RecordFinishedMouseLeftButtonUp(sender, null);
                        }, AutoFinishedTime, true);
                    }
                    MediaOperate.OperateInstance.StartRecordAudio();
                }
            }
            catch (Exception)
            {
                // Recording could not start, so the idle layout is restored and Recording is not raised.
                if (autoTime != null)
                    autoTime.Stop();
                // Clearing the field lets the next start arm a fresh timer.
                autoTime = null;
                StartStopStoaryboard(true);
                gdFinished.Visibility = Visibility.Collapsed;
                btnRecord.Visibility = IsOnlyReview ? Visibility.Collapsed : Visibility.Visible;
                btnVoicePlay.Visibility = IsOnlyReview ? Visibility.Collapsed : Visibility.Visible;
                // Here gdMyRecord also follows IsOnlyReview, while the stop path always shows it.
                gdMyRecord.Visibility = IsOnlyReview ? Visibility.Collapsed : Visibility.Visible;
                IsAutoStartRecord = false;
                return;
            }
            Recording?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 播放原来的声音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VoicePlayMouseLeftClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Toggles the reference-voice indicator; the host learns the new state through
            // PlayVoicing.
            voicePlay.IsStart = !voicePlay.IsStart;
            PlayVoicing?.Invoke(this, new SolnoroBaseEventArgs { BoolValue = (bool)voicePlay.IsStart });
        }
        private void RecordReviewControlLoaded(object sender, RoutedEventArgs e)
        {
            // The file check decides which of the two is shown: the own-recording button when a
            // recording exists, otherwise the no-voice placeholder.
            bool isExists = File.Exists($"{RecordSaveFileName}.wav");
            bdMyNoVoice.Visibility = isExists ? Visibility.Collapsed : Visibility.Visible;
            btnMyVoice.Visibility = isExists ? Visibility.Visible : Visibility.Collapsed;
            //只能回顾
            if (IsOnlyReview)
            {
                btnVoicePlay.Visibility = Visibility.Collapsed;
                gdMyRecord.Visibility = Visibility.Collapsed;
                bdMyNoVoice.Visibility = Visibility.Collapsed;
            }
            // An already finished recording goes straight to the finished layout. With no
            // recording running, that path raises RecordCompleted on every load.
            if (IsFinishRecordAudio)
            {
                RecordFinishedMouseLeftButtonUp(gdFinished, null);
            }
        }
        #endregion
        #region 私有方法
        /// <summary>
        /// Starts or stops the ExpandStoryboard resource: it starts when recording begins and stops
        /// when recording ends or fails to start. A missing resource is ignored and exceptions are
        /// swallowed, so the caller's layout changes still go ahead.
        /// </summary>
        public void StartStopStoaryboard(bool isStop)
        {
            Storyboard story = Resources["ExpandStoryboard"] as Storyboard;
            if (story != null)
            {
                try
                {
                    if (isStop)
                    {
                        story.Stop();
                    }
                    else
                    {
                        story.Begin();
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion
    }
}
