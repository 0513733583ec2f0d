/*
 * Plays the boss breaking through the maze as three phases chosen by _state. In phase 0 it pushes
 * along z on the attack curve. In phase 1 it holds on the after-attack curve. In phase 2 it bobs
 * in a loop in X and Y at a fixed distance. Init copies every timing and curve from the animation
 * settings and records the start position. Each phase change restarts the counter and records the
 * current position again, so the next phase blends from where the boss stopped. Times are counted
 * in Update calls, because the counter advances by one per call.
 */
using UnityEngine;
using PCE2;
using PCE2.Boss.Animation;
using CharacterModel = PCE2.CharacterModel;

//! ボス破壊演出ステート
public class StateBossDestruction : StateBossBase
{
	/*!
	 * @brief コンストラクタ
	 */
	public StateBossDestruction()
	{
		_modeCnt.Reset( false );
	}

	/*!
	 * @brief 初期化
	 */
	public override void Init()
	{
		_modeCnt.Reset( true );

		//各種設定値を取得
		_attackTime       = AnimSetting._BossDestroyTime;
		_attackTransTime  = AnimSetting._BossDestroyTransTime;
		_attackCurve      = AnimSetting._BossDestroyCurve;
		_attackDistance   = AnimSetting._BossDestroyDistance;
		_attackAfterTime  = AnimSetting._BossDestroyAfterTime;
		_attackAfterCurve = AnimSetting._BossDestroyAfterCurve;
		_waitTime         = AnimSetting._BossWaitLoopTime;
        _waitTransTime    = AnimSetting._BossWaitTransTime;
		_waitCurveX       = AnimSetting._BossWaitCurveX;
		_waitCurveY       = AnimSetting._BossWaitCurveY;
		_waitMoveX        = AnimSetting._BossWaitMoveX;
		_waitMoveY        = AnimSetting._BossWaitMoveY;
		_waitDistance     = AnimSetting._BossWaitDistance;

		//制御用パラメータ初期化
		_startPos         = CharaObj.Pos;
		_state            = 0;

        //アクション設定
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            model.SetMode(CharacterModel.CharaMode.ModeVisible);
            model.SetAction(BossActionList.AttackLast, BossActionList.None);
        }
	}

	/*!
	 * @brief 更新
	 */
	public override void Update()
	{
        float rate;
        Vector3 move;
        
        switch (_state)
		{
		case 0:
            // Elapsed time is normalized and clamped, and the z target is distance times the curve
            // value; for example, with _attackTime 60, tick 30 gives rate 0.5.
            rate = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_attackTime);
            move = new Vector3(0.0f, 0.0f, _attackDistance * _attackCurve.Evaluate(rate));

            // For the first _attackTransTime ticks the position blends linearly from the recorded
            // start to the curve point, so the boss does not jump; with a value of 10, tick 5
            // places it halfway between them.
            if (_modeCnt.GetTime() < _attackTransTime)
            {
                rate = (float)_modeCnt.GetTime() / (float)_attackTransTime;
				CharaObj.Pos = Vector3.Lerp(_startPos, move, rate);
            }
            else
            {
                CharaObj.Pos = move;
            }

            // The map-destroy notice, the sound and the vibration fire once, because the state
            // advances and the counter restarts on the same tick.
            if (_modeCnt.GetTime() >= _attackTime)
			{
				GameFw.Notify(GameFramework.NotifyLabel.MAP_DESTROY_START);
				SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.BossAttack2, null);
				Pce2Input.SetVibrate(Pce2Input.VibrateType.BOSS_HITS_WALL);	// バイブレーション制御

				_startPos = CharaObj.Pos;
				_state++;
				_modeCnt.Reset( true );
			}
			break;

		case 1:
			rate = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_attackAfterTime);
			move = new Vector3(0.0f, 0.0f, _attackDistance * _attackAfterCurve.Evaluate(rate));
			// This phase writes the curve position directly with no blend, so it begins wherever
			// the after curve evaluates at 0.
			CharaObj.Pos = move;

			if (_modeCnt.GetTime() >= _attackAfterTime)
			{
                BossModel model = CharaObj.Model as BossModel;
                if (model != null)
                {
                    model.SetMode(CharacterModel.CharaMode.ModeVisible);
                    model.SetAction(BossActionList.GameOver, BossActionList.None);
                }

                _startPos = CharaObj.Pos;
				_state++;
				_modeCnt.Reset( true );
			}
			break;

		case 2:
			// The modulo makes the rate repeat every _waitTime ticks; with 120, tick 150 gives
			// 30/120 = 0.25.
			rate = Mathf.Clamp01((float)(_modeCnt.GetTime() % _waitTime) / (float)_waitTime);
			move = new Vector3(_waitMoveX * _waitCurveX.Evaluate(rate), _waitMoveY * _waitCurveY.Evaluate(rate), _waitDistance);

			if (_modeCnt.GetTime() < _waitTransTime)
			{
				rate = (float)_modeCnt.GetTime() / (float)_waitTransTime;
				CharaObj.Pos = Vector3.Lerp(_startPos, move, rate);
			}
			else
			{
				CharaObj.Pos = move;
			}
			break;
		}

		// The counter advances after the phase logic, so each tick's checks use the time from
		// before this tick's increment.
		_modeCnt.Update( 1 );
	}

	/*!
	 * @brief 終了処理
	 */
	public override void Term()
	{
	}

	//--- メンバ変数 ---
	private int	_attackTime;		//!< 突き破り時間
	private int	_attackTransTime;	//!< 突き破り移動時間
	private AnimationCurve _attackCurve;	//!< 突き破り中のカーブ
	private float _attackDistance;		//!< 突き破り中の移動量
	private int	_attackAfterTime;	//!< 突き破り後待機時間
	private AnimationCurve _attackAfterCurve;	//!< 突き破り後待機中のカーブ
	private int	_waitTime;	//!< 待機ループ時間
	private int _waitTransTime; //!< 待機移動時間
	private AnimationCurve _waitCurveX;	//!< 待機X方向カーブ
	private AnimationCurve _waitCurveY;	//!< 待機Y方向カーブ
	private float _waitMoveX;			//!< 待機X方向移動量
	private float _waitMoveY;			//!< 待機Y方向移動量
	private float _waitDistance;		//!< 待機移動量
	/// <summary>
	/// Valid values are 0 to 2; any other value makes Update only advance the counter.
	/// </summary>
	private int	_state;				//!< 状態
	private Vector3		_startPos = Vector3.zero;	//!< 開始位置
}
