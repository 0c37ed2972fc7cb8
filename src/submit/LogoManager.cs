/*
 * Shows two logo sprites in turn on one SpriteRenderer and then hands an already started scene
 * load to SceneManager. Start begins loading nextSceneName with activation held, so loading runs
 * behind the logos. Update runs a state machine in which mIsChangeState marks the first frame of
 * each state for setup, and a GameTimer paces each display and fade. A mouse press at any point
 * requests the scene change early.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace submit
{
public class LogoManager : MonoBehaviour {

    private enum STATE
    {
        FENNEFEN_LOGO_WAIT,
        FENNEFEN_FADE_OUT,
        WAIT,
        TUKUREN_LOGO_WAIT,
        TUKUREN_FADE_OUT,
    }

    public Sprite fennefenSprite;
    public Sprite tukurenSprite;

    public float dispTime = 1.0f;

    public float fadeoutTime = 0.5f;

    private STATE mState         = STATE.FENNEFEN_LOGO_WAIT;
    private STATE mPreState;
    /// <summary>
    /// Starting true makes the first state run its setup, since mState and mPreState both begin at
    /// the enum's first value.
    /// </summary>
    private bool mIsChangeState = true;

    private GameTimer timer;

    private SpriteRenderer mSR;

    public string nextSceneName = "submit_Launchar_tate";

    private bool mIsChangeScene = false;
    private AsyncOperation mAsync;

	// Use this for initialization
    void Start()
    {
        mSR = GetComponent<SpriteRenderer>();
        mAsync = Application.LoadLevelAsync(nextSceneName);
        mAsync.allowSceneActivation = false;
        Application.targetFrameRate = 60;

        submit.PopupWindow.AddLaunchCount();
    }

	// Update is called once per frame
    void Update()
    {
        if (mState != mPreState)
        {
            mPreState = mState;
            mIsChangeState = true;
        }
        

        switch (mState)
        {
            case STATE.FENNEFEN_LOGO_WAIT:
                if (mIsChangeState)
                {
                    mSR.sprite = fennefenSprite;
                    mSR.color = AlphaChange(mSR.color, 1.0f);

                    timer = new GameTimer(dispTime);
                }
                if (timer.Update())
                {
                    mState = STATE.FENNEFEN_FADE_OUT;
                }

                break;
            case STATE.FENNEFEN_FADE_OUT:

                if (mIsChangeState)
                {
                    timer = new GameTimer(fadeoutTime);

                }
                timer.Update();
                mSR.color = AlphaChange(mSR.color, timer.timeInverseRate);
                if (timer.IsTimeUp())
                {
                    mState = STATE.WAIT;
                }
                break;
            case STATE.WAIT:
                if (mIsChangeState)
                {
                    mSR.sprite = tukurenSprite;
                    // fadeoutTime also sets how long the second sprite takes to fade in. With
                    // dispTime 1 and fadeoutTime 0.5, the sequence reaches TUKUREN_FADE_OUT after
                    // 3 s.
                    timer = new GameTimer(fadeoutTime);
                }
                timer.Update();
                mSR.color = AlphaChange(mSR.color, timer.timeRate);

                if (timer.IsTimeUp())
                {
                    mState = STATE.TUKUREN_LOGO_WAIT;
                }
                break;
            case STATE.TUKUREN_LOGO_WAIT:
                if (mIsChangeState)
                {
                    mSR.color = AlphaChange(mSR.color, 1.0f);
                    timer = new GameTimer(dispTime);
                }
                if (timer.Update())
                {
                    mState = STATE.TUKUREN_FADE_OUT;
                }

                break;
            case STATE.TUKUREN_FADE_OUT:

                if (mIsChangeState)
                {
                    if (!mIsChangeScene)
                    {
                        // SceneManager resolves to submit.SceneManager, because types in the
                        // enclosing namespace take precedence over the using directive for
                        // UnityEngine.SceneManagement.
                        SceneManager.SceneChange(mAsync);
                        mIsChangeScene = true;
                    }

                }


                break;

        }
        mIsChangeState = false;

        // This path doesn't set mIsChangeScene, so a held button calls SceneChange each frame;
        // Fade ignores calls unless it is in NONE.
        if (Input.GetMouseButton(0))
        {

            if (!mIsChangeScene)
            {
                SceneManager.SceneChange(mAsync);
            }
        }

	}

    /// <summary>
    /// Color is a struct, so the changed copy is returned and the caller must assign it back.
    /// </summary>
    Color AlphaChange(Color color, float alpha, float maxAlpha = 1.0f)
    {
        Color resultColor = color;

        resultColor.a = alpha * maxAlpha;

        return resultColor;
    }
}
}
