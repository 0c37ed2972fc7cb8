/*
 * Moves the boss along a looping list of points during the usual phase, replacing the base
 * updateUsual; each segment runs from one point's Value to the next's over the gap between their
 * Keys.
 */
using UnityEngine;
using System.Collections.Generic;

namespace callevan
{
	public class BossMovePoints : Boss
	{
		private int mPointIndex;

		List<KeyValueFloatVector3> mPoints = new List<KeyValueFloatVector3>();

		public override void initSetting(InitInfo info)
		{
			base.initSetting(info);
			mPoints = info.Param.Points;
		}

		protected override void updateUsualStart()
		{
			base.updateUsualStart();
			transform.position = mTargetPosition;
			mStartPosition = transform.position;
			mPointIndex = 0;
		}

		protected override void updateUsual()
		{
			updateHpGui();
			if(mLife <= 0)
			{
				mState = StateType.DEAD_START;
				return;
			}
			else if(0 < mPoints.Count)
			{
				KeyValueFloatVector3 rPoint = mPoints[mPointIndex];
				KeyValueFloatVector3 rNextPoint = mPoints[(mPointIndex+1)%mPoints.Count];

				// Keys 2 and 5 give a 3 s segment; equal keys still take at least 1 s, and a
				// single point pairs with itself and holds still.
				float fLength = Mathf.Max(1f,Mathf.Abs(rNextPoint.Key - rPoint.Key));
				float fLps = mElapsedTime / fLength;
				transform.position = Vector3.Lerp(rPoint.Value,rNextPoint.Value,fLps);

				if(fLength <= mElapsedTime)
				{
					transform.position = rNextPoint.Value;
					mStartPosition = transform.position;
					mPointIndex += 1;
					// The index wraps to zero past the last point, so the last segment leads back to
					// the first point.
					if(mPoints.Count == mPointIndex)
					{
						mPointIndex = 0;
					}
					// Leftover time carries into the next segment instead of being dropped.
					mElapsedTime -= fLength;
				}
			}

			elapseTime();
		}
	}
}
