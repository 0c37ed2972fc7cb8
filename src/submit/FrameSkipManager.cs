/*
 * Flags each frame whose gap from the previous Update, measured in Time.time, exceeds safeTime;
 * other code polls isFrameSkip through the lazily found Instance.
 */
using UnityEngine;


namespace submit
{
    public class FrameSkipManager : MonoBehaviour
    {
        //フレーム落ちの基準(秒)同じくらいにして良い。
        private float safeTime = 0.25f;
        private float oldTime;
        [System.NonSerialized]
        public bool isFrameSkip;

        private static FrameSkipManager mInstance = null;
        public static FrameSkipManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<FrameSkipManager>();
                }
                return FrameSkipManager.mInstance;
            }
        }



        void OnDestroy()
        {

            mInstance = null;
        }


        void Awake()
        {
            oldTime = Time.time;
        }
        void Update()
        {
            float deltaTime = Time.time - oldTime;

            // At 60 fps the gap is about 0.017 s, so the flag stays false; a single 0.3 s stall
            // sets it for that one frame only.
            if (deltaTime > safeTime)
            {
                isFrameSkip = true;
            }
            else
            {
                isFrameSkip = false;
            }

            oldTime = Time.time;
        }

    }

}
