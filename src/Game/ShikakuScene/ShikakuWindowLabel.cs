/*
 * Holds the two texts and the background image of one label row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.ShikakuScene
{
    public class ShikakuWindowLabel : MonoBehaviour
    {
        public Text LeftText;
        public Text RightText;
        public Image BaseLabel;
    }
}
