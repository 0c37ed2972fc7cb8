/*
 * Shows one saved local score, picked by stage and rank, as a zero-padded number in the child
 * named Score; Start applies the stage set in the inspector.
 */
using UnityEngine;

namespace callevan {
	public class RankingCell : MonoBehaviour {
		
		[SerializeField]private int Stage = 1;
		public int Rank;
		
		void Start()
		{
		    setStage(Stage);
		}
		
		public void setStage(int num) {
			
		    Stage = num;
			// Padding uses ScoreDigit. For example, with 6 digits, 1234 displays as 001234.
			transform.FindChild("Score").GetComponent<TextMesh>().text =
				SingletonMonoBehaviour<SaveDataManager>.Instance.getLocalScore(Stage, Rank)
				.ToString().PadLeft(Game.Instance.buildSettings.ScoreDigit, '0');
			
		}
	}
}
