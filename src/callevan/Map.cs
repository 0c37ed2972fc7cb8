/*
 * Fades two dirt overlays, one for normal battles and one for boss battles, in and out over time.
 * Each overlay has a timer in mGetDirtyTimer. updateDart moves it up (dirtying) or down (cleaning)
 * by the frame time and turns it into alpha for the floor sprite, the drainage sprites and a 9-row
 * by 6-column grid of tiles. changeDirty picks the mode, and Update drives both timers each frame
 * until isDirtyEnd reports that the mode's target is reached. When cleaning finishes,
 * checkCleanFinishAnime fires an animator trigger and parks the mode at GET_RESET. Start must run
 * first to find the child transforms and read the intervals from build settings.
 */
using UnityEngine;

namespace callevan {
//汚れ表現を行うクラス
public class Map : MonoBehaviour {


    					//汚れ処理がエンドに向かうときのアニメーションセットアップクラス
    private Animator mCleanFinishAnimetor;

    public enum DirtyType {
        GET_DIRTY_BATTLE,
        GET_DIRTY_BOSS_BATTLE,
        GET_CLEAN,
        GET_RESET      // 汚れのリセット
    };

    const int BATTLE_DIRTY_ID = 0;
    const int BOSS_BATTLE_DIRTY_ID = 1;
    /// <summary>
    /// This is the per-step delay in tile alpha; both the row and the distance from the centre
    /// column add steps.
    /// </summary>
    const float GET_DIRTY_TIME_DIFF = 0.2f;

    public enum updateType
    {
        TO_CLEAN,
        TO_DIRTY,
        DONE,
        TO_RESET
    };

    //汚れ更新処理
    public void updateDart(int dirtIdx,updateType updateType)
	{
		//非アクティブだったら
        if( !mDirtyBG[dirtIdx].gameObject.activeSelf )
		{
			//表示
            mDirtyBG[dirtIdx].gameObject.SetActive(true);
		}

		//GET_CLEAN段階の場合
        if (updateType == updateType.TO_CLEAN)
		{
			//時刻パラメータをマイナスして汚れを落とす
            mGetDirtyTimer[dirtIdx] -= Time.deltaTime;        // clean
		}
		else
		{
			//時刻パラメータをプラスして汚れをつける
            mGetDirtyTimer[dirtIdx] += Time.deltaTime; // dirty
		}

		// 時刻パラメータの上限（通常は汚れインターバル、cleanの場合はクリーンインターバル）
		float maxInterval = mGetDirtyInterval;
		//もしGETCLEANならばクリーンインターバルに置き換え
        if (updateType == updateType.TO_CLEAN)
        {
            // Cleaning clamps to the clean interval, and alpha below divides by the same bound.
            maxInterval = mGetCleanInterval;
        }

		// 0～上限に汚れのタイムパラメータを抑える
		mGetDirtyTimer[dirtIdx] = Mathf.Clamp(mGetDirtyTimer[dirtIdx],0,maxInterval);


		// RGBAのA(0.0～1.0)にセットする値を計算する
		float rate_dirty_inv =  1.0f / maxInterval;

		// 汚れ時刻を元に汚れ値を算出
		float alpha_10 = mGetDirtyTimer[dirtIdx]*rate_dirty_inv;

		// 汚れの床のスプライトレンダラーを取得
        Color col = mDirtyFloorSprite[dirtIdx].color;
		// alpha_10 runs from 0 to 1 over the timer's upper bound; with bound 4 and timer 1, alpha is
		// 0.25.
		col.a = alpha_10;

		// アルファ０状態に強制
		if(updateType == updateType.TO_RESET)
		{
			// TO_RESET still moves the timer, but every alpha is forced to 0, so the overlay is
			// hidden while its object stays active.
			col.a = 0;    // reset
		}

		//現在のアルファを適用
		mDirtyFloorSprite[dirtIdx].color = col;

		// ドレインの更新
        for (int i = 0; i < mDrainageSprites[dirtIdx].Length; ++i)
		{
			// アルファ計算　
            Color drain_col = mDrainageSprites[dirtIdx][i].color;
			drain_col.a = alpha_10;

			// アルファ０状態
			if(updateType == updateType.TO_RESET)
			{
				drain_col.a = 0;    // reset
			}

			// カラー適用
            mDrainageSprites[dirtIdx][i].color = drain_col;

		}


		//タイルの列ごとの遅延に使うインターバル
        float tile_dirt_delay = 2.0f;
        {
            //汚れインターバルの逆数
            float rate_dirty_inv_tile = 1.0f / mGetDirtyInterval;
			//タイルの列数
            const int column = 6;

            // update by tiles
            for (int lv = 1; lv <= 9; ++lv)
            {

				//汚れ範囲をループして各汚れ背景テクスチャを透過させる
                string rowName = "TileG0" + lv.ToString();
                // Rows are named TileG01 to TileG09; lv never exceeds 9, so the fixed 0 prefix
                // fits.
                Transform tile = mDirtyBGFloor[dirtIdx].FindChild(rowName);

                for (int i = 1; i <= column; ++i)
                {
					// 汚れ時刻を元に汚れ値を算出
					//----------アルファ値反映----------
					updatePanelAlpha(lv, "Tile0", i, column, dirtIdx, tile_dirt_delay, rate_dirty_inv_tile, tile, updateType);

                    // pollution
					updatePanelAlpha(lv, "Pollution0", i, column, dirtIdx, tile_dirt_delay, rate_dirty_inv_tile, tile, updateType);
                }
            }

        }

	}

	//タイルのスプライトの透明度を変更する
	void updatePanelAlpha(int tileIdx,string searchName,int searchNameIdx,int column,int dirtIdx,float tileTimeDiffMax,float getDirtyTimeInv,Transform tile,updateType type)
	{
		// Builds names like Tile01 or Pollution06; a missing child just skips that tile.
		string searchName_ = searchName+searchNameIdx.ToString();

		//タイルが見つからなかったら終了
		if(tile.FindChild(searchName_) == null)
		{
			return;
		}

		//タイルに表示するスプライトレンダラを取得
        SpriteRenderer dirt = tile.FindChild(searchName_).GetComponent<SpriteRenderer>();

		//タイルの表示具合をパラメータで調整
		float alpha = 0.0f;
		// Tiles lag behind the floor. The timer fraction is scaled by 1 plus the delay (3) and
		// reduced by 0.2 per row and per column step from the centre, where floor(abs(i-3.5))
		// gives 2,1,0,0,1,2 for columns 1 to 6. Example: row 1, column 1, timer at half the dirt
		// interval gives 3*0.5 - 0.2*(0+2) = 1.1, which is then clamped to the tile's
		// defaultAlpha. The fraction always uses the dirt interval, even while cleaning.
		alpha = (1.0f+tileTimeDiffMax)*(mGetDirtyTimer[dirtIdx]*getDirtyTimeInv)
			- GET_DIRTY_TIME_DIFF*(tileIdx-1 + Mathf.Floor(Mathf.Abs(searchNameIdx-((column>>1)+0.5f))));

			alpha = Mathf.Clamp(alpha,0,dirt.GetComponent<Dirty>().defaultAlpha);

			//スプライトの見た目の透明度を変更
			Color col = dirt.color;
			col.a = alpha;

			if(type == updateType.TO_RESET)
			{
				col.a = 0;    // reset
			}

			dirt.color = col;

	}

	//Dirty状態を変更
	public void changeDirty(DirtyType type)
	{
		// The mode is stored before the reset branch, so GET_RESET also becomes the Update mode.
		// isDirtyEnd returns true for it, so Update does nothing.
		mDirtyType = type;

		//リセットの場合
		if(mDirtyType == DirtyType.GET_RESET)
		{
			//タイマー初期化
			mGetDirtyTimer[BATTLE_DIRTY_ID] = mGetDirtyTimer[BOSS_BATTLE_DIRTY_ID] = 0f;
			resetDirty();
			return;
		}

		//２つ計算する
		for(int i=0;i<mGetDirtyTimer.Length;++i)
		{
			// Only timers still at PositiveInfinity, the value Start seeds, receive a start value
			// here; a finite timer keeps its current value.
			if(mGetDirtyTimer[i] != float.PositiveInfinity)
			{
				continue;
			}
			switch(type)
			{
				//インターバルに合わせて開始タイムパラメータ設定
				case DirtyType.GET_CLEAN:
					// Cleaning starts from the clean interval and counts down to 0.
					mGetDirtyTimer[i] = mGetCleanInterval;				// start
					break;

				case DirtyType.GET_DIRTY_BATTLE:
					if(i == BATTLE_DIRTY_ID)
					{
						mGetDirtyTimer[i] = 0f;                      // start
					}
					if(i == BOSS_BATTLE_DIRTY_ID)
					{
						mGetDirtyTimer[i] = 0f;                      // start
					}
					break;
				case DirtyType.GET_DIRTY_BOSS_BATTLE:
					if(i == BATTLE_DIRTY_ID)
					{

						// In boss mode the normal overlay starts full and is cleaned, while the
						// boss overlay dirties from 0.
						mGetDirtyTimer[i] = mGetDirtyInterval;                      // start
					}
					if(i == BOSS_BATTLE_DIRTY_ID)
					{
						mGetDirtyTimer[i] = 0f;						// start
					}
					break;
			}
		}
	}

	bool isDirtyEnd(DirtyType type)
	{

		// GET_RESET has no case and always counts as finished. Example: GET_DIRTY_BATTLE ends once
		// the battle timer reaches the dirt interval and the boss timer is back at 0.
		switch(type)
		{
			case DirtyType.GET_CLEAN:
				//時刻パラメータが１つでも0より大きいなら終了ではない
				if(mGetDirtyTimer[BATTLE_DIRTY_ID] > 0f || mGetDirtyTimer[BOSS_BATTLE_DIRTY_ID]>0f){return false;}
				break;

			case DirtyType.GET_DIRTY_BATTLE:
				//時刻パラメータが上限に届いていない、または0より大きいなら終了していない
				if(mGetDirtyTimer[BATTLE_DIRTY_ID] < mGetDirtyInterval || mGetDirtyTimer[BOSS_BATTLE_DIRTY_ID]>0f){return false;}
				break;
			case DirtyType.GET_DIRTY_BOSS_BATTLE:
				//時刻パラメータが0より大きい、または上限に届いていないなら終了していない
				if(mGetDirtyTimer[BATTLE_DIRTY_ID] > 0f || mGetDirtyTimer[BOSS_BATTLE_DIRTY_ID]<mGetDirtyInterval){return false;}
				break;
		}

		return true;
	}

	void resetDirty()
	{
		// Both overlays go through updateDart, so their objects are activated and all their alphas
		// zeroed.
		updateDart(BATTLE_DIRTY_ID,updateType.TO_RESET);
		updateDart(BOSS_BATTLE_DIRTY_ID,updateType.TO_RESET);
	}

    private float[]         mGetDirtyTimer = new float[]{0f, 0f};
    private Transform[]     mDirtyBG = new Transform[] { null, null };
    private Transform[]     mDirtyBGFloor = new Transform[] { null, null };
    private SpriteRenderer[] mDirtyFloorSprite = new SpriteRenderer[] { null, null };
    private SpriteRenderer[][] mDrainageSprites = new SpriteRenderer[2][];
    private const int MAX_DIRTY_BG_NUM = 2;
	private float mGetDirtyInterval;
    private float mGetCleanInterval;

    private DirtyType mDirtyType = DirtyType.GET_CLEAN;

	// Use this for initialization
	void Start ()
    {
		//汚れ取得インターバルを処理で使用するのに取得
		mGetDirtyInterval = SingletonMonoBehaviour<Game>.Instance.buildSettings.MAP_GET_DIRT_INTERVAL;

		mGetCleanInterval = SingletonMonoBehaviour<Game>.Instance.buildSettings.MAP_GET_CLEAN_INTERVAL;

		//クリア時のアニメ取得
		mCleanFinishAnimetor = GameObject.Find("WhiteGrad_Anime").GetComponent<Animator>();

		for(int i=0; i<MAX_DIRTY_BG_NUM; ++i)
		{
            mDirtyBG[i] = transform.FindChild("DirtyBG"+i);
            mDirtyBGFloor[i] = mDirtyBG[i].FindChild("Floor");
            mDirtyFloorSprite[i] = mDirtyBG[i].FindChild("FloorBG").GetComponent<SpriteRenderer>();
            mDrainageSprites[i] = mDirtyBGFloor[i].FindChild("Drainage").GetComponentsInChildren<SpriteRenderer>();

            // Each timer is seeded with PositiveInfinity before the reset below sets both to 0.
            mGetDirtyTimer[i] = float.PositiveInfinity;
			mDirtyBG[i].gameObject.SetActive(false);
		}

		// Start ends in GET_RESET, so Update stays idle until changeDirty selects another mode.
		changeDirty(DirtyType.GET_RESET);


	}

	// Update is called once per frame
	void Update ()
    {
		//処理が完了してるならすぐに終わる
		if(isDirtyEnd(mDirtyType))
		{
			return;
		}

		// Each dirty mode cleans the other overlay in the same frame, so switching between battle
		// and boss battle cross-fades them.
		switch(mDirtyType)
		{
			case DirtyType.GET_CLEAN:
				//２つ取得
				updateDart(BATTLE_DIRTY_ID,updateType.TO_CLEAN);
				updateDart(BOSS_BATTLE_DIRTY_ID,updateType.TO_CLEAN);

				//GET_CLEANで綺麗になった場合
				//終了アニメーションへ
				checkCleanFinishAnime();
				break;

			case DirtyType.GET_DIRTY_BATTLE:
				updateDart(BATTLE_DIRTY_ID,updateType.TO_DIRTY);
				updateDart(BOSS_BATTLE_DIRTY_ID,updateType.TO_CLEAN);
				break;
			case DirtyType.GET_DIRTY_BOSS_BATTLE:
				updateDart(BATTLE_DIRTY_ID,updateType.TO_CLEAN);
				updateDart(BOSS_BATTLE_DIRTY_ID,updateType.TO_DIRTY);
				break;


		}

	}

	 	private void checkCleanFinishAnime()
		{
			//汚れ状態がクリア段階でなかったら終了
			if(mDirtyType != DirtyType.GET_CLEAN)return;
			//汚れ処理が完了していなかったら終了
			if(isDirtyEnd(mDirtyType) == false)return;

			//汚れ終了時のトリガーを引く
			mCleanFinishAnimetor.SetTrigger("start");
			// The field is set directly, not through changeDirty, so Update stops without
			// resetting timers or sprites and the overlay stays in its cleaned state.
			mDirtyType = DirtyType.GET_RESET;
		}

}
}
