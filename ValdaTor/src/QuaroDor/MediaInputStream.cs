using System;
using System.IO;
using Unosquare.FFME.Common;

namespace QuaroDor
{
    /// <summary>
    /// Media bytes handed to the player as an FFME input: a local file, or a stream already in memory.
    /// </summary>
    public class MediaInputStream : IMediaInputStream
    {
        private Stream stream;

        public MediaInputStream(string url) : this(File.OpenRead(url), new Uri(Path.GetFullPath(url)).AbsoluteUri)
        {
        }

        public MediaInputStream(Stream stream, string baseUri)
        {
            this.stream = stream;
            StreamUri = new Uri(baseUri, UriKind.RelativeOrAbsolute);
        }

        public MediaInputStream(Stream stream) : this(stream, "customstream://")
        {
        }

        public Uri StreamUri { get; }

        public int Read(byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count);

        public void Dispose()
        {
            stream?.Dispose();
            stream = null;
        }
    }
}
