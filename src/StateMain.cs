/// <summary>
/// メインステートコントローラ.
/// </summary>
public class MainStateController : StateController<StateMainBase>
{
	/// <summary>
	/// SetNextState ignores any type that is not StateMainBase or derived from it. For example,
	/// typeof(StateMainTitle) is accepted and typeof(string) is dropped. The initState passed here
	/// goes straight into StateControllerBase and is not checked.
	/// </summary>
	public MainStateController( System.Type initState ) : base( initState )
	{
	}

	~MainStateController()
	{
	}
}


/// <summary>
/// The controller creates states with Activator.CreateInstance, so each concrete subclass needs a
/// public parameterless constructor, as StateMainBoot and StateMainTitle have.
/// </summary>
public abstract class StateMainBase : StateBase
{
	protected StateMainBase()
	{
	}
}

	
	// ---------------------------------
	// ブート
	// ---------------------------------
	public class StateMainBoot : StateMainBase
	{
		// ----------------------------
		// コンストラクタ
		// ----------------------------
		public StateMainBoot()
		{
		}

		// ----------------------------
		// デストラクタ
		// ----------------------------
		~StateMainBoot()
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


	// ---------------------------------
	// タイトル
	// ---------------------------------
	public class StateMainTitle : StateMainBase
	{
		// ----------------------------
		// コンストラクタ
		// ----------------------------
		public StateMainTitle()
		{
		}

		// ----------------------------
		// デストラクタ
		// ----------------------------
		~StateMainTitle()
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
