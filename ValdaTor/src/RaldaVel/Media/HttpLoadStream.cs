/*
 * Downloads a media resource over HTTP into memory and hands it back as a seekable stream.
 * CreateHttpVideo sends a HEAD request to read the content length and builds the instance.
 * GetMediaStream then requests the resource from byte 0 and reads it in chunks on a thread-pool
 * task into byteList, raising DownloadProgressChanged as it goes. It passes the collected bytes
 * through SolnoRoDecryptOperation and copies the result into the MemoryStream it returns.
 * CloseStream sets isStop, which the read loop checks after each chunk, and disposes the memory
 * stream and the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace RaldaVel.Media
{
    public class HttpLoadStream
    {
        #region Properties

        /// <summary>
        ///   Total Size of stream in bytes 
        /// </summary>
        public long TotalSize { get { return tSize; } }

        #endregion

        #region Members

        /// <summary>
        /// Read chunk size: 4,194,304 is 4 × 1024 × 1024, so each ReadAsync call asks for up to 4
        /// MiB.
        /// </summary>
        const int bufferSize = 4194304;

        HttpClient httpClient;
        readonly string requestedUri;
        MemoryStream ms;
        readonly long tSize;
        /// <summary>
        /// Holds the result of VideoIsWantDecrypt. Any negative value, starting at -2, means that
        /// check has not answered yet, so it is repeated on every chunk until it does.
        /// </summary>
        private int wType = -2;
        /// <summary>
        /// Collects every downloaded byte. GetMediaStream clears it at the start, sets it to null
        /// when the check returns 0, and replaces its contents with the processed buffer before
        /// copying into ms.
        /// </summary>
        private List<byte> byteList;
        /// <summary>
        /// The read loop only sees this flag after its current ReadAsync returns; it then empties
        /// byteList so that nothing is returned.
        /// </summary>
        private bool isStop;

        #endregion

        #region Constructor
        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="size">total size of the stream.</param>
        /// <param name="uri">Uri of the document.</param>
        /// <param name="client">HttpClient.</param>
        public HttpLoadStream(long size, string uri, HttpClient client)
        {
            httpClient = client;
            requestedUri = uri;
            tSize = size;
            ms = new MemoryStream();
            byteList = new List<byte>();
        }
        #endregion

        #region Events
        /// <summary>
        ///  This event will notify about the progress changed of downloading the stream in background. 
        /// </summary>
        public event EventHandler<int> DownloadProgressChanged;
        #endregion

        #region Public Methods

        /// <summary>
        /// Close Stream.
        /// </summary>
        public void CloseStream()
        {
            // isStop is raised before disposal, so a running GetMediaStream ends up with an empty
            // byteList and returns null without reaching the write into ms.
            isStop = true;
            ms?.Dispose();
            ms = null;
            httpClient?.Dispose();
            httpClient = null;
        }

        /// <summary>
        /// Download stream in background with fixed chunk size and return stream to media player . 
        /// </summary>
        /// <returns></returns>
        public async Task<Stream> GetMediaStream()
        {
            byteList?.Clear();

            // Asks for the range from byte 0 with no end, which is the whole resource. The header
            // is set on the client's defaults, so it also applies to every later request through
            // httpClient.
            httpClient.DefaultRequestHeaders.Range = new RangeHeaderValue(0, null);
            // ResponseHeadersRead lets the body be read bit by bit below instead of being buffered
            // before GetAsync completes.
            var response = await httpClient.GetAsync(requestedUri, HttpCompletionOption.ResponseHeadersRead);

            if (response.IsSuccessStatusCode)
            {
                // Triggers another async call to retrieve a stream of the content
                using var stream = await response.Content.ReadAsStreamAsync();
                byte[] buffer = new byte[bufferSize];
                bool isMoreToRead = true;
                var currentBytes = 0;
                // Serves as the progress denominator; a missing Content-Length header yields 0.
                var totalBytes = response.Content.Headers.ContentLength ?? 0L;
                var dOp = new SolnoRoDecryptOperation();
                // The read loop runs on a thread-pool task and is awaited, so the code after it
                // sees the final byteList.
                await Task.Run(async () =>
                {
                    do
                    {
                        try
                        {
                            int count = await stream.ReadAsync(buffer, 0, buffer.Length);
                            // A zero count marks the end of the stream. The continue jumps to the
                            // while test, which is now false, so the loop ends right after
                            // reporting 100.
                            if (count == 0 || isStop)
                            {
                                isMoreToRead = false;
                                if (isStop) byteList.Clear();
                                DownloadProgressChanged?.Invoke(this, 100);
                                continue;
                            }
                            currentBytes += count;

                            // Take(count) keeps only the bytes filled by this read, because the
                            // buffer is reused and its tail may still hold an earlier chunk.
                            byteList.AddRange(buffer.Take(count));
                            if (wType < 0)
                            {
                                // The check receives a copy of all bytes gathered so far, not only
                                // the newest chunk.
                                wType = dOp.VideoIsWantDecrypt(byteList.ToArray(), requestedUri.ToString());
                                if(wType == 0)
                                {
                                    // A null byteList makes both Count checks below false, so
                                    // GetMediaStream returns null in this case.
                                    byteList = null;
                                    break;   
                                }
                            }
                            // Example: after 2,097,152 of 8,388,608 bytes the ratio is 0.25, so
                            // the reported value is 25.
                            DownloadProgressChanged?.Invoke(this, (int)((double)currentBytes / totalBytes * 100));
                        }
                        catch (Exception)
                        {
                            // Any failure while reading or checking empties the list and leaves
                            // the loop, so the method returns null.
                            byteList.Clear();
                            break;
                        }
                    } while (isMoreToRead);
                });

                if(byteList?.Count > 0)
                {
                    var pos = -1;

                    // A name whose extension contains .mp3 uses the audio position lookup, keyed
                    // by the file name without its extension. Every other name uses the video
                    // lookup, keyed by the full URI.
                    if(Path.GetExtension(requestedUri).Contains(".mp3"))
                        pos = dOp.GetAudioDecryptPosition(byteList.ToArray(), Path.GetFileNameWithoutExtension(requestedUri));
                    else
                        pos = dOp.GetVideoDecryptPosition(byteList.ToArray(), requestedUri.ToString());
                    // The buffer built from the collected bytes and the found position replaces
                    // the raw bytes in byteList.
                    var buffer1 = dOp.GetDecryptBuffer(byteList.ToArray(), pos);
                    byteList.Clear();
                    byteList.AddRange(buffer1);
                }
            }

            if (byteList?.Count > 0)
            {
                await ms?.WriteAsync(byteList.ToArray(), 0, byteList.Count);
                // ms is rewound to the start after the write so a reader gets the whole content.
                ms.Position = 0;
                return ms;
            }
            return null;
        }

        public static async Task<HttpLoadStream> CreateHttpVideo(string url, HttpClient client = null)
        {
            client = new HttpClient();
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, url))
            {
                // doesn't download content, but it does get the headers
                using (var response = await client.SendAsync(request))
                {
                    // A failed HEAD request yields null instead of an instance.
                    if (!response.IsSuccessStatusCode) return null;

                    using (var content = response.Content)
                    {
                        // check headers for total content length
                        // create and return HttpLoadStream instance
                        return new HttpLoadStream(content.Headers.ContentLength ?? 0L, url, client);
                    }
                }
            }
        }
        #endregion
    }
}
