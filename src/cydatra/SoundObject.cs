using UnityEngine;

namespace cydatra
{
	/// <summary>
	/// サウンドオブジェクト
	/// </summary>
	public class SoundObject : MonoBehaviour
	{
		/// <summary>
		/// マスタートランスフォーム (加算される)
		/// </summary>
		[HideInInspector]
		public SoundObject	master;

		/// <summary>
		/// 自身のID (0～)
		/// </summary>
		[HideInInspector]
		public int 			id;

		/// <summary>
		/// 音量マスター値 (親を辿って積算した値)
		/// </summary>
		public virtual float MasterVolume
		{
			// Walks up the master chain; the root has no master and returns 1, so the volume at
			// any level is whatever the topmost override yields.
			get{ return master ? master.MasterVolume : 1f; }
		}

		/// <summary>
		/// 子階層を辿ってSetupを呼ぶ (master + id 設定)
		/// </summary>
		public void Setup( )
		{
			// Recurses through direct children only; a child without a SoundObject stops the walk
			// for its own descendants. Each SoundObject child gets the next id from 0.
			int childId = 0;
			foreach( Transform t in transform )
			{
				SoundObject so = t.GetComponent<SoundObject>();
				if( so != null )
				{
					so.master = this ;
					so.id = childId++ ;
					so.Setup() ;
				}
			}
		}
	}
}
