/*
 * Moves an enemy around an ellipse centred on the spawner position while that centre sinks at a
 * separate vertical speed. The born phase ends at the ellipse's bottom point, which matches angle
 * 3π/2 at global time zero.
 */
using UnityEngine;

namespace callevan {
public class EnemyMoveCircle : EnemyBase {
    private Vector3 mCircleScale = Vector3.zero;
    private float mVerticalMoveSpeed;

    public EnemyMoveCircle() {
    }

    public override void initSetting(EnemyBase.InitInfo info) {
        base.initSetting(info);
        mCircleScale = info.Param.Scale;
        mVerticalMoveSpeed = info.Param.OtherMoveSpeed;
    }

    protected override void updateBornStart() {
        base.updateBornStart();

        // The bottom of the ellipse, where movement() places the enemy at time zero, so usual
        // starts without a jump.
        mTargetPosition = mSpawnerPosition + new Vector3(0f, -mCircleScale.y, 0f);
    }

    protected override void movement() {
        // mMoveSpeed acts as an angular speed in radians per second.
        var angle = (Mathf.PI * 3.0f / 2.0f) + getGlobalElapsedTime() * mMoveSpeed;

        var x = Mathf.Cos(angle) * mCircleScale.x;
        var y = Mathf.Sin(angle) * mCircleScale.y;
        var offset = new Vector3(x, y, 0f);
        transform.position = mSpawnerPosition + offset;
        // The centre drifts down every frame, so the orbit spirals downward.
        mSpawnerPosition.y -= mVerticalMoveSpeed * Time.deltaTime;
    }
}
} // namespace callevan
