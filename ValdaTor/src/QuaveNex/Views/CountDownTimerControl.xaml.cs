/*
 * Counts down a configurable number of seconds: it shows the remaining count, replays a storyboard
 * on each tick and raises a completion event at the end. The control's own Visibility drives it.
 * Becoming Visible starts a one-second DispatcherTimer, becoming Hidden stops the timer and resets
 * the count, and Collapsed leaves it untouched. The Loaded handler reads the storyboard resource
 * and copies the dependency property values, so the count and label reflect their values at load
 * time.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// 听说跟读倒计时
    /// </summary>
    public partial class CountDownTimerControl : UserControl
    {
        /// <summary>
        /// 数字渐大效果界面
        /// </summary>
        Storyboard sb;

        /// <summary>
        /// 计时器
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// 秒数
        /// </summary>
        int count;
        public static readonly DependencyProperty CountDownSecondsProperty;
        public static readonly DependencyProperty CountDownTimeTextProperty;
        static CountDownTimerControl()
        {
            CountDownSecondsProperty = DependencyProperty.Register("CountDownSeconds", typeof(int), typeof(CountDownTimerControl), new PropertyMetadata(3));
            CountDownTimeTextProperty = DependencyProperty.Register("CountDownTimeText", typeof(string), typeof(CountDownTimerControl), new PropertyMetadata("跟读倒计时"));

            // Overriding the inherited Visibility metadata hooks a change callback onto the
            // control's own show/hide state while keeping Visible as the default.
            VisibilityProperty.OverrideMetadata(typeof(CountDownTimerControl), new PropertyMetadata(Visibility.Visible, OnVisibilityChanged));
        }
        public CountDownTimerControl()
        {
            InitializeComponent();

            Loaded += CountDownTimerControlLoaded;
        }

        public string CountDownTimeText
        {
            get => (string)GetValue(CountDownTimeTextProperty);
            set => SetValue(CountDownTimeTextProperty, value);
        }

        /// <summary>
        /// 倒计时秒数
        /// </summary>
        public int CountDownSeconds
        {
            get => (int)GetValue(CountDownSecondsProperty);
            set => SetValue(CountDownSecondsProperty, value);
        }

        private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Visibility visibility)
            {
                var timeControl = d as CountDownTimerControl;

                switch (visibility)
                {
                    case Visibility.Visible:
                        timeControl.SetKeepTime();
                        break;
                    case Visibility.Hidden:
                        timeControl.SetKeepTime(true);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 倒计时完成事件
        /// </summary>
        public event EventHandler CountDownTimerCompleted;
        private void TimerTick(object sender, EventArgs e)
        {
            // Pre-decrement: with CountDownSeconds at 3, the first two ticks show 2 and 1, and the
            // third reaches 0, so completion comes about three seconds after the start.
            if (--this.count < 1)
            {
                SetKeepTime(true);

                // Raised after the reset, so a handler already sees the count restored to
                // CountDownSeconds; the event args are passed as null.
                CountDownTimerCompleted?.Invoke(this, null);
            }
            else
            {
                this.tbTime.Text = string.Format("{0}", this.count);

                sb?.Begin();
            }
        }

        private void CountDownTimerControlLoaded(object sender, RoutedEventArgs e)
        {
            // If the resource is absent, sb stays null, and every Begin call uses ?. so the
            // countdown still runs without animation.
            sb = this.Resources["CountDownBigStoryboard"] as Storyboard;

            this.count = CountDownSeconds;
            this.tbText.Text = CountDownTimeText;

            // The visibility callback fires only when the value changes, so a control that is
            // visible from the start needs this call to begin counting.
            if (Visibility == Visibility.Visible)
            {
                SetKeepTime();
            }
        }

        /// <summary>
        /// 启动跟读计时器
        /// </summary>
        private void SetKeepTime(bool isClose = false)
        {
            if (isClose)
            {
                if (timer != null)
                {
                    timer.Tick -= this.TimerTick;
                    timer.Stop();
                    timer = null;
                }

                // Resetting here means the next switch to Visible starts again from the full
                // count.
                this.count = this.CountDownSeconds;
                this.tbTime.Text = string.Format("{0}", this.CountDownSeconds);
            }
            else
            {
                // The null check keeps a repeated Visible change from stacking a second timer or
                // handler, and a running countdown continues rather than restarting.
                if (timer == null)
                {
                    //设置计时器
                    this.timer = new DispatcherTimer()
                    {
                        Interval = TimeSpan.FromSeconds(1)
                    };
                    this.timer.Tick += this.TimerTick;

                    sb?.Begin();

                    this.timer.Start();
                }
            }
        }

    }
}
