/*
 * Builds the record screen: on Start it reads every record setting from SystemScene, turns each
 * shown record into a name and value pair, and hands them to RirekishoRootComponent for display.
 * An animator callback destroys the whole screen once its close animation returns to the initial
 * state. Two records are never listed, one shows a job name, and one shows total play time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityAnimations.Zukan;

namespace Game.ZukanScene
{
    /// <summary>
    /// One displayed row, holding a record name and its formatted value.
    /// </summary>
    public class RirekishoEntry
    {
        public string RirekiKoumokuName;
        public string RirekiKoumokuValue;
    }

    public class RirekishoSceneRoot : MonoBehaviour
    {
        // Editor Refs
        public RirekishoRootComponent RirekishoMain;

        SystemScene sysScene;
        System.Action prevOnTojiru;
        public PuzzleScene pzlScene;
        public Animator Anim;

        public void OnInitEvent()
        {
        }

        public void OnOpenEvent()
        {
            RirekishoMain.StartOpening ();
        }

        public void OnCloseEvent()
        {
            RirekishoMain.StartClosing ();
        }

        void Awake()
        {
            var cellAnimatorCallback = Anim.GetBehaviour<CellStateCallback> ();
            // The animator starts in "InitializeAndWaitOpening", so that first entry is ignored and
            // only the return to it after closing destroys the screen.
            cellAnimatorCallback.ignoreForFirst = true;
            cellAnimatorCallback.RegisterOnStateEnterCallback (
                (Animator a, AnimatorStateInfo b, int c) => {
                //画面を閉じるアニメーションが終わったら消す
                Debug.Log("閉じました");
                Destroy(gameObject);
            }, "InitializeAndWaitOpening");
        }

        // Use this for initialization
        void Start ()
        {
            sysScene = AppHelper.GetUserData ().SysScene;
            var locStr = AppHelper.GetUserData ().GetLocalizeString ();
            // Finds the instantiated puzzle scene by the name Unity gives clones, which here
            // includes the current locale string.
            pzlScene = GameObject.Find ("PuzzleScene" + locStr + "(Clone)").GetComponent<PuzzleScene> ();
            OnOpenEvent ();
            // Opening is triggered before the list is filled.
            setup ();
        }
	
        // Update is called once per frame
        void Update ()
        {
        }

        void setup()
        {
            int rirekiCount = sysScene.RirekishoSettingListProp.Data.Count;
            var entries = new List<RirekishoEntry> ();

            // Setting index i is also used as the record id, so the settings must be ordered by
            // RirekiId.
            for (int i = 0; i < rirekiCount; ++i) {
                var setting = sysScene.RirekishoSettingListProp.GetData (i);
                var rirekiId = (UserData.RirekiId)i;
                if (rirekiId == UserData.RirekiId.PlayJikan || rirekiId == UserData.RirekiId.StoryMode) {
                    continue;
                }
                string valueText;
                // The stored count for this record is read as a job id: a count of 3 shows the
                // name of job 3.
                if (i == (int)UserData.RirekiId.Shokugyou) {
                    var count = (int)AppHelper.GetUserData ().GetRirekiCount ((UserData.RirekiId)i);
                    var jobId = (UserData.JobId)count;
                    valueText = sysScene.JobSettingListProp.GetData (jobId).Name;
                } else if (i == (int)UserData.RirekiId.AirekoLaw) {
                    // Called before the string is read, so the string includes whatever this call
                    // adds.
                    sysScene.AddPlaySecondsSum ();
                    valueText = AppHelper.GetUserData ().GetPlaySecondsSumString ();
                }else{
                    valueText = AppHelper.GetUserData ().GetRirekiCountString ((UserData.RirekiId)i);
                }   
                var entry = new RirekishoEntry{ RirekiKoumokuName = setting.Name,RirekiKoumokuValue = valueText};
                entries.Add (entry);
            }
            RirekishoMain.SetupList (entries.ToArray ());
        }
    }
}
