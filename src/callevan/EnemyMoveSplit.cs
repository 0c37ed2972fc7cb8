/*
 * Moves an enemy straight down and, once its interval has passed, replaces it with a set number of
 * new SPLIT enemies. Each child gets the same InitInfo with Count lowered by one, is marked as
 * derived, and is sent to a random point around the parent's position plus the offset. Splitting
 * stops at a count of zero. The parent then goes to DEAD_START and, with mIsSplited set, is
 * removed without score, particles or sound.
 */
using UnityEngine;

namespace callevan {
public class EnemyMoveSplit : EnemyBase {
    private Vector3 mBaseVelocity = Vector3.zero;
    private float mInterval;
    private int mVolume;
    private int mCount;
    private bool mIsDerivation;
    private bool mIsSplited;
    private InitInfo mInitInfo = new InitInfo();
    private Vector3 mOffset = Vector3.zero;
    private Vector3 mSplitScale = Vector3.zero;
    private Vector3 mSplitTargetPosition = Vector3.zero;

    public EnemyMoveSplit() {
    }

    public override void initSetting(EnemyBase.InitInfo info) {
        // Kept so the same InitInfo can be handed on to the split children.
        mInitInfo = info;
        base.initSetting(info);
        mInterval = info.Param.Interval;
        mVolume = info.Param.Volume;
        mCount = info.Param.Count;
        mOffset = info.Param.Offset;
        mSplitScale = info.Param.Scale;

        // Downward speed in units per second, applied in movement().
        mBaseVelocity = Vector3.down * info.Param.MoveSpeed;
    }

    public void setSplitTargetPosition(Vector3 position) {
        mSplitTargetPosition = position;
    }

    public void setIsDerivation(bool flag) {
        mIsDerivation = flag;
    }

    protected override void updateBornStart() {
        base.updateBornStart();
        if(mIsDerivation) {
            // Derived children move during born from the parent's birth point to the random split
            // point set by their parent.
            mTargetPosition = mSplitTargetPosition;
        }
    }

    protected override void updateUsual() {
        // mElapsedTime includes the born phase, so the interval counts from BORN_START.
        if(mInterval <= mElapsedTime && 0 < mCount) {
            var spawnPosition = transform.position + mOffset;
            for(var i = 0; i < mVolume; ++i) {
                // Count is written into the shared Param before each make, so children split one
                // generation less. For example, count 2 gives children at 1 and grandchildren at
                // 0, which never split.
                mInitInfo.Param.Count = mCount - 1;
                var enemy = EnemyManager.Instance.makeEnemy(EnemyManager.EnemyType.SPLIT, transform.position, mInitInfo);
                if(enemy != null) {
                    var splitEnemyMove = enemy.GetComponent<EnemyMoveSplit>();
                    splitEnemyMove.setIsDerivation(true);
                    // A random offset within ±Scale on x and y, added to the split point.
                    var offset = new Vector3(Random.Range(-mSplitScale.x, mSplitScale.x), Random.Range(-mSplitScale.y, mSplitScale.y), 0f);
                    splitEnemyMove.setSplitTargetPosition(spawnPosition + offset);
                }
            }
            mIsSplited = true;
            mState = StateType.DEAD_START;
        } else {
            mElapsedTime += Time.deltaTime;
        }
    }

    protected override void updateDeadStart() {
        // A parent that has split is removed at once instead of going through normal death
        // handling.
        if(mIsSplited) {
            kill();
        } else {
            base.updateDeadStart();
        }
    }

    protected override void movement() {
        mVelocity = mBaseVelocity * Time.deltaTime;
        transform.position += mVelocity;
    }
}
} // namespace callevan
