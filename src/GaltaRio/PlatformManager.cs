/*
 * Keeps the game's platform services in statics on a Unity component and provides a small event
 * hub. SystemEvent raises its system, sign-out and award events only when handlers are registered.
 * When Unity calls Start, a new SystemEvent is stored in the static systemEvent, and the
 * SteamService and file-manager singletons and a new ErrorService are cached. The factory,
 * ranking, presence, achievement and hero-stats getters instead build their object on first read
 * and return that same object afterward.
 */
using UnityEngine;
using GaltaRio;
using MisaRel;

namespace GaltaRio
{
	/// <summary>
	/// 本ゲーム基準で用意したイベント管理システム.
	/// </summary>
	public class SystemEvent
	{
		public delegate void onSystemEvent(SystemEventType type);

		/// <summary>
		/// Used by SimpleSystemEvent as the wrapped instance's background flag: test_suspend sets
		/// it to true and test_resume sets it back to false.
		/// </summary>
		public bool LastBackgroungState = false;
		/// <summary>
		///デリゲートの登録用プロパティ.
		/// </summary>
		public event onSystemEvent OnSystemEvent;

		public delegate void onSignOut();
		/// <summary>
		///デリゲートの登録用プロパティ.
		/// </summary>
		public event onSignOut OnSignOut;

		/// <summary>
		/// デリゲート登録用プロパティ.
		/// </summary>
		public delegate void onAward(int untrusted_award_number);
		public event onAward OnAward;


		/// <summary>
		/// システムイベント発行.
		/// </summary>
		/// <param name="type">イベントタイプ.</param>
		public void fireSystemEvent(SystemEventType type)
		{
			// Raising the event is skipped when no handler is registered, because invoking an
			// empty event would throw.
			if(OnSystemEvent != null) {
				OnSystemEvent(type);
			}
		}
		/// <summary>
		/// サインアウトイベント発行.
		/// </summary>
		public void fireCurrentUserSignOutEvent()
		{
			if(OnSignOut != null) {
				OnSignOut();
			}
		}

		/// <summary>
		/// アワード起動イベント発行.
		/// </summary>
		/// <param name="untrusted_award_number">アワード番号.</param>
		public void fireOnAward(int untrusted_award_number)
		{
			if (OnAward != null) {
				OnAward(untrusted_award_number);
			}
		}

	}

	public class SimpleSystemEvent : SystemEvent
	{
		/// <summary>
		/// The wrapped instance only stores the background flag; both test methods raise events on
		/// this wrapper's own handlers, not on the wrapped instance's handlers.
		/// </summary>
		private SystemEvent systemEvent;

		/// <summary>
		/// コンストラクタ.
		/// 様子見用
		/// </summary>
		/// <param name="_systemEvent">パラメータ.</param>
		public SimpleSystemEvent(SystemEvent _systemEvent)
		{
			systemEvent = _systemEvent;
		}

		/// <summary>
		/// サスペンド制御 テストコード.
		/// </summary>
		public void test_suspend()
		{
			// Suspend is raised only when the flag changes from false to true, so repeated calls
			// raise it once until test_resume runs.
			if(systemEvent.LastBackgroungState == false) {
				this.fireSystemEvent(SystemEventType.Suspend);
				systemEvent.LastBackgroungState = true;
			}
		}

		/// <summary>
		/// サスペンド制御 テストコード.
		/// </summary>
		public void test_resume()
		{
			if(systemEvent.LastBackgroungState == true) {
				// Resume fires Resume. The flag just alternates between the two calls.
				this.fireSystemEvent(SystemEventType.Resume);
				systemEvent.LastBackgroungState = false;
			}
		}
	}


	/// <summary>
	/// プラットフォーム管理オブジェクト.
	/// Unityの仕様に合わせて静的メンバに変更.
	/// </summary>
	public class PlatformManageObject : MonoBehaviour
	{
		public static SystemEvent systemEvent;

		/// <summary>
		/// 各プラットフォーム仕様を包みコンソール実装を隠蔽したライブラリ群のインスタンス.
		/// </summary>

		static PlatformFactory _platformFactory;
		//! PlatformFactoryのゲッタ
		public static PlatformFactory PlatformFactoryInstance
		{
			get
			{
				if(_platformFactory == null)
				{
					// The factory is built and its Init is called before the getter caches it, so
					// every later read returns the same initialized factory.
					_platformFactory = PlatformManageObject.X64CreateFactory();
				}
				return _platformFactory;
			}
		}

		static MisaRel.BaseRanking _ranking = null;
		//! ランキングのゲッタ
		public static MisaRel.BaseRanking Ranking
		{
			get
			{
				if(_ranking == null)
				{
					_ranking = new W64Ranking();
				}
				return _ranking;
			}
		}

		static MisaRel.BasePresence _presence = null;
		//!　プレゼンスのゲッタ
		public static MisaRel.BasePresence Presence
		{
			get
			{
				if(_presence == null)
				{
					_presence = new MisaRel.W64Presence();
				}
				return _presence;
			}
		}


		static MisaRel.BaseAchievement _achievement = null;
		//!　アチーブメント（実績解除）のゲッタ
		public static MisaRel.BaseAchievement Achievement
		{
			get
			{
				if(_achievement == null)
				{
					_achievement = new MisaRel.W64Achievement();
					// This passes the static systemEvent, which stays null until Start has run, so
					// the first read of Achievement should come after Start.
					_achievement.init(systemEvent);
				}
				return _achievement;
			}
		}

		static MisaRel.BaseHeroStats _heroStats = null;
		//!　HeroStats のゲッタ
		public static MisaRel.BaseHeroStats HeroStats
		{
			get
			{
				if(_heroStats == null)
				{
					_heroStats = new MisaRel.W64HeroStats();
				}
				return _heroStats;
			}
		}

		// 初期化とか実行してUnityに委譲して終了
		/// <summary>
		/// 開始処理.
		/// </summary>
		private void Start()
		{
			// 共通化処理
			systemEvent = new SystemEvent();
			// Win64分岐
			x64Start();
		}


		static PlatformFactory X64CreateFactory()
		{
			X64Factory factory = new X64Factory();
			factory.Init();
			return factory;
		}


		/// <summary>
		/// Win64用実行時処理.
		/// </summary>
		private void x64Start()
		{
			// These statics are assigned only in Start, so they are null before Start runs, and
			// each Start on another instance replaces them.
			steamService = SteamService.Instance;
			x64manager = X64ASyncFileManager.Instance;
			
			errorService = new ErrorService();
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		private void Update()
		{
			x64Update();
		}


		/// <summary>
		/// Win64用更新処理.
		/// </summary>
		private void x64Update()
		{
		}

#region 処理の宣言用
		static public ErrorService errorService;

		static public X64ASyncFileManager x64manager;

		static public SteamService steamService;
#endregion

	}
}
