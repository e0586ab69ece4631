/*
 * Static helpers: AES-CBC string encryption with Base64 output, regular-expression string tests, a
 * network check and thin wrappers over SpeechEngine.Engine. Every encryption overload goes through
 * Crypt, so empty input gives empty output both ways and ciphertext is always Base64. The
 * client-type overloads use the AppType member's name as both key text and IV text, hashed; the
 * password overloads let the caller choose hashing or direct bytes. The engine wrappers pass an
 * engine handle from CreateEngine into StartReview, which runs the review on the thread pool and
 * deserializes its JSON result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaroDor
{
    /// <summary>
    /// 协议与内容加解密、签名、字符串及评测引擎公共方法
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 按客户端类型加密（AES；密钥取自类型名），isUnicode 为 false 时文本按 ASCII 编码
        /// </summary>
        public static string EncryptString(int appType, string text, bool isUnicode = true)
        {
            // A number with no AppType member turns into its digits as the name, and that becomes
            // the key text.
            var key = ((AppType)appType).ToString();
            // The encoding applies only to the plain text; key and IV are always hashed from UTF-8
            // bytes. With ASCII, characters outside ASCII are encoded as '?'.
            return Crypt(true, key, key, text, true, true, isUnicode ? Encoding.UTF8 : Encoding.ASCII);
        }

        public static string DecryptString(int appType, string text, bool isUnicode = true)
        {
            var key = ((AppType)appType).ToString();
            return Crypt(false, key, key, text, true, true, isUnicode ? Encoding.UTF8 : Encoding.ASCII);
        }

        /// <summary>
        /// 按本机客户端类型解密
        /// </summary>
        public static string DecryptString(this string text, bool isUnicode = true) => DecryptString((int)AppType.AppWin, text, isUnicode);

        /// <summary>
        /// 按密码与向量签名加密：isHashKey/isHashIv 为 true 时取其 SHA256/MD5 摘要，否则取其 UTF-8 字节
        /// </summary>
        public static string EncryptString(this string password, string ivSign, string text, bool isHashKey = true, bool isHashIv = true)
            => Crypt(true, password, ivSign, text, isHashKey, isHashIv, Encoding.UTF8);

        /// <summary>
        /// Decrypting needs the same password, ivSign and flags that were used to encrypt.
        /// </summary>
        public static string DecryptString(this string password, string ivSign, string text, bool isHashKey = true, bool isHashIv = true)
            => Crypt(false, password, ivSign, text, isHashKey, isHashIv, Encoding.UTF8);

        /// <summary>
        /// AES-CBC，密文为 Base64；空文本或无法解密时返回空串
        /// </summary>
        private static string Crypt(bool encrypt, string password, string ivSign, string text, bool isHashKey, bool isHashIv, Encoding encoding)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            using var aes = Aes.Create();
            // SHA256 gives 32 bytes, an AES-256 key; without hashing Fit pads or cuts the UTF-8
            // bytes to 32.
            aes.Key = isHashKey ? SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")) : Fit(password, 32);
            // MD5 gives 16 bytes, the AES block size the IV needs.
            var iv = isHashIv ? MD5.HashData(Encoding.UTF8.GetBytes(ivSign ?? "")) : Fit(ivSign, 16);
            if (encrypt)
                return Convert.ToBase64String(aes.EncryptCbc(encoding.GetBytes(text), iv));
            try
            {
                // Decryption reuses the same key and IV derivation as encryption.
                return encoding.GetString(aes.DecryptCbc(Convert.FromBase64String(text), iv));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return string.Empty;
            }
        }

        private static byte[] Fit(string value, int length)
        {
            // Example: "abc" with length 16 gives its 3 bytes followed by 13 zero bytes; longer
            // values are cut at length.
            var bytes = new byte[length];
            var src = Encoding.UTF8.GetBytes(value ?? "");
            Array.Copy(src, bytes, Math.Min(src.Length, length));
            return bytes;
        }

        /// <summary>
        /// MD5 摘要（十六进制大写）
        /// </summary>
        public static string MD5EncryptString(this string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")));

        /// <summary>
        /// 按正则拆分（捕获组保留为独立项），去掉空项
        /// </summary>
        public static List<string> SplitString(this string text, string regex)
            => string.IsNullOrEmpty(text) ? new List<string>() : Regex.Split(text, regex).Where(s => s.Length > 0).ToList();

        /// <summary>
        /// A null text gives false instead of throwing.
        /// </summary>
        public static bool IsMatchString(this string text, string regex) => text != null && Regex.IsMatch(text, regex);

        /// <summary>
        /// 是否标点符号（全部字符为标点或符号）
        /// </summary>
        public static bool IsMarkSign(this string text) => !string.IsNullOrWhiteSpace(text) && text.Trim().All(c => char.IsPunctuation(c) || char.IsSymbol(c));

        /// <summary>
        /// 是否有可用网络接口（含本机回环，后台可在本机）
        /// </summary>
        public static bool CheckNetWorkConnection()
            => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        /// <summary>
        /// 创建评测引擎
        /// </summary>
        public static IntPtr CreateEngine() => SpeechEngine.Engine.Create();

        /// <summary>
        /// 评测 WAV 音频，buf 接收会话编号
        /// </summary>
        public static Task<global::ReviewInfo.ReviewResultDataInfo> StartReview(IntPtr engine, string parameterJson, byte[] buf, string wavPath)
            => Task.Run(() => JsonConvert.DeserializeObject<global::ReviewInfo.ReviewResultDataInfo>(SpeechEngine.Engine.Review(engine, parameterJson, buf, wavPath)));
    }
}
