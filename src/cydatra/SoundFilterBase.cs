using UnityEngine;

namespace cydatra
{
	/// <summary>
	/// サウンドフィルタ基底クラス (SoundPlayerBase.AddSoundFilter が探すコンポーネント)
	/// </summary>
	public class SoundFilterBase : MonoBehaviour
	{
	}
}
