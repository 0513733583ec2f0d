// 設定値の管理
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Singleton holding the current session's settings: the game setting with its two per-mode
/// settings, the system setting, a course-keyed replay cache, replay playback state and
/// miscellaneous flags. Replay lookups and stores consult the current user profile's SaveReplay
/// before falling back to the in-memory cache, and demo lookups go through the framework's tuning
/// parameters.
/// </summary>
public class Property : Singleton<Property> {
	/// <summary>
	/// Fixed version numbers, handed out unchanged by GetGameVersion and GetReplayVersion.
	/// </summary>
	private const int GAME_VERSION    = 2016072201;
	private const int REPLAY_VERSION  = 2016070401;

    /// <summary>
    /// システム設定のタイプ系
    /// </summary>
    public abstract class SystemSettingParamBase
    {
        /// <summary>
        /// Values are numbered in order from 0; None is last, so inserting a member before it
        /// shifts None's number.
        /// </summary>
        public enum Language : int
        {
            Japanese,
            English,
            French,
            Italy,
            Germany,
            Spanish,
            None
        }

        public enum Region : int
        {
            JP,
            US,
            EU,
            None
        }

        /// <summary>
        /// Subclasses supply the region and language; Init creates a SystemSettingParam to fill
        /// this role.
        /// </summary>
        public abstract Region GetRegion();
        public abstract Language GetLanguage();
    };

    /// <summary>
    /// ゲーム設定Param
    /// </summary>
    public class GameSettingParam
    {
        /// <summary>
        /// ゲームモード
        /// </summary>
        public enum GameMode : int
        {
            /// <summary>
            /// 未選択
            /// </summary>
            NONE = 0,

            /// <summary>
            /// スコアアタック（DIG DUG）
            /// </summary>
            SCORE_ATTACK,

            /// <summary>
            /// アドベンチャー（PAC-MAN）
            /// </summary>
            ADVENTURE,
        }

        /// <summary>
        /// ゲームルール
        /// </summary>
        public enum GameRule : int
        {
            /// <summary>
            /// 指定スコア越え
            /// </summary>
            SCORE = 0,

            /// <summary>
            /// 指定時間経過
            /// </summary>
            TIME,

            /// <summary>
            /// ボスを倒す
            /// </summary>
            BOSS,
        }

        /// <summary>
        /// Unlike GameMode and GameRule, this enum sets no values, so NONE is 0 only by position.
        /// </summary>
        public enum RestartType
        {
            /// <summary>
            /// 指定無し
            /// </summary>
            NONE,

            /// <summary>
            /// セッティングから
            /// </summary>
            SETTING,

            /// <summary>
            /// READY GO から
            /// </summary>
            READY_GO,

            /// <summary>
            /// コースの初めから
            /// </summary>
            COURCE_START,
        }

        /// <summary>
        /// ゲームモード別の設定
        /// </summary>
        ScoreAttackSettingParam		_scoreAttackSetting;
        /// <summary>
        /// Both per-mode settings are created once in the constructor and never replaced; Mode only
        /// decides which one GetGameModeSetting hands back, so values set on the inactive mode
        /// survive a mode switch.
        /// </summary>
        AdventureSettingParam		_adventureSetting;


        public GameSettingParam()
        {
            this._scoreAttackSetting	= new ScoreAttackSettingParam();
            this._adventureSetting		= new AdventureSettingParam();
            Reset();
        }

        /// <summary>
        /// Clears only Mode and RestartPoint; Rule and both per-mode settings keep their values, so
        /// a caller wanting a full clean slate must reset those too.
        /// </summary>
        public void Reset()
        {
            Mode				= GameMode.NONE;
            RestartPoint		= RestartType.NONE;
        }

        /// <summary>
        /// リスタートする場所
        /// </summary>
        public RestartType RestartPoint {
            set;
            get;
        }

        /// <summary>
        /// ゲームモード指定
        /// </summary>
        public GameMode Mode {
            set;
            get;
        }
        
        /// <summary>
        /// ゲームルール指定（スコアアタック時）
        /// </summary>
        public GameRule Rule {
            set;
            get;
        }

        /// <summary>
        /// スコアアタック設定
        /// </summary>
        public ScoreAttackSettingParam ScoreAttackSetting {
            get { return this._scoreAttackSetting; }
        }

        /// <summary>
        /// アドベンチャーモード設定
        /// </summary>
        public AdventureSettingParam AdventureSetting {
            get { return this._adventureSetting; }
        }
        
        /// <summary>
        /// 各ゲームモードの設定を取得
        /// </summary>
        public GameModeSettingParamBase GetGameModeSetting()
        {
            // NONE, and any value outside the enum, fall through to null, so callers such as
            // CheckReplayRecord need Mode set to SCORE_ATTACK or ADVENTURE first.
            switch (Mode) {
                case GameMode.NONE:
                    break;

                case GameMode.SCORE_ATTACK:
                    return _scoreAttackSetting;

                case GameMode.ADVENTURE:
                    return _adventureSetting;
            }
            return null;
        }
	}

    /// <summary>
    /// ゲームモード設定の基底
    /// </summary>
    public class GameModeSettingParamBase
    {
        /// <summary>
        /// Course fields go to 0 on Reset; _lastCourceId changes only through SetLastCourceId and
        /// is never copied from _courceId here.
        /// </summary>
        protected int	_courceId;      //プレイするコースのＩＤ
        protected int   _lastCourceId;
        protected bool _isPractice;

        // スキンID
        protected int   _mazeSkinId          = 1;
        protected int   _bgSkinId            = 1;
        protected int   _charaSkinId         = 1;
        protected int   _bossSkinId          = 1;
        protected int   _mazeColorIdx;
        protected GameFramework.SlantType _slantTypeId;
        protected int   _bgmId               = 1;
        protected int   _seId                = -1;
        protected int   _hudSkinId           = 1;
        protected int   _tunnelSkinId        = 1;
        protected int   _clearBoss           = -1;
        
        //  スキンテーブルIDとは
        //　直近のいくつかのスキンの使用状況を記録したものとなり、
        //  使用状況によって、リザルトでスキン紹介するかしないかを判断する
        protected int   _mazeSkinTableId;
        protected int   _bgSkinTableId;
        protected int   _charaSkinTableId;
        protected int   _bossSkinTableId;

        /// <summary>
        /// スキン進行状況最終記録テーブル
        /// </summary>
        public enum LastAction : int
        {
            NONE = 0,
            COURCE_ID,
            DIFFICULTY,
            MAZE_SKIN_ID,
            MAZE_COLOR_IDX,
            BG_SKIN_ID,
            CHARA_SKIN_ID,
            BOSS_SKIN_ID,
            SLANT_TYPE_ID,
            BGM_ID,
            SE_ID,
            HUD_ID,
            TUNNEL_SKIN_ID,
            CHARA_SKIN_TABLE_ID,
            MAZE_SKIN_TABLE_ID,
            BG_SKIN_TABLE_ID,
        };

        /// <summary>
        /// Holds at most one entry per LastAction, ordered by when each action was last recorded,
        /// oldest first; AddSkintableId keeps this rule.
        /// </summary>
        protected List<ActionParam>	_lastActionList;

        /// <summary>
        /// Plain pair of action tag and id with public fields, so whoever holds an entry from the
        /// list can edit it in place.
        /// </summary>
        public class ActionParam
        {
            public LastAction	_action		= LastAction.NONE;
            public int			_id			= 0;

            public ActionParam( LastAction action, int id )
            {
                _action	= action;
                _id		= id;
            }
        };

        /// <summary>
        /// The list is built before Reset runs and Reset never touches it, so it is the only state
        /// here that survives a Reset.
        /// </summary>
        public GameModeSettingParamBase()
        {
            _lastActionList	= new List<ActionParam>();
            Reset();
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later updates and any change they make
        /// alters this setting's history.
        /// </summary>
        public List<ActionParam> GetLastActionList()
        {
            return _lastActionList;
        }

        public int GetCourceId()
        {
            return _courceId;
        }

        public void SetCourceId( int id )
        {
            _courceId	= id;
        }

        public int GetLastCourceId()
        {
            return _lastCourceId;
        }

        public void SetLastCourceId( int id )
        {
            _lastCourceId = id;
        }

        public bool IsPractice()
        {
            return _isPractice;
        }

        public void SetPractice( bool isPractice )
        {
            _isPractice = isPractice;
        }

        public int GetMazeSkinId()
        {
            return _mazeSkinId;
        }

        public void SetMazeSkinId( int id )
        {
            _mazeSkinId = id;
        }

        public int GetMazeColorIdx()
        {
            return _mazeColorIdx;
        }

        public void SetMazeColorIdx( int idx )
        {
            _mazeColorIdx = idx;
        }

        public int GetBgSkinId()
        {
            return _bgSkinId;
        }

        public void SetBgSkinId( int id )
        {
            _bgSkinId = id;
        }

        public int GetCharaSkinId()
        {
            return _charaSkinId;
        }

        public void SetCharaSkinId( int id )
        {
            _charaSkinId = id;
        }

        /// <summary>
        /// Both checks compare the raw chara skin id against fixed ids, so they follow whatever
        /// SetCharaSkinId last stored.
        /// </summary>
        public bool IsPacManiaSkin() { return _charaSkinId == 5; }
        public bool IsDigDugSkin() { return _charaSkinId == 7; }

        public int GetBossSkinId()
        {
            return _bossSkinId;
        }

        public void SetBossSkinId( int id )
        {
            _bossSkinId = id;
        }

        public GameFramework.SlantType GetSlantTypeId()
        {
            return _slantTypeId;
        }

        public void SetSlantTypeId( GameFramework.SlantType id )
        {
            _slantTypeId	= id;
        }

        public int GetBgmId()
        {
            return _bgmId;
        }

        public void SetBgmId( int id )
        {
            _bgmId = id;
        }

        public int GetSeId()
        {
            return _seId;
        }

        public void SetSeId( int id )
        {
            _seId	= id;
        }

        public int GetHudId()
        {
            return _hudSkinId;
        }

        public void SetHudId( int id )
        {
            _hudSkinId = id;
        }

        public int GetTunnelSkinId()
        {
            return _tunnelSkinId;
        }

        public void SetTunnelSkinId( int id )
        {
            _tunnelSkinId = id;
        }

        public int GetClearBossCourseID()
        {
            return _clearBoss;
        }

        public void SetClearBossCourseID( int id )
        {
            _clearBoss = id;
        }

        public int GetCharaSkinTableId()
        {
            return _charaSkinTableId;
        }

        /// <summary>
        /// Each skin-table setter stores its id and also records it in _lastActionList, moving that
        /// action to the end of the list.
        /// </summary>
        public void SetCharaSkinTableId( int id )
        {
            _charaSkinTableId	= id;
            AddSkintableId( LastAction.CHARA_SKIN_TABLE_ID, id );
        }

        public int GetMazeSkinTableId()
        {
            return _mazeSkinTableId;
        }

        public void SetMazeSkinTableId( int id )
        {
            _mazeSkinTableId	= id;
            AddSkintableId( LastAction.MAZE_SKIN_TABLE_ID, id );
        }

        public int GetBgSkinTableId()
        {
            return _bgSkinTableId;
        }

        public void SetBgSkinTableId( int id )
        {
            _bgSkinTableId		= id;
            AddSkintableId( LastAction.BG_SKIN_TABLE_ID, id );
        }

        public int GetBossSkinTableId()
        {
            return _bossSkinTableId;
        }

        public void SetBossSkinTableId( int id )
        {
            _bossSkinTableId	= id;
            AddSkintableId( LastAction.BOSS_SKIN_ID, id );
        }

        /// <summary>
        /// Only records the id in _lastActionList; _slantTypeId itself stays as SetSlantTypeId left
        /// it.
        /// </summary>
        public void SetSlantTypeTableId(int id) {
            AddSkintableId(LastAction.SLANT_TYPE_ID, id);
        }

        /// <summary>
        /// Likewise only records into _lastActionList and leaves _bgmId unchanged.
        /// </summary>
        public void SetBgmTableId(int id) {
            AddSkintableId(LastAction.BGM_ID, id);
        }

        /// <summary>
        /// Removes every earlier entry with the same action, then appends the new one; the loop
        /// runs backward so RemoveAt never shifts unvisited items. Example: [MAZE_SKIN_TABLE_ID:2,
        /// BG_SKIN_TABLE_ID:4] plus MAZE_SKIN_TABLE_ID with 7 gives [BG_SKIN_TABLE_ID:4,
        /// MAZE_SKIN_TABLE_ID:7].
        /// </summary>
        void AddSkintableId( LastAction action, int id )
        {
            for (int i = _lastActionList.Count - 1 ; i >= 0 ; i--)
            {
                if( _lastActionList[i]._action == action )
                {
                    _lastActionList.RemoveAt(i);
                }
            }
            _lastActionList.Add( new ActionParam( action, id ) );
        }

        /// <summary>
        /// Returns every scalar field to its default, with _seId and _clearBoss at -1 and most skin
        /// ids at 1; AdventureSettingParam extends it after calling base.Reset.
        /// </summary>
        public virtual void Reset()
        {
            _courceId           = 0;
            _lastCourceId       = 0;
            _isPractice         = false;
            _mazeSkinId         = 1;
            _mazeColorIdx       = 0;
            _bgSkinId           = 1;
            _charaSkinId        = 1;
            _bossSkinId         = 1;
            _slantTypeId        = GameFramework.SlantType.SLANT0;
            _bgmId              = 1;
            _seId               = -1;
            _hudSkinId          = 1;
            _tunnelSkinId       = 1;
            _mazeSkinTableId    = 0;
            _bgSkinTableId      = 0;
            _charaSkinTableId   = 0;
            _bossSkinTableId    = 0;
            _clearBoss          = -1; 
        }
    };

    /// <summary>
    /// スコアアタック設定
    /// </summary>
    public class ScoreAttackSettingParam : GameModeSettingParamBase
    {
        public ScoreAttackSettingParam() : base()
        {
        }
    };

    /// <summary>
    /// アドベンチャー設定
    /// </summary>
    public class AdventureSettingParam : GameModeSettingParamBase
    {
        /// <summary>
        /// The base constructor calls Reset virtually, so the override below already clears these
        /// two during construction.
        /// </summary>
        int			_difficulty;
        bool		_isContinuousPlay; // 連続プレイ中か

        public AdventureSettingParam() : base()
        {
        }

		public int GetDifficulty()
		{
			return _difficulty;
		}

		public void SetDifficulty( int d )
		{
			_difficulty = d;
		}

		public bool IsContinuousPlay()
		{
			return _isContinuousPlay;
		}

		public void SetContinuousPlay( bool bFlag )
		{
			_isContinuousPlay = bFlag;
		}

        public override void Reset()
        {
            base.Reset();
            _difficulty         = 0;
            _isContinuousPlay   = false;
        }
    };

    /// <summary>
    /// リプレイ中に使用するパラメータ
    /// </summary>
    public class ReplayParamData
    {
        public enum ReplayType : int
        {
            /// <summary>
            /// リプレイない
            /// </summary>
            NONE = 0,
            
            /// <summary>
            /// ランキング
            /// </summary>
            RANKINGBOARD,

            /// <summary>
            /// 再生してタイトルに戻る
            /// </summary>
            RANKINGBOARD_EXIT,

            /// <summary>
            /// アトラクトデモ
            /// </summary>
            ATRACT_DEMO,

            /// <summary>
            /// スコアアタックモード
            /// </summary>
            SCORE_ATTACK,
            
            /// <summary>
            /// 再生してタイトルに戻る
            /// </summary>
            SCORE_ATTACK_EXIT,

            /// <summary>
            /// スコアアタックモードデモ
            /// </summary>
            SA_DEMO,

            /// <summary>
            /// アドベンチャーモードデモ
            /// </summary>
            ADV_DEMO,
        }

        public ReplayParamData()
        {
            ReplayModeType	= ReplayType.NONE;
            IsReplayEnd     = false;
        }

        public ReplayType ReplayModeType {
            set;
            get;
        }

        public bool IsReplayEnd {
            set;
            get;
        }

        /// <summary>
        /// Every value other than NONE counts as replaying, including the demo and ranking board
        /// types.
        /// </summary>
        public bool IsReplayMode()
        {
            return ReplayModeType != ReplayType.NONE;
        }
    };

    /// <summary>
    /// 雑多データ
    /// </summary>
    public class MiscParamData
    {
        /// <summary>
        /// SaveModeResult starts at NONE and stays there until some caller records SUCCEED or
        /// NO_SAVE.
        /// </summary>
        public enum SaveResult
        {
            NONE,
            SUCCEED,
            NO_SAVE,
        }

		public enum AccountSelectCallerMode
		{
			ENGAGE= 0,//愛称入力
			TITLE ,//タイトル画面から
		}


        /// <summary>
        /// IsRequestSaveGame is the only flag starting true; every other flag starts false, the
        /// caller mode starts at ENGAGE and ClearCount at 0.
        /// </summary>
        public MiscParamData()
        {
            IsRequestSaveGame           = true;
            IsNewData                   = false;
            IsNeedDeleteSaveData        = false;
            SaveModeResult              = SaveResult.NONE;
            AccountSelectCaller         = AccountSelectCallerMode.ENGAGE;
            IsGuestPlayer               = false;
            ClearCount                  = 0;
        }

        /// <summary>
        /// ゲーム起動時にセーブデータ込みなのでファイルからロードしない
        /// </summary>
        public bool IsRequestSaveGame {
            set;
            get;
        }

        /// <summary>
        /// 初めて起動した時のデータ
        /// </summary>
        public bool IsNewData {
            set;
            get;
        }

        public bool IsNeedDeleteSaveData {
            set;
            get;
        }

        /// <summary>
        /// セーブしたか
        /// </summary>
        public SaveResult SaveModeResult {
            set;
            get;
        }

		/// <summary>
		/// アカウント画面をここから読んだか
		/// </summary>
		public AccountSelectCallerMode AccountSelectCaller {
			set;
			get;
		}


		/// <summary>
		/// ゲストユーザーは自分で消さないと削除はしない
		/// </summary>
		public bool	IsGuestPlayer {
			set;
			get;
		}

        /// <summary>
        /// クリア回数
        /// </summary>
        public int ClearCount {
            set;
            get;
        }
    };

	/// <summary>
	/// All five are assigned in Init, which the constructor calls, so none is null after
	/// construction.
	/// </summary>
	SystemSettingParamBase	_systemSetting;
    GameSettingParam		_gameSetting;
    Dictionary<int, ReplayRecord> _replayRecordList;
    ReplayParamData	_replayParam;
    MiscParamData	_miscData;
    

    /// <summary>
    /// Init does all the construction work, so calling Init again later rebuilds the same state.
    /// </summary>
    public Property()
        : base()
	{
        Init();
    }

    /// <summary>
    /// Replaces every holder with a fresh object, so calling it again discards the cached replays
    /// and all settings; references fetched earlier keep pointing at the old objects. The 128 is
    /// only the dictionary's starting capacity, not a limit.
    /// </summary>
    public void Init()
    {
        _gameSetting        = new GameSettingParam();
        _systemSetting      = new SystemSettingParam();
        _replayRecordList   = new Dictionary<int, ReplayRecord>(128);
        _replayParam        = new ReplayParamData();
        _miscData           = new MiscParamData();
    }

    public int GetGameVersion()
    {
        return GAME_VERSION;
    }

    public int GetReplayVersion()
    {
        return REPLAY_VERSION;
    }

    /// <summary>
    /// システム設定部分類の情報
    /// </summary>
    public SystemSettingParamBase SystemSetting {
        get {
            return this._systemSetting;
        }
    }

    /// <summary>
    /// ゲーム設定分類の情報
    /// </summary>
    public GameSettingParam GameSetting {
        get
        {
            return this._gameSetting;
        }
    }

    /// <summary>
    /// リプレイ情報を取得
    /// </summary>
    public ReplayRecord GetReplayRecord( int courceId )
    {
        ReplayRecord result = null;

        // A record from the user profile's SaveReplay wins when it exists and reports IsEnable; a
        // missing or disabled one falls through to the in-memory dictionary, and null comes back
        // when neither holds the course.
        SaveReplay saveReplay	= SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveReplay;

        if( saveReplay != null )
        {
            result	= saveReplay.GetSaRecord( courceId );
            if( result != null && result.IsEnable() )
            {
                return result;
            }
        }
        
        
        result = null;
        if( _replayRecordList.TryGetValue( courceId, out result ) )
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// リプレイが存在するかチェック
    /// </summary>
    public bool CheckReplayRecord()
    {
        // Looks up replays for the current mode's course, so GameSetting.Mode must already be
        // SCORE_ATTACK or ADVENTURE; true means either the saved profile or the cache has one.
        int courceId = GameSetting.GetGameModeSetting().GetCourceId();
        return ( GetReplayRecord( courceId ) != null );
    }

    /// <summary>
    /// デモリプレイ情報を取得
    /// </summary>
    public ReplayRecord GetDemoReplayRecord( int courceId )
    {
		// Walks the framework's tuning parameters, then the course's tuning entry, then its demo
		// record; a null at any step returns null instead of throwing.
		GameTuningParam gtp = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
		if( gtp == null ){ return null; }

        GameTuningParamCource	course = gtp.GetTuningParamCource( courceId );

        if( course == null )
        {
            return null;
        }

        DemoRecord	demoRecord	= course.GetDemoRecord();
        if( demoRecord == null )
        {
            return null;
        }

        return demoRecord.GetReplayRecord();
    }

    /// <summary>
    /// デモリプレイの再生時間を取得
    /// </summary>
    public float GetDemoReplayTimeSec( int courceId )
    {
		// Same lookup chain as GetDemoReplayRecord, but a missing step yields 0 seconds, so
		// callers cannot tell a missing demo from a zero-length one.
		GameTuningParam gtp = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
		if (gtp == null){ return 0.0f; }

        GameTuningParamCource course = gtp.GetTuningParamCource(courceId);

        if (course == null){ return 0.0f; }

        DemoRecord demoRecord = course.GetDemoRecord();
        if (demoRecord == null){ return 0.0f; }

        return demoRecord.demoTimeSec;
    }

    /// <summary>
    /// リプレイが存在するかチェック
    /// </summary>
    public bool CheckDemoRecord()
    {
        // Uses the current mode's course id, so Mode must be set just as for CheckReplayRecord.
        int courceId = GameSetting.GetGameModeSetting().GetCourceId();
        return (GetDemoReplayRecord(courceId) != null);
    }

    /// <summary>
    /// アトラクトモードで再生するコースのリストを取得
    /// </summary>
    public int[] GetAtractCourceIdList()
    {
        // Forwards to the framework's demo record set; nothing here caches or copies the returned
        // array.
        return SingletonMonoBehaviour<Framework>.Instance.GetDemoRecords().GetAtractCourceIdList();
    }

    /// <summary>
    /// リプレイを登録（記録している最適なリプレイじゃない場合は削除される）
    /// </summary>
    public void SetReplayRecord( int courceId, ReplayRecord record, bool requestSave = false )
    {
        // When SaveReplay exists and SetSaRecord returns true, the profile takes the record and
        // the in-memory dictionary is left untouched; otherwise, including when there is no
        // SaveReplay, the record goes into the dictionary. requestSave is only passed on to
        // SetSaRecord.
        SaveReplay	saveReplay	= SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveReplay;

        if( saveReplay != null )
        {
            if( saveReplay.SetSaRecord( record, requestSave ) == true )
            {
                return;
            }
        }
        
        // The indexer adds or overwrites, so a second record for the same course id replaces the
        // first without error.
        _replayRecordList[ courceId ] = record;
    }

    /// <summary>
    /// リプレイ情報を取得
    /// </summary>
    public ReplayParamData ReplayParam {
        get {
            return this._replayParam;
        }
    }

    /// <summary>
    /// 雑多パラメータを取得
    /// </summary>
    public MiscParamData MiscData {
        get {
            return this._miscData;
        }
    }
}
