/*
 * Help child scene: startScene instantiates the help screen prefab under SceneObjects, and the
 * other hooks do nothing.
 */
using UnityEngine;

namespace callevan
{
    public class TitleHelpScene : Scene
    {

        public TitleHelpScene()
        {

        }

        protected override void awakeScene()
        {
            
        }

        protected override void startScene()
        {
            Scene.makeGameObject("callevan/Prefabs/UI/TitleHelpScreen", SceneObjects);
        }

        protected override void updateScene()
        {
            
        }

    }

}
