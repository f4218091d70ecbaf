/*
 * Maps two locale enums to the same indices 0 to 2, with 0 as the fallback. It also provides a
 * component that gathers child Images and records a texture/sprite name pair for each one.
 */
using UnityEngine;
using System.Linq;

namespace Localize
{
	public static class LocalizeUtil
	{
		public static int GetIndex(LocaleMode l)
		{
			switch(l) {
			case LocaleMode.Jp: return 0;
			case LocaleMode.Zh: return 1;
			case LocaleMode.Cn: return 2;
			}
			
			// Any value other than the three cases yields 0, the same as Jp.
			return 0;
		}
		
		public static int GetIndex(UserData.LocalizeId l)
		{
			switch(l) {
			case UserData.LocalizeId.Jp: return 0;
			case UserData.LocalizeId.Zh: return 1;
			case UserData.LocalizeId.Cn: return 2;
			}
			
			return 0;
		}
	}

    public class UGUISpriteReplacer : MonoBehaviour
    {
        public UnityEngine.UI.Image[] localizeTarget;

        public string[] names;

        [ContextMenu("Gather Target for Localize")]
        public void GatherComponent()
        {
            // Passing true includes inactive children.
            this.localizeTarget = GetComponentsInChildren<UnityEngine.UI.Image>(true);
            // An Image with texture "atlas" and sprite "btn_ok" gives "atlas/btn_ok", and names[i]
            // pairs with localizeTarget[i]; an Image without a sprite throws.
            this.names = this.localizeTarget.Select((x) =>
                    string.Format("{0}/{1}", x.mainTexture.name, x.sprite.name)).ToArray();
        }

        // Use this for initialization
        void Start()
        {
        }
        
        // Update is called once per frame
        void Update()
        {

        }
    }
}
