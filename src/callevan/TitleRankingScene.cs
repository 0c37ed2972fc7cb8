/*
 * Ranking child scene of the title. Start spawns the ranking screen, caps the opened stage count
 * at the last stage, and shows the current selection. It hides the arrows and swipe hint when only
 * one stage is open. addSelectedStage moves the selection with wrap-around and pushes it to every
 * RankingCell and to the stage number text.
 */
using UnityEngine;

namespace callevan
{
    public class TitleRankingScene : Scene
    {

        int mSelectedStage = 1;
        /// <summary>
        /// Highest stage shown; set in startScene and capped at StageManager's total minus one.
        /// </summary>
        int mOpenedStage;
        GameObject mScreen;


        public TitleRankingScene()
        {

        }

        protected override void awakeScene()
        {

        }

        protected override void startScene()
        {
            Scene.makeGameObject("callevan/Prefabs/UI/TitleRankingScreen", SceneObjects);
            mScreen = transform.FindChild("Objects").FindChild("TitleRankingScreen(Clone)").FindChild("Ranking_window").gameObject;
            // The saved value defaults to the first stage when no save exists.
            mOpenedStage = Mathf.Min(SaveDataManager.getData(TitleStageSelectScene.mOpenStageSaveKey, TitleStageSelectScene.mFirstStage), StageManager.Instance.getStageNumberSum() - 1);

            // A zero step applies the wrap and refreshes the cells and text without moving.
            addSelectedStage(0);

            // With a single open stage there is nothing to page through, so the paging controls
            // are hidden.
            bool bShowArrow = (mOpenedStage > 1) ? true : false;
            mScreen.transform.FindChild("TriangleButton_Right").gameObject.SetActive(bShowArrow);
            mScreen.transform.FindChild("TriangleButton_Left").gameObject.SetActive(bShowArrow);
            mScreen.transform.FindChild("Swipe").gameObject.SetActive(bShowArrow);
        }

        protected override void updateScene()
        {

        }

        public void addSelectedStage(int num)
        {

            mSelectedStage += num;

            // Wraps within 1 to mOpenedStage. With 3 stages open, 0 becomes 3 and 4 becomes 1.
            while (mSelectedStage < 1) { mSelectedStage += mOpenedStage; }

            while (mSelectedStage > mOpenedStage) { mSelectedStage -= mOpenedStage; }

            // Covers every RankingCell under this scene, so all cells show the same stage.
            RankingCell[] pCell = transform.GetComponentsInChildren<RankingCell>();

            for (int i = 0; i < pCell.Length; i++)
            {
                pCell[i].setStage(mSelectedStage);
            }

            mScreen.transform.FindChild("StageNum").GetComponent<TextMesh>().text = mSelectedStage.ToString();

        }

    }

}
