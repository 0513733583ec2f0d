/// <summary>
/// Defines game states that a state controller drives. A result state asks for StateGameEnd once
/// its end flag is set. A score-attack playing state works from a phase table, and its PLAYING
/// phase checks for time over. A setting state has only empty hooks. Each transition is a
/// next-state type: on its next Update the controller calls Term on the old state and creates the
/// new state with Activator.
/// </summary>
public class StateGameResult : StateGameBase
{
	bool _bResultEnd;

	// ----------------------------
	// コンストラクタ
	// ----------------------------
	public StateGameResult()
	{
	}

	// ----------------------------
	// デストラクタ
	// ----------------------------
	~StateGameResult()
	{
	}

	// ----------------------------
	// 初期化
	// ----------------------------
	override public void Init()
	{
	}
	
	// ----------------------------
	// メイン更新
	// ----------------------------
	override public void Update()
	{
		// While the flag stays set, the request is repeated on every update until the controller
		// replaces this state.
		if(_bResultEnd)
		{
			this.SetNextState( typeof(StateGameEnd) );
		}
	}
	
	// ----------------------------
	// 解放
	// ----------------------------
	override public void Term()
	{
	}
}




public class StateScoreAttackPlaying : StateGamePlaying
	{
		public StateScoreAttackPlaying()
		{
			// The table links each phase to its functions. PLAYING is the only entry with a fourth
			// function (PreUpdatePlaying), and END has all three function slots null.
			_phaseParamList = new System.Collections.Generic.List<StateGamePlaying.PhaseParam>
			{
				new StateGamePlaying.PhaseParam( StateGamePlaying.Phase.INIT,      new StateGamePlaying.ProcessFunc( UpdateInit ),      new StateGamePlaying.ProcessFunc( OnInit ),     null ),
				new StateGamePlaying.PhaseParam( StateGamePlaying.Phase.READY,     new StateGamePlaying.ProcessFunc( UpdateReady ),     new StateGamePlaying.ProcessFunc( OnReady ),    null ),
				new StateGamePlaying.PhaseParam( StateGamePlaying.Phase.PLAYING,   new StateGamePlaying.ProcessFunc( UpdatePlaying ),   null,                                           new StateGamePlaying.ProcessFunc( PreUpdatePlaying ) ),
				new StateGamePlaying.PhaseParam( StateGamePlaying.Phase.MOVE_MAP,  new StateGamePlaying.ProcessFunc( UpdateMoveMap ),  null,                                           null ),
				new StateGamePlaying.PhaseParam( StateGamePlaying.Phase.GAMEOVER,  new StateGamePlaying.ProcessFunc( UpdateGameover ), new StateGamePlaying.ProcessFunc( OnGameOver ), null ),
				new StateGamePlaying.PhaseParam( StateGamePlaying.Phase.END,       null,                                          null,                                           null ),

			};
		}
		~StateScoreAttackPlaying()
		{
		}
		/// <summary>
		/// The base setup runs first, and then every run of this state begins in the INIT phase.
		/// </summary>
		public override void Init()
		{
			base.Init();
			SetPhase( StateGamePlaying.Phase.INIT );
		}

		/// <summary>
		/// This method does nothing; the time-over check for this phase is in PreUpdatePlaying.
		/// </summary>
		private void UpdatePlaying() {
		}

		//---------------------------------------------------
		//!	@brief Update前処理
		//---------------------------------------------------
		private void PreUpdatePlaying()
		{
			// Only an exact zero counts as time over, and the check runs again on each call while
			// the timer stays at zero.
			if ( _gamePlayInfo.GetTimer().GetTime() == 0 ) {
				// タイムオーバー
				bool is_gameOver = false;
				// パックマンが通常状態でタイムオーバー
				PacmanCharacter pac = GameFramework.Instance.GetPacman() as PacmanCharacter;
				// No notification is sent if GetPacman returns nothing of type PacmanCharacter, or
				// if the character is in kSerialEat3D or kSerialEat3DSp. A later call can send it
				// once the character leaves those states, as long as the timer is still zero.
				if ( pac != null && pac.CurrState != PCE2.PacmanState.kSerialEat3D &&
					pac.CurrState != PCE2.PacmanState.kSerialEat3DSp) {
					is_gameOver = true;
				}
				if ( is_gameOver ) {
					_gameFramework.Notify(GameFramework.NotifyLabel.TIME_OVER);
				}

			}
		}
	}
/// <summary>
/// All hooks are empty, so this state never asks for a next state itself; only an outside
/// SetNextState call on its controller can end it.
/// </summary>
public class StateScoreAttackSetting : StateGameBase
{
	// ----------------------------
	// コンストラクタ
	// ----------------------------
	public StateScoreAttackSetting()
	{
	}

	// ----------------------------
	// デストラクタ
	// ----------------------------
	~StateScoreAttackSetting()
	{
	}

	// ----------------------------
	// 初期化
	// ----------------------------
	override public void Init()
	{
	}
	
	// ----------------------------
	// メイン更新
	// ----------------------------
	override public void Update()
	{
	}
	
	// ----------------------------
	// 解放
	// ----------------------------
	override public void Term()
	{
	}
}
