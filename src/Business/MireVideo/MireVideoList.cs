/*
 * Wraps a private list of elements behind an indexer, Add and enumeration. Children can be
 * iterated with foreach and replaced by index, but not removed or counted through this type.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Business.MireVideo
{
	public class MireVideoList : IEnumerable<MireVideoElement>
    {
		private List<MireVideoElement> Elements { get; set; }

        public MireVideoList()
        {
			Elements = new List<MireVideoElement>();
        }

        public MireVideoElement this[int index]
        {
			// Indexing goes straight to the list, so an index outside 0 to Count-1 throws
			// ArgumentOutOfRangeException.
			get { return Elements[index]; }
			set { Elements[index] = value; }
        }

		public void Add( MireVideoElement mireVideoElement )
        {
			Elements.Add(mireVideoElement);
        }

        public IEnumerator<MireVideoElement> GetEnumerator()
        {
			foreach( MireVideoElement element in Elements)
				yield return element;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
