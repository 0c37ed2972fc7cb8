/*
 * Drives one enemy or obstacle through a per-frame state machine with four stages. In the born
 * stage it moves from the boss or birth point toward the spawner position while appear particles
 * play. In the usual stage it is shown, can be hit, and moves. In the dead stage it scores, plays
 * effects and waits, and reusable ones then pass through a reuse wait that loops back to born.
 * initSetting has to run before the first Update, because the born state reads the spawner
 * position, ability and boss object it stores. addDamage and safeKill only set a death cause and
 * move to DEAD_START, so death is handled on the next Update. Bit flags in mFlags track rebirth,
 * death, reuse and whether the global clock runs.
 */
using UnityEngine;

namespace callevan {
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Pauser))]
public class EnemyBase : MonoBehaviour {
    /// <summary>
    /// World y below which a usual-state enemy is removed with OVER_DEAD_LINE, which skips death
    /// particles and sound.
    /// </summary>
    private const float mDeadLine = -10f;

    /// <summary>
    /// Starting life; mLife is refilled from it on every USUAL_START, so a reborn enemy comes back
    /// with full life.
    /// </summary>
    [SerializeField] private int mBaseLife = 1;
    private int mLife = 1;

    protected float mMoveSpeed = 1f;
    protected Vector3 mVelocity = Vector3.zero;
    /// <summary>
    /// Per-state timer. It is zeroed on entering DEAD and REUSE_WAIT and seeded from
    /// mElapsedTimeOffset on BORN_START, but it is not reset between born and usual.
    /// </summary>
    protected float mElapsedTime;
    private Vector3 mDefaultScale = Vector3.zero;
    protected Vector3 mStartPosition = Vector3.zero;
    protected Vector3 mTargetPosition = Vector3.zero;
    /// <summary>
    /// Captured from the transform in Start; it is the start of the born movement when no boss
    /// object is set.
    /// </summary>
    private Vector3 mBornPosition = Vector3.zero;
    protected StateType mState = StateType.NONE;
    protected int mAttack;
    protected Vector3 mSpawnerPosition = Vector3.zero;
    protected AbilityType mAbility;
    protected DeathCauseType mDeathCause = DeathCauseType.NONE;

    protected GameObject mAppearParticles;

    private GameObject mBossObject;

    private GameObject mWavesObject;

    /// <summary>
    /// Bit set of FlagsType values, read and written only through onFlags, offFlags, matchFlags and
    /// resetFlags.
    /// </summary>
    private int mFlags;

    /// <summary>
    /// Seconds spent in REUSE_WAIT before rebirth; set only when InitInfo.IsReuse is true.
    /// </summary>
    private float mReuseTime;

    /// <summary>
    /// For obstacles, the elapsed time after which they die on their own; a value of zero or less
    /// means no limit.
    /// </summary>
    private float mLifeTime;

    /// <summary>
    /// Clock read by subclass movement through getGlobalElapsedTime. It advances only while
    /// START_GLOBAL_TIME is set, and that flag is not cleared by any state here, so it keeps
    /// running through dead and reuse wait.
    /// </summary>
    private float mGlobalElapsedTime;

    private SpriteRenderer mEnemySpriteRenderer;
    private Transform mSpriteObject;
    /// <summary>
    /// One-shot head start for the born timer, consumed in updateBornStart; EnemySpawner fills it
    /// with the time left over from its spawn interval.
    /// </summary>
    private float mElapsedTimeOffset;

    public float elapsedTimeOffset { set { mElapsedTimeOffset = value; } }

    public enum AbilityType {
        ENEMY,
        BREAK,
        REFLECTION
    }

    /// <summary>
    /// GenericTime serves as the lifetime for obstacles and as the reuse wait for reusable enemies,
    /// so both read the same value when both apply.
    /// </summary>
    public class InitInfo {
        public EnemySpawnInfo.EnemyParams Param;
        public Transform Spawner;
        public GameObject BossObject;
        public GameObject WavesObject;
        public bool IsReuse;
        public float GenericTime;
    }

    public enum DeathCauseType {
        NONE = -1,
        HIT_BUBBLE,
        HIT_SOAP,
        BOSS_KILL,
        SAFE_KILL,
        OVER_DEAD_LINE
    }

    /// <summary>
    /// Each value is a distinct power of two, so several can be held in mFlags at once.
    /// </summary>
    protected enum FlagsType {
        REBORN = 1 << 0,
        DEAD = 1 << 1,
        START_GLOBAL_TIME = 1 << 2,
        REUSE = 1 << 3,
    }

    /// <summary>
    /// Each *_START state runs for a single frame to set things up and then hands over to its
    /// steady state.
    /// </summary>
    protected enum StateType {
        NONE = -1,
        BORN_START,
        BORN,
        USUAL_START,
        USUAL,
        DEAD_START,
        DEAD,
        REUSE_WAIT_START,
        REUSE_WAIT,
        MAX,
    }

    /// <summary>
    /// Gravity is turned off so the body does not fall under physics, and the collider stays off
    /// until USUAL_START so nothing can be hit while appearing.
    /// </summary>
    protected void Awake() {
        rigidbody2D.isKinematic = false;
        rigidbody2D.gravityScale = 0;
        collider2D.enabled = false;
        setupMySpriteRenderer();
    }

    public virtual void initSetting(InitInfo info) {
        mSpawnerPosition = info.Spawner.position;
        // Uniform scale from the spawn size; for example, size 1.5 gives (1.5, 1.5, 1.5), applied
        // at USUAL_START.
        mDefaultScale = Vector3.one * info.Param.Size;
        mMoveSpeed = info.Param.MoveSpeed;
        mAbility = info.Param.Ability;
        mBossObject = info.BossObject;
        mWavesObject = info.WavesObject;
        if (isObstacle()) {
            mLifeTime = info.GenericTime;
        }
        if (info.IsReuse) {
            onFlags(FlagsType.REUSE);
            mReuseTime = info.GenericTime;
        }
    }

    /// <summary>
    /// Keeps the sprite hidden until USUAL_START and enters the machine at BORN_START. The "Sprite"
    /// child found here is what scaling() pulses.
    /// </summary>
    protected void Start() {
        show(false);
        mAttack = EnemyManager.Instance.getEnemyAttack();
        mBornPosition = transform.position;
        mState = StateType.BORN_START;
        mSpriteObject = transform.FindChild("Sprite");
    }

    protected void Update() {
        switch(mState) {
            case StateType.BORN_START:
                updateBornStart();
                break;
            case StateType.BORN:
                updateBorn();
                break;
            case StateType.USUAL_START:
                updateUsualStart();
                break;
            case StateType.USUAL:
                updateUsual();
                break;
            case StateType.DEAD_START:
                updateDeadStart();
                break;
            case StateType.DEAD:
                updateDead();
                break;
            case StateType.REUSE_WAIT_START:
                updateReuseWaitStart();
                break;
            case StateType.REUSE_WAIT:
                updateReuseWait();
                break;
        }

        // Runs after the state step, so movement sees the clock as it was before this frame's
        // deltaTime is added.
        if(matchFlags(FlagsType.START_GLOBAL_TIME)) {
            movement();
            scaling();
            mGlobalElapsedTime += Time.deltaTime;
        }
    }

    protected virtual void updateBornStart() {
        show(false);
        offFlags(FlagsType.DEAD);
        mStartPosition = getBornPosition();
        mTargetPosition = mSpawnerPosition;
        if(!isObstacle()) {
            playBornSE();
        }
        mAppearParticles = makeAppearParticles();
        // The timer is seeded with the offset and then the offset is cleared, so a later rebirth
        // starts its born phase from zero.
        mElapsedTime = mElapsedTimeOffset;
        mElapsedTimeOffset = 0f;
        mState = StateType.BORN;
        mElapsedTime += Time.deltaTime;
    }

    protected virtual void updateBorn() {
        // The placement time from EnemyManager is the length of the born phase.
        var placementTime = EnemyManager.Instance.getPlacementTime();

        mElapsedTime += Time.deltaTime;
        if(placementTime <= mElapsedTime) {
            mState = StateType.USUAL_START;
            // The first time usual starts, the overshoot past the placement time is credited to
            // the global clock. For example, placement 1.0 and elapsed 1.03 give 0.03, so movement
            // starts in step.
            if(!matchFlags(FlagsType.START_GLOBAL_TIME)) {
                mGlobalElapsedTime += mElapsedTime - placementTime;
            }
            mElapsedTime += Time.deltaTime;
        } else {
            // Obstacles appear in place at the target, and their particles stay centred on them.
            if(isObstacle()) {
                transform.position = mTargetPosition;
                if(mAppearParticles) {
                    mAppearParticles.transform.localPosition = Vector3.zero;
                }
            } else if(!matchFlags(FlagsType.REBORN)) {
                // Ease-out on a quarter sine wave: halfway through placement time, sin(π/4) ≈
                // 0.707 of the distance is covered.
                var rate = Mathf.Sin((Mathf.PI * 0.5f) * (mElapsedTime / placementTime));
                transform.position = Vector3.Lerp(mStartPosition, mTargetPosition, rate);
            } else {
                // A reborn enemy stays where it is; instead its appear particles travel from the
                // start position to it.
                if(mAppearParticles == null) {
                    return;
                }
                var rate = Mathf.Sin((Mathf.PI * 0.5f) * (mElapsedTime / placementTime));
                mAppearParticles.transform.position = Vector3.Lerp(
                        mStartPosition, transform.position, rate);
            }
        }
    }

    protected virtual void updateUsualStart() {
        show(true);
        this.collider2D.enabled = true;
        mLife = mBaseLife;
        // A reborn enemy keeps its current position; a new one snaps to the target in case the
        // eased movement stopped short.
        transform.position = matchFlags(FlagsType.REBORN) ? transform.position : mTargetPosition;
        if(isObstacle()) {
            playBornSE();
        }
        transform.localScale = mDefaultScale;
        // From here on, Update calls movement and scaling every frame.
        onFlags(FlagsType.START_GLOBAL_TIME);
        mState = StateType.USUAL;

        mElapsedTime += Time.deltaTime;
    }

    protected virtual void updateUsual() {
        mElapsedTime += Time.deltaTime;
        // Because mElapsedTime carries over from born, an obstacle's lifetime counts from the
        // start of its born phase, offset included.
        if(isObstacle() && 0f < mLifeTime && mLifeTime <= mElapsedTime) {
            mState = StateType.DEAD_START;
        } else if(transform.position.y < mDeadLine) {
            safeKill(DeathCauseType.OVER_DEAD_LINE);
        }
    }

    protected virtual void updateDeadStart() {
        // An already dead enemy is only killed, so its score and death effects count once.
        if(matchFlags(FlagsType.DEAD)) {
            kill();
        } else {
            // Score is given only for bubble hits and boss kills; soap hits, safe kills and the
            // dead line give none.
            if(mDeathCause == DeathCauseType.HIT_BUBBLE || mDeathCause == DeathCauseType.BOSS_KILL) {
                Game.Instance.activeScene.GetComponent<GameScene>().addScore(getScore());
            }
            show(false);
            onFlags(FlagsType.DEAD);
            collider2D.enabled = false;
            // Leaving through the dead line is silent, with no particles or sound.
            if(mDeathCause != DeathCauseType.OVER_DEAD_LINE) {
                makeDeathParticle();
                playDeathSE();
            }
            // Zeroed so that DEAD measures the dead time from here.
            mElapsedTime = 0f;
            mState = StateType.DEAD;
        }
    }

    protected virtual void updateDead() {
        var deadTime = EnemyManager.Instance.getDeadTime();

        // After the dead time, a reusable enemy waits to be reborn; any other enemy is destroyed.
        if(deadTime <= mElapsedTime) {
            if(matchFlags(FlagsType.REUSE)) {
                mState = StateType.REUSE_WAIT_START;
            } else {
                kill();
            }
        } else {
            mElapsedTime += Time.deltaTime;
        }
    }

    protected virtual void updateReuseWaitStart() {
        mElapsedTime = 0f;
        mState = StateType.REUSE_WAIT;
    }

    protected virtual void updateReuseWait() {
        if(mReuseTime <= mElapsedTime) {
            // REBORN makes the next born phase keep the enemy in place. updateBornStart clears
            // DEAD and shows nothing until USUAL_START.
            onFlags(FlagsType.REBORN);
            mState = StateType.BORN_START;
        } else {
            mElapsedTime += Time.deltaTime;
        }
    }

    protected virtual void movement() {
    }

    protected virtual void scaling() {
        if(isObstacle()) {
            return;
        }
        // abs(sin(2t)) repeats every π/2 ≈ 1.57 s, so the sprite pulses between scale 1 and 1.2 at
        // that period; obstacles do not pulse.
        var rate = Mathf.Abs(Mathf.Sin(mGlobalElapsedTime * 2f));
        mSpriteObject.localScale = Vector3.Lerp(new Vector3(1.0f, 1.0f, 1.0f),
                                                new Vector3(1.2f, 1.2f, 1.2f), rate);
    }

    public bool isObstacle() {
        return mAbility != AbilityType.ENEMY;
    }

    /// <summary>
    /// Returns true only on the hit that brings life to zero or below; for example, life 1 and
    /// damage 1 give 0 and true. It returns false for obstacles, during the result screen and for
    /// enemies already dead.
    /// </summary>
    public bool addDamage(int damage, bool isEnemyHitSoap = false) {
        if(mAbility != AbilityType.ENEMY) {
            return false;
        }

        if(Game.Instance.activeScene.gameObject.GetComponent<GameScene>().stateType
                == StateBase.StateType.GAME_RESULT) {
            return false;
        }

        if(matchFlags(FlagsType.DEAD)) {
            return false;
        }

        mLife -= damage;
        if(mLife <= 0) {
            mDeathCause = isEnemyHitSoap ? DeathCauseType.HIT_SOAP : DeathCauseType.HIT_BUBBLE;
            mState = StateType.DEAD_START;
            return true;
        }
        return false;
    }

    public int getLife() {
        return mLife;
    }

    public int getAttack() {
        return mAttack;
    }

    public int score { get { return getScore(); } }

    public GameObject getBossObject() {
        return mBossObject;
    }

    public GameObject getWavesObject() {
        return mWavesObject;
    }

    public AbilityType getAbility() {
        return mAbility;
    }

    public bool isDead() {
        return matchFlags(FlagsType.DEAD);
    }

    /// <summary>
    /// Clearing REUSE makes the enemy be destroyed after its dead time instead of waiting to be
    /// reborn.
    /// </summary>
    public void safeKill(DeathCauseType deathCause = DeathCauseType.SAFE_KILL) {
        mDeathCause = deathCause;
        offFlags(FlagsType.REUSE);
        mState = StateType.DEAD_START;
    }

    /// <summary>
    /// Appear particles are children of the enemy so they follow it, and they are destroyed after 3
    /// s for obstacles or 5 s otherwise.
    /// </summary>
    protected virtual GameObject makeAppearParticles() {
        var particleName = isObstacle() ? "callevan/Prefabs/Particle/WallAppearPT" : "callevan/Prefabs/Particle/EnemyAppearPT";
        var deleteTime = isObstacle() ? 3.0f : 5.0f;

        var obj = Scene.makeGameObject(particleName, gameObject);
        obj.transform.localPosition = Vector3.zero;
        Destroy(obj, deleteTime);
        return obj;
    }

    protected virtual GameObject makeDeathParticle() {
        var particleName = isObstacle() ? "callevan/Prefabs/Particle/WallDeathPT" : "callevan/Prefabs/Particle/EnemyDeathPT";
        var deleteTime = isObstacle() ? 3.0f : 5.0f;
        // Death particles are parented to the EnemyManager object and placed at the enemy, so they
        // outlive the enemy's own destruction.
        var obj = Scene.makeGameObject(
                          particleName,
                          EnemyManager.Instance.gameObject);
        obj.transform.position = transform.position;
        Destroy(obj, deleteTime);
        return obj;
    }

    protected float getGlobalElapsedTime() {
        return mGlobalElapsedTime;
    }

    /// <summary>
    /// Unregisters the enemy from EnemyManager before destroying its object and setting NONE, so
    /// Update dispatches nothing if it runs again before destruction.
    /// </summary>
    protected void kill() {
        EnemyManager.Instance.deleteEnemy(this);
        mState = StateType.NONE;
        Destroy(this.gameObject);
    }

    protected void onFlags(FlagsType type) {
        mFlags |= (int)type;
    }

    protected void offFlags(FlagsType type) {
        mFlags &= ~(int)type;
    }

    /// <summary>
    /// True only when every bit of the given flag is set.
    /// </summary>
    protected bool matchFlags(FlagsType type) {
        return (mFlags & (int)type) == (int)type;
    }

    protected void resetFlags() {
        mFlags = 0;
    }

    protected void show(bool isShow) {
        // Does nothing when no sprite renderer was found in Awake.
        if(mEnemySpriteRenderer) {
            mEnemySpriteRenderer.enabled = isShow;
        }
    }

    protected virtual void playBornSE() {
        // Silent while the game scene shows its result.
        if(Game.Instance.activeScene.gameObject.GetComponent<GameScene>().stateType
                == StateBase.StateType.GAME_RESULT) {
            return;
        }
        var se = isObstacle() ? "fx_smoke_my_a_01" : "fx_other_enemy_appear_my_a_01";
        SoundManager.instance.sound.PlayByOrder(se, transform.position);
    }

    protected virtual void playDeathSE() {
        if(Game.Instance.activeScene.gameObject.GetComponent<GameScene>().stateType
                == StateBase.StateType.GAME_RESULT) {
            return;
        }
        var se = string.Empty;
        switch(mDeathCause) {
            case DeathCauseType.HIT_SOAP:
                se = "damage_s_my_b_01";
                break;
            case DeathCauseType.HIT_BUBBLE:
                se = "death_enemy_my_a_01";
                break;
            default:
                se = "death_enemy_my_a_01";
                break;
        }
        // Obstacles always use the smoke sound, whatever the death cause.
        se = isObstacle() ? "fx_smoke_my_a_01" : se;
        SoundManager.instance.sound.PlayByOrder(se, transform.position);
    }

    protected Vector3 getBornPosition() {
        // An enemy spawned by a boss emerges from the boss's current position instead of its own
        // birth point.
        return mBossObject == null ? mBornPosition : mBossObject.transform.position;
    }

    private void setupMySpriteRenderer() {
        var obj = transform.FindChild("Sprite").gameObject;
        if(obj != null) {
            mEnemySpriteRenderer = obj.GetComponent<SpriteRenderer>();
        } else {
            Debug.LogError("Missing 'Sprite Object' from child");
        }
    }

    private int getScore() {
        // Obstacles are worth nothing; EnemyManager tells boss-spawned enemies apart by whether a
        // boss object was set.
        if(isObstacle()) {
            return 0;
        }
        var isBoss = mBossObject != null;
        return EnemyManager.Instance.getScore(isBoss);
    }
}
} // namespace callevan
