using UnityEngine;

namespace cydatra
{
	/// <summary>
	/// サウンドグループ基底クラス
	/// ・ミュート (オプション設定)
	/// ・管理ミュート (端末の状態)
	/// The two mutes are kept apart so neither undoes the other; either one silences the group.
	/// </summary>
	public class SoundGroupBase : SoundObject
	{
		/// <summary>ミュート (オプション)</summary>
		[Header("ミュート")]
		public bool				Mute;

		/// <summary>管理ミュート (端末)</summary>
		private bool			adminMute;

		public bool _GetAdminMute()				{ return adminMute; }
		public void _SetAdminMute( bool mute )	{ adminMute = mute; }

		/// <summary>
		/// 音量マスター値 (ミュート中は0)
		/// </summary>
		public override float MasterVolume
		{
			get{ return ( Mute || adminMute ) ? 0f : base.MasterVolume; }
		}
	}
}
