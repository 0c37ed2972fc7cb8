/*
 * Turns a 2D sprite into a tappable button: a mouse press over its collider scales it by
 * PushScale, and releasing over the same collider restores size and colour and sends OnTap to the
 * object's components, as TwitterButton receives.
 */
using UnityEngine;

namespace submit
{
    [RequireComponent(typeof(BoxCollider2D))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class GUI_Button : MonoBehaviour
    {
        public Camera GUICamera;

        [HideInInspector]
        public Color defaultColor;
        Collider2D mGotButton;
        bool mIsPush = false;
        Vector3 mPushScale;
        public float PushScale;

        public enum UISound
        {
            UI_ENTER,
            UI_CANCEL
        }

        void Awake()
        {
            defaultColor = gameObject.GetComponent<SpriteRenderer>().color;
            mPushScale = gameObject.transform.localScale * PushScale;
            // Camera.main replaces any camera set in the Inspector, so clicks are always converted
            // with the main camera.
            GUICamera = Camera.main;
        }

        void Update()
        {


            if (Input.GetMouseButtonDown(0))
            {
                Vector3 clickPos = GUICamera.ScreenToWorldPoint(Input.mousePosition);

                Collider2D[] cols = Physics2D.OverlapPointAll(clickPos);
                foreach (Collider2D col in cols)
                {
                    // Colliders are matched by GameObject name; the equality check below against
                    // this object's own collider keeps a same-named object from pressing this one.
                    if (col.name == gameObject.name)
                    {
                        mGotButton = col;
                    }
                }

                if (object.Equals(mGotButton, gameObject.GetComponent<Collider2D>()))
                {
                    mGotButton.transform.localScale = mPushScale;
                    Color c = mGotButton.gameObject.GetComponent<SpriteRenderer>().color;

                    mGotButton.gameObject.GetComponent<SpriteRenderer>().color = c;
                    mIsPush = true;
                }
            }


            if (Input.GetMouseButtonUp(0) && mIsPush)
            {
                // Dividing by PushScale undoes the press: with scale 1 and PushScale 0.9 the
                // pressed size is 0.9, and 0.9 / 0.9 restores 1.
                mGotButton.transform.localScale = mPushScale / PushScale;
                mGotButton.gameObject.GetComponent<SpriteRenderer>().color = defaultColor;

                Vector3 liftPos = GUICamera.ScreenToWorldPoint(Input.mousePosition);

                Collider2D col = Physics2D.OverlapPoint(liftPos);

                // 配置された時に離していた場合はnull
                mIsPush = false;
                if (object.Equals(mGotButton, col))
                {
                    SendMessage("OnTap");
                }

                mGotButton = null;
            }
        }
    }
}
