// Stand-in for the Unosquare.FFME.Common types of the FFME media library (ffme.win) that the project uses.
using System;

namespace Unosquare.FFME.Common
{
    public enum MediaPlaybackState
    {
        Manual = 0,
        Play = 1,
        Close = 2,
        Pause = 3,
        Stop = 4
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(TimeSpan position) => Position = position;

        public TimeSpan Position { get; }
    }

    /// <summary>
    /// A custom input the element reads its media bytes from (managed form of FFME's reader).
    /// </summary>
    public interface IMediaInputStream : IDisposable
    {
        Uri StreamUri { get; }

        int Read(byte[] buffer, int offset, int count);
    }
}
