/*
 * Drives the in-game HUD: the total score, the player's life counter with its danger marker, up to
 * three enemy life panels, and floating damage numbers. Start looks up the child objects by name
 * and then calls reset, so every setter used before Start either returns early or finds empty
 * lists. Enemy panels are kept in four parallel lists that share one index per panel, and they are
 * moved between named anchor points and their recorded start spots. Other code sets a panel's
 * entry position and then steps the interpolation rate toward 1 to slide it into place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace callevan {
	public class MainGameGui : MonoBehaviour {

		/// <summary>
		/// Upper and lower bounds on the panel count, used both when looking up panels at setup and
		/// when choosing an anchor layout.
		/// </summary>
		const int MAX_ENEMY_LIFE_COUNT	= 3;
		const int MIN_ENEMY_LIFE_COUNT	= 1;

		/// <summary>
		/// World-space shift applied to damage popups that would otherwise land at or above the
		/// configured screen height.
		/// </summary>
		const float DAMGE_POP_UP_FIX_POS_Y = -0.5f;

		Transform mTotalScore = null;
		TextMesh mTotalScoreText = null;

		Transform mPlayerLife = null;
		TextMesh mPlayerLifeText = null;
		GameObject mPlayerLifeDanger = null;

		/// <summary>
		/// Filled only by setupEnemyGUI, which appends to all four enemy lists together, so index N
		/// means the same panel in each.
		/// </summary>
		List<Transform> mEnemyLifes = new List<Transform>();
		List<TextMesh> mEnemyLifeTexts = new List<TextMesh>();
		/// <summary>
		/// World positions captured at setup; these are the resting spots a panel lerps back to
		/// when the rate reaches 1.
		/// </summary>
		List<Vector3> mEnemyLifeStartPositions = new List<Vector3>();

		[SerializeField]Vector3 mEnemyLifeStartScale = Vector3.one;
		/// <summary>
		/// Scale a panel reaches at rate 1; it starts at mEnemyLifeStartScale when it enters.
		/// </summary>
		[SerializeField]Vector3 mEnemyLifeFixScale = new Vector3(0.4f, 0.4f, 1.0f);

		public enum EnemyLifeAnchorType
		{
			NONE = -1,
			LEFT,			//左			
			MIDDLE_LEFT,	//左右中央　左
			CENTER,			// 一体の時、　中央
			MIDDLE_RIGHT,	//左右中央　右
			RIGHT,			//右
			CENTER_FOR_THREE_BOSSES, // 三体の時、 中央
		}
		Dictionary<EnemyLifeAnchorType, Transform> mEnemyLifeAnchors = new Dictionary<EnemyLifeAnchorType, Transform>();

		List<SpriteRenderer> mEnemyLifeIcons = new List<SpriteRenderer>();

		// Use this for initialization
		void Start()
		{
			// Lookups must run before reset, because reset goes through the setters that read
			// these fields.
			this.setupScoreGUI();
			this.setupPlayerGUI();
			this.setupEnemyGUI();
			this.setupEnemyAnchorGUI();
			this.reset();
		}

		// Update is called once per frame
		void Update()
		{	
		}

		//リセットする
		public void reset()
		{
			this.setTotalScore(0);
			// Zero is written to every enemy text, and the panels are then hidden by
			// setEnableEnemyLife(false).
			this.setEnemyLife(0);
			this.setPlayerLife(0);
			this.setEnableEnemyLife(false);
		}

		public void setPlayerLife(int life)
		{
			// This is null until setupPlayerGUI has run.
			if (mPlayerLifeText == null) {
				return;
			}

			// A positive life shows the number and hides the danger marker; zero or a negative
			// value hides the number and shows the danger marker.
			if (0 < life) {
				mPlayerLifeText.text = life.ToString();
				if (!mPlayerLifeText.gameObject.activeSelf) {
					mPlayerLifeText.gameObject.SetActive(true);
				}
				if (mPlayerLifeDanger.activeSelf) {
					mPlayerLifeDanger.SetActive(false);
				}
			} else {
				if (mPlayerLifeText.gameObject.activeSelf) {
					mPlayerLifeText.gameObject.SetActive(false);
				}
				if (!mPlayerLifeDanger.activeSelf) {
					mPlayerLifeDanger.SetActive(true);
				}
			}
		}

		public void hidePlayerLife()
		{
			// Unlike setPlayerLife, this hides both the number and the danger marker.
			if (mPlayerLifeText.gameObject.activeSelf) {
				mPlayerLifeText.gameObject.SetActive(false);
			}
			if (mPlayerLifeDanger.activeSelf) {
				mPlayerLifeDanger.SetActive(false);
			}
		}

		public void setEnemyLife(int life)
		{
			for (int i = 0; i < mEnemyLifeTexts.Count; ++i) {
				this.setEnemyLife(i, life );
			}
		}

		public void setEnemyLife(int no, int life)
		{
			//表示列内平場合
			if (mEnemyLifeTexts.Count <= no) {
				return;
			}

			if (mEnemyLifeTexts[no] != null) {
				mEnemyLifeTexts[no].text = life.ToString();
			}
		}

		public void setTotalScore(int score)
		{
			if (mTotalScoreText != null) {
				mTotalScoreText.text = score.ToString();
			}
		}

		public void setEnableEnemyLife(bool enable)
		{
			for (int i = 0; i < mEnemyLifes.Count; ++i) {
				this.setEnableEnemyLife(i, enable);
			}
		}

		public void setEnableEnemyLife(int no, bool enable)
		{
			//表示するライフがない場合
			if (mEnemyLifes.Count <= no) {
				return;
			}

			mEnemyLifes[no].gameObject.SetActive(enable);
		}

		public void setEnemyLifePosition(int no, Vector3 position)
		{
			//表示するライフがない場合
			if (mEnemyLifes.Count <= no) {
				return;
			}

			mEnemyLifes[no].position = position;
		}

		public void setEnemyLifeIcon(int no, Sprite sprite)
		{
			//表示するライフがない場合
			if (mEnemyLifeIcons.Count <= no) {
				return;
			}

			mEnemyLifeIcons[no].sprite = sprite;
		}

		public void setEnemyLifeDefaultPosition(int no)
		{
			// Moves the panel back to the world position recorded for it at setup.
			this.setEnemyLifePosition(no, mEnemyLifeStartPositions[no]);
		}
		
		public void setEnemyLifeEntryPosition(int no, int max)
		{
			//表示列内平場合
			if (mEnemyLifes.Count <= no) {
				return;
			}
			// Places the panel on its layout anchor at full start scale; this is the rate-0 end of
			// the three-argument setEnemyLifePosition.
			EnemyLifeAnchorType anchor = this.getEnemyLifeAnchorType(no, max);
			mEnemyLifes[no].position = mEnemyLifeAnchors[anchor].position;
			mEnemyLifes[no].localScale = mEnemyLifeStartScale;
		}

		public void setEnemyLifePosition(int no, int max, float rate)
		{
			//表示列内平場合
			if (mEnemyLifes.Count <= no) {
				return;
			}
			EnemyLifeAnchorType anchor = this.getEnemyLifeAnchorType(no, max);
			// Vector3.Lerp clamps the rate to 0..1, so rate 0 puts the panel on its anchor and
			// rate 1 puts it on its start spot. With the default scales, rate 0.5 gives a scale of
			// (0.7, 0.7, 1).
			mEnemyLifes[no].position = Vector3.Lerp(mEnemyLifeAnchors[anchor].position, mEnemyLifeStartPositions[no], rate);
			mEnemyLifes[no].localScale = Vector3.Lerp(mEnemyLifeStartScale, mEnemyLifeFixScale, rate);

		}

		/**
		 * ダメージ値を表示する
		 */ 
		public void popupDamge(int damageValue, Vector3 popPos)
		{
			// The screen-space y coordinate is used only to decide whether the popup needs the
			// downward shift.
			Vector3 screenPos = Camera.main.WorldToScreenPoint(popPos);

			// そのままだとボスの位置が下すぎるので移動
			if(screenPos.y >= Game.Instance.buildSettings.ScreenHeight) {
				popPos.y += DAMGE_POP_UP_FIX_POS_Y;
			}

			// The popup is created as a child of this HUD object, and is then given its value and
			// placed at the world position.
			GameObject popup = Scene.makeGameObject( "callevan/Prefabs/UI/DamagePopUp", this.gameObject );
			popup.GetComponent<DamagePopUp>().init(damageValue);
			popup.transform.position = popPos;

		}

		/**
		 * 属性に応じたAnchorを取得する
		 */
		EnemyLifeAnchorType getEnemyLifeAnchorType(int no, int max)
		{
			// The count is clamped to 1..3. For example, max 5 becomes 3 and max 0 becomes 1. An
			// index with no case in the chosen layout stays NONE.
			max = Mathf.Min(max, MAX_ENEMY_LIFE_COUNT);
			max = Mathf.Max(MIN_ENEMY_LIFE_COUNT, max);
			EnemyLifeAnchorType anchor = EnemyLifeAnchorType.NONE;
			if (max == 1) {
				anchor = EnemyLifeAnchorType.CENTER;
			}

			if (max == 2) {
				switch(no) {
				case 0:
					anchor = EnemyLifeAnchorType.MIDDLE_LEFT;
					break;
				case 1:
					anchor = EnemyLifeAnchorType.MIDDLE_RIGHT;
					break;
				default:
					break;
				};
			}
			if (max == 3) {
				switch(no) {
				case 0:
					// In the three-enemy layout, index 0 takes the middle slot and indexes 1 and 2
					// flank it.
					anchor = EnemyLifeAnchorType.CENTER_FOR_THREE_BOSSES;
					break;
				case 1:
					anchor = EnemyLifeAnchorType.LEFT;
					break;
				case 2:
					anchor = EnemyLifeAnchorType.RIGHT;
					break;
				default:
					break;
				};
			}

			return anchor;
		}

		/**
		 * スコア関連のGUIをセットアップ
		 */
		void setupScoreGUI()
		{
			mTotalScore = transform.FindChild("Score");
			mTotalScoreText = mTotalScore.FindChild("scoreNum").GetComponent<TextMesh>();
		}

		/**
		 * プレイヤーのライフ関連のGUIをセットアップ
		 */
		void setupPlayerGUI()
		{
			mPlayerLife = transform.FindChild("PlayerLife");
			mPlayerLifeText = mPlayerLife.transform.FindChild("LifeText").GetComponent<TextMesh>();
			mPlayerLifeDanger = mPlayerLife.transform.FindChild("Danger").gameObject;
		}

		/**
		 * エネミーの体力関連のGUIをセットアップ
		 */
		void setupEnemyGUI()
		{
			//現在最大で３体のボスが対象
			for (int i = 0; i < MAX_ENEMY_LIFE_COUNT; ++i) {
				// Children are named EnemyLife0, EnemyLife1 and so on, and the search stops at the
				// first missing one. With only EnemyLife0 and EnemyLife1 present, each list ends
				// with two entries.
				Transform life = transform.FindChild("EnemyLife" + i);
				if (life == null) {
					break;
				}
				mEnemyLifes.Add(life);
				mEnemyLifeTexts.Add(life.FindChild("LifeText").GetComponent<TextMesh>());
				mEnemyLifeStartPositions.Add(life.position);
				mEnemyLifeIcons.Add(life.FindChild("EnemyLife_icon").GetComponent<SpriteRenderer>());
			}
		}

		/**
		 *　エネミーライフのアンカーを取得する
		 */
		void setupEnemyAnchorGUI()
		{
			Transform parent = transform.FindChild("EnemyLifeAnchors");
			// One anchor is stored for each layout slot; NONE has no entry.
			mEnemyLifeAnchors.Add( EnemyLifeAnchorType.LEFT, parent.FindChild("AnchorLeft").transform);
			mEnemyLifeAnchors.Add( EnemyLifeAnchorType.MIDDLE_LEFT, parent.FindChild("AnchorMiddleLeft").transform);
			mEnemyLifeAnchors.Add( EnemyLifeAnchorType.CENTER, parent.FindChild("AnchorCenter").transform);
			mEnemyLifeAnchors.Add( EnemyLifeAnchorType.MIDDLE_RIGHT, parent.FindChild("AnchorMiddleRight").transform);
			mEnemyLifeAnchors.Add( EnemyLifeAnchorType.RIGHT, parent.FindChild("AnchorRight").transform);
			mEnemyLifeAnchors.Add( EnemyLifeAnchorType.CENTER_FOR_THREE_BOSSES, parent.FindChild("AnchorCenterForThreeBosses").transform);
		}
	}

}
