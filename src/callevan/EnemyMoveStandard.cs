/*
 * Moves an enemy in a straight line at an angle from straight down, bouncing off the left and
 * right walls. Each frame its position is recomputed from the target position: y from the global
 * clock, x from a separate side timer that wraps after a full round trip. Any x beyond a wall at
 * the screen half-width plus the collider size is mirrored back inside.
 */
using UnityEngine;

namespace callevan {
public class EnemyMoveStandard : EnemyBase {
    private Vector3 mBaseVelocity = Vector3.zero;
    private float mAngle;
    private float mRadius;
    private float mSideMoveTimer;
    private float mSideMoveTime;
    private float mLastGlobalElapsedTime;

    public EnemyMoveStandard() {
    }

    public override void initSetting(EnemyBase.InitInfo info) {
        base.initSetting(info);
        mAngle = info.Param.Angle;
        mBaseVelocity = getCalcVelocity();

        if(!isObstacle()) {
            // The collider size widens each wall, so the body fully leaves the screen edge before
            // turning.
            mRadius = GetComponent<CircleCollider2D>().radius;
        } else {
            mRadius = GetComponent<BoxCollider2D>().size.x;
        }

        // Time to cross from one wall to the other; divides by the size of the x velocity, so a
        // zero angle gives an infinite value.
        mSideMoveTime = (Game.Instance.ScreenScale.x + mRadius) * 2 / Mathf.Abs(mBaseVelocity.x);
    }

    protected override void movement() {
        var screen = Game.Instance.ScreenScale;
        var baseTargetPosition = mTargetPosition;
        // The side timer advances by the global clock's change since the last frame.
        mSideMoveTimer += getGlobalElapsedTime() - mLastGlobalElapsedTime;
        mLastGlobalElapsedTime = getGlobalElapsedTime();
        baseTargetPosition += new Vector3(mSideMoveTimer * mBaseVelocity.x, getGlobalElapsedTime() * mBaseVelocity.y, 0f);
        // Repeats the mirroring until x is inside. For example, half-width 5, radius 0.5 and x = 6
        // give a wall at 5.5 and a new x of 5.
        while(baseTargetPosition.x < -screen.x - mRadius || screen.x + mRadius < baseTargetPosition.x) {
            if(baseTargetPosition.x < -screen.x - mRadius) {
                baseTargetPosition = new Vector3(-(baseTargetPosition.x + screen.x + mRadius) - screen.x - mRadius, baseTargetPosition.y, baseTargetPosition.z);
            }
            if(screen.x + mRadius < baseTargetPosition.x) {
                baseTargetPosition = new Vector3(-(baseTargetPosition.x - screen.x - mRadius) + screen.x + mRadius, baseTargetPosition.y, baseTargetPosition.z);
            }
        }
        // Two crossings are one round trip, so subtracting that span keeps the timer small without
        // moving the mirrored x.
        if(mSideMoveTimer >= mSideMoveTime * 2) {
            mSideMoveTimer -= mSideMoveTime * 2;
        }
        transform.position = baseTargetPosition;
    }

    private Vector3 getCalcVelocity() {
        // Rotating down by mAngle degrees about z: 0 goes straight down and 90 points right,
        // scaled by the base move speed.
        var velocity = Quaternion.AngleAxis(mAngle, Vector3.forward) * Vector3.down;
        velocity *= mMoveSpeed;

        return velocity;
    }
}
} // namespace callevan
