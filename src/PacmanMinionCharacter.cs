/// <summary>
/// パックマン(Boss子分)
/// </summary>
public class PacmanMinionCharacter : PacmanCharacterBase
{
	/// <summary>
	/// Created in the constructor and updated once per frame from Update.
	/// </summary>
	private PacmanStateController				_pacmanStateController;
	
	
	// クラスごとに存在(生成・取得)できるのはstate base bit:8 * 8bit分(Int64)なのでSetupStateTableで登録するものは0x00 ~ 0x3fで段数も固定
	// AddStateTableで追加する場合もint64のbitはアサインされるので気をつける
	public static readonly PCE2.PacmanStatePair[] _StateTable = new PCE2.PacmanStatePair[]
	{
		new PCE2.PacmanStatePair( PCE2.PacmanState.kBossExit,		typeof( StatePacmanBossExitMinion ) ),
	};
	
	
	public PacmanMinionCharacter( int id ) : base( id )
	{
		// The controller first loads the common table. The minion's own table then replaces the
		// kBossExit entry, so requesting kBossExit by enum selects StatePacmanBossExitMinion.
		// SetNextState must come after SetupStateTable, or it would pick the common exit class.
		_pacmanStateController = new PacmanStateController( typeof( StatePacmanBossExitMinion ) );
		_pacmanStateController.SetupStateTable( _StateTable );
		_pacmanStateController.SetNextState( PCE2.PacmanState.kBossExit );
		
		// States reach their character through the controller, so this link must be set before the
		// controller updates.
		_pacmanStateController.SetPacmanCharacter( this );
		
		MinionIndex			= 0;
		IsEnableSerialEat	= false;
	}
	
	~PacmanMinionCharacter()
	{
	}

	public override void Update()
	{
		base.Update();
		
		// Runs after base.Update, so the state sees WalkPatternByTime already cleared and may set
		// it for this frame.
		_pacmanStateController.Update();
	}
	
	public override PCE2.Define.ObjType GetObjType() { return PCE2.Define.ObjType.PacmanMinions; }
	
	public override void SetupModel()
	{
		CharacterModelBase model = Singleton<CharacterModelManager>.Instance.Register<PacmanModel>( _objId, PCE2.CharacterModel.ModelList.Pacman, this, 0, 0 );
		_model = model as PacmanModel;
		
		_model.SetMode( PCE2.CharacterModel.CharaMode.Mode3D );
	}

	protected override void StorePosToModel()
	{
		base.StorePosToModel();
		
		// Modelに渡す
		PacmanModel modelPac = _model as PacmanModel;
		if ( modelPac != null )
		{
			// The walk phase is recomputed and pushed to the model each time the position is
			// stored.
			modelPac.SetWalkPattern( GetWalkPattern() );
		}
	}

	public override int Notify( PCE2.NotifyMessage msg, int param )
	{
		int result = 0;
		
		switch ( msg )
		{
		// BossExit re-enters the exit state; GameEnd queues this object for deletion. The reply is
		// always 0.
		case PCE2.NotifyMessage.BossExit:		StateCtrl.SetNextState( PCE2.PacmanState.kBossExit );	break;
		case PCE2.NotifyMessage.GameEnd:		RequestDelete();										break;
		
		default: break;
		}
		
		return result;
	}
	
	public override int NotifyBossDemo( PCE2.NotifyMessageBossAppear msg, int param )
	{
		// Returns int.MinValue when the controller has no current state.
		return StateCtrl.NotifyBossDemo( msg, param );
	}

	public override int NotifyBossDemo( PCE2.NotifyMessageBossExit msg, int param )
	{
		return StateCtrl.NotifyBossDemo( msg, param );
	}
	
	#region アクセサ
	public PacmanStateController		StateCtrl	{	get	{	return _pacmanStateController;										}	}
	public PCE2.PacmanState				CurrState	{	get	{	return StateCtrl.CurrState;											}	}
	
	/// <summary>The Minion Index</summary>
	public int							MinionIndex			{ get; set; }
	/// <summary>パックマンモードチェンジしたら連鎖をストップする</summary>
	public bool							IsEnableSerialEat	{ get; set; }
	#endregion
}
