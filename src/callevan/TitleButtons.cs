/*
 * Turns a clickable sprite into a menu button: Unity mouse events track press and hover, Update
 * recolors the child sprites while pressed, and a release over the button calls pushed. pushed
 * finds the scene object for ButtonType and asks it to change screens, set a flag, pause or
 * resume, then plays a touch sound. The BGM and SE option buttons toggle sound group mute and show
 * their state by recoloring, and the option back button saves both states. While a popup window is
 * shown, presses are ignored.
 */
using UnityEngine;

namespace callevan
{
    public class TitleButtons : MonoBehaviour
    {
        /// <summary>
        /// Chosen per button through the public ButtonType field; NOT_SET has no action in pushed,
        /// which logs and still plays the enter sound. Unity stores enum fields as numbers, so
        /// inserting a member shifts the values after it and changes what already-assigned buttons
        /// do.
        /// </summary>
        public enum TitleButtonType : byte
        {
            NOT_SET = 0,
            TITLE_START,
            TITLE_RANKING,
            TITLE_OPTION,
            TITLE_HELP,
            RANKING_BACK,
            OPTION_BACK,
            OPTION_BGM,
            OPTION_SE,
            HELP_BACK,
            RESULT_RETRY,
            RESULT_STAGE_SELECT,
            PAUSE_STAGE_SELECT,
            PAUSE_RETRY,
            PAUSE_HELP,
            PAUSE_BACK,
            PAUSE_BUTTON,
            HELP_LEFT,
            HELP_RIGHT,
            STAGE_SELECT_START,
            STAGE_SELECT_BACK,
            STAGE_SELECT_LEFT,
            STAGE_SELECT_RIGHT,
            RANKING_LEFT,
            RANKING_RIGHT,
            OPTION_CREDIT,
            CREDIT_BACK,
            RESULT_NEXT_STAGE,
            STAGE_SELECT_SPECIAL,
        }

        /// <summary>
        /// Number of help pages; the help arrows expect sibling children named HelpSprite0 to
        /// HelpSprite2 under this button's parent.
        /// </summary>
        const int mHelpNum = 3;

        /// <summary>
        /// Save keys for the mute states, written by pushOptionBackButton as 1 when muted and 0
        /// otherwise.
        /// </summary>
        public const string mBGMStatSaveKey = ":bgm_onoff";
        public const string mSEStatSaveKey = ":se_onoff";

        /// <summary>
        /// Set by OnMouseDown, cleared on mouse up or as soon as mouse button 0 is no longer held.
        /// </summary>
        bool mIsClicked;
        /// <summary>
        /// Whether the pointer is over this button's collider, kept by OnMouseEnter and
        /// OnMouseExit.
        /// </summary>
        bool mIsOnMouse;
        /// <summary>
        /// Set by changeButtonOnOff while the button shows its off state, so the end of a press
        /// restores the off look instead of the default colors.
        /// </summary>
        bool mIsGray;
        /// <summary>
        /// True while the pressed recolor is applied, so Update applies and undoes it once per
        /// press rather than every frame.
        /// </summary>
        bool mIsPushedColor;
        public TitleButtonType ButtonType;
        /// <summary>
        /// Child renderers and their colors as captured in Awake; both arrays share indices, and
        /// every recolor starts from these captured colors. Renderers added later are not
        /// recolored.
        /// </summary>
        SpriteRenderer[] mSpriteRenderers;
        Color[] mSpriteDefaultColors;


        /// <summary>
        /// Runs before Start, so the default colors are captured before the option buttons recolor
        /// themselves for an off state.
        /// </summary>
        void Awake()
        {
            mSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            mSpriteDefaultColors = new Color[mSpriteRenderers.Length];
            for (int i = 0; i < mSpriteRenderers.Length; i++) {
                mSpriteDefaultColors[i] = mSpriteRenderers[i].color;
            }
        }

        protected void Start()
        {
            // Option buttons show on when the group's Mute is false, matching the sound state when
            // the screen starts.
            switch ( ButtonType ) {
            case TitleButtonType.OPTION_BGM:
                changeButtonOnOff(!IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("BGM").Mute);
                break;
            case TitleButtonType.OPTION_SE:
                changeButtonOnOff(!IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("SE").Mute);
                break;
            }
        }

        protected void Update()
        {
            // Clears the press once button 0 is no longer held, even if OnMouseUp is not received
            // by this button.
            if ( mIsClicked && !Input.GetMouseButton(0) ) {
                mIsClicked = false;
            }

            // Applies the pressed look once per press: each captured color is converted and given
            // v = 255.
            if ( mIsClicked && mIsOnMouse && !mIsPushedColor ) {
                for ( int i = 0; i < mSpriteRenderers.Length; i++ ) {
                    HSVColor hsv = new HSVColor( mSpriteDefaultColors[i] );
                    hsv.v = 255;
                    mSpriteRenderers[i].color = hsv.color();
                }
                mIsPushedColor = true;
            }

            // Releasing or dragging off undoes the pressed look; a button in its off state returns
            // to the same recolor changeButtonOnOff(false) uses. Dragging back on while still
            // holding reapplies the pressed look.
            if ( mIsPushedColor ) {
                if ( !mIsClicked || !mIsOnMouse ) {
                    if ( !mIsGray ) {
                        for ( int i = 0; i < mSpriteRenderers.Length; i++ ) {
                            mSpriteRenderers[i].color = mSpriteDefaultColors[i];
                        }
                    } else {
                        for ( int i = 0; i < mSpriteRenderers.Length; i++ ) {
                            HSVColor hsv = new HSVColor( mSpriteDefaultColors[i] );
                            hsv.s = 0;
                            mSpriteRenderers[i].color = hsv.color();
                        }
                    }
                    mIsPushedColor = false;
                }
            }
        }

        public void pushed()
        {
            // While a popup is shown the press is dropped entirely: no action, no sound, and the
            // popup is not stopped.
            if ( submit.PopupWindow.Instance.IsPopupWindow() ) {
                return;
            }

            // Each type maps to one handler; some handlers may still do nothing, such as result
            // buttons before the count-up ends.
            switch ( ButtonType )
            {
            case TitleButtonType.TITLE_START:
                pushStartButton();
                break;
            case TitleButtonType.TITLE_RANKING:
                pushRankingButton();
                break;
            case TitleButtonType.TITLE_OPTION:
                pushOptionButton();
                break;
            case TitleButtonType.TITLE_HELP:
                pushHelpButton();
                break;
            case TitleButtonType.RANKING_BACK:
                pushRankingBackButton();
                break;
            case TitleButtonType.OPTION_BACK:
                pushOptionBackButton();
                break;
            case TitleButtonType.OPTION_BGM:
                pushOptionBGMButton();
                break;
            case TitleButtonType.OPTION_SE:
                pushOptionSEButton();
                break;
            case TitleButtonType.HELP_BACK:
                pushHelpBackButton();
                break;
            case TitleButtonType.RESULT_RETRY:
                pushResultRetryButton();
                break;
            case TitleButtonType.RESULT_STAGE_SELECT:
                pushResultStageSelectButton();
                break;
            case TitleButtonType.PAUSE_HELP:
                pushPauseHelpButton();
                break;
            case TitleButtonType.PAUSE_BACK:
                pushPauseBackButton();
                break;
            case TitleButtonType.PAUSE_RETRY:
                pushPauseRetryButton();
                break;
            case TitleButtonType.PAUSE_STAGE_SELECT:
                pushPauseStageSelectButton();
                break;
            case TitleButtonType.PAUSE_BUTTON:
                pushPauseButton();
                break;
            case TitleButtonType.HELP_LEFT:
                pushHelpLeftButton();
                break;
            case TitleButtonType.HELP_RIGHT:
                pushHelpRightButton();
                break;
            case TitleButtonType.STAGE_SELECT_START:
                pushStageSelectStartButton();
                break;
            case TitleButtonType.STAGE_SELECT_BACK:
                pushStageSelectBackButton();
                break;
            case TitleButtonType.STAGE_SELECT_LEFT:
                pushStageSelectLeftButton();
                break;
            case TitleButtonType.STAGE_SELECT_RIGHT:
                pushStageSelectRightButton();
                break;
            case TitleButtonType.RANKING_LEFT:
                pushRankingLeftButton();
                break;
            case TitleButtonType.RANKING_RIGHT:
                pushRankingRightButton();
                break;
            case TitleButtonType.OPTION_CREDIT:
                pushOptionCreditButton();
                break;
            case TitleButtonType.CREDIT_BACK:
                pushCreditBackButton();
                break;
            case TitleButtonType.RESULT_NEXT_STAGE:
                pushResultNextStageButton();
                break;
            case TitleButtonType.STAGE_SELECT_SPECIAL:
                pushStageSelectSpecial();
                break;
            default :
                Debug.Log( "TitleButton: Invalid Button Type" );
                break;
            }

            // The sound is chosen after the action and regardless of whether it took effect, so a
            // result button pressed during the count-up still plays the enter sound; the pause
            // button plays its own sound inside pushPauseButton, and only when pausing is allowed.
            switch ( ButtonType ) {
            case TitleButtonType.RANKING_BACK:
            case TitleButtonType.OPTION_BACK:
            case TitleButtonType.HELP_BACK:
            case TitleButtonType.STAGE_SELECT_BACK:
            case TitleButtonType.CREDIT_BACK:
                SoundManager.instance.sound.PlayByOrder("ui_touch_select_my_d_01");
                break;
            case TitleButtonType.STAGE_SELECT_START:
                SoundManager.instance.sound.PlayByOrder( "ui_telop_gamestart_my_g_01" );
                break;
            case TitleButtonType.PAUSE_BUTTON:
                break;
            default:
                SoundManager.instance.sound.PlayByOrder("ui_touch_enter_my_j_01");
                break;
            }

            submit.PopupWindow.Instance.StopPopupWindow();
        }

        /// <summary>
        /// The title handlers find the TitleScene with FindObjectOfType and request a screen
        /// change, so a TitleScene must exist in the scene.
        /// </summary>
        void pushStartButton()
        {
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.STAGE_SELECT );
        }

        void pushRankingButton()
        {
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.RANKING );
        }

        void pushOptionButton()
        {
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.OPTION );
        }

        void pushHelpButton()
        {
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.HELP );
        }

        void pushRankingBackButton()
        {
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.TITLE );
        }

        void pushOptionBackButton()
        {
            // In this class the mute states are saved only here, so toggles made on the option
            // screen are written when leaving through this button.
            SaveDataManager.saveData(mBGMStatSaveKey, IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("BGM").Mute ? 1 : 0);
            SaveDataManager.saveData(mSEStatSaveKey, IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("SE").Mute ? 1 : 0);
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.TITLE );
        }

        void pushHelpBackButton()
        {
            // When a PauseScene exists the help is closed through it; otherwise the title returns
            // to its main screen.
            if ( FindObjectOfType<PauseScene>() ) {
                FindObjectOfType<PauseScene>().closeHelpScene();
            } else {
                FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.TITLE);
            }
        }

        void pushHelpLeftButton()
        {
            // Finds the active page, hides it and shows the previous one, wrapping around: with 3
            // pages, HelpSprite0 active gives index -1, corrected to 2. If no page is active
            // nothing changes.
            for ( int i = 0; i < mHelpNum; i++ ) {
                GameObject obj = transform.parent.FindChild( "HelpSprite" + i ).gameObject;
                if ( obj.activeSelf ) {
                    obj.SetActive( false );
                    int index = i - 1;
                    if ( index < 0 ) {
                        index = mHelpNum - 1;
                    }
                    transform.parent.FindChild( "HelpSprite" + index ).gameObject.SetActive( true );
                    break;
                }
            }
        }

        void pushHelpRightButton()
        {
            // HelpSprite2 active gives index 3, which wraps to 0. The break is needed here and on
            // the left: without it the loop would reach the newly shown page and move on again.
            for ( int i = 0; i < mHelpNum; i++ ) {
                GameObject obj = transform.parent.FindChild( "HelpSprite" + i ).gameObject;
                if ( obj.activeSelf ) {
                    obj.SetActive( false );
                    int index = i + 1;
                    if ( index >= mHelpNum ) {
                        index = 0;
                    }
                    transform.parent.FindChild( "HelpSprite" + index ).gameObject.SetActive( true );
                    break;
                }
            }
        }

        void pushOptionBGMButton()
        {
            // Flips the group's Mute, then recolors from the new value, so the button shows on
            // while that sound is unmuted.
            IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("BGM").Mute = !IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("BGM").Mute;
            changeButtonOnOff(!IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("BGM").Mute);
        }

        void pushOptionSEButton()
        {
            IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("SE").Mute = !IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("SE").Mute;
            changeButtonOnOff(!IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("SE").Mute);
        }

        void pushResultRetryButton()
        {
            // The GameResultScreen gates the press, while the GameResultScene receives a flag
            // rather than a direct call.
            if ( !FindObjectOfType<GameResultScreen>().isEndCountUp() ) {
                return;        // カウントアップ演出終了後のみ操作可能.
            }
            FindObjectOfType<GameResultScene>().isPushRetry = true;
        }

        void pushResultStageSelectButton()
        {
            if ( !FindObjectOfType<GameResultScreen>().isEndCountUp() ) {
                return;        // カウントアップ演出終了後のみ操作可能.
            }
            FindObjectOfType<GameResultScene>().isPushStageSelect = true;
        }

        void pushPauseRetryButton()
        {
            // Retry sets its flag and also resumes through Pauser, while the stage select button
            // below only sets its flag.
            FindObjectOfType<PauseScene>().isPushRetry = true;
            Pauser.Resume();
        }

        void pushPauseStageSelectButton()
        {
            FindObjectOfType<PauseScene>().isPushStageSelect = true;
        }

        void pushPauseHelpButton()
        {
            FindObjectOfType<PauseScene>().openHelpScene();
        }

        void pushPauseBackButton()
        {
            Pauser.Resume();
        }

        void pushPauseButton()
        {
            // Reads the state of the GameScene on the active scene; pausing and its sound happen
            // only in states StateBase.isEnablePauseScene allows.
            StateBase.StateType stateType = SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene>().stateType;

            if (StateBase.isEnablePauseScene(stateType)) {
                IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("ui_touch_enter_my_j_01");
                Pauser.Pause(true);
            }
        }

        void pushStageSelectStartButton()
        {
            // The flag is set on the TitleScene before its GameObject is destroyed; Unity carries
            // out Destroy at the end of the frame, not at once.
            FindObjectOfType<TitleStageSelectScene>().saveSelectedStage();
            FindObjectOfType<TitleScene>().IsGameStart = true;
	        Destroy( FindObjectOfType<TitleScene>().gameObject );
        }

        void pushStageSelectBackButton()
        {
            // The selected stage is saved on this path as well as on start.
            FindObjectOfType<TitleStageSelectScene>().saveSelectedStage();
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.TITLE );
        }

        void pushStageSelectLeftButton()
        {
            // The stage and ranking arrows pass -1 or +1 to addSelectedStage; any range limit or
            // wrapping happens there.
            FindObjectOfType<TitleStageSelectScene>().addSelectedStage( -1 );
        }

        void pushStageSelectRightButton()
        {
            FindObjectOfType<TitleStageSelectScene>().addSelectedStage( +1 );
        }

        void pushRankingLeftButton()
        {
            FindObjectOfType<TitleRankingScene>().addSelectedStage( -1 );
        }

        void pushRankingRightButton()
        {
            FindObjectOfType<TitleRankingScene>().addSelectedStage( +1 );
        }

        void pushOptionCreditButton()
        {
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.CREDIT );
        }

        void pushCreditBackButton()
        {
            FindObjectOfType<TitleScene>().requestScene( TitleScene.TitleSceneType.OPTION );
        }

        void pushResultNextStageButton()
        {
            if ( !FindObjectOfType<GameResultScreen>().isEndCountUp() ) {
                return;			// カウントアップ演出終了後のみ操作可能.
            }
            FindObjectOfType<GameResultScene>().isPushNextStage = true;
        }

        /// <summary>
        /// Empty here; a subclass that overrides it gives STAGE_SELECT_SPECIAL an action, and
        /// pushed plays the enter sound either way.
        /// </summary>
        protected virtual void pushStageSelectSpecial()
        {
        }

        /// <summary>
        /// Off recolors each sprite from its captured color with s = 0, on restores the captured
        /// colors; mIsGray records which, so Update restores the matching look after a press.
        /// </summary>
        protected void changeButtonOnOff(bool on)
        {
            if ( on ) {
                for ( int i = 0; i < mSpriteRenderers.Length; i++ ) {
                    mSpriteRenderers[i].color = mSpriteDefaultColors[i];
                }
            } else {
                for ( int i = 0; i < mSpriteRenderers.Length; i++ ) {
                    HSVColor hsv = new HSVColor( mSpriteDefaultColors[i] );
                    hsv.s = 0;
                    mSpriteRenderers[i].color = hsv.color();
                }
            }
            mIsGray = !on;
        }

        void OnMouseDown()
        {
            mIsClicked = true;
        }

        void OnMouseUp()
        {
            // Acts only when the release comes while the pointer is still over the button, so
            // pressing and then dragging off cancels the press.
            if ( mIsClicked && mIsOnMouse ) {
                pushed();
            }
            mIsClicked = false;
        }

        void OnMouseExit()
        {
            mIsOnMouse = false;
        }

        void OnMouseEnter()
        {
            mIsOnMouse = true;
        }
    }
}
