/*
 * Pauses the game through Pauser while FrameSkipManager reports a long frame and the current
 * GameScene state allows pausing, then resumes once frames are short again and no pause screen is
 * showing.
 */
using UnityEngine;


namespace callevan
{
    public class sub_FrameSkip : MonoBehaviour
    {

        bool isInFrameSkip;
        void Update()
        {

            if (submit.FrameSkipManager.Instance.isFrameSkip)
            {

                callevan.StateBase.StateType type = SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene>().stateType;

                if (!StateBase.isEnablePauseScene(type))
                {
                    return;
                }

                // The flag makes Pause run once per stretch of long frames instead of on every one
                // of them.
                if (!isInFrameSkip)
                {

                    isInFrameSkip = true;

                    /// とりあえずポーズにする
                    callevan.Pauser.Pause(false);


                }
            }
            else
            {
                if (isInFrameSkip)
                {
                    if (!callevan.Pauser.isShowPauseScreen())
                    {
                        isInFrameSkip = false;
                        callevan.Pauser.Resume();
                    }
                }
            }
        }
    }
}
