/*
 * Draws a textured quad whose size, texture rectangle, vertex colour and optional MeshCollider are
 * rebuilt from the public fields; visibility is held in the public Visible field. calculateParams
 * creates the mesh once, then runs a subclass hook, finds the first material with a main texture,
 * sets vertices, colours and UVs, recalculates bounds, adds or removes the collider, and enables
 * the Renderer. Outside play mode the update hook rebuilds every time; in play mode it rebuilds
 * only when DirtyFlag is set. The late-update hook then sets the Renderer from Visible.
 */
using UnityEngine;

/// <summary>
/// ローカルポリゴンクラス
///     1.ジオメトリ情報に差し替え可能であること
///     2.モデルに差し替え可能であること
///     3.テクスチャ情報に差し替え可能であること
///     4.モデルの情報に差し替え可能であること
///         ＊ PolygonCたす2Dよりもハードにダメージを受けない事（かつ、リアルタイムであること）
///     5.Colorの差し替えをデータ上の性能を落とさず弄れること
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class SimplePolygon3 : LocalMono
{
    /// <summary>
    /// Public, so it can be set in the inspector. A rebuild clears it when no texture is found, and
    /// this class never sets it back to true.
    /// </summary>
    public bool Visible;
    public Color BaseColor;
    //元々の実効領域
    public int TextureSourceLeft;
    /// <summary>
    /// The source rectangle is in texture pixels measured from the top-left. Its width and height
    /// also set the quad's size in local units.
    /// </summary>
    public int TextureSourceTop;
    public int TextureSourceWidth;
    public int TextureSourceHeight;
    //ポリゴンのコライダーを生成する
    public bool IsMeshCollider;

    private Mesh myMesh;
    private bool validTextureFlag;
    private Texture texture;
    #region プロパティアクセス

    public bool DirtyFlag { get; set; }

    #endregion

    #region 初期化モジュール
    protected override void onAwake()
    {
        base.onAwake();
        myMesh = null;
        calculateParams();
    }
    #endregion

    #region 再計算フラグ管理モジュール

    /// <summary>
    /// Outside play mode every update rebuilds, so inspector edits show without setting DirtyFlag.
    /// </summary>
    protected override void onUpdate()
    {
        base.onUpdate();
        if (!Application.isPlaying)
        {
            calculateParams();
            return;
        }

        if (DirtyFlag)
        {
            calculateParams();
            return;
        }
    }

    protected override void onLateUpdate()
    {
        base.onLateUpdate();
        // Rebuilds if DirtyFlag was set after the update hook, then clears the flag and applies
        // Visible to the Renderer.
        if (DirtyFlag)
        {
            calculateParams();
        }
        DirtyFlag = false;
        GetComponent<Renderer>().enabled = Visible;
    }

    void OnDestroy()
    {
        destroySafety(myMesh);
    }

    public void SetAlpha(float a)
    {
        BaseColor.a = a;
        // Before the mesh exists only the field changes, and the next rebuild uses the new alpha.
        // Otherwise only the colours are rewritten, which avoids a full rebuild.
        if (myMesh == null)
        {
            return;
        }

        refreshColor();
        myMesh.RecalculateBounds();
    }

    #endregion

    #region サイズ再計算モジュール

    protected virtual void onPreCalculateParams()
    {

    }

    /// <summary>
    /// キャッシュを再計算します。
    /// </summary>
    private void calculateParams()
    {
        var _meshFilter = GetComponent<MeshFilter>();

        //新規Mesh作成
        if (myMesh == null)
        {
            // The mesh is made once per component and assigned to the MeshFilter. OnDestroy hands
            // it to destroySafety.
            myMesh = MeshCreator.CreateMesh();
            myMesh.name = "SimplePolygon3";
            _meshFilter.mesh = myMesh;
        }

        //さらなる派生クラスがある場合
        onPreCalculateParams();

        //テクスチャ判定
        checkTexture();

        //サイズ再計算
        recalculateSize();

        //色再計算
        refreshColor();

        //出力テクスチャのサイズ再計算
        reculclateUv();
        myMesh.RecalculateBounds();

        //MeshColliderを設置します
        var col = gameObject.GetComponent<MeshCollider>();
        // The collider shares this same mesh. When IsMeshCollider is off, any existing
        // MeshCollider is passed to destroySafety; this is null when there is none.
        if (IsMeshCollider)
        {
            if (col == null)
            {
                col = this.gameObject.AddComponent<MeshCollider>();
            }
            col.sharedMesh = myMesh;
        }
        else
        {
            destroySafety(col);
        }

        // The Renderer is switched on here. The late-update hook later overwrites it with Visible.
        GetComponent<Renderer>().enabled = true;
        //表示最終決定。　テクスチャがない場合はレンダリングしない
        if (!validTextureFlag)
        {
            Visible = false;
        }

        DirtyFlag = false;
    }

    /// <summary>
    /// ポリゴンサイズの再計算を行います。
    /// </summary>
    private void recalculateSize()
    {
        // Absolute values keep the quad unflipped for negative sizes, while the UVs still use the
        // signed width and height. A width of -64 gives x ±32, but u runs leftward from
        // TextureSourceLeft, so the image is mirrored.
        float hw = Mathf.Abs(0.5f * TextureSourceWidth);
        float hh = Mathf.Abs(0.5f * TextureSourceHeight);
        var verts = new Vector3[]
        {
            new Vector3(-hw,  hh, 0.0f),   //左上  |#|A|
            new Vector3( hw,  hh, 0.0f),   //右上  |B|#|
            new Vector3(-hw, -hh, 0.0f),   //左下  |#|B|
            new Vector3( hw, -hh, 0.0f),   //右下  |A|#|
        };
        // Corners are listed top-left, top-right, bottom-left, bottom-right to match the UV order.
        myMesh.vertices = verts;
    }

    /// <summary>
    /// テクスチャUv計算3
    /// </summary>
    private void reculclateUv()
    {
        // With no texture the UVs keep their previous values.
        if (texture == null)
        {
            return;
        }
        // UV v runs upward from the bottom of the texture, so the top edge is 1 - top. For
        // example, a 256x256 texture with left 64, top 0, width 128 and height 64 gives u from
        // 0.25 to 0.75 and v from 1.0 down to 0.75.
        float top = (float)TextureSourceTop / texture.height;
        float left = (float)TextureSourceLeft / texture.width;
        float width = (float)TextureSourceWidth / texture.width;
        float height = (float)TextureSourceHeight / texture.height;

        Vector2[] uv =
        {
                new Vector2(left,         1.0f - top),
                new Vector2(left + width, 1.0f - top),
                new Vector2(left,         1.0f - top - height),
                new Vector2(left + width, 1.0f - top - height),
        };
        myMesh.uv = uv;
    }

    /// <summary>
    /// 色計算
    /// </summary>
    private void refreshColor()
    {
        // Only the colours array the mesh already has is overwritten; its length is not changed
        // here.
        var colors = myMesh.colors;
        for (int i = 0; i < colors.Length; ++i)
        {
            colors[i] = BaseColor;
        }
        myMesh.colors = colors;
    }

    /// <summary>
    /// テクスチャのサイズ等を調べます。
    /// </summary>
    void checkTexture()
    {
        // Reads sharedMaterials so that the check does not create material instances. The first
        // non-null material with a main texture wins.
        Material[] materials = GetComponent<MeshRenderer>().sharedMaterials;
        validTextureFlag = true;

        texture = null;
        if (materials.Length == 0)
        {
            validTextureFlag = false;
            return;
        }
        else
        {
            validTextureFlag = false;
        }

        foreach (var d in materials)
        {
            if (d == null)
            {
                continue;
            }

            if (d.mainTexture != null)
            {
                texture = d.mainTexture;
                validTextureFlag = true;
                break;
            }
        }
    }

    #endregion

    /// <summary>
    /// テクスチャの参照を追加。こうしないとprogressが増え続ける。
    /// </summary>
    public void ChangeTexture(Texture tex)
    {
        // Assigns tex to every material on the renderer. It does not set DirtyFlag, so in play
        // mode the UVs and texture check refresh only at the next flagged rebuild.
        Material[] materials = GetComponent<MeshRenderer>().materials;
        if (materials.Length == 0)
        {
            return;
        }

        foreach (var d in materials)
        {
            if (d == null)
            {
                continue;
            }

            d.mainTexture = tex;
        }


    }

    #region MaterialUtil
    
        /// <summary>
    /// マテリアルを変更する。ＭＡＳＫに使う
    /// </summary>
    /// <param name="i_m"></param>
    public void SetMaterial(Material i_m)
    {
        GetComponent<MeshRenderer>().material = i_m;
    }
    #endregion

    #region 座標アクセスインターフェース

    public void SetLocalPosition(float x, float y)
    {
        // Only x and y are replaced; z is kept. The world-position setters below work the same
        // way.
        var pos = this.transform.localPosition;
        pos.x = x;
        pos.y = y;
        this.transform.localPosition = pos;
    }

    public void SetLocalPosition(Vector2 v)
    {
        var pos = this.transform.localPosition;
        pos.x = v.x;
        pos.y = v.y;
        this.transform.localPosition = pos;
    }

    public Vector3 GetLocalPosition()
    {
        return this.transform.localPosition;
    }

    public void SetGrobalPosition(float x, float y)
    {
        var pos = this.transform.position;
        pos.x = x;
        pos.y = y;
        this.transform.position = pos;
    }

    public void SetGrobalPosition(Vector2 v)
    {
        var pos = this.transform.position;
        pos.x = v.x;
        pos.y = v.y;
        this.transform.position = pos;
    }

    public Vector3 GetGrobalPosition()
    {
        return this.transform.position;
    }

    #endregion

    #region set Color
    public void SetGrayOut(bool b)
    {
        // Both branches reset alpha to 1, overriding any earlier SetAlpha, and setting DirtyFlag
        // causes a full rebuild.
        Color c = new Color();
        if (b)
        {
            c.r = 0.2f;
            c.g = 0.2f;
            c.b = 0.2f;
            c.a = 1.0f;
        }
        else
        {
            c.r = 1.0f;
            c.g = 1.0f;
            c.b = 1.0f;
            c.a = 1.0f;
        }
        BaseColor = c;
        DirtyFlag = true;
    }
    #endregion

}
