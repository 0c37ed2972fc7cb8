/*
 * Title-screen child scene: startScene instantiates the title screen prefab under SceneObjects.
 */
using UnityEngine;

namespace callevan {
    public class TitleTitleScene : Scene {

        public TitleTitleScene() {

        }

        protected override void awakeScene() {

        }

        protected override void startScene() {
            Scene.makeGameObject("callevan/Prefabs/UI/TitleTitleScreen", SceneObjects);
        }

        protected override void updateScene() {

        }

    }

}
