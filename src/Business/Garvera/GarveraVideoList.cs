using System.Collections;
using System.Collections.Generic;
using Renvetec.Api.Common;
using Assets.Scripts.Business.Garvera;

namespace Assets.Scripts.Business.Garvera
{
    /// <summary>
    /// This class holds a list of video elements
    /// </summary>
    public class GarveraVideoList : IEnumerable<GarveraVideoElement>
    {
        /// <summary>
        /// Gets or sets the list of components
        /// </summary>
        private List<GarveraVideoElement> Elements { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarveraVideoList"/> class.
        /// </summary>
        public GarveraVideoList()
        {
            Elements = new List<GarveraVideoElement>();
        }

        /// <summary>
        /// Gets or sets a component at specific index
        /// </summary>
        /// <param name="index">The index of element</param>
        /// <returns><see cref="GarveraVideoElement"/></returns>
        public GarveraVideoElement this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
                return Elements[index];
            }

            set
            {
                // Replaces an existing slot only; the setter cannot grow the list, so use Add.
                Elements[index] = value;
            }
        }

        /// <summary>
        /// Adds a new component
        /// </summary>
        /// <param name="garveraVideoElement"> The garvera To Add</param>
        public void Add(GarveraVideoElement garveraVideoElement)
        {
            // Null and duplicate elements are accepted; insertion order is enumeration order.
            Elements.Add(garveraVideoElement);
        }

        /// <summary>
        /// Get a component list enumerator
        /// </summary>
        /// <returns><see cref="GarveraVideoElement"/></returns>
        public IEnumerator<GarveraVideoElement> GetEnumerator()
        {
            // Walks the live list, so adding or replacing elements during enumeration throws
            // InvalidOperationException.
            foreach (GarveraVideoElement garveraVideoElement in Elements)
            {
                yield return garveraVideoElement;
            }
        }

        /// <summary>
        /// Implicit interface implementation of enumerator
        /// </summary>
        /// <returns><see cref="IEnumerator"/></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator delegates to the typed one.
            return GetEnumerator();
        }
    }
}
