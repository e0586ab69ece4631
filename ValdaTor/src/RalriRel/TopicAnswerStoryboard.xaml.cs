/*
 * Plays a feedback effect for a right or wrong answer over its host. Setting
 * IsStartCorrectStoryboard or IsStartErrorStoryboard to true makes the control visible, points the
 * media element at an mp3 in the Temp folder of the application base directory, and begins the
 * matching storyboard from the control's resources. ExamAudioEffects picks which pair of mp3 files
 * is used. The control collapses again when the storyboard completes or when its flag is set back
 * to false, and it also starts collapsed once loaded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalriRel
{
    /// <summary>
    /// TopicAnswerStoryboard.xaml 的交互逻辑
    /// </summary>
    public partial class TopicAnswerStoryboard : UserControl
    {
        /// <summary>
        /// 试题反馈是否正处于播放正确Storyboard中
        /// </summary>
        public static readonly DependencyProperty IsStartCorrectStoryboardProperty =
            DependencyProperty.Register(nameof(IsStartCorrectStoryboard), typeof(bool), typeof(TopicAnswerStoryboard),
                new PropertyMetadata(false, OnIsStartCorrectStoryboardChanged));
        /// <summary>
        /// 试题反馈是否正处于播放错误Storyboard中
        /// </summary>
        public static readonly DependencyProperty IsStartErrorStoryboardProperty =
            DependencyProperty.Register(nameof(IsStartErrorStoryboard), typeof(bool), typeof(TopicAnswerStoryboard),
                new PropertyMetadata(false, OnIsStartErrorStoryboardChanged));
        /// <summary>
        /// 当前试卷使用的反馈效果语音文件
        /// </summary>
        public static readonly DependencyProperty ExamAudioEffectsProperty =
            DependencyProperty.Register(nameof(ExamAudioEffects), typeof(int), typeof(TopicAnswerStoryboard),
                new PropertyMetadata(0));

        /// <summary>
        /// 当前试卷使用的反馈效果语音文件
        /// </summary>
        public int ExamAudioEffects
        {
            // Only the value 1 selects the first file name in each callback. The default 0 and any
            // other value select the second, so 0 gives ta.mp3 for errors and el.mp3 for correct
            // answers.
            get => (int)GetValue(ExamAudioEffectsProperty);
            set => SetValue(ExamAudioEffectsProperty, value);
        }
        public bool IsStartErrorStoryboard
        {
            get => (bool)GetValue(IsStartErrorStoryboardProperty);
            set => SetValue(IsStartErrorStoryboardProperty, value);
        }
        public bool IsStartCorrectStoryboard
        {
            get => (bool)GetValue(IsStartCorrectStoryboardProperty);
            set => SetValue(IsStartCorrectStoryboardProperty, value);
        }

        /// <summary>
        /// Runs only when the value actually changes. The completion handler collapses the control
        /// but leaves the flag true, so replaying the error effect needs the flag set to false and
        /// then true again.
        /// </summary>
        private static void OnIsStartErrorStoryboardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool value)
            {
                var ctol = d as TopicAnswerStoryboard;
                // The storyboard is looked up in the control's own resources, so it must be
                // declared there under exactly this key.
                var sb = ctol!.Resources["AnswerErrorStoryboard"] as Storyboard;
                EventHandler onCompleted = null;
                // The handler detaches itself when it runs, so a finished playback leaves no
                // subscription behind on the shared storyboard.
                onCompleted = (s, args) =>
                {
                    sb.Completed -= onCompleted;
                    ctol.Visibility = Visibility.Collapsed;
                };
                if (value)
                {
                    ctol.Visibility = Visibility.Visible;
                    ctol.media.Source = new Uri(
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", (ctol.ExamAudioEffects == 1 ? "ew" : "ta") + ".mp3"),
                        UriKind.RelativeOrAbsolute);
                    sb.Completed += onCompleted;
                    sb.Begin();
                }
                else
                {
                    // The current media is closed first, then the animation is stopped and the
                    // control is hidden.
                    ctol.media.Close();
                    sb.Stop();
                    sb.Completed -= onCompleted;
                    ctol.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Follows the error callback but uses the correct-answer storyboard and files, and it also
        /// resizes the image margin.
        /// </summary>
        private static void OnIsStartCorrectStoryboardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool value)
            {
                var ctol = d as TopicAnswerStoryboard;
                var sb = ctol!.Resources["AnswerCorrectStoryboard"] as Storyboard;
                EventHandler onCompleted = null;
                onCompleted = (s, args) =>
                {
                    sb.Completed -= onCompleted;
                    ctol.Visibility = Visibility.Collapsed;
                };
                if (value)
                {
                    ctol.Visibility = Visibility.Visible;
                    // Recomputed here because the width may have changed since loading. A
                    // 400-pixel-wide control gives a 100-pixel margin on every side.
                    ctol.imgCorrect.Margin = new Thickness(ctol.ActualWidth / 4);
                    ctol.media.Source = new Uri(
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", (ctol.ExamAudioEffects == 1 ? "er" : "el") + ".mp3"),
                        UriKind.RelativeOrAbsolute);
                    sb.Completed += onCompleted;
                    sb.Begin();
                }
                else
                {
                    ctol.media.Close();
                    sb.Stop();
                    sb.Completed -= onCompleted;
                    ctol.Visibility = Visibility.Collapsed;
                }
            }
        }
        
        public TopicAnswerStoryboard()
        {
            InitializeComponent();
            this.Loaded += TopicAnswerStoryboardLoaded;
        }
        
        /// <summary>
        /// ActualWidth is known only after layout, so the margin is set here rather than in the
        /// constructor. The control then hides itself until a flag is raised.
        /// </summary>
        private void TopicAnswerStoryboardLoaded(object sender, RoutedEventArgs e)
        {
            imgCorrect.Margin = new Thickness(this.ActualWidth / 4);
            Visibility = Visibility.Collapsed;
        }

    }
}
