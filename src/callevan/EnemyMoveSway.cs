/*
 * Moves an enemy down at a steady speed while it swings left and right around its target x as a
 * sine of the global clock.
 */
using UnityEngine;

namespace callevan {
public class EnemyMoveSway : EnemyBase {
    private float mSwingRate;
    private float mHorizontalMoveSpeed;

    public EnemyMoveSway() {
    }

    public override void initSetting(EnemyBase.InitInfo info) {
        base.initSetting(info);
        mSwingRate = info.Param.SwingRate;
        mHorizontalMoveSpeed = info.Param.OtherMoveSpeed;
    }

    protected override void movement() {
        var pos = transform.position;
        // The swing amplitude is SwingRate times ScreenScale.x; for example, 0.5 on 5 gives 2.5
        // units each side.
        pos.x = mTargetPosition.x + Game.Instance.ScreenScale.x * mSwingRate * Mathf.Sin(getGlobalElapsedTime() * mHorizontalMoveSpeed);
        pos.y = -mMoveSpeed * getGlobalElapsedTime() + mTargetPosition.y;
        transform.position = pos;
    }
}
} // namespace callevan
