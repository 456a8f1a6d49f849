/*
 * Estimates a smoothed velocity from irregular samples. Handle writes each delta and its time into
 * a five-slot ring buffer, and CalculateSmoothVelocity divides the summed deltas by the summed
 * times. Create must run first to allocate both arrays.
 */
using UnityEngine;

namespace Fancy.UI
{
    /// <summary>
    /// 相对滑动目标加速度数据平滑器
    /// 因为插件得到的速度数据并不是连续的，所以使用平滑器来模拟当前速度，不然会显得不自然不连贯流畅
    /// </summary>
    public class DeltaSmoother
    {
        /// <summary>
        /// 历史数据记录的最大条数
        /// </summary>
        private static int HISTORY_COUNT = 5;

        /// <summary>
        /// 当前已经记录的速度数据条数
        /// </summary>
        private int _currentCount;
        /// <summary>
        /// 历史速度数据记录
        /// </summary>
        private Vector2[] _history;
        /// <summary>
        /// 历史记录速度的时间记录
        /// </summary>
        private float[] _timeHistory;

        /// <summary>
        /// 创建一个速度平滑器
        /// </summary>
        public void Create()
        {
            _history = new Vector2[HISTORY_COUNT];
            _timeHistory = new float[HISTORY_COUNT];
        }

        /// <summary>
        /// 处理一条速度数据
        /// </summary>
        /// <param name="delta">速度数据</param>
        /// <param name="time">记录时间</param>
        public void Handle(Vector2 delta, float time)
        {
            // Ring-buffer slot. With five slots, the sixth sample (count 5) lands in index 0 and
            // replaces the first one.
            int index = _currentCount % HISTORY_COUNT;

            _history[index] = delta;
            _timeHistory[index] = time;

            _currentCount++;
        }

        /// <summary>
        /// 计算最近有效历史平滑速度
        /// </summary>
        public Vector2 CalculateSmoothVelocity()
        {
            // Before the buffer fills, only the first _currentCount slots hold data. After Reset,
            // only slots rewritten since are read. Example: samples (2,0) and (4,0), each with
            // time 0.1, give (6,0) / 0.2 = (30,0).
            int maxCount = Mathf.Min(HISTORY_COUNT, _currentCount);

            Vector2 totalDelta = Vector2.zero;
            float totalTime = 0;

            for (int i = 0; i < maxCount; i++)
            {
                totalDelta += _history[i];
                totalTime += _timeHistory[i];
            }

            // Needs at least one handled sample, and the summed times must be nonzero.
            return totalDelta / totalTime;
        }

        /// <summary>
        /// 重置平滑器
        /// </summary>
        public void Reset()
        {
            _currentCount = 0;
        }
    }
}
