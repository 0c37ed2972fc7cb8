/*
 * Bobs an enemy up and down around its spawner position, with an amplitude of 0.5 times its own x
 * scale.
 */
using UnityEngine;

namespace callevan {
public class EnemyGuardian : EnemyBase {
    private const float BASE_MOVEMENT = 0.5f;
    public EnemyGuardian() {
    }

    public override void initSetting(EnemyBase.InitInfo info) {
        base.initSetting(info);
        // For example, x scale 2 gives an amplitude of 1 unit.
        mMoveSpeed = BASE_MOVEMENT * transform.localScale.x;
    }

    protected override void movement() {
        // The offset -A·sin(2t) ranges over ±A around the spawner, with a period of π seconds.
        transform.position = mSpawnerPosition + new Vector3(0f, -mMoveSpeed * Mathf.Sin(getGlobalElapsedTime() * 2f), 0f);
    }
}
} // namespace callevan
