/*
 * Shows the pause screen as a child scene and swaps its window for a help child scene on request.
 * openHelpScene and closeHelpScene only set flags, and the next updateScene acts on them, so the
 * swap always happens inside this scene's own Update. StatePause reads isPushRetry and
 * isPushStageSelect. Destroying the object resumes play through Pauser.
 */
using UnityEngine;

namespace callevan
{
    public class PauseScene : Scene
    {

        /// <summary>
        /// Kept so the window can be hidden while help is open, leaving the rest of the pause
        /// screen in place.
        /// </summary>
        GameObject mPauseWindow;

        private bool mOpenHelpScene = false;
        private bool mCloseHelpScene = false;

        public PauseScene()
        {
            isPushRetry = false;
            isPushStageSelect = false;
        }

        public bool isPushRetry { set; get; }
        public bool isPushStageSelect { set; get; }

        public void openHelpScene()
        {
            mOpenHelpScene = true;
        }

        public void closeHelpScene()
        {
            mCloseHelpScene = true;
        }

        protected override void awakeScene()
        {
            
        }

        protected override void startScene()
        {
            GameObject pause = Scene.makeGameObject("callevan/Prefabs/UI/PauseScreen", SceneObjects);
            mPauseWindow = pause.transform.FindChild("Pause_window").gameObject;
        }

        protected override void updateScene()
        {

            // Each flag is cleared after it is handled, so a request runs once.
            if (mOpenHelpScene)
            {
                createChildScene<TitleHelpScene>("TitleHelpScene");
                mPauseWindow.SetActive(false);
                mOpenHelpScene = false;
            }

            if (mCloseHelpScene)
            {
                // Removes the help scene made above; Destroy takes effect at the end of the frame.
                killChildScene();
                mPauseWindow.SetActive(true);
                mCloseHelpScene = false;
            }

        }

        /// <summary>
        /// Runs whenever this object is destroyed, including StatePause.Exit and a retry.
        /// </summary>
        private void OnDestroy()
        {
            Pauser.Resume();
        }

    }

}
