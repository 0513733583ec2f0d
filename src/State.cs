using UnityEngine;

/// <summary>
/// ステートベースクラス
/// </summary>
public abstract class StateBase
{
	/// <summary>
	/// 初期化関数
	/// </summary>
	public abstract void Init();

	/// <summary>
	/// 更新関数
	/// </summary>
	public abstract void Update();

	/// <summary>
	/// 解放関数
	/// </summary>
	public abstract void Term();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public StateBase()
	{
		// Counter counts how many times UpdateMain has run, starting from zero. The first Update
		// call sees 0.
		Counter = 0;
		_parentController = null;
		_nextState = null;
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	~StateBase()
	{
	}
	

	// ----------------------------
	// 次状態取得
	// ----------------------------
	/// <summary>
	/// 次のステートを取得する
	/// </summary>
	/// <returns>遷移先のステートを返す</returns>
	public System.Type GetNextState()
	{
		return _nextState;
	}

	// ----------------------------
	// 次状態セット
	// ----------------------------
	/// <summary>
	/// 次のステートをセットする
	/// </summary>
	/// <param name="state">次のステート</param>
	public void SetNextState( System.Type state )
	{
		_nextState = state;
	}

	// ----------------------------
	// 次状態確認
	// ----------------------------
	/// <summary>
	/// 次のステートがセットされているか返す
	/// </summary>
	/// <returns>次のステートがあれば真</returns>
	public bool HasNextState()
	{
		return _nextState != null;
	}

	// ----------------------------
	// コントローラセット
	// ----------------------------
	/// <summary>
	/// コントローラをセットする
	/// </summary>
	/// <param name="controller">コントローラ</param>
	public void SetController( StateControllerBase controller )
	{
		_parentController = controller;
	}

	/// <summary>
	/// 強制終了のリクエストを処理する
	/// </summary>
	public virtual void SetRequestQuit()
	{
		// The base IsCompleteQuit always returns true, so unless a subclass overrides it, a quit
		// request completes at once.
		_isRequestQuit = true;
	}

	/// <summary>
	/// 強制終了が完了したか検査する
	/// </summary>
	/// <returns>強制終了できたらtrue、未だ出来ないならfalse</returns>
	public virtual bool IsCompleteQuit()
	{
		return true;
	}

	/// <summary>
	/// メイン更新
	/// </summary>
	public void UpdateMain()
	{
		Update();

		// Incremented after Update, so during the Nth call Counter reads N-1.
		Counter++;
	}

	/// <summary>
	///	カウンタ.
	/// </summary>
	public int Counter{ get; private set; }

	protected StateControllerBase	_parentController;	// 親のステートコントローラ

	System.Type		_nextState;		// 次のステート

	protected bool	_isRequestQuit;	//!< 戻るリクエスト
}
/// <summary>
/// ステートコントローラ
/// </summary>
/// <typeparam name="T">ステートコントローラが操作する対象ステート</typeparam>
public class StateController<T> : StateControllerBase where T : StateBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="initState">初期ステート</param>
	public StateController( System.Type initState )
		: base( initState )
	{
		// コントローラが管轄するステートのタイプ
		_stateType = typeof( T );
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	~StateController()
	{
	}


	/// <summary>
	/// 次状態の登録
	/// </summary>
	/// <param name="state">状態</param>
	public override void SetNextState( System.Type state )
	{
		// A type outside T is silently ignored, leaving the pending next state unchanged.
		if ( this.IsControllableState( state ) )
			base.SetNextState( state );
	}

	/// <summary>
	/// 更新前処理
	/// </summary>
	public override void PreUpdate()
	{
	}

	/// <summary>
	/// 更新後処理
	/// </summary>
	public override void PostUpdate()
	{
	}

	
	/// <summary>
	/// 状態が属するかどうか
	/// </summary>
	/// <param name="state">指定状態</param>
	/// <returns>指定状態がステートに属しているなら真</returns>
	bool IsControllableState( System.Type state )
	{
		// A null state would throw here. A type that only implements T without deriving from it is
		// rejected.
		bool r = state.Equals( _stateType );
		bool s = state.IsSubclassOf( _stateType );
		return ( r || s );
	}

	System.Type _stateType;	// コントローラが管轄する
}

/// <summary>
/// ステートコントローラ
/// </summary>
public class StateController : StateController<StateBase>
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="initState">初期ステート</param>
	public StateController( System.Type initState ) : base( initState )
	{
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	~StateController()
	{
	}
}


/// <summary>
/// コントローラベース
/// </summary>
public abstract class StateControllerBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public StateControllerBase()
		: this( null )
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="initState">初期ステート</param>
	public StateControllerBase( System.Type initState )
	{
		Counter = 0;
		_curState = null;
		_nextState = initState;
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	~StateControllerBase()
	{
	}


	/// <summary>
	/// 次状態の登録
	/// </summary>
	/// <param name="state">状態</param>
	public virtual void SetNextState( System.Type state )
	{
		_nextState = state;
	}

	/// <summary>
	/// 現在のステートを返す
	/// </summary>
	/// <returns>現在のステート</returns>
	public StateBase GetCurState()
	{
		return _curState;
	}

	/// <summary>
	/// 更新前処理
	/// </summary>
	public virtual void PreUpdate()
	{
	}

	/// <summary>
	/// 更新後処理
	/// </summary>
	public virtual void PostUpdate()
	{
	}


	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		// 現在の状態に次の状態が存在するか？
		if ( _curState != null )
		{
			// The state's own request takes priority over a transition queued on the controller.
			// If the state requested nothing, the queued one is used.
			if ( _nextState != null || _curState.HasNextState() )
			{
				if ( _curState.GetNextState() != null )
					_nextState = _curState.GetNextState();

				// 現在状態終了
				_curState.Term();
				// Term runs before the next state is created, so the old and new states never
				// exist at the same time.
				_curState = null;
			}
		}

		// 次状態がセットされていたらステートを変更
		if ( _nextState != null )
		{
			// Init runs in the same frame as the switch and before the first UpdateMain, so a new
			// state never updates before it is initialized.
			this.ChangeState();

			// ステート初期化処理
			if ( _curState != null )
				_curState.Init();
		}

		// 更新前処理
		this.PreUpdate();

		// ステートが存在したら更新
		if ( _curState != null )
		{
			// 更新
			_curState.UpdateMain();
		}

		// 更新後処理
		this.PostUpdate();

		Counter++;
	}

	/// <summary>
	/// ステートの変更
	/// </summary>
	void ChangeState()
	{
		// ステート作成
		object newObject = System.Activator.CreateInstance( _nextState );
		if ( newObject != null )
		{
			// The type must derive from StateBase and have a parameterless constructor. Otherwise
			// CreateInstance or this cast throws.
			_curState = (StateBase)newObject;
			_curState.SetController( this );

			// ステートの作成に成功したら次状態は破棄
			_nextState = null;
		}
	}

	/// <summary>
	///	カウンタ.
	/// </summary>
	public int Counter { get; private set; }

	StateBase	_curState = null;	// 現在の状態
	System.Type	_nextState = null;	// 次状態
}
