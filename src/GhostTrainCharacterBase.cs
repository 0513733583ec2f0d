/*
 * Drives a ghost that is one car of a train: the head picks its target and speed from the pacman's
 * state, its own mood and its color, while each follower chases the position handed to it by
 * SetTrainTargetPos. State shared by the whole train, such as chase flag, speed, stretch rate,
 * territory, landing point and counters, lives in the TrainObject given to SetParentTrainObject,
 * and most getters fall back to zero or the input value when it is null. The head publishes its
 * speed with SetTrainSpeed inside GetHeadSpeed, and GetFollowSpeed reads it back for followers.
 * StretchTrain runs for the head from UpdateTrain and sets the stretch rate that followers
 * multiply into their spacing. Turn and overlap checks scan a neighbour list that
 * UpdateCacheRangeGhost refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using PCE2;
using PCE2.Define;
using PCE2.CharacterModel;
using XInputDotNetPure;
using CharacterModel = PCE2.CharacterModel;

// ゴーストキャラクタ(列車)基底クラス
public abstract class GhostTrainCharacterBase : GhostCharacterBase
{
	// フィールド ---------------------------------------.
	protected ColorType _colorType;
	/// <summary>
	/// Only stored and returned through SetCauseOfNest and GetCauseOfNest here.
	/// </summary>
	protected CauseNest _causeOfNest;

	/// <summary>
	/// Null while the ghost is not attached to a train; then territory, landing point, nest and fly
	/// times read as zero.
	/// </summary>
	protected TrainObject _trainObj;
	/// <summary>
	/// Written together with the target position and index by SetTrainTargetPos; true makes this
	/// ghost pick its own targets and speed.
	/// </summary>
	protected bool _trainHead;
	/// <summary>
	/// Position in the train; the self-collision checks compare index gaps (more than 32 in
	/// TurnCheckHitSelf, more than 16 in StretchTrain).
	/// </summary>
	protected int _trainIndex;
	/// <summary>
	/// Followers use this as their target in UpdateTargetPos and as the point they close on in
	/// GetFollowSpeed and SelectTurnDirection.
	/// </summary>
	protected Vector3 _targetGhostPos;

	/// <summary>
	/// Neighbour list filled by UpdateCacheRangeGhost; GetRangeGhost and GetRangeSelfGhost read it
	/// as last filled and do not refresh it themselves.
	/// </summary>
	protected CharacterObject.CacheRangeGhostListInfo _cacheRangGhosts = new CharacterObject.CacheRangeGhostListInfo();

	// 列車同じ方向に追随しているとき用
	protected int _lastTrainHitSameDirTime;

	/// <summary>
	/// Set through SetTrainHeadHitMove; while true a follower copies the head's position and
	/// direction in UpdateTrain, and it is cleared once the head is gone or its hit is disabled.
	/// </summary>
	protected bool _isTrainHeadHitMove;

	/// <summary>
	/// Scratch copy of the candidate directions, reused between calls so SelectTurnDirection can
	/// reorder without touching the caller's list.
	/// </summary>
	private List<Direction.DIR> _tmpDirs = new List<Direction.DIR>(4);

	// メソッド -----------------------------------------.
	// コンストラクタ
	public GhostTrainCharacterBase( int id ) : base( id ) {
	}

	~GhostTrainCharacterBase() {
	}

	// 家長TrainObject設定
	public override void SetParentTrainObject( TrainObject trainObj ) { _trainObj = trainObj; }
	// 家長TrainObject取得
	public override TrainObject GetParentTrainObject() { return _trainObj; }

	/// <summary>
	/// isHead defaults to false, so any call that omits it turns this ghost into a follower.
	/// </summary>
	public override void SetTrainTargetPos( Vector3 targetPos, int index, bool isHead = false ) {
		_targetGhostPos = targetPos;
		_trainIndex = index;
		_trainHead = isHead;
	}

	/// <summary>
	/// True only while the current state carries the TrainTgt attribute.
	/// </summary>
	public override bool IsEnableTrainTraget() { return StateCtrl.CheckStateAttr( GSAtr.TrainTgt ); }

	public override int GetTrainIndex() { return _trainIndex; }
	public override Vector3 GetTrainTargetPos() { return _targetGhostPos; }

	public override bool IsTrainHead() { return _trainHead; }

	// (列車版)追いかけモードか？
	public override bool IsChaseMode() {
		// Global chase flag from PlayInfo; the train only overrides it when the global flag is
		// off.
		bool currentIsChaseMode = PlayInfo.IsChaseMode();

		// PlayInfoの設定を元に、列車の継続時間を決める
		if( _trainObj != null ) {
			// While the game is in chase mode the train's own flag is cleared and the global true
			// is returned, so any train chase flag set elsewhere lasts only until the next global
			// chase phase.
			if( currentIsChaseMode ) {
				_trainObj.SetTrainChaseMode( false );	
			}
			else {
				// Outside global chase the train's own flag decides, letting a train keep chasing
				// after the global phase ends.
				return _trainObj.IsTrainChaseMode();
			}
		}

		return currentIsChaseMode;
	}

	// ホーム位置取得
	public override Vector3 GetHomePos() {
		// Stays at the origin when no map is loaded.
		Vector3 homePos = Vector3.zero;
		MapObject mapObj = GetCurrentMapObj();
		if( mapObj != null )
		{
			// 位置はブロック座標で構成されているので、
			// ブロック座標のオフセット分を足す
			homePos = mapObj.GetPos( mapObj.GetNestBlockPos() + Vector2.up );
			// Each color gets its own offset inside the nest; a color not listed keeps the
			// unshifted position.
			switch( GetColorType() )
			{
			case ColorType.kAkabei:
				homePos += new Vector3( 0.0f, -1.49f );
				break;
			case ColorType.kPinky:
				homePos += new Vector3( 0.0f, -4.49f );
				break;
			case ColorType.kAosuke:
				homePos += new Vector3( -2.00f, -2.99f );
				break;
			case ColorType.kGuzuta:
				homePos += new Vector3( 2.00f, -2.99f );
				break;
			}
		}

		return homePos;
	}

	// テリトリー位置取得
	public override Vector3 GetTerritoryPos() {
		// Territory comes from the train; a ghost without one targets the origin.
		if( _trainObj != null ) {
			return _trainObj.GetTerritoryPos();
		}
		
		return Vector3.zero;
	}
	
	// 上陸地点取得
	public override Vector3 GetLandingPos() {
		if (_trainObj != null)
		{
			return _trainObj.GetLandingPos();
		}

		return Vector3.zero;
	}
	
	// 上陸地点設定
	public override void SetLandingPos( Vector3 pos ) {
	}
	
	// パックマンに当たったとき速度倍率取得
	public override float GetHitPacmanSpeedRate() { return TuningGhost._pacHitVelocity; }
	// パックマンに当たったとき減速倍率取得
	public override float GetHitPacmanBrakeRate() { return TuningGhost._pacHitSpeedRate; }

	// カラーのタイプ取得
	public override ColorType GetColorType() { return _colorType; }

	// リンクしているのが気になって巣から出たかを取得
	public override CauseNest GetCauseOfNest() { return _causeOfNest; }
	// リンクしているのが気になって巣から出たかを設定
	public override void SetCauseOfNest( CauseNest cause ) { _causeOfNest = cause; }

	// 巣に戻らずにすました時間取得
	public override int GetNestTime() { 
		// Counter owned by the train, so every car reports the same value.
		if( _trainObj != null ) {
			return _trainObj.NestCnt.GetTime();
		}
		
		return 0;
	}
	
	// 飛行した時間取得
	public override int GetFlyTime() { 
		if( _trainObj != null ) {
			return _trainObj.FlyCnt.GetTime();
		}
		
		return 0;
	}

	// ゴーストが反転可能か
	public override bool IsEnableTurnReverse() { return !_trainHead; }

	/// <summary>
	/// Adds ANGRY when the train is fully angry and TOANGRY when it is only starting to be angry;
	/// nothing is added while frightened (ijike).
	/// </summary>
	protected override void UpdateMental() {
		base.UpdateMental();

		if( !IsIjike() && _trainObj != null && _trainObj.IsAngry(false) ) {
			AddMental( _trainObj.IsAngry(true) ? Mental.ANGRY : Mental.TOANGRY );
		}
	}

	// 速度更新(ここで算出しても良い)取得
	public override float UpdateSpeed() {
		// Speed starts at zero and stays there when no pacman exists.
		Speed = 0.0f;

		PacmanCharacter paccha = GameFw.GetCurrentPacmanChara();
		if( paccha == null ) {
			return Speed;
		}
		Speed = paccha.Speed;

		if( _trainHead ) {
			if (PlayInfo.IsForceKill())
			{
				// Under force kill the head runs at 1.4 times the pacman speed, using 1 when the
				// pacman is stopped: pacman speed 0 gives 1.4, speed 2 gives 2.8.
				Speed = (Speed <= 0.0f ? 1.0f : Speed) * 1.4f;
			}
			else
			{
				Speed = GetHeadSpeed(Speed) * PlayInfo.GetGhostSpeedMultiple();
			}
		}
		else {
			// Followers ignore the pacman speed and derive theirs from the train speed and their
			// gap.
			Speed = GetFollowSpeed( Speed );
		}

		return Speed;
	}

	// ターゲットポジション更新
	// ( CalcNextTargetより上にある必要がある )
	public override Vector3 UpdateTargetPos() {
		// Ghosts that match no branch keep their current position as the target.
		Vector3 newPos = Pos;
		// Branch order sets priority for the head: frightened, auto slow, angry, chase, then
		// territory.
		if( _trainHead ) {
			if( IsIjike() ) {
				newPos = GetTargetIjike();
			}
			else if( IsAutoSlow() ) {
				PacmanCharacter pac = GameFw.GetCurrentPacmanChara();
				if( pac != null ) {
					// Mirrors the pacman through this ghost so it moves away: ghost (5,5), pacman
					// (3,5) gives (7,5).
					newPos = Pos + (Pos - pac.Pos);
				}
			}
			else if( IsAngry(false) ) {
				MapObject mapObj = GetCurrentMapObj();
				if( mapObj != null ) {
					// Angry trains head for territory in territory mode unless a force kill is
					// running, which always sends them after the pacman.
					if( mapObj.IsAngryGhostTerritoryMode && !PlayInfo.IsForceKill() ) {
						newPos = GetTerritoryPos();
					}
					else {
						newPos = GetTargetNormal();
					}
				}
				else {
					newPos = GetTargetNormal();
				}
			}
			else if( IsChaseMode() ) {
				newPos = GetTargetNormal();
			}
			else {
				newPos = GetTerritoryPos();
			}
		}
		else {
			// Followers always aim at the position given by SetTrainTargetPos.
			newPos = _targetGhostPos;
		}

		return newPos;
	}

	// 方向の選択
	public override Direction.DIR SelectTurnDirection( List<Direction.DIR> dirs, Vector3 targetPos ) {
		// With no map the current direction is returned unchanged.
		Direction.DIR selectDir = _currDir;

		MapObject mapObj = GetCurrentMapObj();
		if( mapObj == null ) {
			return selectDir;
		}

		{
			// 最短経路探索で指定座標に到達できる一番近い曲がり角を選択

			// 代表ターゲット位置にブロック距離で1/2ぐらいの距離があったら
			// 最短距離で近づくためにルーティング処理する
			int roadDistanceMin = 0x3fffffff;
			// Only followers use route search; the head leaves roadDistanceMin at its start value
			// and drops through to the straight-line pick below.
			if( !_trainHead ) {
				Vector3 selfToTargetDist = Pos - _targetGhostPos;
				mapObj.CheckDistanceWarp( ref selfToTargetDist );
				// The gap is corrected for warps first, so a target just across a warp tunnel
				// counts as near.
				if( selfToTargetDist.magnitude > 3.9f ) {
					Vector2 targetCurrentBlockPos = mapObj.GetBlockPos( _targetGhostPos );

					// 現在方向を最初に調べる(曲がり角を右回りで選択したいから)
					_tmpDirs.Clear();
					for( int i = 0; i < dirs.Count; ++i ) {
						_tmpDirs.Add( dirs[i] );
					}
					for( int i = 0; i < _tmpDirs.Count; ++i ) {
						if( _tmpDirs[i] == CurrDir ) {
							Direction.DIR tmp = _tmpDirs[i];
							_tmpDirs[i] = _tmpDirs[0];
							_tmpDirs[0] = tmp;
							break;
						}
					}

					// 方向リストを片方から見て最短移動量が最も小さい方向を探す
					int cnt = _tmpDirs.Count;
					// The running minimum is passed as the search bound; a result of -1 means the
					// start block itself or no route, and is skipped.
					for( int dirIndex = 0; dirIndex < cnt; ++dirIndex ) {
						Direction.DIR d = _tmpDirs[dirIndex];

						// 相手のいるブロックに最短で行くための動く回数
						int dist = mapObj.GetRoadDistance(
										 mapObj.GetBlockPos( Pos ), // 自分の現在位置ブロック座標
										 targetCurrentBlockPos, // 相手の現在位置ブロック座標
										 roadDistanceMin, // 今までの手数最小
										 d
									 );

						// 初期位置そのものは-1になる
						if( dist != -1 && dist < roadDistanceMin ) {
							selectDir = d;
							roadDistanceMin = dist;
						}
					}
				}
				// 現在位置とターゲット位置がそれぞれ2マス未満の位置の場合
				// 雑にターゲット位置と進む方向が近いやつを選ぶ
				else {
					// 現在位置とターゲットとの距離を比較して近い位置を取る
					float minDist = float.MaxValue;
					// For near targets the direction whose next position is closest to targetPos
					// wins, with warp correction.
					for( int i = 0; i < dirs.Count; ++i ) {
						Direction.DIR  d = dirs[i];

						// ターゲット位置と進行方向位置の差を比較
						Vector3 dist = GetOffsetPos( d ) - targetPos;
						mapObj.CheckDistanceWarp( ref dist );
						float dist2 = dist.magnitude;
						if( dist2 < minDist ) {
							selectDir = d;
							minDist = dist2;
							// Setting zero keeps the fallback below from overriding this pick.
							roadDistanceMin = 0; // 問答無用で移動されるように
						}
					}
				}
			}
			// 先頭のゴーストは雑に最短距離を取る
			// らくだ移動などの処理があるため
			
			if( roadDistanceMin >= 0x3fffffff ) {
				float minDist = float.MaxValue;
				for( int i = 0; i < dirs.Count; ++i ) {
					Direction.DIR d = dirs[i];

					Vector3 dist = GetOffsetPos( d ) - targetPos;
					float dist2 = dist.magnitude;
					if( dist2 < minDist ) {
						selectDir = d;
						minDist = dist2;
					}
				}
			}
		}

		return selectDir;
	}

	// 曲がるとき方向の３択チェックを行っていいかどうか
	public override TurnCheck.CheckType GetTurnDirCheckType() {
		// Every train ghost gets the ghost filter; the head adds a self-hit check, a frightened
		// head ignores other ghosts, and a frightened ghost without the Medama attribute may pass
		// through ghosts.
		TurnCheck.CheckType result = TurnCheck.CheckType.GhostFilter;

		if( IsTrainHead() ) {
			result |= TurnCheck.CheckType.NoHitSelf;
		}
		if( IsIjike() ) {
			if( IsTrainHead() ) {
				result |= TurnCheck.CheckType.NoHitGhost;
			}
			if( !StateCtrl.CheckStateAttr( GSAtr.Medama ) ) {
				result |= TurnCheck.CheckType.GhostPass;
			}
		}

		return result;
	}

	// 移動方向チェック
	public override bool CheckEnableMove( Direction.DIR dir ) {
		// Only a head reversing its current direction is restricted; followers and other turns
		// always pass.
		if( _trainHead && dir == Direction.ReverseDirection( CurrDir ) ) {
			// いじけは反転チェックしない
			if( IsIjike() ) {
				return true;
			}

			// 列車が伸びて、胴体が見えている可能性がある時は反転誘導不可
			// スタートブロックは汚いルールなので反転誘導可
			float trainTwoUnit = GetBetweenGhostDist() * (_trainObj.GetTrainController().GetGameObjectNum() + 1) * Tuning._trainDisplayLengthMultipleMin; 
			// Reversal is refused once the train's end-to-end length exceeds spacing times (car
			// count + 1) times the minimum display multiple: spacing 1, 4 cars, multiple 0.5 gives
			// a 2.5 limit.
			bool maxLen = _trainObj.GetTrainLengthEndToEnd() > trainTwoUnit;
			if( maxLen ) {
				return false;
			}
		}

		return true;
	}
	
	public override void SetupModel() {
		// Registers a ghost model under this object id, then switches it to 2D display.
		CharacterModelBase model = CharacterModelManager.Instance.Register<GhostModel>( _objId, this.GetModelType(), this, 2, 1 );

		_model = model as GhostModel;
		_model.SetMode( CharacterModel.CharaMode.Mode2D );
	}

	protected override void StorePosToModel() {
		base.StorePosToModel();

	}

	// 壁とゴーストのヒットチェック
	protected override bool TurnCheckHitGhost( Vector3 pos, Direction.DIR dir ) {
		// Refreshes the neighbour cache, then tests the point one offset margin ahead in dir;
		// returning false makes that direction count as a wall.
		UpdateCacheRangeGhost();
		Vector3 posOffset = Direction.GetOffsetPos( pos, dir, GetOffsetMargin() );

		int cnt = _cacheRangGhosts._ghosts.Count;
		for( int i = 0; i < cnt; ++i ) {
			GhostCharacterBase gho = _cacheRangGhosts._ghosts[i];

			// Sleeping ghosts, cars of this same train, and ghosts moving across dir never block,
			// so trains may overlap when moving in line.
			if( gho.GetObjType() == ObjType.Sleep ) {
				continue;
			}

			// 同じ列車のゴーストにはあたらない
			if( gho.GetParentTrainObject() == GetParentTrainObject() ) {
				continue;
			}

			// 列車ゴーストは仮の左右の当たり判定を取り同方向に重なることを許可
			if( Direction.IsCrossDirection( gho.CurrDir, dir ) ) {
				continue;
			}

			// 指定距離に他のゴーストがいたら壁扱いにする
			if( ( gho.Pos - posOffset ).magnitude < TuningGhost._hitRangePacGhost ) {
				return false;
			}
		}

		return true;
	}

	// (自分の)壁とゴーストのヒットチェック
	protected override bool TurnCheckHitSelf( Vector3 pos, Direction.DIR dir )
	{
		// Refreshes the cache, then only considers cars of this same train.
		UpdateCacheRangeGhost();

		int cnt = _cacheRangGhosts._ghosts.Count;
		for( int i = 0; i < cnt; ++i ) {
			GhostCharacterBase gho = _cacheRangGhosts._ghosts[i];

			// 同じ列車のゴーストにしか当たらない
			if( gho.GetParentTrainObject() != GetParentTrainObject() ) {
				continue;
			}

			// 左右の近くにあるゴーストは仮の当たり判定と思って重なり衝突を許可
			//( ゴーストは微妙にぶれたりするので左右に近くても回避先が確保されるとは限らないため。
			//　(SwingListの仕由でたまに捨て値としていれている場合がある))
			int distIndex = Mathf.Abs( gho.GetTrainIndex() - GetTrainIndex() );
			// Cars within 32 places of this one are ignored, so the nearby body never blocks the
			// head.
			if( distIndex <= 32 ) {
				continue;
			}

			// 指定距離に他のゴーストがいたら壁扱いにする
			// ゴーストの進行方向は当たる
			if( gho.CurrDir == dir ) {
				// A far car moving in the tested direction blocks it; no distance check is made
				// beyond the cache radius.
				return false;
			}
		}

		return true;
	}

	// 自分が先頭じゃなかったら、先頭の位置取得
	public override void UpdateTrain( Vector3 oldPos ) {
		// Under force kill the head keeps re-angering its train whenever it calms, holding the
		// rampage.
		if( PlayInfo.IsForceKill() && IsTrainHead() && GetParentTrainObject() != null ) {
			// パックマンを殺した時の自暴自棄状態持続
			if( !GetParentTrainObject().IsAngry(false) ) {
				GetParentTrainObject().ToAngry( true, true );
			}
		}

		// 激オコなら列車リーダーと位置方向種類を同期する
		if( IsAngry(true) && _trainObj != null ) {
			// Fully angry ghosts snap to the leader's position and direction.
			GhostLeaderCharacter trainLeader = _trainObj.GetGhostLeader();
			if( trainLeader != null ) {
				Pos = trainLeader.Pos;
				CurrDir = trainLeader.CurrDir;
			}
		}

		// 基本的に必ず処理される
		if( IsTrainHead() ) {
			// The head always updates the stretch rate here, after any leader sync.
			StretchTrain( oldPos );
		}
		// 列車移動しているときは先頭と同期する
		else if( _isTrainHeadHitMove ) {
			// A follower in head-hit movement follows the head exactly; it drops out of that mode
			// once the head is missing or its hit is disabled.
			GhostCharacterBase gho = _trainObj.GetHeadGhost();
			if( gho != null && gho.Hit.IsEnable() ) {
				Pos = gho.Pos;
				CurrDir = gho.CurrDir;
			}
			else {
				_isTrainHeadHitMove = false;
			}
		}
	}

	// 移動時のあたり判定
	protected override void CheckMoveHit() {
		if( _trainHead && _trainObj != null ) {
			// Only the head runs move collision, delegated to the train so the whole train reacts.
			_trainObj.CheckTrainHeadHitMove( this );
		}
	}

	// カラータイプ設定
	public void SetColorType( ColorType colType ) { _colorType = colType; }

	// AIの動作の元ネタになる通常時のターゲット位置取得
	protected virtual Vector3 GetTargetNormal() {
		// Falls back to this ghost's own position when no pacman exists or the color is not
		// listed.
		Vector3 target = Pos;
		PacmanCharacter paccha = Pacman;
		if( paccha != null ) {
			switch( _colorType ) {
			case ColorType.kAkabei:			// 赤　
				target = paccha.Pos;
				break;

			case ColorType.kPinky:			// ピンク
				// Pinky aims a fixed distance ahead of the pacman along its facing.
				target = paccha.Pos + Direction.GetVectorDirection( paccha.CurrDir ) * Tuning._pinkyNose;
				break;

			case ColorType.kAosuke:			// 緑
				// Reflects the pacman's nearest ghost through the pacman: pacman (10,0) with
				// nearest ghost at (7,0) gives (13,0).
				target = paccha.Pos + ( paccha.Pos - paccha.GetNearestGhostPos() );
				break;

			case ColorType.kGuzuta:			// オレンジ
				Vector3 guzutaDf = paccha.Pos;
				// マンハッタン距離が近かったらランダム移動する
				if( Mathf.Abs( guzutaDf.x - _Pos.x ) + Mathf.Abs( guzutaDf.y - _Pos.y ) < 16.25f ) {
					target.x = _Pos.x + 10.0f * Mathf.Cos( RandomSeed );
					target.y = _Pos.y + 10.0f * Mathf.Sin( RandomSeed );
				}
				// ある程度離れてたらパックマンに向かう
				else {
					target = paccha.Pos;
				}
				break;
			}
		}

		return target;
	}

	// AIの動作の元ネタになっているいじけ時のターゲット位置取得
	protected virtual Vector3 GetTargetIjike() {
		// Returns the origin when no pacman exists.
		Vector3 newPos = new Vector3();
		PacmanCharacter paccha = Pacman;
		if( paccha == null ) {
			return newPos;
		}
		Vector3 checkDist = paccha.Pos;

		// 近かったら遠ざかる( pacman から見て逆方向に移動する )
		if( Mathf.Abs( checkDist.x - _Pos.x ) + Mathf.Abs( checkDist.y - _Pos.y ) < Tuning._trainIjikeEscapeDistanace ) {
			// 逃げる
			newPos = _Pos + (_Pos - paccha.Pos);
		}
		else {
			// Outside escape range the target is twice the territory position: territory (3,4)
			// gives (6,8).
			Vector3 terPos = GetTerritoryPos() * 2.0f;
			checkDist = terPos;

			// ある程度離れたらゴースト初期配置位置周辺へ移動する、それまで逃げ続ける
			if( Mathf.Abs( checkDist.x - _Pos.x ) + Mathf.Abs( checkDist.y - _Pos.y ) < Tuning._trainIjikeEscapeDistanace ) {
				newPos = _Pos + (terPos - _Pos);
			} else {
				newPos = terPos;
			}
		}

		return newPos;
	}

	// カリングされているか取得
	public virtual bool IsCullModel( bool checkFlag = false ) {
		// Always reports not culled, and SetCullModel below stores nothing.
		return false;
	}
	// カリング設定
	public virtual void SetCullModel( bool flag ) {
	}
	
	public float GetBetweenGhostDist() {
		// Returns zero without tuning data or a train, which makes the head reversal limit and
		// follower spacing zero.
		if( TuningGhost == null ) { return 0.0f; }
		if( _trainObj == null ) { return 0.0f; }
		
		float trainBetweenGhostDistance = TuningGhost._trainBetweenGhostDistance;
		// The base spacing is scaled by a rate chosen from the car count and whether the ghost is
		// frightened.
		trainBetweenGhostDistance *= Tuning.GetTrainGhostDistanceRate(_trainObj.GetTrainController().GetGameObjectNum(), IsIjike());
		// Spacing widens in territory mode, meaning neither chase nor frightened.
		if( !IsChaseMode() && !IsIjike() ) {
			// テリトリモードのとき拡大
			trainBetweenGhostDistance *= Tuning._trainDisplayLengthTerritory;
		}

		return trainBetweenGhostDistance;
	}
	
    // 自分が先頭じゃなかったら追いかける速度
    public virtual float GetFollowSpeed(float speed) {
		// Without a train the passed speed is returned unchanged.
		if( _trainObj == null ) {
			return speed;
		}
		// 先頭の曲がった位置への速度を優先( 先頭が曲がったら追従前に微妙に同じ方向に動き出す対策 )
		// ( 先頭が曲がったら、先頭と同じブロック内にいる 5 番目以上のゴーストは曲がりに参加せずに同じ進行方同じ方向にすすんじゃう対策 )
		speed = _trainObj.GetTrainSpeed();

		MapObject mapObj = GetCurrentMapObj();
		if( mapObj != null ) {
			// Gap to this car's target, measured through the map's distance function.
			float distLength = mapObj.GetDistance( Pos, _targetGhostPos );

			// 判定する距離を調整して、調整した距離より近い場合は速度調整
			float minLength = GetBetweenGhostDist() * _trainObj.GetStretchRate();

			// 列車いじけ中
			if( IsIjike() ) {
				// Frightened: when stretched, speed rises by a tenth of the excess but stays under
				// 98% of the gap; train speed 1, gap 3, limit 1 gives min(2.94, 1.2) = 1.2.
				float maxGapRate = 0.98f;

				// 列車が伸びた時にほかゴースト犠牲にして加速
				if( distLength > minLength ) {
					speed = Mathf.Min(distLength * maxGapRate, speed + (distLength - minLength) / 10.0f);
				}
				// 列車が近づいて他ゴーストにぶつかる対策
				else {
					// When too close, speed drops to half but never above 80% of the gap, so the
					// car stops short instead of overrunning.
					speed = Mathf.Min( distLength * 0.8f, speed * 0.5f ); 
				}
			}
			// 列車怒ってる
			else if( IsAngry(false) ) {
				// 列車が伸びた時にほかゴースト犠牲にして加速
				if( distLength > minLength ) {
					// Angry followers ignore the train speed when stretched and close 90% of the
					// excess each update.
					speed = ( distLength - minLength ) * 0.9f;
				}
				// 列車が近づいて他ゴーストにぶつかる対策
				else {
					speed = Mathf.Min( distLength * 0.8f, speed * 0.5f ); 
				}
			}
			// 通常列車
			else {
				// 列車伸長
				if( distLength > minLength ) {
					// Normal: min(excess × 0.8, speed + excess × 0.2); train speed 1, gap 3, limit
					// 1 gives min(1.6, 1.4) = 1.4.
					speed = Mathf.Min( ( distLength - minLength ) * 0.8f, speed + ( distLength - minLength ) * 0.2f );
				}
				// 列車寸止め
				else {
					speed = Mathf.Min( distLength * 0.8f, speed * 0.5f ); 
				}
			}
		}

		return speed;
	}

    // 先頭になったら目標に近づく速度
    public virtual float GetHeadSpeed(float speed) {
		// Holds the speed before a slowdown; when nonzero it, not the final speed, is published to
		// the train, so followers do not brake with the head.
		float speedTmp = 0.0f;

		PacmanCharacter paccha = Pacman;
		if( paccha == null ) {
			// Missing pacman, tuning or map returns the input unchanged and publishes nothing.
			return speed;
		}
		GameTuningParamGhost tg = TuningGhost;
		if( tg == null ) {
			return speed;
		}
		MapObject mapObj = GetCurrentMapObj();
		if( mapObj == null ) {
			return speed;
		}
		
		int trainGhostNum = _trainObj == null ? 1 : _trainObj.GetTrainGhostNum();

		if( IsIjike() ) {
			// Frightened speed is linked to the pacman and scaled by a rate chosen from the
			// current train combo.
			speed = PlayInfo.GetGhostIjikeSpeedLinkedToPacman( TuningGhost.GetIjikeTrainSpeedRate( PlayInfo.ScoreMng.TrainCombo ) );

			// 近づくほど速度低下
			int pacDist = mapObj.GetRoadDistance(
                                    mapObj.GetBlockPos( Pos ),
                                    mapObj.GetBlockPos( paccha.Pos ),
                                    (int)( Tuning._maxTrainFollowDistance + 0.5f ),
									CurrDir
                                );
			// Within the frightened follow distance along the road the head slows, but the train
			// keeps the unslowed speed.
			if( pacDist != -1 && pacDist < (int)( Tuning._ijikeTrainFollowDistance + 0.5f ) ) {
				speedTmp = speed;
				speed *= Tuning._ijikeTrainFollowSpeedMultiple;
			}

			// イート数による速度低下
			speed *= Mathf.Max( TuningGhost._ijikeTrainEatSpeedDownMultipleMin, ( _trainObj != null ? _trainObj.GetEatSpeedDownRate() : 1.0f ) );
			
			// 復活寸前の速度低下
			int ptime = PlayInfo.GetPowerupTimer().GetTime();
			if( ptime < TuningGhost._ijikeTrainSpeedDownTime ) {
				// Near the end of the power-up the speed scales by the remaining time over the
				// threshold, never below the minimum multiple.
				speed *= Mathf.Max( TuningGhost._ijikeTrainEatSpeedDownMultipleMin, ( ptime / TuningGhost._ijikeTrainSpeedDownTime ) );
			}
		}
		else if( IsAngry(false) ) {
			// 激オコ速度
			if( IsAngry(true) ) {
				// 通常の強いゴーストの追いかけ状態だったらパックマンと自分の道のりを見て速度調整
				// ( F1ゴースト、とアカベーは強さに差をつけないといけないので )
				int pacDist = mapObj.GetRoadDistance(
									mapObj.GetBlockPos( Pos ),
									mapObj.GetBlockPos( paccha.Pos ),
									(int)(TuningGhost._angryFollowDistanceMax + 0.5f),
									CurrDir
								);
				// 距離が一定値以上だったら速く移動する
				if( pacDist == -1 ) {
					// -1 means no route within the maximum follow distance, so a fully angry head
					// far from the pacman speeds up.
					speed *= tg._angrySpeedUpMultipleMax;
				}
			}
			// 倒されたときの速度低下
			else {
				// A partly angry head stops while the train keeps its previous speed through
				// speedTmp.
				speedTmp = speed;
				speed = 0;
			}
		}
		else {
			// 通常の強いゴーストの追いかけ状態だったらパックマンと自分の道のりを見て速度調整
			// ( F1ゴースト、とアカベーは強さに差をつけないといけないので )

			if( !IsChaseMode() && !IsIjike() ) {
				// テリトリモードのとき減速
				speed *= Tuning._trainTerritorySpeedMultiple;
			}

			// Road distance to the pacman bounded by the maximum follow distance; -1 means farther
			// or unreachable.
			int pacDist = mapObj.GetRoadDistance(
                                mapObj.GetBlockPos( Pos ),
                                mapObj.GetBlockPos( paccha.Pos ),
                                (int)( Tuning._maxTrainFollowDistance + 0.5f ),
								CurrDir
                            );

			// 相手が一定距離以内にいる場合
			if( pacDist != -1 ) {
				if( pacDist < (int)( Tuning._trainFollowDistance + 0.5f ) ) {
					// 列車ゴースト数が指定値未満 or ターゲット位置がスグそこにあったらとりあえず減速ナシ
					if( Tuning._trainFollowSpeedAllCnt < trainGhostNum || pacDist <= 1 ) {
						speedTmp = speed;
					}
					speed *= Tuning._trainFollowSpeedMultiple;
				}
			}
			// 相手が遠かったら加速して追いつきやすくする
			else {
				speed *= Tuning._trainSpeedUpMultipleMax;
			}

			// 他の敵の上に被さりたいので速度上げる
			if( Tuning._trainGhostThrough ) {
				// Within the keep time after a same-direction overlap, the overlap multiplier
				// stays applied without a new neighbour check.
				if( _lastTrainHitSameDirTime > 0 && PlayInfo.GetProgressTime( true ) - _lastTrainHitSameDirTime < Tuning._trainSameDirOverlapSpeedKeepTime ) {
					if( speedTmp == 0.0f ) {
						speedTmp = speed;
					}
					speed *= Tuning._trainSameDirOverlapSpeedMultiple;
				} else {
					Vector3 offsetPos = GetOffsetPos( _currDir );	// 直線前方位置
					UpdateCacheRangeGhost();
					GhostCharacterBase gho = GetRangeGhost( offsetPos, 1.4f );	// 直線前方のゴーストを取る
					
					// 近くに他のゴーストがいたら重なるついで、集団で固まるように
					// 自分優勢である場合は適度に減速
					if( gho != null ) {
						if( speedTmp == 0.0f ) {
							speedTmp = speed;
						}

						// 同じ進行方向でかつ、自分が優勢なら減速することに重きをおき、そう単純にゴースト同士で被らないように
						bool isHeadGho = gho.IsTrainHead();
						// Only when the ghost ahead is another train's head moving the same way
						// and this color's enum value is larger does the overlap timer start.
						if( gho.CurrDir == CurrDir && isHeadGho && ( int )GetColorType() > ( int )gho.GetColorType() ) {
							_lastTrainHitSameDirTime = PlayInfo.GetProgressTime( true );
							speed *= Tuning._trainSameDirOverlapSpeedMultiple;
						}
						// それ以外の時は指定数で減速加速を変える
						else {
							// Multiplier is interpolated by car count: 1 car gives the minimum,
							// the maximum count gives the maximum, and 3 of 5 gives the midpoint.
							float normalizeGhoNum = Mathf.Clamp01( (float)( trainGhostNum - 1 ) / (float)( tg._maxTrainGhostCnt - 1 ) );
							float gap = Mathf.Lerp( Tuning._trainOverlapSpeedMultipleMinLen, Tuning._trainOverlapSpeedMultipleMaxLen, normalizeGhoNum );
							speed *= gap;
							_lastTrainHitSameDirTime = 0;
						}
					}
					else {
						_lastTrainHitSameDirTime = 0;
					}
				}
			}
		}

		// 列車の頭の速度設定
		if( _trainObj != null ) {
			// Publishes the pre-slowdown speed when one was saved, otherwise the final speed.
			_trainObj.SetTrainSpeed( speedTmp == 0.0f ? speed : speedTmp );
		}

		return speed;
	}
	
	/// <summary>
	/// Read by UpdateTrain on followers; set from outside this class.
	/// </summary>
	public void SetTrainHeadHitMove( bool flag ) { 
		_isTrainHeadHitMove = flag; 
	}
	
	// 家長ゴースト( 列車リーダーを取得 )
	protected GhostLeaderCharacter GetTrainLeader() {
		// Returns null when the ghost has no train.
		if( GetParentTrainObject() != null ) {
			return GetParentTrainObject().GetGhostLeader();
		}
		return null;
	}

	// 自分にブロックを置いているプレイヤーパックマンにゴーストがヒットした
	protected bool HitPacman( Direction.DIR hitDir ) {
		// Frightened ghosts return false and do not notify the train.
		bool changeEscapeMode = true;
		if( IsIjike() ) {
			return false;
		}

		// 列車にも共有
		if( _trainObj != null ) {
			_trainObj.HitPacman();
		}

		// Only the head loads hit direction, speed and brake into the hit parameters; followers
		// just share the hit through the train.
		if( _trainHead ) {
			_hitParam._HitDir	= hitDir;
			_hitParam._Speed	= PlayInfo.GetPacmanSpeed() * TuningGhost._ghostHitVelocity;
			_hitParam._BrakeRate	= TuningGhost._ghostHitSpeedRate;
		}

		return changeEscapeMode;
	}
	
	// 列車伸縮
	public void StretchTrain( Vector3 oldPos ) {
		// Angry trains stop stretching, with the rate forced to zero before any clamp.
		if( _trainObj == null ) { return; }

		// 激オコ時は伸長考えない
		if( IsAngry(false) ) {
			_trainObj.SetStretchRate( 0.0f );
			return;
		}

		float trainBetweenGhostDistance = TuningGhost._trainBetweenGhostDistance;
		// ゼロ割り対策
		if( trainBetweenGhostDistance <= 0 ) { trainBetweenGhostDistance = 1.0f; }
		// Change per update is speed over full train spacing: speed 1, spacing 0.5, 4 cars gives
		// 0.5, then scaled and clamped to 0 to 1.
		float speedRate = Speed / ( trainBetweenGhostDistance * _trainObj.GetTrainController().GetGameObjectNum() );
		speedRate = Mathf.Clamp01( speedRate * TuningGhost._trainShrinkSpeedMultiple );
		
		float stretchRate = _trainObj.GetStretchRate();
		// Reads the neighbour cache as last refreshed; no refresh happens here.
		GhostCharacterBase rangeGho = IsIjike() ? null : GetRangeGhost( Pos, 1.4f );	// 近くに他のゴーストがいたら寄る

		GhostCharacterBase rangeSelfGho = IsIjike() ? GetRangeSelfGhost( Pos, 0.4f, 16 ) : null;	// いじけ時に重なったら伸長

		// The train shrinks when another train is near, a frightened car overlaps a far car of its
		// own train, the train runs faster than the head, or the head did not move; otherwise it
		// grows.
		if( rangeGho != null || rangeSelfGho != null || _trainObj.GetTrainSpeed() > Speed || oldPos == Pos ) {
			stretchRate -= speedRate;
		}
		else {
			stretchRate += speedRate;
		}
		float lengthMin = Tuning._trainDisplayLengthMultipleMin;
		// The result is held between the minimum display multiple and 1.
		stretchRate = Mathf.Clamp( stretchRate, lengthMin, 1.0f );
		
		_trainObj.SetStretchRate( stretchRate );
	}

	// -- private --------------------------------.

    // 参照レンジゴースト更新
	private void UpdateCacheRangeGhost() {
		// Radius is the 1.4 check range plus twice the offset margin, so offset test points stay
		// inside the cached area.
		_cacheRangGhosts.GetRangeGhostList( Pos, GameFw, 1.4f + ( GetOffsetMargin() * 2.0f ), true, CharacterObject.HitRangeType.None );
	}

	// 近くのまで他のゴースト
	private GhostCharacterBase GetRangeGhost(Vector3 pos, float range) {
		// 自分と違う列車のゴーストを調べる
		int cnt = _cacheRangGhosts._ghosts.Count;
		// Returns the first match in cache order, not the nearest one.
		for( int i = 0; i < cnt; ++i ) {
			GhostCharacterBase gho = _cacheRangGhosts._ghosts[i];

			if( gho.GetObjType() == ObjType.Sleep ) {
				continue;
			}

			// 同じ列車のゴーストにはあたらない
			if( gho.GetParentTrainObject() == GetParentTrainObject() ) {
				continue;
			}

			// 指定距離に他のゴーストがいたら壁扱いにする
			if( ( gho.Pos - pos ).magnitude < range ) {
				return gho;
			}
		}

		return null;
	}
	
	// 近くのまで他のゴースト
	private GhostCharacterBase GetRangeSelfGhost( Vector3 pos, float range, int distIndex ) {
		// 自分と同じ列車のゴーストを調べる
		int cnt = _cacheRangGhosts._ghosts.Count;
		// Same scan as GetRangeGhost but limited to this train's cars more than distIndex places
		// away.
		for( int i = 0; i < cnt; ++i ) {
			GhostCharacterBase gho = _cacheRangGhosts._ghosts[i];

			if( gho.GetObjType() == ObjType.Sleep ) {
				continue;
			}

			// 同じ列車のゴーストにしかあたらない
			if( gho.GetParentTrainObject() != GetParentTrainObject() ) {
				continue;
			}

			// 自分の番号から一定数以上離れてなかったらスルー
			if( Mathf.Abs(gho.GetTrainIndex() - GetTrainIndex()) <= distIndex ) {
				continue;
			}
			
			// 指定距離に他のゴーストがいたら壁扱いにする
			if( ( gho.Pos - pos ).magnitude < range ) {
				return gho;
			}
		}

		return null;
	}


}
