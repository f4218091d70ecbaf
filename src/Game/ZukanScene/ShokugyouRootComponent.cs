/*
 * Drives the picture book's job detail panel for one job: its name, text, max-rank bonus
 * multiplier and star count, its cell image, and a puzzle panel of that job's pieces. Setup fills
 * the panel for a page, wires the next, previous and close buttons and piece taps, and loads the
 * first sprite pack into cache. MovePage later moves CurrentPage to another unlocked job and swaps
 * the pack. StartClosing sets ClosingFlg, which blocks piece taps and the shop picture book until
 * the close animation reaches its waiting state. The static back-key handler is reassigned at each
 * stage: to BackKey on open, to the shop book's close while that book is shown, and to ZknScene's
 * handler after closing.
 */
using System;
using UnityEngine;
using UnityAnimations.Zukan;
using UnityEngine.UI;
using static UserData;
using Game.ZukanScene;

namespace Game.ZukanScene
{
    /// <summary>
    /// 図鑑シーン用コンポーネント。
    /// </summary>
    public class ShokugyouRootComponent : MonoBehaviour
    {
        /// <summary>
        /// Supplies SysScene for job and product settings, and the list screen's bars and blocker
        /// that the close callback restores.
        /// </summary>
        public ZukanScene Scene;

        public ZukanShokugyouPuzzlePanelsComponent PuzzlePanel;

        /// <summary>
        /// ルート要素のアニメーター。
        /// </summary>
        public Animator ThisAnime;

        public ShokugyouCellComponent ThisShokugyouCellImage;

        /// <summary>
        /// Holds the sprite pack of the current page. MovePage unloads it only after the puzzle
        /// panel has the new pack, so it must hold a pack loaded by Setup before any paging.
        /// </summary>
        public Helper.Unity.ResourcePackedSprites cache;

        /// <summary>
        /// 次へ、前へ、閉じるボタン。
        /// </summary>
        public ZukanCommonButtons CommonButtons;

        /// <summary>
        /// ルート要素のアニメーション同期用コールバッククラス。
        /// </summary>
        public CellStateCallback callbackForAnime;

        public RawImage Blocker;

        public ShokugyouShousaiRoot ShousaiRoot;

        /// <summary>
        /// Job id of the shown page. It is cast to JobId, indexes refShokugyouSprites, and picks
        /// the sprite pack name.
        /// </summary>
        public int CurrentPage;

        public Text Tokusei;

        public Text Setsumei;

        public Text Bonus;

        public Text Title;

        public SystemScene SysScene;

        public Image[] RankStars;

        /// <summary>
        /// Only used once closing has finished, when the back key is handed to its BackKey.
        /// </summary>
        public ZukanScene ZknScene;

        /// <summary>
        /// True from StartClosing until the close animation enters InitializeAndWaitOpening. While
        /// it is set, piece taps and the shop picture book button are ignored.
        /// </summary>
        public bool ClosingFlg;

        /// <summary>
        /// Stops a second shop picture book from loading while one is open; that book's OnFinish
        /// clears it.
        /// </summary>
        private bool omiseZukanOpenFlg;

        /// <summary>
        /// Indexed by job id, so it needs an entry for every page that MovePage or Setup can reach.
        /// </summary>
        public Sprite[] refShokugyouSprites;

        /// <summary>
        /// お店の最大ランク的な数の星をいくつ出すか。
        /// </summary>
        /// <param name="stars">星の数。（0～5個）</param>
        public void SetSaidaiOmiseRankStars(int stars)
        {
            // Clamps the count to 0..5, then shows the first num entries of RankStars. For
            // example, 7 shows five stars and -2 hides them all; entries past the fifth stay
            // hidden.
            int num = stars;
            if (stars < 0)
            {
                num = 0;
            }
            else if (stars > 5)
            {
                num = 5;
            }

            for (int i = 0; i < RankStars.Length; i++)
            {
                bool active = i < num;
                RankStars[i].gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// 左ボタンを押したら前の職業、右ボタンを押したら次の職業を引数で認知して矢印を左右に押して表示するメソッドを呼び出す。
        /// </summary>
        public void MovePage(int movement)
        {
            // Zero does nothing. Otherwise the loop steps by movement, wraps at both ends, and
            // skips jobs whose picture book flag is off. With movement -1 on page 0, CurrentPage
            // becomes -1, wraps to JobNum - 1, and keeps going down while those jobs are locked.
            if (movement != 0)
            {
                int start = CurrentPage;
                CurrentPage += movement;
                // The search is capped at 1000 passes, and wrap passes count too. If no unlocked
                // job turns up, the page is reset to start below and the screen is left as it was.
                for (int i = 999; i >= 0; i--)
                {
                    if (CurrentPage < 0)
                    {
                        CurrentPage += DefineValues.Status.JobNum;
                        continue;
                    }

                    if (CurrentPage >= DefineValues.Status.JobNum)
                    {
                        CurrentPage -= DefineValues.Status.JobNum;
                        continue;
                    }

                    bool open = AppHelper.GetUserData().GetZukanJobFlag(CurrentPage);
                    if (!open)
                    {
                        CurrentPage += movement;
                        continue;
                    }

                    // Repeats Setup's refresh of the text, bonus and stars for the new page.
                    JobSetting setting = Scene.SysScene.JobSettingListProp.GetData((JobId)CurrentPage);
                    Tokusei.text = string.Empty; //はじめは何も書かない感じ。
                    Setsumei.text = setting.Text;
                    Title.text = setting.Name;

                    decimal saidaiBonusMultiplier = AppHelper.GetUserData().GetMaxRankBonusRatioForDisplay(CurrentPage);
                    int saidaiBonusPercent = AppHelper.RateToPercent(saidaiBonusMultiplier);
                    // The bonus label shows the raw multiplier after ×, not a percent.
                    Bonus.text = "×" + saidaiBonusMultiplier;
                    int saidaiStarNum = AppHelper.GetUserData().GetMaxRankBonusStarNum(CurrentPage);
                    SetSaidaiOmiseRankStars(saidaiStarNum);

                    ThisShokugyouCellImage.SetSprite(refShokugyouSprites[CurrentPage]);
                    ThisShokugyouCellImage.SetHoshiDisp(0);
                    ThisShokugyouCellImage.OnCellClickedAnimeFinishedCallback = (x) => { SystemScene.Aamc.PlaySE(34); };

                    // The new page's pack is loaded first: page 0 gives pz_resource_01 and page 11
                    // gives pz_resource_12. The panel then drops its old sprites and takes the new
                    // ones before the previous pack is unloaded.
                    Helper.Unity.ResourcePackedSprites newCache = new Helper.Unity.ResourcePackedSprites();
                    newCache.Load(string.Format("Images/BlockTextures/pz_resource_{0:00}", CurrentPage + 1));
                    PuzzlePanel.RemoveAllSprites();
                    PuzzlePanel.ImageSprite = newCache.AllPieceSprites();
                    PuzzlePanel.ImageSpriteHidden = newCache.AllHiddenPieceSprites();

                    // The job's block flags decide which pieces SetupImage shows and which stay
                    // hidden.
                    PuzzlePanel.SetupImage(AppHelper.GetUserData().GetZukanBlockFlag((JobId)CurrentPage));

                    cache.Unload();
                    cache = newCache;
                    return;
                }

                CurrentPage = start;
                return;
            }
        }

        public void Setup(int no, Sprite[] shokugyouSprites)
        {
            // Clears ClosingFlg so piece taps work again, and gives the piece detail panel this
            // component so its back key can return here.
            ClosingFlg = false;
            ShousaiRoot.Src = this;

            refShokugyouSprites = shokugyouSprites;

            CurrentPage = no;

            // SysScene may be null. In that case the fixed labels and three stars in the else
            // branch are shown.
            JobSetting setting = Scene.SysScene?.JobSettingListProp.GetData((JobId)CurrentPage);
            if (setting != null)
            {
                Tokusei.text = string.Empty; //はじめは何も書かない感じ。
                Setsumei.text = setting.Text;
                Title.text = setting.Name;

                decimal saidaiBonusMultiplier = AppHelper.GetUserData().GetMaxRankBonusRatioForDisplay(CurrentPage);
                int saidaiBonusPercent = AppHelper.RateToPercent(saidaiBonusMultiplier);
                Bonus.text = "×" + saidaiBonusMultiplier;
                int saidaiStarNum = AppHelper.GetUserData().GetMaxRankBonusStarNum(CurrentPage);
                SetSaidaiOmiseRankStars(saidaiStarNum);
            }
            else
            {
                Tokusei.text = "setting.Tokusei";
                Setsumei.text = "setting.Text";
                Title.text = "setting.Name";

                Bonus.text = "ボーナスだよ";
                SetSaidaiOmiseRankStars(3);
            }

            {
                // Each arrow plays the tap sound and steps one page; wrapping and skipping of
                // locked jobs happen in MovePage.
                CommonButtons.NextButton.OnClicked = delegate ()
                {
                    Debug.Log("次");
                    SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
                    MovePage(1);
                };
            }
            {
                CommonButtons.PrevButton.OnClicked = delegate ()
                {
                    Debug.Log("前");
                    SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
                    MovePage(-1);
                };
            }
            {
                CommonButtons.CloseButton.OnClicked = StartClosing;
            }

            CommonButtons.StartOpen();

            // The first cache is created here, and MovePage relies on it being loaded when it
            // unloads it.
            cache = new Helper.Unity.ResourcePackedSprites();
            cache.Load(string.Format("Images/BlockTextures/pz_resource_{0:00}", CurrentPage + 1));
            PuzzlePanel.ImageSprite = cache.AllPieceSprites();
            PuzzlePanel.ImageSpriteHidden = cache.AllHiddenPieceSprites();

            PuzzlePanel.SetupImage(AppHelper.GetUserData().GetZukanBlockFlag((JobId)CurrentPage));
            // Flags are read again on every tap, so a piece unlocked after Setup still opens its
            // detail.
            PuzzlePanel.OnPieceCellTapped = delegate (int e)
            {
                Debug.Log(string.Format("{0}番目のピースがタップされました", e));
                if (!ClosingFlg)
                {
                    // Cancels any press in progress on the close, next and previous buttons, so
                    // none of them fires while the detail opens.
                    CommonButtons.ForceCancelAll();

                    // The product setting is looked up by job and piece index before the flag
                    // check. Its name and text fill the detail panel only for an unlocked piece; a
                    // locked piece only plays a sound.
                    ProductSetting pset = Scene.SysScene.ProductSettingListProp.GetData((JobId)CurrentPage, e);
                    if (AppHelper.GetUserData().GetZukanBlockFlag((JobId)CurrentPage)[e])
                    {
                        SystemScene.Aamc.PlaySE(37);
                        Blocker.gameObject.SetActive(true);
                        ShousaiRoot.gameObject.SetActive(true);
                        ShousaiRoot.StartOpening();
                        ShousaiRoot.Title.text = pset.Name;
                        ShousaiRoot.Setsumei.text = pset.Text;
                    }
                    else
                    {
                        SystemScene.Aamc.PlaySE(33);
                    }
                }
            };

            ThisShokugyouCellImage.SetSprite(refShokugyouSprites[CurrentPage]);
            ThisShokugyouCellImage.SetHoshiDisp(0);
            ThisShokugyouCellImage.OnCellClickedAnimeFinishedCallback = (x) => { SystemScene.Aamc.PlaySE(34); };
            ThisShokugyouCellImage.ForceOpened();

            ThisAnime.SetTrigger("open");

            // From here the back key closes this panel; ShousaiRoot and StartClosing reassign it
            // later.
            SystemScene.OnPressedBackKey = this.BackKey;
        }

        public void StartClosing()
        {
            ClosingFlg = true;

            Debug.Log("職業情報閉じるボタンが押された");
            CommonButtons.StartClose();

            // The animator's CellStateCallback behaviour is fetched on each close. The callback is
            // registered under the state InitializeAndWaitOpening and runs on entry to that state,
            // which the close trigger below leads toward.
            callbackForAnime = ThisAnime.GetBehaviour<CellStateCallback>();
            callbackForAnime.ignoreForFirst = false;
            callbackForAnime.RegisterOnStateEnterCallback(new Action<Animator, AnimatorStateInfo, int>((a, b, c) =>
            {
                ClosingFlg = false; //ここに戻ってくるのは完全に戻してよいタイミングだから。

                // Frees the puzzle sprites, brings back the list's bars, hides the list blocker,
                // and hands the back key to ZknScene.
                PuzzlePanel.RemoveAllSprites();

                //v1.15.0208: 下バー等をアクティブにする
                if (Scene.UeAndShitaBarPosition != null)
                {
                    Scene.UeAndShitaBarPosition.gameObject.SetActive(true);
                }
                //v1.15.0208: list用のブロッカーを非アクティブにする
                if (Scene.BlockerForList != null)
                {
                    Scene.BlockerForList.gameObject.SetActive(false);
                }
                SystemScene.OnPressedBackKey = () => { ZknScene.BackKey(); };
            }), "InitializeAndWaitOpening");

            SystemScene.Aamc.PlaySE(32);
            ThisAnime.SetTrigger("close");
        }

        public void BackKey()
        {
            Debug.Log("図鑑でバックキー2");
            StartClosing();
        }

        private void Awake()
        {
            SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        private void Start()
        {
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        private void Update()
        {
        }

        public void OnOmiseZukanButtonTapped()
        {
            Debug.Log("お店図鑑ボタンがタップされた");
            // Both flags must be clear: no shop book opens while closing, and only one opens at a
            // time.
            if (!ClosingFlg && !omiseZukanOpenFlg)
            {
                omiseZukanOpenFlg = true;
                SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
                GameObject omiseZukanObj = SysScene.CommonLoad("GameScene/OmiseZukan", false);
                OmiseZukanComponent ozc = omiseZukanObj.GetComponent<OmiseZukanComponent>();

                ozc.SetJobId(CurrentPage);

                // Keeps the current back-key handler so OnFinish can restore it. Until then the
                // back key calls the shop book's own close.
                var prev = SystemScene.OnPressedBackKey;
                ozc.OnFinish = delegate ()
                {
                    SystemScene.OnPressedBackKey = prev;
                    this.omiseZukanOpenFlg = false; 
                };

                SystemScene.OnPressedBackKey = () =>
                {
                    ozc.OnTojiruButtonTouched();
                };
            }
        }
    }
}
