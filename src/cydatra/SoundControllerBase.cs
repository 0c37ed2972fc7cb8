using UnityEngine;
using System.Collections.Generic;

namespace cydatra
{
	/// <summary>
	/// サウンドコントローラ基底クラス
	/// ・子階層のグループ (SoundGroupBase)、孫階層のプレイヤー (SoundPlayerBase) を名前で管理
	/// ・マスター設定 (プレイヤーの音量はグループに従う)
	/// ・名前 / ハンドル指定の再生・一時停止・停止
	/// ・同時再生設定 (単発 / 平行再生 / 後発優先) と再生間隔
	/// </summary>
	public class SoundControllerBase : SoundObject
	{
		/// <summary>
		/// 再生ハンドル: one play of one player; it no longer controls the player once the player
		/// has been played again.
		/// </summary>
		public class Handle
		{
			public SoundPlayerBase	Player;
			public int				PlayCount;
		}

		/// <summary>グループ (名前別)</summary>
		private Dictionary<string, SoundGroupBase>			groups;

		/// <summary>プレイヤー (名前別: 先頭が元のプレイヤー、以降は同時再生用の複製)</summary>
		private Dictionary<string, List<SoundPlayerBase>>	players;

		/// <summary>プレイヤー毎の再生回数</summary>
		private Dictionary<SoundPlayerBase, int>			playCounts = new Dictionary<SoundPlayerBase, int>();

		/// <summary>名前毎の最終再生時刻</summary>
		private Dictionary<string, float>					lastPlayTimes = new Dictionary<string, float>();

		// ================================================================
		// SEARCH
		// ================================================================

		/// <summary>
		/// 名前でグループを取得
		/// </summary>
		public bool OutSoundGroup( string name , out SoundGroupBase group )
		{
			Init();
			return groups.TryGetValue( name , out group );
		}

		/// <summary>
		/// 名前でプレイヤーを取得 (元のプレイヤー)
		/// </summary>
		public bool OutSoundPlayer( string name , out SoundPlayerBase player )
		{
			Init();
			List<SoundPlayerBase> list;
			player = players.TryGetValue( name , out list ) ? list[0] : null;
			return player != null;
		}

		// ================================================================
		// ORDERS
		// ================================================================

		/// <summary>
		/// 設定に従って再生 (プレイヤーの現在位置)
		/// </summary>
		public Handle PlayByOrder( string name )
		{
			SoundPlayerBase player;
			if( !OutSoundPlayer( name , out player ) ){ return null; }
			return PlayByOrder( name , player.transform.position );
		}

		/// <summary>
		/// 設定に従って再生 (場所指定)
		/// 単発: 元のプレイヤー / 平行再生: 空きプレイヤー / 後発優先: 再生中をフェードアウトさせて空きプレイヤー
		/// 再生間隔内の再生要求は無視する (null を返す)
		/// </summary>
		public Handle PlayByOrder( string name , Vector3 position )
		{
			SoundPlayerBase player;
			if( !OutSoundPlayer( name , out player ) || !IsPastInterval( name , player ) ){ return null; }
			if( player.IsPreferenceLater() )
			{
				foreach( SoundPlayerBase p in players[name] ){ if( p.IsPlaying() ){ p.LaterFadeOutStop(); } }
			}
			if( player.IsParallel() ){ player = FreePlayer( name ); }
			return PlayOn( player , position );
		}

		/// <summary>
		/// 同時再生 (設定に関わらず空きプレイヤーで再生)
		/// </summary>
		public Handle PlayParallel( string name , Vector3 position )
		{
			SoundPlayerBase player;
			if( !OutSoundPlayer( name , out player ) || !IsPastInterval( name , player ) ){ return null; }
			return PlayOn( FreePlayer( name ) , position );
		}

		/// <summary>
		/// 再生 (一時停止中のものは再開、なければ元のプレイヤーを再生)
		/// </summary>
		public void Play( string name )
		{
			SoundPlayerBase player;
			if( !OutSoundPlayer( name , out player ) ){ return; }
			bool resumed = false;
			foreach( SoundPlayerBase p in players[name] ){ if( p.IsPause() ){ p.Play(); resumed = true; } }
			if( !resumed ){ player.Play(); Count( player ); }
		}

		/// <summary>
		/// 一時停止 (名前指定: 再生中のもの全て)
		/// </summary>
		public void Pause( string name )
		{
			if( !players.ContainsKey( name ) ){ return; }
			foreach( SoundPlayerBase p in players[name] ){ p.Pause(); }
		}

		/// <summary>
		/// 停止 (名前指定: 全て)
		/// </summary>
		public void Stop( string name )
		{
			if( !players.ContainsKey( name ) ){ return; }
			foreach( SoundPlayerBase p in players[name] ){ Stop( p ); }
		}

		/// <summary>
		/// 設定に従って停止 (フェードアウト指定時はフェードアウト)
		/// </summary>
		public void StopByOrder( string name , int id )
		{
			if( !players.ContainsKey( name ) ){ return; }
			foreach( SoundPlayerBase p in players[name] ){ if( !p.IsStop() ){ p.StopByOrder( id ); } }
		}

		/// <summary>
		/// 再生中か (名前指定: いずれか)
		/// </summary>
		public bool IsPlaying( string name )
		{
			Init();
			return players.ContainsKey( name ) && players[name].Exists( p => p.IsPlaying() );
		}

		/// <summary>
		/// 一時停止 / 再開 (ハンドル指定): a playing sound pauses, a paused one resumes.
		/// </summary>
		public void Pause( Handle handle )
		{
			if( !IsOwn( handle ) ){ return; }
			if( handle.Player.IsPause() ){ handle.Player.Play(); }
			else{ handle.Player.Pause(); }
		}

		/// <summary>
		/// 停止 (ハンドル指定)
		/// </summary>
		public void Stop( Handle handle )
		{
			if( IsOwn( handle ) ){ Stop( handle.Player ); }
		}

		// ================================================================
		// LOGIC
		// ================================================================

		/// <summary>
		/// グループとプレイヤーを集め、マスターを設定する (初回のみ)
		/// </summary>
		private void Init()
		{
			if( groups != null ){ return; }
			groups  = new Dictionary<string, SoundGroupBase>();
			players = new Dictionary<string, List<SoundPlayerBase>>();
			Setup();
			foreach( Transform g in transform )
			{
				SoundGroupBase group = g.GetComponent<SoundGroupBase>();
				if( group == null ){ continue; }
				groups[g.name] = group;
				foreach( Transform p in g )
				{
					SoundPlayerBase player = p.GetComponent<SoundPlayerBase>();
					if( player != null ){ players[p.name] = new List<SoundPlayerBase>{ player }; }
				}
			}
		}

		/// <summary>
		/// 再生間隔を過ぎたか (過ぎていれば再生時刻を記録する)
		/// </summary>
		private bool IsPastInterval( string name , SoundPlayerBase player )
		{
			float last;
			if( lastPlayTimes.TryGetValue( name , out last ) && Time.time - last < player.GetInterval() ){ return false; }
			lastPlayTimes[name] = Time.time;
			return true;
		}

		/// <summary>
		/// 空きプレイヤーを取得 (なければ元のプレイヤーを複製する)
		/// </summary>
		private SoundPlayerBase FreePlayer( string name )
		{
			List<SoundPlayerBase> list = players[name];
			SoundPlayerBase free = list.Find( p => p != null && p.IsFree() );
			if( free != null ){ return free; }
			SoundPlayerBase original = list[0];
			free = Instantiate( original ) as SoundPlayerBase;
			free.name = name;
			free.transform.SetParent( original.transform.parent , false );
			free.master = original.master;
			list.Add( free );
			return free;
		}

		private Handle PlayOn( SoundPlayerBase player , Vector3 position )
		{
			player.PlayByOrder( position );
			return new Handle{ Player = player , PlayCount = Count( player ) };
		}

		private int Count( SoundPlayerBase player )
		{
			int count;
			playCounts.TryGetValue( player , out count );
			return playCounts[player] = count + 1;
		}

		private bool IsOwn( Handle handle )
		{
			int count;
			return handle != null && handle.Player != null && playCounts.TryGetValue( handle.Player , out count ) && count == handle.PlayCount;
		}

		// A paused player ignores Stop, so it is resumed first.
		private void Stop( SoundPlayerBase player )
		{
			if( player.IsPause() ){ player.Play(); }
			player.Stop();
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		protected virtual void Awake()
		{
			Init();
		}
	}
}
