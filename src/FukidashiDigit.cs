/*
 * Shows a number in a speech bubble as a row of SpriteStudio digit animations with up to two
 * commas, plus an icon. onAwake binds the digit and comma objects by scene-object name. SetNumber
 * splits the value into decimal digits, picks an animation group for each digit by comparing it
 * with the previous value, hides leading zeros and their commas, recounts digitNum, and then calls
 * AdjustDigitPosition. AdjustDigitPosition lays the digits out leftward from the ones digit and
 * shifts the number and icon right by half the computed width. The PuzzleScene that plays the
 * animations is looked up on first use and then cached.
 */
using System;
using UnityEngine;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using LocalExt;

/// <summary>
/// 注文数を表示する吹き出しの数字.
/// </summary>
public class FukidashiDigit : ParamDigitSsae {

    /// <summary>
    /// AdjustDigitPosition places this icon at x 20 with scale (100, 100, 1), then adds the same
    /// rightward offset it gives the number.
    /// </summary>
    public SpriteRenderer Icon;

    /// <summary>デジット調整ゲタ.</summary>
    int adjustDigitDef = 30;

    /// <summary>カンマ調整ゲタ.</summary>
    int adjustCommaDef = 18;

    /// <summary>デジットのアニメーション数.</summary>
    int digitAnimeNum = 11;

    /// <summary>
    /// Each value selects a group of digitAnimeNum (11) animation ids, so the value times 11 is the
    /// first id of its group.
    /// </summary>
    public enum DigitAnimeType : int {
        Sub = 0,
        Down = 1,
        Up = 2
    }

    /// <summary>直前の値.</summary>
    protected int[] digitArrayPrev = new int[digitMax];

    /// <summary>新規注文フラグ.</summary>
    public bool NewOrderFlag = true;

    /// <summary>パズルシーン.</summary>
    private PuzzleScene pzlScene;

/// <summary>
/// Awake時のイベント.
/// </summary>
    protected override void onAwake() {
        // With N as OrderNumDigitNum, objects "(1)" to "(N-2)" become digit slots, and the last
        // two indices are left for the commas.
        for (int i = 0; i < DefineValues.PzlBlock.OrderNumDigitNum - 2; ++i) {
            DigitImgArray[i] = GameObject.Find("message_num_0_Control (" + (i + 1) + ")").GetComponentInChildren<Script_SpriteStudio_Root>();
        }
        CommaArray[0] = GameObject.Find("message_num_0_Control (" + ((DefineValues.PzlBlock.OrderNumDigitNum - 2) + 1) + ")").GetComponentInChildren<Script_SpriteStudio_Root>();
        CommaArray[1] = GameObject.Find("message_num_0_Control (" + ((DefineValues.PzlBlock.OrderNumDigitNum - 1) + 1) + ")").GetComponentInChildren<Script_SpriteStudio_Root>();
    }

/// <summary>
/// 最初のフレームの前に実行されるメソッド.
/// </summary>
    void Start() {
        AdjustDigitPosition();
    }

/// <summary>
/// パズルシーンを取得する.
/// </summary>
    private void tryToSetPzlScene() {
        // The name is built from the localized suffix plus "(Clone)", so this finds an
        // instantiated prefab; the result is reused once it is found.
        if (pzlScene != null) return;
        string locStr = AppHelper.GetUserData().GetLocalizeString();
        pzlScene = GameObject.Find("PuzzleScene" + locStr + "(Clone)").GetComponent<PuzzleScene>();
    }

    /// <summary>
    /// 吹き出しの数字の表示位置を調整する.
    /// </summary>
    public void AdjustDigitPosition() {

        int adjustDigit = 0;
        int adjustComma = 0;


        //数字が入っている部分を微修正
        adjustDigit = adjustDigitDef;
        //カンマが入っている部分を微修正
        adjustComma = adjustCommaDef;

        int addCommaNum = 0;
        for (int i = 0; i < DigitImgArray.Length; ++i) {
            //カンマ判定
            if (i == 3 || i == 6) {
                ++addCommaNum;
            }

            Vector3 pos = DigitImgArray[i].transform.localPosition;
            // Digit i sits 30 units per place left of the ones digit, with 18 more for each comma
            // passed. So i=3 gives -(90+18) = -108, and i=6 gives -(180+36) = -216.
            pos.x = -(adjustDigit * i + (adjustComma * addCommaNum));
            DigitImgArray[i].transform.localPosition = pos;
        }

        if (digitNum > 6) {
            //一つ目のカンマの位置を設定
            Vector3 commaPos = CommaArray[1].transform.localPosition;
            // -(150+36) = -186 sits between digit 5 (-168) and digit 6 (-216).
            commaPos.x = -(adjustDigit * 5 + (adjustComma * 2));
            CommaArray[1].transform.localPosition = commaPos;
        }

        if (digitNum > 3) {
            //２つ目のカンマの位置を設定
            Vector3 commaPos = CommaArray[0].transform.localPosition;
            // -(60+18) = -78 sits between digit 2 (-60) and digit 3 (-108).
            commaPos.x = -((adjustDigit * 2) + adjustComma);
            CommaArray[0].transform.localPosition = commaPos;
        }

        Vector3 iconPos = Icon.transform.localPosition;
        iconPos.x = 20;
        Icon.transform.localPosition = iconPos;
        Icon.transform.localScale = new Vector3(100, 100, 1);

        int addWidth = getWidth();

        //数の位置を少し右にずらす
        Vector3 pos2 = transform.localPosition;
        // For a width w the number moves to 130 + w/2. With 4 digits, w = 4*30 + 18 = 138, so x =
        // 199, and the icon then ends at 20 + 199 = 219.
        pos2.x = 130f + addWidth / 2f;
        transform.localPosition = pos2;


        //アイコンを少し右にずらす
        pos2 = Icon.transform.localPosition;
        pos2.x += 130f + addWidth / 2f;
        Icon.transform.localPosition = pos2;
    }

    /// <summary>
    /// 吹き出しの現在の枠の横幅を取得する.
    /// </summary>
    /// <returns>吹き出しの現在の枠の横幅.</returns>
    private int getWidth() {
        int commaNum = 0;
        // More than 6 digits shows two commas, and 4 to 6 digits shows one, which matches the
        // hiding rules in SetNumber.
        if (digitNum > 6) {
            commaNum = 2;
        } else if (digitNum > 3) {
            commaNum = 1;
        }
        return (digitNum * adjustDigitDef) + (commaNum * adjustCommaDef);
    }

    /// <summary>
    /// 数字を設定する.
    /// </summary>
    /// <param name="ssae">SpriteStduioプレハブ.</param>
    /// <param name="num">数字.(0-9)</param>
    protected void setDigit(Script_SpriteStudio_Root ssae, int num, DigitAnimeType type) {
        // Values above 9 are ignored; negative values are not checked.
        if (num > 9) return;

        tryToSetPzlScene();

        // The id is the group start plus the digit, so Down with 7 gives 1*11 + 7 = 18. Slot 10 of
        // each group is the comma animation.
        int id = (int)type * digitAnimeNum + num;

        SsaeExt.SetSsaeAnime(pzlScene, ssae, id, 1,
            SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
    }

    /// <summary>
    /// カンマの表示・非表示を設定する.
    /// </summary>
    /// <param name="ssae">SpriteStudioプレハブ.</param>
    protected void setComma(Script_SpriteStudio_Root ssae, DigitAnimeType type) {

        tryToSetPzlScene();

        int id = (int)type * digitAnimeNum + 10;

        SsaeExt.SetSsaeAnime(pzlScene, ssae, id, 1,
            SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
    }

    /// <summary>
    /// 吹き出しの数に表示する数値を設定する.
    /// </summary>
    /// <param name="n">数値.</param>
    public void SetNumber(BigInteger n) {
        var type = DigitAnimeType.Up;
        //カンマ
        for (int i = 0; i < CommaArray.Length; i++) {
            if (CommaArray[i] == null) break;
            CommaArray[i].gameObject.SetActive(true);
            setComma(CommaArray[i], type);
        }

        for (int i = 0; i < DigitImgArray.Length; i++) {
            if (DigitImgArray[i] == null) break;
            DigitImgArray[i].gameObject.SetActive(true);

            BigInteger placeValue = (BigInteger)Math.Pow(10, i);
            // Digit i is (n / 10^i) % 10, so n = 1234 at i = 2 gives 12 % 10 = 2.
            digitArray[i] = (int)((n / placeValue) % 10);
        }

        //数字再生
        bool isAnimAlreadyPlayed = false;

        // Scanning from the most significant digit, the first digit that differs from the previous
        // value starts Sub. That digit and every lower one play Sub, while higher unchanged digits
        // play Up. On a new order no digit is compared, so all play Up.
        for (int i = DigitImgArray.Length - 1; i >= 0; i--) {
            if (isAnimAlreadyPlayed) {
                setDigit(DigitImgArray[i], digitArray[i], DigitAnimeType.Sub);
            } else if (!NewOrderFlag && digitArrayPrev[i] != digitArray[i]) {
                setDigit(DigitImgArray[i], digitArray[i], DigitAnimeType.Sub);
                isAnimAlreadyPlayed = true;
            } else {
                setDigit(DigitImgArray[i], digitArray[i], type);
            }
        }

        // Only the first call after NewOrderFlag is set skips the comparison; later calls compare
        // against digitArrayPrev.
        NewOrderFlag = false;

        for (int i = 0; i < digitArray.Length; i++)
        {
            digitArrayPrev[i] = digitArray[i];
        }

        int nonActivecount = 0;
        // Leading zeros are hidden from the top down to index 1, so index 0 stays and zero still
        // shows "0". Hiding digit 6 or 3 also hides the comma above it. With seven slots and 1234,
        // slots 6, 5 and 4 are hidden, so digitNum becomes 4.
        for (int i = DigitImgArray.Length - 1; i > 0; i--) {
            if (DigitImgArray[i] == null) break;
            if (digitArray[i] == 0) {
                DigitImgArray[i].gameObject.SetActive(false);
                switch (i) {
                    case 6:
                        if (CommaArray[1] != null) {
                            CommaArray[1].gameObject.SetActive(false);
                        }
                        break;
                    case 3:
                        if (CommaArray[0] != null) {
                            CommaArray[0].gameObject.SetActive(false);
                        }
                        break;
                }
                ++nonActivecount;

            } else break;
        }
        digitNum = DigitImgArray.Length - nonActivecount;
        // The layout is recomputed because digitNum, and with it the width and the comma
        // positions, may have changed.
        AdjustDigitPosition();
    }


    /// <summary>
    /// アイコンの表示・非表示を設定する.
    /// </summary>
    /// <param name="b">表示・非表示.(true:表示/false:非表示).</param>
    public void SetIconActive(bool b) {
        Icon.gameObject.SetActive(b);
    }
}
