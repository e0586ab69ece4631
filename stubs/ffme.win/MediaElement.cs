// Stand-in for Unosquare.FFME.MediaElement of the FFME media library (ffme.win): the calls the project makes,
// played through WPF's own System.Windows.Controls.MediaElement hosted inside this control.
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Unosquare.FFME.Common;

namespace Unosquare.FFME
{
    public sealed class MediaElement : UserControl, IDisposable
    {
        private readonly System.Windows.Controls.MediaElement player = new System.Windows.Controls.MediaElement
        {
            LoadedBehavior = System.Windows.Controls.MediaState.Manual,
            UnloadedBehavior = System.Windows.Controls.MediaState.Manual
        };
        private readonly DispatcherTimer positionTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(40) };
        private TaskCompletionSource<bool> opening;
        private TimeSpan lastPosition;
        private string tempFile;

        public MediaElement()
        {
            Content = player;
            player.MediaOpened += (s, e) => opening?.TrySetResult(true);
            player.MediaFailed += (s, e) => opening?.TrySetResult(false);
            player.MediaEnded += PlayerMediaEnded;
            positionTimer.Tick += (s, e) => RaisePositionChanged();
            Loaded += async (s, e) => { if (LoadedBehavior == MediaPlaybackState.Play && MediaState == MediaPlaybackState.Pause) await Play(); };
            Unloaded += async (s, e) =>
            {
                switch (UnloadedBehavior)
                {
                    case MediaPlaybackState.Pause: await Pause(); break;
                    case MediaPlaybackState.Stop: await Stop(); break;
                    case MediaPlaybackState.Close: await Close(); break;
                }
            };
        }

        public event EventHandler MediaEnded;

        public event EventHandler MediaReady;

        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        public MediaPlaybackState MediaState { get; private set; } = MediaPlaybackState.Close;

        public MediaPlaybackState LoadedBehavior { get; set; } = MediaPlaybackState.Manual;

        public MediaPlaybackState UnloadedBehavior { get; set; } = MediaPlaybackState.Manual;

        public double SpeedRatio
        {
            get => player.SpeedRatio;
            set => player.SpeedRatio = value;
        }

        public TimeSpan Position
        {
            get => player.Position;
            set => player.Position = value;
        }

        public async Task<bool> Open(Uri uri)
        {
            await Close();
            // A relative path is taken from the program folder, as the callers' record paths are.
            return await OpenSource(uri.IsAbsoluteUri ? uri : new Uri(Path.GetFullPath(uri.OriginalString, AppDomain.CurrentDomain.BaseDirectory)));
        }

        /// <summary>
        /// WPF's element plays only addresses, so the stream is read to a temporary file that Close deletes.
        /// </summary>
        public async Task<bool> Open(IMediaInputStream stream)
        {
            await Close();
            var data = new MemoryStream();
            var buffer = new byte[81920];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                data.Write(buffer, 0, count);
            var bytes = data.ToArray();
            tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + MediaExtension(stream.StreamUri, bytes));
            await File.WriteAllBytesAsync(tempFile, bytes);
            return await OpenSource(new Uri(tempFile));
        }

        public Task<bool> Play()
        {
            if (player.Source == null)
                return Task.FromResult(false);
            player.Play();
            MediaState = MediaPlaybackState.Play;
            positionTimer.Start();
            return Task.FromResult(true);
        }

        public Task<bool> Pause()
        {
            if (player.Source == null)
                return Task.FromResult(false);
            player.Pause();
            positionTimer.Stop();
            MediaState = MediaPlaybackState.Pause;
            return Task.FromResult(true);
        }

        public Task<bool> Stop()
        {
            if (player.Source == null)
                return Task.FromResult(false);
            player.Stop();
            positionTimer.Stop();
            MediaState = MediaPlaybackState.Stop;
            return Task.FromResult(true);
        }

        public Task<bool> Seek(TimeSpan position)
        {
            if (player.Source == null)
                return Task.FromResult(false);
            player.Position = position;
            RaisePositionChanged();
            return Task.FromResult(true);
        }

        public Task<bool> Close()
        {
            positionTimer.Stop();
            opening?.TrySetResult(false);
            player.Close();
            player.Source = null;
            MediaState = MediaPlaybackState.Close;
            if (tempFile != null)
            {
                try { File.Delete(tempFile); } catch (IOException) { }
                tempFile = null;
            }
            return Task.FromResult(true);
        }

        public void Dispose()
        {
            _ = Close();
            player.MediaEnded -= PlayerMediaEnded;
        }

        private async Task<bool> OpenSource(Uri uri)
        {
            var open = opening = new TaskCompletionSource<bool>();
            lastPosition = TimeSpan.Zero;
            player.Source = uri;
            // In manual mode the element opens its media on the first Play or Pause.
            player.Pause();
            if (!await open.Task)
                return false;
            MediaState = MediaPlaybackState.Pause;
            MediaReady?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private void PlayerMediaEnded(object sender, RoutedEventArgs e)
        {
            RaisePositionChanged();
            positionTimer.Stop();
            MediaState = MediaPlaybackState.Stop;
            MediaEnded?.Invoke(this, EventArgs.Empty);
        }

        private void RaisePositionChanged()
        {
            var position = player.Position;
            if (position == lastPosition)
                return;
            lastPosition = position;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(position));
        }

        /// <summary>
        /// The extension lets the player pick its decoder: the stream address's own, else one read from the header.
        /// </summary>
        private static string MediaExtension(Uri uri, byte[] head)
        {
            var ext = uri == null ? "" : Path.GetExtension(uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString);
            if (!string.IsNullOrEmpty(ext))
                return ext;
            if (head.Length > 12 && head[0] == 'R' && head[1] == 'I' && head[2] == 'F' && head[3] == 'F')
                return ".wav";
            if (head.Length > 12 && head[4] == 'f' && head[5] == 't' && head[6] == 'y' && head[7] == 'p')
                return ".mp4";
            return ".mp3";
        }
    }
}
