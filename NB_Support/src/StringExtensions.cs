/*
 * Null-tolerant string helpers for the feature checks: each returns a fixed fallback (-1, false or
 * an empty array) for a null receiver instead of throwing. IgnoreCaseEquals compares ordinally,
 * while the index and contains helpers use the invariant culture.
 */
using System;

namespace NB_Support
{
    public static class StringExtensions
    {
        /// <summary>
        /// Counts space-separated words, ignoring runs of spaces; -1 marks a null string.
        /// </summary>
        public static int WordCount(this string str)
        {
            if (str == null)
                return -1;
            return str.SplitRemoveEmptyEntries(' ').Length;
        }
        public static bool IgnoreCaseEquals(this string str, string strToCompare)
        {
            if (str == null)
                return false;
            return str.Equals(strToCompare, StringComparison.OrdinalIgnoreCase);
        }
        public static int IgnoreCaseIndexOf(this string str, string strToSearch)
        {
            if (str == null)
                return -1;
            return str.IndexOf(strToSearch, StringComparison.InvariantCultureIgnoreCase);
        }
        public static string[] SplitRemoveEmptyEntries(this string str, params char[] separators)
        {
            if (str == null)
                return new string[] { };
            return str.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// True only when every term occurs somewhere in the string; an empty array gives true.
        /// </summary>
        public static bool IgnoreCaseContains(this string str, string[] strToSearch)
        {
            if (str == null)
                return false;
            bool result = true;
            foreach (var item in strToSearch)
            {
                if (IgnoreCaseIndexOf(str, item) < 0)
                {
                    result = false;
                }
            }
            return result;
        }
        public static bool IgnoreCaseContains(this string str, string strToSearch)
        {
            if (str == null)
                return false;
            var result = IgnoreCaseIndexOf(str, strToSearch);
            if (result >= 0)
                return true;
            return false;
        }
    }
}
