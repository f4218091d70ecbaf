/*
 * Builds and steps a horizontal row of GekihaNamekoListPart objects. Initialize loads icons for
 * known ids and places one part per id. InitializeWithUnknown places blank parts instead, which
 * EnterWithLoad fills in one by one. CurrentPosition counts the parts entered so far: Enter and
 * EnterWithLoad advance it, and the check and kare methods act on the part entered last.
 * ReleaseResources and DestroyMe hide the parts, clear their sprites and empty the icon cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Parts.NamekoList
{
    public class GekihaNamekoListRoot : MonoBehaviour
    {
        // ドキドキパーツ
        public GameObject PrefabParts;

        public GekihaNamekoListPart[] Parts;

        public NamekoIconCache cache;

        /// <summary>
        /// Index of the next part to enter. No bound is checked, so callers must not enter more
        /// than Parts.Length times.
        /// </summary>
        public int CurrentPosition;

        public void InitializeDummy()
        {
            Initialize(new int[] {1,2,3,4,5 });
            StartOpenPopup(str=>Debug.Log("開きました"));
        }

        public void Initialize(int[] namekoIds)
        {
            cache = new NamekoIconCache();
            // An id repeated in namekoIds loads once, and every part with that id shares the same
            // sprite.
            cache.Load(namekoIds);
            Parts = new GekihaNamekoListPart[namekoIds.Length];
            var i = 0;

            // Counter持っておく
            CurrentPosition = 0;

            foreach ( int rareno in  namekoIds)
            {
                var item = Instantiate(PrefabParts, this.transform, false);

                // 左から順にセット
                item.transform.localPosition = new Vector3(
                    i * 88,
                    0,
                    i * -0.5f / 32);

                // コンポーネント取得
                Parts[i] = item.GetComponent<GekihaNamekoListPart>();
                Parts[i].SetFaceSprite(cache.GetCachedSprite(rareno));
                i++;
            }
        }

        public void InitializeWithUnknown(int listCount)
        {
            cache = new NamekoIconCache();
            // The cache starts empty here; icons arrive later through EnterWithLoad.
            Parts = new GekihaNamekoListPart[listCount];
            CurrentPosition = 0;
            for(var i = 0; i < listCount; i++)
            {
                var item = Instantiate(PrefabParts, this.transform, false);

                // 左から順にセット
                item.transform.localPosition = new Vector3(
                    i * 88,
                    0,
                    i * -0.5f / 32);

                // コンポーネント取得
                Parts[i] = item.GetComponent<GekihaNamekoListPart>();
                Parts[i].SetFaceSprite(null);
            }
        }

        /// <summary>
        /// Requires one of the Initialize methods to have run, since Parts and cache are only
        /// created there.
        /// </summary>
        public void ReleaseResources()
        {
            gameObject.SetActive(false);

            // パーツごと
            foreach( var item in Parts)
            {
                item.gameObject.SetActive(false);
                item.ReleaseSprite();
            }

            // キャッシュしている全リソースを解放
            // 基本的に全部使い終えてから行われると思うのでこれでも大丈夫
            cache.Unload();
        }
        

        #region 開き演出

        public void StartOpenPopup(Action<string> onFinished)
        {
            StartCoroutine(procStartOpenPopup(onFinished));
        }

        // 開く演出
        IEnumerator procStartOpenPopup(Action<string> onFinished)
        {
            // Opens the parts left to right, 5/60 of a second apart (about 0.083 s, or five frames
            // at 60 fps), without waiting for each animation to end.
            for (var i =0;i < Parts.Length;i++)
            {
                // ラストに最後のロジック
                Action<string> cb = null;
                // Only the last part gets the caller's callback and the others pass null. With an
                // empty Parts array, onFinished is never called.
                if (i + 1 == Parts.Length)
                {
                    cb = onFinished;
                }
                Parts[i].TriggerOpen( cb );
                // アニメーション終了まで何かしらやって待つ
                yield return new WaitForSeconds(5.0f / 60.0f);
            }
        }

        public void DebugEnter()
        {
            Enter(e => { Debug.Log("なめこ開いた"); });
        }

        public void Enter(Action<string> onFinished)
        {
            Parts[CurrentPosition].TriggerEnter(onFinished);
            CurrentPosition++;
        }

        public void DebugEnterWithLoad(int rareno)
        {
            EnterWithLoad(rareno,e =>
            {
                Debug.Log("なめこ開いた");
            });
        }

        public void EnterWithLoad(int rareno,Action<string> onFinished)
        {
            // Load skips ids already cached, so entering the same id twice reuses the first
            // sprite.
            cache.Load(new int[] { rareno });
            Parts[CurrentPosition].SetFaceSprite(cache.GetCachedSprite(rareno));
            Parts[CurrentPosition].TriggerEnter(onFinished);
            CurrentPosition++;
        }

        public void DebugSuccess()
        {
            CheckSuccess(e => { Debug.Log("成功チェックついた"); });
        }

        public void CheckSuccess(Action<string> onFinished)
        {
            // なめこに出会っている時だけ
            if (CurrentPosition <= 0) return;
            // Acts on the part entered last. Before any Enter it returns early and never calls
            // onFinished, and the same holds for CheckFailure and ChangeToKare.
            Parts[CurrentPosition - 1].TriggerSuccess(onFinished);
        }

        public void DebugFailure()
        {
            CheckFailure(e=> { Debug.Log("失敗チェック付いた"); });
        }

        public void CheckFailure(Action<string> onFinished)
        {
            // なめこに出会っている時だけ
            if (CurrentPosition <= 0) return;
            Parts[CurrentPosition - 1].TriggerFailure(onFinished);
        }


        public void DebugKare()
        {
            ChangeToKare( e=> { Debug.Log("枯れた"); });
        }

        public void ChangeToKare(Action<string> onFinished)
        {
            // なめこに出会っている時だけ
            if (CurrentPosition <= 0) return;
            Parts[CurrentPosition - 1].TriggerKare(onFinished);
        }

        #endregion

        public void DestroyMe()
        {
            ReleaseResources();
            // ReleaseResources runs first, while Parts and cache are still reachable.
            Destroy(this.gameObject);
        }
    }
}
