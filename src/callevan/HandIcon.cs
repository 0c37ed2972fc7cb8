/*
 * Hand icon fixed to a bubble. setParent snaps it to the bubble's origin. setAnime fires the
 * matching trigger on the first child's animator, which it looks up on first use. IDLE records the
 * type but fires no trigger.
 */
using UnityEngine;

namespace callevan
{
public class HandIcon : MonoBehaviour {
	
	public enum HandIconType{
		FLICK,
		MOVE,
		IDLE,
	}
	
	public void setParent(Bubble bubble){
		mParentBubble  = bubble;
		transform.SetParent(bubble.transform);
		transform.localPosition = Vector3.zero;
	}
	
	public void setAnime( HandIconType handIconType ){
		
		if( mAnimator == null ){
			mAnimator = transform.GetChild(0).gameObject.GetComponent<Animator>();
		}
		
		mHandIconType = handIconType;
		
		switch( mHandIconType ){
		case HandIconType.MOVE:
			mAnimator.SetTrigger("move");
			break;
		case HandIconType.FLICK:
			mAnimator.SetTrigger("flick");
			break;
		default:
			break;	
		}
		
	}
	
	public Bubble getParentBubble(){
		return mParentBubble;
	}
	
	Animator mAnimator;
	Bubble mParentBubble; 
	HandIconType mHandIconType = HandIconType.IDLE;
}
}
