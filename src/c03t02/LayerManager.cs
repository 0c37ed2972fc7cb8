using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;

namespace c03t02 {
	public class LayerManager : MonoBehaviour {
		/// <summary>
		/// Matches the eight entries in the LayerNames initializer below.
		/// </summary>
		private const int DefaultLayerLength = 8;		// デフォルトのレイヤーの数

		private static LayerManager instance;	// インスタンス

		/*--------------------------------------------------------------------------

			var

		--------------------------------------------------------------------------*/
		[HideInInspector] public Dictionary<string, int> Layer;
		/// <summary>
		/// Indexed by layer position; each entry's targetLayer holds one flag per layer in reversed
		/// order (see setLayerCollision).
		/// </summary>
		[HideInInspector] public LayerCollision[] layerCollision;
		[HideInInspector] public LayerCollision[] layerCollision2D;

		/// <summary>
		/// Either flag set to false skips that physics engine entirely in setLayerCollision.
		/// </summary>
		[SerializeField] bool isUsePhysics		= true;
		[SerializeField] bool isUsePhysics2D	= true;

		// editor
		[HideInInspector] public int			LayerLength		= DefaultLayerLength;
		/// <summary>
		/// Empty strings mark unused slots; both setup passes skip them.
		/// </summary>
		[HideInInspector] public string[]		LayerNames		= { "Default", "TransparentFX", "Ignore Raycast", string.Empty, "Water", "UI", string.Empty, string.Empty };
		[HideInInspector] public bool			LayerNameFoldOut;
		[HideInInspector] public int			SelectIndex;
		[HideInInspector] public bool			LayerCollisionFoldOut;
		[HideInInspector] public bool			LayerCollisionFoldOut2D;
		[HideInInspector] public bool			IsCollisionInitialized;


		/*--------------------------------------------------------------------------

			property

		--------------------------------------------------------------------------*/
		public static LayerManager I {
			get {
				// 見つからなかった場合
				if (instance == null) {
					// If several LayerManager components exist, whichever one the search returns
					// becomes the kept instance.
					instance = (LayerManager)FindObjectOfType(typeof(LayerManager));
					if (instance == null) {
						// シーンにLayerManagerコンポーネントがない場合
						Debug.LogError( "LayerManager.cs I : LayerManager doesn't exist in Scene:" + Application.loadedLevelName + ".");
					}
				}

				// 返却
				return instance;
			}
		}

		/*--------------------------------------------------------------------------

			レイヤー名を呼び出せるようにする

		--------------------------------------------------------------------------*/

		/*---------------------
			Awake()
		---------------------*/
		private void Awake () {
			// シーンに別のインスタンスがあった場合
			if (this != I) {

				// 重複したLayerManagerコンポーネントを破棄
				Debug.Log( "LayerManager.cs Awake() : LayerManager is already instantiated." );
				// Destroys the whole game object, not just this component.
				Destroy( base.gameObject );

			// なかった場合
			} else {

				// シーンが変わっても破棄しない
				DontDestroyOnLoad( base.gameObject );

				// Layer作成
				setLayerDictionary();

				// 衝突判定設定
				setLayerCollision();
			}
		}

		/*---------------------
			Private : setLayerDictionary
		---------------------*/
		private void setLayerDictionary() {
			Layer = new Dictionary<string, int>();

			// レイヤーの設定
			try {
				for (int i = 0; i < LayerNames.Length ; i++) {
					// Unity supports layers 0 to 31, so a 33rd name throws and is logged by the
					// catch below.
					if (i > 31) {
						// IndexOutOfRangeException
						throw new System.IndexOutOfRangeException();
					}

					// Each empty slot gets no dictionary entry, so getLayerIndex fails for it.
					if (LayerNames[i] == string.Empty) {
						// 空だったら飛ばす
						continue;
					}

					// A duplicate name throws ArgumentException, which ends the loop, so names
					// after the duplicate are not added.
					Layer.Add(LayerNames[i], i);
				}

			} catch (System.ArgumentException ex) {
				Debug.LogError(ex.Message);
			} catch (System.IndexOutOfRangeException ex) {
				Debug.LogError(ex.Message);
			}
		}

		/*---------------------
			Private : setLayerCollision
		---------------------*/
		private void setLayerCollision () {

			// Layerの数だけループ
			for (int i = 0; i < LayerNames.Length; i++) {
				if (LayerNames[i] == string.Empty) {
					// 空だったら飛ばす
					continue;
				}

				for (int j = i; j < LayerNames.Length; j++) {
					if (LayerNames[j] == string.Empty) {
						// 空だったら飛ばす
						continue;
					}

					/* --------- 3D --------- */
					if (isUsePhysics) {
						// The flag is read back to front: with 8 names, the pair (i=0, j=0) uses
						// targetLayer[7], and (0, 7) uses targetLayer[0]. A true flag makes the
						// two layers ignore each other. Only pairs with j >= i are visited, which
						// covers each unordered pair once, including a layer with itself.
						Physics.IgnoreLayerCollision(getLayerIndex(LayerNames[i]), getLayerIndex(LayerNames[j]), layerCollision[i].targetLayer[LayerNames.Length - j - 1] );
					}

					/* --------- 2D --------- */
					if (isUsePhysics2D) {
						Physics2D.IgnoreLayerCollision(getLayerIndex(LayerNames[i]), getLayerIndex(LayerNames[j]), layerCollision2D[i].targetLayer[LayerNames.Length - j - 1] );
					}
				}
			}
		}

		/*--------------------------------------------------------------------------

			レイヤーの番号・名前を呼び出せるようにする

		--------------------------------------------------------------------------*/

		/*---------------------
			public : レイヤー番号を取得
		---------------------*/
		public int getLayerIndex (string layerName) {

			// layerNameで検索
			if (Layer.ContainsKey(layerName)) {
				// The stored value is the name's position in LayerNames.
				return Layer[layerName];
			}

			// 見つからない場合
			Debug.LogError("LayerManager.cs getLayerIndex() : Not found " + layerName + " in layers.");
			return -1;
		}

		/*---------------------
			public : レイヤー名を取得
		---------------------*/
		public string getLayerName (int index) {

			// index を検索
			if ( Layer.ContainsValue( index) ) {
				// Scans every entry; if two names ever shared an index, the first one enumerated
				// would be returned.
				return Layer.FirstOrDefault( x => x.Value == index).Key;
			}

			// 見つからない場合
			Debug.LogError("LayerManager.cs getLayerName() : Layer dictionary does not contain value " + index + "."); 
			return null;
		}


		/*--------------------------------------------------------------------------

			レイヤーマスク名を呼び出せるようにする

		--------------------------------------------------------------------------*/

		/*---------------------
			public : レイヤーマスク名を取得
		---------------------*/
		public string getLayerMaskName(string layerName ) {
			// Resolves the index through this manager's dictionary, then asks Unity for that
			// layer's name.
			return getLayerMaskName(getLayerIndex(layerName));
		}

		/*---------------------
			public : レイヤーマスクの番号から名前を取得
		---------------------*/
		public string getLayerMaskName(int index) {
			// An empty result means Unity has no name for the index, and it is reported as null.
			string maskName = LayerMask.LayerToName( index );

			// レイヤーマスクが無効
			if ( maskName == string.Empty) return null;

			return maskName;
		}


		/*--------------------------------------------------------------------------

			その他の関数

		--------------------------------------------------------------------------*/

		/*---------------------
			public : 3Dを使用しているか取得
		---------------------*/
		public bool getIsUsePhysics() { return isUsePhysics; }

		/*---------------------
			public : 2Dを使用しているか取得
		---------------------*/
		public bool getIsUsePhysics2D() { return isUsePhysics2D; }


		/*--------------------------------------------------------------------------

			衝突判定の値

		--------------------------------------------------------------------------*/
		[System.Serializable]
		public class LayerCollision {
			/// <summary>
			/// One flag per layer, set up in the inspector; its order is reversed against
			/// LayerNames.
			/// </summary>
			public bool[]					targetLayer;
		}

	}
}
