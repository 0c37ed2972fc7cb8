/*
 * Keeps small integers and per-stage score rankings in PlayerPrefs, with every key carrying the
 * same prefix. Rankings live in memory as one ArrayList of RankData per stage. They are loaded
 * lazily from PlayerPrefs or from the inspector defaults, and every public ranking call goes
 * through loadLocalRanking first. Adding a score sorts the list by descending score, trims it back
 * to MAX_RANK_NUM and writes every stage back. The number of rankings comes from StageManager's
 * stage count, so StageManager must have loaded its stages before the first ranking call.
 */
using UnityEngine;
using System;
using System.Collections;

namespace callevan
{
	public class SaveDataManager : SingletonMonoBehaviour<SaveDataManager>
	{
		public const int MAX_RANK_NUM = 5;
		public const string mPlayerPrefKey = "callevan:";

		private ArrayList[] mLocalRanking = null; /// ローカルランキング
		private bool mIsLoadedRanking = false;

		/// <summary>
		/// Fallback name and score for each rank slot when nothing is saved yet; index i feeds rank
		/// i.
		/// </summary>
		public int[]	InitRankScoreEasy	= new int[MAX_RANK_NUM];
		public string[]	InitRankNameEasy	= new string[MAX_RANK_NUM];

		private void Update()
		{
		}

		/**
		 * 指定した値を保存.
		 */
		public static void saveData(string key,int data)
		{
			PlayerPrefs.SetInt(mPlayerPrefKey + key,data);
		}
		/**
		 * 指定した値を取得.
		 */
		public static int getData(string key,int defaultValue)
		{
			return PlayerPrefs.GetInt(mPlayerPrefKey + key,defaultValue);
		}

		/////////////////////////////////////////////////
		/// Local Ranking
		//

		/**
		 * 内部ローカルランキングデータをリセット.
		 */
		public void reloadLocalRanking()
		{
			// 領域確保
			if(mLocalRanking == null) {
				// Sized once from the stage count; later reloads reuse this array even if the
				// count changes.
				mLocalRanking = new ArrayList[SingletonMonoBehaviour<StageManager>.Instance.getStageNumberSum()];
				for(int r = 0; r < mLocalRanking.Length; ++r) {
					mLocalRanking[r] = new ArrayList();
				}
			}

			// ローカルランキング取得
			for(int r = 0; r < mLocalRanking.Length; ++r) {
				mLocalRanking[r].Clear();
				for(int i = 0; i < MAX_RANK_NUM; ++i) {
					string nameStr = PlayerPrefs.GetString(this.getNameKey(r,i),InitRankNameEasy[i]);
					int ts = PlayerPrefs.GetInt(this.getScoreKey(r,i),InitRankScoreEasy[i]);
					// A missing date falls back to the current time in sortable "u" form, which
					// RankData then reformats.
					string dateStr = PlayerPrefs.GetString(this.getDateKey(r,i),DateTime.Now.ToString("u"));
					RankData data = new RankData(nameStr,ts,dateStr);
					mLocalRanking[r].Add(data);
				}
			}

			mIsLoadedRanking = true;
		}

		/**
		 * 内部ローカルランキングデータを読み込み.
		 */
		public void loadLocalRanking()
		{
			if(mIsLoadedRanking == false) {
				this.reloadLocalRanking();
			}
		}

		/**
		 * ローカルランキングを保存.
		 */
		public void saveLocalRanking()
		{
			Debug.Log("<color=white>SaveDataManager::saveLocalRanking.</color> Save local ranking");
			// Every list must hold MAX_RANK_NUM entries here; reload fills five and
			// addLocalRanking trims back to five.
			for(int r = 0; r < mLocalRanking.Length; ++r) {
				for(int i = 0;i < MAX_RANK_NUM;++i) {
					RankData data = mLocalRanking[r][i] as RankData;
					PlayerPrefs.SetString(this.getNameKey(r,i), data.Name);
					PlayerPrefs.SetInt(this.getScoreKey(r,i), data.Score);
					PlayerPrefs.SetString(this.getDateKey(r,i), data.Date);
				}
			}
		}
		/**
		 * ローカルランキングの名前の保存用キー取得.
		 */
		private string getNameKey(int rankMode,int id)
		{
			// Keys look like "callevan:2:name0", that is prefix, stage index, field and rank slot.
			return mPlayerPrefKey + rankMode + ":name" + id.ToString();
		}
		/**
		 * ローカルランキングのスコア保存用キー.
		 */
		private string getScoreKey(int rankMode,int id)
		{
			return mPlayerPrefKey + rankMode + ":score" + id.ToString();
		}
		/**
		 * ローカルランキングの日時保存用キー.
		 */
		private string getDateKey(int rankMode,int id)
		{
			return mPlayerPrefKey + rankMode + ":date" + id.ToString();
		}

		/**
		 * ローカルランキングを取得.
		 */
		public ArrayList getRanking(int rankMode)
		{
			this.loadLocalRanking();
			// The list itself is returned, so changes made by the caller reach the next save.
			return mLocalRanking[rankMode];
		}
		/**
		 * ローカルランキング追加.
		 */
		public void addLocalRanking(string playerName, int rankMode, int score)
		{
			this.loadLocalRanking();

			RankData data = new RankData(playerName,score,DateTime.Now.ToString("u"));
			mLocalRanking[rankMode].Add(data);

			// 並び替え
			mLocalRanking[rankMode].Sort();

			//５位以下は削除
			while(mLocalRanking[rankMode].Count > MAX_RANK_NUM) {
				// Example: scores 900, 700, 500, 300, 100 plus a new 600 sort to six entries, and
				// the 100 is dropped. A new score below all five is dropped at once, but the save
				// still runs.
				mLocalRanking[rankMode].RemoveAt(mLocalRanking[rankMode].Count - 1);
			}

			this.saveLocalRanking();
		}
		
		/**
		 * ローカルランキングの最高スコアを取得.
		 */
		public int getLocalBestScore(int rankMode)
		{
			this.loadLocalRanking();
			return getLocalScore(rankMode,0);
		}
		/**
		 * ローカルランキングのスコアを取得.
		 */										   
		public int getLocalScore(int rankMode,int rank)
		{
			this.loadLocalRanking();
			// Only the rank is range-checked; rankMode must already be a valid stage index.
			if (rank < 0 || rank >= MAX_RANK_NUM) {
				Debug.Log("ScoreManager: rank number over");
				return -1;
			}

			RankData data = (RankData)mLocalRanking[rankMode][rank];
			return data.Score;
		}
		/**
		 * ローカルランキングの名前を取得.
		 */
		public string getLocalName(int rankMode,int rank)
		{
			this.loadLocalRanking();
			if (rank < 0 || rank >= MAX_RANK_NUM) {
				Debug.Log("ScoreManager: rank number over");
				return "Eroor";
			}

			RankData data = (RankData)mLocalRanking[rankMode][rank];
			return data.Name;
		}


		/**
		 * ランキングデータ.
		 */
		public class RankData : IComparable
		{

			/**
			 * デフォルトコンストラクタ.
			 */
			public RankData()
			{
				this.Name = "__test";
				this.Score = -1;
			}
			/**
			 * ランキングデータ.
			 */
			public RankData(string name, int score, string date)
			{
				this.Name = name;
				this.Score = score;
				// Turns the "u" text's dashes into slashes and its trailing Z into a space; the
				// fixed width keeps string comparison in CompareTo chronological.
				date = date.Replace('-','/');
				date = date.Replace('Z',' ');
				this.Date = date;
			}

			/**
			 * 得点.
			 */
			public int Score
			{
				get; set;
			}
			/**
			 * 名前.
			 */
			public string Name
			{
				get; set;
			}
			/*
			 * 日時.
			 */
			public string Date
			{
				get; set;
			}
		
			/**
			 * 比較(降順).
			 */
			public int CompareTo(object obj)
			{
				if (obj == null) return 1;

				RankData temp = obj as RankData;

				if(temp != null) {
					if(this.Score.CompareTo(temp.Score) != 0) {
						// Negating turns ArrayList.Sort's ascending order into highest score
						// first; equal scores put the later date first.
						return -this.Score.CompareTo(temp.Score);	// 降順
					}

					return -this.Date.CompareTo(temp.Date);	// 降順
				}
				else {
					throw new ArgumentException("Object is not a [RakData]");
				}
			}

		}	// class RankData
	}
}
