/*
 * Game-clear state. Enter spawns the clear text under the active scene and switches the map's dirt
 * mode to GET_CLEAN. Exe moves to StateResult once the text's animation ends, and Exit destroys
 * the text.
 */
using UnityEngine;

namespace callevan
{
    public class StateGameClear : StateBase
    {

        GameObject mClearText;

        public StateGameClear()
        {
            mStateType = StateType.GAMECLEAR;
        }

        protected override void Enter()
        {

            mClearText = Scene.makeGameObject("callevan/Prefabs/UI/ClearText", Game.Instance.activeScene.SceneObjects);

            GameObject.FindObjectOfType<Map>().changeDirty(Map.DirtyType.GET_CLEAN);
        }

        public override StateBase Exe()
        {

            // The base result is returned while the clear animation is still playing.
            mNextState = base.Exe();

            // Polled every Exe; the Animator comes from the clear text prefab.
            if (isEndAnimation(mClearText.GetComponent<Animator>()))
            {
                return changeNextState(new StateResult());
            }
            return mNextState;
        }

        protected override void Exit()
        {
            GameObject.Destroy(mClearText);
        }

    }

}
