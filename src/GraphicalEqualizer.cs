/*
 * Drives six spectrum band gauges and a game progress gauge by setting each Animator's time
 * directly rather than letting the clips play. Awake checks that the animators exist and have a
 * layer, caches each clip length and the per-bin frequency step, and zeroes the gauges. Every
 * frame the equalizer sums squared spectrum values from SoundManager into bands, scales each band
 * to its clip length and applies it. The progress gauge maps the value set through GameProgress
 * onto its clip. Pause freezes only the equalizer at its last levels; the progress gauge keeps
 * following GameProgress.
 */
using UnityEngine;

/// <summary>
/// グラフィックイコライザゲージ
/// </summary>
public class GraphicalEqualizer : MonoBehaviour {
	/// <summary>
	/// Band power that fills a gauge; larger sums clamp to full. It must be above zero because
	/// every band is divided by it.
	/// </summary>
	[SerializeField]
	private float _graphicalEqualizerMaxPower = 0.01f;
	[SerializeField]
	private Animator _graphicalEqualizerBassAnimator;
	[SerializeField]
	private Animator _graphicalEqualizerUpperBassAnimator;
	[SerializeField]
	private Animator _graphicalEqualizerLowMidAnimator;
	[SerializeField]
	private Animator _graphicalEqualizerMidAnimator;
	[SerializeField]
	private Animator _graphicalEqualizerUpperMidAnimator;
	[SerializeField]
	private Animator _graphicalEqualizerHighAnimator;
	[SerializeField]
	private Animator _gameProgressAnimator;

	/// <summary>
	/// Clip lengths of layer 0's state at Awake; they turn a 0..1 level into an animation time.
	/// </summary>
	private float _graphicalEqualizerBassAnimationLength;
	private float _graphicalEqualizerUpperBassAnimationLength;
	private float _graphicalEqualizerLowMidAnimationLength;
	private float _graphicalEqualizerMidAnimationLength;
	private float _graphicalEqualizerUpperMidAnimationLength;
	private float _graphicalEqualizerHighAnimationLength;
	private float _gameProgressAnimationLength;

	/// <summary>
	/// Last applied times in seconds of clip, not raw power; reapplied each frame while paused.
	/// </summary>
	private float _lastGraphicalEqualizerBassPower;
	private float _lastGraphicalEqualizerUpperBassPower;
	private float _lastGraphicalEqualizerLowMidPower;
	private float _lastGraphicalEqualizerMidPower;
	private float _lastGraphicalEqualizerUpperMidPower;
	private float _lastGraphicalEqualizerHighPower;

	/// <summary>
	/// Fraction of the game completed, written through GameProgress and multiplied by the clip
	/// length each frame.
	/// </summary>
	private float _gameProgress;

	private bool _canUseGraphicalEqualizerAnimator;
	private bool _canUseGameProgressAnimator;

	/// <summary>
	/// Frequency step between spectrum bins, fetched once in Awake from SoundManager.
	/// </summary>
	private float _deltaFrequency;

	/// <summary>
	/// Set by Pause, cleared by Resume and by Awake; it affects only the equalizer.
	/// </summary>
	private bool _isPause;

	public void Pause() {
		_isPause = true;
	}

	public void Resume() {
		_isPause = false;
	}

	/// <summary>
	/// ゲーム進行割合
	/// </summary>
	public float GameProgress { set { _gameProgress = value; } }

	private void Awake() {
		// All six band animators must be assigned and have a layer, otherwise the whole equalizer
		// is skipped every frame; the progress gauge is checked separately below.
		_canUseGraphicalEqualizerAnimator = _graphicalEqualizerBassAnimator != null && _graphicalEqualizerUpperBassAnimator != null && _graphicalEqualizerLowMidAnimator != null && _graphicalEqualizerMidAnimator != null && _graphicalEqualizerUpperMidAnimator != null && _graphicalEqualizerHighAnimator != null && _graphicalEqualizerBassAnimator.layerCount >= 1 && _graphicalEqualizerUpperBassAnimator.layerCount >= 1 && _graphicalEqualizerLowMidAnimator.layerCount >= 1 && _graphicalEqualizerMidAnimator.layerCount >= 1 && _graphicalEqualizerUpperMidAnimator.layerCount >= 1 && _graphicalEqualizerHighAnimator.layerCount >= 1;
		if (_canUseGraphicalEqualizerAnimator) {
			// Lengths are read once, so the mapping uses whichever state each animator starts in.
			_graphicalEqualizerBassAnimationLength = _graphicalEqualizerBassAnimator.GetCurrentAnimatorStateInfo(0).length;
			_graphicalEqualizerUpperBassAnimationLength = _graphicalEqualizerUpperBassAnimator.GetCurrentAnimatorStateInfo(0).length;
			_graphicalEqualizerLowMidAnimationLength = _graphicalEqualizerLowMidAnimator.GetCurrentAnimatorStateInfo(0).length;
			_graphicalEqualizerMidAnimationLength = _graphicalEqualizerMidAnimator.GetCurrentAnimatorStateInfo(0).length;
			_graphicalEqualizerUpperMidAnimationLength = _graphicalEqualizerUpperMidAnimator.GetCurrentAnimatorStateInfo(0).length;
			_graphicalEqualizerHighAnimationLength = _graphicalEqualizerHighAnimator.GetCurrentAnimatorStateInfo(0).length;

			_graphicalEqualizerBassAnimator.SetTime(0);
			_graphicalEqualizerUpperBassAnimator.SetTime(0);
			_graphicalEqualizerLowMidAnimator.SetTime(0);
			_graphicalEqualizerMidAnimator.SetTime(0);
			_graphicalEqualizerUpperMidAnimator.SetTime(0);
			_graphicalEqualizerHighAnimator.SetTime(0);

			_lastGraphicalEqualizerBassPower = 0;
			_lastGraphicalEqualizerUpperBassPower = 0;
			_lastGraphicalEqualizerLowMidPower = 0;
			_lastGraphicalEqualizerMidPower = 0;
			_lastGraphicalEqualizerUpperMidPower = 0;
			_lastGraphicalEqualizerHighPower = 0;
		}

		_canUseGameProgressAnimator = _gameProgressAnimator != null && _gameProgressAnimator.layerCount >= 1;
		if (_canUseGameProgressAnimator) {
			_gameProgressAnimationLength = _gameProgressAnimator.GetCurrentAnimatorStateInfo(0).length;

			_gameProgressAnimator.SetTime(0);

			_gameProgress = 0;
		}

		// Read outside both checks, so SoundManager must exist even when neither gauge is usable.
		_deltaFrequency = SingletonMonoBehaviour<SoundManager>.Instance.GetDeltaFrequency();

		_isPause = false;
	}

	private void Update() {
		//! グラフィックイコライザアニメーション更新
		GraphicalEqualizerAnimation();

		//! ゲーム進行ゲージアニメーション更新
		GameProgressAnimation();
	}

	/// <summary>
	/// グラフィックイコライザアニメーション更新
	/// </summary>
	private void GraphicalEqualizerAnimation() {
		if (!_canUseGraphicalEqualizerAnimator) {
			return;
		}

		//! ポーズ中
		if (_isPause) {
			// Reapplies the last levels every frame so the gauges hold still instead of reading
			// new spectrum data.
			_graphicalEqualizerBassAnimator.SetTime(_lastGraphicalEqualizerBassPower);
			_graphicalEqualizerUpperBassAnimator.SetTime(_lastGraphicalEqualizerUpperBassPower);
			_graphicalEqualizerLowMidAnimator.SetTime(_lastGraphicalEqualizerLowMidPower);
			_graphicalEqualizerMidAnimator.SetTime(_lastGraphicalEqualizerMidPower);
			_graphicalEqualizerUpperMidAnimator.SetTime(_lastGraphicalEqualizerUpperMidPower);
			_graphicalEqualizerHighAnimator.SetTime(_lastGraphicalEqualizerHighPower);

			return;
		}

		float[] spectrumData = SingletonMonoBehaviour<SoundManager>.Instance.GetSpectrumData();
		float bassPower = 0;
		float upperBassPower = 0;
		float lowMidPower = 0;
		float midPower = 0;
		float upperMidPower = 0;
		float highPower = 0;
		// Bin index i stands for frequency step*(i+1); with a step of 10, index 4 maps to 50.
		// Index 0 and bins at or below _subBass are skipped, and the loop stops at the first bin
		// above _high.
		for (int index = 0; index < spectrumData.Length; ++index) {
			// Squaring turns amplitude into power, so a bin of 0.1 adds 0.01.
			float componentPower = spectrumData[index] * spectrumData[index];
			float frequency = _deltaFrequency * (index + 1);

			if (index == 0 || frequency <= SoundManager._subBass) {
				continue;
			}

			if (frequency > SoundManager._high) {
				break;
			}

			// Each bin goes to the first band whose upper limit it does not exceed; bins above
			// _upperMid and up to _high land in the high band.
			if (frequency <= SoundManager._bass) {
				bassPower += componentPower;
			} else if (frequency <= SoundManager._upperBass) {
				upperBassPower += componentPower;
			} else if (frequency <= SoundManager._lowMid) {
				lowMidPower += componentPower;
			} else if (frequency <= SoundManager._mid) {
				midPower += componentPower;
			} else if (frequency <= SoundManager._upperMid) {
				upperMidPower += componentPower;
			} else {
				highPower += componentPower;
			}
		}

		// Clamp, normalize to 0..1, then scale by clip length: with a max of 0.01, a sum of 0.005
		// on a 2-second clip gives 1.0, and 0.03 clamps to the full 2.0.
		_lastGraphicalEqualizerBassPower = Mathf.Clamp(bassPower, 0.0f, _graphicalEqualizerMaxPower) / _graphicalEqualizerMaxPower * _graphicalEqualizerBassAnimationLength;
		_lastGraphicalEqualizerUpperBassPower = Mathf.Clamp(upperBassPower, 0.0f, _graphicalEqualizerMaxPower) / _graphicalEqualizerMaxPower * _graphicalEqualizerUpperBassAnimationLength;
		_lastGraphicalEqualizerLowMidPower = Mathf.Clamp(lowMidPower, 0.0f, _graphicalEqualizerMaxPower) / _graphicalEqualizerMaxPower * _graphicalEqualizerLowMidAnimationLength;
		_lastGraphicalEqualizerMidPower = Mathf.Clamp(midPower, 0.0f, _graphicalEqualizerMaxPower) / _graphicalEqualizerMaxPower * _graphicalEqualizerMidAnimationLength;
		_lastGraphicalEqualizerUpperMidPower = Mathf.Clamp(upperMidPower, 0.0f, _graphicalEqualizerMaxPower) / _graphicalEqualizerMaxPower * _graphicalEqualizerUpperMidAnimationLength;
		_lastGraphicalEqualizerHighPower = Mathf.Clamp(highPower, 0.0f, _graphicalEqualizerMaxPower) / _graphicalEqualizerMaxPower * _graphicalEqualizerHighAnimationLength;

		_graphicalEqualizerBassAnimator.SetTime(_lastGraphicalEqualizerBassPower);
		_graphicalEqualizerUpperBassAnimator.SetTime(_lastGraphicalEqualizerUpperBassPower);
		_graphicalEqualizerLowMidAnimator.SetTime(_lastGraphicalEqualizerLowMidPower);
		_graphicalEqualizerMidAnimator.SetTime(_lastGraphicalEqualizerMidPower);
		_graphicalEqualizerUpperMidAnimator.SetTime(_lastGraphicalEqualizerUpperMidPower);
		_graphicalEqualizerHighAnimator.SetTime(_lastGraphicalEqualizerHighPower);
	}

	/// <summary>
	/// ゲーム進行ゲージアニメーション更新
	/// </summary>
	private void GameProgressAnimation() {
		if (!_canUseGameProgressAnimator) {
			return;
		}

		// No clamp here: a progress of 0.25 on a 4-second clip gives 1.0, and values outside 0..1
		// are passed on unchanged.
		_gameProgressAnimator.SetTime(_gameProgress * _gameProgressAnimationLength);
	}
}
