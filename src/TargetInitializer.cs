using UnityEngine;

/// <summary>
/// ターゲット処理初期化.
/// </summary>
public class TargetInitializer
{
	/// <summary>
	/// 初期状態取得.
	/// </summary>
	protected static bool _bInitialized = false;

	/// <summary>
	/// ターゲット初期化実装変数.
	/// </summary>
	private static TargetInitializer _targetInitializer = null;

	/// <summary>
	/// ターゲット処理初期化実装生成.
	/// </summary>
	public static TargetInitializer Create()
	{
		// The new instance only triggers creation. Create returns the X64TargetInitializer stored
		// in the static field, replacing any earlier one.
		TargetInitializer cinst = new TargetInitializer();
		cinst.CreateInstance();
		return (_targetInitializer);
	}

	/// <summary>
	/// ターゲット処理初期化実装削除.
	/// </summary>
	public static void Destroy()
	{
		_targetInitializer = null;
	}

	/// <summary>
	/// ターゲット固有の処理初期化開始.
	/// </summary>
	public virtual void BeginInitialize() {}

	/// <summary>
	/// ターゲット固有の処理初期化待ち処理.
	/// </summary>
	public virtual int WaitInitialize()
	{
		// The base version returns 0 and does nothing.
		return 0;
	}

	/// <summary>
	/// ターゲット初期化状態取得.
	/// </summary>
	public static bool Initialized
	{
		get { return _bInitialized; }
	}

	/// <summary>
	/// ターゲット初期化実装インスタンス作成.
	/// </summary>
	private void CreateInstance()
	{
		_targetInitializer = new X64TargetInitializer();
	}
}
