/*
 * On init, applies the base level data, plays an explosion sound and spawns the particle prefab
 * chosen by Type as a sibling, removed after 3 seconds for HUGE and 1 second otherwise. Update
 * then runs the base lifetime countdown.
 */
using UnityEngine;

namespace callevan
{
  public class BubbleExplode : BubbleAbilityBase
  {
    public enum ExplodeType
    {
      NORMAL,
      MULTI,
      HUGE,
    }
    
    public ExplodeType Type;

    public override void init(int level)
    {
      base.init(level);

      IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("impact_explosion_s_bubble_my_a_01");

      GameObject explosionPrefab = null;
      switch (Type)
      {
        case ExplodeType.NORMAL:
          explosionPrefab = (Resources.Load("callevan/Prefabs/Particle/BubbleExplosionPT")) as GameObject;
          break;

        case ExplodeType.MULTI:
          explosionPrefab = (Resources.Load("callevan/Prefabs/Particle/BubbleMultiExplosionPT")) as GameObject;
          break;

        case ExplodeType.HUGE:
          explosionPrefab = (Resources.Load("callevan/Prefabs/Particle/BubbleHugeExplosionPT")) as GameObject;
          break;
      }

      GameObject obj = Instantiate(explosionPrefab, transform.position, explosionPrefab.transform.rotation) as GameObject;
      // Parented to this object's parent, so the particles are not destroyed together with this
      // object.
      obj.transform.parent = transform.parent;
      if (Type == ExplodeType.HUGE)
        Destroy(obj, 3f);
      else
        Destroy(obj, 1f);
    }

    void Update()
    {
      updateTimer();
    }
  }
}
