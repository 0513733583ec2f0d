/*
 * Forms the abstract base for game characters. It keeps the logical position, facing, scale,
 * push-back state and last turn, and copies them onto a CharacterModelBase view each frame.
 * PreUpdate creates the model through SetupModel while none exists and no skin change is running,
 * PostUpdate writes position, rotation and scale to it, and Term releases it. Rotation set through
 * ModelRot or ModelQuat lasts for one PostUpdate. Play info and tuning objects are fetched on
 * first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;
using Global = PCE2.Define;
using CharaMode = PCE2.CharacterModel.CharaMode;
using NotifyMessage = PCE2.NotifyMessage;
using NotifyMessageBossAppear = PCE2.NotifyMessageBossAppear;
using NotifyMessageBossExit = PCE2.NotifyMessageBossExit;


//=================================================
//Class型
//=================================================
// ゲーム用のキャラ共通の親クラス
public abstract class CharacterObject : GameObjectBase
{
	// 当たり判定で使うパラメータ
	public class HitParam
	{
		// 押される方向
		public Direction.DIR _HitDir;

		// 押される速さ
		public float _Speed;

		// 押される減速度
		public float _BrakeRate;

		// 切り返し移動再開
		public bool _Swerve;


		public HitParam()
		{
			Reset();
		}

		public HitParam( Direction.DIR force, float speed, float brakeRate, bool swerve = false )
		{
			_HitDir = force;
			_Speed = speed;
			_BrakeRate = brakeRate;
			_Swerve = swerve;
		}

		/// <summary>
		/// Clears direction, speed and brake rate but leaves _Swerve unchanged.
		/// </summary>
		public void Reset()
		{
			_HitDir = Direction.DIR.NOTHING;
			_Speed = 0.0f;
			_BrakeRate = 0.0f;
		}

		// 毎回実行する処理
		// return:true:有効 false:無効
		public bool Update()
		{
			// Multiplies the push speed by the brake rate on each call and ends the push once it
			// falls under 0.1. With speed 1 and rate 0.5, the calls give 0.5, 0.25 and 0.125 and
			// return true; then 0.0625 resets the hit and returns false. A rate of 1 or more never
			// shrinks a speed of 0.1 or above.
			bool ret = false;
			if( IsEnable() ){
				_Speed *= _BrakeRate;
				if( _Speed < 0.1f ){
					Reset();
				}
				else {
					ret = true;
				}
			}

			return ret;
		}

		public bool IsEnable()
		{
			// A hit counts as active whenever its direction is anything but NOTHING, whatever its
			// speed.
			return !( _HitDir == Direction.DIR.NOTHING );
		}
	}

	// 衝突判定用のリスト:説明のため一応Class化 : Cache版
	public class CacheRangeGhostListInfo
	{
		/// <summary>
		/// The framework query fills this list in place, and it is reused across calls; it reserves
		/// room for 256 entries up front.
		/// </summary>
		public List<GhostCharacterBase> _ghosts = new List<GhostCharacterBase>(256);
		public Vector3 _checkPos = Vector3.zero;
		public float _checkRange;

		public HitRangeType _checkRangeType;

		public int _checkTime;

		public void GetRangeGhostList(Vector3 pos, GameFramework fw, float range = -1f, bool is3D = false, HitRangeType rangeType = HitRangeType.None )
		{
			if (fw == null) return;

			var time = fw.GetGamePlayInfo().GetProgressTime(true);

			// Returns early and keeps the previous _ghosts when position, range, range type and
			// game progress time all match the last query, so repeated calls within one progress
			// tick share one lookup.
			if (pos == _checkPos && range == _checkRange && rangeType == _checkRangeType && _checkTime == time) return;

			fw.GetRangeGhostList( ref _ghosts,pos, range, rangeType, is3D );

			_checkPos = pos;
			_checkRange = range;
			_checkRangeType = rangeType;
			_checkTime = time;
		}

	}
	public enum HitRangeType
	{
		None,	//対象の指定なし
		Normal,	//対象：Normal
		Eaten,	//対象：Eaten
	}

	//モデルのポインタ
	protected CharacterModelBase _model;

	//モデルが実際にその場所にいるように表示するため、その差分を補正している場合の値(足が壁に埋まっているなど)
	protected float _HeightPos;

	protected bool _isModelRotSet;
	protected bool _isModelQuatSet;

	//座標
	protected Vector3 _Pos = Vector3.zero;

	//向いている方向
	protected Vector3 _modelRot = Vector3.zero;

	//向いている方向(Quaternion指定)
	protected Quaternion _modelQuat = Quaternion.identity;

	//モデルスケール
	protected Vector3 _modelScale = new Vector3( 1, 1, 1 );

	//向いている方向
	protected Direction.DIR _currDir = Direction.DIR.NOTHING;

	//向いている方向
	protected Vector3 _currDirVec = Vector3.zero;

	//二次元 : 移動速度[m/sec]
	protected float _Speed;

	//当たり判定
	protected HitParam _hitParam = new HitParam();

	// 最新のターンの情報

	protected MapParam.TurnInfo _lastTurn;

	// フレームワーク関係のアクセッサ

	GamePlayInfo _playInfo;
	GameTuningParam _tuningParam;
	GameTuningParamGhost _tuningParamGhost;

	// マップ外かどうか
	protected bool _isOnTheMap = true;

	public CharacterObject( int id ) : base( id ) {}
	~CharacterObject(){}
	
	public override void PreUpdate(){
		base.PreUpdate();

		// The model is created lazily and retried on every PreUpdate while it is missing; during a
		// skin change the setup waits.
		if( _model == null 
			&& !GameFramework.Instance.IsSkinChangeWorking() ){
			SetupModel();
		}
	}
	public override void Update(){base.Update();}
	public override void PostUpdate(){
		base.PostUpdate();

		StorePosToModel();
		StoreModelScale();
	}
	public override void Term(){
		ReleaseModel();
	}

	// マップのオフセット分のマージンを返す
	public abstract float GetOffsetMargin();

	//サウンドのNotify
	public abstract int Notify( NotifyMessage msg, int param = 0 );

	//We need to have appropriate access accessor
	protected GameFramework GetGameFramework()
	{
		return (GameFramework)_parentFramework;
	}

	public MapObject GetCurrentMapObj()
	{
		if( GetGameFramework() != null ){
			return GetGameFramework().GetCurrentMapObj();
		}
		return null;
	}

	public void SetModelMode( CharaMode mode )
	{
		if( _model != null ){
			_model.SetMode( mode );
		}
	}

	public void SetModelMode3D()
	{
		SetModelMode( CharaMode.Mode3D );
	}

	public void SetModelMode2D()
	{
		SetModelMode( CharaMode.Mode2D );
	}


	// 最新のターン情報のセット/リセット
	public void SetLastTurnInfo( MapParam.TurnInfo info )
	{
		_lastTurn = info;
	}

	public void ResetLastTurnInfo()
	{
		SetLastTurnInfo( new MapParam.TurnInfo() );
	}

	public virtual void Create() {}

	//モデルをセットアップする
	public virtual void SetupModel(){}

	//モデルの解放
	public virtual void ReleaseModel()
	{
		if( _model != null ){
			_model = null;
			// Unregisters by object id only when a model was held, so a second call does nothing.
			CharacterModelManager.Instance.Unregister( _objId );
		}
	}

	// グリッドスナップのサブ関数
	protected void SnapToGridPosX( ref Vector3 pos )
	{
		// Floor(x + 0.5) rounds to the nearest grid line, with halves going up: 2.5 becomes 3 and
		// -2.5 becomes -2.
		pos.x = Mathf.Floor( pos.x + 0.5f ); // グリッドにスナップさせる
	}

	protected void SnapToGridPosY( ref Vector3 pos )
	{
		pos.y = Mathf.Floor( pos.y + 0.5f ); // グリッドにスナップさせる
	}

	// グリッドスナップのサブ関数 : 移動スピードに合わせてスナップする
	protected void SnapToGridPosX( ref Vector3 pos, float maxSpeed )
	{
		// Moves toward the nearest grid line by at most maxSpeed per call. From x = 2.3 with
		// maxSpeed 0.1, the target is 2 and the distance -0.3, so x becomes 2.2. Once the
		// remaining distance is within maxSpeed, x lands exactly on the line.
		var distance = Mathf.Floor( pos.x + 0.5f ) - pos.x; // 目的地までの距離

		if( maxSpeed < Mathf.Abs( distance ) ){
			pos.x += ( 0.0f < distance ) ? maxSpeed : -maxSpeed;
		}
		else {
			pos.x += distance; // 距離分進める
		}
	}

	protected void SnapToGridPosY( ref Vector3 pos, float maxSpeed )
	{
		var distance = Mathf.Floor( pos.y + 0.5f ) - pos.y; // 目的地までの距離

		if( maxSpeed < Mathf.Abs( distance ) ){
			pos.y += ( 0.0f < distance ) ? maxSpeed : -maxSpeed;
		}
		else {
			pos.y += distance; // 距離分進める
		}
	}

	//位置情報をモデルに反映する
	protected virtual void StorePosToModel()
	{
		if (_model != null)
		{
			if (IsOnTheMap)
			{
				// On the map, the logical position is rotated by the framework's world rotation
				// (given as Euler angles) and then shifted by the world location; off the map, Pos
				// is used as is.
				var rot = Quaternion.identity;
				rot.eulerAngles = GameFramework.Instance.GetWorldRotation();
				_model.Position = rot * Pos + GameFramework.Instance.GetWorldLocation();
			}
			else _model.Position = this.Pos;

			// Facing follows a fixed priority: an explicit quaternion, then an explicit direction
			// vector, then the model's own direction logic. A frozen Pacman skips that last step,
			// so it keeps its current facing.
			if ( _isModelQuatSet )
			{
				Quaternion rotValue = _modelQuat;
				_model.SetRotationQuaternion( rotValue );
			}
			else
			if( _isModelRotSet ){
				_model.SetRotationDir( _modelRot );
			}
			else
			if( GetObjType() == Global.ObjType.Pacman ){
				PacmanCharacter pacman = this as PacmanCharacter;
				if( pacman != null && !pacman.IsFreeze() ){
					_model.SetModelDir();
				}
			}
			else {
				_model.SetModelDir();
			}
		}

		// Both flags are cleared on every call, even with no model, so a rotation set through
		// ModelRot or ModelQuat applies for one frame and later frames fall back to SetModelDir.
		_isModelQuatSet = false;
		_isModelRotSet = false;
	}

	//方向情報をモデルに反映する
	public void StoreModelScale()
	{
		if( _model != null ){
			_model.Scale = _modelScale;
		}
	}

	//指定された方向に移動したPosを返す
	protected Vector3 GetOffsetPos( Direction.DIR dir )
	{
		// Adds GetOffsetMargin, scaled by the vector Direction gives for dir, to the current
		// position; _Pos itself is not changed.
		Vector3 pos = _Pos + GetOffsetMargin() * Direction.GetVectorDirection( dir );
		return pos;
	}

	//NotifyBossDemo
	public virtual int NotifyBossDemo( NotifyMessageBossAppear msg, int param )
	{
		return 0;
	}
	public virtual int NotifyBossDemo( NotifyMessageBossExit msg, int param )
	{
		return 0;
	}


	//------------------------------------
	//プロパティー
	//------------------------------------
	//モデル
	public CharacterModelBase Model { get { return _model; } }
		
	//座標
	//場所
	public Vector3 Pos {
		get { return _Pos; }
		set { _Pos = value; }
	}
	public float PosX {
		get { return _Pos.x; }
		set { _Pos.x = value; }
	}
	public float PosY {
		get { return _Pos.y; }
		set { _Pos.y = value; }
	}
	public float PosZ {
		get { return _Pos.z; }
		set { _Pos.z = value; }
	}

	public float HeightPos {
		get { return _HeightPos; }
		set { _HeightPos = value; }
	}

	//モデルの向き
	public Vector3 ModelRot {
		get { return _modelRot; }
		set { 
			_modelRot = value; 
			// Raises the flag that StorePosToModel reads once and then clears.
			_isModelRotSet = true; 
		} 
	}

	//モデルの向き(クオータニオン直接指定)
	public Quaternion ModelQuat {
		get { return _modelQuat; }
		set { 
			_modelQuat = value; 
			_isModelQuatSet = true; 
		} 
	}

	//モデルスケール
	public Vector3 ModelScale {
		get { return _modelScale; }
		set { _modelScale = value; }
	}

	//向いている方向
	public Direction.DIR CurrDir {
		get { return _currDir; }
		set { _currDir = value; }
	}
	
	//向いている方向ベクトル
	public Vector3 CurrDirVec {
		get { return _currDirVec; }
		set { _currDirVec = value; }
	}

	// 移動速度
	public float Speed {
		get { return _Speed; }
		set { _Speed = value; }
	}

	//当たり判定
	public HitParam	Hit { get { return _hitParam; } }

	// 最新のターン情報
	public MapParam.TurnInfo LastTurn { get { return _lastTurn; } }

	// キャラがマップ上のオブジェクトかどうか
	public bool IsOnTheMap {
		get { return _isOnTheMap; }
		set { _isOnTheMap = value; }
	}

	protected GameFramework GameFw { get { return (GameFramework)_parentFramework; } }
	/// <summary>
	/// Each accessor fetches its object on first use and stores it in a field. TuningGhost goes
	/// through PlayInfo, so it too needs a GameFramework parent.
	/// </summary>
	protected GamePlayInfo PlayInfo { get { return _playInfo != null ? _playInfo : _playInfo = ((GameFramework)_parentFramework).GetGamePlayInfo(); } }
	protected GameTuningParam Tuning { get { return _tuningParam != null ? _tuningParam : _tuningParam = Framework.Instance.GetGameTuningParam(); } }
	protected GameTuningParamGhost TuningGhost { get { return _tuningParamGhost != null ? _tuningParamGhost : _tuningParamGhost = PlayInfo.GetTuningParamGhost(); } }
};
