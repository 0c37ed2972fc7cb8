/*
 * Fills one stage-select panel with its stage number, saved best score, medal thresholds and medal
 * sprite. It adds to the scene's gold, silver and bronze tallies and passes mouse input to the
 * scene's swipe handling. hideScore relies on mHighScoreNum having been looked up in Start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace callevan {
	public class StageSelectSoap : MonoBehaviour {
		
		public int StageNum;
		
		private TitleStageSelectScene mTitleStageSelectScene;
		
		private int mHighScore;
		private Transform mHighScoreNum;
		
		void Start()
		{
			Transform soap = transform.FindChild("Soap");
			
			//パブリックは全部外で入れるぜ
			//ステージ番号をテクストメッシュにいれる
			soap.FindChild("StageNumber").GetComponent<TextMesh>().text = StageNum.ToString();
			// Shows the number of opened stages next to this stage's number.
			soap.FindChild("StageNumberSum").GetComponent<TextMesh>().text = FindObjectOfType<TitleStageSelectScene>().OpenedStage.ToString();
			
			mHighScore = SingletonMonoBehaviour<SaveDataManager>.Instance.getLocalBestScore( StageNum );
			
			mHighScoreNum = soap.FindChild("HighScore").FindChild("HighScoreNum");
			mHighScoreNum.GetComponent<TextMesh>().text = mHighScore.ToString().PadLeft(Game.Instance.buildSettings.ScoreDigit, '0');
			
			List<int> mScoreList = SingletonMonoBehaviour<StageManager>.Instance.getScoreList(StageNum);
			
			soap.FindChild("GoldScoreNum").GetComponent<TextMesh>().text = mScoreList[StageManager.SCORE_GOLD_IDX].ToString().PadLeft(Game.Instance.buildSettings.ScoreDigit, '0');
			soap.FindChild("SilverScoreNum").GetComponent<TextMesh>().text = mScoreList[StageManager.SCORE_SILVER_IDX].ToString().PadLeft(Game.Instance.buildSettings.ScoreDigit, '0');
			soap.FindChild("BronzeScoreNum").GetComponent<TextMesh>().text = mScoreList[StageManager.SCORE_BRONZE_IDX].ToString().PadLeft(Game.Instance.buildSettings.ScoreDigit, '0');
			
			SpriteRenderer mHighScoreSpriteRenderer = mHighScoreNum.FindChild("HighScoreBubble").GetComponent<SpriteRenderer>();
			mHighScoreSpriteRenderer.sprite = SingletonMonoBehaviour<StageManager>.Instance.getHighScoreMedalSprite(StageNum, mHighScore);
			mHighScoreNum.GetComponent<TextMesh>().color = SingletonMonoBehaviour<StageManager>.Instance.getStageSelectHighScoreTextColor(StageNum, mHighScore);
			
			//色のカウントアップ
			if(StageNum > 0) {
				TitleStageSelectScene mScene = FindObjectOfType<TitleStageSelectScene>();
				if(mHighScore >= mScoreList[StageManager.SCORE_GOLD_IDX]) { mScene.addGoldStageNum(); }
				if(mHighScore >= mScoreList[StageManager.SCORE_SILVER_IDX]) { mScene.addSilverStageNum(); }
				if(mHighScore >= mScoreList[StageManager.SCORE_BRONZE_IDX]) { mScene.addBronzeStageNum(); }
			}
			
			mTitleStageSelectScene = FindObjectOfType<TitleStageSelectScene>();

			// Any default bubble level other than 1 masks the best score.
			this.hideScore(SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel() != 1);
		}

		void OnMouseDown()
		{
			mTitleStageSelectScene.startSwipe();
		}

		void OnMouseDrag()
		{
			mTitleStageSelectScene.whileSwipe();
		}

		void OnMouseUp()
		{
			mTitleStageSelectScene.endSwipe();
		}

		private void hideScore(bool flag)
		{
			if (flag) {
				// The masked form is ScoreDigit dots, so it is the same width as the padded
				// number.
				mHighScoreNum.GetComponent<TextMesh>().text = string.Empty.PadLeft(Game.Instance.buildSettings.ScoreDigit, '.');
			} else {
				mHighScoreNum.GetComponent<TextMesh>().text = mHighScore.ToString().PadLeft(Game.Instance.buildSettings.ScoreDigit, '0');
			}
		}

		public static void hideScores(bool flag)
		{
			foreach(StageSelectSoap soap in FindObjectsOfType<StageSelectSoap>()){
				soap.hideScore(flag);
			}
			
		}
		
	}
}
