// Stands in for the ShaneControl library (Common: general helpers).
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ShaneControl.Common
{
    public static class CommonHelper
    {
        private static readonly Random random = new Random();

        // A started timer that runs the action every interval, or once when isOnce.
        public static DispatcherTimer CreateTimeKeeping(Action action, double intervalSeconds, bool isOnce = false)
        {
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(intervalSeconds) };
            timer.Tick += (s, e) =>
            {
                if (isOnce)
                    timer.Stop();
                action();
            };
            timer.Start();
            return timer;
        }

        public static bool ValidateMobilePhone(string mobile)
        {
            return !string.IsNullOrEmpty(mobile) && Regex.IsMatch(mobile, @"^1[3-9]\d{9}$");
        }

        // True when the text holds an English letter (a word rather than punctuation or Chinese).
        public static bool ValidateEnglishLetter(this string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, "[A-Za-z]");
        }

        // isKeepMark: punctuation becomes its own space-separated piece; otherwise it is removed.
        public static string ReplaceAssignFormatString(this string text, bool isKeepMark = false)
        {
            if (string.IsNullOrEmpty(text))
                return text ?? "";
            var mark = @"[^\w\s'’-]";
            return isKeepMark ? Regex.Replace(text, $"({mark})", " $1 ") : Regex.Replace(text, mark, "");
        }

        // Replaces the whole-word occurrences of word in text (any case) with marker.
        public static string ReplaceAssignWordString(string text, string word, string marker)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
                return text;
            return Regex.Replace(text, $@"(?<![\w']){Regex.Escape(word)}(?![\w'])", marker, RegexOptions.IgnoreCase);
        }

        // Masks the characters from index start up to end (exclusive) with '*'.
        public static string PhoneNumberEncipher(string phone, int start, int end)
        {
            if (string.IsNullOrEmpty(phone) || phone.Length < end)
                return phone;
            return phone.Substring(0, start) + new string('*', end - start) + phone.Substring(end);
        }

        public static string RandomGetCountString(int count, bool isWithLetter)
        {
            var chars = isWithLetter ? "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ" : "0123456789";
            var sb = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < count; i++)
                    sb.Append(chars[random.Next(chars.Length)]);
            }
            return sb.ToString();
        }

        public static async Task SaveStreamToFile(Stream stream, string path)
        {
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                await stream.CopyToAsync(fs);
            }
        }
    }
}
