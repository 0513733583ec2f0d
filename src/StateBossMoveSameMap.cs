/*
 * Moves the boss along z on the stage-transition curve for a change within the same map. During
 * the first _moveTransTime ticks it blends from the position recorded in Init, and afterwards it
 * follows the curve directly.
 */
using UnityEngine;
using PCE2;
using PCE2.Boss.Animation;
using CharacterModel = PCE2.CharacterModel;

/// <summary>
/// ボス移動ステート(同じマップ)
/// </summary>
public class StateBossMoveSameMap : StateBossBase
{
	/*!
	 * @brief コンストラクタ
	 */
	public StateBossMoveSameMap()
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
		_moveTime      = (int)AnimSetting._stageTransRevAnimTimeBoss;
		_moveTransTime = (int)AnimSetting._stageTransRevAnimTransTimeBoss;
		_moveCurve     = AnimSetting._stageTransRevAnimCurveBoss;
		_moveDistance  = AnimSetting._stageTransRevAnimDistanceBoss;

		//初期位置取得
		_startPos = CharaObj.Pos;

        //--アクション設定
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            //パラメータ初期化
            model.SetMode(CharacterModel.CharaMode.ModeVisible);
            model.SetAction(BossActionList.StageUpdate, BossActionList.Wait);
        }
	}

	/*!
	 * @brief 更新
	 */
	public override void Update()
	{
		//進行時間に合わせて位置を更新
		float rate = (float)_modeCnt.GetTime() / (float)_moveTime;
		// With _moveTime 60 and distance 10, tick 30 targets z = 10 × curve(0.5).
		Vector3 move = new Vector3(0.0f, 0.0f, _moveDistance * _moveCurve.Evaluate(rate));
		if (_modeCnt.GetTime() < _moveTransTime)
		{
			rate = (float)_modeCnt.GetTime() / (float)_moveTransTime;
		    // With _moveTransTime 20, tick 5 places the boss a quarter of the way from the start
		    // toward the curve point.
		    CharaObj.Pos = Vector3.Lerp(_startPos, move, rate);
		}
		else
		{
		    CharaObj.Pos = move;
		}

		_modeCnt.Update( 1 );
	}

	/*!
	 * @brief 終了処理
	 */
	public override void Term()
	{
	}

	//--- メンバ変数 ---
	private int	_moveTime;			//!< 移動時間
	private int	_moveTransTime;		//!< 移動遷移時間
	private AnimationCurve _moveCurve;	//!< 移動カーブ
	private float _moveDistance;			//!< 移動量
	private Vector3		_startPos = Vector3.zero;	//!< 開始位置
}
