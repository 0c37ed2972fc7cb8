/*
 * Animates one result bubble. init places it and aims it at a target, and Update moves it at a
 * constant speed. Once it rises above the target height it adds one step to the result score,
 * spawns a particle and destroys itself. init must be called after instantiation, or the velocity
 * stays zero.
 */
using UnityEngine;

namespace callevan
{
	public class ResultBubble : MonoBehaviour {
		private const float SPEED = 40f;//上昇スピード
		private const float SCALE_RATE = 0.7f;//スケール小さくする
		
		private Vector3 mTargetPos = Vector3.zero;
		private Vector3 mVelocity = Vector3.zero;

		private string[] mBubbleCountSeList = {
			"ui_telop_result_score_my_f_01",
			"ui_telop_result_score_my_f_02",
			"ui_telop_result_score_my_f_03",
			"ui_telop_result_score_my_f_04",
			"ui_telop_result_score_my_f_05"
		};

		public void init(Vector3 targetPos,Vector3 initPos)
		{
			this.transform.position = initPos;//Hierarchy で初期化されるので再度初期化
			mTargetPos = targetPos;
			// The speed is the same for any distance: from (0,0,0) to (0,80,0) the velocity is
			// (0,40,0), so the trip takes 2 s.
			mVelocity = (targetPos - initPos).normalized * SPEED;
			// This multiplies the current scale, so a second init would give 0.7 × 0.7 = 0.49.
			this.transform.localScale *= SCALE_RATE;

			// The int overload excludes the maximum, so r is 0 to 4.
			int r = Random.Range (0, mBubbleCountSeList.Length);
			SoundManager.instance.sound.PlayParallel( mBubbleCountSeList[r], Vector3.zero );
		}
		// Update is called once per frame
		void Update () {
			this.transform.position += mVelocity * Time.deltaTime;//目標へ移動

			// Only y is compared. A target at or below the start height completes on the first
			// Update.
			if (this.transform.position.y > mTargetPos.y) {
				GameObject.FindObjectOfType<GameResultScreen>().scoreCountUp();
				GameObject particleObj = Scene.makeGameObject( ResourcePath.PREFAB + "/Particle/ResultBubblePT" ,SingletonMonoBehaviour<Game>.Instance.activeScene.SceneObjects);
				particleObj.transform.position = this.transform.position;
				// The particle outlives the bubble by 3 s; the bubble goes at once.
				Destroy (particleObj.gameObject,3f);

				Destroy (this.gameObject);
			}
		}
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(this.transform.position,mTargetPos);
		}
	}
}
