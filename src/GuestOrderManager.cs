/*
 * Manages one guest's block order in the puzzle scene. It picks which block pattern the guest
 * wants and how many, and shows that request in a speech bubble with a digit counter. The count
 * goes down as blocks are sent in, and when the order is cleared a reward is added to the stage
 * data. onStart finds the bubbles, resets the order, then sets it from a fixed tutorial preset or
 * from ChooseBlockOrder, which reads CurrentNamekoData and CurrentNamekoKind. SetOrder opens the
 * bubble, SubOrderNum lowers orderNumRest, and OnOrderClear pays out and resets. prevLocalWaiter
 * lets a newer animation chain cancel a pending one, and State stops the open callback while a
 * comment plays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Local;
using LocalExt;
using System.Numerics;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class GuestOrderManager : LocalMono {

    /// <summary>
    /// Cast to int and passed to SetSsaeAnime as the animation index on the current bubble root.
    /// </summary>
    public enum FukidashiAnimeId : int{
        Wait = 0,
        Close = 1,
        Down = 2,
        Open = 3,
        Up = 4,
        Warning = 5,
    }
    /// <summary>
    /// SetComment sets Comment, and Update is restored once the comment ends; SetOrder's open
    /// callback only shows the order while State is Update.
    /// </summary>
    public enum FukidashiState : int { 
        Update = 0,//通常
        Comment = 1,//お客さんが来た時のコメント
    };
    private SystemScene sysScene;
    public PuzzleScene PzlScene;

    //要求数が分かる顔文字スプライトリスト
    public List<Sprite> SpriteList;
    /// <summary>
    /// None marks no active order, as set by resetOrder; otherwise its int value indexes SpriteList
    /// in SetOrder.
    /// </summary>
    public PzlBlock.BlockPattern OrderPattern = PzlBlock.BlockPattern.None;
    /// <summary>
    /// Zero means no order or an order already cleared, and SubOrderNum then subtracts nothing.
    /// </summary>
    private long orderNumRest = 0;
    private NamekoSettingList namekoSetting;
    public NamekoData CurrentNamekoData;
    /// <summary>
    /// GetNamekoKindFromRarity returns these same array instances, not copies, so a caller that
    /// writes into one changes the shared static list.
    /// </summary>
    public static NamekoKind[] NamekoRareNormalList = new NamekoKind[] {
        NamekoKind.Normal
    };
    //ゲーム画面で分かるレアリティ
    public static NamekoKind[] NamekoRare1List = new NamekoKind[] {
        NamekoKind.Futaba,
        NamekoKind.ShiroUsagi,
        NamekoKind.Neko,
        NamekoKind.Kappa,
        NamekoKind.Kinameko,
        NamekoKind.Shiro,
        NamekoKind.Kuro,
        NamekoKind.Nanka,
        NamekoKind.Meisai
    };

    //ゲーム画面で分かるレアリティ
    public static NamekoKind[] NamekoRare2List = new NamekoKind[] {
        NamekoKind.Ousama,
        NamekoKind.Shiki,
        NamekoKind.Namehameha,
        NamekoKind.Yasai
    };

    //ゲーム画面で分かる黄金レベル
    public static NamekoKind[] NamekoRareGoldlList = new NamekoKind[] {
        NamekoKind.Ougon,
    };

    public enum NamekoRarity : int {
        Normal = 0,
        Rare1 = 1,
        Rare2 = 2,
        Gold = 3,
    }
    /// <summary>
    /// Any rarity value without a case falls back to the normal list.
    /// </summary>
    public static NamekoKind[] GetNamekoKindFromRarity(NamekoRarity rarity) {
        switch (rarity) {
            case NamekoRarity.Normal:
                return NamekoRareNormalList;
            case NamekoRarity.Rare1:
                return NamekoRare1List;
            case NamekoRarity.Rare2:
                return NamekoRare2List;
            case NamekoRarity.Gold:
                return NamekoRareGoldlList;
            default:
                return NamekoRareNormalList;
        }
    }
    /// <summary>
    /// Namekoの種類で分ける
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    public static NamekoRarity GetNamekoRarity(NamekoKind kind) {
        // Mirrors the rarity arrays above; a kind with no case here counts as Normal.
        switch (kind) {
            case NamekoKind.Normal://コモン
                return NamekoRarity.Normal;
            case NamekoKind.Futaba://レア１
            case NamekoKind.Neko:
            case NamekoKind.Kappa:
            case NamekoKind.Kinameko:
            case NamekoKind.ShiroUsagi:
            case NamekoKind.Shiro:
            case NamekoKind.Kuro:
            case NamekoKind.Nanka:
            case NamekoKind.Meisai:
                return NamekoRarity.Rare1;
            case NamekoKind.Ousama://レア２
            case NamekoKind.Shiki:
            case NamekoKind.Namehameha:
            case NamekoKind.Yasai:
                return NamekoRarity.Rare2;
            case NamekoKind.Ougon://黄金
                return NamekoRarity.Gold;
            default:
                return NamekoRarity.Normal;
        }
    }
    /// <summary>
    /// なめ子の種類ここに列挙する順番はアプリのEnumPatternShubetsu順に合わせる
    /// </summary>
    public enum NamekoKind : int {
        Normal = 0,    // なめ子
        Futaba = 1,    // ふたばすけ
        Ousama = 2,    // おうさまくん
        Ougon = 3,     // でんせつのなめこ
        Neko = 4,      // 猫Moffle
        Kappa = 5,     // 河童堂のなめこ
        Kinameko = 6,  // キナメコ
        ShiroUsagi = 7,// 月見兎のなめこ
        Shiro = 8,     // シロなめ子
        Kuro = 9,      // クロなめ子
        Nanka = 10,    // 魔導書
        Meisai = 11,   // 名探偵
        Shiki = 12,    // 式神
        Namehameha = 13,   // 魔人奈部葉目覇王
        Yasai = 14,    // 野菜大好き
    }
    /// <summary>
    /// Read by ChooseBlockOrder and GetShikakuHoushuuPercent to decide whether the gold and rare
    /// skill adjustments apply.
    /// </summary>
    public NamekoKind CurrentNamekoKind;

    private enum Kotaisa : int {
        Normal = 0,
        Strong = 1,
        Weak = 2,
    }
    private Kotaisa kotaisa;

    public TextMesh Comment;
    public Script_SpriteStudio_Root Fukidashi;
    public Script_SpriteStudio_Root FukidashiNormal;
    public Script_SpriteStudio_Root FukidashiDanger;
    public long ProductDuringInAnime;

    /// <summary>
    /// When true, OnOrderClear takes its base reward from the first entry of setting 1 instead of
    /// the current data, and multiplies the raw reward by 0.1.
    /// </summary>
    public bool KaretaFlag = false;

    public FukidashiDigit OrderNumDigit;

    /// <summary>
    /// When true, GetShikakuHoushuuPercent adds the HoushuuUpKasanegakeRate skill percent.
    /// </summary>
    public bool ErasedKasarnegakeRate;

    public Script_SpriteStudio_Root TurnNum;
    public GameObject TekazuParentNormal;
    public GameObject OrderParentNormal;

    public GameObject TekazuParentDanger;
    public GameObject OrderParentDanger;

    public FukidashiState State = FukidashiState.Update;

    /// <summary>
    /// 前回動かした数字
    /// </summary>
    private Local.LocalWaiter prevLocalWaiter = null;

    /// <summary>
    /// setFukidashi(true) runs before resetOrder so that Fukidashi already refers to the normal
    /// bubble that resetOrder animates closed. sysScene is found before ChooseBlockOrder, which
    /// reads rank settings from it.
    /// </summary>
    protected override void onStart() {
        //言語選択画面をロードしていないので多少冗長だが、プレイデータは取得している前提で言語設定をする
        string localizePostFix = AppHelper.GetUserData().GetLocalizeString();
        // Each language has its own bubble object, named with the user's localize suffix.
        // GameObject.Find only matches active objects, so the matching bubble must be active when
        // this runs.
        FukidashiNormal = GameObject.Find("message" + localizePostFix).GetComponent<Script_SpriteStudio_Root>();
        FukidashiDanger = GameObject.Find("message_2" + localizePostFix).GetComponent<Script_SpriteStudio_Root>();
        setFukidashi(true);
        resetOrder();
        sysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        namekoSetting = sysScene.NamekoSettingListProp;

        //コメント非表示
        Comment.gameObject.SetActive(false);
        //吹き出し非表示
        Fukidashi.gameObject.SetActive(false);
        //桁非表示
        OrderNumDigit.SetIconActive(false);
        OrderNumDigit.gameObject.SetActive(false);

        // Checked in the order Kuroya, Day2, Day3; the first matching tutorial sets a fixed order
        // and skips the random pick.
        if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.PuzzleKuroya)) {
            ChooseBlockOrderTutoKuroya();
        } else if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.PuzzleDay2)) {
            ChooseBlockOrderTutoDay2();
        } else if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.PuzzleDay3)) {
            ChooseBlockOrderTutoDay3();
        } else {
            ChooseBlockOrder();
        }
        
        //テクスチャからスプライトを作る。
        string path = AppHelper.GetPzlResourcePath(AppHelper.GetUserData().GetJob());
        // Rebuilds each sprite from the job's puzzle texture with the old sprite's rect, so each
        // list index keeps its pattern; a pivot of Vector2.zero is the bottom-left corner.
        Texture2D tex = Resources.Load(path) as Texture2D;
        for (int i = 0; i < this.SpriteList.Count; i++) {
            Sprite sprite = this.SpriteList[i];
            SpriteList[i] = Sprite.Create(tex, new Rect(sprite.rect.x, sprite.rect.y, sprite.rect.width, sprite.rect.height), Vector2.zero);
        }
    }
    //override
    protected override void onUpdate() {
    }
    //ブロックの顔を吹き出しに出力
    public void SetOrder() {
        if (PzlScene.IkinariMisejimaiFlg) {
            return;
        }
        setFukidashi(true);
        Fukidashi.gameObject.SetActive(true);
        // Copied now, so the open callback shows the pattern that was set when SetOrder was
        // called.
        PzlBlock.BlockPattern ptn = OrderPattern;

        State = FukidashiState.Update;
        //開くアニメ
        this.SetSsaeAnime(Fukidashi,
            (int)FukidashiAnimeId.Open, 1, SystemScene.PauseFlgId.Game, () => {
                // If SetComment switched State before the open animation finished, the wait
                // animation and digit display are skipped.
                if (State == FukidashiState.Update) {
                    //開きが終わったらウエイト
                    this.SetSsaeAnime(Fukidashi, (int)FukidashiAnimeId.Wait, 0, SystemScene.PauseFlgId.Game, () => { }, -1);
                    OrderNumDigit.gameObject.SetActive(true);
                    OrderNumDigit.SetIconActive(true);
                    OrderNumDigit.Icon.sprite = SpriteList[(int)ptn];
                    OrderNumDigit.NewOrderFlag = true;
                    setOrderNum(orderNumRest);
                }
            }, -1
        );
    }
    //残り数字を表示
    private void setOrderNum(BigInteger n) {
        // Caps the shown value at eight digits: 123456789 shows as 99999999, while orderNumRest
        // keeps the real count.
        if (n > 99999999) {
            OrderNumDigit.SetNumber(99999999);
        } else {
            OrderNumDigit.SetNumber(n);
        }
    }
    /// <summary>
    /// n doubles as the TurnNum animation index. At exactly 5 the danger bubble and danger panel
    /// display are switched on; OnOrderClear later calls SetPanelAreaNormal on the panel manager.
    /// </summary>
    public void SetRestTurn(int n) {
        this.SetSsaeAnime(TurnNum, n, 1, SystemScene.PauseFlgId.Game, () => { }, -1);
        if (n == 5) {
            setFukidashi(false);
            PzlScene.PBManager.SetPanelAreaDanger();
        }
    }

    /// <summary>
    /// Swaps the bubble that Fukidashi refers to and moves the digit, its icon and the turn
    /// counter's parent under the matching anchors. SetParent with false keeps local values, and
    /// the counter parent is then placed at local z -1.
    /// </summary>
    private void setFukidashi(bool isNormal) {
        if (isNormal) {
            FukidashiNormal.gameObject.SetActive(true);
            Fukidashi = FukidashiNormal;
            OrderNumDigit.transform.SetParent(OrderParentNormal.transform, false);
            OrderNumDigit.Icon.transform.SetParent(OrderParentNormal.transform, false);
            TurnNum.transform.parent.transform.SetParent(TekazuParentNormal.transform, false);
			TurnNum.transform.parent.transform.localPosition = new Vector3 (0,0, -1);
            FukidashiDanger.gameObject.SetActive(false);
        } else {
            FukidashiDanger.gameObject.SetActive(true);
            Fukidashi = FukidashiDanger;
            OrderNumDigit.transform.SetParent(OrderParentDanger.transform, false);
            OrderNumDigit.Icon.transform.SetParent(OrderParentDanger.transform, false);
            TurnNum.transform.parent.transform.SetParent(TekazuParentDanger.transform, false);
			TurnNum.transform.parent.transform.localPosition = new Vector3(0, 0, -1);
            FukidashiNormal.gameObject.SetActive(false);
            // Only the danger branch starts an animation (index 0) on entry.
            this.SetSsaeAnime(Fukidashi, 0, 1, SystemScene.PauseFlgId.Game, () => {}, 1);
        }
    }

    //チュートリアル：黒屋（フタバ）
    public void ChooseBlockOrderTutoKuroya() {
        orderNumRest = 50;
        OrderPattern = PzlBlock.BlockPattern.Normal3;
    }
    //チュートリアル：2日目
    public void ChooseBlockOrderTutoDay2() {
        orderNumRest = 150;
        OrderPattern = PzlBlock.BlockPattern.Normal2;
    }
    //チュートリアル：3日目
    public void ChooseBlockOrderTutoDay3() {
        orderNumRest = 200;
        OrderPattern = PzlBlock.BlockPattern.Normal1;
    }
    //オーダー選び
    public int ChooseBlockOrder() {
        UserData userData = AppHelper.GetUserData();
        int rank = userData.Rank;
        // Rank settings are looked up by job first, then by rank.
        RankSetting rank_setting = sysScene.RankSettingListProp[(int)userData.GetJob()].GetData(rank);
        int patternIndex = 0;
        int randSum = 0;
        // Weighted pick: rand is 0..99 and each BlockShutugenDataList entry is a percent weight;
        // with weights 30,50,20 a roll of 45 passes 30, stops under 80 and picks index 1. If the
        // weights sum to 100 or less and rand is not reached, patternIndex stays 0.
        int rand = RandomUtil.GetMTRandomInt(100);
        for (int i = 0; i < rank_setting.BlockShutugenDataList.Count; i++) {
            randSum += rank_setting.BlockShutugenDataList[i];
            if (rand < randSum) {
                patternIndex = i;
                break;
            }
        }
        OrderPattern = (PzlBlock.BlockPattern)patternIndex;
        long orderNum = CurrentNamekoData.OrderNum;

        //オーダー要求数を店ランクの洋客倍率を元に調整
        orderNum = (long)(orderNum * rank_setting.YoukyuuBairitsu);
        //個体差決め
        int kotaisaKettei = RandomUtil.GetMTRandomInt(4);
        decimal orderUpDown = 0;//個体差と資格の補正の計
        if (kotaisaKettei == 0) {
            kotaisa = Kotaisa.Weak;
        } else if (kotaisaKettei == 1) {
            kotaisa = Kotaisa.Strong;
        } else {
            kotaisa = Kotaisa.Normal;
        }
        //資格要素
        orderUpDown -= AppHelper.GetUserData().PassiveSkill.YoukyuuShouhinDown;
        if (CurrentNamekoKind == NamekoKind.Ougon) {
            orderUpDown -= AppHelper.GetUserData().PassiveSkill.OugonYoukyuuShouhinDown;
        }

        //計算
        long resultOrderNum = orderNum + (long)(orderNum * AppHelper.PercentToRate(orderUpDown));
        // A floor of 1 keeps a new order from starting at 0, which SubOrderNum would treat as
        // already done.
        if (resultOrderNum <= 0) {
            resultOrderNum = 1;
        }
        Debug.Log("エクセル設定要求数：" + CurrentNamekoData.OrderNum + "個体差 " + kotaisa + ", 資格と個体差による調整 " + orderUpDown + "%");
        //オーダー要求セット
        orderNumRest = resultOrderNum;
        OrderPattern = (PzlBlock.BlockPattern)patternIndex;
        return patternIndex;
    }
    //ブロックのオーダー残り数を減らす
    public bool SubOrderNum(long subNum) {
        // With no active order it returns false and leaves the count alone.
        if (orderNumRest == 0) {
            return false;
        }
        bool isCleared = false;

        // Overshoot clamps: a rest of 10 minus 15 gives -5, which is set to 0 and returns true.
        orderNumRest -= subNum;
        if (orderNumRest <= 0) {//注文数と投入ブロックが等しいかブロック数のほうが多いときはClearの準備
            orderNumRest = 0;//0は前提としてある
            isCleared = true;
        }

        //前回の数字が帰ってくる前にorderNumが更新されるために、数字が追いついてこないのを防止
        if (prevLocalWaiter != null) {
            prevLocalWaiter.Cancel();
            clearFukidashi();
            if (PzlScene.GetPastGuestNameko().State == PuzzleScene.GuestState.DispComment) {
                Debug.Log("190517_残っていたOUT");
                PzlScene.OutPastGuestNameko();
            }
        }
        return isCleared;//注文をクリアしたかを示しておく。
    }

    public long GetOrderNumRest() {
        return orderNumRest;
    }

    //お客登場時のアニメ
    public void PlayFukidashiAnimeAtSub() {
        OrderNumDigit.SetIconActive(true);
        OrderNumDigit.gameObject.SetActive(true);
        this.SetSsaeAnime(Fukidashi, (int)FukidashiAnimeId.Up, 1, SystemScene.PauseFlgId.Game, () => {
            setOrderNum(orderNumRest);
            prevLocalWaiter = this.Wait(0.3f, () => {
                this.SetSsaeAnime(Fukidashi, (int)FukidashiAnimeId.Down, 1, SystemScene.PauseFlgId.Game, () => {
                    setOrderNum(orderNumRest);
                }, -1);
            });
        }, -1);
    }

    /// <summary>
    /// Raw reward is base reward × guestCount rate × rank RewardRate × skill percent rate × max
    /// rank bonus ratio, times 0.1 when KaretaFlag is set. It is rounded up, added to the stage
    /// rewards, and then the order is reset.
    /// </summary>
    public void OnOrderClear() {
        int foodCountTotal = 0;//総食事回数
        int guestCount = 0;
        switch (kotaisa) {
            case Kotaisa.Normal:
            break;
            case Kotaisa.Strong:
            break;
            case Kotaisa.Weak:
            break;
        }
        RankSetting rankSetting = AppHelper.GetUserData().GetRankSetting();
        int tmpMoney = AppHelper.RateToPercent(rankSetting.RewardRate);//1万じゃない
        int reward = 0;
        decimal houshuuUpPercent = GetShikakuHoushuuPercent();

        int baseReward = CurrentNamekoData.Reward;
        if (KaretaFlag) {
            NamekoSetting tmpNameko = PzlScene.SysScene.NamekoSettingListProp.GetData(1);
            baseReward = tmpNameko.NamekoDataList[0].Reward;
        }


        decimal percentCountRate = AppHelper.PercentToRateDecimal2(guestCount);
        decimal percentHoushuuRate = AppHelper.PercentToRateDecimal2(houshuuUpPercent);
        decimal maxRankBonusSumRate = AppHelper.GetUserData().GetMaxRankBonusSumRatio();
        decimal rawReward = baseReward * percentCountRate * rankSetting.RewardRate * percentHoushuuRate * maxRankBonusSumRate;
        if(KaretaFlag) {
            rawReward = rawReward * 0.1m;
        }
        // Any fraction rounds up: 12.01 becomes 13.
        reward = (int)Math.Ceiling(rawReward);

        Debug.Log("お客カウント" + AppHelper.GetUserData().GetStageGuestCount() +
            ", 元々の報酬: " + baseReward + ", 個体差: x" + percentCountRate 
            + ", ランクボーナス: x" + rankSetting.RewardRate
            + ", 資格ボーナス: x" + percentHoushuuRate
            + " 最大お店ランクボーナス" + maxRankBonusSumRate + ""
            + " KaretaFlag: x" + KaretaFlag
            + ", 丸める前の報酬: " + rawReward
            + ", 最終結果: " + reward);
        AppHelper.GetUserData().GetStageUserData().Rewards.Add(reward);
        // Clears orderNumRest, so SubOrderNum returns false until a new order is chosen.
        resetOrder();
        PzlScene.PBManager.SetPanelAreaNormal();//危険ブロック表示をNormalにしておく
    }

    /// <summary>
    /// 資格の報酬アップのスキルの値を取得
    /// </summary>
    /// <returns></returns>
    private decimal GetShikakuHoushuuPercent() {
        UserData user = AppHelper.GetUserData();

        decimal goldHoushuuUp = 0;
        decimal rareHoushuuUp = 0;

        decimal hoshuuUp = user.PassiveSkill.HoushuuUp;
        if (CurrentNamekoKind != NamekoKind.Normal) {
            rareHoushuuUp = user.PassiveSkill.HoushuuUpRare;
            if (CurrentNamekoKind == NamekoKind.Ougon) {
                goldHoushuuUp = user.PassiveSkill.HoushuuUpGold;
            }
        }
        decimal kasarnegakeHoushuuUp = 0;
        if (ErasedKasarnegakeRate) {
            kasarnegakeHoushuuUp = user.PassiveSkill.HoushuuUpKasanegakeRate;
        }
        decimal sum = hoshuuUp + rareHoushuuUp + goldHoushuuUp + kasarnegakeHoushuuUp;
        Debug.Log("報酬アップ: " + hoshuuUp +
        "%, レア報酬アップ: " + rareHoushuuUp +
        "%, 黄金報酬アップ: " + goldHoushuuUp + "%, 倍率ブロックで報酬アップ" + kasarnegakeHoushuuUp
        + "報酬アップ合計: " + sum + "%");
        return sum;
    }

    //OrderNumの初期化
    private void resetOrder() {
        OrderNumDigit.SetIconActive(false);
        OrderNumDigit.gameObject.SetActive(false);
        orderNumRest = 0;
        OrderPattern = PzlBlock.BlockPattern.None;
        this.SetSsaeAnime(Fukidashi, (int)FukidashiAnimeId.Close, 1, SystemScene.PauseFlgId.Game, () => { }, -1);
    }

    //吹き出しに関するものを非表示
    private void clearFukidashi() {
        OrderNumDigit.SetIconActive(false);
        OrderNumDigit.gameObject.SetActive(false);
        Comment.gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks the comment state, cancels any pending wait, then plays Up and shows 0. After 0.5 s
    /// the digit is swapped for the comment text; after 1.6 s the text is hidden, State returns to
    /// Update, Close plays, and onFinish runs. Each wait is stored in prevLocalWaiter, so
    /// SubOrderNum can cut the chain.
    /// </summary>
    public void SetComment(Action onFinish) {
        State = FukidashiState.Comment;
        PzlScene.GetPastGuestNameko().State = PuzzleScene.GuestState.DispComment;

        if (prevLocalWaiter != null) {
            prevLocalWaiter.Cancel();
            clearFukidashi();
        }
        OrderNumDigit.SetIconActive(true);
        OrderNumDigit.gameObject.SetActive(true);
        this.SetSsaeAnime(Fukidashi, (int)FukidashiAnimeId.Up, 1, SystemScene.PauseFlgId.Game, () => {
            setOrderNum(0);
            prevLocalWaiter = this.Wait(0.5f, () => {
                OrderNumDigit.SetIconActive(false);
                OrderNumDigit.gameObject.SetActive(false);
                Comment.gameObject.SetActive(true);
                Vector3 pos = Comment.transform.position;
                // World-space offset of 167 and 68 from the digit's parent.
                pos.x = OrderNumDigit.transform.parent.position.x + 167.0f;
                pos.y = OrderNumDigit.transform.parent.position.y + 68.0f;
                Comment.transform.position = pos;
                // The Kuroya tutorial uses a fixed line; otherwise one is drawn from the job's
                // list.
                if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.PuzzleKuroya)){
                    Comment.text = "これは良いものだ";
                } else {
                    Comment.text = GetRandomComment();
                }

                prevLocalWaiter = this.Wait(1.6f, () => {
                    Comment.gameObject.SetActive(false);
                    State = FukidashiState.Update;
                    this.SetSsaeAnime(Fukidashi, (int)FukidashiAnimeId.Close, 1, SystemScene.PauseFlgId.Game, () => {
                        onFinish();
                    }, -1);
                });
            });
        }, -1);
    }

    private string GetRandomComment() {
        int job = (int)AppHelper.GetUserData().GetJob();
        CommentSetting commentSetting = this.sysScene.CommentSettingListProp.GetData(job);
        List<string> comment_Pool = commentSetting.CommentList;
        // Uniform pick from the comment list chosen by job index.
        int rand = RandomUtil.GetMTRandomInt(comment_Pool.Count);
        return comment_Pool[rand];
    }
}
