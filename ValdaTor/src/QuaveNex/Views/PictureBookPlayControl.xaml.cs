/*
 * Plays a picture book page by page. Each page in fvList gets a canvas whose background is the
 * page image and whose rectangles mark click-read regions, each with a start and end time in the
 * page audio. A click on a rectangle, or the simulated click made on page change, seeks the media
 * element to the region start and plays it. Position updates pause playback at the region end and
 * start a one-shot timer, which plays the next rectangle (rectIndex), moves to the next page or
 * finishes the book. lInfo, rectIndex, canvasRoot, isPausing and clickTimer are shared by these
 * handlers, which stop the timer before switching region or page.
 */
using QuaveNex.ViewModels;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Unosquare.FFME.Common;
using Windows.UI.Xaml.Media;

namespace QuaveNex.Views
{
    /// <summary>
    /// PictureBookPlayControl.xaml 的交互逻辑
    /// </summary>
    public partial class PictureBookPlayControl : UserControl
    {
        /// <summary>
        /// Read from DataContext on Loaded and null until then, which is why calls on it use the
        /// null-conditional operator.
        /// </summary>
        EnglishPictureBookDetailViewModel vm;
        /// <summary>
        /// Canvas of the selected page, set on page change; the position handler and the timer
        /// compare rectIndex with its child count to tell whether regions remain.
        /// </summary>
        Canvas canvasRoot;
        /// <summary>
        /// 当前播放区域对象
        /// </summary>
        ClickReadLocationInfo lInfo;
        /// <summary>
        /// 下一个绘制区域索引
        /// </summary>
        int rectIndex;
        /// <summary>
        /// 当前页是否没有点读区域
        /// </summary>
        bool isLastNoAudio;
        /// <summary>
        /// 是否显示中文翻译
        /// </summary>
        bool isShowCn;
        /// <summary>
        /// 是否暂停
        /// </summary>
        bool isPausing;
        /// <summary>
        /// Auto-advance timer, null whenever stopped; KeepTimer only builds one while it is null,
        /// so at most one exists at a time.
        /// </summary>
        DispatcherTimer clickTimer;
        /// <summary>
        /// 媒体输入流
        /// </summary>
        MediaInputStream inputStream;
        /// <summary>
        /// 图片原始宽度
        /// </summary>
        double originalImgWidth = 0d, originalImgHeight = 0d;
        /// <summary>
        /// 是否连续绘本
        /// </summary>
        bool isContinue = true;

        /// <summary>
        /// 绘本页列表
        /// </summary>
        public static readonly DependencyProperty BookPageListProperty = DependencyProperty.Register("BookPageList", typeof(IEnumerable<PictureBookPageItemInfo>), typeof(PictureBookPlayControl), new PropertyMetadata(null, OnBookPageListChanged));

        /// <summary>
        /// Setting this to true runs the same teardown as the back button; false is ignored.
        /// </summary>
        public static readonly DependencyProperty IsQuitPictureBookProperty = DependencyProperty.Register("IsQuitPictureBook", typeof(bool), typeof(PictureBookPlayControl), new PropertyMetadata(false, OnIsQuitPictureBookChanged));



        #region 附加属性         

        /// <summary>
        /// Set on each page's Canvas; when it changes, that canvas is filled with the page image
        /// and its region rectangles.
        /// </summary>
        public static readonly DependencyProperty PageItemInfoProperty = DependencyProperty.RegisterAttached("PageItemInfo", typeof(PictureBookPageItemInfo), typeof(PictureBookPlayControl), new PropertyMetadata(null, OnPageItemInfoChanged));

        #endregion


        #region 普通属性

        /// <summary>
        /// 绘本页列表
        /// </summary>
        public IEnumerable<PictureBookPageItemInfo> BookPageList
        {
            get { return (IEnumerable<PictureBookPageItemInfo>)GetValue(BookPageListProperty); }
            set { SetValue(BookPageListProperty, value); }
        }

        /// <summary>
        /// 退出页面
        /// </summary>
        public bool IsQuitPictureBook
        {
            get { return (bool)GetValue(IsQuitPictureBookProperty); }
            set { SetValue(IsQuitPictureBookProperty, value); }
        }

        #endregion


        public PictureBookPlayControl()
        {
            InitializeComponent();
            // vm is only picked up once the control is loaded.
            Loaded += PictureBookPlayControlLoaded;
        }

        /// <summary>
        /// 当附加属性PageItemInfo创建时转换对应的图片的生词列表转换到画板上
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static PictureBookPageItemInfo GetPageItemInfo(DependencyObject obj)
        {
            return (PictureBookPageItemInfo)obj.GetValue(PageItemInfoProperty);
        }

        public static void SetPageItemInfo(DependencyObject obj, PictureBookPageItemInfo value)
        {
            obj.SetValue(PageItemInfoProperty, value);
        }

        /// <summary>
        /// 退出处理
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnIsQuitPictureBookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true acts; the back handler gets the back image as sender and no
            // mouse arguments, so it closes the media and navigates back.
            if (e.NewValue is bool isQuit && isQuit)
            {
                (d as PictureBookPlayControl)?.BackMouseLeftButtonUp((d as PictureBookPlayControl)?.imgBack, null);
            }
        }

        private static void OnPageItemInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is expected on a Canvas.
            Canvas canvas = d as Canvas;
            if (e.NewValue is PictureBookPageItemInfo pageItemInfo)
            {
                // Walks up from the canvas to the UserControl named "ucRoot"; if that is not this
                // control type, nothing is drawn.
                PictureBookPlayControl ctol = VisualTreeHelperExtensions.GetParentByType<UserControl>(canvas, "ucRoot") as PictureBookPlayControl;
                if (ctol != null)
                {
                    // The image must come first: SetImageInfo sizes the canvas, and
                    // SetLocationInfo scales the region fractions by that width and height.
                    ctol.SetImageInfo(pageItemInfo.ImageInfo, canvas);
                    ctol.SetLocationInfo(pageItemInfo.LocationList, canvas);
                }
            }
        }

        /// <summary>
        /// A new page list restarts paging at the first page; a null or empty list only clears the
        /// items.
        /// </summary>
        private async static void OnBookPageListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PictureBookPlayControl ctol = d as PictureBookPlayControl;
            IEnumerable<PictureBookPageItemInfo> bookPageListInfo = e.NewValue as IEnumerable<PictureBookPageItemInfo>;
            if (bookPageListInfo?.Count() > 0)
            {
                ctol.fvList.ItemsSource = bookPageListInfo?.ToBindableCollection();
                // Forces a layout pass so item containers and their canvases exist before a page
                // is selected.
                ctol.fvList.UpdateLayout();
                ctol.runTotal.Text = (bookPageListInfo?.Count() ?? 0).ToString();
                ctol.isLastNoAudio = false;
                // Going to -1 and then, after 200 ms, to 0 makes SelectionChanged fire for page 0
                // even when the previous list was already on page 0.
                ctol.fvList.SelectedIndex = -1;
                await Task.Delay(200);
                ctol.fvList.SelectedIndex = 0;
                ctol.imgBack.Visibility = Visibility.Visible;
                ctol.imgPlayPause.Source = new BitmapImage(new System.Uri("pack://application:,,,/Images/bookpause.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                ctol.fvList.ItemsSource = null;
            }
        }

        /// <summary>
        /// Nothing happens when the audio ends; region ends are handled by the position handler.
        /// </summary>
        private void MediaPlayerEndReached(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // 完结暂且什么都不处理...
            });
        }

        /// <summary>
        /// 当前播放进度处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaPlayerPositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Position events are moved to the UI thread; because the lambda is async, Invoke
            // returns at its first await and the rest runs later on the dispatcher.
            this.Dispatcher.Invoke(async () =>
            {
                // Once the position reaches the current region end (e.g. EndTime 4200 ms, position
                // 4210 ms), playback is paused.
                if (e.Position.TotalMilliseconds >= lInfo.EndTime)
                {
                    await media.Pause();
                    // isPausing stays true after the first end-of-region event, so later position
                    // events do not start the timer again.
                    if (!isPausing)
                    {
                        // With continuous mode on, or while regions remain on this page, the timer
                        // is started to advance; with it off and the last region played, the media
                        // is rewound to the region start and the play icon shown.
                        if (isContinue || rectIndex < canvasRoot.Children.Count)
                        {
                            isPausing = true;
                            KeepTimer(false);
                        }
                        else
                        {
                            await SetPlayPauseShow(true);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Audio opened by SetMediaInfo starts playing when ready, then after 200 ms jumps to the
        /// current region start; a start of 0 needs no seek.
        /// </summary>
        private async void MediaPlayerMediaReady(object sender, EventArgs e)
        {
            await media.Play();
            await Task.Delay(200);
            if (lInfo.StartTime > 0)
                await media.Seek(TimeSpan.FromMilliseconds(lInfo.StartTime));
        }

        /// <summary>
        /// 绘本连续切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContinueMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Toggles whether playback carries on past a page's last region; the icon and a
            // notification follow the new state.
            this.isContinue = !isContinue;
            imgContinue.Source = new BitmapImage(new System.Uri($"pack://application:,,,/Images/bookcontinue{(isContinue ? "on" : "off")}.png", UriKind.RelativeOrAbsolute));
            vm?.NotifyInfo(isContinue ? "连续开启" : "连续关闭");
        }

        /// <summary>
        /// 中文翻译显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TranslationMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only pages with at least one region can toggle the translation; elsewhere the click
            // does nothing.
            if (BookPageList?.ElementAtOrDefault(fvList.SelectedIndex)?.LocationList?.Count > 0)
            {
                this.isShowCn = !isShowCn;
                imgCnText.Source = new BitmapImage(new System.Uri($"pack://application:,,,/Images/bookcntext{(isShowCn ? "on" : "off")}.png", UriKind.RelativeOrAbsolute));
                // The translation box shows only when enabled and the current region has Chinese
                // text.
                bdCnText.Visibility = isShowCn && !string.IsNullOrEmpty(tbCnText.Text) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// 播放暂停按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void PlayPauseMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Playing pauses. When paused, playback resumes if the region is unfinished; past the
            // region end, the timer is stopped and playback rewinds to the region start, so the
            // next press resumes from there. Other states are ignored.
            if (media.MediaState == MediaPlaybackState.Play)
            {
                await media.Pause();
                imgPlayPause.Source = new BitmapImage(new System.Uri("pack://application:,,,/Images/bookplay.png", UriKind.RelativeOrAbsolute));
            }
            else if (media.MediaState == MediaPlaybackState.Pause)
            {
                // E.g. EndTime 5000 ms: a press at 3200 ms resumes, a press at 5000 ms or later
                // rewinds to StartTime.
                if (media.Position.TotalMilliseconds < lInfo.EndTime)
                {
                    await SetPlayPauseShow(false);
                }
                else
                {
                    KeepTimer(true);
                    await SetPlayPauseShow(true);
                    await Task.Delay(200);
                }
            }
        }

        /// <summary>
        /// 生词撒点的点击处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void RectButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Serves real clicks and simulated ones, where the code passes a rectangle and null
            // arguments.
            if (sender is Rectangle rect)
            {
                object tag = rect.Tag;
                if (tag is ClickReadLocationInfo info)
                {
                    // Only a real click sets isPausing; simulated calls from page change and the
                    // timer leave it unchanged.
                    if (e != null)
                    {
                        isPausing = true;
                    }
                    // Timer stopped and media paused before lInfo is replaced, so no pending
                    // auto-advance fires during the switch.
                    KeepTimer(true);
                    await media.Pause();
                    this.lInfo = info;
                    if (lInfo != null)
                    {
                        // Audio that is playing or paused is reused: seek to the region start and
                        // play. Otherwise the selected page's AudioInfo is opened, and
                        // MediaPlayerMediaReady plays and seeks once it is ready.
                        if (MediaPlaybackState.Play == media.MediaState || MediaPlaybackState.Pause == media.MediaState)
                        {
                            await media.Seek(TimeSpan.FromMilliseconds(info.StartTime));
                            await media.Play();
                            isPausing = false;
                        }
                        else
                        {
                            await SetMediaInfo(this.BookPageList?.ElementAtOrDefault(fvList.SelectedIndex)?.AudioInfo);
                        }
                    }
                    // Starts playback and shows the pause icon on both paths.
                    await SetPlayPauseShow(false);
                    var canvas = VisualTreeHelperExtensions.GetParentByType<Canvas>(rect, "");
                    // rectIndex becomes the slot after the clicked rectangle, e.g. index 2 gives
                    // 3, the one the timer plays next; with no canvas found it becomes 0.
                    this.rectIndex = (canvas?.Children.FindIndex(p => p == rect) ?? -1) + 1;
                    // Clears every highlight on the page, then fills only the clicked rectangle.
                    canvas?.Children.Where(p => p is Rectangle)?.ForEach(p => (p as Rectangle).Fill = new SolidColorBrush(Colors.Transparent));
                    rect.Fill = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#66F89533"));
                    tbCnText.Text = info.CnText;
                    bdCnText.Visibility = isShowCn && !string.IsNullOrEmpty(tbCnText.Text) ? Visibility.Visible : Visibility.Hidden;
                }
            }

        }

        /// <summary>
        /// 切换页面的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void FVListSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex -1, set while a new list loads, is ignored.
            if (fvList.SelectedIndex > -1)
            {
                // The page canvas is found among fvList's logical descendants by matching its
                // DataContext to the selected item; if none matches, nothing happens.
                Canvas canvas = VisualTreeHelperExtensions.GetLogicalChildrenByType<Canvas>(fvList, true)?.FirstOrDefault(p => p.DataContext == fvList.SelectedItem);
                if (canvas != null)
                {
                    canvas.Children.Where(p => p is Rectangle)?.ForEach(p => (p as Rectangle).Fill = new SolidColorBrush(Colors.Transparent));
                    gdMask.Visibility = Visibility.Visible;
                    this.canvasRoot = canvas;
                    // Timer stopped, then an 800 ms wait under the mask before the page's audio
                    // logic runs.
                    KeepTimer(true);
                    await Task.Delay(800);
                    // On the first page, playing media is stopped, so the click below reopens
                    // audio for this page; on the last page, with a region already played, the
                    // media is rewound and the play icon shown.
                    if (fvList.SelectedIndex == 0 && media.MediaState == MediaPlaybackState.Play)
                        await media.Stop();
                    else if (fvList.SelectedIndex == fvList.Items.Count - 1 && lInfo != null)
                        await SetPlayPauseShow(true);
                    // Shows the page's own BookPage number, or 0 when missing.
                    this.runCurrent.Text = (BookPageList?.ElementAtOrDefault(fvList.SelectedIndex)?.BookPage ?? 0).ToString();
                    isLastNoAudio = (BookPageList?.ElementAtOrDefault(fvList.SelectedIndex)?.LocationList?.Count > 0) ? false : true;
                    if (canvas.Children.Count > 0)
                    {
                        // Simulated click on the first rectangle, which is the lowest Id since
                        // SetLocationInfo adds regions in Id order.
                        RectButtonUp(canvas.Children[0], null);
                        imgPlayPause.Source = new BitmapImage(new System.Uri("pack://application:,,,/Images/bookpause.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        // A page without regions hides the translation and starts the timer at
                        // once, so playback still moves on.
                        bdCnText.Visibility = Visibility.Hidden;
                        KeepTimer(false);
                    }

                    // The mask stays over pages without regions and is removed from pages with
                    // them.
                    gdMask.Visibility = isLastNoAudio ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 回退按钮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BackMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Media is closed and disposed before the view model navigates back.
            await CloseMedia();
            media.Dispose();
            await vm?.BackPage();
        }

        private void PictureBookPlayControlLoaded(object sender, RoutedEventArgs e)
        {
            vm = this.DataContext as EnglishPictureBookDetailViewModel;
        }

        /// <summary>
        /// 关闭媒体资源
        /// </summary>
        /// <returns></returns>
        async Task CloseMedia()
        {
            try
            {
                // Timer stopped and handlers detached before Close, so closing raises none of them
                // and a later SetMediaInfo attaches them once, without duplicates.
                KeepTimer(true);
                media.MediaReady -= MediaPlayerMediaReady;
                media.PositionChanged -= MediaPlayerPositionChanged;
                media.MediaEnded -= MediaPlayerEndReached;
                await media.Close();
                // The input stream is disposed only after Close, followed by three forced garbage
                // collections.
                inputStream?.Dispose();
                inputStream = null;
                GC.Collect();
                GC.Collect();
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Failures are logged through the view model's logger and not rethrown; with no
                // vm, nothing is logged.
                vm?.Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        /// <summary>
        /// 处理定时器
        /// </summary>
        /// <param name="isClose"></param>
        void KeepTimer(bool isClose)
        {
            // True stops and discards the timer; false starts one only if none exists.
            if (isClose)
            {
                clickTimer?.Stop();
                clickTimer = null;
            }
            else
            {
                if (clickTimer == null)
                {
                    // The helper builds the timer from this callback with arguments 3 and true;
                    // the callback ends by discarding the timer, so each start gives one advance
                    // step.
                    clickTimer = ShaneControl.Common.CommonHelper.CreateTimeKeeping(async () =>
                    {
                        if (fvList.SelectedIndex > -1)
                        {
                            // A region remains on this page, so it is played as a simulated click.
                            if (rectIndex < canvasRoot.Children.Count)
                            {
                                RectButtonUp(canvasRoot.Children[rectIndex], null);
                            }
                            else
                            {
                                // Page finished: go to the next page, which raises
                                // FVListSelectionChanged. On the last page the book ends: mask and
                                // back button hidden, media rewound to the region start, view
                                // model told, media closed.
                                if (fvList.SelectedIndex < fvList.Items.Count - 1)
                                {
                                    fvList.SelectedIndex++;
                                }
                                else
                                {
                                    gdMask.Visibility = Visibility.Hidden;
                                    imgBack.Visibility = Visibility.Hidden;
                                    await SetPlayPauseShow(true);
                                    vm?.PictureBookFinished();
                                    await CloseMedia();
                                }
                            }
                            // Cleared so the next region end can start the timer again.
                            isPausing = false;
                            KeepTimer(true);
                        }
                    }, 3, true);
                }
            }
        }

        /// <summary>
        /// 播放或者暂停
        /// </summary>
        /// <param name="isPause"></param>
        /// <returns></returns>
        async Task SetPlayPauseShow(bool isPause)
        {
            // True rewinds to the current region start without pausing (callers pause first) and
            // shows the play icon, so lInfo must be set; false plays and shows the pause icon.
            if (isPause)
            {
                await media.Seek(TimeSpan.FromMilliseconds(lInfo.StartTime));
                imgPlayPause.Source = new BitmapImage(new System.Uri("pack://application:,,,/Images/bookplay.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                await media.Play();
                imgPlayPause.Source = new BitmapImage(new System.Uri("pack://application:,,,/Images/bookpause.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// 设置媒体资料
        /// </summary>
        /// <param name="audio"></param>
        /// <returns></returns>
        async Task SetMediaInfo(byte[] audio)
        {
            // Null or empty audio leaves the current media untouched.
            if (audio?.Length > 0)
            {
                // Closing first detaches the handlers, so attaching them below never doubles them.
                await CloseMedia();
                media.MediaReady += MediaPlayerMediaReady;
                media.PositionChanged += MediaPlayerPositionChanged;
                media.MediaEnded += MediaPlayerEndReached;
                // The page audio is read from memory; inputStream keeps the wrapper so CloseMedia
                // can dispose it.
                var stream = new MemoryStream(audio);
                this.inputStream = new MediaInputStream(stream, "local:///QuaveNex;component/");
                // Opening raises MediaReady, whose handler starts playback at lInfo's start.
                await media.Open(inputStream);
            }
        }

        /// <summary>
        /// 设置生词撒点对象
        /// </summary>
        /// <param name="locationList"></param>
        /// <param name="canvasInfo"></param>
        void SetLocationInfo(IList<ClickReadLocationInfo> locationList, Canvas canvasInfo)
        {
            // Old rectangles are removed first; regions are added in Id order, so child index
            // order matches Id order, which rectIndex stepping relies on.
            canvasInfo?.Children?.Clear();
            locationList?.OrderBy(p => p.Id).ForEach(p =>
            {
                #region 坐标计算
                // Left and Top are fractions of the canvas size, while Width and Height are used
                // as fractions for the right and bottom edges: on a 1000x600 canvas, Left 0.1, Top
                // 0.2, Width 0.4, Height 0.5 give x 100, y 120, width 300, height 180. by holds
                // the x offset, bx the y offset.
                double by = p.Left * canvasInfo.Width;
                double bx = p.Top * canvasInfo.Height;
                double zw = p.Width * canvasInfo.Width - by;
                double zh = p.Height * canvasInfo.Height - bx;
                #endregion
                Rectangle rect = new Rectangle()
                {
                    Fill = new SolidColorBrush(Colors.Transparent),
                    Stroke = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF0BA95C")),
                    StrokeThickness = 4,
                    RadiusX = 4,
                    RadiusY = 4,
                    Width = zw,
                    Height = zh,
                    Tag = p
                };
                // Each rectangle carries its region in Tag, which RectButtonUp reads.
                rect.MouseLeftButtonUp += RectButtonUp;
                Canvas.SetLeft(rect, by);
                Canvas.SetTop(rect, bx);
                canvasInfo?.Children.Add(rect);
            });
        }

        /// <summary>
        /// 设置背景及获取原始图片宽度
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="canvasInfo"></param>
        void SetImageInfo(byte[] arr, Canvas canvasInfo)
        {
            // A null image leaves the canvas unchanged.
            if (arr != null)
            {
                var brush = new ImageBrush();
                BitmapImage img;
                using (var stream = new MemoryStream(arr))
                {
                    img = new BitmapImage();
                    img.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the stream can be disposed
                    // when the using block ends; Freeze makes the bitmap unmodifiable.
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.StreamSource = stream;
                    img.EndInit();
                    img.Freeze();
                }
                // The decoded pixel size is kept in fields.
                originalImgWidth = img.PixelWidth;
                originalImgHeight = img.PixelHeight;
                // The canvas takes fvList's current size so region fractions map onto the shown
                // page; an ImageBrush stretches to fill by default.
                canvasInfo.Width = fvList.ActualWidth;
                canvasInfo.Height = fvList.ActualHeight;
                brush.ImageSource = img;
                if (canvasInfo != null)
                {
                    canvasInfo.Background = brush;
                }
            }
        }
    }
}
