/*
 * Boots the game from a Unity singleton. Start loads build settings from Resources, letterboxes
 * the main camera to the configured aspect, sets the frame rate, finds the root object, queues the
 * first scene and restores the BGM and SE mute flags from save data. Scene changes happen in two
 * steps: requestScene only records a type, and the next Update destroys the current scene object
 * and builds the new one under the root object. Other classes read the settings, screen scale and
 * active scene through the properties.
 */
using UnityEngine;

namespace callevan {
public class Game : SingletonMonoBehaviour<Game>
{   
    // 定数
    public const bool IsDebug = false;
    
    // 列挙
    public enum SceneType
    {
        NONE = 0,
        GAME = 1,
        MAX = 2
    };

    // メンバー関数宣言
    private void Start()
    {
        mBuildSettings = Resources.Load("callevan/ScriptableObjects/BuildSettings") as BuildSettings;
        Rect rect = this.calcAspect();
        Camera.main.rect = rect;
        // ScreenScale is the world position of the viewport's top-right corner after the rect is
        // applied, so the camera rect must be set first.
        mScreenScale = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
        
        Application.targetFrameRate = mBuildSettings.FrameRate;
                
        mRootObject = GameObject.Find("Game");

        // This only queues the scene; it is created on the first Update, so activeScene is null
        // until then.
        requestScene(SceneType.GAME);

        // セーブデータを読んでboolを取得
        IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("BGM").Mute = SaveDataManager.getData(TitleButtons.mBGMStatSaveKey, 0) > 0;
        // For both groups a saved value above 0 mutes the sound, and the default 0 leaves it on.
        IMonoSingleton<SoundManager>.instance.sound.GetSoundGroup("SE").Mute = SaveDataManager.getData(TitleButtons.mSEStatSaveKey, 0) > 0;
    }
    
    private void Update()
    {
        if (mRequestSceneType != SceneType.NONE)
        {
            // Unity defers Destroy to the end of the frame, so the old and new scene objects
            // coexist briefly.
            if (mActiveScene != null)
                Destroy(mActiveScene.gameObject);

            switch (mRequestSceneType)
            {
            case SceneType.GAME:
                mActiveScene = createScene<GameScene>("GameScene", RootObject) as Scene;
                break;
            }
            
            // The request is cleared last, so each request builds a scene once.
            mActiveSceneType = mRequestSceneType;
            mRequestSceneType = SceneType.NONE;
        }        
    }
	
	// プロパティ宣言
    public GameObject RootObject { get { return mRootObject; } }
    public SceneType ActiveSceneType { get { return mActiveSceneType; } }
    public DebugSettings DebugSettings { get { return mDebugSettings; } }
    public Vector3 ScreenScale { get { return mScreenScale; } }
	public BuildSettings buildSettings {get{return mBuildSettings;}}

    // メンバー関数宣言
    public void requestScene(SceneType type)
    {
        mRequestSceneType = type;
    }
    public Scene createScene<T>(string name, GameObject parent) where T : Component
	{
		GameObject o = new GameObject();
		o.name = name;
        o.transform.SetParent(parent.transform);
		// The as cast yields null when T does not derive from Scene, even though the component is
		// still added.
		return o.AddComponent<T>() as Scene;
	}
	
	// プロパティ宣言
	public Scene activeScene {get {return mActiveScene;}}

    // メンバー関数宣言
    private Rect calcAspect()
    {
        // Returns a viewport rect that keeps the configured aspect. Example: 1080x1920 configured
        // (0.5625) on a 1536x2048 screen (0.75) gives ratio 1.333, so the else branch pillarboxes
        // with x 0.125 and width 0.75. A narrower screen takes the first branch and letterboxes
        // top and bottom.
        float desirableAspect = (float)mBuildSettings.ScreenWidth / (float)mBuildSettings.ScreenHeight;
        float currentAspect = (float)Screen.width / (float)Screen.height;
        float ratio = currentAspect / desirableAspect;
        Rect rect = new Rect(0, 0, 1, 1);
        if (1.0f > ratio)
        {
            rect.x = 0;
            rect.width = 1;
            rect.y = (1 - ratio) / 2;
            rect.height = ratio;
        }
        else
        {
            ratio = 1.0f / ratio;
            rect.x = (1 - ratio) / 2;
            rect.width = ratio;
            rect.y = 0;
            rect.height = 1;
        }

        return rect;
    }
    
    private Scene mActiveScene = null;
    
    // メンバー変数宣言
    private SceneType mActiveSceneType = SceneType.NONE;
    private SceneType mRequestSceneType = SceneType.NONE;
    private GameObject mRootObject = null;
    private BuildSettings mBuildSettings = null;
    private DebugSettings mDebugSettings = null;
    private Vector3 mScreenScale = Vector3.zero;    
}
}
