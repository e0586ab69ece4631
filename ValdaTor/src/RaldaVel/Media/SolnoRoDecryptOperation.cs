using System.Linq;

namespace RaldaVel.Media
{
    /// <summary>
    /// 媒体流解密判断。服务端提供的媒体文件是未加密的原始数据：不需要解密，数据从头开始原样使用
    /// </summary>
    public class SolnoRoDecryptOperation
    {
        /// <summary>
        /// 小于 0：数据不够再判断；0：不需要解密；大于 0：需要解密
        /// </summary>
        public int VideoIsWantDecrypt(byte[] head, string url) => 0;

        public int GetAudioDecryptPosition(byte[] buffer, string fileName) => 0;

        public int GetVideoDecryptPosition(byte[] buffer, string url) => 0;

        /// <summary>
        /// 从 pos 起的媒体数据
        /// </summary>
        public byte[] GetDecryptBuffer(byte[] buffer, int pos) => buffer.Skip(pos).ToArray();
    }
}
