/// <summary>
/// A Pacman-typed object that exists only to show the death animation. SetupModel registers a
/// Pacman model, switches it into 2D and starts the Die action. The margin is 0, and every
/// notification is ignored with a reply of 0.
/// </summary>
public class PacmanDeadCharacter : CharacterObject
{
	public PacmanDeadCharacter( int id ) : base( id )
	{
	}
	
	~PacmanDeadCharacter()
	{
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Term()
	{
		base.Term();
	}

	public override PCE2.Define.ObjType GetObjType() { return PCE2.Define.ObjType.Pacman; }
	
	public override float GetOffsetMargin() { return 0.0f; } // Offsetにしないと死んだAnimationが止まるため、Margin部分を0にして強制セット

	public override void SetupModel()
	{
		CharacterModelBase model = Singleton<CharacterModelManager>.Instance.Register<PacmanModel>( _objId, PCE2.CharacterModel.ModelList.Pacman, this, 0, 0 );
		_model = model as PacmanModel;
		
		// SetMode returns early when the mode is unchanged. Switching to 3D first guarantees the
		// 2D switch runs in full, activating the 2D root and starting its animator.
		_model.SetMode( PCE2.CharacterModel.CharaMode.Mode3D );
		_model.SetMode( PCE2.CharacterModel.CharaMode.Mode2D );
		
		PacmanModel test = _model as PacmanModel;
		if ( test != null )
		{
			// This must follow SetMode, because SetAction does nothing until SetMode has chosen an
			// animator.
			test.SetAction( PCE2.Pacman.Animation.PacmanActionList.Die );
		}
	}

	protected override void StorePosToModel()
	{
		base.StorePosToModel();
	}

	public override int Notify( PCE2.NotifyMessage msg, int param )
	{
		int result = 0;
		
		return result;
	}
	
	#region アクセサ
	/// <summary>パックマンキャラクタ</summary>
	public PacmanModel Model	{	get	{	return _model as PacmanModel;	}	}
	#endregion
}
