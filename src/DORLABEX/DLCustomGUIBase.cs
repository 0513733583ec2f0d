using UnityEngine;
using System.Collections;

/// <summary>
/// DLCustomGUIBase クラス
/// </summary>
namespace DORLABEX
{
	public class DLCustomGUIBase : MonoBehaviour
	{
		/// <summary>
		/// Initializerを読んでから、Coroutine準備処理を挟んで、Refresh処理を行う
		/// </summary>
		/// <param name="iCoroutineParent">Coroutine処理を行うMonoBehaviour</param>
		/// <returns>Coroutine</returns>
		public IEnumerator InitializeCoroutine( MonoBehaviour iCoroutineParent )
		{
			// The subclass's coroutine setup finishes fully before Refresh, so the first redraw
			// sees its results.
			yield return iCoroutineParent.StartCoroutine( this._InitializeCoroutine() );

			this.Refresh();
		}

		/// <summary>
		/// Initializerを読んでから、Refresh処理を行う
		/// </summary>
		public void Initialize()
		{
			// _Initialize runs before Refresh so the first redraw already has what setup prepares,
			// such as the click callback.
			this._Initialize();
			this.Refresh();
		}

		/// <summary>
		/// 情報を新しくする
		/// </summary>
		public virtual void Refresh()
		{
		}

		/// <summary>
		/// Initialize() 時に呼ばれる
		/// </summary>
		protected virtual void _Initialize()
		{
		}

		/// <summary>
		/// Coroutineが必要な準備処理があるときに使う
		/// </summary>
		/// <returns>Coroutine</returns>

		protected virtual IEnumerator _InitializeCoroutine()
		{
			// The default waits one frame, so InitializeCoroutine's Refresh happens no sooner than
			// the next frame.
			yield return 0;
		}

		//初期化処理をコルーチンで処理しているかどうか
		public bool IsInitializerCoroutine { get; protected set; }
	}
}
