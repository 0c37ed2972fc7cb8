/*
 * Records the SpriteRenderer's starting alpha when the object starts, readable through
 * defaultAlpha.
 */
using UnityEngine;


namespace callevan{
public class Dirty : MonoBehaviour {

	private float mDefaultAlpha = 0.0f;
	public float defaultAlpha{
		get{
			return mDefaultAlpha;
		}
	}
	
	// Use this for initialization
	void Start () {
		mDefaultAlpha = GetComponent<SpriteRenderer>().color.a;
	}
}
}
