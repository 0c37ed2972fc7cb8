using UnityEngine;

namespace callevan
{
/// <summary>
/// サウンドの操作
/// </summary>
public class SoundController : cydatra.SoundControllerBase{
	/// <summary>
	/// SoundPlayerを取得.
	/// </summary>
	/// <param name="name">SE名</param>
	public SoundPlayer GetSoundPlayer(string name){
		// Looks up by name in the base controller. A name that is missing, or a player that is not
		// this project's SoundPlayer, gives null.
		cydatra.SoundPlayerBase buff = null;
		if(OutSoundPlayer(name, out buff)){
			return buff as SoundPlayer;
		}
		return null;
	}

	
	/// <summary>
	/// SoundGroupを取得.
	/// </summary>
	/// <param name="name">SE名</param>
	public SoundGroup GetSoundGroup(string name){
		// Same lookup as GetSoundPlayer, but for groups. A non-matching type also gives null.
		cydatra.SoundGroupBase buff = null;
		if(OutSoundGroup(name, out buff)){
			return buff as SoundGroup;
		}
		return null;
	}
}
}
