/*
 * Forwards pointer down, up and exit events to a BlinkButtonPlayer that drives this piece's
 * animator.
 */
using UnityEngine;
using Game.Parts;

namespace Game.ZukanScene
{
    public class ShokugyouPieceComponent : MonoBehaviour
    {
        public BlinkButtonPlayer bbp;
        public Animator ThisAnime;
        // Use Awake instead Start
        void Awake ()
        {
            // Created in Awake, which replaces any assigned value; the Event methods need Awake to
            // have run first.
            bbp = new BlinkButtonPlayer ();
            bbp.Initialize (ThisAnime, this);
        }

        public void EventDown()
        {
            bbp.ExecuteOnButtonDown ();
        }

        public void EventUp()
        {
            bbp.ExecuteOnButtonUp ();
        }

        public void EventExit()
        {
            bbp.ExecuteOnButtonExit ();
        }

        void Start ()
        {
	
        }
	
        // Update is called once per frame
        void Update ()
        {
	
        }
    }
}
