/*
 * Loads every sprite under one Resources path into a dictionary keyed by sprite name and answers
 * lookups from it, either one sprite or fixed-length arrays built from numbered name patterns.
 * Load must run before any other member, because it is what creates the dictionary. Unload only
 * empties the dictionary, while ForceUnload first asks Resources to release each cached sprite.
 * The array getters index the dictionary directly, so a missing name throws KeyNotFoundException,
 * whereas GetSprite returns null.
 */
namespace Helper.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Sprite collecion utility for game-specific sprites.
    /// </summary>
    public class ResourcePackedSprites
    {
        /// <summary>
        /// Null until Load runs; after that it holds one entry per distinct sprite name.
        /// </summary>
        public Dictionary<string, Sprite> cache;

        public ResourcePackedSprites()
        {
        }

        public void Load(string path)
        {
            // A fresh dictionary replaces any earlier one, so a second Load drops sprites from the
            // previous path rather than merging with them.
            cache = new Dictionary<string, Sprite>();
            var sprites = Resources.LoadAll<Sprite>(path);

            foreach (var s in sprites)
            {
                // Indexer assignment does not throw on duplicates: a later sprite with the same
                // name overwrites the earlier one.
                cache[s.name] = s;
            }
        }

        public void Unload()
        {
            cache.Clear();
        }

        public void ForceUnload()
        {
            foreach (var s in cache.Values)
            {
                Resources.UnloadAsset(s);
            }

            cache.Clear();
        }

        /// <summary>
        /// Gets all new-style job icon sprite.
        /// </summary>
        public Sprite[] AllShokugyouIconSprites()
        {
            List<Sprite> result = new List<Sprite>();

            for (int i = 0; i < UserData.ShikakuNum; ++i)
            {
                // For example, i = 2 looks up "resource_003_3_2".
                result.Add(this.cache[string.Format("resource_003_3_{0}", i.ToString())]);
            }

            return result.ToArray();
        }
        
        /// <summary>
        /// Gets all new-style job background sprite.
        /// </summary>
        public Sprite[] AllShokugyouSprites()
        {
            List<Sprite> result = new List<Sprite>();

            for (int i = 0; i < DefineValues.Status.JobNum; ++i)
            {
                result.Add(this.cache[string.Format("resource_003_2_{0}", i.ToString())]);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets all piece sprites.
        /// </summary>
        public Sprite[] AllPieceSprites()
        {
            List<Sprite> result =  new List<Sprite>();

            for (int i = 0; i < DefineValues.Status.ProductKindNum; ++i)
            {
                // "{0:00}" pads to two digits, so i = 3 looks up "block03" and i = 12 looks up
                // "block12".
                result.Add(this.cache[string.Format("block{0:00}", i)]);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets all hidden piece sprites.
        /// </summary>
        public Sprite[] AllHiddenPieceSprites()
        {
            List<Sprite> result =  new List<Sprite>();

            for (int i = 0; i < DefineValues.Status.ProductKindNum; ++i)
            {
                // Uses the same numbering as AllPieceSprites plus "_secret", so index i in both
                // arrays refers to the same piece kind.
                result.Add(this.cache[string.Format("block{0:00}_secret", i)]);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets the specified sprite from cache.
        /// </summary>
        public Sprite GetSprite(string s)
        {
            if (!this.cache.ContainsKey(s))
            {
                return null;
            }

            return this.cache[s];
        }
    }
}
