using UnityEngine;
using UnityEngine.UI;

namespace Game.ZukanScene
{
    /// <summary>
    /// One name/value row of the history list; fields are set by RirekishoRootComponent.SetupList.
    /// </summary>
    public class RirekishoKoumokuEntryComponent : MonoBehaviour
    {
        public Image EntryBackground;
        public Text EntryName;
        public Text EntryValue;
        // Use this for initialization
        void Start ()
        {
	
        }
	
        // Update is called once per frame
        void Update ()
        {
	
        }
    }
}
