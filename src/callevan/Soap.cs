/*
 * Models the player's soap: a life pool that scrubbing turns into bubbles, with the soap sprite
 * scaled to the remaining life and the HP shown on the main game GUI. Touch input calls
 * startTouch, whileTouch and endTouch in that order. whileTouch adds up finger travel, asks
 * BubbleManager for a bubble each time the travel passes the configured distance, charges life for
 * it and plays a scrub sound. Life moves from USUAL to DANGER when it hits 0 and to DEAD on the
 * next damage; Update forces that last step once no bubbles remain. Level 10 swaps sprites, and
 * level 4 shrinks the soap gradually with particle effects.
 */
using UnityEngine;
namespace callevan {
public class Soap : MonoBehaviour
{
    public Sprite Lv10SoapSprite;
    public Sprite Lv10SoapDishSprite;
    public float Lv4GetMinishSpeed;

//state

	int mSoapSizeMaxLife;

    int mLife = 100;
	bool mIsTouched = false;

	int mMaxLife;

    int mBubblePopConsumeLife = 1;
    float mBubblePopSlideDistance = 120.0f;
	float mScratchedDistance = 0.0f;
	Vector3 mLastTouchedPos = Vector3.zero;
	SpriteRenderer mSoapSprit = null;
	int mSoapSpriteId;
	Vector3 mDefaultSpriteScale;

    public enum SoapLifeType {
        USUAL,
        DANGER,
        DEAD
    };
   	SoapLifeType mLifeType = SoapLifeType.USUAL;

	//泡を作る音を鳴らす為のインターバル
	float mscrubSeTimer = 0f;
	float mscrubSeInterval;
	/// <summary>
	/// Holds the index of the last scrub sound, so consecutive sounds differ.
	/// </summary>
	float mscrubPreSeId = 0f;
	float mscrubSeDistanceThreshold;

	string[] mScrubSeNames = new string[]{
		"foley_prop_scrub_soap_my_a_01",
		"foley_prop_scrub_soap_my_a_02",
		"foley_prop_scrub_soap_my_a_03"
	};

    /// <summary>
    /// Static, so the layer lookup in Start happens once for all instances.
    /// </summary>
    private static int mEnemyLayer = -1;

	GameObject mscrubDraggingParticle = null;

    public int lifePercent
    {
        get
        {
            // Example: life 30 of 120 gives 25; the int cast truncates toward zero.
            return (int)((float)mLife / (float)mMaxLife * 100);
        }
    }
    public int life
	{
		get	{ return mLife; }
	}
	bool mIsGod = false;
    public bool IsGod
    {
        get { return mIsGod; }
    }
    public void switchGod()
    {
        mIsGod = !mIsGod;
    }
	// Use this for initialization
	void Start ()
    {
		mLifeType = SoapLifeType.USUAL;

		// mSoapSizeMaxLife is the divisor for the sprite scale and starts equal to max life; level
		// 4 replaces it with 100 further down.
		mSoapSizeMaxLife = mMaxLife = SingletonMonoBehaviour<StageManager>.Instance.getPlayerLife();
		mBubblePopSlideDistance = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.Soap.BubblePopSlideDistance;
		mBubblePopConsumeLife = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.Soap.BubblePopConsumeLife;

        mSoapSprit = this.transform.FindChild("SoapPosition").FindChild("Soap1").GetComponent<SpriteRenderer>();
        mSoapSprit.GetComponent<Animator>().SetTrigger("SoapIn");
		mDefaultSpriteScale = mSoapSprit.transform.localScale;


		mscrubSeInterval = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.Soap.scrubSeInterval;
		mscrubSeDistanceThreshold = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.Soap.scrubSeDistanceThreshold;
		// Starting the timer at the full interval delays the first scrub sound by one interval.
		mscrubSeTimer = mscrubSeInterval;
		mscrubPreSeId = 0;

		//こすりエフェクト読み込み
		mscrubDraggingParticle = Scene.makeGameObject("callevan/Prefabs/Particle/ScrubPT",this.gameObject);
		//最初はみえないとこへ
		throwAwayScrubDraggingParticle();

        if(mEnemyLayer < 0)
	    {
            mEnemyLayer = LayerMask.NameToLayer("Enemy");
	    }

	    // reset must come after mMaxLife is set, so life starts full.
	    reset();
		updateHpGui();

        mIsGod = false;

        if (SingletonMonoBehaviour<StageManager>.Instance.level == 10) {
            this.transform.FindChild("SoapPosition").FindChild("Soap1").GetComponent<SpriteRenderer>().sprite = Lv10SoapSprite;
            Transform soapDish = this.transform.FindChild("SoapPosition").FindChild("SoapDish");
            soapDish.GetComponent<SpriteRenderer>().sprite = Lv10SoapDishSprite;
            for (int idx = 0; idx < soapDish.childCount; ++idx) {
                soapDish.GetChild(idx).gameObject.SetActive(false);
            }
        }

        if (SingletonMonoBehaviour<StageManager>.Instance.level == 4)
        {
            mSoapSizeMaxLife = 100; //Lv4仕様
            mLv4GetMinished = false;
            Transform soapPosition = this.transform.FindChild("SoapPosition").FindChild("Soap1");
            // The array has one slot per child, but only children named PTPoint get a particle;
            // the other slots stay null and Update skips them.
            mLv4Effects = new GameObject[soapPosition.childCount];
            for (int idx = 0; idx < soapPosition.childCount; ++idx) {
				{
                    if (soapPosition.GetChild(idx).name != "PTPoint") continue;
					var p = mLv4Effects[idx] = Scene.makeGameObject("callevan/Prefabs/Particle/ScrubPT", soapPosition.GetChild(idx).gameObject);
					p.transform.position = soapPosition.GetChild(idx).position;
				}
            }
        }
        else
        {
            mLv4GetMinished = true;
        }

	}

	// Update is called once per frame
	void Update ()
	{

		mscrubSeTimer -= Time.deltaTime;
		//ライフが尽きて泡が残っていない時はゲームオーバーにする
		if(mLifeType == SoapLifeType.DANGER &&
			SingletonMonoBehaviour<BubbleManager>.Instance.bubbleLists.Count == 0)
		{
			//ボスバトルの場合
			if(Game.Instance.activeScene.GetComponent<GameScene>().stateType == StateBase.StateType.BOSS_BATTLE)
			{
				// In a boss battle, death also waits until the ability bubble list is empty; in a
				// normal battle an empty bubble list is enough.
				if(SingletonMonoBehaviour<BubbleManager>.Instance.bubbleAbilityList.Count == 0)
				{
					// int.MaxValue reaches the DANGER branch of addDamage, which sets DEAD.
					addDamage(int.MaxValue);
				}
			}
			if(Game.Instance.activeScene.GetComponent<GameScene>().stateType == StateBase.StateType.BATTLE)
			{
				addDamage(int.MaxValue);
			}

		}

        if (mLv4GetMinished == false && SingletonMonoBehaviour<StageManager>.Instance.level == 4)
        {
            // On level 4 the sprite shrinks at Lv4GetMinishSpeed per second toward the default
            // scale times life/100 instead of snapping. Once it gets there, the particles stop
            // emitting, are destroyed a second later, and this block no longer runs.
            float min_size = mDefaultSpriteScale.x * mLife / mSoapSizeMaxLife;
            if (mSoapSprit.transform.localScale.x > min_size)
            {
                min_size = Mathf.Max(
                    mSoapSprit.transform.localScale.x
                        - (Lv4GetMinishSpeed * Time.deltaTime),
                    min_size
                );
                mSoapSprit.transform.localScale = new Vector3(min_size, min_size, min_size);
            }
            else
            {
                mLv4GetMinished = true;
                for (int idx = 0; idx < mLv4Effects.Length; ++idx) {
                    if (mLv4Effects[idx] == null)
                        continue; //普通のスポンジのパーティクル入っていないのもあるかも
                    mLv4Effects[idx].GetComponent<ParticleSystem>().enableEmission = false;
                    GameObject.Destroy(mLv4Effects[idx], 1f);
                }
            }
        }

    }

	void updateHpGui()
	{
		mLife = Mathf.Clamp(mLife,0,mMaxLife);


		// Scale follows life over mSoapSizeMaxLife; for example, life 50 of 100 halves the default
		// scale.
		mSoapSprit.transform.localScale = mDefaultSpriteScale*((float)mLife/(float)(mSoapSizeMaxLife));



		//GUIの更新
		MainGameGui gui = Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui;
		if(gui != null)
		{
			gui.setPlayerLife(mLife);
		}
	}

	//泥によるダメージ
	public void addDamage(int damage)
	{
        // God mode blocks all damage, including the int.MaxValue kills from Update and suicide.
        if (mIsGod)
            return;

		if(damage <= 0)
		{
			return;
		}

		//死んでたら早期リターン
		if(mLifeType == SoapLifeType.DEAD)
		{
			return;
		}

		//DANGERS状態の場合
		if(mLifeType == SoapLifeType.DANGER)
		{
			//GUI非表示
			MainGameGui gui = Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui;
			// A hit while in DANGER does not reduce life again; it hides the life GUI and marks
			// the soap DEAD.
			if(gui != null)
			{
				gui.hidePlayerLife();
			}
			//ステート切り替え
			mLifeType = SoapLifeType.DEAD;
			return;
		}

		// mLife is kept at 0 or above, so subtracting even int.MaxValue stays in int range.
		mLife-=damage;
		if(mLife <= 0)
		{
			mLifeType = SoapLifeType.DANGER;
		}
		mLife = Mathf.Clamp(mLife,0,mMaxLife);
		updateHpGui();

	}
	//スポンジのドラッグ開始、開始点を記録
	public void startTouch(Vector2 touchPos)
	{
		mIsTouched = true;
		// The depth is the camera-to-soap distance on z, so the touch maps into the soap's plane.
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y,Mathf.Abs(Camera.main.transform.position.z-base.transform.position.z)));
		mLastTouchedPos = pos;
	}
	//スポンジを押している最中の処理
	public void whileTouch(Vector2 touchPos)
	{

        var state = Game.Instance.activeScene.gameObject.GetComponent<GameScene>().stateType;
        if (state != StateBase.StateType.BATTLE && state != StateBase.StateType.BOSS_BATTLE && state != StateBase.StateType.WARNING)
            return;

		//イベント中は作れない。
		if(SingletonMonoBehaviour<BubbleManager>.Instance.enableMakeBubble() == false || mLifeType != SoapLifeType.USUAL)
		{
			// The drag particle is hidden whenever bubbles cannot be made or the soap is no longer
			// USUAL.
			throwAwayScrubDraggingParticle();
			return;
		}

		//タッチでスポンジをなぞってる最中の座標を取得
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y,Mathf.Abs(Camera.main.transform.position.z-base.transform.position.z)));

		//現在追従させるエフェクトの座標にも指先座標を入れる。
		mscrubDraggingParticle.transform.position = pos;

		//前回の指座標と現在の指座標の距離を取得
		float scratchedDistanceStep = (pos - mLastTouchedPos).magnitude;
		mScratchedDistance += scratchedDistanceStep;


		if(mScratchedDistance >= mBubblePopSlideDistance)
		{
			// Subtracting instead of zeroing carries the remainder: with a distance of 120,
			// travelling 130 makes one bubble and keeps 10. At most one bubble is made per call.
			mScratchedDistance -= mBubblePopSlideDistance;
			Vector2 soapScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);
			// Bubbles appear at the finger's x and at the soap's screen y plus a configured
			// offset.
			Vector2 popPos = new Vector2(touchPos.x, soapScreenPos.y + SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleMng.BubblePopDeltaPosY);
			SingletonMonoBehaviour<BubbleManager>.Instance.makeBubble(popPos);


			addDamage(mBubblePopConsumeLife);
		}



		mLastTouchedPos = pos;


		//スポンジがこすられる音再生
		int touchId = 0;
		// The sound check uses the input manager's delta for touch 0, not the world-space step
		// above.
		Vector3 touchMoveVec = SingletonMonoBehaviour<InputManager>.Instance.getDeltaPos(touchId, 0);

		//インターバルを超え一定以上の移動があったら音を鳴らす
		if(mscrubSeTimer <0 && touchMoveVec.magnitude > mscrubSeDistanceThreshold )
		{
			mscrubSeTimer = mscrubSeInterval;

			int len = mScrubSeNames.Length;                         //タッチして泡を作っている音
            int curId = UnityEngine.Random.Range(0, len);
			// Redraws until the index differs from the previous one.
			while(mscrubPreSeId == curId)
				curId = UnityEngine.Random.Range(0, len);               //random second se

			//3つの泡を作っている音から前回と違う音を鳴らす
            IMonoSingleton<SoundManager>.instance.sound.PlayParallel(mScrubSeNames[curId], Vector3.zero);
			mscrubPreSeId = curId;
		}
	}

	public void endTouch()
	{
		mIsTouched = false;
		//エフェクトを追い出してみえないとこへ返す
		throwAwayScrubDraggingParticle();
	}


	//遠くは見えないとこへ返却
	public void throwAwayScrubDraggingParticle()
	{
		// Moves the particle to z = 2^31 instead of disabling it.
		mscrubDraggingParticle.transform.position = Vector3.forward*2147483648.0f;
	}

	void reset()
	{
		mIsTouched = false;
		mLife = mMaxLife;
		mScratchedDistance = 0;
	}

	public bool getIsTouched()
    {
		return mIsTouched;
	}
	public bool isLifeType(SoapLifeType type)
	{
		return mLifeType == type;
	}

	//自殺
	public void suicide()
	{
        addDamage(int.MaxValue);
	}


	//命のリストアをおこなう
	public void restore()
	{
		mLife = mMaxLife;
		mLife = Mathf.Clamp(mLife, 0, mMaxLife);

		mLifeType = SoapLifeType.USUAL;
		updateHpGui();
	}

	public void startGameOverAnimation()
    {
    }

	//ゲームオーバー時にソーティングレイヤーを変更する
	public void changeSrotingLayerForResult()
    {
		mSoapSprit.sortingLayerName = "Screen";
    }

	public void lifeCountDownForResultAnimation ()
	{
        // The decrement can reach below 0, but updateHpGui clamps it back.
        --mLife;
        updateHpGui();
	}


    //新規要望下記
    bool mLv4GetMinished = false;
    GameObject[] mLv4Effects;
}
}
