/*
 * Plays the miss-and-return sequence. Init records the current position as the return point, moves
 * the character to a fixed spawn position, plays the first miss sound and vibration, and creates a
 * dead-character object just in front of the return point. At two exact counter values, Update
 * plays the second miss sound. After the dead animation time it moves the character back over 20
 * frames, then freezes it and requests the normal state. Term deletes the dead character.
 */
using UnityEngine;



/// <summary>
/// パックマン復活.
/// </summary>
public class StatePacmanResurrection : StatePacmanBase
{
	// 変数.

    // 座標.
    private Vector3 _beginPos = Vector3.zero;
    private Vector3 _endPos = Vector3.zero;
	// サウンドハンドラ.
	private SoundManager.SEHandle _seHandle;
	// 死亡パックマン参照.
	private PacmanDeadCharacter   _deadPacman;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StatePacmanResurrection()
	{
		// カウンタをリセット
		_modeCnt.Reset( false );
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init()
	{
		// 時間をリセット.
		_modeCnt.Reset( true );
		
		// The spawn point is a constant, not an offset from the return point.
		_beginPos = new Vector3(-6.0f, +15.0f, -30.0f);
		_endPos = Pacman.Pos;
		// スポーン位置設定.
        Pacman.Pos = _beginPos;
		
		// 死んだ音を流す
		_seHandle = SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Miss1 );
		// エサの音再生が有効になっているため解除.
		Pacman.EnableSoundEffectEatAffterRessurect = true;

        // 振動させる.
        Pce2Input.SetVibrate(Pce2Input.VibrateType.DEAD);

		// 倒した演出で使うDEADパックマン生成.
        _deadPacman = GameFw.CreateDeadPacman(_endPos + new Vector3(0, 0, -0.5f));

		// 2Dに切り替え.
		Pacman.SetModelMode2D();
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		// 開始ジャスト時間から音を流す
		if(_modeCnt.GetTime() == Tuning._pacmanDeadAnimTime-12)
		{
			// Fires only on the single frame where the counter equals the dead animation time
			// minus 12.
			SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Miss2 );
            // 振動させる.
            Pce2Input.SetVibrate(Pce2Input.VibrateType.MISSED);
		}
		
		// 開始ジャスト時間を過ぎたら見えなくする
		if(_modeCnt.GetTime() == Tuning._pacmanDeadAnimTime)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Miss2 );
            // At the dead animation time, the first miss sound is stopped through its handle while
            // the second one plays.
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _seHandle);
            // 振動させる.
            Pce2Input.SetVibrate(Pce2Input.VibrateType.MISSED);

			QuestController.NotifyTouchAngryGhost();
		}
		
		// 2D時.
		{
			{
				// cnt stays 0 until the dead animation time, keeping the character at the spawn
				// point; after that it counts frames past that time.
				int cnt		= Mathf.Max(0, _modeCnt.GetTime() - Tuning._pacmanDeadAnimTime );	// 20fに切り替え.
				int animTime = 20;
				
				// rate is (cnt mod 21) / 20. For example, cnt 10 gives 0.5 and cnt 20 gives 1, so
				// the return point is reached on the frame the state change is requested.
				float rate = Mathf.Clamp01((float)(cnt % (animTime+1))/animTime);
				
				Vector3 offset = Vector3.Lerp( _beginPos , _endPos , rate );
				Pacman.Pos = offset;
				// ある程度動いていたら行動.
				if (cnt >= animTime)
				{
					// The freeze length is the post-death time from the tuning values.
					Pacman.SetFreeze( Tuning._pacmanDeadPostTime );
					Pacman.StateCtrl.SetNextState(PCE2.PacmanState.kNormal);
				}
			}
		}
		_modeCnt.Update( 1 );
	}
	
	/// <summary>
	/// 終了.
	/// </summary>
	public override void Term()
	{
		if( _deadPacman != null )
		{
			// The reference is cleared after the delete request, so a later Term does nothing.
			_deadPacman.RequestDelete();
			_deadPacman = null;
		}
	}
}
