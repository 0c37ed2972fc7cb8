/*
 * Drives a physics bubble whose level, read from the BubbleManager settings table, sets its
 * collider radius, touch radius, drawn scale, ability and attack values. Start takes the default
 * level, fills a static scale table shared by every bubble once, prepares the renderer and applies
 * the level through changeLevel, which later merges call again. A multi-explode bubble counts down
 * a lifetime in Update and shrinks on each consumeMultiExplode until its count reaches zero, when
 * it leaves the manager and is destroyed. FixedUpdate stores the velocity and clears the merged
 * flag each physics step, and the collision callbacks pass each contact to CollisionManager.
 */
using UnityEngine;
using System;

namespace callevan
{
  public class Bubble : MonoBehaviour
  {
    /// <summary>
    /// バブルの能力を定義します
    /// </summary>
    public enum AbilityType
    {
      /// <summary>
      /// 基本能力
      /// </summary>
      NORMAL,

      /// <summary>
      /// 弾けて周囲に危害を加える
      /// </summary>
      EXPLODE,

      /// <summary>
      /// 周囲の時を止める
      /// </summary>
      STASIS,

      /// <summary>
      /// 広範囲の攻撃
      /// </summary>
      MULTI_EXPLODE,
      HUGE_EXPLODE,
    }

    private Vector3 mPreVelocity = Vector3.zero; // PhysicsMaterialで速度が減衰するので、OnCollisionEnter2Dの前の速度を保存しておく

    private bool mIsDrag;   // ドラッグ中はtrue
    /// <summary>
    /// Cleared in every FixedUpdate, so it only blocks a second merge within the same physics step.
    /// </summary>
    private bool mIsMerged;   // OnCollisionでマーズが呼ばれていたらtrue
    private AbilityType mAbilityType; // バブルの能力
    private int mLevel;
    private bool mCanCombine; // ぶつかったときに合体していいかのフラグ
    private int mMaxMultiExplodeNum;  // マルチエクスプロードの時の爆発回数
    /// <summary>
    /// Starts at mMaxMultiExplodeNum and drops by one per consumeMultiExplode; the bubble is killed
    /// when it reaches zero.
    /// </summary>
    private int mMultiExplodeCount; // マルチエクスプロードの時の爆発回数
    private float mMultiExplodeLifeTime;  // マルチエクスプロードの時存在できる時間
    private CircleCollider2D mTouchCollider; // 触り判定

    /// <summary>
    /// Static, so one table is shared by all bubbles and built by the first Start; the index is the
    /// level, so valid levels run from 0 to Length - 1.
    /// </summary>
    private static float[] mBubbleScaleTable = null;  // バブルのサイズ(レベルをキーとして参照)

    /// <summary>
    /// バブルの能力を取得(x) 遷移したときは使ってはダメ
    /// </summary>
    public AbilityType abilityType
    {
      get
      {
        return mAbilityType;
      }
    }

    public bool isDrag()
    {
      return mIsDrag;
    }

    public void setDrag(bool isDrag)
    {
      mIsDrag = isDrag;
    }

    /// <summary>
    /// レベルを取得(x) 遷移したときは使ってはダメ
    /// </summary>
    public int level { get { return mLevel; } }

    public float getScale(int level)
    {
      return mBubbleScaleTable[level];
    }

    /// <summary>
    /// これに合体していいかを取得
    /// </summary>
    public bool enableCombine()
    {
      // True only while combining is allowed, the level is below the last table index and no merge
      // happened this step; with 6 entries, level 4 passes (5 > 4) but level 5 fails.
      return mCanCombine && SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData.Length - 1 > mLevel && !mIsMerged;
    }

    /// <summary>
    /// OnCollisionの前のバブルの速度
    /// </summary>
    public Vector3 preVelocity { get { return mPreVelocity; } }

    public int attack
    {
      get
      {
        return SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[mLevel].Attack;
      }
    }

    public int bossAttack
    {
      get
      {
        // Only level 1 returns the table's BossAttack; every other level yields 0.
        return mLevel == 1 ? SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[mLevel].BossAttack : 0;
      }
    }

    public float getBubbleRaidus()
    {
      // Returns the collider's local radius, not scaled by the transform.
      return GetComponent<CircleCollider2D>().radius;
    }

    public bool isMerged { set { mIsMerged = value; } }

    /// <summary>
    /// レベルを変更
    /// </summary>
    /// <param name="targetLevel">次のレベル</param>
    public void changeLevel(int targetLevel)
    {
      this.mLevel = targetLevel;

      int maxLevel = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData.Length;
      // Clamps an out-of-range level to the last entry and turns combining off; with 6 entries,
      // targetLevel 7 becomes 5. Within this file only Start sets mCanCombine back to true.
      if (mLevel >= maxLevel)
      {
        mLevel = maxLevel - 1;

        mCanCombine = false;
      }

      // Relies on the scale table and mTouchCollider, so it can only run after Start has set them.
      changeSizeFromTable(mLevel);
      BubbleSettings.AbilityData abilityData = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[mLevel];   // 次レベルのデータ

      mAbilityType = abilityData.Type;

      switch (mAbilityType)
      {
        case AbilityType.NORMAL:
          break;
        case AbilityType.EXPLODE:
          IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_join_my_a_01", transform.position);
          break;
        case AbilityType.STASIS:
          IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_join_my_d_01", transform.position);
          break;
        case AbilityType.MULTI_EXPLODE:
          IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_join_my_c_01", transform.position);
          // The count starts full, which is the state Update checks before the lifetime may
          // trigger a consume.
          mMaxMultiExplodeNum = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[mLevel].ExplodeNum;
          mMultiExplodeCount = mMaxMultiExplodeNum;
          mMultiExplodeLifeTime = abilityData.LifeTime;
          break;
        case AbilityType.HUGE_EXPLODE:
          IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_join_my_b_01", transform.position);

          // ひたすら重い処理
          (Instantiate(Resources.Load("callevan/Prefabs/Characters/Bubbles/BubbleLv05Halo")) as GameObject).transform.parent = transform;
          (Instantiate(Resources.Load("callevan/Prefabs/Characters/Bubbles/BubbleLv05WingLeft")) as GameObject).transform.parent = transform;
          (Instantiate(Resources.Load("callevan/Prefabs/Characters/Bubbles/BubbleLv05WingRight")) as GameObject).transform.parent = transform;
          GetComponent<BubbleRenderer>().setAngle(0);
          break;
      }

      // Runs for every ability, NORMAL included.
      GetComponent<BubbleRenderer>().changeMaterial(mLevel);
    }

    public void changeSizeFromTable(int targetLevel)
    {
      GetComponent<CircleCollider2D>().radius = mBubbleScaleTable[targetLevel];

      float minTouchRadius = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleMng.MinTouchRadius;
      // The touch collider never gets smaller than MinTouchRadius; a table radius of 0.3 with a
      // minimum of 0.5 gives a body of 0.3 and a touch area of 0.5.
      mTouchCollider.radius = mBubbleScaleTable[targetLevel] > minTouchRadius ? mBubbleScaleTable[targetLevel] : minTouchRadius;

      GetComponent<BubbleRenderer>().changeScale(mBubbleScaleTable[targetLevel]);
    }

    public void changeSize(float radius)
    {
      // Leaves the touch collider unchanged, so shrinking a multi-explode bubble does not shrink
      // its touch area.
      GetComponent<CircleCollider2D>().radius = radius;

      GetComponent<BubbleRenderer>().changeScale(radius);
    }

    public void consumeMultiExplode()
    {
      // Each explosion stops further combining and restarts the lifetime before counting down.
      mCanCombine = false;
      BubbleSettings.AbilityData abilityData = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[mLevel];   // 次レベルのデータ
      mMultiExplodeLifeTime = abilityData.LifeTime;
      mMultiExplodeCount--;

      if (mMultiExplodeCount <= 0)
      {
        kill();
        return;
      }

      float maxBubbleSize = mBubbleScaleTable[mLevel];
      float surplusBubbleSize = maxBubbleSize - abilityData.MinSize;
      // Size falls linearly from the table radius toward MinSize; with radius 1.0, MinSize 0.4 and
      // 3 explosions, counts 2 and 1 give 0.8 and 0.6, and count 0 has already killed the bubble.
      float targetSziseValue = abilityData.MinSize + (surplusBubbleSize * mMultiExplodeCount / mMaxMultiExplodeNum);

      changeSize(targetSziseValue);
    }

    public void kill()
    {
      // Removes the bubble from the manager first; Destroy then removes the object at the end of
      // the frame.
      SingletonMonoBehaviour<BubbleManager>.Instance.deleteBubble(this);
      UnityEngine.Object.Destroy(gameObject);
    }

    void Start()
    {
      mCanCombine = true;
      mIsDrag = false;
      mAbilityType = AbilityType.NORMAL;
      mMultiExplodeCount = 0;

      mLevel = SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel();

      // The touch collider must sit on the first child.
      mTouchCollider = transform.GetChild(0).GetComponent<CircleCollider2D>();

      if (mBubbleScaleTable == null)
      {
        mBubbleScaleTable = new float[SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData.Length];

        defineBubbleSize();
      }

      // Must come before changeLevel, which calls the renderer's changeScale and changeMaterial.
      gameObject.GetComponent<BubbleRenderer>().init();

      changeLevel(mLevel);
    }

    //バブルサイズを定義
    private void defineBubbleSize()
    {
      for (int i = 0; i < mBubbleScaleTable.Length; i++)
      {
        // Linear in level: DefaultScale 0.5 with ScaleRate 0.25 gives level 2 a radius of 1.0.
        mBubbleScaleTable[i] = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleMng.DefaultScale + i * SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleMng.ScaleRate;
      }
    }

    void Update()
    {
      if (mAbilityType == AbilityType.MULTI_EXPLODE)
      {
        mMultiExplodeLifeTime -= Time.deltaTime;

        // While the count still equals ExplodeNum the timer runs below zero without effect; after
        // the first explosion, running out of time triggers the next one.
        if (mMultiExplodeLifeTime <= 0 && mMultiExplodeCount != SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[mLevel].ExplodeNum)
        {
          consumeMultiExplode();
        }
      }
    }

    void FixedUpdate()
    {
      // Read before physics resolves the coming collisions, so collision handlers see the speed
      // the material has not yet damped.
      mPreVelocity = rigidbody2D.velocity;
      mIsMerged = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
      Bubble bubble = GetComponent<Bubble>();

      // All three reactions run on each entering contact, whatever their results.
      SingletonMonoBehaviour<CollisionManager>.Instance.reactionBubbleHitBubble(collision, bubble);
      SingletonMonoBehaviour<CollisionManager>.Instance.reactionBubbleHitWall(collision, bubble);
      SingletonMonoBehaviour<CollisionManager>.Instance.reactionBubbleHitEnemyWall(collision, bubble);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
      Bubble bubble = GetComponent<Bubble>();

      // If the bubble-hit reaction returns true, the stay reactions are skipped for this contact.
      if (SingletonMonoBehaviour<CollisionManager>.Instance.reactionBubbleHitBubble(collision, bubble))
        return;

      SingletonMonoBehaviour<CollisionManager>.Instance.reactionStayBubbleHitBubble(collision, bubble);
      SingletonMonoBehaviour<CollisionManager>.Instance.reactionBubbleStayWall(collision, bubble);
    }

    Vector3 restrictOutOfScreen(Vector3 newPos)
    {
      // Converts to screen pixels, clamps each axis to 1 pixel inside the screen when it falls
      // beyond an edge, then converts back; x = -20 becomes 1.
      Vector3 viewPos = Camera.main.WorldToScreenPoint(newPos);
      if (viewPos.x < 0)
        viewPos.x = 1;
      if (Screen.width < viewPos.x)
        viewPos.x = Screen.width - 1;
      if (viewPos.y < 0)
        viewPos.y = 1;
      if (Screen.height < viewPos.y)
        viewPos.y = Screen.height - 1;
      Vector3 targetPos = Camera.main.ScreenToWorldPoint(viewPos);

      return targetPos;
    }

    void checkOutOfScreen()
    {
      Vector3 viewPos = Camera.main.WorldToScreenPoint(transform.position);

      // Kills the bubble as soon as its centre leaves the screen rectangle.
      if (viewPos.x < 0 || viewPos.x > Screen.width || viewPos.y < 0 || viewPos.y > Screen.height)
      {
        kill();
      }
    }

    void OnDrawGizmos()
    {
      Gizmos.color = Color.red;
      Vector3 vec = transform.rigidbody2D.velocity;
      Gizmos.DrawRay(this.transform.position, vec);

      if (mIsDrag)
      {
        Gizmos.color = Color.red;
      }
      else
      {
        Gizmos.color = Color.yellow;
      }

      // Red while dragged and yellow otherwise; the radius is scaled by localScale.x.
      Gizmos.DrawWireSphere(transform.position, GetComponent<CircleCollider2D>().radius * transform.localScale.x);

      Gizmos.color = Color.blue;
      // The blue circle is the collider radius times BubbleHitEnemyRadiusRate, without the
      // transform scale.
      float enemyHitRadius = GetComponent<CircleCollider2D>().radius * SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleMng.BubbleHitEnemyRadiusRate;
      Gizmos.DrawWireSphere(transform.position, enemyHitRadius);
    }
  }
}
