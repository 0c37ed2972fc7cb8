/*
 * Applies Speed once, at Start, as the playback speed of every particle system on this object and
 * its children.
 */
using UnityEngine;

namespace callevan
{
	public class SetParticleSpeed : MonoBehaviour {

		public float Speed = 1f;

		// Use this for initialization
		void Start () {

			var Particles = GetComponentsInChildren<ParticleSystem>();

			for( int i=0; i<Particles.Length; ++i )
			{
				Particles[i].playbackSpeed = Speed;
			}
		}
	}
}
