/*
 * Pause state that wraps the state it interrupted. Enter opens a PauseScene child. Each Exe pauses
 * any of four named tracks still playing and records their names; on the first Exe it also pauses
 * stasis bubble sounds. Retry rebuilds the game objects and restarts the current stage, and stage
 * select goes back to the title. Once Pauser reports no pause, the state replays the recorded
 * tracks, removes the pause screen and returns the old state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace callevan
{
    public class StatePause : StateBase
    {

        PauseScene mPauseScene;
        StateBase mOldState;
        /// <summary>
        /// Guards the one-time stasis sound pause; it is never reset within this instance.
        /// </summary>
        bool mIsPausedStaySound = false;

        /// <summary>
        /// Names of the tracks this state paused, replayed in recorded order on resume.
        /// </summary>
        private List<string> mLastPlayBGM = new List<string>();

        public StatePause(StateBase oldState)
        {
            mStateType = StateType.PAUSE;
            mOldState = oldState;
        }

        protected override void Enter()
        {

            mPauseScene = Game.Instance.activeScene.createChildScene<PauseScene>("PauseScene").GetComponent<PauseScene>();
            mLastPlayBGM.Clear();

        }

        public override StateBase Exe()
        {

            // These checks run on every Exe, not only on the first.
            checkSoundPause("m01_stage_soap_intro_loop_sus");

            checkSoundPause("m02_boss_soap_intro_loop_sus");

            checkSoundPause("ui_telop_window_warning_my_a_01");

            checkSoundPause("voice_other_boss_my_a_01");

            if (!mIsPausedStaySound)
            {
                checkPauseStasis();
                mIsPausedStaySound = true;
            }

            if (mPauseScene.isPushRetry)
            {
                Pauser.Resume();
                if (mLastPlayBGM != null)
                {
                    SoundManager.instance.sound.Play("m01_stage_soap_intro_loop_sus");
                }
                // The level is read before teardown and set again afterwards, so the same stage
                // restarts.
                int stage = StageManager.Instance.level;
                // Clearing the old state means it is never returned to after a retry.
                mOldState = null;
                destryObjects();
                StageManager.Instance.destroyAllObjects();
                StageManager.Instance.setLevel(stage);
                // Stop then PlayByOrder restarts the stage music from the beginning.
                SoundManager.instance.sound.Stop("m01_stage_soap_intro_loop_sus");
                SoundManager.instance.sound.PlayByOrder("m01_stage_soap_intro_loop_sus", Vector3.zero);
                return changeNextState(new StateBattleStart());
            }
            if (mPauseScene.isPushStageSelect)
            {
                destryObjects();
                // The map dirt is reset before returning to the title.
                GameObject.FindObjectOfType<Map>().changeDirty(Map.DirtyType.GET_RESET);
                return changeNextState(new StateTitle(true));
            }

            // When play was resumed elsewhere through Pauser, each recorded track resumes before
            // control goes back.
            if (!Pauser.isPause())
            {
                foreach (string str in mLastPlayBGM)
                {
                    SoundManager.instance.sound.Play(str);
                }
                checkPauseStasis();
                // Removes the pause screen before the old state takes over again.
                Exit();
                return mOldState;
            }
            return this;
        }

        protected override void Exit()
        {
            Debug.Log("resumeGame");
            GameObject.Destroy(GameObject.FindObjectOfType<PauseScene>().gameObject);
        }

        /// <summary>
        /// Clears the active GameScene's singleton children, main GUI and game-scene objects, then
        /// builds fresh game-scene objects.
        /// </summary>
        void destryObjects()
        {
            Game.Instance.activeScene.GetComponent<GameScene>().destroySingltonChildren();
            Game.Instance.activeScene.GetComponent<GameScene>().killMainGameGui();
            Game.Instance.activeScene.GetComponent<GameScene>().killGameSceneObjects();
            Game.Instance.activeScene.GetComponent<GameScene>().makeGameSceneObjects();
        }

        private void checkPauseStasis()
        {
            BubbleStasis[] mBubbleStasis = GameObject.FindObjectsOfType<BubbleStasis>();
            foreach (var mSingleBubbleStatsis in mBubbleStasis)
            {
                mSingleBubbleStatsis.pauseStasisSound();
            }
        }

        /// <summary>
        /// Only tracks reported as playing are recorded, so resuming never starts a track that was
        /// silent.
        /// </summary>
        private void checkSoundPause(string bgmName)
        {
            if (SoundManager.instance.sound.IsPlaying(bgmName))
            {
                mLastPlayBGM.Add(bgmName);
                SoundManager.instance.sound.Pause(bgmName);
            }
        }
    }

}
