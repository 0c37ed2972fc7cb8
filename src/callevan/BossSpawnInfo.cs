/*
 * Scene marker for a boss spawn. It holds the boss type, score, life and a timed waypoint list,
 * and draws them as editor gizmos. OnDrawGizmos takes a colour from the type and draws a wire
 * sphere at the marker. For each listed type except DEFAULT it also draws the waypoint path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace callevan
{
public class BossSpawnInfo : MonoBehaviour
{
    /// <summary>
    /// Members carry explicit values spaced by ten, so a stored type keeps its number even if
    /// members are reordered.
    /// </summary>
    public enum BossType
    {
        DEFAULT = 0,
        POINTS = 10,
        SWINS01 = 20,
        SWINS02 = 30,
        TWINS_MINI01 = 40,
        TWINS_MINI02 = 50,
    }

    [Serializable]
    public class Params
    {
        [Header("ボスのタイプ")]
        public BossType Type;

        [Header("倒した際に加算されるスコア")]
        public int Score = 5000;

        [Header("ライフ")]
        public int Life = 100;

        [Header("◆点移動データ。Key=秒、Value=座標")]
        public List<KeyValueFloatVector3> Points = new List<KeyValueFloatVector3>();
    }

    public Params SpawnParams = new Params();

    #region Unity lifecycle

    void OnDrawGizmos()
    {
        Gizmos.color = this.getGizmosColor(this.SpawnParams.Type);

        Gizmos.DrawWireSphere(this.transform.position, 1.0f);

        switch (this.SpawnParams.Type) {
            case BossType.DEFAULT:
                break;
            case BossType.POINTS:
            case BossType.SWINS01:
            case BossType.SWINS02:
            case BossType.TWINS_MINI01:
            case BossType.TWINS_MINI02:
                this.drawGizmosOfPoints();
                break;
            default: break;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Some types share a colour: SWINS01 and TWINS_MINI01 are yellow, and SWINS02 and TWINS_MINI02
    /// are green.
    /// </summary>
    private Color getGizmosColor(BossType type)
    {
        switch (type) {
            case BossType.DEFAULT: { return Color.white; }
            case BossType.POINTS: { return Color.blue; }
            case BossType.SWINS01: { return Color.yellow; }
            case BossType.SWINS02: { return Color.green; }
            case BossType.TWINS_MINI01: { return Color.yellow; }
            case BossType.TWINS_MINI02: { return Color.green; }
            default: { return Color.white; }
        }
    }

    private void drawGizmosOfPoints()
    {
        // Each waypoint gets a small solid sphere and a line from the previous one. The first
        // segment starts at the marker's own position, so points A and B draw marker→A→B. An empty
        // list draws nothing here.
        for (int index = 0; index < this.SpawnParams.Points.Count; ++index) {
            Gizmos.DrawSphere(this.SpawnParams.Points[index].Value, 0.2f);

			Vector3 startPos  = 0 < index ? this.SpawnParams.Points[index - 1].Value : this.transform.position;
			Vector3 endPos    = this.SpawnParams.Points[index].Value;
            Gizmos.DrawLine(startPos, endPos);
        }
    }

    #endregion
}
}
