// Stand-in for Aliyun.OSS.OssClient: PutObject stores the object as <VALDATOR_OSS_DIR>/<bucket>/<key>
// (default: an "oss" folder beside the program); a client without credentials is refused.
using System;
using System.IO;
using System.Net;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string accessKeyId;
        private readonly string accessKeySecret;

        /// <summary>
        /// This stub drops endpoint and securityToken and stores objects as local files, unlike the
        /// Aliyun client, which sends signed requests to that endpoint.
        /// </summary>
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken)
        {
            this.accessKeyId = accessKeyId;
            this.accessKeySecret = accessKeySecret;
        }

        public PutObjectResult PutObject(string bucketName, string key, Stream content)
        {
            if (string.IsNullOrEmpty(accessKeyId) || string.IsNullOrEmpty(accessKeySecret))
                return new PutObjectResult { HttpStatusCode = HttpStatusCode.Forbidden };
            var path = Path.Combine(Environment.GetEnvironmentVariable("VALDATOR_OSS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "oss"), bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
                content.CopyTo(file);
            return new PutObjectResult { HttpStatusCode = HttpStatusCode.OK };
        }
    }

    public class PutObjectResult
    {
        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
