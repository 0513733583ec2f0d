/*
 * The boss's appearance state restarts the counter, shows the model and plays the Appearance
 * action. Update only counts ticks.
 */
using UnityEngine;
using PCE2;
using PCE2.Boss.Animation;
using CharacterModel = PCE2.CharacterModel;

/// <summary>
/// ボスのフェードインステート
/// </summary>
public class StateBossFadeIn : StateBossBase
{
	/*!
	 * @brief コンストラクタ
	 */
	public StateBossFadeIn()
	{
		_modeCnt.Reset( false );
	}

	/*!
	 * @brief 初期化
	 */
	public override void Init()
	{
		_modeCnt.Reset( true );

        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            model.SetMode(CharacterModel.CharaMode.ModeVisible);
            model.SetAction(BossActionList.Appearance, BossActionList.None);
        }
	}

	/*!
	 * @brief 更新
	 */
	public override void Update()
	{
		// Nothing else happens here, so leaving this state depends on another part of the program.
		_modeCnt.Update( 1 );
	}

	/*!
	 * @brief 終了処理
	 */
	public override void Term()
	{
	}
}
