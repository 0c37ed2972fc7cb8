using UnityEngine;

namespace callevan
{
	//=============================================
	// インプット情報管理マネージャー
	//=============================================
	public class InputManager : SingletonMonoBehaviour<InputManager>
	{
    	private const int CURRENT_FRAME_IDX = 0;	// 現在のフレーム情報
		private const int MAX_TOUCH_NUM = 1;		// 最大マルチタッチ数
		private const int MAX_FRAME_NUM = 10;		// メモリを使う最大フレーム数 ※フリック値計算に使用
		public static bool sIsSmartPhone = true;	// スマートフォン実行か (指番号の選択に使用)

		private string mDebuLog;

		private Vector2[,] mDownPos = new Vector2[MAX_TOUCH_NUM, MAX_FRAME_NUM];
		private Vector2[,] mCurrentPos = new Vector2[MAX_TOUCH_NUM, MAX_FRAME_NUM];
		private Vector2[,] mCurrnetDir = new Vector2[MAX_TOUCH_NUM, MAX_FRAME_NUM];
		private bool[,] mIsTouchStart = new bool[MAX_TOUCH_NUM, MAX_FRAME_NUM];
		private bool[,] mIsTouch = new bool[MAX_TOUCH_NUM, MAX_FRAME_NUM];
		private bool[,] mIsTouchEnd = new bool[MAX_TOUCH_NUM, MAX_FRAME_NUM];
		private float[] mDeltaTime = new float[MAX_FRAME_NUM];

	//====================================
	// プロパティゲッター
	//====================================
		// フレームを遡るのはほぼフリック値のフレーム毎移動差分を割り出すために使用する
		public bool isTouchStart(int fingerId = 0, int preFrame = 0) { return mIsTouchStart[fingerId, preFrame]; }

		public bool isTouch(int fingerId = 0, int preFrame = 0) { return mIsTouch[fingerId, preFrame]; }

		public bool isTouchEnd(int fingerId = 0, int preFrame = 0) { return mIsTouchEnd[fingerId, preFrame]; }

		public Vector3 getDeltaPos(int fingerId = 0, int preFrame = 0) { return mCurrentPos[fingerId, preFrame] - mCurrentPos[fingerId, preFrame + 1];}

		public Vector3 getPos(int fingerId = 0, int preFrame = 0) { return mCurrentPos[fingerId, preFrame]; }

		public Vector3 getPrePos(int fingerId = 0, int preFrame = 0) { return mCurrentPos[fingerId, preFrame+1]; }

		public Vector3 getTouchStartPos(int fingerId = 0, int preFrame = 0) { return mDownPos[fingerId , preFrame]; }

    	public string getDebugLog() { return mDebuLog; }
		public void resetDebugLog() { mDebuLog = "reset\n"; }


	//====================================
	// 組み込みイベント
	//====================================
		void Start()
		{
			// タッチ情報を初期化
			for(int i = 0; i < MAX_TOUCH_NUM; i++) {
				resetTouchValues(i);
			}
			// フレーム時間を初期化
			for(int i = 0; i < MAX_FRAME_NUM; i++) {
				mDeltaTime[i] = 0.0f;
			}
		}

		void Update()
		{
			// まずは現在のフレーム以外の情報をすべて遡る
			// MEMO:
			// 各メンバーはフレームを保持しているが、実質的にはこのUpdate時に情報が流れてくるので、現在のフレーム情報のみ更新
 			for (int frame = MAX_FRAME_NUM - 1; CURRENT_FRAME_IDX < frame; frame--){
				// フレーム時間も前のフレームのものに塗り替える
				mDeltaTime[frame] = mDeltaTime[frame - 1];
				// すべてのタッチイベント情報を前のフレームのものに塗り替える
				for(int fingerIndex = 0; fingerIndex < MAX_TOUCH_NUM; fingerIndex++){
					mDownPos[fingerIndex, frame] = mDownPos[fingerIndex, frame - 1];
					mCurrentPos[fingerIndex, frame] = mCurrentPos[fingerIndex, frame - 1];
					mCurrnetDir[fingerIndex, frame] = mCurrnetDir[fingerIndex, frame - 1];
					mIsTouchStart[fingerIndex, frame] = mIsTouchStart[fingerIndex, frame - 1];
					mIsTouch[fingerIndex, frame] = mIsTouch[fingerIndex, frame - 1];
					mIsTouchEnd[fingerIndex, frame] = mIsTouchEnd[fingerIndex, frame - 1];
				}
			}
			// 現在のフレーム時間を取得
			mDeltaTime[CURRENT_FRAME_IDX] = Time.deltaTime;

    		// タッチ情報更新
			for (int i = 0; i < MAX_TOUCH_NUM; i++) {
				if (mIsTouchStart[i, CURRENT_FRAME_IDX]) {
					mIsTouchStart[i,CURRENT_FRAME_IDX] = false;
				}
				if (mIsTouch[i, CURRENT_FRAME_IDX]) {
					mIsTouch[i, CURRENT_FRAME_IDX] = false;
				}
				if (mIsTouchEnd[i, CURRENT_FRAME_IDX]) {
					mIsTouchEnd[i, CURRENT_FRAME_IDX] = false;
				}
			}

			for (int i = 0; i < Input.touchCount; i++) {
				// 指定の数だけ情報整理
				if (MAX_TOUCH_NUM <= i) {
				    continue;
				}
				// 想定よりもたくさんフィンガーIDがあったら関係なしー
				if (MAX_TOUCH_NUM <= Input.GetTouch(i).fingerId) {
					continue;
				}

                if (Input.GetTouch(i).phase == TouchPhase.Began) {
					// 開始位置を塗り替える
					int fingerIndexBegan = Input.GetTouch(i).fingerId;
					mDownPos[fingerIndexBegan, CURRENT_FRAME_IDX] = Input.GetTouch(i).position;
					mCurrentPos[fingerIndexBegan, CURRENT_FRAME_IDX] = Input.GetTouch(i).position;
					// フィンガーIDに対してどういうフェーズだったかを登録
					mIsTouchStart[fingerIndexBegan, CURRENT_FRAME_IDX] = true;
					mIsTouch[fingerIndexBegan, CURRENT_FRAME_IDX] = true;
					mIsTouchEnd[fingerIndexBegan, CURRENT_FRAME_IDX] = false;

					Debug.Log("touch down" + Time.frameCount);
				}
				if (Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase== TouchPhase.Stationary) {
					int fingerIndexMoved = Input.GetTouch(i).fingerId;
					mIsTouchStart[fingerIndexMoved, CURRENT_FRAME_IDX] = false;
					mIsTouch[fingerIndexMoved, CURRENT_FRAME_IDX] = true;
					mIsTouchEnd[fingerIndexMoved, CURRENT_FRAME_IDX] = false;

					mDownPos[fingerIndexMoved, CURRENT_FRAME_IDX] = mDownPos[fingerIndexMoved, CURRENT_FRAME_IDX + 1];
					mCurrentPos[fingerIndexMoved , CURRENT_FRAME_IDX] = Input.GetTouch(i).position;
					mCurrnetDir[fingerIndexMoved, CURRENT_FRAME_IDX] = mCurrentPos[fingerIndexMoved, CURRENT_FRAME_IDX] - mCurrentPos[fingerIndexMoved, CURRENT_FRAME_IDX + 1];
				}
    			if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
					// フィンガーIDに対してどういうフェーズだったかを登録
					int fingerIndexEnded = Input.GetTouch(i).fingerId;
					mDownPos[fingerIndexEnded, CURRENT_FRAME_IDX] = mDownPos[fingerIndexEnded, CURRENT_FRAME_IDX + 1];
					mCurrentPos[fingerIndexEnded, CURRENT_FRAME_IDX] = Input.GetTouch(i).position;
					mCurrnetDir[fingerIndexEnded, CURRENT_FRAME_IDX] = mCurrentPos[fingerIndexEnded, CURRENT_FRAME_IDX] - mCurrentPos[fingerIndexEnded, CURRENT_FRAME_IDX + 1];
					mIsTouchStart[fingerIndexEnded, CURRENT_FRAME_IDX] = false;
					mIsTouch[fingerIndexEnded, CURRENT_FRAME_IDX] = false;
					mIsTouchEnd[fingerIndexEnded, CURRENT_FRAME_IDX] = true;

					Debug.Log("touch up " + Time.frameCount);
				}
			}
		}

		private void resetTouchValues(int id)
		{
			mIsTouchStart[id, CURRENT_FRAME_IDX] = false;
			mIsTouch[0, CURRENT_FRAME_IDX] = false;
			mIsTouchEnd[0, CURRENT_FRAME_IDX] = false;

			mDownPos[id, CURRENT_FRAME_IDX] = Vector2.zero;
			mCurrentPos[id, CURRENT_FRAME_IDX] = Vector2.zero;
			mCurrnetDir[id, CURRENT_FRAME_IDX] = Vector2.zero;
		}

    	public void resetAllTouch()
		{
			for(int i = 0; i < MAX_TOUCH_NUM; ++i) {
				resetTouchValues(i);
			}
		}

		public bool dragDirChanged(int fingerId, float dirChangedThresholdDegree)
		{
			if (mCurrnetDir[fingerId, CURRENT_FRAME_IDX] == Vector2.zero) return false;

			// ドラッグ方向 CURRENT_FRAME_IDX <-> CURRENT_FRAME_IDX+1ベクトル同士の内積を計算(内積が小さいほど方向が違う)
			float dotProduct = Vector3.Dot(mCurrnetDir[fingerId, CURRENT_FRAME_IDX], mCurrnetDir[fingerId, CURRENT_FRAME_IDX + 1]);
			// ドラッグ方向 なす角θを計算(θが大きいほど方向が違う)
			float radian = Mathf.Acos(dotProduct / (mCurrnetDir[fingerId, CURRENT_FRAME_IDX].magnitude * mCurrnetDir[fingerId, CURRENT_FRAME_IDX + 1].magnitude));
			// ラジアンから角度に変換
			radian *= Mathf.Rad2Deg;
			if (radian > dirChangedThresholdDegree) return true;

			return false;
		}

		// 今はx,yが画面指方向で、それに対しての移動量(pixel)の平均を出しているが、
		// 本来x,yはワールド空間で取りたい。ワールド空間で取る場合でも方向ではなく移動量。
		public Vector3 velocityAverage(int fingerId = 0)
		{
			// 押した瞬間は必ずゼロ
			if (mIsTouchStart[fingerId, CURRENT_FRAME_IDX]) {
				return Vector3.zero;
			}

			Vector3 velocitySum = Vector3.zero;		// 平均を出すために移動量の和を取る
			int target = 0;							// 平均を取るデータの数

			for(int i = 0; i < MAX_FRAME_NUM - 1; ++i) {
				// 現在のフレームでタッチしていなかったら、抜ける
				if (mIsTouch[fingerId, i] == false
				&& mIsTouchEnd[fingerId, i] == false) {

					break;
				}

				// 1フレーム前にタッチしていなかったら、抜ける
				if (mIsTouch[fingerId, i + 1] == false
				&& mIsTouchStart[fingerId, i + 1] == false) {

					break;
				}

				// フレーム移動差分にフレーム時間を掛けた値をとる
				Vector3 screenPos = (mCurrentPos[fingerId, i] - mCurrentPos[fingerId, i + 1])*mDeltaTime[i];
				if (screenPos != Vector3.zero) {
					velocitySum += screenPos;
					target++;
				}
			}

			// 速度の平均は和を取った総数で割ればいい
			if (target != 0) {
				velocitySum /= target;
			}

			return velocitySum;
		}

#if UNITY_EDITOR
		void OnDrawGizmos()
		{
    		// 現在のタッチ座標をワールドに変換
			Vector3 newCurrentPos = Camera.main.ScreenToWorldPoint(mCurrentPos[0,CURRENT_FRAME_IDX]);

			// ドラッグ方向
			Gizmos.color = Color.red;
			Gizmos.DrawRay(newCurrentPos, mCurrnetDir[0,CURRENT_FRAME_IDX]);

			// 前フレームのドラッグ方向
			Gizmos.color = Color.blue;
			Gizmos.DrawRay(newCurrentPos, mCurrnetDir[0,CURRENT_FRAME_IDX + 1]);
		}
#endif
    }
}
