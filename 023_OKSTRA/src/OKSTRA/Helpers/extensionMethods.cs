/*
 * Returns the values of an enum as a typed sequence of T instead of an untyped Array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Helpers.ExtensionMethods
{
    public static class extensionMethods
    {
        /// <summary>The values of an enum type.</summary>
        public static IEnumerable<T> GetEnumValues<T>() where T : Enum => Enum.GetValues(typeof(T)).Cast<T>();
    }
}
