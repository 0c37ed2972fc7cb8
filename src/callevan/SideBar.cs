using UnityEngine;

namespace callevan {
	/// <summary>
	/// Scrolls this renderer's shared material texture vertically in a loop while holding a fixed
	/// horizontal offset.
	/// </summary>
	public class SideBar : MonoBehaviour {

		const float mSpeed = 0.1f;
		const float mOffsetX = -0.62f;
		
		void Update()
		{
			// Wraps to 0..1, so the pattern repeats every 10 seconds. Because sharedMaterial is
			// changed, every object using that material scrolls too.
			float scrollY = Mathf.Repeat( Time.time * mSpeed, 1.0f );
			Vector2 offset = new Vector2( mOffsetX, scrollY);
			renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
		}
	}
}
