// Stand-in backend part: reads the multipart/form-data body of the scoring upload (fields and the voice file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ApiServer
{
    internal static class Multipart
    {
        public static Dictionary<string, byte[]> Parse(HttpListenerRequest req)
        {
            var result = new Dictionary<string, byte[]>();
            var boundary = Encoding.ASCII.GetBytes("--" + Regex.Match(req.ContentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value);
            var ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            var body = ms.ToArray();
            var pos = IndexOf(body, boundary, 0);
            while (pos >= 0)
            {
                var start = pos + boundary.Length + 2;
                var next = IndexOf(body, boundary, start);
                if (next < 0)
                    break;
                var headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                var head = Encoding.UTF8.GetString(body, start, headEnd - start);
                var name = Regex.Match(head, "name=\"?([^\";\r\n]+)").Groups[1].Value;
                result[name] = body[(headEnd + 4)..(next - 2)];
                pos = next;
            }
            return result;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            var i = data.AsSpan(from).IndexOf(pattern);
            return i < 0 ? -1 : i + from;
        }
    }
}
