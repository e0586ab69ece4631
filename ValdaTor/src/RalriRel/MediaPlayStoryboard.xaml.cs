/*
 * Shows an audio-playing indicator made of up to four bars, animated while IsStart is true. A
 * change to IsStart starts or stops the MediaPlayingStoryboard resource at once. The bar color and
 * count are applied only in the Loaded handler, so later changes to LineForeground or LineNum show
 * only after the control loads again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RalriRel
{
    /// <summary>
    /// 音频动态显示笔画
    /// </summary>
    public partial class MediaPlayStoryboard : UserControl
    {
        /// <summary>
        /// 音频笔画线条个数
        /// </summary>
        public MediaLineNum LineNum
        {
            get => (MediaLineNum)GetValue(LineNumProperty);
            set => SetValue(LineNumProperty, value);
        }

        /// <summary>
        /// 笔画前景色
        /// </summary>
        public Brush LineForeground
        {
            get => (Brush)GetValue(LineForegroundProperty);
            set => SetValue(LineForegroundProperty, value);
        }

        /// <summary>
        /// 是否启动
        /// </summary>
        public bool IsStart
        {
            get => (bool)GetValue(IsStartProperty);
            set => SetValue(IsStartProperty, value);
        }

        /// <summary>
        /// 是否启动状态改变
        /// </summary>
        private static void OnIsStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change to true begins the storyboard and false stops it; nothing happens when the
            // resource is missing.
            if (e.NewValue is bool isStart)
            {
                var sb = (d as MediaPlayStoryboard).Resources["MediaPlayingStoryboard"] as Storyboard;
                if (sb != null)
                {
                    if (isStart)
                        sb.Begin();
                    else
                        sb.Stop();
                }
            }
        }

        public MediaPlayStoryboard()
        {
            InitializeComponent();
            Loaded += MediaPlayStoryboardLoaded;
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        private void MediaPlayStoryboardLoaded(object sender, RoutedEventArgs e)
        {
            // All four bars take the brush, and then bars are hidden by count: Three hides rect3,
            // Two hides rect1 and rect3, and Four or any other value hides none.
            rect1.Fill = LineForeground;
            rect2.Fill = LineForeground;
            rect3.Fill = LineForeground;
            rect4.Fill = LineForeground;
            switch (LineNum)
            {
                case MediaLineNum.Four:
                    break;
                case MediaLineNum.Three:
                    rect3.Visibility = Visibility.Collapsed;
                    break;
                case MediaLineNum.Two:
                    rect1.Visibility = Visibility.Collapsed;
                    rect3.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        #region 依赖属性

        /// <summary>
        /// 音频笔画线条个数
        /// </summary>
        public static readonly DependencyProperty LineNumProperty = DependencyProperty.Register("LineNum",
                typeof(MediaLineNum), typeof(MediaPlayStoryboard), new PropertyMetadata(MediaLineNum.Four));

        /// <summary>
        /// 笔画前景色
        /// </summary>
        public static readonly DependencyProperty LineForegroundProperty = DependencyProperty.Register("LineForeground",
                typeof(Brush), typeof(MediaPlayStoryboard), new PropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// 是否启动
        /// </summary>
        public static readonly DependencyProperty IsStartProperty = DependencyProperty.Register("IsStart",
                typeof(bool), typeof(MediaPlayStoryboard), new PropertyMetadata(false, OnIsStartChanged));

        #endregion
    }
}
