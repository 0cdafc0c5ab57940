/*
 * Counts time and reports true at most once per call, when an interval has passed.
 */
using System;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 时间管理器: 每过一个间隔报告一次
    /// </summary>
    public class TimeControl
    {
        float controlTime;

        float timeNow;

        /// <summary>
        /// 设置间隔 (秒)
        /// </summary>
        public void setControlTime(float seconds)
        {
            controlTime = seconds;
            // Setting the interval also restarts the count from zero.
            timeNow = 0;
        }

        /// <summary>
        /// 累计时间, 满一个间隔时返回 true
        /// </summary>
        public bool Run(TimeSpan elapsedTime)
        {
            timeNow += (float)elapsedTime.TotalSeconds;
            if (timeNow >= controlTime)
            {
                // Subtracting keeps the overshoot: with an interval of 1 s and steps of 0.6 s, the
                // second call reports and leaves 0.2, and the fourth call reports next.
                timeNow -= controlTime;
                return true;
            }
            return false;
        }
    }
}
