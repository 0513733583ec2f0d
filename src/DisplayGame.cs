/*
 * Loads the in-game HUD canvas and its assets through ResourcesManager and drives that HUD every
 * frame. Static coroutines load the common canvas, a prefab settings asset and per-map and
 * per-character skin assets. Each one first unloads, waits while an unload is running, then
 * requests a load whose callback stores the asset and raises a loaded flag. Other code reaches the
 * instantiated canvas through the nested Controll, which holds HUD state values and forwards each
 * notification through delegates bound to this component's private handlers. Initialize builds the
 * display objects. Each Update pushes loaded assets to them, fades four visibility groups over 30
 * frames, combines those fades and then updates every display.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using PCE2;
using PCE2.Define;
using PCE2.UI.Define;

/// <summary>
///  ゲーム描画のクラス
///  主なUI作成
/// </summary>
public class DisplayGame : MonoBehaviour
{
    /// <summary>
    /// These four gauge sprites are handed only to AppearDisplay when Initialize builds it.
    /// </summary>
    [SerializeField] private Sprite _appearGauge;
    [SerializeField] private Sprite _appearGaugeWhite;
    [SerializeField] private Sprite _appearGaugeArrow;
    [SerializeField] private Sprite _appearGaugeArrowWhite;
    /// <summary>
    /// Passed to both ScoreDisplay and HiScoreDisplay in Initialize.
    /// </summary>
    [SerializeField] private Sprite[] _rankSprites;

    // コントローラークラス
    public class Controll
    {
        // ゲーム終了時のフラグ
        public enum EndType
        {
            /// <summary>
            /// Passed unchanged through CallEndNotify and EndNotify to NotifyDisplay.PlayEndNotify,
            /// which receives the chosen end type together with its callback.
            /// </summary>
            Finish,         // スコアアタックの制限時間終了
            Clear,          // ゲームクリアー
            Failed,         // ゲームオーバー
            BossClear,      // ボスゲームクリアー
            BossFailed,     // ボスゲームオーバー
        }

        // 餌を食べたときのフラグ
        public enum GhostEatType
        {
            /// <summary>
            /// Passed unchanged from NotifyEatGhost to NotifyDisplay.NotifyEatGhost, along with the
            /// score, world position and eat count.
            /// </summary>
            NormalEat,          // 通常の敵を食べた
            SerialEat,          // 連鎖で食った
            AirSerialEat,       // 空中連鎖で食った
            SpecialAriSerialEat // 特殊空中連鎖で食った

        }

        // 次に出現するアイテムのフラグ
        public enum NextAppearItemType
        {
            /// <summary>
            /// Stored only in nextAppearItem, which starts as Fruit. Nothing in this class branches
            /// on it.
            /// </summary>
            Fruit,
            PowerCookie,
        }

        // プライベート変数

        // プレイ時点で見えているかどうか
        private bool isShow;

        // スコア
        private uint record;

        // ハイスコア
        private uint bestRecord;

        // ウィンクしたスコアの区切り
        private int scoreQuota;

        // 今の現時間(フレームレートで換算)
        private int nowTimerFrame;

        // カウントダウンの描画を許可するフラグ
        private bool mayDrawCountdown;

        // パワーアップした状態の場合
        private bool isPowerupPac;

        // パワーアップの残り時間の割合
        private float powerupTimeRate;

        // パワーアップ部分の位置
        private Vector2 powerMaterPosition;

        // 残機
        private int zanki;

        // ショットのストック数
        private int shotStock;

        // 食べたフルーツの数
        private int fruitNum;

        // ウィンクしたフルーツ数の区切り
        private int fruitQuota;

        // 次出現するアイテムのフラグ
        private NextAppearItemType nextAppearItem;

        // ドットの残りの量に応じたフルーツ出現率
        private float appearRate;

        // カラーパワーカウンターゲージをセットする
        private float specialPowerRate;

        // 敵を一定回数食べた場合
        private int eatEnemyNum;

        // 敵が赤に変わるモードに以降かどうか
        private bool isBlinkModeEnemy;

        // 敵が赤に変わった瞬間かどうか
        private bool isJustBlinkEnemy;

        /// <summary>
        /// Plain storage with no conversion. The constructor starts it at Vector3.zero.
        /// </summary>
        private Vector3 pacPosition;

        /// <summary>
        /// Read by Update as the inverse of the serial-eat draw flag. When true, the serial-eat
        /// group fades out, and every display whose combined setting includes that group fades with
        /// it. The score display uses only its own setting, so it stays visible.
        /// </summary>
        private bool isHideOtherThanScoreDisplay;

        /// <summary>
        /// Starts true. Update combines it with the score and serial-eat settings, so the timer
        /// shows only when all three allow it.
        /// </summary>
        private bool isShowTimerDisplay;

        /// <summary>
        /// Starts false, so the power meter stays hidden until something sets it. Update combines
        /// it with the score and serial-eat settings.
        /// </summary>
        private bool isShowPowerMaterDisplay;

        /// <summary>
        /// Both ranks start at PlayRank.None and are plain storage here.
        /// </summary>
        private PlayRank nowRank;

        private PlayRank bestRank;

        
        // コンストラクター
        public Controll(
            Action useBomb, Action<bool> bombStockEffect, 
            Action <int, int> penalty,
            Action<Action, bool> start, 
            Action bossReady, Action bossGo,
            Action<Action, EndType> end, Action hide,
            Action <Action,Action,bool> startScoreAttackResult,
            Action inGameRetry,
            Action endBossResult, Action stopFireworks,
            Action<Action> startBossBattleRecordUpgradeEffect,
            Action<UIType> init,
            Action pause,
            Action resume,
            Func<bool> getIsInit,
            Func<bool> getIsLoadedCommon,
            Action<int,Vector3,int> eatEsa,
            Action<int,Vector3,int> eatPowerEsa,
            Action<GhostEatType,int,Vector3,int> eatGhost,
            Action<int,Vector3> eatFruit,
            Action<int,Vector3> getBonus,
            Action oneUP,
            Func<Vector3> getZankiPosition
            )
        {
            // Starting state. isShow starts true, so the score fades in over the first 30 Updates.
            // zanki starts at 1 and isShowTimerDisplay starts true.
            isShow = true;
            record = 0;
            bestRecord = 0;
            scoreQuota = 0;
            nowTimerFrame = 0;
            mayDrawCountdown = true;
            isPowerupPac = false;
            powerupTimeRate = 0f;
            powerMaterPosition = Vector2.zero;
            zanki = 1;
            shotStock = 0;
            fruitNum = 0;
            fruitQuota = 0;
            nextAppearItem = NextAppearItemType.Fruit;
            appearRate = 0f;
            specialPowerRate = 0f;
            eatEnemyNum = 0;
            isBlinkModeEnemy = false;
            isJustBlinkEnemy = false;
            pacPosition = Vector3.zero;
            isHideOtherThanScoreDisplay = false;
            isShowTimerDisplay = true;
            isShowPowerMaterDisplay = false;
            nowRank = PlayRank.None;
            bestRank = PlayRank.None;

            // Every forwarding method below invokes its stored delegate directly. Invoking a null
            // delegate throws NullReferenceException, so every constructor argument must be
            // non-null.
            this.initialize = init;
            this.pause = pause;
            this.resume = resume;
            this.useBommbAction = useBomb;
            this.bombStockEffectAction = bombStockEffect;
            this.penaltyAction = penalty;
            this.startAction = start;
            this.bossReadyAction = bossReady;
            this.bossGoAction = bossGo;
            this.endAction = end;
            this.hideAction = hide;
            this.startScoreAttackResultAction = startScoreAttackResult;
            this.inGameRetryAction = inGameRetry;
            this.endBossResultAction = endBossResult;
            this.stopFireworksAction = stopFireworks;
            this.startBossBattleRecordUpgradeEffectAction = startBossBattleRecordUpgradeEffect;
            this.getIsInitialized = getIsInit;
            this.getIsLoadedCommonData = getIsLoadedCommon;
            this.eatEsaAction = eatEsa;
            this.eatPowerEsaAction = eatPowerEsa;
            this.eatGhostAction = eatGhost;
            this.eatFruitAction = eatFruit;
            this.getBonusAction = getBonus;
            this.oneUPAction = oneUP;
            this.getZankiPositionAction = getZankiPosition;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(UIType uiType)
        {
            // DisplayGame.Initialize returns at once after its first successful run, so only the
            // uiType of the first call takes effect.
            this.initialize(uiType);
        }

        /// <summary>
        /// Pauses only the timer, power meter, fruit and notify displays. DisplayGame.Pause returns
        /// early before Initialize has run.
        /// </summary>
        public void Pause()
        {
            this.pause();
        }

        /// <summary>
        /// Resumes the same four displays that Pause stops, with the same early return before
        /// Initialize.
        /// </summary>
        public void Resume()
        {
            this.resume();
        }

        /// <summary>
        /// 共通データ類が読み込み済みか
        /// </summary>
        public bool GetIsLoadedCommonData() { return this.getIsLoadedCommonData(); }

        // ゲッターセッター

        public bool IsShow
        {
            // Update reads this each frame as the score display's draw target. A change does not
            // apply at once: the alpha moves one step per frame toward 0 or 1.
            get
            {
                return this.isShow;
            }
            set
            {
                this.isShow = value;
            }
        }

        /// <summary>
        /// Plain uint storage with no clamping or comparison against BestRecord. Each display
        /// receives this Controll in its constructor and can read the value.
        /// </summary>
        public uint NowRecord
        {
            get
            {
                return this.record;
            }
            set
            {
                this.record = value;
            }
        }

        /// <summary>
        /// Plain storage. Nothing here keeps it at or above NowRecord.
        /// </summary>
        public uint BestRecord
        {
            get
            {
                return this.bestRecord;
            }
            set
            {
                this.bestRecord = value;
            }
        }

        /// <summary>
        /// Plain storage with no validation.
        /// </summary>
        public int ScoreQuota
        {
            get
            {
                return this.scoreQuota;
            }
            set
            {
                this.scoreQuota = value;
            }
        }

        /// <summary>
        /// Stored as a frame count, with no conversion to seconds in this class.
        /// </summary>
        public int NowTimerFrame
        {
            get
            {
                return this.nowTimerFrame;
            }
            set
            {
                this.nowTimerFrame = value;
            }
        }

        /// <summary>
        /// Starts true. Plain storage for the displays to read.
        /// </summary>
        public bool MayDrawCountdown
        {
            get
            {
                return this.mayDrawCountdown;
            }
            set
            {
                this.mayDrawCountdown = value;
            }
        }

        /// <summary>
        /// Plain storage. It is not tied here to PowerupTimeRate or IsShowPowerMaterDisplay.
        /// </summary>
        public bool IsPowerupPac
        {
            get
            {
                return this.isPowerupPac;
            }
            set
            {
                this.isPowerupPac = value;
            }
        }

        /// <summary>
        /// Not clamped here, so any float a caller sets is kept as given.
        /// </summary>
        public float PowerupTimeRate
        {
            get
            {
                return this.powerupTimeRate;
            }
            set
            {
                this.powerupTimeRate = value;
            }
        }

        /// <summary>
        /// Starts at Vector2.zero. Plain storage.
        /// </summary>
        public Vector2 PowerMaterPosition
        {
            get
            {
                return this.powerMaterPosition;
            }
            set
            {
                this.powerMaterPosition = value;
            }
        }

        /// <summary>
        /// Starts at 1 and is stored without bounds checks, so negative values are kept.
        /// </summary>
        public int Zanki
        {
            get
            {
                return this.zanki;
            }
            set
            {
                this.zanki = value;
            }
        }


        /// <summary>
        /// Starts at 0. Plain storage with no upper or lower limit.
        /// </summary>
        public int ShotStock
        {
            get
            {
                return this.shotStock;
            }
            set
            {
                this.shotStock = value;
            }
        }

        /// <summary>
        /// Plain storage. FruitQuota is not updated from it here.
        /// </summary>
        public int FruitNum
        {
            get
            {
                return this.fruitNum;
            }
            set
            {
                this.fruitNum = value;
            }
        }

        /// <summary>
        /// Starts at 0. Plain storage.
        /// </summary>
        public int FruitQuota
        {
            get
            {
                return this.fruitQuota;
            }
            set
            {
                this.fruitQuota = value;
            }
        }

        /// <summary>
        /// Plain storage of the next item kind.
        /// </summary>
        public NextAppearItemType NextAppearItem
        {
            get
            {
                return this.nextAppearItem;
            }
            set
            {
                this.nextAppearItem = value;
            }
        }

        /// <summary>
        /// Starts at 0f with no range check.
        /// </summary>
        public float AppearRate
        {
            get
            {
                return this.appearRate;
            }
            set
            {
                this.appearRate = value;
            }
        }

        /// <summary>
        /// Starts at 0f with no range check.
        /// </summary>
        public float SpecialPowerRate
        {
            get
            {
                return this.specialPowerRate;
            }
            set
            {
                this.specialPowerRate = value;
            }
        }

        /// <summary>
        /// Plain counter storage. It is not incremented by NotifyEatGhost in this class.
        /// </summary>
        public int EatEnemyNum
        {
            get
            {
                return this.eatEnemyNum;
            }
            set
            {
                this.eatEnemyNum = value;
            }
        }

        /// <summary>
        /// Plain storage. IsJustBlinkEnemy is kept separately and is not reset here.
        /// </summary>
        public bool IsBlinkModeEnemy
        {
            get
            {
                return this.isBlinkModeEnemy;
            }
            set
            {
                this.isBlinkModeEnemy = value;
            }
        }

        /// <summary>
        /// Plain storage. Nothing in this class clears it after one frame.
        /// </summary>
        public bool IsJustBlinkEnemy
        {
            get
            {
                return this.isJustBlinkEnemy;
            }
            set
            {
                this.isJustBlinkEnemy = value;
            }
        }

        /// <summary>
        /// Plain storage of a Vector3.
        /// </summary>
        public Vector3 PacPosition
        {
            get
            {
                return this.pacPosition;
            }
            set
            {
                this.pacPosition = value;
            }
        }

        /// <summary>
        /// A new value takes effect on the next Update, and the fade then moves one step per frame.
        /// </summary>
        public bool IsHideOtherThanScoreDisplay
        {
            get
            {
                return this.isHideOtherThanScoreDisplay;
            }
            set
            {
                this.isHideOtherThanScoreDisplay = value;
            }
        }

        /// <summary>
        /// As with the other draw flags, a change here is eased in or out over up to 30 frames.
        /// </summary>
        public bool IsShowTimerDisplay
        {
            get
            {
                return this.isShowTimerDisplay;
            }
            set
            {
                this.isShowTimerDisplay = value;
            }
        }

        /// <summary>
        /// Read by Update each frame as the power meter's own draw target.
        /// </summary>
        public bool IsShowPowerMaterDisplay
        {
            get
            {
                return this.isShowPowerMaterDisplay;
            }
            set
            {
                this.isShowPowerMaterDisplay = value;
            }
        }

        /// <summary>
        /// Plain storage with no comparison against BestRank.
        /// </summary>
        public PlayRank NowRank
        {
            get
            {
                return this.nowRank;
            }
            set
            {
                this.nowRank = value;
            }
        }

        /// <summary>
        /// Plain storage.
        /// </summary>
        public PlayRank BestRank
        {
            get
            {
                return this.bestRank;
            }
            set
            {
                this.bestRank = value;
            }
        }

        // フィールド関数

        // 爆弾を使ったとき
        public void UseBombEffect()
        {
            // Reaches ShotStockDisplay.UseBomb through DisplayGame.UseBomb. It is dropped silently
            // before Initialize has run.
            this.useBommbAction();
        }

        // 爆弾がストックされたとき
        public void NotifyBombStock(bool isAddBomb)
        {
            // Reaches NotifyDisplay.NotifyBombStock. It is dropped before Initialize has run.
            this.bombStockEffectAction(isAddBomb);
        }

        // スコアアタック、ペナルティー
        public void NotifyPenalty(int beforeScore, int afterScore)
        {
            // Both scores reach NotifyDisplay.NotifyPenalty unchanged. Before Initialize the call
            // is dropped.
            this.penaltyAction(beforeScore, afterScore);
        }

        // ゲーム開始のカウントダウン時に呼び出す
        public void CallStartNotify(Action endCallBack, bool isShortVer = false)
        {
            // endCallBack is handed to NotifyDisplay.PlayReadyGo. If Initialize has not run yet,
            // the handler returns first and the callback is never passed on, so a caller waiting
            // on it keeps waiting.
            this.startAction(endCallBack, isShortVer);
        }

        // ボスゲーム開始時の通知
        public void CallBossReadyNotify()
        {
            // Reaches NotifyDisplay.PlayReady. CallBossGoNotify plays the matching PlayGo.
            this.bossReadyAction();
        }
        // ボスゲーム開始時の通知
        public void CallBossGoNotify()
        {
            // Reaches NotifyDisplay.PlayGo. It is dropped before Initialize has run.
            this.bossGoAction();
        }

        // ゲームの終わりに呼び出す
        public void CallEndNotify(Action endCallBack, EndType endType)
        {
            // The handler tells the power meter the game ended, starts the end notification with
            // the callback, and then stops the power meter's tick, in that order. Before
            // Initialize none of this happens and the callback is not passed on.
            this.endAction(endCallBack,endType);
        }

        // ゲームの終了通知を消す時
        public void HideEndNotify()
        {
            // Reaches NotifyDisplay.StopEndNotify, guarded by the same initialization check.
            this.hideAction();
        }

        // スコアアタック終了時
        public void StartScoreAttackResult(Action endNotify, Action justShotFireworksNotify, bool isTimeUp)
        {
            // Runs as a coroutine on the DisplayGame component. It starts only when the score,
            // zanki and shot stock displays all exist. Otherwise nothing runs, and neither
            // callback is passed on.
            this.startScoreAttackResultAction(endNotify, justShotFireworksNotify, isTimeUp);
        }

        //　リトライを押したとき
        public void InGameRetry()
        {
            // No initialization guard. The call only needs the notify display to exist.
            this.inGameRetryAction();
        }

        // ボスゲームリザルトを表示
        public void EndBossResult()
        {
            // Notifies both the notify display and the zanki display, each only if it exists.
            this.endBossResultAction();
        }

        // 最後の花火を止めるとき
        public void StopFireworks()
        {
            // Reaches ScoreDisplay.StopFireworks when the score display exists.
            this.stopFireworksAction();
        }

        // ボスゲーム結果の記録の上昇通知
        public void StartBossBattleRecordUpgradeEffect(Action endNotify)
        {
            // Runs as a coroutine on the DisplayGame component and is given the hi-score display.
            // It does nothing when the score display is missing.
            this.startBossBattleRecordUpgradeEffectAction(endNotify);
        }

        // エサを食べた時
        public void NotifyEatEsa(int score, Vector3 position, int eatCount)
        {
            // Unlike the bomb and start notifications, the eat notifications have no
            // initialization guard, only a null check on the notify display.
            this.eatEsaAction(score, position,eatCount);
        }

        // パワーエサを食べた時
        public void NotifyEatPowerEsa(int score, Vector3 position, int eatCount)
        {
            // Same routing as NotifyEatEsa, but to NotifyDisplay.NotifyEatPowerEsa.
            this.eatPowerEsaAction(score, position,eatCount);
        }

        // 敵を食べた時
        public void NotifyEatGhost(GhostEatType ghostEatType, int score, Vector3 position, int eatCount)
        {
            // The eat type, score, position and count all pass through unchanged.
            this.eatGhostAction(ghostEatType,score, position,eatCount);
        }

        // フルーツを食べた時
        public void NotifyEatFruit(int score, Vector3 position)
        {
            // The fruit display receives only the position. The notify display receives both score
            // and position.
            this.eatFruitAction(score, position);
        }

        // ボーナスアイテムを食べた時
        public void NotifyGetBonus(int score, Vector3 position)
        {
            // Reaches NotifyDisplay.NotifyGetBonus only when that display exists.
            this.getBonusAction(score, position);
        }

        // 1UPの通知を行う
        public void Notify1UP()
        {
            // Reaches NotifyDisplay.Notify1UP only when that display exists.
            this.oneUPAction();
        }

        /// <summary>
        /// Returns a world point computed from the zanki display's last viewport position through
        /// the CHARA camera. It returns Vector3.zero when no zanki display exists.
        /// </summary>
        public Vector3 GetZankiPosition()
        {
            return this.getZankiPositionAction();
        }


        // プライベート変数

        private Action<UIType> initialize;

        private Action pause;

        private Action resume;

        private Action useBommbAction;

        private Action<bool> bombStockEffectAction;

        private Action<int, int> penaltyAction;

        private Action<Action, bool> startAction;

        private Action bossReadyAction;

        private Action bossGoAction;

        private Action<Action, EndType> endAction;

        private Action hideAction;

        private Action<Action,Action,bool> startScoreAttackResultAction;

        private Action inGameRetryAction;

        private Action endBossResultAction;

        private Action stopFireworksAction;

        private Action<Action> startBossBattleRecordUpgradeEffectAction;

        private Func<bool> getIsInitialized;

        /// <summary>
        /// Bound by DisplayGame to GetIsLoadedPrefabs, so "common data loaded" here means the
        /// prefab settings asset has finished loading.
        /// </summary>
        private Func<bool> getIsLoadedCommonData;

        private Action<int,Vector3,int> eatEsaAction;

        private Action<int,Vector3,int> eatPowerEsaAction;

        private Action<GhostEatType,int,Vector3,int> eatGhostAction;

        private Action<int,Vector3> eatFruitAction;

        private Action<int,Vector3> getBonusAction;

        private Action oneUPAction;

        private Func<Vector3> getZankiPositionAction;


        }


    // 以下プライベートクラス


    // 描画の設定
    private struct AlphaSetting
    {
        /// <summary>
        /// Lies in 0 to 1 and is recomputed from _counter as _counter / _alphaCounterMax.
        /// </summary>
        public float _alpha;
        /// <summary>
        /// Frame counter kept between 0 and _alphaCounterMax. It moves by one per Update toward the
        /// target.
        /// </summary>
        public int _counter;
        /// <summary>
        /// Target visibility. The counter climbs while this is true and falls while it is false.
        /// </summary>
        public bool _isDraw;
    }

    // static 変数

    private static LoadAssetDefine _displayGameDefine; // ゲームキャンバスの定義

    /// <summary>
    /// Set true only by the canvas load callback and cleared by UnloadDisplayGame. Update does
    /// nothing while it is false.
    /// </summary>
    private static bool _isLoadedDispalyGame = false;

    // 初期化
    private bool _isInitialized;

    // static メンバ

    // ゲームキャンバスの参照
    private static DisplayGame _refDisplayGame;

    /// <summary>
    /// Kept after loading so that UnloadPrefabs can request release. UnloadDisplayGames sets it to
    /// null once the unload finishes.
    /// </summary>
    private static LoadAssetDefine _prefabsDefine;
    /// <summary>
    /// While true, Update hands the prefab settings to every display again on each frame, not only
    /// once.
    /// </summary>
    private static bool _isLoadedPrefabs;

    // 採用するGameUIのパラメータ
    private static InGameUIPrefabsSettingParam _inGameUIPrefabsSettingParam;

    // プライベート変数

    // 各MapUIのアセットの定義
    private static LoadAssetDefine _mapDefine;

    // 各CharaSkinのアセットの定義
    private static LoadAssetDefine _charaDefine;

    // マップ依存アセット
    private static MapDependentSettingParam _mapDependentSettingParam;

    // キャラ依存のアセット
    private static CharaDependentSettingParam _charaDependentSettingParam;

    // マップの読み込みが行えたかどうか
    private static bool _isLoadedMapSkin;

    // キャラ皮の読み込みが行えたかどうか
    private static bool _isLoadedCharaSkin;

    // コンポーネント類
    private List<IngameGUIDisplay> _ingameGUIs;

    /// <summary>
    /// Each display is created in Initialize, also added to _ingameGUIs, and dropped in Release.
    /// These typed references exist for the calls aimed at one display.
    /// </summary>
    private ScoreDisplay _scoreDisplay;

    private HiScoreDisplay _hiScoreDisplay;

    private TimerDisplay _timerDisplay;

    private ZankiDisplay _zankiDisplay;

    private ShotStockDisplay _shotStockDisplay;

    private AppearDisplay _appearDisplay;

    private PowerMaterDisplay _powerMaterDisplay;

    private GetFruitDisplay _getFruitDisplay;

    private ProgressDisplay _progressDisplay;

    /// <summary>
    /// Receives most of the Controll notifications: start, boss, end, penalty, bomb stock, eating,
    /// bonus, 1UP, retry and boss result.
    /// </summary>
    private NotifyDisplay _notifyDisplay;

    // 画面を終了するかどうか
    private bool _isQuitting;

    /// <summary>
    /// Created in Awake, or lazily by _GetControllReference if it is still null. After Release sets
    /// it to null, the next _GetControllReference builds a new one with the constructor's default
    /// state.
    /// </summary>
    private Controll _controll;

    /// <summary>
    /// Rendered by the GAME_TOP camera. It holds the score, hi-score, timer, zanki and shot stock
    /// displays.
    /// </summary>
    private Canvas _mainTopCanvas;

    /// <summary>
    /// Rendered by the UI camera. It holds the appear, power meter, fruit, progress and notify
    /// displays, plus the second canvas given to the score display.
    /// </summary>
    private Canvas _mainBackCanvas;

    // 描画の設定
    private AlphaSetting _serialEatAlphaSetting;
    /// <summary>
    /// Score group setting, driven by Controll.IsShow.
    /// </summary>
    private AlphaSetting _scoreAlphaSetting;
    /// <summary>
    /// Timer group setting, driven by IsShowTimerDisplay.
    /// </summary>
    private AlphaSetting _timerAlphaSetting;
    /// <summary>
    /// Power meter group setting, driven by IsShowPowerMaterDisplay.
    /// </summary>
    private AlphaSetting _powerMaterAlphaSetting;
    /// <summary>
    /// Length of a full fade in Update calls. For example, a counter of 12 gives an alpha of 12 /
    /// 30 = 0.4.
    /// </summary>
    private static readonly int _alphaCounterMax = 30;

    //　表示するUIの一時保管
    private List<IngameGUIDisplay> _ingameGUIDisplayList;

    /// <summary>
    /// Allocated once in Awake and refilled every frame, so Update creates no new arrays. Each
    /// length matches the number of slots Update writes.
    /// </summary>
    private AlphaSetting[] _serialEatAlphaSettingComplexTarget;
    private AlphaSetting[] _timerAlphaSettingComplexTarget;
    private AlphaSetting[] _powerMaterAlphaSettingComplexTarget;

    // 外部から参照するメソッドは以下から描く

    /// <summary>
    /// ゲームキャンバスを読み込む.
    /// </summary>
    public static void LoadDisplayGame(MonoBehaviour mono)
    {
        // The coroutine runs on the MonoBehaviour passed in. It stops if that object is destroyed
        // or its GameObject is deactivated.
        mono.StartCoroutine(LoadDisplayGameAsync());
    }

    /// <summary>
    /// ゲームキャンバスが読み込まれたかどうか
    /// 共通情報が読み込まれたか
    /// </summary>
    public static bool GetIsLoadedDisplayGame()
    {
        // All three conditions must hold. The last one calls _GetControllReference, which can
        // create the Controll as a side effect, and in practice checks the prefab settings flag.
        return _isLoadedDispalyGame && _refDisplayGame != null
            && _refDisplayGame._GetControllReference().GetIsLoadedCommonData();
    }

    /// <summary>
    /// controllを返す
    /// </summary>
    public static Controll GetControllReference()
    {
        // Returns null until the canvas, its instance and the prefab settings are all loaded, so
        // callers must handle null.
        return GetIsLoadedDisplayGame() && _refDisplayGame != null
            ? _refDisplayGame._GetControllReference() : null;
    }

    /// <summary>
    /// 画面を消す
    /// </summary>
    public static void DestroyDisplayGame()
    {
        // Destroys the whole GameObject that holds this component and clears the static reference.
        // No asset bundle is unloaded here.
        if (_refDisplayGame != null)
        {
            // Unity carries out Destroy at the end of the current frame, not immediately.
            GameObject.Destroy(_refDisplayGame.transform.gameObject);
            _refDisplayGame = null;
        }
    }

    /// <summary>
    /// 描画のリソースを解放する
    /// </summary>
    public static void ReleaseDisplayGame()
    {
        // Tears down displays and canvases but keeps the static reference. Release does nothing
        // once the application has started quitting.
        if(_refDisplayGame != null)
        {
            _refDisplayGame.Release();
        }
    }

    /// <summary>
    /// 各ゲーム画面を解放する
    /// </summary>
    public static IEnumerator UnloadDisplayGames()
    {
        // Unloads the prefab settings first, then the canvas bundle, waiting one frame at a time
        // while each unload is running. It then clears both definitions so later unload calls skip
        // them.
        UnloadPrefabs();
        while (_prefabsDefine != null && _prefabsDefine.IsUnloading)
        {
            // 解放中
            yield return null;
        }
        _prefabsDefine = null;

        UnloadDisplayGame();
        while(_displayGameDefine != null && _displayGameDefine.IsUnloading)
        {
            // 解放中
            yield return null;
        }
        _displayGameDefine = null;
    }

    /// <summary>
    /// マップ画像を読み込む
    /// </summary>
    public static void LoadMapSkin(MonoBehaviour mono, string skinName)
    {
        // Runs LoadMapSkinAsync on the caller's MonoBehaviour, so its lifetime bounds the load
        // request.
        mono.StartCoroutine(LoadMapSkinAsync(skinName));
    }

    /// <summary>
    /// キャラクター画像を読み込む
    /// </summary>
    public static void LoadCharaSkin(MonoBehaviour mono, string skinName)
    {
        // Same pattern as LoadMapSkin, for the character skin.
        mono.StartCoroutine(LoadCharaSkinAsync(skinName));
    }

    /// <summary>
    /// マップ画像が読み込まれたかどうか
    /// </summary>
    public static bool GetIsLoadedMapSkin()
    {
        // Set true by the map load callback and cleared by UnloadMapSkin.
        return _isLoadedMapSkin;
    }

    /// <summary>
    /// キャラクター画像が読み込まれたかどうか
    /// </summary>
    public static bool GetIsLoadedCharaSkin()
    {
        // Set true by the character load callback and cleared by UnloadCharaSkin.
        return _isLoadedCharaSkin;
    }

    /// <summary>
    /// マップ画像を開放する
    /// </summary>
    public static void UnloadMapSkin()
    {
        // The flag and parameters are cleared first, so Update stops pushing map assets from the
        // next frame on.
        _isLoadedMapSkin = false;
        _mapDependentSettingParam = null;
        if (_refDisplayGame != null)
        {
            // Before Initialize this list is empty, so no display is notified.
            foreach (IngameGUIDisplay b in _refDisplayGame._ingameGUIs)
            {
                b.UnloadNotifyMapAssets();
            }
        }

        // Unload is requested only when the load has finished and is neither unloaded nor already
        // unloading.
        if (_mapDefine != null &&
                _mapDefine.IsDone && !_mapDefine.IsUnloaded && !_mapDefine.IsUnloading)
        {
            // 読み込みが終わっているようなら開放要請
            ResourcesManager.Instance.UnloadAsset(_mapDefine);
        }
    }

    /// <summary>
    /// キャラクターを開放する
    /// </summary>
    public static void UnloadCharaSkin()
    {
        // Same order as UnloadMapSkin: clear the flag and parameters, notify every display, then
        // request the unload if the load finished.
        _isLoadedCharaSkin = false;
        _charaDependentSettingParam = null;
        if (_refDisplayGame != null)
        {
            foreach (IngameGUIDisplay b in _refDisplayGame._ingameGUIs)
            {
                b.UnloadNotifyCharaAssets();
            }
        }

        // Same state check as for the map definition.
        if (_charaDefine != null &&
                _charaDefine.IsDone && !_charaDefine.IsUnloaded && !_charaDefine.IsUnloading)
        {
            // 読み込みが終わっているようなら開放要請
            ResourcesManager.Instance.UnloadAsset(_charaDefine);
        }
    }

    /// <summary>
    /// フルーツのスプライトの要素を返す
    /// </summary>
    public static Sprite[] GetFruitSprites()
    {
        // Returns null until a character skin has loaded and again after UnloadCharaSkin.
        return _charaDependentSettingParam != null
            ? _charaDependentSettingParam.FruitIcons : null;
    }

    // フィールドメソッド

    void Awake()
    {
        // Cleared here and set only by OnApplicationQuit. Release checks it.
        this._isQuitting = false;

        // Hides every Image and Text in the prefab at startup. GetComponentsInChildren without
        // includeInactive skips inactive objects, so those are left unchanged.
        foreach (Image image in GetComponentsInChildren<Image>())
        {
            image.enabled = false;
        }

        foreach (Text text in GetComponentsInChildren<Text>())
        {
            text.enabled = false;
        }

        // planeDistance 1 places the canvas one unit in front of the GAME_TOP camera when the
        // canvas renders in screen-space camera mode.
        this._mainTopCanvas = transform.FindChild("MainTopCanvas").GetComponent<Canvas>();
        if (this._mainTopCanvas != null)
        {
            this._mainTopCanvas.worldCamera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.GAME_TOP);
            this._mainTopCanvas.planeDistance = 1;
            this._mainTopCanvas.enabled = true;
        }

        // The back canvas uses the UI camera with the same plane distance.
        this._mainBackCanvas = transform.FindChild("MainBackCanvas").GetComponent<Canvas>();
        if (this._mainBackCanvas != null)
        {
            this._mainBackCanvas.worldCamera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.UI);
            this._mainBackCanvas.planeDistance = 1;
            this._mainBackCanvas.enabled = true;
        }

        // Handlers that check this flag ignore calls until Initialize runs through Controll.
        this._isInitialized = false;

        // A Controll created earlier by _GetControllReference is kept here, not replaced.
        if (_controll == null)
        {
            _controll = new Controll(new Action(this.UseBomb), new Action<bool>(this.BombStockEffect), new Action<int, int>(this.Penalty),
                                        new Action<Action, bool>(this.StartNotify), new Action(this.BossReadyNotify), new Action(this.BossGoNotify),
                                        new Action<Action, Controll.EndType>(this.EndNotify), new Action(this.HideEndNotify),
                                        new Action<Action, Action, bool>(this.StartScoreAttackResult), new Action(this.InGameRetry),
                                        new Action(this.EndBossResult), new Action(this.StopFireworks),
                                        new Action<Action>(this.StartBossBattleRecordUpgradeEffect),
                                        new Action<UIType>(this.Initialize), new Action(Pause), new Action(Resume),
                                        new Func<bool>(this.GetIsInitialized),
                                        new Func<bool>(this.GetIsLoadedPrefabs),
                                        new Action<int, Vector3, int>(this.NotifyEatEsa),
                                        new Action<int, Vector3, int>(this.NotifyEatPowerEsa),
                                        new Action<Controll.GhostEatType, int, Vector3, int>(this.NotifyEatGhost),
                                        new Action<int, Vector3>(this.NotifyEatFruit),
                                        new Action<int, Vector3>(this.NotifyGetBonus),
                                        new Action(this.Notify1UP),
                                        new Func<Vector3>(this.GetZankiPosition));
        }

        // All settings start at counter 0 and alpha 0, so visible groups fade in from transparent.
        this._serialEatAlphaSetting = new AlphaSetting();
        this._serialEatAlphaSetting._alpha = 0;
        this._serialEatAlphaSetting._counter = 0;
        this._serialEatAlphaSetting._isDraw = false;

        this._scoreAlphaSetting = new AlphaSetting();
        this._scoreAlphaSetting._alpha = 0;
        this._scoreAlphaSetting._counter = 0;
        this._scoreAlphaSetting._isDraw = false;

        // _isDraw keeps its struct default of false here. Update assigns it every frame anyway.
        this._timerAlphaSetting = new AlphaSetting();
        this._timerAlphaSetting._alpha = 0;
        this._timerAlphaSetting._counter = 0;

        this._powerMaterAlphaSetting = new AlphaSetting();
        this._powerMaterAlphaSetting._alpha = 0;
        this._powerMaterAlphaSetting._counter = 0;
        this._powerMaterAlphaSetting._isDraw = false;

        this._ingameGUIDisplayList = new List<IngameGUIDisplay>();

        this._ingameGUIs = new List<IngameGUIDisplay>();

        // Two slots: score and serial-eat.
        this._serialEatAlphaSettingComplexTarget = new AlphaSetting[2];

        // Three slots: score, serial-eat and timer.
        this._timerAlphaSettingComplexTarget = new AlphaSetting[3];

        // Three slots: score, serial-eat and power meter.
        this._powerMaterAlphaSettingComplexTarget = new AlphaSetting[3];
    }

    /// <summary>
    /// Reached only through Controll.Initialize. The guard makes a repeated call do nothing, even
    /// with a different uiType.
    /// </summary>
    void Initialize(UIType uiType)
    {
        if (this._isInitialized)
        {
            return;
        }

        // ここは常に準備しておく

        this._ingameGUIs.Clear();

        // Displays are added in this order, which is the order Update calls them each frame. The
        // score display is the only one given both canvases.
        this._scoreDisplay = new ScoreDisplay(this, this._mainTopCanvas, this._controll, uiType, this._rankSprites,this._mainBackCanvas);
        this._ingameGUIs.Add(this._scoreDisplay);

        this._hiScoreDisplay = new HiScoreDisplay(this, this._mainTopCanvas, this._controll, uiType, this._rankSprites);
        this._ingameGUIs.Add(this._hiScoreDisplay);

        this._timerDisplay = new TimerDisplay(this, this._mainTopCanvas, this._controll);
        this._ingameGUIs.Add(this._timerDisplay);

        this._zankiDisplay = new ZankiDisplay(this, this._mainTopCanvas, this._controll);
        this._ingameGUIs.Add(this._zankiDisplay);

        this._shotStockDisplay = new ShotStockDisplay(this, this._mainTopCanvas, this._controll);
        this._ingameGUIs.Add(this._shotStockDisplay);

        this._appearDisplay = new AppearDisplay(this, this._mainBackCanvas, this._controll, uiType,
                                                    this._appearGauge, this._appearGaugeWhite, this._appearGaugeArrow, this._appearGaugeArrowWhite);
        this._ingameGUIs.Add(this._appearDisplay);

        this._powerMaterDisplay = new PowerMaterDisplay(this, this._mainBackCanvas, this._controll);
        this._ingameGUIs.Add(this._powerMaterDisplay);

        this._getFruitDisplay = new GetFruitDisplay(this, this._mainBackCanvas, this._controll, uiType);
        this._ingameGUIs.Add(this._getFruitDisplay);

        this._progressDisplay = new ProgressDisplay(this, this._mainBackCanvas, this._controll, uiType);
        this._ingameGUIs.Add(this._progressDisplay);

        this._notifyDisplay = new NotifyDisplay(this, this._mainBackCanvas, this._controll);
        this._ingameGUIs.Add(this._notifyDisplay);

        // From here on, the guarded handlers forward their calls and Update starts running.
        this._isInitialized = true;
    }

    // ポーズ
    private void Pause()
    {
        // Before Initialize the display fields are null, so this guard and the null checks cover
        // the same case.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._timerDisplay != null)
        {
            this._timerDisplay.Pause();
        }

        if (this._powerMaterDisplay != null)
        {
            this._powerMaterDisplay.Pause();
        }

        if (this._getFruitDisplay != null)
        {
            this._getFruitDisplay.Pause();
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.Pause();
        }
    }

    // リジューム
    private void Resume()
    {
        // Mirrors Pause on the same four displays.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._timerDisplay != null)
        {
            this._timerDisplay.Resume();
        }

        if (this._powerMaterDisplay != null)
        {
            this._powerMaterDisplay.Resume();
        }

        if (this._getFruitDisplay != null)
        {
            this._getFruitDisplay.Resume();
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.Resume();
        }
    }

    void Update()
    {
        // Update also returns while the canvas flag is false, while no display exists, or while
        // the Controll is missing, such as after Release.
        if (!this._isInitialized)
        {
            return;
        }

        // NULLチェック
        if (!_isLoadedDispalyGame || this._ingameGUIs.Count <= 0 || _controll == null)
        {
            return;
        }

        // UIの数
        int ingameGUICount = this._ingameGUIs.Count;

        // 各AssetBundleの読み込みが行われた時に設定する
        if (_isLoadedPrefabs)
        {
            // While the flag stays set, SetPrefab is called again on every display each frame.
            for (int i = 0; i < ingameGUICount; ++i)
            {
                this._ingameGUIs[i].SetPrefab(_inGameUIPrefabsSettingParam);
            }
        }

        // Map assets are pushed every frame while the map skin flag is set.
        if (_isLoadedMapSkin)
        {
            for (int i = 0; i < ingameGUICount; ++i)
            {
                this._ingameGUIs[i].SetMapAssets(_mapDependentSettingParam);
            }
        }
        // Character assets are pushed every frame in the same way.
        if (_isLoadedCharaSkin)
        {
            for (int i = 0; i < ingameGUICount; ++i)
            {
                this._ingameGUIs[i].SetCharaAssets(_charaDependentSettingParam);
            }
        }
        
        #region 描画設定
        // The four draw targets are read from Controll at the start of each frame.
        this._scoreAlphaSetting._isDraw = this._controll.IsShow;
        // Inverted because the Controll flag means hide, while _isDraw means draw.
        this._serialEatAlphaSetting._isDraw = !this._controll.IsHideOtherThanScoreDisplay;
        this._timerAlphaSetting._isDraw = this._controll.IsShowTimerDisplay;
        this._powerMaterAlphaSetting._isDraw = this._controll.IsShowPowerMaterDisplay;

        // alpha 値の設定
        this.UpdateAlphaSetting(ref this._scoreAlphaSetting._alpha, ref this._scoreAlphaSetting._counter, this._scoreAlphaSetting._isDraw);

        // Each group's counter must step before the combining below, which copies these structs by
        // value.
        this.UpdateAlphaSetting(ref this._serialEatAlphaSetting._alpha, ref this._serialEatAlphaSetting._counter, this._serialEatAlphaSetting._isDraw);

        this.UpdateAlphaSetting(ref this._timerAlphaSetting._alpha, ref this._timerAlphaSetting._counter, this._timerAlphaSetting._isDraw);

        this.UpdateAlphaSetting(ref this._powerMaterAlphaSetting._alpha, ref this._powerMaterAlphaSetting._counter, this._powerMaterAlphaSetting._isDraw);


        // 複合設定
        this._serialEatAlphaSettingComplexTarget[0] = this._scoreAlphaSetting;
        // Combining takes the lowest alpha and draws only if every part draws. For example, score
        // alpha 1.0 with serial-eat alpha 0.4 gives 0.4, and isDraw becomes false if either part
        // is hidden.
        this._serialEatAlphaSettingComplexTarget[1] = this._serialEatAlphaSetting;
        AlphaSetting serialEatAlphaSetting = this.CreateComplexAlphaSetting(this._serialEatAlphaSettingComplexTarget);

        // The timer also waits on its own flag. With score at 1.0, serial-eat at 1.0 and timer at
        // 0.2, the timer shows at 0.2.
        this._timerAlphaSettingComplexTarget[0] = this._scoreAlphaSetting;
        this._timerAlphaSettingComplexTarget[1] = this._serialEatAlphaSetting;
        this._timerAlphaSettingComplexTarget[2] = this._timerAlphaSetting;
        AlphaSetting timerAlphaSetting = this.CreateComplexAlphaSetting(this._timerAlphaSettingComplexTarget);

        // The power meter setting combines the same way as the timer's, with its own flag in the
        // third slot.
        this._powerMaterAlphaSettingComplexTarget[0] = this._scoreAlphaSetting;
        this._powerMaterAlphaSettingComplexTarget[1] = this._serialEatAlphaSetting;
        this._powerMaterAlphaSettingComplexTarget[2] = this._powerMaterAlphaSetting;
        AlphaSetting powerMaterAlphaSetting = this.CreateComplexAlphaSetting(this._powerMaterAlphaSettingComplexTarget);
        #endregion

        //　個別の描画設定を実施
        if (this._scoreDisplay != null)
        {
            // The score display uses its own setting only, so it stays unaffected by the
            // hide-other-than-score flag.
            this._scoreDisplay.SetAlphaAllObject(this._scoreAlphaSetting._alpha, this._scoreAlphaSetting._isDraw);
        }

        if (this._hiScoreDisplay != null)
        {
            // Seven displays share this combined setting: hi-score, zanki, shot stock, fruit,
            // progress, appear and notify.
            this._hiScoreDisplay.SetAlphaAllObject(serialEatAlphaSetting._alpha, serialEatAlphaSetting._isDraw);
        }

        if (this._timerDisplay != null)
        {
            // The timer gets the three-part combined setting built above.
            this._timerDisplay.SetAlphaAllObject(timerAlphaSetting._alpha, timerAlphaSetting._isDraw);
        }

        if (this._zankiDisplay != null)
        {
            this._zankiDisplay.SetAlphaAllObject(serialEatAlphaSetting._alpha, serialEatAlphaSetting._isDraw);
        }

        if (this._shotStockDisplay != null)
        {
            this._shotStockDisplay.SetAlphaAllObject(serialEatAlphaSetting._alpha, serialEatAlphaSetting._isDraw);
        }

        if (this._getFruitDisplay != null)
        {
            this._getFruitDisplay.SetAlphaAllObject(serialEatAlphaSetting._alpha, serialEatAlphaSetting._isDraw);
        }
        if (this._progressDisplay != null)
        {
            this._progressDisplay.SetAlphaAllObject(serialEatAlphaSetting._alpha, serialEatAlphaSetting._isDraw);
        }

        if (this._appearDisplay != null)
        {
            this._appearDisplay.SetAlphaAllObject(serialEatAlphaSetting._alpha, serialEatAlphaSetting._isDraw);
        }

        if (this._powerMaterDisplay != null)
        {
            // The power meter gets its own three-part combined setting.
            this._powerMaterDisplay.SetAlphaAllObject(powerMaterAlphaSetting._alpha, powerMaterAlphaSetting._isDraw);
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.SetAlphaAllObject(serialEatAlphaSetting._alpha, serialEatAlphaSetting._isDraw);
        }

        //　描画は最後
        for (int i = 0; i < ingameGUICount; ++i)
        {
            // Displays update after assets and alpha are set, so each one sees this frame's
            // values.
            this._ingameGUIs[i].Update();
        }
    }

    void OnDestroy()
    {
    }

    void OnApplicationQuit()
    {
        // Once quitting has begun, Release skips its teardown.
        this._isQuitting = true;
    }

    /// <summary>
    /// 開放処理.
    /// </summary>
    private void Release()
    {
        // The canvases are disabled, each display gets its OnDestroy call, and every reference,
        // including the Controll, is cleared. Afterwards Update returns early because the list is
        // empty and the Controll is null.
        if (!this._isQuitting)
        {
            if (this._mainTopCanvas != null)
            {
                this._mainTopCanvas.enabled = false;
                this._mainTopCanvas = null;
            }

            if (this._mainBackCanvas != null)
            {
                this._mainBackCanvas.enabled = false;
                this._mainBackCanvas = null;
            }

            foreach (IngameGUIDisplay ingameGUI in this._ingameGUIs)
            {
                ingameGUI.OnDestroy();
            }

            this._ingameGUIs.Clear();

            this._scoreDisplay = null;
            this._hiScoreDisplay = null;
            this._timerDisplay = null;
            this._zankiDisplay = null;
            this._shotStockDisplay = null;
            this._appearDisplay = null;
            this._powerMaterDisplay = null;
            this._getFruitDisplay = null;
            this._progressDisplay = null;
            this._notifyDisplay = null;
            this._controll = null;
        }
    }

    // alpha 値の時系列
    private void UpdateAlphaSetting(ref float alpha, ref int alphaCounter, bool isShow)
    {
        // Moves the counter one step toward the target per call. For example, showing from 29
        // gives 30 and alpha 1.0, while hiding from 30 gives 29 and alpha 29 / 30, about 0.967.
        if (isShow && alphaCounter < _alphaCounterMax)
        {
            int alphaCounterNext = alphaCounter + 1;
            alphaCounter = alphaCounterNext > _alphaCounterMax ? _alphaCounterMax : alphaCounterNext;
        }
        else if (!isShow && alphaCounter > 0)
        {
            int alphaCounterNext = alphaCounter - 1;
            alphaCounter = alphaCounterNext < 0 ? 0 : alphaCounterNext;
        }

        // Recomputed on every call, even when the counter did not change.
        alpha = (float)alphaCounter / (float)_alphaCounterMax;
    }

    // 複合設定
    private AlphaSetting CreateComplexAlphaSetting(AlphaSetting[] alphaSettings)
    {
        // Starts from fully visible, then takes the minimum alpha and the logical AND of the draw
        // flags. An empty array would return alpha 1 with drawing on.
        AlphaSetting complexAlhpaSetting;
        complexAlhpaSetting = new AlphaSetting();
        complexAlhpaSetting._isDraw = true;
        complexAlhpaSetting._alpha = 1;

        int length = alphaSettings.Length;
        for (int i = 0; i < length; ++i)
        {
            AlphaSetting alphaSetting = alphaSettings[i];

            if (complexAlhpaSetting._isDraw && !alphaSetting._isDraw)
            {
                complexAlhpaSetting._isDraw = false;
            }

            complexAlhpaSetting._alpha =
                complexAlhpaSetting._alpha > alphaSetting._alpha ? alphaSetting._alpha : complexAlhpaSetting._alpha;
        }

        return complexAlhpaSetting;
    }

    // コントローラーの持つイベントの設定

    // 爆弾を使ったとき
    private void UseBomb()
    {
        // Called through Controll.UseBombEffect and ignored until Initialize has run.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._shotStockDisplay != null)
        {
            this._shotStockDisplay.UseBomb();
        }
    }

    // 爆弾がストックされたとき
    private void BombStockEffect(bool isAddBomb)
    {
        // Same guard as UseBomb. The add-or-remove flag is passed through unchanged.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.NotifyBombStock(isAddBomb);
        }
    }

    // スコアアタック、ペナルティー
    private void Penalty(int beforeScore, int afterScore)
    {
        // Ignored before Initialize. Both scores go unchanged to the notify display.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.NotifyPenalty(beforeScore,afterScore);
        }
    }

    // ゲーム開始時
    private void StartNotify(Action endNotify, bool isShortVer)
    {
        // Ignored before Initialize, so the end callback is never passed on in that case.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.PlayReadyGo(endNotify,isShortVer);
        }
    }

    // ボスゲーム開始前の通知
    private void BossReadyNotify()
    {
        // Ignored before Initialize.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.PlayReady();
        }
    }
    // ボスゲーム開始前の通知
    private void BossGoNotify()
    {
        // Ignored before Initialize.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.PlayGo();
        }
    }

    // ゲーム終了時
    private void EndNotify(Action endCallBack, Controll.EndType endType)
    {
        if (!this._isInitialized)
        {
            return;
        }

        // The order here is fixed: the power meter is told the game ended, the end notification
        // starts with the callback, and only then does the power meter stop ticking.
        if (this._powerMaterDisplay != null)
        {
            this._powerMaterDisplay.NotifyEndGame();
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.PlayEndNotify(endCallBack,endType);
        }

        if (this._powerMaterDisplay != null)
        {
            this._powerMaterDisplay.IsStopTick = true;
        }
    }

    // ゲーム終了を強制で止めるとき
    private void HideEndNotify()
    {
        // Ignored before Initialize. It stops the running end notification.
        if (!this._isInitialized)
        {
            return;
        }

        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.StopEndNotify();
        }
    }

    // スコアアタック終了時
    private void StartScoreAttackResult(Action endNotify, Action justShotFireworksNotify, bool isTimeUp)
    {
        // No initialization guard. The result coroutine runs on this component and stops if this
        // object is destroyed.
        if (this._scoreDisplay != null && this._zankiDisplay != null && this._shotStockDisplay != null)
        {
            this.StartCoroutine(this._scoreDisplay.ScoreAttackResult(this._zankiDisplay, this._shotStockDisplay,this._hiScoreDisplay,endNotify, justShotFireworksNotify, isTimeUp));
        }
    }

    //　リトライを押したとき
    private void InGameRetry()
    {
        // No initialization guard, only a null check on the notify display.
        if (this._notifyDisplay != null)
        {
            this._notifyDisplay.NotifyInGameRetry();
        }
    }

    // ボスゲームリザルトを描画
    private void EndBossResult()
    {
        // The notify display and the zanki display are each notified independently, so a missing
        // one does not block the other.
        if(this._notifyDisplay != null)
        {
            this._notifyDisplay.NotifyEndBossResult();
        }

        if (this._zankiDisplay != null)
        {
            this._zankiDisplay.NotifyEndBossResult();
        }
    }

    // 花火を止めるとき
    private void StopFireworks()
    {
        // No-op when the score display is missing.
        if (this._scoreDisplay != null)
        {
            this._scoreDisplay.StopFireworks();
        }
    }

    // ボスゲーム結果の記録の上昇通知
    private void StartBossBattleRecordUpgradeEffect(Action endNotify)
    {
        if (this._scoreDisplay != null)
        {
            // The coroutine runs on this component and receives the hi-score display along with
            // the end callback.
            this.StartCoroutine(this._scoreDisplay.BossBattleRecordUpgradeEffect(this._hiScoreDisplay,endNotify));
        }
    }

    // 初期化済みか
    private bool GetIsInitialized()
    {
        // Exposed to Controll as its getIsInitialized delegate.
        return this._isInitialized;
    }

    // AssetBundle 読み込み判定
    private bool GetIsLoadedPrefabs()
    {
        // Exposed to Controll as its common-data check.
        return _isLoadedPrefabs;
    }
    // static メソッド

    //マップ画像を読み込む
    private static IEnumerator LoadMapSkinAsync(string skinName)
    {
        // 開放が済んでいない場合
        UnloadMapSkin();
        // Waits one frame at a time while a previous map definition is still unloading, then
        // builds a new one.
        while (_mapDefine != null && _mapDefine.IsUnloading)
        {
            yield return null;
        }

        // The bundle name is the map prefix constant followed by skinName. Only the
        // MapDependentSetting asset is requested.
        _mapDefine = new LoadAssetDefine(
            CallBackLoadedMapSkin, AssetBundleConstans.UIMapAssetBundleName + skinName,
            new string[] { "MapDependentSetting" });

        ResourcesManager.Instance.LoadAssetAsync(_mapDefine, false);
    }

    //キャラクター画像を読み込む
    private static IEnumerator LoadCharaSkinAsync(string skinName)
    {
        // 開放が済んでいない場合
        UnloadCharaSkin();
        // Same unload-and-wait step as the map skin, for the character definition.
        while (_charaDefine != null && _charaDefine.IsUnloading)
        {
            yield return null;
        }

        // The bundle name is the character prefix constant followed by skinName. The
        // CharaDependentSetting asset is requested.
        _charaDefine = new LoadAssetDefine(
            CallBackLoadedCharaSkin, AssetBundleConstans.UICharaAssetBundleName + skinName,
            new string[] { "CharaDependentSetting" });

        ResourcesManager.Instance.LoadAssetAsync(_charaDefine, false);
    }

    // マップ画像読み込み時、定義の読み込み後呼び出す
    private static void CallBackLoadedMapSkin(LoadAssetData def)
    {
        // The parameters are stored before the flag is raised, so Update never sees the flag set
        // while the parameters are still missing.
        _mapDependentSettingParam =
            def.GetAsset<MapDependentSettingParam>("MapDependentSetting");

        _isLoadedMapSkin = true;
    }

    // キャラ画像読み込み時、定義の読み込み後呼び出す
    private static void CallBackLoadedCharaSkin(LoadAssetData def)
    {
        // Same order as the map callback: store the asset first, then raise the flag.
        _charaDependentSettingParam =
            def.GetAsset<CharaDependentSettingParam>("CharaDependentSetting");

        _isLoadedCharaSkin = true;
    }

    // 餌を食べた時
    private void NotifyEatEsa(int score, Vector3 position, int count)
    {
        // No initialization guard, only a null check.
        if (this._notifyDisplay != null)
            this._notifyDisplay.NotifyEatEsa(score, position, count);
    }

    // パワーエサを食べた時
    private void NotifyEatPowerEsa(int score, Vector3 position, int count)
    {
        // No initialization guard, only a null check.
        if (this._notifyDisplay != null)
            this._notifyDisplay.NotifyEatPowerEsa(score, position, count);
    }

    // 敵を食べた時
    private void NotifyEatGhost(Controll.GhostEatType ghostEatType, int score, Vector3 position, int count)
    {
        // No initialization guard, only a null check.
        if (this._notifyDisplay != null)
            this._notifyDisplay.NotifyEatGhost(ghostEatType, score, position, count);
    }

    // フルーツを食べた時
    private void NotifyEatFruit(int score, Vector3 position)
    {
        // The fruit display needs only the position. The score goes to the notify display below.
        if (this._getFruitDisplay != null)
            this._getFruitDisplay.GetFruit(position);

        if (this._notifyDisplay != null)
            this._notifyDisplay.NotifyEatFruit(score, position);
    }

    // ボーナスアイテムを食べた時
    private void NotifyGetBonus(int score, Vector3 position)
    {
        // No initialization guard, only a null check.
        if (this._notifyDisplay != null)
            this._notifyDisplay.NotifyGetBonus(score, position);
    }

    // 1UP通知
    private void Notify1UP()
    {
        // No initialization guard, only a null check.
        if (this._notifyDisplay != null)
            this._notifyDisplay.Notify1UP();
    }

    // 残機のビューポイントを返す
    private Vector3 GetZankiPosition()
    {
        // Converts the zanki display's viewport point into world space using the CHARA camera, not
        // the cameras used by the canvases.
        if (this._zankiDisplay != null)
        {
            // 描画したいカメラ
            return SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA).ViewportToWorldPoint(
                this._zankiDisplay.GetLastPacViewport());
        }
        return Vector3.zero;
    }

    // メソッド

    // ゲームキャンバスを読み込む.
    private static IEnumerator LoadDisplayGameAsync()
    {
        // Clears the loaded flag and requests release of any finished canvas load before starting
        // a new one.
        UnloadDisplayGame();

        while (_displayGameDefine != null && _displayGameDefine.IsUnloading)
        {
            // 解放中
            yield return null;
        }

        // Requests the CanvasGame asset from the common UI bundle. Its callback instantiates the
        // canvas.
        _displayGameDefine = new LoadAssetDefine(
            CallBackLoadedDisplayGame,AssetBundleConstans.UICommonAssetBundleName,
            new string[] { "CanvasGame" });
        
        // The coroutine does not wait for the canvas load to finish, so the prefab settings load
        // below runs alongside it.
        ResourcesManager.Instance.LoadAssetAsync(_displayGameDefine, false);

        // Assetbundle の読み込み
        UnloadPrefabs();
        while (_prefabsDefine != null && _prefabsDefine.IsUnloading)
        {
            // 解放中
            yield return null;
        }

        // Requests the PrefabsSetting asset. Its callback raises _isLoadedPrefabs, which
        // GetIsLoadedDisplayGame also requires.
        _prefabsDefine = new LoadAssetDefine(
            CallBackLoadedPrefabs, AssetBundleConstans.UIPrefabAssetBundleName,
            new string[] { "PrefabsSetting" });

        ResourcesManager.Instance.LoadAssetAsync(_prefabsDefine, false); 
    }

    // ゲームキャンバスを読み込んだときに呼び出す
    private static void CallBackLoadedDisplayGame(LoadAssetData def)
    {
        // Instantiates the loaded prefab and keeps the first DisplayGame found on it or its
        // children as the static reference.
        _refDisplayGame =
                    GameObject.Instantiate(def.GetAsset<GameObject>("CanvasGame")).GetComponentInChildren<DisplayGame>();

        _isLoadedDispalyGame = true;
    }

    // ゲームキャンバスを解放する
    private static void UnloadDisplayGame()
    {
        // Cleared first, so Update and GetIsLoadedDisplayGame report not loaded at once.
        _isLoadedDispalyGame = false;

        if (_displayGameDefine != null &&
                _displayGameDefine.IsDone && !_displayGameDefine.IsUnloaded && !_displayGameDefine.IsUnloading)
        {
            // 読み込みが終わっているようなら開放要請
            ResourcesManager.Instance.UnloadAsset(_displayGameDefine);
        }
    }

    //　アセットバンドルを読み込む
    private static void CallBackLoadedPrefabs(LoadAssetData data)
    {
        // Stored before the flag is raised, so Update never pushes a null parameter while the flag
        // is set.
        _inGameUIPrefabsSettingParam =
            data.GetAsset<InGameUIPrefabsSettingParam>("PrefabsSetting");

        _isLoadedPrefabs = true;
    }

    // アセットバンドルの開放
    private static void UnloadPrefabs()
    {
        // Clearing the flag stops Update from calling SetPrefab from the next frame on.
        _isLoadedPrefabs = false;

        if (_prefabsDefine != null &&
                _prefabsDefine.IsDone && !_prefabsDefine.IsUnloaded && !_prefabsDefine.IsUnloading)
        {
            // 読み込みが終わっているようなら開放要請
            ResourcesManager.Instance.UnloadAsset(_prefabsDefine);
        }
    }

    // コントローラーの参照を返す
    public Controll _GetControllReference()
    {
        // Public path for getting the Controll. It builds the Controll with the same handler
        // bindings as Awake if none exists yet, for example after Release.
        if (this._controll == null)
        {
            this._controll = new Controll(new Action(this.UseBomb), new Action<bool>(this.BombStockEffect), new Action<int, int>(this.Penalty),
                                        new Action<Action, bool>(this.StartNotify), new Action(this.BossReadyNotify), new Action(this.BossGoNotify),
                                        new Action<Action, Controll.EndType>(this.EndNotify), new Action(this.HideEndNotify),
                                        new Action<Action, Action, bool>(this.StartScoreAttackResult), new Action(this.InGameRetry),
                                        new Action(this.EndBossResult), new Action(this.StopFireworks),
                                        new Action<Action>(this.StartBossBattleRecordUpgradeEffect),
                                        new Action<UIType>(this.Initialize), new Action(Pause), new Action(Resume),
                                        new Func<bool>(this.GetIsInitialized),
                                        new Func<bool>(this.GetIsLoadedPrefabs),
                                        new Action<int,Vector3,int>(this.NotifyEatEsa),
                                        new Action<int,Vector3,int>(this.NotifyEatPowerEsa),
                                        new Action<Controll.GhostEatType,int,Vector3,int>(this.NotifyEatGhost),
                                        new Action<int,Vector3>(this.NotifyEatFruit),
                                        new Action<int,Vector3>(this.NotifyGetBonus),
                                        new Action(this.Notify1UP),
                                        new Func<Vector3>(this.GetZankiPosition));
        }
        return this._controll;
    }


    // UIの識別用
    public enum UIType
    {
        /// <summary>
        /// Passed through Initialize to the score, hi-score, appear, fruit and progress displays.
        /// Other displays do not receive it.
        /// </summary>
        ScoreAttack,
        TimeAttack,
        TimeAttackByScore,
        Boss,
    }
}
