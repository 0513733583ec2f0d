namespace PCE2
{
    using System.Diagnostics;

    public class StopWatch
    {
        public StopWatch() { }

        /// <summary>
        /// 時間計測開始
        /// </summary>
        /// <returns></returns>
        static public Stopwatch Begin()
        {
            Stopwatch timer = null;
#if UNITY_EDITOR
            timer = new Stopwatch();
            timer.Start();
#endif // UNITY_EDITOR
            return timer;
        }


        /// <summary>
        /// 時間計測終了
        /// </summary>
        /// <returns></returns>
        static public float End(ref Stopwatch timer)
        {
#if UNITY_EDITOR
            timer.Stop();
            var ret = timer.ElapsedMilliseconds;	// ミリ秒で計算される
            timer = null;
            return ret * 0.001f;
#else // UNITY_EDITOR
		timer = null;
		return	-1.0f;
#endif // UNITY_EDITOR
        }
    }
}
