/*
 * Chases the head ghost of the targeted train in 2D during a serial eat. It returns to normal when
 * the train or an eatable head ghost is gone. Each frame it aims at the ghost at the current
 * speed, checks food and extend, and adds one to the extend power-up. Term clears the train target
 * and notifies the quest.
 */
using UnityEngine;
using PCE2;


/// <summary>
/// パックマン連続食べ2D.
/// </summary>
public class StatePacmanSerialEat2D : StatePacmanBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StatePacmanSerialEat2D()
	{
		// カウンタをリセット.
		_modeCnt.Reset( false );
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init()
	{
		// ヒットリセット.
		Pacman.Hit.Reset();
		// 移動可.
		// 2Dに切り替え.
		Pacman.SetModelMode2D();
		// 移動方向リセット.
		Pacman.CurrDir = Direction.DIR.NOTHING;

		// カウンタをリセット.
		_modeCnt.Reset( true );
        Pce2Input.SetVibrate(Pce2Input.VibrateType.SERIAL_EAT);
    }

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		// 移動.
        TrainObject train = Pacman.GetSerialEatTgtTrain();
        if (train == null)
        {
            // 食べれなかった.
            Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
            // Vibration is stopped only when the train is gone, not when the head ghost is
            // missing.
            Pce2Input.StopVibrate();
            return;
        }
        // おばけを取得して対象位置を決める.
        GhostCharacterBase ghost = train.GetEatableHeadGhost();
        if (ghost == null)
        {
            // タゲ未設定.
            Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
            return;
        }

        Pacman.Aim(ghost.Pos, Pacman.Speed, true, false, false);

		// チェック.
		Pacman.CheckEatEsa();
		Pacman.CheckEatExtend(false);
        // The power-up is extended by one on every frame of the chase.
        PlayInfo.ExtendPowerup(1);
		
		_modeCnt.Update( 1 );
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override void Term()
	{
		Pacman.SetSerialEatTgtTrain( null );
		QuestController.NotifyEatGhostLeader();
    }
}
