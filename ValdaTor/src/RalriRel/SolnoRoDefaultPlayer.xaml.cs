/*
 * Hosts the application-wide media player from MediaPlayerManager.ManagerInstance inside the
 * gdMediaPlayer grid and drives it through bindable dependency properties. Setting MediaPlayUrl or
 * MediaPlayBytes opens media through SetMediaPlay, which first re-attaches the player and its
 * callbacks via LoadPlayOperate. Once the player reports ready, MediaReady seeks to SetPlayTime,
 * applies PlaySpeed and starts playback. The four boolean properties act as commands handled by
 * one callback, and playback position and end are reported back through MediaDataChanged. Because
 * the player is shared, whichever control last ran LoadPlayOperate receives its callbacks, and
 * unloading detaches them.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using QuaroDor;
using ValdaTor;
using RenraVex;
using Unosquare.FFME.Common;

namespace RalriRel
{
    /// <summary>
    /// SolnoRoDefaultPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class SolnoRoDefaultPlayer : UserControl
    {
        /// <summary>
        /// View model taken from DataContext on Loaded. It is null when DataContext is not a
        /// ViewModelBase, so every use goes through ?. calls.
        /// </summary>
        private ViewModelBase vm;

        /// <summary>
        /// Stream for the most recent file-path or byte-array source; each new open of those kinds
        /// replaces it.
        /// </summary>
        private MediaInputStream inputStream;

        public string MediaPlayUrl
        {
            get { return (string)GetValue(MediaPlayUrlProperty); }
            set { SetValue(MediaPlayUrlProperty, value); }
        }

        /// <summary>
        /// Changing this to a non-empty string opens it. Null or empty is ignored, so clearing it
        /// does not stop playback.
        /// </summary>
        public static readonly DependencyProperty MediaPlayUrlProperty = DependencyProperty.Register(
            "MediaPlayUrl", typeof(string), typeof(SolnoRoDefaultPlayer),
            new PropertyMetadata(default(string), OnMediaPlayUrlChanged));

        public byte[] MediaPlayBytes
        {
            get { return (byte[])GetValue(MediaPlayBytesProperty); }
            set { SetValue(MediaPlayBytesProperty, value); }
        }

        /// <summary>
        /// Only a non-null, non-empty array triggers an open, and SetMediaPlay still prefers
        /// MediaPlayUrl when that is also set.
        /// </summary>
        public static readonly DependencyProperty MediaPlayBytesProperty = DependencyProperty.Register(
            "MediaPlayBytes", typeof(byte[]), typeof(SolnoRoDefaultPlayer),
            new PropertyMetadata(default(byte[]), OnMediaPlayBytesChanged));

        /// <summary>
        /// 设置播放位置
        /// </summary>
        public Double SetPlayTime
        {
            get { return (Double)GetValue(SetPlayTimeProperty); }
            set { SetValue(SetPlayTimeProperty, value); }
        }

        /// <summary>
        /// Value is in milliseconds. The change callback moves the position immediately, and
        /// MediaReady reuses the value as the start offset for newly opened media. Assigning the
        /// current value again raises no callback.
        /// </summary>
        public static readonly DependencyProperty SetPlayTimeProperty = DependencyProperty.Register(
            "SetPlayTime", typeof(Double), typeof(SolnoRoDefaultPlayer), new PropertyMetadata((double)(0), OnSetPlayTimeChanged));

        /// <summary>
        /// 开始播放媒体
        /// </summary>
        public Boolean IsPlayMedia
        {
            get { return (Boolean)GetValue(IsPlayMediaProperty); }
            set { SetValue(IsPlayMediaProperty, value); }
        }

        /// <summary>
        /// IsPlayMedia, IsPauseMedia, IsStopMedia and IsClose share OnMediaOperateChanged, which
        /// acts only when a flag turns true.
        /// </summary>
        public static readonly DependencyProperty IsPlayMediaProperty = DependencyProperty.Register(
            "IsPlayMedia", typeof(Boolean), typeof(SolnoRoDefaultPlayer), new PropertyMetadata(default(Boolean), OnMediaOperateChanged));

        /// <summary>
        /// 暂停播放
        /// </summary>
        public Boolean IsPauseMedia
        {
            get { return (Boolean)GetValue(IsPauseMediaProperty); }
            set { SetValue(IsPauseMediaProperty, value); }
        }

        public static readonly DependencyProperty IsPauseMediaProperty = DependencyProperty.Register(
            "IsPauseMedia", typeof(Boolean), typeof(SolnoRoDefaultPlayer), new PropertyMetadata(default(Boolean), OnMediaOperateChanged));

        /// <summary>
        /// 停止播放
        /// </summary>
        public Boolean IsStopMedia
        {
            get { return (Boolean)GetValue(IsStopMediaProperty); }
            set { SetValue(IsStopMediaProperty, value); }
        }

        public static readonly DependencyProperty IsStopMediaProperty = DependencyProperty.Register(
            "IsStopMedia", typeof(Boolean), typeof(SolnoRoDefaultPlayer), new PropertyMetadata(default(Boolean), OnMediaOperateChanged));

        public Boolean IsClose
        {
            get { return (Boolean)GetValue(IsCloseProperty); }
            set { SetValue(IsCloseProperty, value); }
        }

        public static readonly DependencyProperty IsCloseProperty = DependencyProperty.Register(
            "IsClose", typeof(Boolean), typeof(SolnoRoDefaultPlayer), new PropertyMetadata(default(Boolean), OnMediaOperateChanged));

        /// <summary>
        /// 播放速度
        /// </summary>
        public Double PlaySpeed
        {
            get { return (Double)GetValue(PlaySpeedProperty); }
            set { SetValue(PlaySpeedProperty, value); }
        }

        /// <summary>
        /// The default of 1 is normal speed, which MediaReady leaves untouched.
        /// </summary>
        public static readonly DependencyProperty PlaySpeedProperty = DependencyProperty.Register(
            "PlaySpeed", typeof(Double), typeof(SolnoRoDefaultPlayer),
            new PropertyMetadata((double)(1), OnPlaySpeedChanged));

        private static void OnPlaySpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Zero or negative speeds are ignored and the player keeps its previous ratio. While
            // the manager has no player yet nothing is applied here, but MediaReady picks the
            // value up later.
            if (e.NewValue is Double speed && speed > 0 && MediaPlayerManager.ManagerInstance.MediaPlayer != null)
            {
                MediaPlayerManager.ManagerInstance.MediaPlayer.SpeedRatio = speed;
            }
        }

        private static async void OnMediaOperateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Each case resets the other flags to false, so the next true on them is a real change
            // and fires again. Those resets re-enter this method with false, which falls through
            // without acting. For example, after IsPauseMedia becomes true, IsPlayMedia is
            // cleared, so setting it true later resumes playback.
            if (d is SolnoRoDefaultPlayer player && e.NewValue is Boolean isOperate)
            {
                switch (e.Property.Name)
                {
                    case "IsPauseMedia":
                        if (isOperate)
                        {
                            await MediaPlayerManager.ManagerInstance.MediaPlayer.Pause();
                            player.IsPlayMedia = false;
                            player.IsStopMedia = false;
                        }
                        break;

                    case "IsStopMedia":
                        if (isOperate)
                        {
                            await MediaPlayerManager.ManagerInstance.MediaPlayer.Stop();
                            // Rewinds to the start so a later play begins from zero.
                            MediaPlayerManager.ManagerInstance.MediaPlayer.Position = TimeSpan.Zero;
                            player.IsPauseMedia = false;
                            player.IsPlayMedia = false;
                        }
                        break;

                    case "IsClose":
                        if (isOperate)
                        {
                            await MediaPlayerManager.ManagerInstance.MediaPlayer.Close();
                            player.IsPlayMedia = false;
                            player.IsPauseMedia = false;
                            player.IsStopMedia = false;
                            // IsClose clears itself, making it a one-shot trigger that can be set
                            // true again.
                            player.IsClose = false;

                            // Garbage collection is forced only when the player actually reports
                            // the Close state after closing.
                            if (MediaPlayerManager.ManagerInstance.MediaPlayer.MediaState == MediaPlaybackState.Close)
                            {
                                GC.Collect();
                                GC.Collect();
                                GC.Collect();
                            }
                        }
                        break;

                    case "IsPlayMedia":
                        if (isOperate)
                        {
                            await MediaPlayerManager.ManagerInstance.MediaPlayer.Play();
                            player.IsPauseMedia = false;
                            player.IsStopMedia = false;
                        }
                        break;
                }
            }
        }

        private static void OnSetPlayTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Accepts zero, positive values and fractions above -1. For example, 1500 moves to 1.5
            // s. Values at -1 or below leave the position unchanged.
            if (e.NewValue is Double time && time > -1)
            {
                MediaPlayerManager.ManagerInstance.MediaPlayer.Position = TimeSpan.FromMilliseconds(time);
            }
        }

        private static void OnMediaPlayBytesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is byte[] data && data.Length > 0)
            {
                (d as SolnoRoDefaultPlayer).SetMediaPlay();
            }
        }

        private static void OnMediaPlayUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SolnoRoDefaultPlayer player && e.NewValue is string url && !string.IsNullOrEmpty(url))
            {
                player.SetMediaPlay();
            }
        }

        /// <summary>
        /// Raised with BoolValue true when playback ends, and with DoubleValue set to the position
        /// in milliseconds on each position update. Listeners tell the two apart by which field is
        /// set.
        /// </summary>
        public event EventHandler<SolnoroBaseEventArgs> MediaDataChanged;

        public SolnoRoDefaultPlayer()
        {
            InitializeComponent();
            Loaded += SolnoRoDefaultPlayerLoaded;
            Unloaded += SolnoRoDefaultPlayerUnloaded;
        }

        /// <summary>
        /// Same effect as MediaEnded, in the (sender, EventArgs) handler shape.
        /// </summary>
        private void MediaMediaEnded(object sender, EventArgs e)
        {
            IsPlayMedia = false;
            MediaDataChanged?.Invoke(this, new SolnoroBaseEventArgs() { BoolValue = true });
        }

        private void MediaPositionChanged(object sender, PositionChangedEventArgs e)
        {
            MediaDataChanged?.Invoke(this, new SolnoroBaseEventArgs() { DoubleValue = e.Position.TotalMilliseconds });
        }

        private void SolnoRoDefaultPlayerUnloaded(object sender, RoutedEventArgs e)
        {
            // A child in the grid means the shared player is hosted here. Clearing the position
            // and end callbacks stops the manager from calling into this unloaded control before
            // the player is removed.
            if (gdMediaPlayer.Children.Count > 0)
            {
                MediaPlayerManager.ManagerInstance.PositionChanged = null;
                MediaPlayerManager.ManagerInstance.Ended = null;
                MediaPlayerManager.ManagerInstance.RemovePlayer();
            }
        }

        private async void SolnoRoDefaultPlayerLoaded(object sender, RoutedEventArgs e)
        {
            vm = DataContext as ViewModelBase;

            // Re-attaches the shared player each time this control is loaded, since another
            // instance may hold it.
            await LoadPlayOperate();
        }

        private async void SetMediaPlay()
        {
            try
            {
                // The shared player may have been taken out of this host meanwhile (CollectMediaMemory).
                await LoadPlayOperate();
                if (!string.IsNullOrEmpty(MediaPlayUrl))
                {
                    // Any value starting with http, including https, is opened as a URI.
                    // Everything else is treated as a local path read through MediaInputStream.
                    if (MediaPlayUrl.StartsWith("http") || MediaPlayUrl.StartsWith("https"))
                    {
                        await MediaPlayerManager.ManagerInstance.MediaPlayer.Open(new Uri(MediaPlayUrl, UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        inputStream = null;
                        inputStream = new MediaInputStream(MediaPlayUrl);
                        // The current media is closed before the file stream is opened; the URI
                        // branch opens without closing first.
                        await MediaPlayerManager.ManagerInstance.MediaPlayer.Close();
                        await MediaPlayerManager.ManagerInstance.MediaPlayer.Open(inputStream);
                    }
                }
                else if (MediaPlayBytes != null && MediaPlayBytes.Length > 0)
                {
                    await MediaPlayerManager.ManagerInstance.MediaPlayer.Close();
                    inputStream = null;
                    // The bytes are wrapped in a MemoryStream and given a fixed local URI.
                    inputStream = new MediaInputStream(new MemoryStream(MediaPlayBytes), @"local:///SolnoRo;component/");
                    await MediaPlayerManager.ManagerInstance.MediaPlayer.Open(inputStream);
                }
                else
                {
                    // Reports a playback address error through the view model when neither source
                    // has content.
                    vm?.NotifyInfo("播放地址错误");
                }
            }
            catch (Exception ex)
            {
                // Failures while opening are logged rather than thrown, because this async void
                // method has no caller to observe them.
                vm?.Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        public async Task LoadPlayOperate()
        {
            // Gives the host grid to the shared manager before any player member is used below.
            MediaPlayerManager.ManagerInstance.InitlizePlayer(gdMediaPlayer);

            //如果有视频是播放状态，就先关闭连接
            if (MediaPlayerManager.ManagerInstance.MediaPlayer.MediaState == MediaPlaybackState.Play)
            {
                await MediaPlayerManager.ManagerInstance.MediaPlayer.Close();
            }

            // Overwrites any callbacks left by another control, so only the most recently loaded
            // or opening control receives them.
            MediaPlayerManager.ManagerInstance.PositionChanged = MediaPositionChanged;
            MediaPlayerManager.ManagerInstance.Ended = MediaEnded;
            MediaPlayerManager.ManagerInstance.Ready = MediaReady;
        }

        /// <summary>
        /// Invoked by the manager when playback finishes. It clears IsPlayMedia so a later true
        /// assignment fires again, then signals the end to listeners.
        /// </summary>
        public void MediaEnded()
        {
            IsPlayMedia = false;

            MediaDataChanged?.Invoke(this, new SolnoroBaseEventArgs() { BoolValue = true });
        }

        /// <summary>
        /// Invoked by the manager on position updates and forwards the position in milliseconds.
        /// </summary>
        public void MediaPositionChanged(TimeSpan ts)
        {
            MediaDataChanged?.Invoke(this, new SolnoroBaseEventArgs() { DoubleValue = ts.TotalMilliseconds });
        }

        /// <summary>
        /// Runs when the manager signals the media is ready. It seeks to SetPlayTime (the default 0
        /// means the start), applies a non-default PlaySpeed, then starts playback, so newly opened
        /// media plays even though IsPlayMedia is not set here.
        /// </summary>
        public async void MediaReady()
        {
            if (SetPlayTime >= 0)
            {
                await MediaPlayerManager.ManagerInstance.MediaPlayer.Seek(TimeSpan.FromMilliseconds(SetPlayTime));
            }

            if (PlaySpeed != 1)
            {
                MediaPlayerManager.ManagerInstance.MediaPlayer.SpeedRatio = PlaySpeed;
            }

            await MediaPlayerManager.ManagerInstance.MediaPlayer.Play();
        }
    }
}
