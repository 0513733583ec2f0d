/*
 * Shared base for Pacman characters. It works out the walk animation frame from position and
 * direction, or from a timer or fixed override. It handles eating a boss minion, recording which
 * effect type was last created. It also plays chained "eat" and "angry" sound effects whose label
 * climbs when they repeat quickly. Update clears WalkPatternByTime after base.Update every frame,
 * so an override must be set again each frame to stay in effect.
 */
using UnityEngine;

/// <summary>
/// パックマン基底クラス
/// </summary>
public abstract class PacmanCharacterBase : CharacterObject
{
	/// <summary>「もぐもぐ」連鎖エフェクトの種類</summary>
	protected int	_lastEatGhostEffectType;
	/// <summary>最後にゴーストを食べた時間</summary>
	protected int	_lastEatGhostSoundTime;
	/// <summary>最後に鳴らした「もぐもぐ」のサウンドインデックス</summary>
	protected int	_eatGhostSoundIndex;
	/// <summary>最後に激おこの時間</summary>
	protected int	_lastAngryGhostSoundTime;
	/// <summary>最後に鳴らした「激おこ」のインデックス</summary>
	protected int	_angryGhostSoundIndex;
	
	
	public PacmanCharacterBase( int id ) : base( id )
	{
	}
	
	~PacmanCharacterBase()
	{
	}

	public override void Update()
	{
		base.Update();
		
		// Any state logic that runs after this reset within the same frame can still set an
		// override.
		WalkPatternByTime = 0;
	}
	
	public override void Term()
	{
		base.Term();
	}

	public override float GetOffsetMargin() { return 0.5f; }

	public int GetWalkPattern()
	{
		int		result = 0;
		
		int		val = 0;
		// Each unit of travel splits into four phases. UP and RIGHT reverse the phase order so the
		// cycle runs the same way as the matching negative direction. Example: RIGHT at Pos.x 1.3
		// gives (int)5.2 = 5, 5 % 4 = 1, val 2. NOTHING leaves val at 0.
		switch( CurrDir )
		{
		case Direction.DIR.UP:		val = 3 - Mathf.Abs( (int)(Pos.y * 4.0f) ) % 4;		break;
		case Direction.DIR.RIGHT:	val = 3 - Mathf.Abs( (int)(Pos.x * 4.0f) ) % 4;		break;
		case Direction.DIR.DOWN:	val = Mathf.Abs( (int)(Pos.y * 4.0f) ) % 4;			break;
		case Direction.DIR.LEFT:	val = Mathf.Abs( (int)(Pos.x * 4.0f) ) % 4;			break;
		}
		
		// A positive value cycles by frame count. Example: WalkPatternByTime 3 at frame 10 gives
		// 10 / 3 = 3, 3 % 4 = 3. A negative value picks a fixed phase: -1 gives 0 and -3 gives 2,
		// clamped to 0..3.
		if ( WalkPatternByTime > 0 )
		{
			val = (int)Singleton<GlobalTimer>.Instance.GetFrameCount() / WalkPatternByTime % 4;
		}
		else if ( WalkPatternByTime < 0 )
		{
			val = Mathf.Clamp( Mathf.Abs( WalkPatternByTime + 1 ), 0, 3 );
		}
		
		// Phases map 0,1,2,3 to 2,1,0,1 so the mouth swings back and forth. The result is always
		// 0..2, and PacmanModel.SetWalkPattern adds 1 to it.
		switch ( val )
		{
		case 0:		result = 2; break;
		case 1:		result = 1; break;
		case 2:		result = 0; break;
		case 3:		result = 1; break;
		default:	break;
		}
		
		return result;
	}
	
	/// <summary>
	/// ボスのミニオンを食べた時
	/// </summary>
	/// <param name="isEat">ミニオンを食べて消すか</param>
	public void EatBossMinion( BossMinionsCharacter minion, bool isEat, bool deleteObj = false )
	{
		BossCharacter boss = GameFw.GetBossCharacter();
		if ( boss != null )
		{ // ミニオン食べた効果音
			// The second argument is true when this character is not the framework's main Pacman.
			boss.PlayEatBossMinionSE( _model.Model, ( this != GameFw.GetPacman() ) );
		}
		
		int expNum = 2;
		if ( _lastEatGhostEffectType != 2 && _lastEatGhostEffectType != 4 )	{ expNum = 4;	} // エフェクトは 2→4→2→4→...
		
		// The type is recorded only when the minion and its model exist and the effect was
		// created. A failed creation leaves the previous type for the next choice.
		if ( minion != null && minion.Model != null && GameFramework.Instance.CreateEffectPacmanEatBossMinion( expNum, minion ) == true )
		{ // エフェクトセット
			_lastEatGhostEffectType = expNum;
		}
		
		if ( isEat == true && minion != null )
		{ // ミニオン削除
			minion.Eaten( deleteObj );
		}
	}
	
	/// <summary>
	/// 「もぐもぐ」の効果音を鳴らす
	/// </summary>
	/// <param name="seLabelMax">もぐもぐlabel数（最大7。大きいとピッチが狂う事があるので）</param>
	protected void PlayEatGhostSE( int seLabelMax = 7 )
	{
		int currTime = PlayInfo.GetProgressTime( true );
		
		SETagEnum.SETag[] tags = new SETagEnum.SETag[]{ SETagEnum.SETag.GhostEat1,	SETagEnum.SETag.GhostEat2,	SETagEnum.SETag.GhostEat3,	SETagEnum.SETag.GhostEat4,
														SETagEnum.SETag.GhostEat5,	SETagEnum.SETag.GhostEat6,	SETagEnum.SETag.GhostEat7,	SETagEnum.SETag.GhostEat8 };
		
		// Calls within 5 time units of the last played sound are dropped without updating the
		// time. A gap of 20 or more restarts the chain at GhostEat1.
		if ( currTime - _lastEatGhostSoundTime > 5 )
		{
			if ( currTime - _lastEatGhostSoundTime >= 20 )
			{
				_eatGhostSoundIndex = 0;
			}
			
			// The count rises by one per played sound and is capped at 8. The label index is count
			// minus one, capped at seLabelMax. Example: with the default of 7, the ninth quick eat
			// still plays GhostEat8.
			_eatGhostSoundIndex = Mathf.Clamp( _eatGhostSoundIndex+=1, 1, 8 );
			_lastEatGhostSoundTime = currTime;
			
			int index = _eatGhostSoundIndex - 1;
			index = Mathf.Max( index, 0 );
			index = Mathf.Min( index, seLabelMax );
			
			SingletonMonoBehaviour<SoundManager>.Instance.Play( tags[index], _model.Model );
		}
	}
	
	/// <summary>
	/// 「激おこ」の効果音を鳴らす
	/// </summary>
	public void PlayAngryGhostSE()
	{
		int currTime = PlayInfo.GetProgressTime( true );
		
		SETagEnum.SETag[] tags = new SETagEnum.SETag[]{ SETagEnum.SETag.Ikari, SETagEnum.SETag.Ikari2, SETagEnum.SETag.Ikari3, SETagEnum.SETag.Ikari4 };
		
		// No minimum gap here, so every call plays. After a pause of 60 or more the chain restarts
		// at Ikari. The fifth and later quick calls stay on Ikari4.
		if ( currTime - _lastAngryGhostSoundTime >= 60 )
		{
			_angryGhostSoundIndex = 0;
		}
		
		_angryGhostSoundIndex = Mathf.Clamp( _angryGhostSoundIndex+=1, 1, 4 );
		_lastAngryGhostSoundTime = currTime;
		
		int index = _angryGhostSoundIndex - 1;
		index = Mathf.Max( index, 0 );
		
		SingletonMonoBehaviour<SoundManager>.Instance.Play( tags[index], (GameObject)null ); // テストで聞いた時、あまり近いと邪魔なので、グローバルで鳴らす
	}
	
	
	#region アクセサ
	/// <summary>パックマンモデル</summary>
	public PacmanModel Model
	{
		// Null if the assigned model is not a PacmanModel.
		get { return _model as PacmanModel; }
	}
	/// <summary>時間でパターンを変更する場合の値、正値ならその時間毎に変更、負値なら絶対値+1を指定、0ならならない</summary>
	public int			WalkPatternByTime	{	get; set;	}
	#endregion
}
