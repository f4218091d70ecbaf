/*
 * Lets the player pay CostDorayaki to raise one qualification by a level. Awake loads the icon
 * sprite pack and routes cell taps to procCellButtonTapped. Start finds SystemScene, builds one
 * JobEntry per qualification that is below the maximum level, makes a cell for each, and plays the
 * open animation. The first tap pays, raises the level, saves, closes the screen and spawns the
 * effect. When the effect ends, returnToMenu brings the menu back and destroys this object.
 * CostDorayaki has to be set before a cell is tapped.
 */
namespace Game.ShikakuScene.ShikakuGetAndShoukyuu
{
    using System.Collections.Generic;
    using UnityEngine;
    using Game.MainScene;
    using Helper.Unity;
    using UnityAnimations.Zukan;

    /// <summary>
    /// 資格ゲット・昇級画面。資格画面でコストの確認が済んでから読み込まれる。
    /// 最大レベルでない資格を並べ、選んだ一つにドラやきを払って、持っていなければ取得、
    /// 持っていれば一段階昇級させる。演出のあとメニューに戻る。
    /// </summary>
    public class ShikakuGetAndShoukyuuScene : MonoBehaviour
    {
        /// <summary>
        /// 画面全体のアニメ
        /// </summary>
        public Animator ThisAnime;

        /// <summary>
        /// 一覧のセル（JobCellComponent 付き）
        /// </summary>
        public GameObject CellPrefab;

        /// <summary>
        /// セルを並べる親
        /// </summary>
        public Transform ListViewContent;

        /// <summary>
        /// 取得・昇級演出（ShikakuGetAndShoukyuuEffect 付き）
        /// </summary>
        public GameObject EffectPrefab;

        /// <summary>
        /// 払うドラやき。資格画面が読み込み直後に入れる
        /// </summary>
        public int CostDorayaki;

        /// <summary>
        /// セルのボタンが押された時（引数は一覧の何番目か）
        /// </summary>
        public System.Action<int> OnCellButtonTapped;

        /// <summary>
        /// The cells keep only their index into this list, so it is replaced together with the
        /// cells in ApplyDocuments.
        /// </summary>
        private List<JobEntry> currentEntries = new List<JobEntry>();

        private ResourcePackedSprites rps;

        private SystemScene sysScene;

        /// <summary>
        /// 一度選んだら二度目は受け付けない
        /// </summary>
        private bool decided;

        private void Awake()
        {
            this.decided = false;
            // It is unloaded in OnDestroy; getIcon reads from it for both the cells and the
            // effect.
            this.rps = new ResourcePackedSprites();
            this.rps.Load("Images/resource_003_3");
            // The cells read this field at tap time, so assigning another handler later also
            // redirects cells that already exist.
            this.OnCellButtonTapped = this.procCellButtonTapped;
        }

        private void Start()
        {
            this.sysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

            // 支払いは確認済みなので、選び終わるまで戻るボタンは効かない
            SystemScene.OnPressedBackKey = () => { };

            // This has to run after sysScene is set, because createDocuments reads the settings
            // through it.
            this.ApplyDocuments(this.createDocuments());
            this.FireStartAnime(b =>
            {
                Debug.Log("資格ゲット画面が開きました");
            });
        }

        private void OnDestroy()
        {
            this.rps.Unload();
        }

        /// <summary>
        /// 資格画面のゲットボタンの判定と同じく、72〜77を除いた最大レベル未満の資格が対象。
        /// </summary>
        private List<JobEntry> createDocuments()
        {
            var ud = AppHelper.GetUserData();
            var settings = this.sysScene.ShikakuSettingListProp;
            var max = DefineValues.Status.ShikakuLevelMax;
            var result = new List<JobEntry>();

            for (int i = 0; i < settings.Data.Count; i++)
            {
                if (72 <= i && i <= 77)
                {
                    continue;
                }

                var level = ud.GetShikakuLevel(i);
                if (level >= max)
                {
                    continue;
                }

                // The settings index is also the ShikakuId and the icon number, so the settings
                // rows follow ShikakuId order.
                var id = (UserData.ShikakuId)i;
                // For example, with a maximum of 5, level 4 gives 5 stars, the level-5 text and a
                // Special cell; level 0 gives 1 star.
                result.Add(new JobEntry()
                {
                    Text = settings.GetData(i).Name,
                    Descrption = ud.GetShikakuTextAtLevel(id, level + 1),
                    Stars = level + 1,
                    IconId = i,
                    EntryButtonType = ud.GetIsOwningShikaku(id) ? JobEntry.ButtonType.Shoukyuu : JobEntry.ButtonType.Get,
                    EntryCellType = (level + 1 == max) ? JobEntry.CellType.Special : JobEntry.CellType.Normal
                });
            }

            return result;
        }

        private Sprite getIcon(int iconId)
        {
            return this.rps.GetSprite(string.Format("resource_003_3_{0}", iconId));
        }

        public void ApplyDocuments(List<JobEntry> entries)
        {
            // Removes the old cells so that their indexes cannot point into the new list.
            MokuhyouSceneRoot.CleanUpList(this.ListViewContent);
            this.currentEntries = entries;

            for (int i = 0; i < entries.Count; i++)
            {
                var go = Instantiate(this.CellPrefab, this.ListViewContent, false);
                var cell = go.GetComponent<JobCellComponent>();
                cell.SetEntry(entries[i], this.getIcon(entries[i].IconId));
                // Each lambda captures its own copy; capturing i would leave every cell with
                // entries.Count.
                var index = i;
                cell.OnButtonTapped = () => this.OnCellButtonTapped(index);
            }
        }

        /// <summary>
        /// ドラやきを払って資格を一段階上げ、セーブしてから演出を出す。
        /// </summary>
        private void procCellButtonTapped(int index)
        {
            if (this.decided)
            {
                return;
            }
            // Never reset. Taps during the effect are ignored until the object is destroyed.
            this.decided = true;

            SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);

            var entry = this.currentEntries[index];
            var id = (UserData.ShikakuId)entry.IconId;
            var ud = AppHelper.GetUserData();
            // Read before the level is raised, so it reflects the state before this purchase.
            var isShoukyuu = ud.GetIsOwningShikaku(id);

            // 足りることは資格画面で確認済み。払えなければ何も変えずに戻る
            if (!ud.SubDorayaki(this.CostDorayaki))
            {
                // If the payment fails, nothing changes: decided stays set and no effect is shown.
                this.returnToMenu();
                return;
            }
            ud.AddKakinShikakuLevel(id);
            // 取った回数で次のコストが決まる
            ud.AddShikakuGetCount();
            // The purchase is saved before any animation runs.
            GameDataInstance.TryLoad().SaveInstanceData();

            // Re-read after the level is raised, so the effect shows the new level.
            var level = ud.GetShikakuLevel(id);
            Debug.Log(string.Format("資格 {0} をLV{1}にしました", id, level));

            this.FireCloseAnime(b => { });

            // 演出
            var effectObj = Instantiate(this.EffectPrefab, this.transform, false);
            var effect = effectObj.GetComponent<ShikakuGetAndShoukyuuEffect>();
            effect.IsShoukyuu = isShoukyuu;
            effect.StarNum = level;
            effect.Title.text = entry.Text;
            effect.Setsumei.text = ud.GetShikakuTextAtLevel(id, level);
            effect.Icon.sprite = this.getIcon(entry.IconId);
            // The effect is a child of this object, so the Destroy in returnToMenu removes it as
            // well.
            effect.OnEndAnime = this.returnToMenu;
        }

        /// <summary>
        /// 資格画面を閉じた時と同じくメニューに戻る（共通バーもメニューのものになる）。
        /// </summary>
        private void returnToMenu()
        {
            var loc = AppHelper.GetUserData().GetLocalizeString();
            // The puzzle scene object is named with the language string plus "(Clone)".
            var pzlScene = GameObject.Find("PuzzleScene" + loc + "(Clone)").GetComponent<PuzzleScene>();

            pzlScene.MWManager.MenuWindowIn();
            this.sysScene.SetBlur(false);

            GameObject.Destroy(this.gameObject);
        }

        public void FireStartAnime(System.Action<AnimatorStateInfo> action)
        {
            var cscb = this.ThisAnime.GetBehaviour<CellStateCallback>();
            cscb.ignoreForFirst = false;
            // The callback is registered before the trigger is set, so the entry into WaitClosing
            // is caught.
            cscb.RegisterOnStateEnterCallback((a, b, c) =>
            {
                if (action != null) action(b);
            }, "WaitClosing");
            this.ThisAnime.SetTrigger("open");
        }

        public void FireCloseAnime(System.Action<AnimatorStateInfo> action)
        {
            var cscb = this.ThisAnime.GetBehaviour<CellStateCallback>();
            cscb.ignoreForFirst = false;
            // Same as FireStartAnime, but it waits for InitializeAndWaitOpening after the close
            // trigger.
            cscb.RegisterOnStateEnterCallback((a, b, c) =>
            {
                if (action != null) action(b);
            }, "InitializeAndWaitOpening");
            this.ThisAnime.SetTrigger("close");
        }
    }
}
