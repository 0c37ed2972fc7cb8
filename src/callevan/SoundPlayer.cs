/*
 * Sound player that can move playback back between sample marks.
 */
using UnityEngine;
using System;

namespace callevan
{
/// <summary>
/// AudioSource
/// </summary>
public class SoundPlayer : cydatra.SoundPlayerBase{

	[Serializable]
	public class RewindData
	{
		public int	Sample_From;
		public int	Sample_To;
	}
	
	public RewindData[]		RewindDataList;
	
	/// <summary>
	/// サンプルを逆算.
	/// </summary>
	public void rewind(int rewindDataListId)
	{
		// Past Sample_From, playback jumps back by Sample_From minus Sample_To. With From 1000, To
		// 200 and a position of 1200, it lands on 400.
		if(audios.timeSamples > RewindDataList[rewindDataListId].Sample_From)
		{
			audios.timeSamples -=  RewindDataList[rewindDataListId].Sample_From 
				- RewindDataList[rewindDataListId].Sample_To;
		}
		
		playTimer -= Time.deltaTime;
	}
}
}
