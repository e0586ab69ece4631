/*
 * One shared instance handles the app's file traffic on top of ServiceBase. It reads the
 * version-update JSON, fetches pronunciation audio and raw streams, and uploads streams to Aliyun
 * OSS buckets using temporary credentials from UserService. It also downloads files to disk,
 * resuming from the length of any partial file and reporting percentage progress through a
 * caller-supplied handler. SetPauseDownload sets one flag that every running download of the
 * instance checks. A completed download is either unpacked through CompressManager and deleted, or
 * reported as 100%.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ShaneControl.Service;

using Aliyun.OSS;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;

namespace RaldaVel
{
    public class FileService:ServiceBase
    {
        public static FileService ServiceInstance { get; } = new FileService();

        /// <summary>
        /// Checked after each buffer read in DownloadFileInfo; while true the copy loop stops,
        /// leaving a partial file that the next DownloadFile call resumes from its length. Only
        /// SetPauseDownload(false) clears it.
        /// </summary>
        private bool isCancelDownload;
        private CancellationTokenSource tokenSource = new CancellationTokenSource();

        private FileService()
        {
            
        }

        /// <summary>
        /// 获取更新内容
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetContentInfo()
        {
            var response = await GetResponseString(ServiceReqInfo.Host(@"http://www.homepage.example/"));
            return null;
        }

        /// <summary>
        /// 获取版本更新信息
        /// </summary>
        /// <returns></returns>
        public async Task<JObject> GetVersionUpdate()
        {
            var response = await GetResponseString(ServiceReqInfo.UpdateUrl);
            if (!string.IsNullOrEmpty(response))
            {
                // The update details are the object under the response's "solnoro" property; if
                // that property is absent the indexer yields null and ToObject throws instead of
                // this method returning null.
                return JObject.Parse(response)["solnoro"].ToObject<JObject>();
            }
            return null;
        }

        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public async Task<Stream> GetStreamInfo(string url)
        {
            var response = await GetResponseBytes(url);
            return await GetResponseStream(url);
        }

        public async Task<byte[]> GetWordsVoiceFileInfo(string word, bool isUS)
        {
            // The word is appended unescaped to the chosen query URL, so ("apple", true) requests
            // USPronunciationUrl followed by "apple", and isUS false selects ENPronunciationUrl.
            return  await GetResponseBytes((isUS ? ServiceReqInfo.USPronunciationUrl : ServiceReqInfo.ENPronunciationUrl) + word);
        }

        public void SetPauseDownload(bool isPause)
        {
            isCancelDownload = isPause;
        }

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="url"></param>
        /// <param name="desPath"></param>
        /// <param name="id"></param>
        /// <param name="download"></param>
        /// <returns></returns>
        public async Task DownloadFile(string url, string id, string desPath, EventHandler<UpDownProgressEventArgs> download = null, bool isCompress = false, string compressName = "")
        {
            await DownloadFileInfo(url, id, desPath, download, isCompress, compressName);
        }

        public async Task<string> FileUpload(int type, string key, Stream upStream)
        {
            // An upload is attempted only when the credentials request returns Code "200" with
            // Data present; otherwise the method falls through to the empty-string result.
            var response = await UserService.ServiceInstance.GetImageServerToken(type);
            if (response.Code == "200")
            {
                if (response?.Data != null)
                {
                    try
                    {
                        string bucket = "";
                        string server = "";
                        // Type 1 targets the picture bucket and type 2 the voice bucket; any other
                        // type leaves bucket and server as empty strings.
                        switch (type)
                        {
                            case 1:
                                bucket = "picbucket";
                                server = "picture";
                                break;
                            case 2:
                                bucket = "voicemp3";
                                server = "voice";
                                break;
                        }
                        //Client配置
                        OssClient client = new OssClient("oss-cn-beijing.aliyuncs.com", response.Data.KeyId, response.Data.KeySecret, response.Data.Token); ;

                        var result = client.PutObject(bucket, key, upStream); 
                        // 返回200状态码即上传成功
                        if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                        {
                            return ServiceReqInfo.Host("http://"+server+ ".files.example/" + key);
                        }
                    }
                    catch  (Exception e)
                    {
                    }
                }
            }
            // An empty string means a failed credentials request, a status other than 200 OK, or a
            // caught exception.
            return "";
        }
        /// <summary>
        /// URLs come back in dictionary enumeration order under one set of credentials; null means
        /// a failed credentials request or an exception, while an empty list means a put did not
        /// return 200 OK or dictFile was empty.
        /// </summary>
        public async Task<List<string>> ListFileUpload(int type, Dictionary<string,Stream> dictFile)
        {
            var response = await UserService.ServiceInstance.GetImageServerToken(type);
            if (response.Code == "200")
            {
                if (response?.Data != null)
                {
                    try
                    {
                        string bucket = "";
                        string server = "";
                        switch (type)
                        {
                            case 1:
                                bucket = "picbucket";
                                server = "picture";
                                break;
                            case 2:
                                bucket = "voicemp3";
                                server = "voice";
                                break;
                        }
                        //Client配置
                        OssClient client = new OssClient("oss-cn-beijing.aliyuncs.com", response.Data.KeyId, response.Data.KeySecret, response.Data.Token);
                        List<string> dataList = new List<string>();
                        foreach (var keyValuePair in dictFile)
                        {
                            var result = client.PutObject(bucket, keyValuePair.Key, keyValuePair.Value);
                            // 返回200状态码即上传成功
                            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                            {
                                dataList.Add(ServiceReqInfo.Host("http://" + server + ".files.example/" + keyValuePair.Key));
                            }
                            else
                            {
                                // The first failed put clears the URLs gathered so far, and
                                // objects already put are not removed here.
                                dataList.Clear();
                                break;
                            }
                        }
                        return dataList;
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Works in two requests: the first, with Range 0-, reads the full Content-Length; the
        /// second starts at the local file length and appends only the missing tail. Example: a
        /// 4,000-byte partial file of a 10,000-byte resource gets a 6,000-byte second response, so
        /// totalLength is 10,000 and progress starts at 40%.
        /// </summary>
        private async Task DownloadFileInfo(string url, string id, string desPath, EventHandler<UpDownProgressEventArgs> download, bool isCompress, string compressName)
        {
            if (!Directory.Exists(desPath))
            {
                Directory.CreateDirectory(desPath);
            }

            bool isFinished = false;
            long currentBytes = 0;
            long total = 0;

            var client = new HttpClient();
            var path = Path.Combine(desPath, id);
            // OpenOrCreate keeps an existing partial file so its length becomes the resume offset;
            // the stream must be closed before the unpack step can read and delete it.
            using (var fs = new FileStream(path, FileMode.OpenOrCreate))
            {
                currentBytes = fs.Length;
                client.DefaultRequestHeaders.Range = new RangeHeaderValue(0, null);
                var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, tokenSource.Token);
                if (response.IsSuccessStatusCode)
                {
                    // A response without Content-Length yields 0 here, so the local file counts as
                    // complete and nothing is copied.
                    var totalBytes = response.Content.Headers.ContentLength ?? 0;
                    if (currentBytes < totalBytes)
                    {
                        //已下载一部分文件
                        client.DefaultRequestHeaders.Range = new RangeHeaderValue(currentBytes, null);
                        var newResponse =
                            await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                        if (newResponse.IsSuccessStatusCode)
                        {
                            long deltaLength = newResponse.Content.Headers.ContentLength ?? 0;
                            if (deltaLength > 0)
                            {
                                fs.Seek(fs.Length, SeekOrigin.Begin);
                                var totalLength = currentBytes + deltaLength;
                                using (var stream = await newResponse.Content.ReadAsStreamAsync())
                                {
                                    var buffer = new byte[10 * 1024 * 1024];
                                    bool isMoreToRead = true;
                                    do
                                    {
                                        var read = await stream.ReadAsync(buffer, 0, buffer.Length);
                                        // A zero read means the body is exhausted; the pause flag
                                        // also ends the loop, and the chunk just read is not
                                        // written.
                                        if (read == 0 || isCancelDownload)
                                        {
                                            isMoreToRead = false;
                                        }
                                        else
                                        {
                                            await fs.WriteAsync(buffer, 0, read);
                                            currentBytes += read;

                                            // Integer percentage of the whole resource: 2,500 of
                                            // 10,000 bytes gives 25. A value of 100 is withheld
                                            // here, so the final 100% event is raised only once,
                                            // after the file is closed and only when no unpacking
                                            // follows.
                                            var cpercent = (int)(currentBytes / (double)totalLength * 100);
                                            if (cpercent < 100)
                                            {
                                                download?.Invoke(this, new UpDownProgressEventArgs(cpercent, currentBytes, totalLength));
                                            }
                                        }
                                    } while (isMoreToRead);
                                }

                                // A paused or short copy leaves isFinished false, so neither
                                // unpacking nor the final progress event happens.
                                isFinished = currentBytes >= totalLength;
                            }
                        }
                    }
                    else
                    {
                        total = totalBytes;
                        isFinished = true;
                    }
                }
            }

            // Passes the archive to SevenZipUnCompress with compressName, or id when that is
            // empty, and a flag true only when compressName was given. The archive is then
            // deleted, and this branch raises no 100% event.
            if (isCompress&&isFinished)
            {
              await Task.Run(() =>
                {
                    CompressManager.Manager.SevenZipUnCompress(path, string.IsNullOrEmpty(compressName) ? id : compressName, !string.IsNullOrEmpty(compressName));
                    File.Delete(path);
                });
            }
            else if (isFinished)
            {
                download?.Invoke(this, new UpDownProgressEventArgs(100, currentBytes, total));
            }
        }
    }
}
