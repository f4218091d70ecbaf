/*
 * Fills a RirekishoRootComponent with fixed sample rows and opens or closes it from
 * inspector-callable methods. Initialize passes 22 name-and-value pairs through SetupList. The
 * open and close methods only start Target's animations, so the list shows whatever was set
 * before.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.ZukanScene;

namespace Scenes.TestScripts
{
	public class RirekishoTest : MonoBehaviour
	{

		public Game.ZukanScene.RirekishoRootComponent Target;
	    // Use this for initialization
		public void Initialize()
		{
		    // The only caller of dummySetup, so rows exist only after Initialize runs.
		    dummySetup();
		}
        public void TestOnOpen()
        {
            // StartOpening and StartClosing take no callback, so nothing here reports when an
            // animation ends.
            this.Target.StartOpening();
        }

	    public void TestOnClose()
	    {
            this.Target.StartClosing();
	    }

        /// <summary>
        /// Each value is a ready-made display string with digit separators and unit included, so
        /// nothing here parses or formats numbers. A value of 22 nines, far past the 19 digits a
        /// long can hold, therefore causes no overflow. The rows mix extreme lengths with short
        /// values such as 1位 and 0回, and with unitless values such as 1 and 9,999.
        /// </summary>
        private void dummySetup()
        {
            // One row's name repeats a six-character phrase three times, giving an 18-character
            // name. The longest value, in the total-income row, is 25 characters with its commas
            // and unit.
            Target.SetupList(new RirekishoEntry[]
            {
                new RirekishoEntry()
                {
                    // This row's value has 22 digits plus a unit character, the most digits of any
                    // value.
                    RirekiKoumokuName  = "天職パワー",
                    RirekiKoumokuValue = "9999999999999999999999天",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "総収入",
                    RirekiKoumokuValue = "999,999,999,999,999,999NP",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "転職回数",
                    RirekiKoumokuValue = "999,999回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "ランキング最高順位",
                    RirekiKoumokuValue = "1位",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "ランキング参加回数",
                    RirekiKoumokuValue = "9,999回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "ブロックを消した回数",
                    RirekiKoumokuValue = "999,999,999,999回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "スキルを使った回数",
                    RirekiKoumokuValue = "99,999回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "特殊ブロックを起動した回数",
                    RirekiKoumokuValue = "9,999回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "倒したお客の数",
                    RirekiKoumokuValue = "999,999,999匹",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "プレイ総時間",
                    RirekiKoumokuValue = "9,999時間59分59秒",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "総起動回数",
                    RirekiKoumokuValue = "999,999,999,999回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "経過日数",
                    RirekiKoumokuValue = "999,999,999,999日",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "最大同時消し数",
                    RirekiKoumokuValue = "2個",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "最大連続通常消し数",
                    RirekiKoumokuValue = "9,999",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "枯れたお客の数",
                    RirekiKoumokuValue = "1匹",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "発見ピース種類",
                    RirekiKoumokuValue = "3種類",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "発見職業数",
                    RirekiKoumokuValue = "1",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "総課金額",
                    RirekiKoumokuValue = "999,999,999円",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "動画広告を見た回数",
                    RirekiKoumokuValue = "0回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "アプリをインストールした回数",
                    RirekiKoumokuValue = "1回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "最大十八文字最大十八文字最大十八文字",
                    RirekiKoumokuValue = "1回",
                },
                new RirekishoEntry()
                {
                    RirekiKoumokuName  = "特殊ピースで消したお邪魔ピース数",
                    RirekiKoumokuValue = "999,999個",
                },
            });
        }
    }
}
