/*
 * Holds the boss visible while the game has not yet started. When the framework reports play, it
 * requests the normal state.
 */
using UnityEngine;
using PCE2;
using CharacterModel = PCE2.CharacterModel;

/// <summary>
/// ボスのゲーム開始待機ステート
/// </summary>
public class StateBossGameWait : StateBossBase
{
	/*!
	 * @brief コンストラクタ
	 */
	public StateBossGameWait()
	{
		_modeCnt.Reset( false );
	}

	/*!
	 * @brief 初期化
	 */
	public override void Init()
	{
        BossModel model = CharaObj.Model as BossModel;
        //モデルを表示
        if (model != null)
        {
            model.VisibleBody(true);
        }

		// Only an exact zero position is treated as unplaced and moved to the appear distance; any
		// other position is kept.
		if ( CharaObj.Pos.Equals( Vector3.zero ) )
		{
			CharaObj.Pos = new Vector3(0.0f, 0.0f, AnimSetting._BossAppearDistance);
		}

		_modeCnt.Reset( true );
	}

	/*!
	 * @brief 更新
	 */
	public override void Update()
	{
        //描画
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            model.SetMode(CharacterModel.CharaMode.ModeVisible);
        }

        if (GameFw.IsPlaying())
        {
            // The request is repeated on every tick for as long as the framework reports that play
            // is running.
            CharaObj.StateCtrl.SetNextState(BossState.kNormal);
        }
	}
       
	/*!
	 * @brief 終了処理
	 */
	public override void Term()
	{
	}
};
