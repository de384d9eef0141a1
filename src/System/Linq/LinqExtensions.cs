using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Additional non-native extensions introduced by System.Linq.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// Returns the first element of a sequence whose value is minimal compared to other elements in the sequence.
        /// </summary>
        /// <param name="source">A sequence of values to determine the minimum value of.</param>
        /// <param name="selector">A transform function to apply to each element.</param>
        /// <typeparam name="TKey">The type of the key returned by selector.</typeparam>
        /// <typeparam name="TSource">The type of the elements of source.</typeparam>
        /// <returns>The first element of a sequence whose value is minimal compared to other elements in the sequence.</returns>
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            return MinBy(source, selector, null);
        }

        /// <summary>
        /// Returns the first element of a sequence whose value is minimal compared to other elements in the sequence.
        /// </summary>
        /// <param name="source">A sequence of values to determine the minimum value of.</param>
        /// <param name="selector">A transform function to apply to each element.</param>
        /// <param name="comparer">A comparer to use when comparing key values.</param>
        /// <typeparam name="TKey">The type of the key returned by selector.</typeparam>
        /// <typeparam name="TSource">The type of the elements of source.</typeparam>
        /// <returns>The element of source with the minimum key value.</returns>
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
        {
            // Both checks run before enumeration begins, so a bad argument fails even for a lazy
            // sequence.
            if (source == null) throw new ArgumentNullException("source");
            if (selector == null) throw new ArgumentNullException("selector");
            comparer = comparer ?? Comparer<TKey>.Default;
            using (var sourceIterator = source.GetEnumerator())
            {
                if (!sourceIterator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence contains no elements");
                }
                var min = sourceIterator.Current;
                var minKey = selector(min);
                while (sourceIterator.MoveNext())
                {
                    var candidate = sourceIterator.Current;
                    var candidateProjected = selector(candidate);
                    // The strict less-than keeps the earliest of equal keys. For keys 3, 1, 1, the
                    // element at index 1 is returned.
                    if (comparer.Compare(candidateProjected, minKey) < 0)
                    {
                        min = candidate;
                        minKey = candidateProjected;
                    }
                }
                // The selector is called exactly once per element.
                return min;
            }
        }

        /// <summary>
        /// Returns whether the sequence has no elements.
        /// </summary>
        public static bool IsEmpty<TSource>(this IEnumerable<TSource> source)
        {
            return !source.Any();
        }
    }
}

namespace System.Collections.Generic
{
    /// <summary>
    /// List Extension methods.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// The random number generator reference.
        /// </summary>
        static Random rng = new Random();

        /// <summary>
        /// Shuffle the specified list.
        /// </summary>
        /// <param name="list">List to shuffle.</param>
        /// <typeparam name="T">The Type of the list collection.</typeparam>
        public static void Shuffle<T>(this IList<T> list)
        {
            // This is a Fisher–Yates shuffle: each position n, from the end, swaps with a random
            // index in 0..n. Lists of 0 or 1 element are left unchanged.
            var n = list.Count;
            while (n > 1)
            {
                n--;
                var k = rng.Next(n + 1);

                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Returns whether or not the specified index is valid for the provided list.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="list">The provided list.</param>
        /// <param name="index">The index</param>
        /// <returns>True if the index is in range.</returns>
        public static bool IsIndexInRange<T>(this IList<T> list, int index)
        {
            return index >= 0 && index < list.Count;
        }

        /// <summary>
        /// Returns a random element of the list, which must not be empty.
        /// </summary>
        public static T Random<T>(this IList<T> list)
        {
            return list[rng.Next(list.Count)];
        }
    }
}
