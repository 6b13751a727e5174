/*
 * A string set for paths that compares entries with the case-sensitive invariant-culture string
 * comparer, and can be seeded from a sequence. PathComparer only forwards equality and hashing to
 * that comparer.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Framework
{
    class PathComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return StringComparer.InvariantCulture.Equals(x, y);
        }

        public int GetHashCode(string obj)
        {
            return StringComparer.InvariantCulture.GetHashCode(obj);
        }
    }

    class PathHashSet : HashSet<string>
    {
        /// <summary>
        /// A null sequence gives an empty set, and duplicates in the input are collapsed.
        /// </summary>
        public PathHashSet(IEnumerable<string> pathArray = null)
            : base(pathArray ?? new string[0], new PathComparer())
        {
        }
    }
}
