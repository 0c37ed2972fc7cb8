/*
 * Counts time from Time.deltaTime into leftTime and exposes progress as timeRate, a 0 to 1
 * fraction of limitTime. Callers advance it with one Update per frame, optionally scaled, and the
 * TYPE decides what happens at the limit: hold, fire once, restart, carry over or reverse. Update
 * returns whether the limit was reached on that call, while IsTimeUp only checks timeRate.
 */
using UnityEngine;

namespace submit
{
[System.Serializable]
public class GameTimer {


    public enum TYPE
    {
        NORMAL,         /// <summary>通常のタイマー</summary>
        ONE_SHOT,       /// <summary>時間経過したら１回だけ運動する</summary>
        LOOP,           /// <summary>時間経過したらリセットされ最初からやり直し</summary>
        LOOP_SMOOTH,    /// <summary>リセットしない</summary>
        LOOP_PINGPONG   /// <summary>行って帰ってくる</summary>

    };


    public float limitTime;                 /// 制限時間
    /// <summary>
    /// leftTime holds elapsed time, growing from 0 toward limitTime, and elapsedTime returns it.
    /// </summary>
    public float leftTime;                  /// 残り時間

    public TYPE type;                   /// タイプ

    private bool mIsEndOneShot = false;     /// 通常では使わない

    private bool mIsPingPongUp = true;
    private bool mIsTimeUp     = false;     /// 任意で使用

    public GameTimer()
    {
    }

    public GameTimer(float _limitTime)
    {
        limitTime = _limitTime;
    }

    public GameTimer(float _limitTime, TYPE _type)
    {
        limitTime = _limitTime;
        type = _type;
    }


    public float timeRate
    {
        get;
        private set;
    }

    public float timeInverseRate
    {
        get
        {
            return (1.0f - timeRate);
        }
    }

    public float elapsedTime
    {
        get
        {
            return leftTime;
        }
    }

    public bool Update()
    {
        return Update(1.0f);
    }


    public bool Update(float scale)
    {
        // A zero limit skips the division: timeRate is set to 1, ONE_SHOT reports true only on its
        // first call, and every other type reports true on each call.
        if (limitTime == 0.0f)
        {
            if (type == TYPE.ONE_SHOT)
            {
                timeRate = 1.0f;
                if (!mIsEndOneShot)
                {
                    mIsEndOneShot = true;
                    return true;
                }

                return false;
            }

            // タイムを absolue に設定する場合は不可で1にしてリターン
            timeRate = 1.0f;
            return true;
        }

        if (!mIsPingPongUp && type == TYPE.LOOP_PINGPONG)
        {

            leftTime -= Time.deltaTime * scale;

        }
        else
        {

            leftTime += Time.deltaTime * scale;

        }

        switch (type)
        {
            case TYPE.NORMAL:
                leftTime = Mathf.Min(leftTime, limitTime);
                timeRate = leftTime / limitTime;
                mIsTimeUp = (timeRate >= 1.0f);
                break;
            // ONE_SHOT returns true only on the call that first reaches the limit; later calls
            // return false until Reset clears mIsEndOneShot.
            case TYPE.ONE_SHOT:
                leftTime = Mathf.Min(leftTime, limitTime);
                timeRate = leftTime / limitTime;
                mIsTimeUp = (timeRate >= 1.0f);

                if (mIsTimeUp && !mIsEndOneShot)
                {
                    mIsEndOneShot = true;
                    mIsTimeUp = true;
                }
                else
                {
                    mIsTimeUp = false;
                }

                break;
            // LOOP drops any overshoot: leftTime goes back to 0 while timeRate stays 1 for that
            // call.
            case TYPE.LOOP:

                /// loop systemには小数点がいるぽい
                leftTime = Mathf.Min(leftTime, limitTime);
                timeRate = leftTime / limitTime;

                mIsTimeUp = (timeRate >= 1.0f);
                if (mIsTimeUp)
                {
                    leftTime = 0.0f;

                }

                break;
            // LOOP_SMOOTH keeps the overshoot: limit 1 and leftTime 1.3 become 0.3 with timeRate
            // 0.3. Only one limit is subtracted per call, so a step over two limits leaves
            // timeRate above 1.
            case TYPE.LOOP_SMOOTH:
                mIsTimeUp = (leftTime >= limitTime);
                if (mIsTimeUp)
                {
                    leftTime -= limitTime;
                }
                timeRate = leftTime / limitTime;
                break;
            // Ping-pong counts up, then down after reaching limitTime, and returns true at each
            // end as the direction flips.
            case TYPE.LOOP_PINGPONG:
                // 端に着いたら向きを変える
                leftTime = Mathf.Clamp(leftTime, 0.0f, limitTime);
                timeRate = leftTime / limitTime;
                mIsTimeUp = mIsPingPongUp ? (timeRate >= 1.0f) : (timeRate <= 0.0f);
                if (mIsTimeUp)
                {
                    mIsPingPongUp = !mIsPingPongUp;
                }
                break;
        }

        return mIsTimeUp;
    }


    public void Reset()
    {
        leftTime = 0.0f;
        timeRate = 0.0f;
        mIsEndOneShot = false;
        mIsPingPongUp = true;
    }

    public void SetFullTime()
    {
        this.leftTime = limitTime;
        timeRate = 1.0f;
    }

    public void SetLeftTime(float time)
    {
        leftTime = time;
        timeRate = leftTime / limitTime;
    }

    public void SetTimeRate(float rate)
    {
        timeRate = rate;
        leftTime = limitTime * rate;
    }


    /// <summary>
    /// Unlike Update, this returns true on every call while timeRate is at least 1, including for
    /// ONE_SHOT after it has fired.
    /// </summary>
    public bool IsTimeUp()
    {
        mIsTimeUp = (timeRate >= 1.0f);
        return mIsTimeUp;
    }
}
}
