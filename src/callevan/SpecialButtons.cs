using UnityEngine;

namespace callevan {
	/// <summary>
	/// A title button shown only when its stage-progress condition is met. It also acts as one of a
	/// group of options that select the default bubble level.
	/// </summary>
	public class SpecialButtons : TitleButtons {

		public enum ConditionType : byte {
			CLEAR_ALL_STAGE,
			BRONZE_ALL_STAGE,
			SILVER_ALL_STAGE,
			GOLD_ALL_STAGE,
		};
		public ConditionType Condition;
		bool mFirstUpdate = true;

		public int BubbleLevel = 1;

		/// <summary>
		/// The condition is checked on the first frame only, after the other scene objects have
		/// started, and the button deactivates itself when the condition is not met.
		/// </summary>
		protected void Update()
		{
			if(mFirstUpdate)
			{
				bool flag = false;
				switch(Condition)
				{
				case ConditionType.CLEAR_ALL_STAGE:
					flag = FindObjectOfType<TitleStageSelectScene>().isAllStageClear();
					break;
				case ConditionType.BRONZE_ALL_STAGE:
					flag = FindObjectOfType<TitleStageSelectScene>().isAllBronze();
					break;
				case ConditionType.SILVER_ALL_STAGE:
					flag = FindObjectOfType<TitleStageSelectScene>().isAllSilver();
					break;
				case ConditionType.GOLD_ALL_STAGE:
					flag = FindObjectOfType<TitleStageSelectScene>().isAllGold();
					break;
				}
				gameObject.SetActive(flag);

				// Lights this button only if its level matches the current default.
				if(ButtonType == TitleButtonType.STAGE_SELECT_SPECIAL)
				{
					this.changeButtonOnOff(BubbleLevel == SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel());
				}
				mFirstUpdate = false;
			}
			base.Update();
		}

		protected override void pushStageSelectSpecial()
		{
			// Any level other than 1 hides the high scores on the stage select.
			SingletonMonoBehaviour<BubbleManager>.Instance.setDefaultBubbleLevel(BubbleLevel);
			StageSelectSoap.hideScores(BubbleLevel != 1);
			// Refreshes every special button, so only the one matching the new level is shown as
			// on.
			changeSpecialButtonsOnOff();
		}

		public static void changeSpecialButtonsOnOff()
		{
			foreach(SpecialButtons button in FindObjectsOfType<SpecialButtons>())
			{
				if(button.ButtonType == TitleButtonType.STAGE_SELECT_SPECIAL)
				{
					button.changeButtonOnOff(button.BubbleLevel == SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel());
				}
			}
		}
	}
}
