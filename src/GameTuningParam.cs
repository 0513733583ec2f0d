/*
 * Holds the game's tuning values as a Unity ScriptableObject asset, created from the Settings
 * menu, and answers lookups into the tables it carries. Other code reads the scalar fields
 * directly, while the lookup methods search the course, course-map, ghost, item-ghost, rule, skin,
 * BGM and area arrays by id. Single-entry lookups mostly keep their last result in fields of the
 * shared GameTuningParamCache singleton, so a repeated query for the same id skips the linear
 * search. List-returning queries clear and refill lists held in that singleton, then copy them to
 * a new array. The unlock checks resolve a skin or BGM entry by id and test its two course targets
 * against the player's saved records.
 */
using UnityEngine;
using Tag;
using static Property;
using Rule;
using Represent;

/// <summary>
/// ゲーム調整用パラメータ定義クラス
/// </summary>
[CreateAssetMenu(fileName = "GameTuningParam", menuName = "Settings/GameTuningParam", order = 1)]
public class GameTuningParam : ScriptableObject {

	/// <summary>
	/// <para>■ストップフレーム関連</para>
	/// </summary>
	[Tag(Comment = "基準スピード係数")]
	public float _speedBaseRate = 0f;

	//  +++++++++++++++++++
	//  基準スピード設定(/s)
	//  +++++++++++++++++++
	[Tag(Comment = "パックマンの移動基準スピード")]
	public float _pacmanSpeed = 0f;
	[Tag(Comment = "パックマンがエサを食べている時の基準スピード")]
	public float _pacmanEatSpeed = 0f;
	[Tag(Comment = "ゴーストの移動基準スピード")]
	public float _ghostSpeed = 0f;
	[Tag(Comment = "ゴーストイジケ時のスピード")]
	public float _ghostIjikeSpeed = 0f;
	[Tag(Comment = "ゴーストワープ移動スピード")]
	public float _ghostWaapSpeed = 0f;
	[Tag(Comment = "ゴースト目玉スピード")]
	public float _ghostMedamaSpeed = 0f;
	[Tag(Comment = "逆転が切れる点滅間隔(最小)")]
	public int _ijikeBlinkMinStep = 8;

	[Tag(Comment = "パワーアップ中の移動距離")]
	public float _pacmanIjikeMoveDistance = 0.0f;
	[Tag(Comment = "パワーアップ時スピードアップ率")]
	public float _powerupSpeedRate = 0.0f;

	[Tag(Comment = "ピンキーの挙動アルゴリズムの基準となる距離をブロック単位で指定")]
	public int _pinkyNose = 0;

	[Tag(Comment = "ゴースト上昇値")]
	public float _speedRankRateGhost = 0.0f;
	[Tag(Comment = "パックマンが進入禁止エリアで停止")]
	public bool _pacmanStopInNoEntryArea = false;
	[Tag(Comment = "ゴースト食われ後待機時間")]
	public int _ghostRebornPower = 0;
	[Tag(Comment = "ゴーストパックマンミス後待機時間")]
	public int _ghostRebornMiss = 0;
	[Tag(Comment = "パックマン死亡後時間(ゲームオーバー時)")]
	public int _pacmanGameOverDeadPostTime = 60;			// 残機切れの時だけ死亡後時間を伸ばす
	[Tag(Comment = "目玉が巣に戻る基準時間")]
	public int _eyeBackTime = 0;

	[Tag(Comment = "エサを食べた時のストップフレーム")]
	public int _eatStop = 0;
	[Tag(Comment = "パワークッキーを食べた時のストップフレーム")]
	public int _eatPowerCookieStop = 0;
	[Tag(Comment = "ゴースト食べストップ")]
	public int _eatGhostStop = 0;
	[Tag(Comment = "ストップフレームを短縮するかを判定する距離")]
	public int _eatGhostSerialMinDis = 0;
	[Tag(Comment = "ストップフレームを短縮するか判定する制限時間")]
	public int _eatGhostSerialDistanceFrame = 0;
	[Tag(Comment = "ストップフレームの一回の短縮時間")]
	public int _eatGhostFreezeTimeDecrement = 0;
	[Tag(Comment = "ストップフレームの最小短縮時間")]
	public int _minEatGhostFreezeTime = 0;
	[Tag(Comment = "逆転が切れる**Ｆ前から点滅を開始")]
	public int _ijikeBlinkTime = 0;
	[Tag(Comment = "逆転が切れる点滅間隔の減少ステップ")]
	public int _ijikeBlinkStep = 0;

	[Tag(Comment = "パックマン停止ボタンの減速時間（フレーム）")]
	public int _pacmanButtonStopBrakeTime = 0;
	[Tag(Comment = "パックマン停止ボタンの加速時間（フレーム）")]
	public int _pacmanButtonStopAccelTime = 0;


	/// <summary>
	/// <para>■ランク関連</para>
	/// <para>以前はランク不定の概念がありRank12を最大値と設定していたが廃止された。実情に合わせて修正したい気持ちもあるがやり方としては難しい</para>
	/// </summary>
	[Tag(Comment = "ゲーム開始時のランク幅の上限")]
	public int _rankMax1 = 0;


	/// <summary>
	/// <para>■ボム関連</para>
	/// </summary>
	[Tag(Comment = "ゴーストの強制パトロール時間(ボム使用時)")]
	public int _ghostForceTerritoryTimeByBomb = 0;
	[Tag(Comment = "ゴーストの強制パトロール時間(小面更新時)")]
	public int _ghostForceTerritoryTimeByStageUpdate = 0;


	/// <summary>
	/// <para>■パックマン死亡演出時間関連</para>
	/// </summary>
	[Tag(Comment = "パックマン死亡猶予時間")]
	public int _pacmanDeadPreTime = 0;
	[Tag(Comment = "パックマン死亡演出時間")]
	public int _pacmanDeadAnimTime = 0;
	[Tag(Comment = "パックマン死亡後時間")]
	public int _pacmanDeadPostTime = 0;


	/// <summary>
	/// <para>■追加ゴースト関連</para>
	/// </summary>
	[Tag(Comment = "追加ゴーストの巣の中での待機時間")]
	public int _addNewGhostNestLoopTime = 0;


	/// <summary>
	/// <para>■ぐっすり眠りゴースト関連</para>
	/// </summary>
	[Tag(Comment = "ぐっすり眠りゴーストが目覚めるまでの衝突回数")]
	public int _DeepSleepGhostHitCount = 0;


	/// <summary>
	/// <para>■トレインゴースト関連</para>
	/// </summary>
	[Tag(Comment = "トレインゴースト間の距離の割合テーブル", ElemLabelFormat = "{0:d}匹")]
	public TrainGhostDistanceRate[] _trainGhostDistanceRateTable = null;
	[Tag(Comment = "固定ゴーストのトレイン変身時間")]
	public int _tryEnterTheTrainTime_midori = 0;
	[Tag(Comment = "トレイン変身中のスピード")]
	public int _firstTrainMidoriFreezeTime = 0;
	[Tag(Comment = "トレインの速度を下げる距離")]
	public float _trainFollowDistance = 0;
	[Tag(Comment = "トレインの減少速度割合")]
	public float _trainFollowSpeedMultiple = 0f;
	[Tag(Comment = "総数がこの数以下になるとトレイン全体の速度を下げる")]
	public int _trainFollowSpeedAllCnt = 0;
	[Tag(Comment = "トレインの速度を上げる距離")]
	public float _maxTrainFollowDistance = 0;
	[Tag(Comment = "トレインの増加速度割合")]
	public float _trainSpeedUpMultipleMax = 0f;
	[Tag(Comment = "いじけトレインの速度を下げる距離")]
	public float _ijikeTrainFollowDistance = 0;
	[Tag(Comment = "いじけトレインの減少速度割合")]
	public float _ijikeTrainFollowSpeedMultiple = 0f;
	[Tag(Comment = "トレイン数を超えてゴーストが追加された時のボーナススコア")]
	public int _trainMaxBonusScore = 0;
	[Tag(Comment = "トレインゴーストのすり抜け検証フラグ")]
	public bool _trainGhostThrough = false;
	[Tag(Comment = "トレインの表示長さの割合の最小値")]
	public float _trainDisplayLengthMultipleMin = 0f;
	[Tag(Comment = "トレインの巡回中の速度割合")]
	public float _trainTerritorySpeedMultiple = 0f;
	[Tag(Comment = "トレインの巡回中の表示長さの割合")]
	public float _trainDisplayLengthTerritory = 0f;
	[Tag(Comment = "トレインが重なった時の速度減少割合(最大長)")]
	public float _trainOverlapSpeedMultipleMaxLen = 0f;
	[Tag(Comment = "トレインが重なった時の速度減少割合(最小長)")]
	public float _trainOverlapSpeedMultipleMinLen = 0f;
	[Tag(Comment = "同じ方向に進むゴーストに重なった時の速度減少割合")]
	public float _trainSameDirOverlapSpeedMultiple = 0f;
	[Tag(Comment = "同じ方向に進むゴーストに重なった時の速度維持時間")]
	public int _trainSameDirOverlapSpeedKeepTime = 0;
	[TagSeparator(tagSeparator="逆転関連")][Tag(Comment = "逃げる挙動が変化する距離")]
	public float _trainIjikeEscapeDistanace = 0f;

	[Tag(Comment = "トレインリーダーを食べた時の停止時間")]
	public float _eatTrainLeaderFreezeTime = 0f;

	[Tag(Comment = "全ゴーストを食べた時に逆転時間をスキップする")]
	public bool _ijikeCntEnableSkip = false;

	/// <summary>
	/// <para>■スロー関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="スロー関連")][Tag(Comment = "オートスロー有効フラグ")]
	public bool _pacmanAutoSlowEnable = false;
	[Tag(Comment = "オートスロー判定エリアの距離(X)")]
	public float _pacmanAutoSlowDistanceX = 0;
	[Tag(Comment = "オートスロー判定エリアの距離(Y)")]
	public float _pacmanAutoSlowDistanceY = 0;
	[Tag(Comment = "オートスロー(近距離)の判定距離")]
	public float _pacmanNearAutoSlowDistance = 0;
	[Tag(Comment = "オートスローの最大持続時間（フレーム）")]
	public int _pacmanSlowSpeedTime = 0;
	[Tag(Comment = "オートスロー回復に要する時間（フレーム）")]
	public int _pacmanSlowSpeedRecoverTime = 0;
	[Tag(Comment = "オートスロー減速率（パックマン）")]
	public float _pacmanSlowSpeedRate = 0;
	[Tag(Comment = "オートスロー減速率（ゴースト）")]
	public float _normalGhostSlowSpeedRate = 0;
	[Tag(Comment = "一度オートスローになったら、**フレーム間はスローの再発動をキャンセル")]
	public float _pacmanAutoSlowTimeDistance = 0;

	/// <summary>
	/// <para>■逆転中のボム関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="ボム関連")][Tag(Comment = "逆転中のボム使用時に加算するイジケ時間割合(0-100%)")]
	public float _addIjikeTimeRateByBomb = 0;

	/// <summary>
	/// <para>フルーツを食べた時にボムを追加するフラグ</para>
	/// </summary>
	[Tag(Comment = "フルーツを食べた時にボムを追加するフラグ")]
	public bool _shotAddStockByEatFruit = false;

	/// <summary>
	/// <para>■ボス戦関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="ボス戦関連")][Tag(Comment = "Sパワーゲージ満タン時の点滅間隔(フレーム)")]
	public float		_bossSPGaugeBlinkCycle = 0;		// Sパワーゲージ満タン時の点滅間隔(フレーム)
	[Tag(Comment = "クッキーを食べた時のSパワーゲージの上昇量(0-1)")]
	public float		_bossSPGaugeAddRateCookie = 0;	// クッキーを食べた時のSパワーゲージの上昇量(0-1)

	/// <summary>
	/// <para>■マップ演出関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="マップ演出関連")][Tag(Comment = "マップ振動最小値")]
	public float _MapVibWidthMin;
	[Tag(Comment = "マップ振動最大値")]
	public float _MapVibWidthMax;
	[Tag(Comment = "マップ振動減算値")]
	public float _MapVibWidthDec;
	[Tag(Comment = "ボム時のマップ振動レベル")]
	public int _MapVibBombQuakeLevel;
	[Tag(Comment = "ボム時のマップ振動スピード(大きいほど遅い)")]
	public float _MapVibBombQuakeinterval;
	[Tag(Comment = "ボム時のマップ振動持続時間(大きいほど早く消える)")]
	public float _MapVibBombQuakeweakenSpeed;
	[Tag(Comment = "ボム時のマップ振動最小値")]
	public float _MapVibBombWidthMin;
	[Tag(Comment = "ボム時のマップ振動最大値")]
	public float _MapVibBombWidthMax;
	[Tag(Comment = "パックマンに連動するマップの移動幅(左右方向)")]
	public float _MapLinkagePosWidth;
	[Tag(Comment = "パックマンに連動するマップの移動幅(上下方向)")]
	public float _MapLinkagePosHeight;
	[Tag(Comment = "パックマンに連動するマップの回転量(左右方向[0-90])")]
	public float _MapLinkageRotLR;
	[Tag(Comment = "パックマンに連動するマップの回転量(上下方向[0-90])")]
	public float _MapLinkageRotUD;
	[Tag(Comment = "パックマンに連動するマップの最大遷移時間(フレーム)")]
	public float _MapLinkageTransTimeMax;


	/// <summary>
	/// <para>■怒り判定仕様関連</para>
	/// </summary>
	[Tag(Comment = "怒り判定のヒット回数をリセットするまでの時間（フレーム）")]
	public int _AngryCountResetTime = 0;

	[Tag(Comment = "ヒットしてから怒り判定を行わなくなる時間（フレーム）")]
	public int _AngryCountIntervalTime = 0;


	[Tag(Comment = "逃走したトレインの再出現までの時間(フレーム) ")]
	public int _escapeTrainReappearTime = 0;


	/// <summary>
	/// <para>■放置状態判定関連</para>
	/// </summary>
	[Tag(Comment = "放置状態判定時間1回目(秒)")]
	public int _LeaveCheckTime1 = 0;
	[Tag(Comment = "放置状態判定時間2回目以降(秒)")]
	public int _LeaveCheckTime2 = 0;



	/// <summary>
	/// <para>■クッキー点数関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="クッキー得点")][Tag(Comment = "クッキー初期点")]
	public int _ScoreCookieStart = 0;
	[Tag(Comment = "クッキー最大点")]
	public int _ScoreCookieMax = 0;
	[Tag(Comment = "クッキー増加点")]
	public int _ScoreCookieAdd = 0;
	[Tag(Comment = "クッキー得点増加単位")]
	public int _ScoreCookieAddCount = 0;
	[Tag(Comment = "クッキーカウントペナルティ(ボム使用)")]
	public int _ScoreCookieCountPenaltyByBomb = 0;
	[Tag(Comment = "クッキーカウントペナルティ(食べ残し)")]
	public int _ScoreCookieCountPenaltyByLeftover = 0;
	[Tag(Comment = "クッキーカウントペナルティ(ゴースト怒り)")]
	public int _ScoreCookieCountPenaltyByTouchGhost = 0;



	/// <summary>
	/// <para>■ゴースト点数関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="ゴースト得点")][Tag(Comment = "ゴースト初期点")]
	public int _ScoreGhostStart = 0;
	[Tag(Comment = "ゴースト最大点")]
	public int _ScoreGhostMax = 0;
	[Tag(Comment = "ゴースト増加点")]
	public int _ScoreGhostAdd = 0;
	[Tag(Comment = "連続食い終了後の引き継ぎ猶予時間(フレーム)")]
	public int _ScoreGhostAddLimitTime = 0;



	/// <summary>
	/// <para>■ゴーストリーダー点数関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="ゴーストリーダー得点")][Tag(Comment = "1匹目")]
	public int _ScoreGhostLeader1 = 0;
	[Tag(Comment = "2匹目")]
	public int _ScoreGhostLeader2 = 0;
	[Tag(Comment = "3匹目")]
	public int _ScoreGhostLeader3 = 0;
	[Tag(Comment = "4匹目")]
	public int _ScoreGhostLeader4 = 0;



	/// <summary>
	/// <para>■ゴーストボーナス点数関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="ゴーストボーナス得点")][Tag(Comment = "連続食いボーナス")]
	public int _ScoreGhostBonusAutoEat = 0;

	/// <summary>
	/// <para>■フルーツ点数関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="フルーツ得点")][Tag(Comment = "フルーツ初期点")]
	public int _ScoreFruitStart = 0;
	[Tag(Comment = "フルーツ増加点")]
	public int _ScoreFruitAdd = 0;


	/// <summary>
	/// <para>■ゲームオーバー残機、ボム得点関連</para>
	/// </summary>
	[Tag(Comment = "残機、残ボムボーナススコアテーブル", ElemLabelFormat = "{0:d}匹(個)")]
	public ZanBonusScore[] _zanBonusScoreTable;


	/// <summary>
	/// <para>■新面更新の演出時間関連</para>
	/// </summary>
	[TagSeparator(tagSeparator="一括面更新関連")][Tag(Comment = "おかわり更新の演出時間(フレーム)")]
	public float _mapOkawariUpdateTime = 0f;

	[Tag(Comment = "アドベンチャープラクティスの制限時間の倍率")]
	public float _AdvPracticeTimeExpandRate = 2f;

	// アイテムゴーストのゲーム設定情報テーブル
	[Tag(Comment = "アイテムゴーストのゲーム設定情報テーブル")]
	public GameTuningParamItemGhost[]		_paramItemGhostTable;

	// ゴーストのゲーム設定情報テーブル
	[Tag(Comment = "ゴーストのゲーム設定情報テーブル")]
	public GameTuningParamGhost[]			_paramGhostTable;
	// コースマップのゲーム設定情報テーブル
	[Tag(Comment = "コースマップのゲーム設定情報テーブル")]
	public GameTuningParamCourceMap[]	_paramCourceMapTable;
	// コースのゲーム設定情報テーブル
	[Tag(Comment = "コースのゲーム設定情報テーブル")]
	public GameTuningParamCource[]		_paramCourceTable;
	/// <summary>
	/// ゲームルールのゲーム設定情報テーブル
	/// </summary>
	[Tag(Comment = "ゲームルールのゲーム設定情報テーブル")]
	public GameTuningParamGameRule[] _paramGameRuleTable;


	/// <summary>
	/// キャラスキンのゲーム設定情報テーブル
	/// </summary>
	[Tag(Comment = "キャラスキンのゲーム設定情報テーブル")]
	public GameTuningParamCharaSkin[]	_paramCharaSkinTable;


	/// <summary>
	/// メイズスキンのゲーム設定情報テーブル
	/// </summary>
	[Tag(Comment = "メイズスキンのゲーム設定情報テーブル")]
	public GameTuningParamMazeSkin[] _paramMazeSkinTable;


	/// <summary>
	/// 背景スキンのゲーム設定情報テーブル
	/// ※最背景スキンとは関係ない
	/// </summary>
	[Tag(Comment = "最背景スキンのゲーム設定情報テーブル")]
	public GameTuningParamBGSkin[] _paramBGSkinTable;

	/// <summary>
	/// BGM毎のゲーム設定情報テーブル
	/// </summary>
	[Tag(Comment = "BGM毎のゲーム設定情報テーブル")]
	public GameTuningParamBgm[] _paramBgmTable;

	/// <summary>
	/// エリアのゲーム設定情報テーブル
	/// </summary>
	[Tag(Comment = "エリアのゲーム設定情報テーブル")]
	public GameTuningParamAdvArea[] _paramAreaTable;


	/// <summary>
	/// Does nothing; every field value comes either from its initializer or from the serialized
	/// asset data Unity loads into the instance.
	/// </summary>
	public GameTuningParam()
	{
	}


	/// <summary>
	/// ゲーム設定情報を検索してつかまえる.
	/// courceMapId に対応するゲーム設定情報を応答する.
	/// 対応するゲーム設定情報が見つからければ null を応答する.
	/// </summary>
	public GameTuningParamCourceMap GetTuningParamCourceMap(int courceMapId)
	{
		// One-entry cache in the shared singleton: if the last course-map lookup returned an entry
		// with this id, that entry is returned without scanning the table.
		if ((Singleton<GameTuningParamCache>.Instance._findCacheParamCourceMap != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamCourceMap.courceMapId == courceMapId))
		{
			return Singleton<GameTuningParamCache>.Instance._findCacheParamCourceMap;
		}
		else
		{
			// On a miss, Array.Find scans _paramCourceMapTable in order and returns the first
			// match or null. That result, null included, replaces the cached entry, so a missing
			// id is searched again on every call. Array.Find throws on a null array, so the table
			// must be assigned.
			Singleton<GameTuningParamCache>.Instance._findCacheParamCourceMap = System.Array.Find<GameTuningParamCourceMap>(_paramCourceMapTable, (GameTuningParamCourceMap p) => p.courceMapId == courceMapId);
			return Singleton<GameTuningParamCache>.Instance._findCacheParamCourceMap;
		}
	}


	/// <summary>
	/// ゲーム設定情報を検索してつかまえる.
	/// courceId に対応するゲーム設定情報を応答する.
	/// 対応するゲーム設定情報が見つからければ null を応答する.
	/// </summary>
	public GameTuningParamCource GetTuningParamCource(int courceId)
	{
		// Shares the _findCacheParamCource slot with GetTuningParamCourceOfAdv. Alternating calls
		// from the two replace each other's entry and fall back to a scan.
		if ((Singleton<GameTuningParamCache>.Instance._findCacheParamCource != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamCource.courceId == courceId))
		{
			return Singleton<GameTuningParamCache>.Instance._findCacheParamCource;
		}
		else
		{
			// If the table holds duplicate courceId values, the first one in array order is
			// returned and cached.
			Singleton<GameTuningParamCache>.Instance._findCacheParamCource = System.Array.Find<GameTuningParamCource>(_paramCourceTable, (GameTuningParamCource p) => p.courceId == courceId);
			return Singleton<GameTuningParamCache>.Instance._findCacheParamCource;
		}
	}

	/// <summary>
	/// Returns the serialized array itself, not a copy, so changes a caller makes to its elements
	/// reach this asset instance.
	/// </summary>
	public GameTuningParamCource[] GetTuningParamCourceTable()
	{
		return _paramCourceTable;
	}

	public GameTuningParamCource GetTuningParamCourceOfAdv(int advAreaId, int advAreaSubId)
	{
		// The hit test compares advAreaId and advAreaSubId of whatever course is in the shared
		// slot, whichever course lookup put it there.
		if (( Singleton<GameTuningParamCache>.Instance._findCacheParamCource != null) &&
			(Singleton<GameTuningParamCache>.Instance._findCacheParamCource.advAreaId == advAreaId) &&
			(Singleton<GameTuningParamCache>.Instance._findCacheParamCource.advAreaSubId == advAreaSubId))
		{
			return Singleton<GameTuningParamCache>.Instance._findCacheParamCource;
		}

		// Linear scan that skips every course whose mode is not adventure. It caches only on a
		// hit; when nothing matches, it returns null and leaves the cached course unchanged.
		foreach( var cource in _paramCourceTable ) {
			if( cource.GetGameMode() != Property.GameSettingParam.GameMode.ADVENTURE ) {
				continue;
			}
			if( cource.advAreaId == advAreaId && cource.advAreaSubId == advAreaSubId ) {
				Singleton<GameTuningParamCache>.Instance._findCacheParamCource = cource;
				return Singleton<GameTuningParamCache>.Instance._findCacheParamCource;
			}
		}
		return null;
	}

	public GameTuningParamCource[] GetTuningParamCourceTableOfAdvArea(int advAreaId)
	{
		// The result list lives in the singleton and is cleared on every call, so it holds only
		// this query's matches. ToArray then gives the caller its own array, which later calls do
		// not alter.
		Singleton<GameTuningParamCache>.Instance._findAdvCourceList.Clear();
		foreach( var cource in _paramCourceTable ) {
			if( cource.GetGameMode() != Property.GameSettingParam.GameMode.ADVENTURE ) {
				continue;
			}
			if( cource.advAreaId == advAreaId ) {
				Singleton<GameTuningParamCache>.Instance._findAdvCourceList.Add( cource );
			}
		}
		// Orders matches by advAreaSubId ascending, e.g. sub ids 3, 1, 2 come back as 1, 2, 3.
		// List.Sort is not stable, so courses with equal sub ids can come back in either order.
		Singleton<GameTuningParamCache>.Instance._findAdvCourceList.Sort(
			(x, y) => x.advAreaSubId.CompareTo(y.advAreaSubId)
			);

		return Singleton<GameTuningParamCache>.Instance._findAdvCourceList.ToArray();
	}

	public GameTuningParamCource GetTuningParamCourceLastOfAdvArea(int advAreaId)
	{
		// Tracks the adventure course in the area with the highest advAreaSubId; with sub ids 1,
		// 3, 2 it ends on the course with 3. No cache is read or written, and null comes back when
		// the area has no adventure course.
		GameTuningParamCource findCahce = null;
		foreach( var cource in _paramCourceTable ) {
			if( cource.GetGameMode() != Property.GameSettingParam.GameMode.ADVENTURE ) {
				continue;
			}
			if( cource.advAreaId == advAreaId ) {
				if( findCahce != null ) {
					// Strict greater-than keeps the first course found when two share the top sub
					// id.
					if( cource.advAreaSubId > findCahce.advAreaSubId ) {
						findCahce = cource;
					}
				} else {
					findCahce = cource;
				}
			}
		}
		return findCahce;
	}

	public GameTuningParamCource[] GetTuningParamCourceTableOfScoreAttack()
	{
		// Collects score-attack courses whose saColumnIdx and saRowIdx are both zero or more; a
		// negative index on either leaves the course out. Order follows _paramCourceTable, with no
		// sorting.
		Singleton<GameTuningParamCache>.Instance._findScoreAttackList.Clear();
		foreach( var cource in _paramCourceTable ) {
			if( cource.GetGameMode() != Property.GameSettingParam.GameMode.SCORE_ATTACK ) {
				continue;
			}
			if( cource.saColumnIdx >= 0 && cource.saRowIdx >= 0 ) {
				Singleton<GameTuningParamCache>.Instance._findScoreAttackList.Add( cource );
			}
		}
		return Singleton<GameTuningParamCache>.Instance._findScoreAttackList.ToArray();
	}

	public GameTuningParamCource GetTuningParamCourceTableOfScoreAttack(int column, int row)
	{
		// This overload also clears the shared score-attack list, so a list filled by the
		// no-argument overload does not survive this call. Arrays that overload already returned
		// are separate copies and stay intact.
		Singleton<GameTuningParamCache>.Instance._findScoreAttackList.Clear();
		foreach( var cource in _paramCourceTable ) {
			if( cource.GetGameMode() != Property.GameSettingParam.GameMode.SCORE_ATTACK ) {
				continue;
			}
			// Returns the first score-attack course at this column and row, or null when none sits
			// there.
			if( cource.saColumnIdx == column && cource.saRowIdx == row ) {
				return cource;
			}
		}
		return null;
	}

	public GameTuningParamCourceMap GetTuningParamCourceMapByCourceId( int courceId )
	{
		// Chains two cached lookups: the course id resolves to a course, then that course's
		// courceMapId resolves to the course-map entry. Either step finding nothing gives null,
		// and both calls overwrite their cache slots.
		GameTuningParamCource cource = GetTuningParamCource( courceId );
		if( cource != null ) {
			return GetTuningParamCourceMap( cource.courceMapId );
		}
		return null;
	}

	/// <summary>
	/// ゲーム設定情報を検索してつかまえる.
	/// GhostId に対応するゲーム設定情報を応答する.
	/// 対応するゲーム設定情報が見つからければ null を応答する.
	/// </summary>
	public GameTuningParamGhost GetTuningParamGhost( int ghostId )
	{
		// Same one-entry cache rule as the course-map lookup, keyed on _ghostId; a miss stores the
		// Array.Find result, null included.
		if ((Singleton<GameTuningParamCache>.Instance._findCacheParamGhost != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamGhost._ghostId == ghostId))
		{
			return Singleton<GameTuningParamCache>.Instance._findCacheParamGhost;
		}
		else
		{
			Singleton<GameTuningParamCache>.Instance._findCacheParamGhost = System.Array.Find<GameTuningParamGhost>(_paramGhostTable, (GameTuningParamGhost p) => p._ghostId == ghostId);
			return Singleton<GameTuningParamCache>.Instance._findCacheParamGhost;
		}
	}

	public GameTuningParamGhost GetTuningParamGhostByCourceId( int courceId )
	{
		// Resolves the course first, then the ghost entry through the course's ghostId; the result
		// is null when either is missing.
		GameTuningParamCource cource = GetTuningParamCource( courceId );
		if( cource != null ) {
			return GetTuningParamGhost( cource.ghostId );
		}
		return null;
	}

	/// <summary>
	/// ゲーム設定情報を検索してつかまえる.
	/// itemGhostId に対応するゲーム設定情報を応答する.
	/// 対応するゲーム設定情報が見つからければ null を応答する.
	/// </summary>
	public GameTuningParamItemGhost GetTuningParamItemGhost(int itemGhostId)
	{
		// Keyed on _ItemGhostId; a miss caches whatever Array.Find returns, including null for an
		// unknown id.
		if ((Singleton<GameTuningParamCache>.Instance._findCacheParamItemGhost != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamItemGhost._ItemGhostId == itemGhostId))
		{
			return Singleton<GameTuningParamCache>.Instance._findCacheParamItemGhost;
		}
		else
		{
			Singleton<GameTuningParamCache>.Instance._findCacheParamItemGhost = System.Array.Find<GameTuningParamItemGhost>(_paramItemGhostTable, (GameTuningParamItemGhost p) => p._ItemGhostId == itemGhostId);
			return Singleton<GameTuningParamCache>.Instance._findCacheParamItemGhost;
		}
	}

	/// <summary>
	/// ゲームルールのゲーム設定情報検索
	/// </summary>
	/// <param name="gameRuleId"></param>
	/// <returns></returns>
	public GameTuningParamGameRule GetTuningParamGameRule( int gameRuleId )
	{
		// Matches the entry whose gameRule field equals gameRuleId, reusing the cached entry when
		// it already matches.
		if( (Singleton<GameTuningParamCache>.Instance._findCacheParamGameRule != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamGameRule.gameRule == gameRuleId) ) {
			return Singleton<GameTuningParamCache>.Instance._findCacheParamGameRule;
		}
		else {
			Singleton<GameTuningParamCache>.Instance._findCacheParamGameRule = System.Array.Find<GameTuningParamGameRule>( _paramGameRuleTable, (p) => p.gameRule == gameRuleId );
			return Singleton<GameTuningParamCache>.Instance._findCacheParamGameRule;
		}
	}

	/// <summary>
	/// キャラスキンのゲーム設定情報検索
	/// </summary>
	/// <param name="charaSkinTableId"></param>
	/// <returns></returns>
	public GameTuningParamCharaSkin GetTuningParamCharaSkin( int charaSkinTableId )
	{
		// Cache keyed on charaSkinTableId. IsUnlockCharaSkin goes through here, so an unlock check
		// also refreshes this slot.
		if( (Singleton<GameTuningParamCache>.Instance._findCacheParamCharaSkin != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamCharaSkin.charaSkinTableId == charaSkinTableId) ) {
			return Singleton<GameTuningParamCache>.Instance._findCacheParamCharaSkin;
		}
		else {
			Singleton<GameTuningParamCache>.Instance._findCacheParamCharaSkin = System.Array.Find<GameTuningParamCharaSkin>( _paramCharaSkinTable, (p) => p.charaSkinTableId == charaSkinTableId );
			return Singleton<GameTuningParamCache>.Instance._findCacheParamCharaSkin;
		}
	}

	/// <summary>
	/// メイズスキンのゲーム設定情報検索
	/// </summary>
	/// <param name="mazeSkinTableId"></param>
	/// <returns></returns>
	public GameTuningParamMazeSkin GetTuningParamMazeSkin( int mazeSkinTableId )
	{
		// Maze skin lookup with the same cache rule: a matching mazeSkinTableId in the slot is
		// returned, otherwise the table is scanned and the result stored.
		if( (Singleton<GameTuningParamCache>.Instance._findCacheParamMazeSkin != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamMazeSkin.mazeSkinTableId == mazeSkinTableId) ) {
			return Singleton<GameTuningParamCache>.Instance._findCacheParamMazeSkin;
		}
		else {
			Singleton<GameTuningParamCache>.Instance._findCacheParamMazeSkin = System.Array.Find<GameTuningParamMazeSkin>( _paramMazeSkinTable, (p) => p.mazeSkinTableId == mazeSkinTableId );
			return Singleton<GameTuningParamCache>.Instance._findCacheParamMazeSkin;
		}
	}

	/// <summary>
	/// 背景スキンのゲーム設定情報検索
	/// ※最背景スキンとは関係ない
	/// </summary>
	/// <param name="bgSkinTableId"></param>
	/// <returns></returns>
	public GameTuningParamBGSkin GetTuningParamBGSkin(int bgSkinTableId)
	{
		// Keyed on bgSkinTableId; IsUnlockBGSkin also goes through this lookup and its cache slot.
		if ((Singleton<GameTuningParamCache>.Instance._findCacheParamBGSkin != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamBGSkin.bgSkinTableId == bgSkinTableId))
		{
			return Singleton<GameTuningParamCache>.Instance._findCacheParamBGSkin;
		}
		else
		{
			Singleton<GameTuningParamCache>.Instance._findCacheParamBGSkin = System.Array.Find<GameTuningParamBGSkin>(_paramBGSkinTable, (p) => p.bgSkinTableId == bgSkinTableId);
			return Singleton<GameTuningParamCache>.Instance._findCacheParamBGSkin;
		}
	}

	/// <summary>
	/// BGM設定情報を検索して取得する.
	/// </summary>
	public GameTuningParamBgm GetTuningParamBgm(int bgmTableId)
	{
		// Keyed on bgmTableId, not on the bgmId field that the score-attack BGM list filters by.
		if ((Singleton<GameTuningParamCache>.Instance._findCacheParamBgm != null) && (Singleton<GameTuningParamCache>.Instance._findCacheParamBgm.bgmTableId == bgmTableId))
		{
			return Singleton<GameTuningParamCache>.Instance._findCacheParamBgm;
		}
		else
		{
			Singleton<GameTuningParamCache>.Instance._findCacheParamBgm = System.Array.Find<GameTuningParamBgm>(_paramBgmTable, (p) => p.bgmTableId == bgmTableId);
			return Singleton<GameTuningParamCache>.Instance._findCacheParamBgm;
		}
	}

	/// <summary>
	/// スコアアタックで使用可能なBGMリストを取得
	/// </summary>
	public GameTuningParamBgm[] GetTuningParamBgmTableOfScoreAttack()
	{
		// Refills the shared BGM list with every entry except those whose bgmId is 19 or 20, then
		// sorts by bgmTableId ascending. No unlock or mode test is applied, and the caller gets a
		// fresh array from ToArray.
		Singleton<GameTuningParamCache>.Instance._findScoreAttackBgmList.Clear();
		foreach( var bgm in _paramBgmTable ) {
			// パネルランキングとスコアアタックサーバでIDが違うので突っ込んでおく
			if( bgm.bgmId == 19 || bgm.bgmId == 20) {
				continue;
			}
			Singleton<GameTuningParamCache>.Instance._findScoreAttackBgmList.Add( bgm );
		}
		Singleton<GameTuningParamCache>.Instance._findScoreAttackBgmList.Sort(
			(x, y) => x.bgmTableId.CompareTo(y.bgmTableId)
			);

		return Singleton<GameTuningParamCache>.Instance._findScoreAttackBgmList.ToArray();
	}


	/// <summary>
	/// エリアの情報を取得する.
	/// </summary>
	public GameTuningParamAdvArea[] GetTuningParamAdvAreaTable()
	{
		// Returns the serialized area array itself in table order; it is not sorted by advAreaId.
		return _paramAreaTable;
	}

	public int GetAdvAreaNum()
	{
		// Counts table entries, not distinct advAreaId values, and throws if the array is null.
		return _paramAreaTable.Length;
	}

	public int GetAdvLastAreaId()
	{
		// Starts at -1 so an empty table yields -1. Otherwise the largest advAreaId wins
		// regardless of position, e.g. ids 2, 5, 3 give 5.
		int lastAreaId = -1;
		foreach( var area in _paramAreaTable ) {
			if( area.advAreaId > lastAreaId ) {
				lastAreaId = area.advAreaId;
			}
		}
		return lastAreaId;
	}

	/// <summary>
	/// ゴーストの距離割合係数取得
	/// </summary>
	/// <param name="trainGhostNum"></param>
	/// <returns></returns>
	public float GetTrainGhostDistanceRate(int trainGhostNum, bool isIjike)
	{
		float rate = 1.0f;
		// For a non-empty table, the index is the ghost count minus one, clamped into the table.
		// With five entries, 3 ghosts read element 2, 0 ghosts read element 0 and 9 ghosts read
		// element 4.
		int len = Mathf.Clamp( trainGhostNum - 1, 0, _trainGhostDistanceRateTable.Length - 1 );
		if( len >= 0 ) {
			// isIjike picks the element's ijike rate; otherwise the normal rate is used.
			rate = isIjike ? _trainGhostDistanceRateTable[ len ].ijike : _trainGhostDistanceRateTable[ len ].normal;
		}
		return rate;
	}

	/// <summary>
	/// 残機ボーナス取得
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public int GetZankiBonusScoreTotal( int num )
	{
		// Sums the per-life bonuses for indices 0 to num-1, so num 3 adds entries 0, 1 and 2, and
		// num 0 or less returns 0. Past the end of the table, each extra life adds the last entry
		// again: num 6 on a four-entry table adds the last entry three times.
		int total = 0;
		for( int i=0; i<num; ++i ) {
			total += GetZankiBonusScore( i );
		}
		return total;
	}

	/// <summary>
	/// 残機ボーナスポイント取得
	/// </summary>
	/// <param name="count"></param>
	/// <returns></returns>
	public int GetZankiBonusScore( int count )
	{
		// Only the upper end is clamped, so count 7 on a four-entry table reads element 3. The
		// count must be zero or more.
		int len = Mathf.Min( count, _zanBonusScoreTable.Length - 1 );
		return _zanBonusScoreTable[len].zankiScore;
	}

	/// <summary>
	/// 残ボムボーナス取得
	/// </summary>
	/// <param name="count"></param>
	/// <returns></returns>
	public int GetBombStockBonusScore( int count )
	{
		// Same clamping as GetZankiBonusScore, but it reads the zanbombScore column of the same
		// table.
		int len = Mathf.Min( count, _zanBonusScoreTable.Length - 1 );
		return _zanBonusScoreTable[len].zanbombScore;
	}

	/// <summary>
	/// アンロック指定の要素が解禁状態か検証する
	/// ※貧弱だけど、悩みに悩んだ末の決断
	/// </summary>
	/// <param name="tgtCourceId1"></param>
	/// <param name="tgtVal1"></param>
	/// <param name="tgtCourceId2"></param>
	/// <param name="tgtVal2"></param>
	/// <returns></returns>
	private bool IsUnlockSetting(int tgtCourceId1, int tgtVal1, int tgtCourceId2, int tgtVal2)
	{

		// flag starts false and is only ever set to true, so the two targets combine as an OR:
		// meeting either one unlocks the item.
		bool flag = false;
		GameRecords records = Singleton<QuestController>.Instance.GetGameRecords();
		// Reads the parameter asset from the Framework singleton instead of using this instance,
		// and its course lookups go through the shared cache. If the records or that asset are
		// unavailable, the item counts as unlocked.
		GameTuningParam tuning = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
		if(records == null || tuning == null)
		{
			return true;
		}

		//--------------
		//	指定index1の検証
		//--------------
		if (tgtCourceId1 >= 0) 
		{
			// 800000 and 900000 are handled as mode-wide targets, not course ids. The first passes
			// when the int value of GetScoreAttackLowestRank is at most tgtVal1. The second passes
			// when IsClearAdventureArea returns true, and tgtVal1 is not consulted for it.
			if (tgtCourceId1 == 800000)
			{//スコアアタック
				if ((int)records.GetScoreAttackLowestRank(tuning) <= tgtVal1)
				{
					flag = true;
				}
			}
			else if (tgtCourceId1 == 900000)
			{//アドベンチャー
				if(records.IsClearAdventureArea(tuning, -1, null))
				{
					flag = true;
				}

			}
			else
			{//指定のコースIDが以下該当しない場合

				//対象のコースデータを取得
				GameTuningParamCource cource = tuning.GetTuningParamCource(tgtCourceId1);
				// An unknown course id leaves flag unchanged, as does a course whose mode is
				// neither score attack nor adventure or a course with no saved record.
				if (cource != null)
				{
					//スコアアタック検証
					if (cource.GetGameMode() == GameSettingParam.GameMode.SCORE_ATTACK)
					{
						//セーブデータからパラメータを取得
						GameRecords.SAParam param = records.GetSaParam(tgtCourceId1);
						// Score-attack targets compare the rank derived from the saved score, as
						// an int, with tgtVal1 using <=. For example, a rank value of 2 passes
						// against a target of 3 but not against a target of 1.
						if (param != null)
						{
							//ランク検証
							if ((int)cource.GetScoreAttackRank((int)param.Score) <= tgtVal1)
							{
								flag = true;
							}
						}


					}
					//アドベンチャー検証
					else if (cource.GetGameMode() == GameSettingParam.GameMode.ADVENTURE)
					{
						//セーブデータからパラメータを取得
						GameRecords.AdvParam param = records.GetAdvParam(tgtCourceId1);
						// Adventure targets compare the stars earned on that course with tgtVal1
						// using >=. For example, 3 stars pass a target of 2 or 3, and a target of
						// 0 passes as soon as any record exists.
						if (param != null)
						{
							//ランク検証
							if (param.GainedStarNum >= tgtVal1)
							{
								flag = true;
							}
						}
					}
				}


			}


		}

		//--------------
		//	指定index2の検証
		//--------------
		if (tgtCourceId2 >= 0)
		{
			//対象のコースデータを取得
			GameTuningParamCource cource = tuning.GetTuningParamCource(tgtCourceId2);
			// The second target runs the same score-attack and adventure tests against tgtVal2.
			// Here 800000 and 900000 get no special branch and are looked up through
			// GetTuningParamCource like any other id.
			if (cource != null)
			{
				if (cource.GetGameMode() == GameSettingParam.GameMode.SCORE_ATTACK)
				{
					GameRecords.SAParam param = records.GetSaParam(tgtCourceId2);
					if (param != null)
					{
						if ((int)cource.GetScoreAttackRank((int)param.Score) <= tgtVal2)
						{
							flag = true;
						}
					}
				}
				else if (cource.GetGameMode() == GameSettingParam.GameMode.ADVENTURE)
				{
					//セーブデータからパラメータを取得
					GameRecords.AdvParam param = records.GetAdvParam(tgtCourceId2);
					if (param != null)
					{
						//ランク検証
						if (param.GainedStarNum >= tgtVal2)
						{
							flag = true;
						}
					}
				}

			}

		}

		//	２つのindexの内片方もアンロック条件が-1の時は解禁
		if (tgtCourceId1 < 0 && tgtCourceId2 < 0)
		{
			// With both targets negative, nothing was checked, so the item is unlocked by default.
			// If only one is negative, the other alone decides. For example, targets (-1, 5) with
			// tgtVal2 of 2 and 3 stars saved on adventure course 5 give true.
			flag = true;
		}

		return flag;
	}

	/// <summary>
	/// キャラスキンのアンロック状態検証
	/// </summary>
	/// <param name="charaSkinTableId"></param>
	/// <returns></returns>
	public bool IsUnlockCharaSkin( int charaSkinTableId )
	{
		bool flag = false;
		// An unknown skin id gives false, since there are no unlock targets to read. Otherwise the
		// entry's two target ids and values are passed to IsUnlockSetting.
		GameTuningParamCharaSkin tuning = GetTuningParamCharaSkin( charaSkinTableId );
		if( tuning != null ) {
			//アンロック判定
			flag = IsUnlockSetting(tuning.unlockTgtCourceId1, tuning.unlockTgtCourceValue1, tuning.unlockTgtCourceId2, tuning.unlockTgtCourceValue2 );
		}
		return flag;
	}

	/// <summary>
	/// メイズスキンのアンロック状態検証
	/// </summary>
	/// <param name="mazeSkinTableId"></param>
	/// <returns></returns>
	public bool IsUnlockMazeSkin( int mazeSkinTableId )
	{
		bool flag = false;
		// Same rule as character skins: a missing entry means locked, and a found one defers to
		// the two-target check.
		GameTuningParamMazeSkin tuning = GetTuningParamMazeSkin( mazeSkinTableId );
		if( tuning != null ) {
			//アンロック判定
			flag = IsUnlockSetting(tuning.unlockTgtCourceId1, tuning.unlockTgtCourceValue1, tuning.unlockTgtCourceId2, tuning.unlockTgtCourceValue2 );
		}
		return flag;
	}

	/// <summary>
	/// 背景スキンのアンロック判定
	/// ※最背景スキンとは関係ない
	/// </summary>
	/// <param name="bgSkinTableId"></param>
	/// <returns></returns>
	public bool IsUnlockBGSkin(int bgSkinTableId)
	{
		bool flag = false;
		// A missing background skin entry means locked; a found entry uses the shared two-target
		// check.
		GameTuningParamBGSkin tuning = GetTuningParamBGSkin(bgSkinTableId);
		if (tuning != null)
		{
			//アンロック判定
			flag = IsUnlockSetting(tuning.unlockTgtCourceId1, tuning.unlockTgtCourceValue1, tuning.unlockTgtCourceId2, tuning.unlockTgtCourceValue2);
		}
		return flag;
	}

	/// <summary>
	/// BGMのアンロック状態
	/// </summary>
	public bool IsUnlockBgm(int bgmTableId)
	{
		bool flag = false;
		// Looks up the entry by bgmTableId, which refreshes the BGM cache slot, and returns false
		// when there is no entry.
		GameTuningParamBgm tuning = GetTuningParamBgm(bgmTableId);
		if (tuning != null)
		{
			//アンロック判定
			flag = IsUnlockSetting( tuning.unlockTgtCourceId1, tuning.unlockTgtCourceValue1, tuning.unlockTgtCourceId2, tuning.unlockTgtCourceValue2);
		}
		return flag;
	}
}
