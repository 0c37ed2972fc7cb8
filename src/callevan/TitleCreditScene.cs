/*
 * Credit child scene: startScene instantiates the credit screen prefab under SceneObjects, and the
 * other hooks do nothing.
 */
using UnityEngine;

namespace callevan
{
    public class TitleCreditScene : Scene
    {

        public TitleCreditScene()
        {

        }

        protected override void awakeScene()
        {
            
        }

        protected override void startScene()
        {
            Scene.makeGameObject("callevan/Prefabs/UI/TitleCreditScreen", SceneObjects);
        }

        protected override void updateScene()
        {
            
        }

    }

}
