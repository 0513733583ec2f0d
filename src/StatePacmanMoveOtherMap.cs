/*
 * Flies the character from where it stands to the current map's home block during a map change, as
 * a timed arc. Init picks the height, duration and curve from the animation settings depending on
 * whether the change is to another floor, and scales the height by the slant's jump ratio. It then
 * switches the model to 3D, starts a jump action and attaches a long-jump effect. While the game
 * is playing, Update moves x and y linearly and lifts the character along the curve, holding the
 * end point once the time runs out. Term stops the character and pins it to the end point at z 0.
 */
using UnityEngine;
using PCE2;
using PCE2.Common;
using CharacterModel = PCE2.CharacterModel;


/// <summary>
/// 他マップ移動.
/// </summary>
public class StatePacmanMoveOtherMap : StatePacmanBase
{
	/// <summary>
	/// 非表示切り替え.
	/// </summary>
	private enum HiddenState
	{
		DISP,
		HIDDEN,
		RE_DISP,
	}
	
	private float _flyTime;
	private AnimationCurve _flyAnimCurve;

	/// <summary>
	/// 開始位置.
	/// </summary>
	private Vector3 _flyBeginPos = new Vector3();

	/// <summary>
	/// 終了位置.
	/// </summary>
	private Vector3 _flyEndPos = new Vector3();

	/// <summary>
	/// 移動高さ.
	/// </summary>
	private float _flyHeight = 150.0f;

	/// <summary>
	/// ワープ先のスペース.
	/// </summary>
	private Vector3 _spacePos = new Vector3();
	/// <summary>
	/// パックマンの隠れ状態.
	/// </summary>
	private HiddenState _hiddenState;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StatePacmanMoveOtherMap()
	{
		// カウンタをリセット
		_modeCnt.Reset( false );
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init()
	{
		// 終了位置を決定する.
		MapObject currentMapObjData	= GameFw.GetCurrentMapObj();

		// 終了位置.
		if (currentMapObjData != null)
		{
			// With no current map, _spacePos keeps its previous value, which is the zero vector on
			// first use.
			_spacePos = currentMapObjData.GetPos( currentMapObjData.GetPacmanHomeBlockPos() );
		}

		AnimationSettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();

		// 情報取得.
		_flyBeginPos = Pacman.Pos;
		_flyEndPos = _spacePos;

		MapFramework mf = GameFramework.Instance.GetMapFramework();
		GameFramework.ChangeMapFlag cmFlag= mf.GetMapChangeFlag();
		// OTHER_FLOOR uses the forward set of height, time and curve; every other flag uses the
		// Rev set.
		if(cmFlag == GameFramework.ChangeMapFlag.OTHER_FLOOR)
		{
		    _flyHeight = param._otherStageTransAnimHeightStay;
		    _flyTime = param._otherStageTransAnimTimeStayMax;
		    _flyAnimCurve = param._otherStageTransAnimCurveStay;
		}
		else
		{
		    _flyHeight = param._otherStageTransRevAnimHeightStay;
		    _flyTime = param._otherStageTransRevAnimTimeStayMax;
		    _flyAnimCurve = param._otherStageTransRevAnimCurveStay;
		}

		SlantData slant_data = GameFramework.Instance.GetSlantData();
		// Only a positive ratio scales the height; zero or negative leaves it as configured. For
		// example, height 150 with ratio 0.5 becomes 75.
		if(0.0f < slant_data._moveOtherMapJumpRatio)
		{
			_flyHeight *= slant_data._moveOtherMapJumpRatio;
		}
		
		_hiddenState = HiddenState.DISP;

		// With the DigDug skin, the model scale is reset to one before the jump starts.
		if(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsDigDugSkin())
		{
			Pacman.ModelScale = Vector3.one;
		}


		// The model switches only when it is in 2D, so a model that is already 3D keeps its
		// current setup.
		if(Pacman.Model.Mode == CharacterModel.CharaMode.Mode2D )
		{
			Pacman.SetModelMode3D();
		}
		
		// rev is true for every flag except OTHER_FLOOR, which matches the Rev parameter set
		// chosen above.
		SetJumpAction( cmFlag != GameFramework.ChangeMapFlag.OTHER_FLOOR );

		// Rotation is cleared so the jump action starts from an unrotated model.
		Pacman.ModelQuat = Quaternion.identity;
		
		// The counter is reset after all setup, so Update measures flight time from zero.
		_modeCnt.Reset( true );
		
		if(Pacman.Model!= null)
		{
			Effect.EffectID effectID      = Effect.EffectID.PACMAN_LONG_JUMP;
            Transform       parentNode    = Pacman.Model.GetEffectPivot();
			
			if( parentNode == null )
			{
				// モデル自身を入れる		
				parentNode = Pacman.Model.Model.transform;			
			}
			GameFramework.Instance.EffectGenerator.CreateEffect( effectID , parentNode );
		}
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		// When the game is not playing the position holds, but the counter below still advances,
		// so flight time keeps elapsing.
		if ( GameFw.IsPlaying() )
		{
			// 移動.
			if (_modeCnt.GetTime() >= _flyTime)
			{
				// イベント終了.
				Pacman.PosX = _flyEndPos.x;
				Pacman.PosY = _flyEndPos.y;
				Pacman.PosZ = 0;
			}
			else
			{
				// x moves linearly with rate, and z is -height × curve, added to the begin
				// position.
				float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
				// 計算処理.
				float animRate = _flyAnimCurve.Evaluate( rate );
				// 移動方向計算.
				float dir_x = _flyEndPos.x - _flyBeginPos.x;
				float dir_y = _flyEndPos.y - _flyBeginPos.y;

				// 飛びあがる高さ.
				float height = _flyHeight;
				// On SLANT1, y also gains 35% of the curve height; with the perspective camera
				// disabled it gains the full height. For example, height 150 and animRate 0.4 add
				// 21 on SLANT1 and 60 in the other case.
				float direction = dir_y * rate;

				// 移動
				SlantData slantData = GameFramework.Instance.GetSlantData();
				if(slantData._id == (int)GameFramework.SlantType.SLANT1)
				{
					direction += _flyHeight * animRate * 0.35f;
				}else if(slantData._isDisablePerspectiveCamera)
				{
					// 調整
					direction += _flyHeight * animRate;
				}
				// Because this offset is added to _flyBeginPos, z ends up as beginZ - height ×
				// animRate.
				Vector3 curAnimePos = new Vector3(dir_x * rate , direction , -height * animRate);

				Pacman.Pos = _flyBeginPos + curAnimePos;
			}
			
		}
		_modeCnt.Update( 1 );
	}
	
	/// <summary>
	/// 終了.
	/// </summary>
	public override void Term()
	{
		// The character is pinned to the end point at ground level however far the flight got. The
		// animation is broken only if the model is still 3D.
		if (Pacman.Model.Mode == CharacterModel.CharaMode.Mode3D)
		{
			Pacman.Model.BreakAnimation();
		}
		Pacman.Stop();
		Pacman.PosX = _flyEndPos.x;
		Pacman.PosY = _flyEndPos.y;
		Pacman.PosZ = 0;
	}

    /// <summary>
    /// ジャンプアニメ設定.
    /// </summary>
    /// <param name="rev"></param>
    private void SetJumpAction(bool rev)
    {
    	// For any rev jump, the reverse move-map pattern is used regardless of skin.
    	if(rev)
    	{
	        PCE2.Model.Animation.MoveMapActionList actionTgt = Pacman.GetMoveMapActionPattern(true);
    		Pacman.Model.SetMoveMapAction(actionTgt);
    		return;
    	}
    	
    	// Skin id 7 takes the DigDug action pattern and 8 the Galaga pattern. Every other id uses
    	// the forward move-map pattern.
    	int skinID = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCharaSkinId();
    	switch(skinID)
    	{
    	case 7:
    		PCE2.Pacman.Animation.PacmanActionList jumpCharaIDList = Pacman.GetDigDugMoveMapActionPattern();
    		Pacman.Model.SetAction(jumpCharaIDList);
    		break;
    	case 8:
    		PCE2.Pacman.Animation.PacmanActionList jumpCharaIDList2 = Pacman.GetGalagaMoveMapActionPattern();
    		Pacman.Model.SetAction(jumpCharaIDList2);
    		break;
    	default:
	        PCE2.Model.Animation.MoveMapActionList actionTgt = Pacman.GetMoveMapActionPattern(false);
    		Pacman.Model.SetMoveMapAction(actionTgt);
    		break;
    	}
    }
}
