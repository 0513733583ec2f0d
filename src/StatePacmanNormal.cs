/*
 * Runs ordinary play: on entry it switches the model to 2D. Each frame it moves the character, or
 * applies hit movement while a hit is active, and takes velocity from the position change. It then
 * runs food, extend and ghost checks unless a jump has started or a ghost is eating the character.
 * On a forced-kill frame, everything is skipped.
 */
using UnityEngine;


/// <summary>
/// 通常中.
/// </summary>
public class StatePacmanNormal : StatePacmanBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StatePacmanNormal()
	{
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init()
	{
		// 2Dに切り替え.
		Pacman.SetModelMode2D();
		// カウンタをリセット.
		_modeCnt.Reset( true );
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		// タイムアップなら強制的に倒してもらう
		if( PlayInfo.CheckToForceKill() )
		{
			// This return also skips the counter update, so the counter does not advance on
			// forced-kill frames.
			return ;
		}

    	// Speed is computed before the direction change and the move, and the same value drives
    	// either movement path.
    	float speed = Pacman.UpdateSpeed();
		// 前の場所を記録
		Vector3 prePos = Pacman.Pos ;
        Pacman.ChangeDirection();

        // ヒット中か?
        if (Pacman.Hit.IsEnable())
        {
            Pacman.HitMove(speed);
        }
		// ヒットしてない.
		else
        {
            Pacman.Move(speed);
        }
		// 速度計算.
		Pacman.Vel = Pacman.Pos - prePos ;
		
		// ジャンプ行動。演出が入ったら行動を行わない
		bool isJump			= Pacman.CheckJump();
		
		// 食べられるフラグが立っている（挿入演出）場合はスキップ.
		if ( !Pacman.CheckGhostEatPacman() && !isJump )
		{
			//	エサを食べ、パワーUPチェック
			Pacman.CheckEatEsa();
			//	エクステンド更新＋チェック
			Pacman.CheckEatExtend(true);
			//	近くにいるおばけを探す
			Pacman.CheckGhostHit();
			// ヒット中なら無視.
			if (!Pacman.Hit.IsEnable())
			{
				// A ghost eat is checked only when CheckGhostHit left no hit active.
				Pacman.CheckEatGhost();
			}
        }
		// Nearest-ghost tracking and the quest position run every frame, including jump frames.
		Pacman.UpdateNearestGhostPos();

		MapObject currentMapObjData = GameFw.GetCurrentMapObj();
		if(currentMapObjData != null)
		{
		    Vector2 blockPos = currentMapObjData.GetBlockPos( Pacman.Pos );

		    // Block coordinates are truncated to int before being reported.
		    QuestController.NotifyPacmanPosition((int)blockPos.x, (int)blockPos.y);
		}

		_modeCnt.Update( 1 );
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override void Term()
	{
		// 当たり判定ONに.
		Pacman.IsThroughMinion = false;
    }
}
