using UnityEngine;
using callevan;

namespace submit
{	// アプリ pause 時に処理を実現するスクリプト.

	public class sub_OnAppPause : MonoBehaviour
	{
		// common.
		SoundEnvInterface soundEnvInterface = null;				// シーン内に配置されいている必要がある.

		void Awake()
		{
			// The SoundEnvInterface is looked up once in Awake; if none is found, pause events do
			// nothing.
			soundEnvInterface = FindObjectOfType<SoundEnvInterface>();
		}

		// common. アプリ pauseで処理を実現する. (homeボタン戻しもiphone pauseが有効になっている).
		void OnApplicationPause(bool pauseStatus)
		{
			if (soundEnvInterface)
			{
				soundEnvInterface.OnApplicationPauseAdd( pauseStatus );
			}
		}
	}
}
