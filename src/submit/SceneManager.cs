/*
 * Routes scene changes through a single Fade, found by its clone name or instantiated from
 * Resources, and returns it so callers can poll its state and rate.
 */
using UnityEngine;

namespace submit
{
public static class SceneManager
{
    private static Fade mFade = null;

    static public Fade SceneChange(string sceneName)
    {
        checkObject();
           
        mFade.ChangeFadeScene(sceneName);
        return mFade;
    }

    static public Fade SceneChange(AsyncOperation asyncOperation)
    {
        checkObject();
        mFade.ChangeFadeScene(asyncOperation);
        return mFade;
    }

    static void checkObject()
    {
        // A destroyed Fade compares equal to null under Unity's overloaded ==, so after a fade
        // ends and destroys its root the next call finds or creates a new one.
        if (mFade == null)
        {
            GameObject fadeObj = GameObject.Find("SUB_Fade(Clone)");
            if (fadeObj == null)
            {
                fadeObj = Object.Instantiate(Resources.Load("submit/Prefabs/SUB_Fade")) as GameObject;
            }
            mFade = fadeObj.GetComponentInChildren<Fade>();
        }
    }
}
}
