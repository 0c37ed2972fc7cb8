/*
 * Stage-select child scene of the title. Awake reads the opened and last-selected stages from save
 * data and spawns one soap object per stage number from StageManager, laid out in a row so the
 * selected one sits at the origin. Start spawns the screen UI and syncs the arrows and
 * StageManager's level. The selection changes through addSelectedStage steps or through the swipe
 * calls startSwipe, whileSwipe and endSwipe. updateScene slides every soap toward its slot each
 * frame, quickly while dragging and more slowly after release. Medal counters are filled through
 * the add methods and compared against the stage count.
 */
using UnityEngine;

namespace callevan
{
    public class TitleStageSelectScene : Scene
    {

        /// <summary>
        /// Last selectable stage number, StageManager's total minus one; selectable stages run from
        /// mFirstStage, 1, up to this value.
        /// </summary>
        int mStageSum = 1;
        int mSelectedStage;
        int mOpenedStage;
        int mBronzeStage;
        int mSilverStage;
        int mGoldStage;
        bool mIsClearAllStage = false;

        /// <summary>
        /// Horizontal spacing between soaps; slot i sits at mStepPos * i minus mStepPos * selected.
        /// </summary>
        Vector3 mStepPos = new Vector3(12.0f, 0.0f, 0.0f);
        /// <summary>
        /// PositiveInfinity means no swipe is in progress; startSwipe sets a real value and
        /// endSwipe restores this one.
        /// </summary>
        float mTouchPosX = float.PositiveInfinity;
        GameObject mScreen;
        GameObject[] mStageSelectSoaps;

        /// <summary>
        /// Average swipe speed, in world units per second, at which a short swipe still changes
        /// stage by one.
        /// </summary>
        const float kStageChangeSwipeSpeed = 14.0f;

        public const int mFirstStage = 1;                    // 最初の選択状態
        public const string mOpenStageSaveKey = ":opened_stage"; // 開放された(クリアした)ステージまでの数値格納キー.
        public const string mLastStageSaveKey = ":last_stage";   // 最後に選択されてるステージを格納するキー.

        /// <summary>
        /// World-space horizontal drag since startSwipe; negative when dragging left.
        /// </summary>
        float mSwipeLength;

        /// <summary>
        /// Time.time when the swipe began, used to get the swipe's average speed.
        /// </summary>
        float mSwipeTimer;

        public int StageSum
        {
            get
            {
                return mStageSum;
            }
        }

        public int OpenedStage
        {
            get
            {
                return mOpenedStage;
            }
        }

        public TitleStageSelectScene()
        {

        }

        protected override void awakeScene()
        {

            mStageSum = StageManager.Instance.getStageNumberSum() - 1;
            mOpenedStage = SaveDataManager.getData(mOpenStageSaveKey, mFirstStage);
            // A saved value beyond the last stage means every stage is cleared; the value is then
            // capped to mStageSum.
            mIsClearAllStage = (mOpenedStage > mStageSum);
            mOpenedStage = Mathf.Min(mOpenedStage, mStageSum);
            // Not clamped here; startScene's addSelectedStage(0) brings it into range.
            mSelectedStage = SaveDataManager.getData(mLastStageSaveKey, mFirstStage);
            Vector3 originCellPos = Vector3.zero;

            // Holds getStageNumberSum() soaps, indices 0 to mStageSum. Index 0 is never
            // selectable, since selection is clamped to at least 1.
            mStageSelectSoaps = new GameObject[StageManager.Instance.getStageNumberSum()];
            for (int i = 0; i < mStageSelectSoaps.Length; i++)
            {
                GameObject stageSelectingSoap = Scene.makeGameObject("callevan/Prefabs/UI/StageSelectSoap", SceneObjects);
                // Example: with stage 2 selected, soap 0 starts at x -24, soap 2 at 0 and soap 3
                // at 12.
                stageSelectingSoap.transform.position = originCellPos + mStepPos * (i - mSelectedStage);
                stageSelectingSoap.GetComponent<StageSelectSoap>().StageNum = i;
                mStageSelectSoaps[i] = stageSelectingSoap;
            }
        }

        protected override void startScene()
        {

            Scene.makeGameObject("callevan/Prefabs/UI/TitleStageSelectScreen", SceneObjects);
            // Found by its clone name under the Objects container built in Scene.Awake.
            mScreen = transform.FindChild("Objects").FindChild("TitleStageSelectScreen(Clone)").gameObject;
            addSelectedStage(0);

            hideArrows();
            StageManager.Instance.setLevel(mSelectedStage);

        }

        protected override void updateScene()
        {
            // Not swiping: each soap moves toward its slot by at most 60 units per second, and the
            // Min stops it exactly on target without overshoot.
            if (mTouchPosX == float.PositiveInfinity )
            {
                Vector3 translate = -mStepPos * mSelectedStage;
                for (int i = 0; i < mStageSelectSoaps.Length; i++)
                {
                    Vector3 target = mStepPos * i + translate;
                    Vector3 direction = (target - mStageSelectSoaps[i].transform.position).normalized;
                    float length = Mathf.Min((target - mStageSelectSoaps[i].transform.position).magnitude, 60.0f * Time.deltaTime);
                    mStageSelectSoaps[i].transform.position += direction * length;
                }
            }
            else
            {
                // Swiping: the row follows the drag by mSwipeLength, clamped so the view stays
                // between stage 1 and the last opened stage.
                Vector3 translate = -mStepPos * mSelectedStage + new Vector3(mSwipeLength, 0.0f, 0.0f);
                const float moveLimitMin = 1.0f;
                // Example: with a step of 12 and 5 open stages, the offset is clamped to between
                // -60 and -12.
                float setX = Mathf.Clamp(translate.x, -mStepPos.x*mOpenedStage, -mStepPos.x*moveLimitMin);
                translate = new Vector3(setX, translate.y, translate.z);
                for (int i = 0; i < mStageSelectSoaps.Length; i++)
                {
                    Vector3 target = mStepPos * i + translate;
                    Vector3 direction = (target - mStageSelectSoaps[i].transform.position).normalized;
                    // At 1000 units per second the row stays almost on the finger.
                    float length = Mathf.Min((target - mStageSelectSoaps[i].transform.position).magnitude, 1000.0f * Time.deltaTime);
                    mStageSelectSoaps[i].transform.position += direction * length;
                }
            }

        }

        /// <summary>
        /// Moves the selection by num, clamped to 1 to mOpenedStage, and does nothing if the clamp
        /// leaves it unchanged. Otherwise it plays In on the new soap and Out on its neighbour,
        /// then syncs StageManager and the arrows and plays the select sound.
        /// </summary>
        public void addSelectedStage(int num)
        {
            int oldStage = mSelectedStage;
            mSelectedStage += num;
            mSelectedStage = Mathf.Clamp(mSelectedStage, mFirstStage, mOpenedStage);
            if( mSelectedStage == oldStage )
            {
                return;
            }
            // Out goes to the soap just below the new one, which is the old stage only for single
            // steps; num 0 triggers neither animation.
            if(num > 0)
            {
                mStageSelectSoaps[mSelectedStage].transform.FindChild("Soap").GetComponent<Animator>().SetTrigger("In");
                // The selection is at least 1, so this index never drops below 0.
                if(mSelectedStage-1 >= 0)
                {
                    mStageSelectSoaps[mSelectedStage-1].transform.FindChild("Soap").GetComponent<Animator>().SetTrigger("Out");
                }

            }
            if(num < 0)
            {
                mStageSelectSoaps[mSelectedStage].transform.FindChild("Soap").GetComponent<Animator>().SetTrigger("In");
                if(mSelectedStage+1 < mStageSelectSoaps.Length)
                {
                    mStageSelectSoaps[mSelectedStage+1].transform.FindChild("Soap").GetComponent<Animator>().SetTrigger("Out");
                }
            }

            StageManager.Instance.setLevel(mSelectedStage);

            hideArrows();
            SoundManager.instance.sound.PlayByOrder("ui_touch_enter_my_j_01");

        }

        /// <summary>
        /// Stored under the last-stage key, which awakeScene reads back.
        /// </summary>
        public void saveSelectedStage()
        {
            SaveDataManager.saveData(mLastStageSaveKey, mSelectedStage);
        }

        public void startSwipe()
        {

            // The mouse position is converted to world x, so the swipe length uses the same units
            // as mStepPos.
            mTouchPosX = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z)).x;
            mSwipeLength = 0.0f;
            mSwipeTimer = Time.time;

        }

        public void whileSwipe()
        {

            float xPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z)).x;

            mSwipeLength = xPos - mTouchPosX;

        }

        public void endSwipe()
        {

            mTouchPosX = float.PositiveInfinity;

            // Snaps to the nearest whole step, with the sign flipped because dragging left moves
            // to higher stages. Example: a length of -20 with a step of 12 rounds -1.67 to -2,
            // which becomes 2.
            int swipeNum = -Mathf.RoundToInt(mSwipeLength/mStepPos.x);

            // A swipe shorter than half a step still moves one stage if it is fast enough. For
            // example, -4 units over 0.2 s is 20 per second, which reaches 14, so the stage goes
            // up by one.
            if (swipeNum == 0 && Mathf.Abs(mSwipeLength / (Time.time - mSwipeTimer)) >= kStageChangeSwipeSpeed)
            {
                swipeNum += (mSwipeLength < 0) ? 1 : -1;
            }

            int oldStage = mSelectedStage;
            mSelectedStage += swipeNum;
            // Unlike addSelectedStage, this path sets no In or Out animation triggers.
            mSelectedStage = Mathf.Clamp(mSelectedStage, mFirstStage, mOpenedStage);
            StageManager.Instance.setLevel(mSelectedStage);

            hideArrows();
            // The sound plays only when the clamp leaves a real change.
            if (mSelectedStage != oldStage)
            {
                SoundManager.instance.sound.PlayByOrder("ui_touch_enter_my_j_01");
            }
        }

        /// <summary>
        /// Counters start at 0 and only increase, so each call is expected once per stage medal.
        /// </summary>
        public void addGoldStageNum()
        {
            mGoldStage++;
        }

        public void addSilverStageNum()
        {
            mSilverStage++;
        }

        public void addBronzeStageNum()
        {
            mBronzeStage++;
        }

        /// <summary>
        /// True once the gold count reaches the number of selectable stages, mStageSum.
        /// </summary>
        public bool isAllGold()
        {
            return mGoldStage >= mStageSum;
        }

        public bool isAllSilver()
        {
            return mSilverStage >= mStageSum;
        }

        public bool isAllBronze()
        {
            return mBronzeStage >= mStageSum;
        }

        /// <summary>
        /// Fixed in awakeScene from the saved opened-stage value.
        /// </summary>
        public bool isAllStageClear()
        {
            return mIsClearAllStage;
        }

        private void hideArrows()
        {
            // The left arrow hides on the first stage and the right arrow hides on the last opened
            // stage.
            mScreen.transform.FindChild("Triangle_left").gameObject.SetActive(!(mSelectedStage <= mFirstStage));
            mScreen.transform.FindChild("Triangle_right").gameObject.SetActive((mSelectedStage < mOpenedStage));
        }


    }

}
