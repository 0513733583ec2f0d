/*
 * Handles losing a life to the boss. Init takes a life and clears the bombs, starts the miss sound
 * and vibration, and spawns a separate dead-character object at the current position. Update plays
 * the closing sound at fixed counter values and keeps the character pinned out of view every tick.
 * Term deletes the dead-character object.
 */
using UnityEngine;

public class StatePacmanBossDestruction : StatePacmanBase {
	/// <summary>
	/// パックマン死亡時のSE
	/// </summary>
	private SoundManager.SEHandle	_seHandle;
	/// <summary>
	/// 分解後攫ったパックマン
	/// </summary>
	private PacmanDeadCharacter		_deadPacman		= null;

	public StatePacmanBossDestruction()
	{
		_modeCnt.Reset(false);
	}

	/// <summary>
	/// 初期化(1回だけ呼ばれる)
	/// </summary>
	public override void Init()
	{
		// モードカウンターリセット.
		_modeCnt.Reset(true);

		// 残基を反映＆演出
		PlayInfo.AddZanki(-1);
		//ボムを0にする
		PlayInfo.ResetBombStock(true);

		// SE
		_seHandle = SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Miss1, null);
		Pce2Input.SetVibrate(Pce2Input.VibrateType.DEAD);

		// パックマン分解攫われ表示
		_deadPacman = GameFw.CreateDeadPacman(Pacman.Pos);

		// 画面外
		Pacman.Pos = new Vector3(-6.0f,15.0f,-30.0f);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		// 死亡アニメ終盤
		if(_modeCnt.GetTime() == Tuning._pacmanDeadAnimTime - 12) {
			// 終了SE
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Miss2, null);
			Pce2Input.SetVibrate(Pce2Input.VibrateType.MISSED);
		}

		// 死亡アニメ終了
		if(_modeCnt.GetTime() == Tuning._pacmanDeadAnimTime) {
			// Exact equality works because the counter rises by one per Update, so this check and
			// the earlier one each fire once. The Miss1 handle kept from Init is stopped here.
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Miss2, null);
			SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _seHandle);
			Pce2Input.SetVibrate(Pce2Input.VibrateType.MISSED);
		}

		// 座標固定.
		Pacman.Pos = Vector3.zero;

		// 画面から隠す.
		Pacman.PosZ = -1000f;

		// 更新.
		_modeCnt.Update(1);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Term()
	{
		// The dead-character object is requested for deletion and the reference is cleared, so a
		// second Term does nothing.
		if(_deadPacman != null) {
			_deadPacman.RequestDelete();
			_deadPacman = null;
		}
	}
}
