/*
 * Tracks elapsed or remaining seconds as a float, advanced only by explicit Update calls with a
 * time delta. The mode, running and suspended states are bits in m_flag. InitCountUp or
 * InitCountDown sets the mode and then calls Reset, which reloads m_timeCur to suit that mode. A
 * countdown stops itself at zero, while a count-up runs until Stop is called. Suspend blocks
 * Update without clearing the start bit, and Reset clears it.
 */
using UnityEngine;

namespace Util
{
	//--------------------------------------------------------------
	// タイマークラス
	// 頻繁に使うので FixedMath は使わず float で実装
	//--------------------------------------------------------------
	public class CTimer {
		protected float m_timeCur;  // 現在の時間[単位:秒]
		protected float m_time;     // カウントダウンで使う元の時間[単位:秒]
		protected uint m_flag;      // 各種動作フラグ

		/// <summary>
		/// Ends in count-up mode, stopped, at zero. The fields are set first, and Reset then
		/// reloads m_timeCur from the mode.
		/// </summary>
		public CTimer()
		{
			m_timeCur = 0.0f;
			m_time = 0.0f;
			m_flag = 0;
			InitCountUp(false);
		}

		/// <summary>
		/// Bit 0 means running, bit 1 count-up mode, and bit 2 suspended. The bits are independent,
		/// so a timer can be started and suspended at the same time.
		/// </summary>
		private uint FLAG_START { get { return 1 << 0; } }    // ここが 0 のとき停止中
		private uint FLAG_COUNTUP { get { return 1 << 1; } }  // ここが 0 のとき CountDown
		private uint FLAG_SUSPEND { get { return 1 << 2; } }  // 一時停止.

		// 時間を取得したり設定したりする
		public void SetTime(float time) { m_timeCur = time; }
		public float GetTime() { return m_timeCur; }
		public float GetTargetTime() { return m_time; }

		// CountDown(減る場合)、終了しているか
		// ※ CountUP だと無限に続くので必ず false になる
		public bool IsStop() { return (m_flag & FLAG_START) == 0; }     // 停止中ならtrue
		public bool IsCountUp() { return ((m_flag & FLAG_COUNTUP) != 0); } // CountUp

		// 停止コマンド中か.
		public bool IsSuspend() { return ((m_flag & FLAG_SUSPEND) != 0); }

		/// <summary>
		/// CountDown 用 現在時間/設定時間を 1.0f〜0.0f の変化で返す。
		/// </summary>
		/// <returns>The time rate.</returns>
		public float GetTimeRate() {
			// A count-up has no target, and a zero target would divide by zero, so both cases
			// return 0.
			if (IsCountUp() || GetTargetTime() == 0.0f) {
				return 0.0f;
			}

			// Gives the elapsed fraction of a countdown; for example, a target of 4 with 1 second
			// left gives a rate of 0.25 and returns 0.75, and reaching zero returns 1.
			float rate = GetTime() / GetTargetTime();
			rate = Mathf.Clamp(rate, 0.0f, 1.0f);
			
			return 1.0f - rate;
		}

		// カウント更新
		public void Update(float timeSec) {
			// Either a clear start bit or a set suspend bit freezes the time.
			if (IsStop() || IsSuspend()) {
				return;
			}

			if (IsCountUp()) {
				m_timeCur += timeSec;
			}
			else {
				m_timeCur -= timeSec;
				// Clamps an overshoot (for example 0.1 minus 0.3) to exactly 0 and clears the
				// start bit, so IsStop becomes true.
				if (m_timeCur <= 0.0f) {
					m_timeCur = 0.0f;
					Stop();
				}
			}
		}

		// カウントを開始する
		public void Start() {
			m_flag |= FLAG_START;
		}
		// カウントを停止する
		public void Stop() {
			m_flag &= ~FLAG_START;
		}
		// 一時停止.
		public void Suspend() {
			m_flag |= FLAG_SUSPEND;
		}
		// 一時停止再開.
		public void Resume() {
			m_flag &= ~FLAG_SUSPEND;
		}
		// 開始のメソッドを追加
		public void Reset(bool isStart = true)
		{
			// 「一時停止.」を維持しない.
			m_flag &= ~FLAG_SUSPEND;

			// 初期化.
			m_timeCur = (IsCountUp()) ? 0f : m_time;

			// 開始フラグの付加
			if (isStart)
			{
				Start();
			}
			else
			{
				Stop();
			}
		}

		// カウントダウンで使うことを明示する（使わなければ、正したほうがいい。）
		public void InitCountDown(float time, bool isStart = true) {
			// The mode bit must be cleared before Reset, which reads IsCountUp to decide whether
			// to start from m_time or from 0.
			m_flag &= ~FLAG_COUNTUP;
			m_time = time;
			Reset(isStart);
		}

		// カウントアップで使うことを明示する（使わなければ、正したほうがいい。）
		public void InitCountUp(bool isStart = true) {
			// Setting the bit first makes Reset start from 0.
			m_flag |= FLAG_COUNTUP;
			m_time = 0.0f;  // 使わないはず
			Reset(isStart);
		}
	}
}
