/*
 * Sets up the end-of-stage result screen. On start it instantiates the result screen prefab under
 * SceneObjects and hides one of its two button groups, so only one group stays visible. isGameOver
 * is read in startScene, so it has to be set before that runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace callevan
{
	public class GameResultScene : Scene {

		public GameResultScene()
		{
			isPushStageSelect = false;
			isPushRetry = false;
			isPushNextStage = false;
			isGameOver = false;

		}
		public bool isPushStageSelect{
			get;set;
		}
		public bool isPushRetry{
			get;set;
		}
		public bool isPushNextStage{
			get;set;
		}
		public bool isGameOver {
			get;set;
		}

		protected override void awakeScene() 
		{
		}
		protected override void startScene()
		{
			// The final-stage test is level >= getStageNumberSum() - 1. With a sum of 5, level 4
			// or above hides ClearButtons exactly as a game over does.
			GameObject resultScreen = makeGameObject(ResourcePath.PREFAB + "/UI/GameResultScreen", this.SceneObjects);

			//ゲームオーバーか、最終ステージの場合は
			if(isGameOver || StageManager.Instance.level >= StageManager.Instance.getStageNumberSum() - 1)
			{
				//クリア用のボタンを無効化
				resultScreen.transform.FindChild("Result_window").FindChild("ClearButtons").gameObject.SetActive(false);

			}//それ以外の場合は
			else
			{
				//ゲームオーバー用のボタンを無効化
				resultScreen.transform.FindChild("Result_window").FindChild("GameOverButtons").gameObject.SetActive(false);
			}

		}
		protected override void updateScene() 
		{
		}
	}
}
