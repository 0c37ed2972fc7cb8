/*
 * The static Sound.Controller reads the SoundController that this singleton's Awake takes from the
 * same object.
 */
using UnityEngine;

namespace callevan
{
public class SoundManager : IMonoSingleton<SoundManager>
{
	// 設定ファイル
	[HideInInspector]
	public SoundController sound;
	
	void Awake(){
		sound = GetComponent<SoundController>();
	}
}
// アクセスポイント
public static class Sound
{
	// サウンド操作
	public static SoundController Controller { get{ return SoundManager.instance.sound; } }
}
}
