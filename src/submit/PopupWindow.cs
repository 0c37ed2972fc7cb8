/*
 * Decides when to show a review request popup, keeping its progress in PlayerPrefs as a state
 * (FIRST, LATE_POPUP or NO_POPUP_FOREVER) and a launch count. AddLaunchCount raises the count on
 * each call until the user opts out. DisplayPopupWindowHighScore in FIRST, or DisplayPopupWindow
 * in LATE_POPUP, starts a one-second wait once the count reaches POPUP_COUNT; Update then opens
 * the popup through PopupUtility, polls its result and stores the chosen state.
 */
using UnityEngine;

namespace submit
{
    public class PopupWindow : MonoBehaviour
    {
        static float POPUP_WAIT_TIME = 1.0f;                                            // ポップアップ表示までの待ち時間

        static int POPUP_COUNT = 3;                                                     // ポップアップ起動回数
        static string STATE_KEY = "submit_launch_key_state";                            // PlayerPrefsに記憶するキー文字列
        static string LAUNCH_COUNT_KEY = "submit_launch_key_count";                     // ポップアップ起動回数 キー文字

        /// <summary>
        /// The state is stored and compared as an int, so these explicit values are what
        /// PlayerPrefs holds; renumbering them would change how saved values are read.
        /// </summary>
        public enum STATE
        {
            FIRST = 0,              // 最初  レビューを促す
            LATE_POPUP = 1,         // あとでポップアップ
            NO_POPUP_FOREVER = 2,   // 2度とポップアップしない
        }


        /// これが「スタート画面における "最初表示" の選択肢」
        string url = UrlToReview.url;


        string title;   //ポップアップのタイトル
        string mes; //ポップアップに表示する文章
        string yes_str; //Yes選択肢の文字
        string late_str;    //LATE選択肢の文字
        string no_forever_str;  //No選択肢の文字

        //ポップアップ起動回数
        public int mLaunchCount;

        //現在の状態
        public int mState;

        bool mIsPopup;      //ポップアップ起動されているか判定
        bool mIsPopupWait;  //ポップアップ表示待ちか判定
        bool isPressYes;

        GameTimer mTimer;


        //以下はシングルトンパターン
        private static PopupWindow mInstance = null;  // DestroyするゲームオブジェクトにセットしたManagerを代入

        public static PopupWindow Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<PopupWindow>();
                }
                return PopupWindow.mInstance;
            }
        }



        //以上はシングルトンパターン

        //----------------------------------------
        //ここからスタートメソッド
        void Start()
        {
            if (PopupWindow.GetiOSVersion() < 7.0f)
            {
                title = UrlToReview.ios6Title;
                mes = UrlToReview.ios6Mes;
                yes_str = UrlToReview.ios6Yes;
                late_str = UrlToReview.ios6late;
                no_forever_str = UrlToReview.ios6no_forever;
            }
            else
            {
                title = UrlToReview.title;
                mes = UrlToReview.mes;
                yes_str = UrlToReview.yes;
                late_str = UrlToReview.late;
                no_forever_str = UrlToReview.no_forever;
            }

            mTimer = new GameTimer();
            mTimer.limitTime = POPUP_WAIT_TIME;
            // A default GameTimer is NORMAL, so with limitTime 1 it reports time up one second
            // after each Reset; SetFullTime leaves it full until one of the Display methods resets
            // it.
            mTimer.SetFullTime();


            mState = PlayerPrefs.GetInt(STATE_KEY, 0);
            // Both values are read once here; missing keys give 0, which means FIRST and no
            // counted launches.
            mLaunchCount = PlayerPrefs.GetInt(LAUNCH_COUNT_KEY, 0);
        }

        /// <summary>
        /// ロゴのところで呼ぶ。
        /// </summary>
        public static void AddLaunchCount()
        {
            // いったん貯金箱の中にあるstateをチェックメソッド内に格納して止める
            STATE isPopFlg = (STATE)PlayerPrefs.GetInt(STATE_KEY, 0);

            /// 2度とポップアップしない時はここで止める
            if (isPopFlg == STATE.NO_POPUP_FOREVER)
            {
                // Once the user has opted out, the count stops growing.
                return;
            }

            //現状のPopLaunchCountという貯金箱中の数値を変数isCheckPopupにぶち込む
            int isCheckPopup = PlayerPrefs.GetInt(LAUNCH_COUNT_KEY, 0);


            //プレイヤープレイ時、条件を満たしたらIsCheckPopupにカウント数を追加
            //プレイヤープレイ数をカウントアップ
            isCheckPopup++;

            // Only PlayerPrefs changes; an instance that already ran Start keeps its old
            // mLaunchCount until the next Start.
            PlayerPrefs.SetInt(LAUNCH_COUNT_KEY, isCheckPopup);
            /// この機能はスタートシーンに限らずいつでも設置できる
            /// ロゴで呼び掛けたが、ここで条件スレッショールド
        }


        /// <summary>
        /// launch掛値がポップアップ表示数を超えていたらあとでを表示する
        /// </summary>
        public void DisplayPopupWindow()
        {
            // あとでモードでない場合は帰る
            if (mState != (int)STATE.LATE_POPUP)
            {
                return;
            }


            // With POPUP_COUNT 3, the popup is requested from the third counted launch on; a lower
            // count leaves the call without effect.
            if (mLaunchCount >= POPUP_COUNT)
            {
                // ポップアップ表示待ち時間
                mIsPopupWait = true;

                mIsPopup = false;
                mTimer.Reset();
            }
        }

        /// <summary>
        /// 最初にハイスコア更新したときに呼び出してください
        /// </summary>
        public void DisplayPopupWindowHighScore()
        {
            // 最初の状態でない場合は帰る
            if (mState != (int)STATE.FIRST)
            {
                return;
            }

            if (mLaunchCount >= POPUP_COUNT)
            {
                // ポップアップ表示待ち時間
                mIsPopupWait = true;

                mIsPopup = false;
                mTimer.Reset();
            }
        }



        /// <summary>
        /// Cancels a pending wait and clears the shown flag; the persisted state and count stay as
        /// they are.
        /// </summary>
        public void StopPopupWindow()
        {
            // ポップアップ表示待ち時間
            mIsPopupWait = false;

            mIsPopup = false;
            mTimer.Reset();
        }

        /// <summary>
        /// ポップアップウィンドウが開いているか判定
        /// </summary>
        /// <returns></returns>
        public bool IsPopupWindow()
        {
            return mIsPopup;
        }




        //----------------------------------------
        public static float GetiOSVersion()
        {
            return 10.0f;
        }


        void Update()
        {
            //-------------------
            //ここからポップアップ表示待ちの処理
            if (mIsPopupWait)
            {
                // Update returns true once the second has passed; the popup opens and the count
                // goes back to 0 in both the field and PlayerPrefs, so LATE_POPUP needs three more
                // AddLaunchCount calls before the next request.
                if (mTimer.Update())
                {
                    mIsPopup = true;
                    mIsPopupWait = false;

                    PopupUtility.OpenPopupWindow(title, mes, yes_str, late_str, no_forever_str);
                    mLaunchCount = 0;
                    PlayerPrefs.SetInt(LAUNCH_COUNT_KEY, 0);
                }
                else
                {
                    //ポップアップ表示するか迷っている間に操作されたらポップアップ表示しない
                    if (Input.GetButtonDown("Fire1"))
                    {
                        // A Fire1 press during the wait cancels this request; the count is kept,
                        // so a later call can start a new wait.
                        mIsPopup = false;
                        mIsPopupWait = false;

                        mTimer.Reset();
                    }
                }
            }
            //---------------------
            //ここまでポップアップ表示待ち---------------------------------------------------------------




            if (!mIsPopup)
            {
                return;
            }

            // While the popup is flagged as shown, the result is polled every frame; NONE keeps
            // polling.
            PopupUtility.RESULT result = PopupUtility.getResult();
            switch (result)
            {
                //ポップアップを使用しない    
                case PopupUtility.RESULT.NONE:
                    //ポップアップ中に操作されても無視
                    break;
                //はい
                case PopupUtility.RESULT.OK:
                    // isPressYes is never cleared here, so after the first OK this component
                    // returns before opening the URL again.
                    if (isPressYes) { return; }
                    isPressYes = true;
                    Application.OpenURL(url);

                    mIsPopup = false;
                    //2回目以降の起動時にポップアップ表示しない
                    mState = (int)STATE.NO_POPUP_FOREVER;
                    PlayerPrefs.SetInt(STATE_KEY, mState);

                    break;
                //あとで
                case PopupUtility.RESULT.LATE:

                    mIsPopup = false;
                    // LATE_POPUP moves future requests to DisplayPopupWindow.
                    mState = (int)STATE.LATE_POPUP;
                    PlayerPrefs.SetInt(STATE_KEY, mState);

                    break;
                //今後表示しない
                case PopupUtility.RESULT.NEVER:

                    mIsPopup = false;
                    //2回目以降の起動時にポップアップ表示しない
                    mState = (int)STATE.NO_POPUP_FOREVER;
                    PlayerPrefs.SetInt(STATE_KEY, mState);

                    break;
            }
        }
    }
}
