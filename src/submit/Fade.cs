/*
 * Drives a full-screen colour fade around a scene load. A change request stores an AsyncOperation
 * with activation held and enters FADE_IN, where the image alpha rises from 0 to 1 over fadeTime
 * and loadingObj appears past the halfway point. When the screen is fully covered and the load has
 * reached 0.9 progress, objects outside this fade's scene are destroyed and the new scene may
 * activate. FADE_OUT then lowers the alpha after the load is done, and returning to NONE destroys
 * the fade root.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace submit
{
public class Fade : MonoBehaviour {

    public enum STATE
    {
        NONE,
        FADE_IN,
        LOAD_WAIT,
        FADE_OUT,
    }

    private STATE mState;
    private STATE mPreState;
    // 黒画面の初期色
    public Color fadeColor = Color.black;

    // フェードアウトに掛かる秒数
    public float fadeTime = 0.5f;

    private Color mColor;
    private GameTimer mFadeTimer;

    private AsyncOperation mAsync = null;
    private Image mImage;

    public GameObject loadingObj;

    void Start()
    {
        // Keeping the parent across loads is what lets the overlay survive the switch and lets
        // DestroyAll tell it apart from old-scene objects.
        DontDestroyOnLoad(gameObject.transform.parent.gameObject);
        mFadeTimer = new GameTimer(fadeTime);

        mColor = fadeColor;
        mColor.a = 0.0f;

        mImage = GetComponentInChildren<Image>();
        loadingObj.SetActive(false);
    }

    void Update()
    {

        if (mState != mPreState)
        {
            mPreState = mState;
        }

        switch (mState)
        {
            // NONE is also the initial state, so the root destroys itself in its first Update
            // unless a change request arrived before it; SceneManager issues one right after
            // creating it.
            case STATE.NONE:
                Destroy(gameObject.transform.parent.gameObject);
                break;
            case STATE.FADE_IN:
                mFadeTimer.Update();


                mColor.a = Mathf.Lerp(0.0f, 1.0f, mFadeTimer.timeRate);
                mImage.color = mColor;

                
                // With fadeTime 0.5, timeRate passes 0.5 after 0.25 s, so the loading object shows
                // for the second half of the fade-in.
                if (mFadeTimer.timeRate > 0.5f)
                {
                    if (!loadingObj.activeSelf)
                    {
                        loadingObj.SetActive(true);
                    }
                }

                    //  シーンのロード状況を確認
                if (mFadeTimer.IsTimeUp() && mAsync.progress >= 0.9f)
                    {
                        //  古いシーンを削除
                        DestroyAll();
                        // Unity stops a held load at progress 0.9, so this branch runs once the
                        // screen is fully covered and the load is waiting only for activation.
                        System.GC.Collect();
                        mState = STATE.FADE_OUT;
                        mFadeTimer.Reset();
                        // シーンの有効化
                        mAsync.allowSceneActivation = true;
                    
                }



                break;

            case STATE.FADE_OUT:
                if (mAsync.isDone == true)
                {
                    mFadeTimer.Update();
                    
                    loadingObj.SetActive(false);

                    mColor.a = Mathf.Lerp(1.0f, 0.0f, mFadeTimer.timeRate);
                    mImage.color = mColor;
                    if (mFadeTimer.IsTimeUp())
                    {
                        mState = STATE.NONE;
                        mFadeTimer.Reset();
                    }
                }
                break;
        }
	}

    public void ChangeFadeScene(string sceneName)
    {
        if (mState == STATE.NONE)
        {
            mAsync = Application.LoadLevelAsync(sceneName);
            mAsync.allowSceneActivation = false;
        
            mState = STATE.FADE_IN;
        }
    }

    public void ChangeFadeScene(AsyncOperation asyncOperation)
    {
        if (mState == STATE.NONE)
        {
            mAsync = asyncOperation;
            
            mState = STATE.FADE_IN;
        }
    }


    IEnumerator LoadAsync(string nextScene)
    {
        mAsync = Application.LoadLevelAsync(nextScene);

        // シーンの有効化
        mAsync.allowSceneActivation = false;

        while (mAsync.progress < 0.9f)
        {
            Debug.Log("mAsync.isDone");

            yield return new WaitForEndOfFrame();
        }

        yield return mAsync;
    }

    void DestroyAll()
    {
        //  シーンの古い Inagameオブジェクト全部消す
        GameObject[] objects = FindObjectsOfType<GameObject>();

        for (var i = 0; i < objects.Length; i++)
        {
            // Objects kept across scene loads, this fade and its children among them, survive.
            if (objects[i].scene != gameObject.scene)
            {
                Destroy(objects[i]);
            }
        }
    }

    public float getRate()
    {
        if (mFadeTimer == null)
        {
            return 0.0f;
        }
        return mFadeTimer.timeRate;
    }

    public STATE getState()
    {
        return mState;
    }

    public void playStartSE()
    {
        
    }
}
}
