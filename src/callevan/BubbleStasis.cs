/*
 * Runs a stasis ability that plays a looping sound chosen by lifetime, hides the unused area
 * effect, and periodically calls resetHitBossId. init converts the incoming mBossAttack into a
 * reset interval (lifetime divided by hit count) and then sets mBossAttack to 1; Update counts
 * that interval down.
 */
using UnityEngine;

using cydatra;

namespace callevan {
public class BubbleStasis : BubbleAbilityBase {

	/// <summary>
	/// Replaced in init by mLifeTime / mBossAttack; for example, lifetime 10 and 5 hits give a
	/// 2-second interval.
	/// </summary>
	float DOT_DAMAGE_INTERVAL = 0.5f;

	const float SE_SWITCHING_LIFE_TIME_SRESHOLD = 9.0f;

	SoundControllerBase.Handle mSoundHandle;

	public override void init(int level) {
		base.init (level);
		
		//レベルの後半はロングバージョン
		if( mLifeTime >= SE_SWITCHING_LIFE_TIME_SRESHOLD ){
			mSoundHandle = IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_stay_my_b_01_lp");
			transform.FindChild("StayAttackAreaPT").gameObject.SetActive( false );
		}else{
			mSoundHandle = IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_stay_my_a_01_lp");
			transform.FindChild("StayAttackAreaLongPT").gameObject.SetActive( false );
		}

		mDotDamageTimer = DOT_DAMAGE_INTERVAL = mLifeTime / mBossAttack;
		mBossAttack = 1;
	}
	
	void Update () {
		mDotDamageTimer -= Time.deltaTime;
		// Each time the interval elapses it restarts and calls resetHitBossId, so the same boss
		// can be hit again.
		if( mDotDamageTimer < 0 ){
			mDotDamageTimer = DOT_DAMAGE_INTERVAL;
			resetHitBossId();
		}

		updateTimer();
	}

	float mDotDamageTimer = 0.0f;

	public void pauseStasisSound()
	{
		IMonoSingleton<SoundManager>.instance.sound.Pause(mSoundHandle);
	}

	public override void kill(){
		base.kill();

		if (mSoundHandle != null){
			IMonoSingleton<SoundManager>.instance.sound.Stop(mSoundHandle);
		}
	}
}
}
