/*
 * Helper extensions: an emptiness test for any sequence, and a null guard that throws
 * ArgumentNullException carrying the caller's parameter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Any stops at the first element, so a non-empty sequence is read only that far.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();
    }
}

namespace SetupRST.Tools
{
    public static class ObjectExtensions
    {
        public static void ThrowOnNull(this object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
