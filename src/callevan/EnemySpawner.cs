/*
 * Acts as an invisible, non-colliding emitter that makes a set number of enemies of one serialized
 * type at its start position, one per interval. It skips the born phase and counts down Volume on
 * the object returned by Param.Clone(). Once the volume reaches zero it removes itself without
 * score, particles or sound.
 */
using UnityEngine;

namespace callevan {
public class EnemySpawner : EnemyBase {
    [SerializeField]
    private EnemyManager.EnemyType mSpawnType = EnemyManager.EnemyType.NONE;

    private EnemySpawnInfo.EnemyParams mSpawnParams;
    private InitInfo mInitInfo;
    private Vector3 mSpawnPosition = Vector3.zero;

    public EnemySpawner() {
    }

    public override void initSetting(EnemyBase.InitInfo info) {
        base.initSetting(info);
        mInitInfo = info;
        mSpawnPosition = transform.position;
        mSpawnParams = info.Param.Clone();
    }

    protected override GameObject makeAppearParticles() {
        return null;
    }

    protected override GameObject makeDeathParticle() {
        return null;
    }

    protected override void playBornSE() {
    }

    protected override void playDeathSE() {
    }

    protected override void updateBornStart() {
        base.updateBornStart();
        collider2D.enabled = false; // 敵が生成されるので、Spawnerは当たり判定を消しておく
        mState = StateType.USUAL_START;
    }

    protected override void updateBorn() {
        // 何もしない.
    }

    protected override void updateUsualStart() {
        base.updateUsualStart();
        // A head start of one full interval makes the first enemy appear on the first usual frame.
        mElapsedTime += mSpawnParams.Interval;
        transform.position = mTargetPosition; // 画面内にくるまでsafeKillされるのを防ぐための処置
        collider2D.enabled = false;     // 敵が生成されるので、Spawnerは当たり判定を消しておく
    }

    protected override void updateUsual() {
        if(mSpawnParams.Volume <= 0) {
            mState = StateType.DEAD_START;
        } else {
            mElapsedTime += Time.deltaTime;
            // Several enemies can come out in one long frame. Each one gets the leftover time as
            // its born head start; for example, interval 0.5 and elapsed 1.2 give offsets 0.7 and
            // then 0.2.
            while(mSpawnParams.Interval <= mElapsedTime && 0 < mSpawnParams.Volume) {
                --mSpawnParams.Volume;
                mElapsedTime -= mSpawnParams.Interval;

                // Uses the position captured in initSetting, not where the spawner has been moved
                // since.
                var enemy = EnemyManager.Instance.makeEnemy(mSpawnType, mSpawnPosition, mInitInfo);
                enemy.elapsedTimeOffset = mElapsedTime;
            }
        }
    }

    /// <summary>
    /// Skips scoring and effects and is removed at once.
    /// </summary>
    protected override void updateDeadStart() {
        collider2D.enabled = false;
        kill();
    }
}
} // namespace callevan
