/*
 * Maps icon ids to sprites loaded from Resources, loading each id at most once and returning the
 * stored sprite on request.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Parts.NamekoList
{
    public class NamekoIconCache
    {
        public Dictionary<int, Sprite> cache;
        public NamekoIconCache()
        {
            cache = new Dictionary<int, Sprite>();
        }

        public Sprite GetCachedSprite( int id)
        {
            // Throws KeyNotFoundException for an id that was never passed to Load.
            return cache[id];
        }

        public void Load(int[] ids)
        {
            foreach (var i in ids)
            {
                if (cache.ContainsKey(i)) continue;

                // The id is padded to at least two digits: 5 loads Images/icon/nameko_icon_05 and
                // 123 loads nameko_icon_123. A missing asset stores null, and that null stays
                // cached, so Load won't try it again.
                cache[i]= Resources.Load<Sprite>($"Images/icon/nameko_icon_{i:00}");
            }
        }

        public void Unload()
        {
            var sprites = cache.Values.ToArray();

            cache.Clear();

            sprites = null;

        }
    }
}
