// Stands in for the ShaneControl library (Common: extension helpers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ShaneControl.Common
{
    public static class CommonExtension
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int index = 0;
            foreach (var item in source)
                action(item, index++);
        }

        public static void ForEach(this IEnumerable source, Action<object> action)
        {
            foreach (var item in source)
                action(item);
        }

        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }

        public static int FindIndex(this IEnumerable source, Func<object, bool> predicate)
        {
            return source.ToObjectList().FindIndex(p => predicate(p));
        }

        public static IEnumerable<object> Where(this IEnumerable source, Func<object, bool> predicate)
        {
            return source.ToObjectList().Where(predicate);
        }

        public static List<object> ToObjectList(this IEnumerable source)
        {
            return source.Cast<object>().ToList();
        }

        public static T TryCast<T>(this object obj) where T : class
        {
            return obj as T;
        }

        public static string ToTitleCase(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
        }

        // Relative time of a Unix time in seconds, as the app shows it (e.g. "5分钟前").
        public static string ToCalculateTime(this long unixTime)
        {
            var time = unixTime.UnixTimeToDataTime();
            var span = DateTime.Now - time;
            if (span.TotalMinutes < 1)
                return "刚刚";
            if (span.TotalHours < 1)
                return $"{(int)span.TotalMinutes}分钟前";
            if (span.TotalDays < 1)
                return $"{(int)span.TotalHours}小时前";
            if (span.TotalDays < 30)
                return $"{(int)span.TotalDays}天前";
            return time.ToString("yyyy-MM-dd");
        }

        public static long DateTimeToUnixTime(this DateTime time, bool isMs = false)
        {
            var offset = new DateTimeOffset(time);
            return isMs ? offset.ToUnixTimeMilliseconds() : offset.ToUnixTimeSeconds();
        }

        public static DateTime UnixTimeToDataTime(this long time, bool isMs = false)
        {
            return (isMs ? DateTimeOffset.FromUnixTimeMilliseconds(time) : DateTimeOffset.FromUnixTimeSeconds(time)).LocalDateTime;
        }

        public static Color StringToHexStringToColor(this string hex)
        {
            return (Color)ColorConverter.ConvertFromString(hex);
        }

        public static double ChinaRound(this double value, int digits = 0)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
