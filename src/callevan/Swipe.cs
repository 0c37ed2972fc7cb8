using UnityEngine;

namespace callevan {
	/// <summary>
	/// Turns a horizontal mouse drag over this collider into at most one press of the left or right
	/// page button.
	/// </summary>
	public class Swipe : MonoBehaviour {

		/// <summary>
		/// Holds the drag start in world x; endSwipe resets it to infinity.
		/// </summary>
		private float mTouchPosX = Mathf.Infinity;

		public GameObject RightSwipeButton; 
		public GameObject LeftSwipeButton; 

		const float mStageChangeSwipeSpeed = 14.0f;
		private float mSwipeLength;
		private float mSwipeTimer;

		public void startSwipe()
		{
			mTouchPosX = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z)).x;
			mSwipeLength = 0.0f;
			mSwipeTimer = Time.time;
		}
		public void whileSwipe()
		{
			float nowTouchPosX = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z)).x;
			mSwipeLength = nowTouchPosX - mTouchPosX;
		}
		public void endSwipe()
		{
			mTouchPosX = Mathf.Infinity;
			// One step is half of the collider's world width, and a leftward drag gives a positive
			// count. For example, with a 4-unit collider, a drag of -3.2 gives -1.6, which rounds
			// to -2, so the count is 2.
			int swipeNum = -Mathf.RoundToInt( mSwipeLength / ( 0.5f * transform.lossyScale.x * GetComponent<BoxCollider2D>().size.x) );
			// A short but fast flick still counts as one step. For example, -0.7 units in 0.04 s
			// is 17.5 units per second, which is at least 14, so the count becomes 1.
			if(swipeNum == 0 && Mathf.Abs( mSwipeLength / (Time.time - mSwipeTimer) ) >= mStageChangeSwipeSpeed) { swipeNum += mSwipeLength < 0 ? 1 : -1; }
			// Only the sign matters: one press is made however many steps were dragged.
			if(swipeNum > 0 && LeftSwipeButton != null && LeftSwipeButton.GetComponent<TitleButtons>() != null) { LeftSwipeButton.GetComponent<TitleButtons>().pushed(); }
			if(swipeNum < 0 && RightSwipeButton != null && RightSwipeButton.GetComponent<TitleButtons>() != null) { RightSwipeButton.GetComponent<TitleButtons>().pushed(); }
		}

		void OnMouseDown()
		{
			startSwipe();
		}

		void OnMouseDrag()
		{
			whileSwipe();
		}

		void OnMouseUp()
		{
			endSwipe();
		}
	}
}
