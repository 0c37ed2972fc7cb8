/*
 * Base class for the game's scene components. Awake builds two child containers, Objects for
 * prefab instances and Scenes for nested scenes, and then calls awakeScene. Start and Update
 * forward to startScene and updateScene. createChildScene kills existing child scenes before
 * adding a new one, so each screen replaces the previous one.
 */
using UnityEngine;

namespace callevan
{
public abstract class Scene : MonoBehaviour
{

    GameObject mSceneObjects;
    GameObject mChildScenes;

    public GameObject SceneObjects
    {
        get
        {
            return mSceneObjects;
        }
    }

    protected GameObject ChildScenes
    {
        get
        {
            return mChildScenes;
        }
    }

    protected abstract void awakeScene();

    protected abstract void startScene();

    protected abstract void updateScene();

    private void Awake()
    {

        mSceneObjects = new GameObject();
        mSceneObjects.name = "Objects";
        mSceneObjects.transform.SetParent(transform);

        mChildScenes = new GameObject();
        mChildScenes.name = "Scenes";
        mChildScenes.transform.SetParent(transform);

        // The containers exist before awakeScene runs, so subclasses can already spawn into
        // SceneObjects there, as TitleStageSelectScene does.
        awakeScene();
    }

    private void Start()
    {

        startScene();

    }

    private void Update()
    {

        updateScene();

    }

    public Scene createChildScene<T>(string name) where T : Component
    {
        killChildScene();

        GameObject childSceneObject = new GameObject();
        childSceneObject.name = name;
        childSceneObject.transform.SetParent(mChildScenes.transform);

        // The as-cast gives null when T is a Component that is not a Scene.
        return childSceneObject.AddComponent<T>() as Scene;
    }

    public void killChildScene()
    {
        // Destroy is deferred to the end of the frame, so childCount does not shrink during the
        // loop and every child is visited.
        for (int i = 0; i < mChildScenes.transform.childCount; i++)
        {
            Destroy(mChildScenes.transform.GetChild(i).gameObject);
        }
    }

    public static GameObject makeGameObject(string path, GameObject parent)
    {
        // The path is relative to a Resources folder, and the instance is parented under the given
        // container.
        GameObject prefab = Instantiate(Resources.Load(path)) as GameObject;
        prefab.transform.SetParent(parent.transform);

        return prefab;
    }

}

}
