/*
 * Shows a damage number on a child text mesh and destroys its own object once that text's animator
 * has played its current state through once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace callevan
{
/// <summary>
/// ダメージ表記
/// </summary>
public class DamagePopUp : MonoBehaviour {

	private TextMesh mDamageText;
	private Animator mAnimator;

	public void init(int damageValue)
	{
		mDamageText = this.transform.GetChild (0).FindChild ("DamagePopUpText").GetComponent< TextMesh >();
		
		//.値を代入
		mDamageText.text = damageValue.ToString();
		
		mAnimator = mDamageText.GetComponent<Animator> ();
	}

	private void Update ()
	{
		if (this.isEndAnimation ())
		{
			//.終了次第、破棄
			Destroy (this.gameObject);
		}
	}

	bool isEndAnimation()
	{
		// Layer 0's normalizedTime reaches 1.0 at the end of the state's first full pass.
		return mAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1.0f;
	}
}
}
