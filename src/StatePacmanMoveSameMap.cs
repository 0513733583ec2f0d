/*
 * Flies the character to the current map's home block for a move within the same map, as a timed
 * arc. Init chooses the SAME_FLOOR or Rev set of height, duration and curve, switches the model to
 * 3D, starts one of four small move-map actions and clears the rotation. While the game is
 * playing, Update moves x and y linearly and lifts z along the curve, and it holds the end point
 * once the time runs out. Term breaks a 3D animation and pins the character to the end point at z
 * 0.
 */
using UnityEngine;
using PCE2;
using CharacterModel = PCE2.CharacterModel;


/// <summary>
/// 同じマップ内移動.
/// </summary>
public class StatePacmanMoveSameMap : StatePacmanBase
{
	// 変数.

	/// <summary>飛び先の座標。</summary>
	private Vector3 _spacePos = new Vector3();

	/// <summary>移動開始位置。</summary>
	private Vector3 _flyBeginPos = new Vector3();

	/// <summary>移動終了位置。</summary>
	private Vector3 _flyEndPos = new Vector3();

	/// <summary>飛ぶ高さ。</summary>
	private float _flyHeight = 150.0f;

	/// <summary>飛んでいる時間。</summary>
	private float _flyTime;

	/// <summary>飛ぶアニメーションのアニメーションカーブ。</summary>
	private AnimationCurve _flyAnimCurve;

	/// <summary> ジャンプベクトル </summary>
	private Vector3 _jumpVec = Vector3.zero;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StatePacmanMoveSameMap()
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
		_jumpVec = Vector3.down;

		MapFramework mf = GameFramework.Instance.GetMapFramework();
		GameFramework.ChangeMapFlag cmFlag = mf.GetMapChangeFlag();
		// SAME_FLOOR uses the forward set; any other flag uses the Rev set.
		if (cmFlag == GameFramework.ChangeMapFlag.SAME_FLOOR)
		{
		    _flyHeight = param._sameStageTransAnimHeightStay;
		    _flyTime = param._sameStageTransAnimTimeStayMax;
		    _flyAnimCurve = param._sameStageTransAnimCurveStay;
		}
		else
		{
		    _flyHeight = param._sameStageTransRevAnimHeightStay;
		    _flyTime = param._sameStageTransRevAnimTimeStayMax;
		    _flyAnimCurve = param._sameStageTransRevAnimCurveStay;
		}

		// The model switches only when it is in 2D.
		if (Pacman.Model.Mode == CharacterModel.CharaMode.Mode2D)
		{
			Pacman.SetModelMode3D();
		}
		
		SetJumpAction();

		Pacman.ModelQuat = Quaternion.identity;
		
		// The counter is reset after setup, so flight time starts at zero.
		_modeCnt.Reset( true );
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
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
				// rate is linear progress, and the curve value drives only the lift.
				float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
				// 計算処理.
				float animRate = _flyAnimCurve.Evaluate( rate );
				// 移動方向計算.
				float dir_x = _flyEndPos.x - _flyBeginPos.x;
				float dir_y = _flyEndPos.y - _flyBeginPos.y;

				// 飛びあがる高さ.
				float height = _flyHeight;
				float direction = dir_y * rate;

				// 移動
				SlantData slantData = GameFramework.Instance.GetSlantData();
				if(slantData._id == (int)GameFramework.SlantType.SLANT1)
				{
					// On SLANT1 the lift also shifts y by 35% of the curve height; for example,
					// height 150 and animRate 0.4 add 21.
					direction += _flyHeight * animRate * 0.35f;
				}
				Pacman.PosX = _flyBeginPos.x + dir_x * rate;
				Pacman.PosY = _flyBeginPos.y + direction;
				// Height is added to begin z and then negated. For example, beginZ 0, height 150
				// and animRate 0.2 give z = -30.
				Pacman.PosZ = -(_flyBeginPos.z + height * animRate );
			}
			
		}
		// The counter advances even when the game is not playing, so flight time keeps elapsing.
		_modeCnt.Update( 1 );
	}
	
	/// <summary>
	/// 終了.
	/// </summary>
	public override void Term()
	{
		if (Pacman.Model.Mode == CharacterModel.CharaMode.Mode3D)
		{
			Pacman.Model.BreakAnimation();
		}
		// The character is pinned to the end point at ground level however far the flight got.
		Pacman.PosX = _flyEndPos.x;
		Pacman.PosY = _flyEndPos.y;
		Pacman.PosZ = 0;
	}

    /// <summary>
    /// ジャンプアニメ設定.
    /// </summary>
    private void SetJumpAction()
    {
        PCE2.Model.Animation.MoveMapActionList[] actionListSize =
            new PCE2.Model.Animation.MoveMapActionList[]{
                PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_01, PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_02,
                PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_03, PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_04
            };
        // The progress time modulo 4 cycles through the four variants; for example, time 10 picks
        // index 2, SmallMoveMap_03.
        int playTime = PlayInfo.GetProgressTime(true) % actionListSize.Length;

        Pacman.Model.SetMoveMapAction(actionListSize[playTime]);
    }
}
