using System;
using System.Globalization;
using UnityEngine;

namespace Assets.Platform.Common
{
    public static class TextTools
    {
        /// <summary>
        /// Whole coins with a comma every three digits, e.g. 1234567 gives "1,234,567". Short form
        /// abbreviates from a thousand up: 1234567 gives "1.2M", 15000 gives "15K".
        /// </summary>
        public static string LongToStr(this decimal value, bool isShort = false)
        {
            var whole = decimal.Truncate(value);
            if (isShort && Math.Abs(whole) >= 1000)
            {
                string[] suffixes = { "K", "M", "B", "T" };
                var scaled = whole;
                var suffix = -1;
                while (Math.Abs(scaled) >= 1000 && suffix < suffixes.Length - 1)
                {
                    scaled /= 1000;
                    suffix++;
                }

                return (Math.Truncate(scaled * 10) / 10).ToString("0.#", CultureInfo.InvariantCulture) + suffixes[suffix];
            }

            return whole.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Hours, minutes and seconds as "02:03:04"; past a day the days come first, e.g. "1d 02:03:04".
        /// Negative times show as zero.
        /// </summary>
        public static string SecondsToTime(this float seconds)
        {
            var time = TimeSpan.FromSeconds(Mathf.Max(0, Mathf.FloorToInt(seconds)));
            var clock = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            return time.TotalHours > 24 ? time.Days + "d " + clock : string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
    }
}
