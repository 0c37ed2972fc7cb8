/*
 * Keeps a sprite pinned to one vertex of the BubbleRenderer in a parent, placing it there in Start
 * and again every frame with PosDiff added. The vertex is picked once from VertexAngle, and the
 * sprite copies the renderer's sorting layer and order before it is shown.
 */
using UnityEngine;

namespace callevan
{
  /// <summary>
  /// <para>バブルの目や羽などを表現するクラスです</para>
  /// <para>座標はバブルレンダラから取得しているので自分で設定する必要はないです</para>
  /// </summary>
  public class BubbleParts : MonoBehaviour
  {
    public Vector3 PosDiff; // バブルの中心に頂点を設定している時の座標の調整値
    public float VertexAngle; // バブルのどの角度に存在するか

    private BubbleRenderer mBubbleRenderer;
    private int mTargetVertexID;

    void Start()
    {
      mBubbleRenderer = transform.GetComponentInParent<BubbleRenderer>();

      // 20頂点で構成されているので、どこの頂点に配置するかを決めている
      mTargetVertexID = Mathf.RoundToInt(BubbleRenderer.mVerticesNum * (VertexAngle / 360f)) + 1;
      // IDs run from 1 to mVerticesNum; with 20 vertices, 90° gives round(5) + 1 = 6, and 360°
      // gives 21, which wraps to 1.
      if (mTargetVertexID > BubbleRenderer.mVerticesNum)
        mTargetVertexID -= BubbleRenderer.mVerticesNum;

      // オブジェクトはBubbleRendererと同じソートオーダーに存在させている
      SpriteRenderer mySprite = GetComponent<SpriteRenderer>();
      MeshRenderer rendererSprite = mBubbleRenderer.transform.GetComponent<MeshRenderer>();
      // Copying the renderer's sorting values draws the part in the same layer and order; the
      // sprite is only enabled after that.
      mySprite.sortingLayerID = rendererSprite.sortingLayerID;
      mySprite.sortingOrder = rendererSprite.sortingOrder;
      mySprite.enabled = true;

      movePos();
    }

    // Update is called once per frame
    void Update()
    {
        movePos();
    }

    private void movePos()
    {
      // Sets the local position, so the part follows the vertex as the renderer's mesh changes.
      transform.localPosition = mBubbleRenderer.getVerticePos(mTargetVertexID) + PosDiff;
    }
  }
}
