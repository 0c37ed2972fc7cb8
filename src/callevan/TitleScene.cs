/*
 * Title scene that shows one child screen at a time. requestScene only records the wanted screen;
 * updateScene then calls changeChildScene. changeChildScene creates the matching child scene when
 * it differs from the active one and resets the request to NONE. The initial TITLE request is
 * served in startScene, so the title screen is up before the first update.
 */
using UnityEngine;

namespace callevan
{
    public class TitleScene : Scene
    {

        public enum TitleSceneType
        {
            /// <summary>
            /// NONE marks that no request is pending; changeChildScene has no case for it.
            /// </summary>
            NONE,
            TITLE,
            OPTION,
            HELP,
            RANKING,
            STAGE_SELECT,
            CREDIT
        }

        TitleSceneType mActiveSceneType;

        /// <summary>
        /// Starts as TITLE so that startScene opens the title screen.
        /// </summary>
        TitleSceneType mRequestSceneType = TitleSceneType.TITLE;

        public bool IsGameStart { set; get; }

        public TitleScene()
        {
            IsGameStart = false;
        }

        protected override void awakeScene()
        {

        }

        protected override void startScene()
        {

            changeChildScene();

            IsGameStart = false;

        }

        protected override void updateScene()
        {

            // Skips the call on frames with no pending request.
            if (TitleSceneType.NONE != mRequestSceneType)
            {
                changeChildScene();
            }

        }

        public void requestScene(TitleSceneType type)
        {
            mRequestSceneType = type;
        }

        private void changeChildScene()
        {
            // Requesting the screen already shown creates nothing, so it is not rebuilt.
            if (mActiveSceneType != mRequestSceneType)
            {

                // createChildScene kills the current child first, so each case replaces the shown
                // screen.
                switch (mRequestSceneType)
                {
                    case TitleSceneType.TITLE:
                        createChildScene<TitleTitleScene>("TitleTitleScene");
                        break;

                    case TitleSceneType.RANKING:
                        createChildScene<TitleRankingScene>("TitleRankingScene");
                        break;

                    case TitleSceneType.OPTION:
                        createChildScene<TitleOptionScene>("TitleOptionScene");
                        break;


                    case TitleSceneType.HELP:
                        createChildScene<TitleHelpScene>("TitleHelpScene");
                        break;

                    case TitleSceneType.STAGE_SELECT:
                        createChildScene<TitleStageSelectScene>("TitleStageSelectScene");
                        break;

                    case TitleSceneType.CREDIT:
                        createChildScene<TitleCreditScene>("TitleCreditScene");
                        break;

                }

            }

            // The request is consumed here whether or not a scene was created.
            mActiveSceneType = mRequestSceneType;
            mRequestSceneType = TitleSceneType.NONE;

        }

    }


}
