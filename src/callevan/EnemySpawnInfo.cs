/*
 * Scene marker for one enemy spawn, holding the enemy type and a parameter block it draws as
 * editor gizmos. OnDrawGizmos colours by type and draws a sphere when Ability is ENEMY and a cube
 * otherwise, both sized by Size. It then draws one of four movement previews chosen by type.
 * GUARDIAN and any type not listed in the switch get only the shape. The plural types reuse the
 * preview of their singular type.
 */
using UnityEngine;
using System;

namespace callevan
{
/// <summary>
/// 出現パターン
/// </summary>
public class EnemySpawnInfo : MonoBehaviour
{
    [Serializable]
    public class EnemyParams
    {
        /// <summary>
        /// Copies all eleven fields. Scale and Offset are Vector3 structs, so the copy shares no
        /// mutable data with the source.
        /// </summary>
        public EnemyParams Clone()
        {
            return new EnemyParams() {
                MoveSpeed       = this.MoveSpeed,
                OtherMoveSpeed  = this.OtherMoveSpeed,
                SwingRate       = this.SwingRate,
                Angle           = this.Angle,
                Size            = this.Size,
                Scale           = this.Scale,
                Interval        = this.Interval,
                Volume          = this.Volume,
                Ability         = this.Ability,
                Count           = this.Count,
                Offset          = this.Offset,
            };
        }

        public float MoveSpeed = 1f / 100f;
        public float OtherMoveSpeed;
        public float SwingRate;
        public float Angle;
        public float Size = 1f;
        public Vector3 Scale = Vector3.zero;
        public float Interval;
        public int Volume;
        public EnemyBase.AbilityType Ability;
        public int Count;
        public Vector3 Offset = Vector3.zero;

    }

    public EnemyManager.EnemyType EnemyType = EnemyManager.EnemyType.NONE;

    public EnemyParams SpawnParams = new EnemyParams();

    #region Unity lifecycle

    void OnDrawGizmos()
    {
        Gizmos.color = this.getGizmosColor(this.EnemyType);

        if (this.SpawnParams.Ability == EnemyBase.AbilityType.ENEMY) {
            // The radius is half of Size, so the sphere's diameter matches the cube edge that
            // other abilities get.
            Gizmos.DrawWireSphere(this.transform.position, 0.5f * this.SpawnParams.Size);
        } else {
            Gizmos.DrawWireCube(this.transform.position, Vector3.one * this.SpawnParams.Size);
        }

        switch (this.EnemyType) {
            case EnemyManager.EnemyType.STANDARD:   this.drawGizmosOfEnemyMoveStandard(); break;
            case EnemyManager.EnemyType.STANDARDS:  this.drawGizmosOfEnemyMoveStandard(); break;
            case EnemyManager.EnemyType.SWAY:       this.drawGizmosOfEnemyMoveSway(); break;
            case EnemyManager.EnemyType.SWAYS:      this.drawGizmosOfEnemyMoveSway(); break;
            case EnemyManager.EnemyType.CIRCLE:     this.drawGizmosOfEnemyMoveCircle(); break;
            case EnemyManager.EnemyType.CIRCLES:    this.drawGizmosOfEnemyMoveCircle(); break;
            case EnemyManager.EnemyType.SPLIT:      this.drawGizmosOfEnemyMoveSplit(); break;
            default: break;
        }
    }

    #endregion

    #region Private methods

    private Color getGizmosColor(EnemyManager.EnemyType type)
    {
        switch (type) {
            case EnemyManager.EnemyType.GUARDIAN    : { return Color.blue; }
            case EnemyManager.EnemyType.STANDARD    : { return Color.yellow; }
            case EnemyManager.EnemyType.STANDARDS   : { return Color.gray; }
            case EnemyManager.EnemyType.SWAY        : { return Color.green; }
            case EnemyManager.EnemyType.SWAYS       : { return Color.magenta; }
            case EnemyManager.EnemyType.CIRCLES     : { return Color.red; }
            case EnemyManager.EnemyType.CIRCLE      : { return Color.cyan; }
            case EnemyManager.EnemyType.SPLIT       : { return Color.black; }
            default: { return Color.white; }
        }
    }

    private void drawGizmosOfEnemyMoveStandard()
    {
        // Rotates a 10-unit downward vector by Angle degrees about z. Angle 0 draws straight down,
        // and Angle 90 turns it to point along +x.
        Vector3 heading = Quaternion.AngleAxis(this.SpawnParams.Angle, Vector3.forward) * 
            Vector3.down * 10;
        Gizmos.DrawLine(this.transform.position, this.transform.position + heading);
    }

    private void drawGizmosOfEnemyMoveSway()
    {
        // Viewport (1,1,1) maps to the top-right corner one unit in front of the camera. Its x
        // scales SwingRate, so a corner x of 4 with SwingRate 0.5 draws 2 units each side.
        Vector3     size = Camera.main.ViewportToWorldPoint(Vector3.one);
        var         swingRate = size.x * this.SpawnParams.SwingRate;

        Gizmos.DrawLine(this.transform.position, this.transform.position + new Vector3(swingRate, 0, 0));
        Gizmos.DrawLine(this.transform.position, this.transform.position - new Vector3(swingRate, 0, 0));
    }

    private void drawGizmosOfEnemyMoveCircle()
    {
        // Scale acts as half-extents, so the drawn box is twice Scale on each axis.
        Gizmos.DrawWireCube(this.transform.position, this.SpawnParams.Scale * 2);
    }

    /// <summary>
    /// The first box sits one Offset from the marker. Each of the Count−1 further boxes moves one
    /// more Offset and doubles Scale.x, and is drawn green. With Count 3 and Scale.x 1, the widths
    /// are 2, 4 and 8 at 1, 2 and 3 Offsets. A Count of 1 or less draws only the first box.
    /// </summary>
    private void drawGizmosOfEnemyMoveSplit()
    {
        Gizmos.DrawLine(this.transform.position, this.transform.position + this.SpawnParams.Offset);
        Gizmos.DrawWireCube(this.transform.position + this.SpawnParams.Offset, this.SpawnParams.Scale * 2);
        var scale = this.SpawnParams.Scale;
        var offset = this.SpawnParams.Offset;
        for (int index = 1; index < this.SpawnParams.Count; ++index) {
            offset += this.SpawnParams.Offset;
            scale.x *= 2;
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(this.transform.position + offset, scale * 2);
        }
    }

    #endregion
}
}
