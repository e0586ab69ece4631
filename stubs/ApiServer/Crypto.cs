// Stand-in backend part: the protocol encryption QuaroDor.Common uses (AES-CBC, SHA256 key, MD5 IV, Base64): the app
// secret for keys, tokens and encrypted Params; the session key (empty IV sign) for Data sent with IsDecode 1.
using System;
using System.Security.Cryptography;
using System.Text;

namespace ApiServer
{
    internal static class Crypto
    {
        // The client type name (QuaroDor.AppType.AppWin) is the app secret.
        private const string AppSecret = "AppWin";

        public static string Encrypt(string text, string password = null)
        {
            using var aes = Create(password);
            var plain = Encoding.UTF8.GetBytes(text ?? "");
            return Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV));
        }

        public static string Decrypt(string text, string password = null)
        {
            using var aes = Create(password);
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), aes.IV));
        }

        public static string TryDecrypt(string text)
        {
            try { return Decrypt(text); }
            catch (Exception) { return null; }
        }

        private static Aes Create(string password)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password ?? AppSecret));
            aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(password == null ? AppSecret : ""));
            return aes;
        }
    }
}
