// Stand-in backend part: the protocol encryption shared with QuaroDor.Common (app secret for keys, tokens and
// encrypted Params; the session key for Data sent with IsDecode 1).
using System;
using System.Security.Cryptography;
using System.Text;

namespace ApiServer
{
    internal static class Crypto
    {
        private const string AppPassword = "DATA_DECRYPT_PASSWORD_PLACEHOLDER";
        private const string AppIvSign = "DATA_DECRYPT_IV_SIGN_PLACEHOLDER";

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
            aes.Key = MD5.HashData(Encoding.UTF8.GetBytes(password ?? AppPassword));
            aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(password == null ? AppIvSign : ""));
            return aes;
        }
    }
}
