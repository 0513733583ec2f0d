/*
 * Keeps a Stopwatch-based tick count that ignores Unity's time scale. GetCount adds the running
 * stopwatch to _timerTickCount and folds it in, restarting it, once Elapsed.Seconds exceeds 30, so
 * Init must be called first. Init acts only while _timerTickCount is 0.
 */
using System.Diagnostics;

/// <summary>
/// unityが管理しているゲームスピードに依存しない
/// 起動させた時間を保持する
/// </summary>
static class SystemTimer {
	static Stopwatch	_stopWatch;

	// _stopWatchが30sごとに更新されるので、tickの経過時間として使用できるように
	// 経過時間を保持する変数
	static long			_timerTickCount = 0;




	// 初期化
	public static void Init() {

		// 1度のみ初期化できる
		if (_timerTickCount == 0) {
			_timerTickCount = 0;
			ResetCount();
		}
	}

	// カウントを初期化
	public static void ResetCount() {
		if (_stopWatch != null) {
			// Adding the elapsed ticks before restarting keeps the total continuous across
			// restarts.
			_timerTickCount += _stopWatch.ElapsedTicks;
		}

		_stopWatch = Stopwatch.StartNew();
	}

	// ptick いくつ進んだか
	// GetCountを使用するには、初期化されている必要がある
	public static long GetCount() {
		if (_stopWatch.Elapsed.Seconds > 30) {
			ResetCount();
		}
		return (_timerTickCount + _stopWatch.ElapsedTicks);
	}

	// 1秒間の進むtick数
	public static long GetCountsPerSecond() {
		return Stopwatch.Frequency;
	}

	// 時計関数の性能を取得
	public static bool IsHighResolution() {
		return Stopwatch.IsHighResolution;
	}
}
