// Stand-in for the backend server the RaldaVel services call: POST app/mobile/index.php (DataRequest by Method),
// the speech scoring POST /eval/mp3, the WeChat pay order GET /orders/wechat... and its QR image, and static/media files
// (update_pc.json, media).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace ApiServer
{
    public class Server
    {
        private HttpListener listener;

        public Server(string dataDir = null)
        {
            Backend = new Backend(dataDir ?? Path.Combine(AppContext.BaseDirectory, "ApiServerData"));
        }

        public Backend Backend { get; }

        public string BaseUrl { get; private set; }

        public static void Main(string[] args)
        {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine($"ApiServer listening on {server.BaseUrl} (Ctrl+C quits)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = Backend.BaseUrl = $"http://127.0.0.1:{port}/";
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Answer(ctx));
                }
            });
        }

        public void Stop() => listener?.Close();

        private void Answer(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var path = req.Url.AbsolutePath.TrimStart('/');
            try
            {
                if (req.HttpMethod == "POST" && path.EndsWith("index.php"))
                    Send(ctx, 200, Backend.Handle(JObject.Parse(ReadDataRequest(req))).ToString());
                else if (req.HttpMethod == "POST" && path == "eval/mp3")
                {
                    var parts = Multipart.Parse(req);
                    var text = Encoding.UTF8.GetString(parts.GetValueOrDefault("text") ?? Array.Empty<byte>());
                    Send(ctx, 200, Scoring.Score(parts.GetValueOrDefault("voice"), text, req.Headers["X-EngineType"] == "oral.zh_CH").ToString());
                }
                else if (path.StartsWith("orders/wechat"))
                    Send(ctx, 200, Backend.CreateWeixinOrder(path).ToString());
                // The cashier's QR: the order's pay link, which nothing here pays.
                else if (path.StartsWith("orders/qr/"))
                    Send(ctx, 200, PngByteQRCodeHelper.GetQRCode($"{BaseUrl}orders/weixin/{Path.GetFileNameWithoutExtension(path)}", QRCodeGenerator.ECCLevel.M, 10), "image/png");
                else
                    SendFile(ctx, path);
            }
            catch (Exception e)
            {
                Send(ctx, 500, e.Message);
            }
        }

        // The client posts the DataRequest JSON as the body, either raw or as the value of a form field.
        private static string ReadDataRequest(HttpListenerRequest req)
        {
            var body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd().Trim();
            if (body.StartsWith("{"))
                return body;
            return body.Split('&').Select(p => WebUtility.UrlDecode(p.Substring(p.IndexOf('=') + 1))).First(v => v.TrimStart().StartsWith("{"));
        }

        // Seed files first, then the objects the OSS stand-in stored, under their key.
        private void SendFile(HttpListenerContext ctx, string path)
        {
            var seed = Path.Combine(Backend.DataDir, "files", path);
            var file = File.Exists(seed) ? seed : Backend.OssFile(path);
            if (file == null)
            {
                Send(ctx, 404, "not found");
                return;
            }
            var bytes = File.ReadAllBytes(file);
            if (file.EndsWith(".json"))
                bytes = Encoding.UTF8.GetBytes(Backend.WithHost(Encoding.UTF8.GetString(bytes)));
            long from = 0;
            var range = ctx.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                from = long.Parse(range.Substring(6).Split('-')[0]);
                ctx.Response.StatusCode = 206;
                ctx.Response.AddHeader("Content-Range", $"bytes {from}-{bytes.Length - 1}/{bytes.Length}");
            }
            ctx.Response.ContentLength64 = bytes.Length - from;
            ctx.Response.OutputStream.Write(bytes, (int)from, (int)(bytes.Length - from));
            ctx.Response.Close();
        }

        private static void Send(HttpListenerContext ctx, int status, string text) => Send(ctx, status, Encoding.UTF8.GetBytes(text), "application/json; charset=utf-8");

        private static void Send(HttpListenerContext ctx, int status, byte[] bytes, string contentType)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
