/*
 * Holds two static label-mapped input sets, one for system and UI labels and one for player
 * labels, and binds raw hardware masks to those labels per player slot. Constructing the singleton
 * creates the shared input singleton and then both sets, which MapKey fills: pad slots get one
 * layout and the keyboard slot its own. Update is meant to run once per fixed step: it advances
 * both sets by a constant frame time and, while the Framework exists, plays rumble. SetVibrate
 * picks rumble data through two settings tables; UpdateVibrate samples two curves against a timer
 * and sends the values to the controller manager.
 */
using UnityEngine;
using PCE2;
using HumanInput;

//  Pce2用ユーザーインプット定義
public class Pce2Input : Singleton<Pce2Input>
{
    //------------------------------
    //  定数
    //------------------------------

    /// <summary>
    /// 振動タイプ
    /// </summary>
    public enum VibrateType
    {
        /// <summary>
        /// Values index _vibrateTypeDataTbl in SetVibrate, so the enum order must match that
        /// table's rows; NONE is row 0.
        /// </summary>
        NONE = 0,
        BOMB_JUMP,    // ボムジャンプ
        DEAD,         // 死んだ時
        HIT_TO_TRAIN,   // 電車とぶつかった時
        BOSS_HITS_WALL, // ボスが壁にぶつかった時
        OPTION,       // オプション0-7で発動
        EAT_FRUIT,    // フルーツを食った
        MOVE_OTHER_MAP, // 他のマップに移る
        POWER_UP,     // パワーエサ
        EAT_GHOST,        // 敵食い
        SERIAL_EAT,       // 連続フルーツ食い
        PAC_1UP,          // 1UP取ったとき
        OCLOCK,           // タイマー発動演出
        MISSED,           // 移動できず
        GIMICK_JUMP,      // ギミックジャンプ
        BOMB_LANDING,       // ボムジャンプ着地
        GIMICK_LANDING,     // ギミックジャンプ着地
        MOVE_OTHER_MAP_END, // 他マップに飛んだ時
        MOVE_SAME_MAP_END,  // ワープ
        SERIAL_EAT_LANDING, // 連鎖食いの着地
        PAC_BREAK,          // パックン破壊
        /// <summary>
        /// New types belong at the end; inserting one earlier shifts every later value onto a
        /// different table row.
        /// </summary>
        GET_BOMB,           // ボムアイテム取得
    }

    public Pce2Input()
    {
        Singleton<GaUserInputStatic>.Create(); // 先に入力とキータイプを生成しておき
        // The properties are static but set by the instance constructor, so Update and MapKey need
        // the singleton constructed first, and a second construction replaces both sets with fresh
        // ones MapKey has not filled.
        SystemInput = new GaUserInput<SystemInputLabel>();
        PlayerInput = new GaUserInput<PlayerInputLabel>();
    }

    //------------------------------
    //  メンバ
    //------------------------------

    static bool _isInvincible = false;                  // 無敵チートのオンフラグ
    static bool _isShowDebugDisplay = false;
    /// <summary>
    /// Null means no rumble is playing; IsVibrateWorking and UpdateVibrate read it.
    /// </summary>
    static VibrateData _curVibrateData = null;					// 現在動作中のvibrateData
    /// <summary>
    /// UpdateVibrate advances this timer with a step of 1 per call and compares its time with
    /// _vibrateTime.
    /// </summary>
    static CountTimer _vibrateTimer = new CountTimer (false);	// 振動用のタイマー

    static public GaUserInput<SystemInputLabel> SystemInput { get; private set; }    // システム入力（UIグループ）
    static public GaUserInput<PlayerInputLabel> PlayerInput { get; private set; }    // プレイヤー入力

    //------------------------------
    //  プロパティ
    //------------------------------

    public static bool Invincible
    {
        // Either the debug setting or the private flag enables invincibility; clearing the flag
        // cannot turn off the debug setting.
        get { return DebugSetting.Get()._IsInvincible || _isInvincible; }
        private set { _isInvincible = value; }
    }

    //------------------------------
    //  メソッド
    //------------------------------

    ~Pce2Input()
    {
    }



    /// <summary>
    /// コントローラー設定パラメータを取得する
    /// </summary>
    /// <returns></returns>
    static private ControllerSettingParam GetControllerSettingParam()
    {
        // Fetched from the Framework singleton on every call rather than cached.
        return SingletonMonoBehaviour<Framework>.Instance.GetControllerSettingParam();
    }



    /// <summary>
    /// コントローラマネージャを取得する
    /// </summary>
    /// <returns></returns>
    static private ControllerManager GetControllerManager()
    {
        return SingletonMonoBehaviour<Framework>.Instance.GetControllerManager();
    }



    /// <summary>
    /// バイブレーション設定
    /// </summary>
    /// <param name="type"></param>
    static public void SetVibrate( VibrateType type )
    {
        // リプレイ中は振動しない
        if (Singleton<Property>.Instance.ReplayParam.IsReplayMode() == true)
        {
            // Replays get no new rumble; one already running is not stopped here.
            return;
        }

        var settingData = GetControllerSettingParam ();
        // Two lookups: the type picks a row of _vibrateTypeDataTbl, whose _id picks a row of
        // _vibrateDataTbl. Example: EAT_FRUIT is 6, so row 6 is read; if its _id is 3,
        // _vibrateDataTbl[3] becomes current. A type past the first table returns without touching
        // a rumble already playing.
        if (settingData._vibrateTypeDataTbl.Length <= (int)type)
        {
            return;
        }

        var typeData = settingData._vibrateTypeDataTbl [(int)type];
        // An _id of 0 means this type has no rumble, and it also stops any rumble in progress.
        if (typeData._id == 0) {	// 振動させないパラメータ
            StopVibrate ();
            return;
        }

        // An _id past the second table returns without stopping the current rumble.
        if (settingData._vibrateDataTbl.Length <= typeData._id)
        {
            return;
        }

        _curVibrateData = settingData._vibrateDataTbl [typeData._id];
        // Each accepted call replaces the current data and resets the timer, so a new rumble
        // overrides one already playing instead of queuing behind it.
        _vibrateTimer.Reset (true);
    }

    /// <summary>
    /// バイブレーションのストップ
    /// </summary>
    static public void StopVibrate()
    {
        _curVibrateData = null;
        // Clearing the data makes the next UpdateVibrate send zero to both motors.
        _vibrateTimer.Stop ();
    }

    /// <summary>
    /// バイブレーションを動作中かどうか
    /// </summary>
    static public bool IsVibrateWorking()
    {
        return _curVibrateData != null;
    }

    /// <summary>
    /// アクションセットの切り替え
    /// </summary>
    /// <param name="actionSet"></param>
    public void SetActionSet (ControllerManagerBase.ActionSetName actionSet )
    {
        // An instance method, unlike the rest; it forwards to the controller manager fetched from
        // the Framework.
        GetControllerManager().SetActionSet(actionSet);
    }

    /// <summary>
    /// FixedUpdate()から呼ばれる対応
    /// </summary>
    static public void Update()
    {
        // Both sets advance by the constant TimePerFrame rather than a measured delta, matching a
        // fixed-step caller.
        SystemInput.UpdateKeyData(PCE2.Define.GameConstants.TimePerFrame);
        PlayerInput.UpdateKeyData(PCE2.Define.GameConstants.TimePerFrame);

        // Rumble needs the Framework, since UpdateVibrate fetches the controller manager from it;
        // without one, input still updates.
        if (SingletonMonoBehaviour<Framework>.IsInstance() == true)
        {
            UpdateVibrate ();
        }
    }

    // バイブレーション更新処理
    private static void UpdateVibrate()
    {
        // Both start at zero so a value is sent on every call, including zero when nothing is
        // playing.
        float vib1 = 0.0f;
        float vib2 = 0.0f;

        if (_curVibrateData != null) {

            // Once elapsed time reaches the duration the rumble stops, and this call sends zeros.
            if (_vibrateTimer.GetTime () >= _curVibrateData._vibrateTime) {
                StopVibrate ();
            } else {

                // Normalized progress; e.g. time 15 with _vibrateTime 30 gives 0.5, at which both
                // curves are sampled.
                float rate = _vibrateTimer.GetTime () / _curVibrateData._vibrateTime;

                // Clamp01 keeps curve values outside 0 to 1 from reaching the motors.
                vib1 = UnityEngine.Mathf.Clamp01 (_curVibrateData._vibrateAnim1.Evaluate (rate));
                vib2 = UnityEngine.Mathf.Clamp01 (_curVibrateData._vibrateAnim2.Evaluate (rate));
            }
        }

        GetControllerManager().SetVibrate ( vib1, vib2 );

        // The timer advances after sending, so the value sent this call uses the time from before
        // this step.
        _vibrateTimer.Update (1);
    }

    /// <summary>
    /// 制御変数とキーのマッピング
    /// </summary>
    public static void   MapKey()
    {
        // Binds the player set with layout A, then the empty UI step, then the system set;
        // MapKey_PlayerInput_TypeB is the alternative layout for the player set.
        MapKey_PlayerInput_TypeA();
        MapKey_UiInput();
        MapKey_SystemInput();
    }

    public static void   MapKey_PlayerInput_TypeA()
    {
        // Cleared first so switching layouts replaces the previous bindings instead of adding to
        // them.
        PlayerInput.ClearFunctionMap();

        // Every slot below PLAYER_MAX gets pad bindings except the keyboard slot, which gets
        // keyboard masks.
        for (int i = 0; i < (int)GameSetting.PlayerId.PLAYER_MAX; ++i)
        {
            // プレイヤー
            if (i == (int)GameSetting.PlayerId.PLAYER_KEYBOARD)
            {
                MapKey_PlayerInput_Keyboard(i);
            }
            else
            {
                // ジャンプ
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_R_DOWN, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_R_LEFT, i);
                // Player directions use the L_*2 masks, while the system set uses L_UP to L_RIGHT
                // plus the analog stick axes.
                PlayerInput.MapDigitalKey(PlayerInputLabel.UP, (uint)GaDualShockBit.GA_DS_L_UP2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.DOWN, (uint)GaDualShockBit.GA_DS_L_DOWN2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.LEFT, (uint)GaDualShockBit.GA_DS_L_LEFT2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.RIGHT, (uint)GaDualShockBit.GA_DS_L_RIGHT2, i);
                // GA_DS_R1 is bound to both SHIFT and JUMP in this layout, so that one input
                // raises both labels.
                PlayerInput.MapDigitalKey(PlayerInputLabel.SHIFT, (uint)GaDualShockBit.GA_DS_R1, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_R_RIGHT, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_R1, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_R2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_R_UP, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_L1, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_L2, i);
            }
        }
    }
    /// <summary>
    /// Same structure as layout A with the JUMP and STOP groups swapped: R_LEFT, R_UP, L1 and L2
    /// give JUMP, and R_DOWN, R_RIGHT and R2 give STOP; it clears the player set first, so calling
    /// it replaces layout A.
    /// </summary>
    public static void   MapKey_PlayerInput_TypeB()
    {
        PlayerInput.ClearFunctionMap();

        for ( int i = 0; i < (int)GameSetting.PlayerId.PLAYER_MAX; ++i )
        {
            // プレイヤー
            if ( i == (int)GameSetting.PlayerId.PLAYER_KEYBOARD)
            {
                MapKey_PlayerInput_Keyboard(i);
            }
            else
            {
                // ジャンプ
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_R_LEFT, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_R_DOWN, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.UP, (uint)GaDualShockBit.GA_DS_L_UP2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.DOWN, (uint)GaDualShockBit.GA_DS_L_DOWN2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.LEFT, (uint)GaDualShockBit.GA_DS_L_LEFT2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.RIGHT, (uint)GaDualShockBit.GA_DS_L_RIGHT2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.SHIFT, (uint)GaDualShockBit.GA_DS_R1, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_R_UP, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_L1, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaDualShockBit.GA_DS_L2, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_R_RIGHT, i);
                // Here GA_DS_R1 is bound to both SHIFT and STOP.
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_R1, i);
                PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaDualShockBit.GA_DS_R2, i);
            }
        }
    }
    /// <summary>
    /// Keyboard masks use their own direction bits (GA_KB_L_UP2 to GA_KB_L_RIGHT2) and are identical
    /// under both player layouts.
    /// </summary>
    static void MapKey_PlayerInput_Keyboard( int i )
    {
        // SPACE or ENTER gives JUMP and ALT or CTRL gives STOP; there is no SHIFT binding for the
        // keyboard slot.
        PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaKeyboardBit.GA_KB_SPACE, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaKeyboardBit.GA_KB_ENTER, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaKeyboardBit.GA_KB_ALT, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaKeyboardBit.GA_KB_CTRL, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.UP, (uint)GaKeyboardBit.GA_KB_L_UP2, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.DOWN, (uint)GaKeyboardBit.GA_KB_L_DOWN2, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.LEFT, (uint)GaKeyboardBit.GA_KB_L_LEFT2, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.RIGHT, (uint)GaKeyboardBit.GA_KB_L_RIGHT2, i);
    }
    /// <summary>
    /// Binds JUMP, STOP and four digital left directions for one slot, with no SHIFT; it clears
    /// nothing, so it adds to whatever the slot already has.
    /// </summary>
    static void MapKey_PlayerInput_SteamController(int i)
    {
        PlayerInput.MapDigitalKey(PlayerInputLabel.JUMP, (uint)GaSteamControllerBit.GA_SC_R_BTN1, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.STOP, (uint)GaSteamControllerBit.GA_SC_R_BTN4, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.UP, (uint)GaSteamControllerBit.GA_SC_L_UP, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.DOWN, (uint)GaSteamControllerBit.GA_SC_L_DOWN, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.LEFT, (uint)GaSteamControllerBit.GA_SC_L_LEFT, i);
        PlayerInput.MapDigitalKey(PlayerInputLabel.RIGHT, (uint)GaSteamControllerBit.GA_SC_L_RIGHT, i);
    }

    /// <summary>
    /// No bindings; the system set mapped next is the one marked as the UI group.
    /// </summary>
    static void MapKey_UiInput()
    {
    }

    static void MapKey_SystemInput()
    {
        // Cleared here for the same reason as the player set.
        SystemInput.ClearFunctionMap();

        for (int i = 0; i < (int)GameSetting.PlayerId.PLAYER_MAX; ++i)
        {
            // プレイヤー
            if ( i == (int)GameSetting.PlayerId.PLAYER_KEYBOARD)
            {
                MapKey_SystemInput_Keyboard(i);
            }
            else
            {
                // OK and CANCEL masks pass through GetKeyOK and GetKeyCANCEL before mapping,
                // unlike every other pad binding here; the keyboard map binds ENTER and BS
                // directly.
                SystemInput.MapDigitalKey(SystemInputLabel.OK, GaUserInput<SystemInputLabel>.GetKeyOK((uint)GaDualShockBit.GA_DS_R_DOWN), i);
                SystemInput.MapDigitalKey(SystemInputLabel.CANCEL, GaUserInput<SystemInputLabel>.GetKeyCANCEL((uint)GaDualShockBit.GA_DS_R_RIGHT), i);
                SystemInput.MapDigitalKey(SystemInputLabel.RU, (uint)GaDualShockBit.GA_DS_R_UP, i);
                SystemInput.MapDigitalKey(SystemInputLabel.RL, (uint)GaDualShockBit.GA_DS_R_LEFT, i);
                SystemInput.MapDigitalKey(SystemInputLabel.PAUSE, (uint)GaDualShockBit.GA_DS_START, i);
                SystemInput.MapDigitalKey(SystemInputLabel.SELECT, (uint)GaDualShockBit.GA_DS_SELECT, i);
                // UP to RIGHT take both these digital masks and the left-stick axes mapped below,
                // so either source raises the label.
                SystemInput.MapDigitalKey(SystemInputLabel.UP, (uint)GaDualShockBit.GA_DS_L_UP, i);
                SystemInput.MapDigitalKey(SystemInputLabel.DOWN, (uint)GaDualShockBit.GA_DS_L_DOWN, i);
                SystemInput.MapDigitalKey(SystemInputLabel.LEFT, (uint)GaDualShockBit.GA_DS_L_LEFT, i);
                SystemInput.MapDigitalKey(SystemInputLabel.RIGHT, (uint)GaDualShockBit.GA_DS_L_RIGHT, i);
                SystemInput.MapDigitalKey(SystemInputLabel.L1, (uint)GaDualShockBit.GA_DS_L1, i);
                SystemInput.MapDigitalKey(SystemInputLabel.R1, (uint)GaDualShockBit.GA_DS_R1, i);
                SystemInput.MapDigitalKey(SystemInputLabel.L2, (uint)GaDualShockBit.GA_DS_L2, i);
                SystemInput.MapDigitalKey(SystemInputLabel.R2, (uint)GaDualShockBit.GA_DS_R2, i);
                SystemInput.MapDigitalKey(SystemInputLabel.L3, (uint)GaDualShockBit.GA_DS_L3, i);
                SystemInput.MapDigitalKey(SystemInputLabel.R3, (uint)GaDualShockBit.GA_DS_R3, i);
                // One analog mask feeds two opposite labels, each enabled for one sign only, so a
                // single axis splits into two directions. The same pattern repeats for
                // GA_DS_LS_MX, GA_DS_RS_MY and GA_DS_RS_MX.
                SystemInput.MapAnalogKey(SystemInputLabel.UP, (uint)GaDualShockBit.GA_DS_LS_MY, i);
                SystemInput.EnableAnalogPositive(SystemInputLabel.UP, i);
                SystemInput.MapAnalogKey(SystemInputLabel.DOWN, (uint)GaDualShockBit.GA_DS_LS_MY, i);
                SystemInput.EnableAnalogNegative(SystemInputLabel.DOWN, i);
                SystemInput.MapAnalogKey(SystemInputLabel.LEFT, (uint)GaDualShockBit.GA_DS_LS_MX, i);
                SystemInput.EnableAnalogNegative(SystemInputLabel.LEFT, i);
                SystemInput.MapAnalogKey(SystemInputLabel.RIGHT, (uint)GaDualShockBit.GA_DS_LS_MX, i);
                SystemInput.EnableAnalogPositive(SystemInputLabel.RIGHT, i);
                SystemInput.MapAnalogKey(SystemInputLabel.RSU, (uint)GaDualShockBit.GA_DS_RS_MY, i);
                SystemInput.EnableAnalogPositive(SystemInputLabel.RSU, i);
                SystemInput.MapAnalogKey(SystemInputLabel.RSD, (uint)GaDualShockBit.GA_DS_RS_MY, i);
                SystemInput.EnableAnalogNegative(SystemInputLabel.RSD, i);
                SystemInput.MapAnalogKey(SystemInputLabel.RSL, (uint)GaDualShockBit.GA_DS_RS_MX, i);
                SystemInput.EnableAnalogNegative(SystemInputLabel.RSL, i);
                SystemInput.MapAnalogKey(SystemInputLabel.RSR, (uint)GaDualShockBit.GA_DS_RS_MX, i);
                SystemInput.EnableAnalogPositive(SystemInputLabel.RSR, i);
                // R1 raises SHIFT here as well as R1 above, so the same button feeds two system
                // labels.
                SystemInput.MapDigitalKey(SystemInputLabel.SHIFT, (uint)GaDualShockBit.GA_DS_R1, i);
            }
        }

        // Repeat timings are set once after all slots and take no slot argument, so they apply to
        // the system set as a whole; the player set gets none here.
        SystemInput.SetRepeatStartSec(0.25f);
        SystemInput.SetRepeatIntervalSec(0.125f);
    }
    /// <summary>
    /// Keyboard system bindings: the L_*2 masks drive the digital directions, while L_UP to L_RIGHT
    /// drive the right-stick labels as analog inputs; L_LEFT and L_RIGHT also give L1 and R1. There
    /// is no SELECT, L2, R2, L3 or R3 binding.
    /// </summary>
    static void MapKey_SystemInput_Keyboard( int i )
    {
        SystemInput.MapDigitalKey(SystemInputLabel.OK, (uint)GaKeyboardBit.GA_KB_ENTER, i);
        SystemInput.MapDigitalKey(SystemInputLabel.CANCEL, (uint)GaKeyboardBit.GA_KB_BS, i);
        SystemInput.MapDigitalKey(SystemInputLabel.RU, (uint)GaKeyboardBit.GA_KB_R_UP, i);
        SystemInput.MapDigitalKey(SystemInputLabel.RL, (uint)GaKeyboardBit.GA_KB_R_LEFT, i);
        SystemInput.MapDigitalKey(SystemInputLabel.PAUSE, (uint)GaKeyboardBit.GA_KB_ESC, i);
        SystemInput.MapDigitalKey(SystemInputLabel.UP, (uint)GaKeyboardBit.GA_KB_L_UP2, i);
        SystemInput.MapDigitalKey(SystemInputLabel.DOWN, (uint)GaKeyboardBit.GA_KB_L_DOWN2, i);
        SystemInput.MapDigitalKey(SystemInputLabel.LEFT, (uint)GaKeyboardBit.GA_KB_L_LEFT2, i);
        SystemInput.MapDigitalKey(SystemInputLabel.RIGHT, (uint)GaKeyboardBit.GA_KB_L_RIGHT2, i);
        SystemInput.MapDigitalKey(SystemInputLabel.R1, (uint)GaKeyboardBit.GA_KB_L_RIGHT, i);
        SystemInput.MapDigitalKey(SystemInputLabel.L1, (uint)GaKeyboardBit.GA_KB_L_LEFT, i);
        // Same one-sign split as the pad's stick axes, here applied to keyboard masks.
        SystemInput.MapAnalogKey(SystemInputLabel.RSU, (uint)GaKeyboardBit.GA_KB_L_UP, i);
        SystemInput.EnableAnalogPositive(SystemInputLabel.RSU, i);
        SystemInput.MapAnalogKey(SystemInputLabel.RSD, (uint)GaKeyboardBit.GA_KB_L_DOWN, i);
        SystemInput.EnableAnalogNegative(SystemInputLabel.RSD, i);
        SystemInput.MapAnalogKey(SystemInputLabel.RSL, (uint)GaKeyboardBit.GA_KB_L_LEFT, i);
        SystemInput.EnableAnalogNegative(SystemInputLabel.RSL, i);
        SystemInput.MapAnalogKey(SystemInputLabel.RSR, (uint)GaKeyboardBit.GA_KB_L_RIGHT, i);
        SystemInput.EnableAnalogPositive(SystemInputLabel.RSR, i);
        SystemInput.MapDigitalKey(SystemInputLabel.SHIFT, (uint)GaKeyboardBit.GA_KB_SHIFT, i);
    }
    /// <summary>
    /// Maps OK, CANCEL, RU, RL, PAUSE, SELECT and the four digital directions from right-side
    /// buttons and the left pad, with no shoulder, stick or SHIFT labels.
    /// </summary>
    static void MapKey_SystemInput_SteamController(int i)
    {
        SystemInput.MapDigitalKey(SystemInputLabel.OK, (uint)GaSteamControllerBit.GA_SC_R_BTN3, i);
        SystemInput.MapDigitalKey(SystemInputLabel.CANCEL, (uint)GaSteamControllerBit.GA_SC_R_BTN2, i);
        SystemInput.MapDigitalKey(SystemInputLabel.RU, (uint)GaSteamControllerBit.GA_SC_R_BTN1, i);
        SystemInput.MapDigitalKey(SystemInputLabel.RL, (uint)GaSteamControllerBit.GA_SC_R_BTN4, i);
        SystemInput.MapDigitalKey(SystemInputLabel.PAUSE, (uint)GaSteamControllerBit.GA_SC_R_BTN5, i);
        SystemInput.MapDigitalKey(SystemInputLabel.SELECT, (uint)GaSteamControllerBit.GA_SC_R_BTN6, i);
        SystemInput.MapDigitalKey(SystemInputLabel.UP, (uint)GaSteamControllerBit.GA_SC_L_UP, i);
        SystemInput.MapDigitalKey(SystemInputLabel.DOWN, (uint)GaSteamControllerBit.GA_SC_L_DOWN, i);
        SystemInput.MapDigitalKey(SystemInputLabel.LEFT, (uint)GaSteamControllerBit.GA_SC_L_LEFT, i);
        SystemInput.MapDigitalKey(SystemInputLabel.RIGHT, (uint)GaSteamControllerBit.GA_SC_L_RIGHT, i);
    }

    //------------------------------
    //  デバッグキーコマンド
    //------------------------------

    /// <summary>
    /// デバッグ用キー入力
    /// </summary>
    public static void UpdateDebugCommand()
    {
    }

    // デバッグ：プレイヤー無敵の切り替え
    public static bool DebugToggleInvincible()
    {
        // Every debug command below declares a false result and returns it unchanged, so callers
        // always see false and no state changes.
        bool	is_exec = false;
        return	is_exec;
    }

    // デバッグ：逆転フルーツを取得
    public static bool DebugExecReverse()
    {
        bool	is_exec = false;
        return is_exec;
    }

    // デバッグ：マップの強制移動 -> 次のマップへ
    public static bool DebugMoveMapForward()
    {
        bool	is_exec = false;
        return	is_exec;
    }

    // デバッグ：マップの強制移動 -> 前のマップへ
    public static bool DebugMoveMapPrev()
    {
        bool	is_exec = false;
        return	is_exec;
    }

    // デバッグ：ゲームのリセット
    public static bool DebugResetGame()
    {
        bool	is_exec = false;
        return	is_exec;
    }

    // デバッグ：プレイモニター
    public static bool DebugTogglePlayMonitor(bool isDisplayForce = false)
    {
        bool	is_exec = false;
        return	is_exec;
    }

    // デバッグ：ゴーストの手下を追加
    public static bool DebugAddGhostMinions()
    {
        bool is_exec = false;
        return is_exec;
    }

    // デバッグ：ゴーストのリセット
    public static bool DebugResetGhost()
    {
        // Same stub with a differently named local.
        bool ret = false;
        return ret;
    }

    // デバッグ：電車の追加
    public static bool DebugAddTrain()
    {
        bool is_exec = false;
        return is_exec;
    }

    // デバッグ：電車のリセット
    public static bool DebugResetTrain()
    {
        bool is_exec = false;
        return is_exec;
    }

    // デバッグ：1コマ送り
    public static bool DebugFrameAdvance()
    {
        bool is_exec = false;
        return is_exec;
    }

    // デバッグ：カメラ設定のリセット
    public static bool DebugCameraSelect ()
    {
        // Returns false like the others; nothing is selected.
        bool is_exec = false;
        return is_exec;
    }
}
