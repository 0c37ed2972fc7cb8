/*
 * Spawns the enemies of a stage's wave groups over time: initSetting stores the groups and
 * settings, Update drives a small state machine, and each running frame advances a timer and
 * spawns the waves whose whole-second key time was just reached. A group repeats by its loop
 * count, or forever with IsRepeat, and the next group starts only once
 * EnemyManager.isWavesEnemyAnnihilation returns true for this object. After the last group the
 * object waits in WAIT_FOR_KILL until safeKill or forceKill removes its enemies, obstacles and
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace callevan
{
    public class Waves : MonoBehaviour {
        /// <summary>
        /// InitStart defaults to true, so initSetting starts at once; with false the object stays
        /// in WAIT until startWave. BossObject, when set, is the spawn origin and is handed to each
        /// enemy.
        /// </summary>
        public class InitInfo {
            public List<StageSettings.Waves> WavesList = new List<StageSettings.Waves>();
            public bool IsRepeat;
            public bool InitStart = true;
            public GameObject BossObject;
        }

        /// <summary>
        /// Update acts only in USUAL_START and USUAL; NONE and WAIT are idle, and WAIT_FOR_KILL is
        /// what isEnd reports.
        /// </summary>
        enum StateType {
            NONE = -1,
            WAIT = 0,

            WAIT_FOR_KILL,

            USUAL_START,
            USUAL,
        }

        StateType mState = StateType.NONE;

        List<StageSettings.Waves> mWavesList;

        /// <summary>
        /// Largest key time of the active group, its index in mWavesList, extra passes made so far,
        /// and seconds elapsed in the current pass.
        /// </summary>
        int mActiveWavesLastTime;
        int mActiveWavesIndex;
        int mActiveWavesLoopCount;
        bool mIsRepeat;
        float mElapsedTime;

        GameObject mBossObject;

        public void initSetting(InitInfo info)
        {
            mWavesList = info.WavesList;
            mIsRepeat = info.IsRepeat;
            mBossObject = info.BossObject;

            mState = StateType.WAIT;
    
            if (info.InitStart) {
                startWave();
            }
        }

        void Update()
        {
            switch ( mState ) {
            case StateType.USUAL_START:
                updateUsualStart(); break;
            case StateType.USUAL:
                updateUsual(); break;
            }
        }

        public bool isEnd()
        {
            return mState == StateType.WAIT_FOR_KILL;
        }

        public void safeKill(EnemyBase.DeathCauseType deathType)
        {
            // Ignored until every group is done; forceKill removes everything regardless of state.
            if ( mState == StateType.WAIT_FOR_KILL ) {
                // 敵死亡時のイベントを呼び出さないようにするためにDestroyを呼ぶ前に指示.
                EnemyManager.Instance.killWavesEnemy( this.gameObject, deathType );
                EnemyManager.Instance.killWavesObstacle( this.gameObject );
                Destroy( this.gameObject );
            }
        }

        public void forceKill(EnemyBase.DeathCauseType deathType)
        {
            // 敵死亡時のイベントを呼び出さないようにするためにDestroyを呼ぶ前に指示.
            EnemyManager.Instance.killWavesEnemy(this.gameObject, deathType);
            EnemyManager.Instance.killWavesObstacle(this.gameObject);
            Destroy(this.gameObject);
        }

        public void startWave()
        {
            mState = StateType.USUAL_START;
        }

        protected void updateUsualStart()
        {
            // An empty list goes straight to WAIT_FOR_KILL, so isEnd turns true without any spawn.
            if ( mWavesList.Count == 0 ) {
                mState = StateType.WAIT_FOR_KILL;
                return;
            }

            setActiveWavesIndex(0);
            mState = StateType.USUAL;
        }

        protected void updateUsual()
        {
            if ( null == mWavesList || mWavesList.Count == 0 ) {
                mState = StateType.WAIT_FOR_KILL;
                return;
            }

            // Elapsed time is 0 only right after a group starts or is set, so the key time 0 waves
            // spawn on the first frame that time advances.
            bool isFirst = ( mElapsedTime == 0 && 0 < Time.deltaTime );

            // Example: elapsed 1.98 plus delta 0.05 crosses into second 2, so waves with KeyTime 2
            // spawn. Only the second reached at the end of the frame counts: a frame from 0.5 to
            // 2.6 spawns key time 2 only.
            bool isElapse = elapseTime();
            if ( isElapse || isFirst ) {
                makeWave( getActiveWaves(), (int) mElapsedTime, transform.position, mElapsedTime );
            }
            if ( isEndActiveWaves() ) {
                // With LoopCount 2 a group runs 3 times, and IsRepeat loops it forever. Keeping
                // the leftover time avoids drift between loops, and the key time 0 waves of the
                // next pass spawn here.
                if ( mActiveWavesLoopCount < getActiveWavesLoopCount() || mIsRepeat ) {
                    mActiveWavesLoopCount++;
                    // Example: last key time 5 and elapsed 5.02 leave 0.02, the offset given to
                    // the key time 0 waves.
                    mElapsedTime -= mActiveWavesLastTime;
                    makeWave( getActiveWaves(), 0, transform.position, mElapsedTime );
                } else {
                    // Once its passes are used up the group waits, checking every frame, until
                    // annihilation is reported; only then does the index move on or the state end.
                    if ( EnemyManager.Instance.isWavesEnemyAnnihilation( this.gameObject ) ) {
                        if ( mActiveWavesIndex < mWavesList.Count - 1 ) {
                            // The += updates the field before the call; setActiveWavesIndex then
                            // resets loop count and elapsed time for the new group.
                            setActiveWavesIndex( mActiveWavesIndex += 1 );
                        } else {
                            mState = StateType.WAIT_FOR_KILL;
                        }
                    }
                }
            }
        }

        bool isEndActiveWaves()
        {
            // Ends on the first frame elapsed time exceeds the largest key time; that frame's
            // makeWave call has already spawned the waves at that key time.
            return mActiveWavesLastTime < mElapsedTime;
        }

        List<StageSettings.Wave> getActiveWaves()
        {
            return mWavesList[mActiveWavesIndex].WavesList;
        }

        int getActiveWavesLastTime()
        {
            List<StageSettings.Wave> activeWaves = getActiveWaves();
            // Starts at 0, so a group with no waves or only key time 0 ends on its first frame in
            // which time advances.
            int lastTime = 0;
            for ( int i = 0; i < activeWaves.Count; i++ ) {
                if ( lastTime < activeWaves[i].KeyTime ) {
                    lastTime = activeWaves[i].KeyTime;
                }
            }

            return lastTime;
        }

        int getActiveWavesLoopCount()
        {
            return mWavesList[mActiveWavesIndex].LoopCount;
        }

        void makeWave( List<StageSettings.Wave> waves, int time, Vector3 position, float elapsedTime )
        {
            for ( int i = 0; i < waves.Count; i++ ) {
                // Exact match on whole seconds; elapsedTime - time tells each enemy how late it
                // spawned, e.g. 0.03 at elapsed 2.03 for key time 2.
                if ( waves[i].KeyTime == time ) {
                    if ( waves[i].WaveObject == null ) {
                        Debug.Log( string.Format( "<color=yellow>StageManager::makeEnemyWaveByTable.</color> table[{0}].Wave is null", i ) );
                        continue;
                    }
    
                    // Waves marked Reuse spawn only on a group's first pass, never on its loops.
                    if (waves[i].Reuse && mActiveWavesLoopCount > 0) {
                        continue;
                    }
    
                    // Enemies appear at the boss object's position when one was given, otherwise
                    // at the build settings' DrainagePosition.
                    Vector3 bornPosition = mBossObject ? mBossObject.transform.position : SingletonMonoBehaviour<Game>.Instance.buildSettings.DrainagePosition;
                    makeEnemyWave( waves[i], bornPosition, elapsedTime - time );
                }
            }
        }

        void makeEnemyWave( StageSettings.Wave wave, Vector3 bornPosition, float offsetTime, List<EnemyBase> enemyList = null )
        {
            if ( null == wave ) {
                return;
            }

            // One enemy per child of the wave object, each set up from its EnemySpawnInfo;
            // makeWave leaves the optional enemyList null.
            for ( int i = 0; i < wave.WaveObject.transform.childCount; i++ ) {
                EnemySpawnInfo spawnInfo = wave.WaveObject.transform.GetChild( i ).GetComponent<EnemySpawnInfo>();
                EnemyBase.InitInfo info = new EnemyBase.InitInfo();
                info.BossObject = mBossObject;
                info.Param = spawnInfo.SpawnParams.Clone();
                info.Spawner = spawnInfo.transform;
                info.IsReuse = wave.Reuse;
                info.GenericTime = wave.GenericTime;
                info.WavesObject = gameObject;
                EnemyBase enemy = EnemyManager.Instance.makeEnemy( spawnInfo.EnemyType, bornPosition, info );
                if ( null != enemyList ) {
                    enemyList.Add( enemy );
                }

                enemy.elapsedTimeOffset = offsetTime;
            }
        }

        bool elapseTime()
        {
            int oldTime = (int) mElapsedTime;
            // Compares the whole-second parts before and after adding deltaTime, so the result is
            // true once per whole second crossed.
            int newTime = (int) ( mElapsedTime + Time.deltaTime );
            mElapsedTime += Time.deltaTime;

            return oldTime != newTime;
        }

        void setActiveWavesIndex( int index )
        {
            if ( mWavesList.Count < index ) {
                return;
            }

            mActiveWavesIndex = index;
            mActiveWavesLastTime = getActiveWavesLastTime();
            mActiveWavesLoopCount = 0;
            mElapsedTime = 0;
        }
    }
}
