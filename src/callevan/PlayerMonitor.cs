/*
 * Routes the touches of finger 0 each frame to three things: bubble flicks through BubbleManager,
 * rubbing the soap found by a 2D raycast on the Soap layer, and skipping the result count-up. Each
 * path reads the current state from the active GameScene.
 */
using UnityEngine;

namespace callevan
{
	public class PlayerMonitor : MonoBehaviour {
		/// <summary>
		/// Cached once for all instances, with 0 meaning not yet computed. If "Soap" were layer 8,
		/// the mask would be 1 &lt;&lt; 8 = 256.
		/// </summary>
		private static int mSoapLayerMask = 0;

		// Use this for initialization
		void Start () {
			if (mSoapLayerMask == 0) {
				mSoapLayerMask = 1 << LayerMask.NameToLayer ("Soap");
			}
		}
	
		// Update is called once per frame
		void Update () {
			updateBubbleFlick ();
			updateRubSoap ();
			updateResultSkip ();
		}
		private void updateBubbleFlick ()
		{
			// Assumes the active scene has a GameScene; unlike updateResultSkip, this path has no
			// null check.
			StateBase.StateType stateType = SingletonMonoBehaviour<Game>.Instance.activeScene.gameObject.GetComponent<GameScene> ().stateType;
			// Flick input is ignored while the boss warning plays.
			if (stateType == StateBase.StateType.WARNING) {
				return ;
			}
			

			if (InputManager.Instance.isTouchStart (0)) {
				BubbleManager.Instance.screenTapStartCheck ();
			}
			if (InputManager.Instance.isTouchEnd (0)) {
				BubbleManager.Instance.screenDragEndCheck ();
			}
			if (InputManager.Instance.isTouch (0)) {
				BubbleManager.Instance.screenDraggingCheck ();
			}
		}
		private Soap mLastTouchedTower = null;
		private void updateRubSoap ()
		{
			// When the finger lifts, the last soap touched is told the touch has ended; the
			// reference is cleared, so the next touch starts a new rub.
			if (!InputManager.Instance.isTouch (0)) {
				if (mLastTouchedTower != null) {
					mLastTouchedTower.endTouch ();
				}
				mLastTouchedTower = null;
				return;
			}
			//当たった対象を探す
			Ray ray = Camera.main.ScreenPointToRay (InputManager.Instance.getPos () );
			// The ray is tested over 100 world units from the camera.
			float distance = 100f;
			RaycastHit2D hit = Physics2D.GetRayIntersection (ray, distance, mSoapLayerMask);
			//当たった人がいない
			if (hit.transform == null) {
				// The finger is still down but off the soap. The last soap drops its dragging
				// particle and is forgotten, so touching the soap again starts a new touch.
				if (mLastTouchedTower != null) {
					mLastTouchedTower.throwAwayScrubDraggingParticle ();
				}
				mLastTouchedTower = null;
				return;
			}
			//一応石鹸が当たらない事を考慮しておく
			Soap checkHitCharacter = hit.transform.GetComponent<Soap>();
			// A hit on a non-Soap object leaves the current rub unchanged.
			if (checkHitCharacter == null) {
				return;
			}
			//最初に触ったキャラクターならば
			if (mLastTouchedTower == null) {
				// The first hit calls startTouch and later hits call whileTouch. whileTouch goes
				// to whichever soap the ray hits this frame, not necessarily the one stored.
				mLastTouchedTower = checkHitCharacter;
				checkHitCharacter.startTouch (InputManager.Instance.getPos ());
			} else {
				checkHitCharacter.whileTouch (InputManager.Instance.getPos ());
			}
		}

		private void updateResultSkip()
		{
			GameScene gameScene = SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene> ();
			
			//ゲームシーンでなければ×
			if (gameScene == null) {
				return ;
			}
			
			//リザルト中じゃなければ×
			if (gameScene.stateType != StateBase.StateType.GAME_RESULT) {
				return ;
			}
			
			// Releasing the finger during the result ends the score count-up at once. This expects
			// a GameResultScreen to exist.
			if (InputManager.Instance.isTouchEnd (0)) {
				GameObject.FindObjectOfType<GameResultScreen> ().forceEndCountUp ();
			}   

		}
	}
}
