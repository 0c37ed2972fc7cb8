/*
 * Option child scene: startScene instantiates the option screen prefab under SceneObjects, and the
 * other hooks do nothing.
 */
using UnityEngine;

namespace callevan
{
    public class TitleOptionScene : Scene
    {

        public TitleOptionScene()
        {

        }

        protected override void awakeScene()
        {
            
        }

        protected override void startScene()
        {
            Scene.makeGameObject("callevan/Prefabs/UI/TitleOptionScreen", SceneObjects);
        }

        protected override void updateScene()
        {
            
        }

    }

}
