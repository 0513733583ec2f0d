/*
 * Drives two Animators by setting their playback time directly each frame instead of letting them
 * play. Update first copies the world rotation from GameFramework onto this transform, then runs
 * the bass pulse and then the progress scrub. When SoundManager reports a bass hit, the first
 * animator's time runs from 0 up toward its clip length over that many seconds and then snaps back
 * to 0. The second animator's time is set from the GameProgress value times its clip length. Pause
 * holds the bass animator at the last time written.
 */
using UnityEngine;

public class BassResponder : MonoBehaviour
{
    [SerializeField]
    private Animator _bassResponderAnimator;
    [SerializeField]
    private Animator _gameProgressAnimator;

    // Animatorを使用してステートを操作する際の制御用
    private float _bassResponderAnimationLength;
    private float _gameProgressAnimationLength;
    /// <summary>
    /// Countdown for the running bass pulse: a positive value means a pulse is playing, and -1
    /// means idle.
    /// </summary>
    private float _bassResponderAnimationCount;
    private float _gameProgress;
    private bool _canUseBassResponderAnimator;
    private bool _canUseGameProgressAnimator;

    // ポーズ用
    private bool _isPause;
    /// <summary>
    /// Last time written to the bass animator. A paused frame writes it again, so the pose stays
    /// where it was.
    /// </summary>
    private float _lastBassResponderPower;

    public void Pause()
    {
        _isPause = true;
    }

    public void Resume()
    {
        _isPause = false;
    }

    public float GameProgress
    {
        // BassResponder never clamps this value. GameProgressAnimation multiplies it by the clip
        // length, so 0 maps to the clip start and 1 to its end.
        set { _gameProgress = value; }
    }
    private void Awake()
    {
        // バスレスポンスのAnimatorの1stLayerを使って制御をする
        _canUseBassResponderAnimator = _bassResponderAnimator != null && !(_bassResponderAnimator.layerCount < 1);
        // An animator is driven only when it is assigned and has at least one layer. Otherwise the
        // matching per-frame method returns at once.
        if (_canUseBassResponderAnimator)
        {
            // The state length is read once here from layer 0, and every later time is measured
            // against it.
            _bassResponderAnimationLength = _bassResponderAnimator.GetCurrentAnimatorStateInfo(0).length;
            ((UnityEngine.Experimental.Director.DirectorPlayer)_bassResponderAnimator).SetTime(0);
            _bassResponderAnimationCount = -1f;
            _lastBassResponderPower = 0f;
        }

        // ゲームプロセスのAnimatorの1stLayerを使って制御をする
        _canUseGameProgressAnimator = _gameProgressAnimator != null && !(_gameProgressAnimator.layerCount < 1);
        if (_canUseGameProgressAnimator)
        {
            _gameProgressAnimationLength = _gameProgressAnimator.GetCurrentAnimatorStateInfo(0).length;
            ((UnityEngine.Experimental.Director.DirectorPlayer)_gameProgressAnimator).SetTime(0);
            _gameProgress = 0f;
        }

        _isPause = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // Rotation is applied before the animations, every frame, even while paused.
        transform.localRotation = Quaternion.Euler(GameFramework.Instance.GetWorldRotation());
        BassResponderAnimation();
        GameProgressAnimation();
    }

    private void BassResponderAnimation()
    {
        if (!_canUseBassResponderAnimator)
        {
            return;
        }
        if (_isPause)
        {
            ((UnityEngine.Experimental.Director.DirectorPlayer)_bassResponderAnimator).SetTime(_lastBassResponderPower);
            return;
        }
        // Example with length 1.0: after the first step the count is 1 - TimePerFrame, so the time
        // is TimePerFrame. The time keeps growing until the count reaches 0, and then the pulse
        // resets to idle at time 0.
        if (0 < _bassResponderAnimationCount)
        {
            _bassResponderAnimationCount -= PCE2.Define.GameConstants.TimePerFrame;
            if (_bassResponderAnimationCount <= 0)
            {
                _bassResponderAnimationCount = -1f;
                _lastBassResponderPower = 0f;
                ((UnityEngine.Experimental.Director.DirectorPlayer)_bassResponderAnimator).SetTime(_lastBassResponderPower);
            }
            else
            {
                _lastBassResponderPower = _bassResponderAnimationLength - _bassResponderAnimationCount;
                ((UnityEngine.Experimental.Director.DirectorPlayer)_bassResponderAnimator).SetTime(_lastBassResponderPower);
            }
        }
        else
        {
            _lastBassResponderPower = 0f;
            ((UnityEngine.Experimental.Director.DirectorPlayer)_bassResponderAnimator).SetTime(_lastBassResponderPower);
        }

        // This check runs after the countdown step. A new hit on the same frame restarts the pulse
        // at time 0 and overrides the time written above.
        if (SingletonMonoBehaviour<SoundManager>.Instance.IsShouldResponseBass())
        {
            _bassResponderAnimationCount = _bassResponderAnimationLength;
            _lastBassResponderPower = 0f;
            ((UnityEngine.Experimental.Director.DirectorPlayer)_bassResponderAnimator).SetTime(_lastBassResponderPower);
        }
    }

    private void GameProgressAnimation()
    {
        // Example: a progress of 0.5 with a 4-second clip sets the time to 2.
        if (!_canUseGameProgressAnimator)
        {
            return;
        }
        ((UnityEngine.Experimental.Director.DirectorPlayer)_gameProgressAnimator).SetTime(_gameProgress * _gameProgressAnimationLength);
    }
}
