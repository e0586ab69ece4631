// Stands in for the ShaneControl library (Service: the HTTP base of the app's services).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ShaneControl.Service
{
    public class ShaneService
    {
        private static readonly HttpClient client = new HttpClient();

        // A POST sends the "" parameter as the raw body, the other parameters as form fields,
        // or everything as multipart/form-data when streams are given. A GET puts the parameters in the query.
        // Item1 is null when the host can't be reached or answers with an error status.
        protected async Task<(HttpContent content, HttpStatusCode statusCode)> GetResponseInfo(HttpMethod method, string url,
            IDictionary<string, object> parameters = null, IDictionary<string, string> headers = null,
            IDictionary<string, (Stream stream, string fileName)> streamPrams = null,
            HttpCompletionOption option = HttpCompletionOption.ResponseContentRead,
            EventHandler<UpDownProgressEventArgs> download = null, EventHandler<UpDownProgressEventArgs> upload = null)
        {
            var fields = parameters?.ToDictionary(p => p.Key, p => Convert.ToString(p.Value)) ?? new Dictionary<string, string>();
            if (method == HttpMethod.Get && fields.Count > 0)
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", fields.Select(p => $"{Uri.EscapeDataString(p.Key)}={Uri.EscapeDataString(p.Value ?? "")}"));
            var request = new HttpRequestMessage(method, url);
            if (method != HttpMethod.Get)
            {
                if (streamPrams?.Count > 0)
                {
                    var multipart = new MultipartFormDataContent();
                    foreach (var p in fields)
                        multipart.Add(new StringContent(p.Value ?? ""), p.Key);
                    foreach (var p in streamPrams)
                        multipart.Add(new StreamContent(p.Value.stream), p.Key, p.Value.fileName);
                    request.Content = multipart;
                }
                else if (fields.Count == 1 && fields.ContainsKey(""))
                    request.Content = new StringContent(fields[""] ?? "", Encoding.UTF8, "application/json");
                else
                    request.Content = new FormUrlEncodedContent(fields);
                if (upload != null)
                    request.Content = new ProgressContent(this, request.Content, upload);
            }
            foreach (var h in headers ?? new Dictionary<string, string>())
            {
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }

            HttpResponseMessage response;
            try
            {
                response = await client.SendAsync(request, download != null ? HttpCompletionOption.ResponseHeadersRead : option);
            }
            catch (HttpRequestException)
            {
                return (null, 0);
            }
            if (!response.IsSuccessStatusCode)
                return (null, response.StatusCode);
            if (download == null)
                return (response.Content, response.StatusCode);

            long total = response.Content.Headers.ContentLength ?? -1, current = 0;
            var ms = new MemoryStream();
            using (var source = await response.Content.ReadAsStreamAsync())
            {
                var buffer = new byte[81920];
                int read;
                while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                    current += read;
                    download(this, new UpDownProgressEventArgs(total > 0 ? (int)(current * 100 / total) : 0, current, total));
                }
            }
            var content = new ByteArrayContent(ms.ToArray());
            foreach (var h in response.Content.Headers.Where(h => h.Key != "Content-Length"))
                content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            return (content, response.StatusCode);
        }

        protected async Task<string> GetResponseString(HttpMethod method, string url)
        {
            var resp = await GetResponseInfo(method, url);
            return resp.content == null ? null : await resp.content.ReadAsStringAsync();
        }

        protected async Task<Stream> GetResponseStream(HttpMethod method, string url)
        {
            var resp = await GetResponseInfo(method, url);
            return resp.content == null ? null : await resp.content.ReadAsStreamAsync();
        }

        protected async Task<byte[]> GetResponseByteArray(HttpMethod method, string url)
        {
            var resp = await GetResponseInfo(method, url);
            return resp.content == null ? null : await resp.content.ReadAsByteArrayAsync();
        }

        // Sends the inner content in chunks, reporting each one to the upload handler.
        private class ProgressContent : HttpContent
        {
            private readonly object sender;
            private readonly HttpContent inner;
            private readonly EventHandler<UpDownProgressEventArgs> upload;

            public ProgressContent(object sender, HttpContent inner, EventHandler<UpDownProgressEventArgs> upload)
            {
                this.sender = sender;
                this.inner = inner;
                this.upload = upload;
                foreach (var h in inner.Headers.Where(h => h.Key != "Content-Length"))
                    Headers.TryAddWithoutValidation(h.Key, h.Value);
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                var data = await inner.ReadAsByteArrayAsync();
                for (int sent = 0; sent < data.Length;)
                {
                    int size = Math.Min(81920, data.Length - sent);
                    await stream.WriteAsync(data, sent, size);
                    sent += size;
                    upload(sender, new UpDownProgressEventArgs((int)(sent * 100L / data.Length), sent, data.Length));
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = 0;
                return false;
            }
        }
    }
}
