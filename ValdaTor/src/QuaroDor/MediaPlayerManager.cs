using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Unosquare.FFME.Common;

namespace QuaroDor
{
    /// <summary>
    /// One media player shared by the views: each host grid takes it in turn, and its events go to the
    /// handlers the current host assigned.
    /// </summary>
    public class MediaPlayerManager
    {
        public static MediaPlayerManager ManagerInstance { get; } = new MediaPlayerManager();

        public Unosquare.FFME.MediaElement MediaPlayer { get; private set; }

        public EventHandler<PositionChangedEventArgs> PositionChanged { get; set; }

        public Action Ended { get; set; }

        public Action Ready { get; set; }

        /// <summary>
        /// Creates the shared player once, on the UI thread.
        /// </summary>
        public async Task InitlizePlayer()
        {
            if (Application.Current != null)
                await Application.Current.Dispatcher.InvokeAsync(CreatePlayer);
            else
                CreatePlayer();
        }

        /// <summary>
        /// Moves the shared player into the given host.
        /// </summary>
        public void InitlizePlayer(Grid host)
        {
            CreatePlayer();
            if (MediaPlayer.Parent == host)
                return;
            (MediaPlayer.Parent as Panel)?.Children.Remove(MediaPlayer);
            host.Children.Add(MediaPlayer);
        }

        /// <summary>
        /// Closes the media and takes the player out of its host.
        /// </summary>
        public void RemovePlayer()
        {
            if (MediaPlayer == null)
                return;
            _ = MediaPlayer.Close();
            (MediaPlayer.Parent as Panel)?.Children.Remove(MediaPlayer);
        }

        private void CreatePlayer()
        {
            if (MediaPlayer != null)
                return;
            MediaPlayer = new Unosquare.FFME.MediaElement();
            MediaPlayer.PositionChanged += (s, e) => PositionChanged?.Invoke(s, e);
            MediaPlayer.MediaEnded += (s, e) => Ended?.Invoke();
            MediaPlayer.MediaReady += (s, e) => Ready?.Invoke();
        }
    }
}
