/*
 * Bubble handling for the game: the manager spawns bubbles, keeps the live bubble and
 * bubble-ability lists that other code reads, and moves one bubble through a touch gesture. A
 * touch gesture runs in order: screenTapStartCheck picks the bubble under the touch, then
 * screenDraggingCheck and screenDragEndCheck may turn the drag into a flick. The mDraggingBubble
 * and mRayHitBubble fields carry state from one step to the next, and a flick clears mRayHitBubble
 * so that a bubble is launched at most once per touch. Settings are loaded in Start, so most
 * members need Start to have run first.
 */
using UnityEngine;
using System.Collections;

namespace callevan
{
	public class BubbleManager : SingletonMonoBehaviour<BubbleManager>
	{
		//定数。画面ドラッグしている間のHandIconを削除する速度の閾値
		private const float HAND_ICON_DESROY_SPEED_THRESHOLD = 1f;
		
		//定数。初期エントリを開始するとき、Bobbleのレベル開始
		public const int BUBBLE_INIT_LEVEL = 1;
		
		//変数
		private ArrayList   mBubbleLists            = new ArrayList();
		/// <summary>
		/// Both lists hold untyped references, so every read casts back to Bubble or
		/// BubbleAbilityBase.
		/// </summary>
		private ArrayList   mBubbleAbilityLists     = new ArrayList();
		
		private Bubble      mDraggingBubble;//ドラフトしたBobble
		private BubbleSettings mBubbleSettings;//defaultに設定

		private int mDefaultBubbleLevel = BUBBLE_INIT_LEVEL;		//*base level bubble settings
		/// <summary>
		/// Holds the collider radius the dragged bubble had before it was picked, so the next tap
		/// can put that radius back.
		/// </summary>
		private float mDefaultDraggingBubbleColliderRaidus;
		private int mMadeBubbleNum;								//すでにbubble pop数
		private int mDeleteHandIconNum;							//broken hand icon number
		/// <summary>
		/// Set only when a tap picks a bubble and cleared by a flick; the drag and drag-end checks
		/// do nothing while it is false.
		/// </summary>
		private bool mRayHitBubble;								//ray bubbleにtouchしているかどうか

		//プロパティ
		//bubbleList参照
		public ArrayList bubbleLists        { get { return mBubbleLists; } }
		//bubbleAbilityList参照
		public ArrayList bubbleAbilityList  { get { return mBubbleAbilityLists; } }
		//BubbleSettings参照
		public BubbleSettings bubbleSettings { get { return mBubbleSettings; } }

		//FunctionInfo
		//draggingBubbleMethodInfo取得
		public Bubble getDraggingBubble()
		{
			return mDraggingBubble;
		}

		//makebubbleのmaxNum取得
		public bool enableMakeBubble()
		{
			// makeBubble does not check this limit itself, so callers must test it before
			// spawning.
			return (mBubbleLists.Count < mBubbleSettings.BubbleMng.MaxBubbleNum);
		}

		public int getDefaultBubbleLevel()
		{
			return mDefaultBubbleLevel;
		}

		public void addDefaultBubbleLevel ()
		{
			// Wraps back to BUBBLE_INIT_LEVEL instead of going past the data table: with
			// BubbleData.Length 5, the level goes 1, 2, 3, 4 and then returns to 1, so index 0 is
			// never the default.
			mDefaultBubbleLevel++;
			
			if( mDefaultBubbleLevel >= BubbleManager.Instance.bubbleSettings.BubbleData.Length )
			{
				mDefaultBubbleLevel = BUBBLE_INIT_LEVEL;
			}
		}

		/// <summary>
		/// For example, with BubbleData.Length 5, a request of 9 becomes 4 and a request of 0
		/// becomes 1.
		/// </summary>
		public void setDefaultBubbleLevel(int level)
		{
			// The upper bound is the last index of BubbleData.
			mDefaultBubbleLevel = Mathf.Clamp(level, BUBBLE_INIT_LEVEL, BubbleManager.Instance.bubbleSettings.BubbleData.Length - 1);
		}
		
		// Use this for initialization
		void Start () 
		{	
			mDraggingBubble = null;
			bubbleAbilityList.Clear();
			mDefaultDraggingBubbleColliderRaidus = 0;	
			mRayHitBubble = false;
			
			//setting load
			mBubbleSettings = Resources.Load("callevan/ScriptableObjects/BubbleSettings") as BubbleSettings;
			
			//bubble gameObject setting, bubbleLevel
			mBubbleLists.Clear();
			
			//読み込み初期化
			mMadeBubbleNum = 0;
			// Reads from the settings loaded just above, so a missing resource asset makes the
			// `as` cast yield null and this line fails.
			mDeleteHandIconNum = mBubbleSettings.Soap.DeleteHandIconNum;
		}
		
		// Update is called once per frame
		void Update () 
		{	
		}
		
		//タッチスクリーンを一定時間押し続けると
		public void screenTapStartCheck()
		{	
//			screen touchしたobject inspection。RayCast
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The ScreenToWorldPoint result carries the camera's depth, so z is flattened to the
			// 2D plane before the physics query.
			touchPos.z = 0.0f;
			// A ray with zero direction only returns colliders that overlap the touch point.
			RaycastHit2D[] raycastHits = Physics2D.RaycastAll(touchPos, Vector2.zero);
			mRayHitBubble = false;
			
			if(raycastHits.Length <= 0 )
			{
				return;
			}
			
			//dragging bubble while another bubble touch init dragging
			if(mDraggingBubble != null)
			{
				// The earlier bubble gets its drag flag and its original collider radius back
				// before a new bubble is chosen, so only one bubble is enlarged at a time.
				mDraggingBubble.setDrag(false);
				mDraggingBubble.GetComponent<CircleCollider2D>().radius = mDefaultDraggingBubbleColliderRaidus;
				mDraggingBubble = null;
			}
					
			//一番近い円のみ直人checkしてdragging bubble指定する
			float topDistance = float.MaxValue;
			// Any hit on the Soap layer ends the search with nothing picked, even if bubbles were
			// hit too.
			foreach(RaycastHit2D raycastHit in raycastHits)
			{
				//soap hit 
				if(raycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Soap"))
				{
					mDraggingBubble = null;
					return;
				}
					
				//bubble hit
				if(raycastHit.collider.gameObject.layer == LayerMask.NameToLayer("BubbleTouch"))
				{
					// The touch collider sits on a child object, so the Bubble component is read
					// from its parent.
					Bubble targetBubble   = raycastHit.collider.transform.parent.gameObject.GetComponent< Bubble >();
					// Scores the hit by how far the touch lies from the bubble's edge rather than
					// its centre: a touch 2 units from the centre of a bubble with radius 1.5
					// scores 0.5, and the lowest score wins.
					float  distance 	  = (touchPos - targetBubble.transform.position).magnitude - targetBubble.getBubbleRaidus();//BubbleRaidusを取得
					if(distance < topDistance)
					{
						topDistance 		  = distance;
						mDraggingBubble = targetBubble;
					}
				}
			}
			
			if(mDraggingBubble == null)
			{
				return;
			}
			
			//ドラッグしたらbubble speedを0に設定
			mRayHitBubble = true;	
			//bubbleはドラッグしている状態reset
			mDraggingBubble.setDrag(true);
			// The bubble is stopped so that it stays under the finger while it is held.
			mDraggingBubble.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			//touchできる範囲を広く設定、指がbubbleを外れて逃すかなるか理由でbubbleが飛び出す類のゲームの責任を弱化させてはならない
			mDefaultDraggingBubbleColliderRaidus = mDraggingBubble.GetComponent<CircleCollider2D>().radius;//default値を記録
			// The setting is subtracted from the radius, not multiplied: a radius of 1 with a rate
			// of 0.2 becomes 0.8.
			mDraggingBubble.GetComponent<CircleCollider2D>().radius = mDefaultDraggingBubbleColliderRaidus - mBubbleSettings.BubbleMng.DragBubbleRadiusRate;
			mDraggingBubble.GetComponent<BubbleRenderer>().touched();
		}
		
		//screen dragging実行checkするか
		public void screenDraggingCheck()
		{
			if(mDraggingBubble == null)
			{
				return;
			}
			
			// A flick already made during this touch cleared the flag, so later drag frames do not
			// launch the bubble again.
			if( mRayHitBubble == false )
			{
				return;
			}
			
			//もし設定した値より大きく占めればdragging bubbleを拘束しないから飛んで行かせます		
			Vector3 touchStartPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchStartPos(InputManager.sIsSmartPhone == true ?0:0,0);//pc単位testのため０に臨時指定
			Vector3 touPos        = SingletonMonoBehaviour<InputManager>.Instance.getPos(InputManager.sIsSmartPhone == true ?0:0,0);//pc単位testのため０に臨時指定
			// The distance is measured from where the touch began to where the finger is now, not
			// over the last frame.
			float 	inputLength   = (touPos - touchStartPos).magnitude;
			bool 	isFlickedByDistance = inputLength > mBubbleSettings.BubbleMng.FlickDistanceThreshold;
			if(isFlickedByDistance == true)
			{
				Vector3 newVelocity = SingletonMonoBehaviour<InputManager>.Instance.velocityAverage(InputManager.sIsSmartPhone == true ? 0:0)//pc単位testのため０に臨時指定
												* mBubbleSettings.BubbleMng.TouchpannelDragFlickedBubbleMoveSpeedRate;
				// A zero average velocity leaves the bubble still and keeps the flag set, so a
				// later frame can still flick it.
				if(newVelocity.magnitude <= 0)
				{
					return;
				}
				changeBubbleFlickVelocity(newVelocity);
			}
		}

		//タッチスクリーンを押して放す瞬間には呼ばれる
		//\bubbleはタッチスクリーン放す瞬間予定のspeedで飛ぶ
		public void screenDragEndCheck()
		{
			if(mDraggingBubble == null)
			{
				return;
			}
			if( mRayHitBubble == false )
			{
				return;
			}
			
			Vector3 touchStartPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchStartPos(InputManager.sIsSmartPhone == true ?0:0,0);//pc単位testのため０に臨時指定
			Vector3 touPos        = SingletonMonoBehaviour<InputManager>.Instance.getPos(InputManager.sIsSmartPhone == true ?0:0,0);//pc単位testのため０に臨時指定
			float 	inputLength   = (touPos - touchStartPos).magnitude;//touch startからの現在水の位置の差
			//dragging bubble拘束する設定値以上に入力が入った時
			bool 	isFlicked     = inputLength > mBubbleSettings.BubbleMng.FlickUpDistanceThreshold;//long distance flickのチェック変数
			
			//拘束値より高い状態の場合
			if(isFlicked == true)
			{
				// The release uses its own distance threshold and speed rate, which are separate
				// from the ones used during the drag.
				Vector3 newVelocity = SingletonMonoBehaviour<InputManager>.Instance.velocityAverage(InputManager.sIsSmartPhone == true ? 0:0)//pc単位testのため０に臨時指定
												* mBubbleSettings.BubbleMng.TouchpannelDragUpFlickedBubbleMoveSpeedRate;
				if(newVelocity.magnitude <= 0)//speed 0を超えない場合
				{
					return;
				}
				
				changeBubbleFlickVelocity(newVelocity);
			}
		}
		
		//画面
		private void changeBubbleFlickVelocity(Vector3 newVelocity)
		{
			// The speed is capped but the direction is kept: with MaxSpeed 10 and a velocity of
			// (12,16), whose magnitude is 20, the result is (0.6,0.8)*10 = (6,8).
			float maxSpeed = mBubbleSettings.BubbleMng.MaxSpeed;
			if(newVelocity.magnitude >= maxSpeed)
			{
				newVelocity = newVelocity.normalized;
				newVelocity *= maxSpeed;
			}	
			
			mDraggingBubble.GetComponent<Rigidbody2D>().velocity = newVelocity;
			// Clearing the flag makes this a single launch for each tap.
			mRayHitBubble = false;
		}
		
		//機能
		//画面に指定して表示するBobble補給
		public void makeBubble(Vector3 screenPos)
		{
			//bubble creation
			Bubble bubble = (Instantiate(Resources.Load("callevan/Prefabs/Characters/Bubbles/Bubble")) as GameObject)
							.GetComponent<Bubble>();
			// The bubble is listed and parented under the manager, so OnDestroy and the collision
			// checks will see it.
			mBubbleLists.Add(bubble);
			bubble.transform.parent = this.transform;
			//ポジション指定
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
			worldPos.z = 0.0f;
			bubble.transform.position = worldPos;
			bubble.transform.rotation = Quaternion.identity;
			//bubblesound
			IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_my_a_01", worldPos);
			
			//hand icon fade処理
			mMadeBubbleNum++;
			// Because the test is >=, once the count reaches the setting, every later spawn calls
			// the hand icon change again.
			if(mMadeBubbleNum >= mDeleteHandIconNum)
			{
				StageManager.Instance.handIconChangeAnimeFlick();
			}
		}
		
		//bubble ability gameObject creation
		public void makeBubbleAbility(Bubble sourceBubble, string abilityPrefabName)
		{
			GameObject bubbleAbilityObject = Scene.makeGameObject("callevan/Prefabs/Characters/Bubbles/" + abilityPrefabName, this.gameObject);
			//bubble position setting
			BubbleAbilityBase bubbleAbility = bubbleAbilityObject.GetComponent<BubbleAbilityBase>();
			bubbleAbility.transform.localPosition = sourceBubble.transform.localPosition;
			// The ability starts at the source bubble's local position and copies its level, so
			// its strength follows the bubble that spawned it.
			bubbleAbility.init(sourceBubble.level);
			
			//bubble list安置
			bubbleAbilityList.Add(bubbleAbility);
		}
		
		//指定したbubbleを除去
		public void deleteBubble(Bubble killObj)
		{
			//related bubble delete
			for(int i = 0; i < mBubbleLists.Count; i++)
			{
				Bubble compObj = mBubbleLists[i] as Bubble;
				//draggingbubbleに同じあったら空処理
				if(mDraggingBubble != null && killObj.gameObject.GetHashCode() == mDraggingBubble.gameObject.GetHashCode() )
				{
					mDraggingBubble = null;
				}
				
				if(compObj.gameObject.GetHashCode() == killObj.gameObject.GetHashCode())
				{
					mBubbleLists.RemoveAt(i);
					break;
				}
			}
		}
		
		//bubble ability除去
		public void deleteBubble(BubbleAbilityBase killObj)
		{
			//related bubble delete
			for(int i = 0; i < mBubbleAbilityLists.Count; i++)
			{
				BubbleAbilityBase compObj = mBubbleAbilityLists[i] as BubbleAbilityBase;
				
				if(compObj.gameObject.GetHashCode() == killObj.gameObject.GetHashCode())
				{
					mBubbleAbilityLists.RemoveAt(i);
					break;
				}
			}
		}
		
		void OnDestroy()
		{
			// Going backwards lets RemoveAt drop each entry without moving the ones not yet
			// visited.
			for(int i = mBubbleLists.Count - 1; i >= 0; i--)
			{
				Bubble destroyObj = mBubbleLists[i] as Bubble;
				mBubbleLists.RemoveAt(i);
				Destroy(destroyObj.gameObject);
			}
			for(int j = mBubbleAbilityLists.Count - 1; j >= 0; j--)
			{
				BubbleAbilityBase destroyAbilityObj = mBubbleAbilityLists[j] as BubbleAbilityBase;
				mBubbleAbilityLists.RemoveAt(j);
				Destroy(destroyAbilityObj.gameObject);
			}
		}
		
		//全部破壊してgame exit時にbubbleListに全部捨てる
		public override void destroyAllObjects()
		{
			// Only the lists are emptied here; the listed objects are not destroyed by this method
			// itself.
			base.destroyAllObjects();
			mBubbleAbilityLists.Clear();
			mBubbleLists.Clear();
		}
		
		//bubbleが波形に乗って流れているか checking
		public bool isBubbleMove()
		{
			for(int i = 0; i < mBubbleLists.Count; i++)
			{
				Bubble targetBubble = mBubbleLists[i] as Bubble;
				// Returns true as soon as any bubble moves at 1 unit per second or faster; an
				// empty list gives false.
				if(targetBubble.GetComponent<Rigidbody2D>().velocity.magnitude >= HAND_ICON_DESROY_SPEED_THRESHOLD)
				{
					return true;
				}
			}
			return false;
		}
	}
}
