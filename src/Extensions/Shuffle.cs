/*
 * Adds an in-place random shuffle for any IList, using one Random instance shared by every call.
 */
using System;
using System.Collections.Generic;
namespace TorvoNex.Extensions
{
    public static class Shuffle
    {
        private static Random rng = new Random();

        /// <summary>
        /// Walks from the end of the list and swaps each slot with a random slot at or before it.
        /// For example, with 3 items, n first becomes 2 and k is drawn from 0 to 2; then n becomes
        /// 1 and k is drawn from 0 to 1. Lists with 0 or 1 items are left untouched.
        /// </summary>
        public static void Shuffles<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
