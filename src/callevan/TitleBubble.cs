/*
 * Plays a touch animation and sound when the title bubble is clicked.
 */
using UnityEngine;

namespace callevan {
	public class TitleBubble : MonoBehaviour {
		
		void OnMouseDown()
		{
			// Animation再生
			GetComponent<Animator>().Play("TitleTouched", -1, 0f);
			
			// SE再生
			IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_touch_bubble_my_a_01");
			
			// One of the three extra sounds is added only when none of them is already playing, so
			// they never overlap each other.
			if (!IMonoSingleton<SoundManager>.instance.sound.IsPlaying("fx_water_touch_bubble_my_a_02") &&
			    !IMonoSingleton<SoundManager>.instance.sound.IsPlaying("fx_water_touch_bubble_my_a_03") &&
			    !IMonoSingleton<SoundManager>.instance.sound.IsPlaying("fx_water_touch_bubble_my_a_04")) {
				
				Debug.Log("hoge");
				int randMax = 3;
				// Random.Range with integers excludes the upper bound, so the result is 0, 1 or 2,
				// one for each case.
				int rand = Random.Range(0, randMax);
				switch (rand) {
				case 0:
					IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_touch_bubble_my_a_02");
					break;
				case 1:
					IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_touch_bubble_my_a_03");
					break;
				case 2:
					IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_touch_bubble_my_a_04");
					break;
				}
			}
		}
	}
}
