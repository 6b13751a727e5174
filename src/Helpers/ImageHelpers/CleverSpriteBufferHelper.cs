/*
 * Caches sprites in memory up to a fixed size, using a dictionary for lookup and a list that
 * records insertion order for eviction. AddSprite calls RemoveOne to evict one entry only when a
 * new key would go past the limit, and GetSprite returns null on a miss. The two collections must
 * always change together, so every path that touches one also touches the other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers.ImageHelpers
{
    /// <summary>
    /// Keeps the sprites last shown, keyed by picture hash and display size. When it is full the
    /// strategy picks the entry to drop: FIFO the oldest, LIFO the newest, RandomRemove any.
    /// </summary>
    public class CleverSpriteBufferHelper
    {
        /// <summary>
        /// Eviction starts once 300 distinct keys are stored; replacing the sprite of an existing
        /// key never evicts.
        /// </summary>
        private const int Capacity = 300;

        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// Keys from the oldest to the newest added.
        /// </summary>
        private readonly List<string> _order = new List<string>();

        private readonly System.Random _random = new System.Random();

        private SpriteBufferRemoveStrategy _removeStrategy;

        public CleverSpriteBufferHelper(SpriteBufferRemoveStrategy removeStrategy)
        {
            _removeStrategy = removeStrategy;
        }

        public void SetRemoveStrategy(SpriteBufferRemoveStrategy removeStrategy)
        {
            _removeStrategy = removeStrategy;
        }

        public Sprite GetSprite(string hash, int width, int height)
        {
            Sprite sprite;
            _sprites.TryGetValue(GetKey(hash, width, height), out sprite);
            return sprite;
        }

        public void AddSprite(string hash, Sprite sprite, int width, int height)
        {
            string key = GetKey(hash, width, height);
            if (_sprites.ContainsKey(key))
            {
                // Re-adding a key moves it to the newest end of the order, so FIFO later treats it
                // as fresh.
                _order.Remove(key);
            }
            else if (_sprites.Count >= Capacity)
            {
                RemoveOne();
            }

            _sprites[key] = sprite;
            _order.Add(key);
        }

        public void Clean()
        {
            _sprites.Clear();
            _order.Clear();
        }

        private void RemoveOne()
        {
            int index;
            switch (_removeStrategy)
            {
                case SpriteBufferRemoveStrategy.FIFO:
                    index = 0;
                    break;
                case SpriteBufferRemoveStrategy.LIFO:
                    // LIFO drops the newest entry already stored, before the incoming one is
                    // appended.
                    index = _order.Count - 1;
                    break;
                default:
                    // Next(n) returns a value from 0 to n - 1, so any current index can be picked.
                    index = _random.Next(_order.Count);
                    break;
            }

            _sprites.Remove(_order[index]);
            _order.RemoveAt(index);
        }

        private static string GetKey(string hash, int width, int height)
        {
            // Example: hash ab at 200 by 100 gives the key ab_200x100, so the same picture at
            // another size is a separate entry.
            return string.Format("{0}_{1}x{2}", hash, width, height);
        }
    }
}
