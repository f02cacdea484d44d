using System.Collections.Generic;

namespace RENNOTIA.Core
{
    /// <summary>
    /// Null-safe helpers for arrays and lists.
    /// </summary>
    public static class CollectionExtensions
    {
        public static bool HasAny<T>(this T[] array)
        {
            return array != null && array.Length > 0;
        }

        public static int SafeLength<T>(this T[] array)
        {
            return array == null ? 0 : array.Length;
        }

        /// <summary>
        /// The element at index, or default for a null list or an index out of range.
        /// </summary>
        public static T SafeGet<T>(this IList<T> list, int index)
        {
            if (list == null || index < 0 || index >= list.Count)
            {
                return default(T);
            }
            return list[index];
        }
    }
}
