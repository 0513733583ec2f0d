/*
 * Carries the character in a straight line from its current position to its landing position while
 * lifting it along an animation curve, then hands control back to the normal state. Init reads the
 * start and end points, the height, the curve and a duration of (ground distance + 2 × height) /
 * max(1, speed × rank rate); for example, distance 40, height 30 and an effective speed of 5 give
 * 20. When no current map exists, Init requests the normal state and stops. Update turns the
 * counter into 0..1 progress, switches the model to 3D with a jump action, and snaps to the
 * landing point and back to 2D when progress completes. Term plays the landing sound, effect and
 * vibration.
 */
using UnityEngine;
using PCE2;
using CharacterModel = PCE2.CharacterModel;


/// <summary>
/// パックマンギミックジャンプステート.
/// </summary>
public class StatePacmanGimmickJump : StatePacmanBase
{
	// 変数.

	// アニメーションカーブ.
	private UnityEngine.AnimationCurve _animCurve;
	// 高さ.
	private float _height = 30.0f;
	// ウェイト用数値.
	private float _waitTimeStart;
	/// <summary>
	/// Update subtracts _waitTimeStart from the counter before measuring progress, and adds
	/// _waitTimeEnd to the duration before leaving the state.
	/// </summary>
	private float _waitTimeEnd;

    // ブロック式情報.
    private Vector3 _beginPos = Vector3.zero;
    /// <summary>
    /// Read from LandingPos in Init. Only its x and y are interpolated toward; z comes from the
    /// height curve until the final snap.
    /// </summary>
    private Vector3 _endPos = Vector3.zero;
    // アニメーション時間.
    private float _animTime = 1.0f;
    // 移動方向ベクトル.
    private Vector3 _jumpVec = Vector3.zero;
    // 頂点オフセット.
    private Vector3 _flyTopOffset = Vector3.zero;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StatePacmanGimmickJump()
	{
		// リセットモードカウンタ.
		_modeCnt.Reset(false);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init()
	{
		// 情報取得.
		_modeCnt.Reset(true);
        // Init needs the map's block sizes and position rates below, so it cannot continue without
        // a current map.
        MapObject currentMapObj = GameFw.GetCurrentMapObj();
        if (currentMapObj == null)
        {
            // 復帰出来ていない.
			Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
			return;
		}
        _beginPos = Pacman.Pos;
        _endPos   = Pacman.LandingPos;
		_height   = AnimSetting._GimmickJumpPacmanHeight;

		// アニメーションカーブ.
		_animCurve = AnimSetting._GimmickJumpPacmanCurve;
		// 移動方向ベクトル.
        _jumpVec = _endPos - _beginPos;
		// Update passes this vector to SetModelQuat on every frame to set facing. When start and
		// landing coincide, down is used so the facing is still defined.
		if (_jumpVec == Vector3.zero)
		{
			// 0除算防止.
			_jumpVec = Vector3.down;
		}
		// ジャンプのオフセット位置を調べる.
		// 移動範囲.
		Rect activeRectMapPos = new Rect();	// マップ座標で見たキャラクタの範囲.
		// The rect spans x from 0 across one full block width, and y from an eighth of the block
		// width over an eighth of the block height.
		activeRectMapPos.position = new Vector2(0.0f, currentMapObj.GetMapBlockWidth()*0.125f);
		activeRectMapPos.size = new Vector2(currentMapObj.GetMapBlockWidth(), currentMapObj.GetMapBlockHeight()*0.125f);
        Vector3 mid_pos = (_endPos - _beginPos) * 0.5f + _beginPos;
        // The jump's midpoint is turned into a rate across the map and scaled into that rect. Its
        // z is the jump height, and _flyTopOffset holds how far that apex lies from the plain
        // midpoint.
        Vector3 mid_pos_rate = currentMapObj.GetPosRate(mid_pos);
        Vector3 fly_top_pos = new Vector3(mid_pos_rate.x*activeRectMapPos.width + activeRectMapPos.x, mid_pos_rate.y*activeRectMapPos.height + activeRectMapPos.y, _height);
        _flyTopOffset = (fly_top_pos - mid_pos);
		// 動作時間.
        _animTime = ((_endPos - _beginPos).magnitude + (_height * 2.0f)) / Mathf.Max(1.0f, AnimSetting._GimmickJumpPacmanSpeed*PlayInfo.GetPacmanBaseRankRate(false));

		// The effect attaches to the model's effect pivot, or to the model's own transform when no
		// pivot exists. Without a model, no effect is made.
		if(Pacman.Model!= null)
		{
			Effect.EffectID effectID      = Effect.EffectID.PACMAN_JUMP;
            Transform       parentNode    = Pacman.Model.GetEffectPivot();
			
			if( parentNode == null )
			{
				// モデル自身を入れる		
				parentNode = Pacman.Model.Model.transform;			
			}
			GameFramework.Instance.EffectGenerator.CreateEffect( effectID , parentNode );
		}
		
		// The jump sound and the quest jump notice fire once on entry; Term sends the matching
		// landing notice.
		SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Jump_Gimmick );
		QuestController.NotifyJumpUp();
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		// カウンタオーバーをチェック.
		// ウェイト終了を確認.
		float modeCnt = _modeCnt.GetTime() - _waitTimeStart;

        // Runs once: after the switch the model is no longer 2D, so later frames skip it. The
        // ground distance decides whether the small, middle or large jump action plays.
        if (0f < modeCnt && modeCnt < _animTime &&
			Pacman.Model.Mode == CharacterModel.CharaMode.Mode2D)
		{
			// 3Dに
			Pacman.Model.SetMode( CharacterModel.CharaMode.Mode3D );
            SetJumpAction((_endPos - _beginPos).magnitude);
		}

		// 計算処理.
		float rate = Mathf.Clamp01(modeCnt / _animTime);
		// x and y advance linearly with rate, while the curve value scales only the height, so the
		// curve shapes the arc without changing ground speed.
		float animRate = _animCurve.Evaluate( rate );
        float dir_x = _endPos.x - _beginPos.x;
        float dir_y = _endPos.y - _beginPos.y;
		
		float height = _height;
        Pacman.PosX = _beginPos.x + dir_x * rate;
        Pacman.PosY = _beginPos.y + dir_y * rate;
		// Height goes into negative z. For example, beginZ 0, _height 30 and animRate 0.5 give z =
		// -15.
		Pacman.PosZ = -(_beginPos.z + height * animRate);

		// The facing follows the fixed start-to-landing direction, with back as the up reference,
		// on every frame, including the frames spent waiting.
		SetModelQuat(_jumpVec, Vector3.back, true);
		// 終了.
		if (modeCnt >= _animTime)
		{
            // Snaps to the exact landing point so interpolation rounding does not remain. The
            // model returns to 2D only if it is still 3D, so this happens on the first completed
            // frame.
            Pacman.Pos = _endPos;
			if(Pacman.Model.Mode == CharacterModel.CharaMode.Mode3D)
			{
				Pacman.Model.BreakAnimation();
				// 復帰.
				Pacman.SetModelMode2D();
			}
		}
		// ある程度動いていたらウェイトへ.
		if (modeCnt >= _animTime + _waitTimeEnd)
		{
			// イベント終了.
			Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
		}
		// The counter advances by one per Update, after this frame's checks, so the first Update
		// sees the value set by Init's reset.
		_modeCnt.Update( 1 );
	}
	
	/// <summary>
	/// 終了.
	/// </summary>
	public override void Term()
	{
		// The landing effect is created at the pivot's world position without a parent, so it
		// stays where the landing happened. With no pivot, no effect is made.
		QuestController.NotifyLanding();
		SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Landing );
		if(Pacman.Model != null)
		{
			Transform node = Pacman.Model.GetEffectPivot();
			if( node != null )
			{
				EffectGenerator.Instance.CreateEffect( Effect.EffectID.PACMAN_LANDING , null , node.position );
			}
		}
		
		Pce2Input.SetVibrate( Pce2Input.VibrateType.GIMICK_LANDING );
    }

    /// <summary>
    /// ジャンプの際のキャラクタのアニメーションを設定する.
    /// </summary>
    /// <param name="distance"></param>
    private void SetJumpAction(float distance)
    {
        PCE2.Pacman.Animation.PacmanCommonActionList[,] actionListSize =
            new PCE2.Pacman.Animation.PacmanCommonActionList[,]{
                { PCE2.Pacman.Animation.PacmanCommonActionList.SmallGimmickJump_01, PCE2.Pacman.Animation.PacmanCommonActionList.SmallGimmickJump_02 },
			    { PCE2.Pacman.Animation.PacmanCommonActionList.MiddleGimmickJump_01, PCE2.Pacman.Animation.PacmanCommonActionList.MiddleGimmickJump_02 },
			    { PCE2.Pacman.Animation.PacmanCommonActionList.LargeGimmickJump_01, PCE2.Pacman.Animation.PacmanCommonActionList.LargeGimmickJump_02 }
            };
        // The progress time modulo 2 picks the _01 or _02 variant; for example, time 7 gives
        // column 1.
        int playTime = PlayInfo.GetProgressTime(true) % actionListSize.GetLength(1);
        // Middle is the default. A distance at or below the small threshold picks row 0, and one
        // at or above the large threshold picks row 2; the thresholds come from the bomb-jump
        // distance settings.
        int sizeIndex = 1;
        if (distance <= AnimSetting._BombJumpPacmanDistS)
        {
            sizeIndex = 0;
        }
        else if (distance >= AnimSetting._BombJumpPacmanDistL)
        {
            sizeIndex = 2;
        }
        Pacman.Model.SetCommonAction(actionListSize[sizeIndex,playTime]);
    }
}
