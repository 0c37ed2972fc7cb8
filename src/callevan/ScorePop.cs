/*
 * Animates a score number that grows in, then rises and fades until it is destroyed. Each setScore
 * call chooses a text color from a table of color runs and makes the next appearance a little
 * larger, so the counters carry over between calls on the same object.
 */
using UnityEngine;

namespace callevan {
	public class ScorePop : MonoBehaviour {

		private enum State : byte {
			STAY,
			RISE
		}
		private State mState;
		
		/// <summary>
		/// Index into the color table; it only ever moves forward.
		/// </summary>
		private sbyte mCurrentColor = 0;
		/// <summary>
		/// Counts setScore calls within the current color run.
		/// </summary>
		private sbyte mColorCounter = 0;
		
		/// <summary>
		/// Counts every setScore call; it sets how much larger than default this popup grows.
		/// </summary>
		private short mSizeCounter = 0;
		
		public float					mRiseSpeed;
		public float					mAppearTime;
		public float					mSizeIncreaseRate;
		
		public float					mScaleTime;
		
		private float					mTimer;
		private float					mScaleTimer;
		
		private TextMesh				mTextMesh;
		
		private float					mTargetScale;
		private Vector3					mDefaultScale;
		
		// Use this for initialization
		void Start()
		{
			mTimer = 0;
			
			mTextMesh = GetComponent<TextMesh>();
			
			mDefaultScale = transform.localScale;
			// Starts at zero size, and Update grows it toward its default scale.
			transform.localScale = Vector3.zero;
			GetComponent<MeshRenderer>().enabled = true;
		}
		
		// Update is called once per frame
		void Update()
		{	
			mScaleTimer += Time.deltaTime;
			// The scale factor rises with elapsed time and is capped at 1 plus the target. For
			// example, with mSizeIncreaseRate 0.1 and a target of 0.2, the text stops at 1.2 times
			// its default scale.
			float rate = Mathf.Min( mScaleTimer / mScaleTime, 1.0f + mTargetScale );
			transform.localScale = rate * mDefaultScale;
		
			if ( mState == State.RISE ) {
				mTimer += Time.deltaTime;
				
				Vector3 position = transform.position;
				position += new Vector3( 0.0f, mRiseSpeed * Time.deltaTime, 0.0f );
				transform.position = position;
			
				Color color		= mTextMesh.color;
				// Alpha falls from 1 to 0 over mAppearTime after startRise, which is also the
				// delay before Destroy.
				color.a			= 1.0f - Mathf.Min( mTimer / mAppearTime, 1.0f );
				mTextMesh.color = color;
			
			}
			
		}
		
		//入力値を登録する
		public void setScore( int score )
		{
			if ( mTextMesh == null ) {
				mTextMesh	= GetComponent<TextMesh>();
			}

			mTextMesh.text = " " + score.ToString();
			// Each table entry gives a color and how many calls it lasts.
			BubbleSettings.ScorePopClass.ColTable[] colorTable = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.ScorePopColor.Color;
			
			//色を更新する
			while ( mColorCounter >= colorTable[mCurrentColor].Num && mCurrentColor < colorTable.Length - 1 ) {
				mColorCounter -= (sbyte)colorTable[mCurrentColor].Num;
				mCurrentColor++;
			}
			
			mTextMesh.color = colorTable[mCurrentColor].Col;

			// Uses the count before the increment, so the first call has a target of 0.
			mTargetScale = mSizeCounter * mSizeIncreaseRate;
			
			mColorCounter++;
			mSizeCounter++;
		}
		
		public void startRise()
		{
			mState	= State.RISE;
			mTimer	= 0;
			
			Destroy( gameObject, mAppearTime );
		}
	}
}
