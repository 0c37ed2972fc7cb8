/*
 * Runs the result window. Start reads the game score, works out a life-based bonus and the total,
 * and records a local ranking; it hides the total and medal. Each frame after an initial wait,
 * updateBubble spawns a bubble and asks the soap to count its life down. The public scoreCountUp
 * raises the shown bonus in step with that count. checkEndCountUp finishes once the count reaches
 * the starting life and a hold timer runs out. endCountUp reveals the total, medal, high-score
 * text and popups, drains the soap and fires the appear trigger.
 */
using UnityEngine;

namespace callevan
{
public class GameResultScreen : MonoBehaviour
{
	/// <summary>
	/// Seconds before bubbles start, and seconds the full count is held before the window finishes.
	/// </summary>
	const float COUNT_UP_WAIT_TIME = 1.3f;//1.3
	const float END_COUNT_UP_TIME = 0.6f;//0.6
	const int BONUS_SCORE_RATE = 500;

	Transform				mResultWindow = null ;
	TextMesh				mScoreTextMesh ;
	TextMesh 				mBonusTextMesh;
	TextMesh				mTotalScoreTextMesh ;
	SpriteRenderer			mTotalScoreStringSprite ;
	SpriteRenderer			mMedalSprite ;
	GameObject				mTwitterIcon ;
	int 					mEnemyScore;
	int 					mBonusScoreCount;
	int 					mBonusScore;
	int 					mFinalScore;
	float 					mCountStartLife;
	float 					mEndCountUpTimer;
	float 					mCountUpWaitTimer;
	bool					mIsHighScore ;
	bool 					mIsEndCountUp;

	Soap					mSoap = null ;

	public int finalScore { get { return mFinalScore; } }

	void Start()
	{

		mEndCountUpTimer = END_COUNT_UP_TIME;

		mEnemyScore = SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene>().enemyScore;

		mResultWindow = transform.FindChild("Result_window") ;
		mScoreTextMesh = mResultWindow.FindChild("Score").GetComponent<TextMesh>() ;
		mScoreTextMesh.text = mEnemyScore.ToString().PadLeft(SingletonMonoBehaviour<Game>.Instance.buildSettings.ScoreDigit,'0') ;

		// The bonus is lifePercent times 500, so 40 percent gives 20000.
		mBonusScore = FindObjectOfType<Soap>().lifePercent * BONUS_SCORE_RATE;
		mBonusScoreCount = 0;

		mBonusTextMesh = mResultWindow.FindChild("BonusScore").GetComponent<TextMesh>();
		mBonusTextMesh.text = mBonusScoreCount.ToString().PadLeft(SingletonMonoBehaviour<Game>.Instance.buildSettings.ScoreDigit,'0') ;
		mResultWindow.FindChild( "HighScoreText" ).gameObject.SetActive ( false ) ;

		// The total is fixed here. The count-up only animates the bonus text, and endCountUp
		// writes the exact bonus at the end.
		mFinalScore = mBonusScore + mEnemyScore;
		mTotalScoreTextMesh = mResultWindow.FindChild("TotalScore").GetComponent<TextMesh>() ;
		mTotalScoreTextMesh.text = mFinalScore.ToString().PadLeft(SingletonMonoBehaviour<Game>.Instance.buildSettings.ScoreDigit,'0');

		// ハイスコア記録
		int localScore = SingletonMonoBehaviour<SaveDataManager>.Instance.getLocalScore( SingletonMonoBehaviour<StageManager>.Instance.level, 0 );
		// A tie with the stored score does not count as a new high score.
		mIsHighScore = localScore < mFinalScore;

		// The same level-1 check later gates the high-score text, its popup and the icon in
		// endCountUp.
		if(SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel() == 1)
		{
			//レベルが清潔以下は記録しない
			SingletonMonoBehaviour<SaveDataManager>.Instance.addLocalRanking( "DefName", SingletonMonoBehaviour<StageManager>.Instance.level, mFinalScore ) ;
		}

		mTotalScoreStringSprite = mResultWindow.FindChild("Text_TotalScore").GetComponent<SpriteRenderer>() ;
		mMedalSprite = mResultWindow.FindChild("Medal").GetComponent<SpriteRenderer>() ;
		// These stay hidden until endCountUp turns them on.
		mTotalScoreStringSprite.renderer.enabled = false ;
		mTotalScoreTextMesh.renderer.enabled = false ;
		mMedalSprite.renderer.enabled = false ;

		int level = SingletonMonoBehaviour<StageManager>.Instance.level ;
		mMedalSprite.sprite = SingletonMonoBehaviour<StageManager>.Instance.getHighScoreMedalSprite( level, mFinalScore ) ;
		mTotalScoreTextMesh.color = SingletonMonoBehaviour<StageManager>.Instance.getResultHighScoreTextColor( level, mFinalScore ) ;

		mIsEndCountUp = false;

		mSoap = FindObjectOfType<Soap>();
		mSoap.changeSrotingLayerForResult();

		mCountUpWaitTimer = COUNT_UP_WAIT_TIME;

		// The soap's life at this moment becomes the count-up baseline that scoreCountUp and
		// checkEndCountUp divide by.
		startCountUp(mSoap.life);

		mTwitterIcon = mResultWindow.FindChild("callevan_Twitter").gameObject;
		mTwitterIcon.SetActive(false);
	}


	void Update()
	{
		updateBubble();
		checkEndCountUp();
	}

	void startCountUp(float currentSoapLife)
	{
		mCountStartLife = currentSoapLife;
		mBonusScoreCount = 0;
	}
	
	public void scoreCountUp()
	{
		if (mIsEndCountUp) return;

		mBonusScoreCount++;
		// The shown bonus is count divided by starting life times the bonus. With a starting life
		// of 50 and a bonus of 20000, the tenth call shows 4000.
		float rate = (float)mBonusScoreCount / mCountStartLife;
		int score = (int)(rate * mBonusScore);

		mBonusTextMesh.text = score.ToString().PadLeft(SingletonMonoBehaviour<Game>.Instance.buildSettings.ScoreDigit, '0');

		// The loop sound starts only when it isn't already playing, so repeated calls don't stack
		// it.
		if (!callevan.Sound.Controller.IsPlaying("ui_telop_result_score_count_my_a_01_lp"))
		{
			callevan.Sound.Controller.PlayByOrder("ui_telop_result_score_count_my_a_01_lp");
		}
	}

	void checkEndCountUp()
	{
		float rate = (float)mBonusScoreCount / mCountStartLife;

		if (rate >= 1)
		{
			mEndCountUpTimer -= Time.deltaTime;
		}

		// && binds before ||, so this waits while the initial timer runs. After that it also waits
		// while the hold timer runs, but only if the starting life was positive. A starting life
		// of 0 ends the count as soon as the wait is over.
		if ((mEndCountUpTimer > 0) && (mCountStartLife > 0) || mCountUpWaitTimer > 0) return;

		endCountUp();
	}

	public void forceEndCountUp()
	{
		endCountUp();
	}

	public bool isEndCountUp()
	{
		return mIsEndCountUp;
	}

	void endCountUp()
	{
		// This guard means forceEndCountUp and checkEndCountUp can both reach here while the work
		// runs once.
		if (mIsEndCountUp) return;
		mIsEndCountUp = true;

		mResultWindow.GetComponent<CircleCollider2D>().enabled = false;
		mTotalScoreTextMesh.renderer.enabled = true;
		mTotalScoreStringSprite.renderer.enabled = true;

		// Popups appear only when the result scene is not a game over.
		if( ! FindObjectOfType<GameResultScene>().isGameOver )
		{
			submit.PopupWindow.Instance.DisplayPopupWindow();
		}

		// ランクインで変更
		if(SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel() == 1)
		{
			mResultWindow.FindChild( "HighScoreText" ).gameObject.SetActive( mIsHighScore ) ;

			if( mIsHighScore )
			{
				callevan.Sound.Controller.PlayByOrder("ui_telop_result_newrecord_my_f_01");

				if( ! FindObjectOfType<GameResultScene>().isGameOver )
				{
					submit.PopupWindow.Instance.DisplayPopupWindowHighScore();
				}
			}
		}

		mMedalSprite.renderer.enabled = true;

		// Passes the soap's whole remaining life to addDamage in a single call.
		mSoap.addDamage(mSoap.life);
		// Writes the exact bonus, which covers a count-up cut short by forceEndCountUp.
		mBonusTextMesh.text = mBonusScore.ToString().PadLeft(SingletonMonoBehaviour<Game>.Instance.buildSettings.ScoreDigit, '0');
		GetComponent<Animator>().SetTrigger("appear");

		callevan.Sound.Controller.PlayByOrder("ui_telop_result_score_my_f_01");
		callevan.Sound.Controller.PlayByOrder("ui_telop_result_score_my_g_01");
		if(SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel() == 1)
		{
			mTwitterIcon.SetActive(true);
		}
	}

	void updateBubble()
	{
		// True only on the frame the wait timer crosses from positive to zero or below, so this
		// sound plays once.
		bool isTimerStart = 0 < mCountUpWaitTimer && mCountUpWaitTimer - Time.deltaTime <= 0;
		if(isTimerStart)
		{
			callevan.Sound.Controller.PlayByOrder("ui_telop_result_score_my_f_01");
		}

		mCountUpWaitTimer -= Time.deltaTime;
		if(0 < mCountUpWaitTimer) {
			return;
		}

		// An empty soap stops the loop sound and spawns no bubble. This check comes before the
		// end-of-count guard.
		if(0 >= mSoap.life) {
			callevan.Sound.Controller.StopByOrder("ui_telop_result_score_count_my_a_01_lp", 0);
			return;
		}

		if (mIsEndCountUp) return;
		
		const float ROW_OFFSET = 0.5f;
		const float COL_OFFSET = 1.7f;

		// Being negative, it makes Random.Range return 0 to 1.7 units below the text.
		const float MIN_Y_OFFSET = -1.7f;

		// バブルの発生
		var bubbleObj = Scene.makeGameObject("callevan/Prefabs/UI/ResultBubble", this.gameObject );

		// カウントテキスト付近から出す：SOAPオブジェのSortingLayerで描画優先順位が決まるのでここのy値はSOAPのy値にしておく
		Vector3 origin = new Vector3( Random.Range( -ROW_OFFSET, ROW_OFFSET ), mSoap.transform.position.y, 0 );
		// The bubble's point near the bonus text is shifted right 0–1.7 and down 0–1.7 units.
		Vector3 textBubblePosition = mBonusTextMesh.transform.position;
		textBubblePosition.x += Random.Range(0f, COL_OFFSET);
		textBubblePosition.y += Random.Range(0f,MIN_Y_OFFSET);

		bubbleObj.GetComponent<ResultBubble>().init(textBubblePosition, origin);
		mSoap.lifeCountDownForResultAnimation();
	}

}
}
