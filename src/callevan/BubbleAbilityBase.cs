/*
 * Base for short-lived ability objects made from bubbles: init copies lifetime, attack and boss
 * attack for a level from the BubbleManager table, and subclasses call updateTimer each frame so
 * the object leaves the manager and destroys itself once the timer falls below zero. It also
 * records hit towers in a bit mask and keeps a running score shown by a ScorePop created on
 * demand, which starts rising when this object is destroyed.
 */
using UnityEngine;

namespace callevan
{
  public abstract class BubbleAbilityBase : MonoBehaviour
  {
    protected int mLevel = 0;
    protected int mAttack = 1;  // デフォルトでダメージ1が基本
    protected int mBossAttack = 1; // デフォルトでダメージ1が基本
    protected float mLifeTime = 1f;  // 1秒間の個体
    protected float mLifeTimer;  // 生存タイマー

    protected int mScore; // 現在のスコア
    protected ScorePop mScorePop; // スコアを表示するオブジェクト

    private int mIsHitBoss; // 0ビット目に0番のタワー、1ビット目に1番のタワーのようにヒット判定を保存する

    public int attack { get { return mAttack; } }

    /// <summary>
    /// 初期化されているか確認
    /// </summary>
    public bool isInitDone()
    {
      // Level 0 counts as not initialised, so init(0) logs an error and this stays false.
      return mLevel != 0;
    }

    public int level { get { return mLevel; } }

    public int bossAttack { get { return mBossAttack; } }

    /// <summary>
    /// 削除
    /// </summary>
    public virtual void kill()
    {
      SingletonMonoBehaviour<BubbleManager>.Instance.deleteBubble(this);

      GameObject.Destroy(gameObject);
    }

    public virtual void init(int level)
    {
      mLevel = level;

      if (mLevel == 0)
        Debug.LogError("Bubble Ability (Level == 0)", this);

      BubbleSettings.AbilityData abilityData = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[mLevel];

      mLifeTime = abilityData.LifeTime;
      mLifeTimer = mLifeTime;

      mAttack = abilityData.Attack;
      mBossAttack = abilityData.BossAttack;
    }

    protected virtual void updateTimer()
    {
      mLifeTimer -= Time.deltaTime;
      if (mLifeTimer < 0)
      {
        kill();
      }
    }

    public void setHitBoss(int towerID)
    {
      // The ID is masked to 0–31 so the shift fits an int; towerID 3 sets the bit worth 8.
      mIsHitBoss |= (1 << (towerID & 0x1F));
    }

    public bool getHitBoss(int towerID)
    {
      return (mIsHitBoss & (1 << towerID)) != 0;
    }

    public int addScore(int score)
    {
      mScore += score;

      // The pop is made on the first call and parented to this object's parent so it outlives it;
      // later calls update the same pop with the total, so adding 10 and then 5 shows 15.
      if (mScorePop == null)
      {
        GameObject scorePopPrefab = (Resources.Load("callevan/Prefabs/UI/ScorePop") as GameObject);
        GameObject obj = Instantiate(scorePopPrefab, this.transform.position, scorePopPrefab.transform.rotation) as GameObject;
        obj.transform.parent = this.transform.parent;
        mScorePop = obj.GetComponent<ScorePop>();
      }

      mScorePop.setScore(mScore);

      return mScore;
    }

    protected void resetHitBossId()
    {
      mIsHitBoss = 0;
    }

    void OnDestroy()
    {
      if (mScorePop != null)
      {
        mScorePop.startRise();
      }
    }
  }
}
