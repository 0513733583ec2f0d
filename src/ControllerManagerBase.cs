/*
 * Abstract base for platform controller managers. It tracks which of the six GaVController slots
 * is the active controller, sends vibration and light-bar requests to that slot only, and hands
 * out the player and system input objects held by Pce2Input. Which slot may vibrate depends on two
 * values together, _activeContollerIndex and _isEnableVibration. SetActiveControllerIndex and
 * SetEnableVibration each rewrite every slot's vibration flag from that pair. Subclasses must
 * supply Update and may override the empty virtual hooks for action sets, initialisation,
 * active-controller detection and controller ids.
 */
using System;
using UnityEngine;

/// <summary>
/// コントローラー管理クラス.
/// </summary>
public abstract class ControllerManagerBase
{
    /// <summary>
    /// Both values index the GaUserInputStatic controller slots, which run from 0 to
    /// GAUI_CONTROLLER_MAX - 1 (0 to 5), so the keyboard and the Steam controller take the two
    /// highest slots.
    /// </summary>
    public const int KEYBOARD_INDEX = 4;
    public const int STEAM_CONTROLLER_INDEX = 5;

    /// <summary>
    /// Actionの名称
    /// </summary>
    public enum ActionSetName
    {
        /// <summary>
        /// The base SetActionSet ignores this value; only an overriding subclass acts on it.
        /// </summary>
        MenuControls,
        InGameControls,
    }

    /// <summary>
    /// コントローラへボタンなどが最後に行われた入力タイプ
    /// </summary>
    protected enum InputType
    {
        /// <summary>
        /// 入力なし
        /// </summary>
        None,
        /// <summary>
        /// 左スティック移動
        /// </summary>
        LeftStick,
        /// <summary>
        /// 十字キー
        /// </summary>
        CrossButton,
        /// <summary>
        /// 右スティック移動
        /// </summary>
        RightStick,
    }

    /// <summary>
    /// 最後に行われた入力タイプ
    /// </summary>
    protected InputType _lastInputType;

    /// <summary>
    /// 更新処理
    /// </summary>
    public abstract void Update();

    /// <summary>
    /// 使用可能なボタン配列
    /// </summary>
    protected readonly string[,] _buttonNameTbl =
    {
        {
            "Button0_0",  "Button0_1",  "Button0_2",  "Button0_3",
            "Button0_4",  "Button0_5",  "Button0_6",  "Button0_7",
            "Button0_8",  "Button0_9",  "Button0_10", "Button0_11",
            "Button0_12", "Button0_13", "Button0_14", "Button0_15",
        },
        {
            "Button1_0",  "Button1_1",  "Button1_2",  "Button1_3",
            "Button1_4",  "Button1_5",  "Button1_6",  "Button1_7",
            "Button1_8",  "Button1_9",  "Button1_10", "Button1_11",
            "Button1_12", "Button1_13", "Button1_14", "Button1_15",
        },
        {
            "Button2_0",  "Button2_1",  "Button2_2",  "Button2_3",
            "Button2_4",  "Button2_5",  "Button2_6",  "Button2_7",
            "Button2_8",  "Button2_9",  "Button2_10", "Button2_11",
            "Button2_12", "Button2_13", "Button2_14", "Button2_15",
        },
        {
            "Button3_0",  "Button3_1",  "Button3_2",  "Button3_3",
            "Button3_4",  "Button3_5",  "Button3_6",  "Button3_7",
            "Button3_8",  "Button3_9",  "Button3_10", "Button3_11",
            "Button3_12", "Button3_13", "Button3_14", "Button3_15",
        },
        {
            "Button4_0",  "Button4_1",  "Button4_2",  "Button4_3",
            "Button4_4",  "Button4_5",  "Button4_6",  "Button4_7",
            "Button4_8",  "Button4_9",  "Button4_10", "Button4_11",
            "Button4_12", "Button4_13", "Button4_14", "Button4_15",
        },
        {
            "Button5_0",  "Button5_1",  "Button5_2",  "Button5_3",
            "Button5_4",  "Button5_5",  "Button5_6",  "Button5_7",
            "Button5_8",  "Button5_9",  "Button5_10", "Button5_11",
            "Button5_12", "Button5_13", "Button5_14", "Button5_15",
        }
    };

    /// <summary>
    /// 使用可能な軸配列
    /// </summary>
    protected readonly string[,] _axisNameTbl =
    {
        {
            "axis0_0", "axis0_1", "axis0_2", "axis0_3",
            "axis0_4", "axis0_5", "axis0_6", "axis0_7",
        },
        {
            "axis1_0", "axis1_1", "axis1_2", "axis1_3",
            "axis1_4", "axis1_5", "axis1_6", "axis1_7",
        },
        {
            "axis2_0", "axis2_1", "axis2_2", "axis2_3",
            "axis2_4", "axis2_5", "axis2_6", "axis2_7",
        },
        {
            "axis3_0", "axis3_1", "axis3_2", "axis3_3",
            "axis3_4", "axis3_5", "axis3_6", "axis3_7",
        },
        {
            "axis4_0", "axis4_1", "axis4_2", "axis4_3",
            "axis4_4", "axis4_5", "axis4_6", "axis4_7",
        },
        {
            "axis5_0", "axis5_1", "axis5_2", "axis5_3",
            "axis5_4", "axis5_5", "axis5_6", "axis5_7",
        }
    };

    /// <summary>
    /// アクティブのコントローラーインデックス
    /// </summary>
    private int _activeContollerIndex = -1;

    /// <summary>
    /// コントローラーが有効かどうか
    /// </summary>
    private bool _isActiveControllerEnable = true;

    /// <summary>
    /// バイブレーション有効化
    /// </summary>
    private bool _isEnableVibration = true;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ControllerManagerBase()
    {
        // インプットクラスの生成
        Pce2Input.Create();
        // バイブレーション初期化
        SetEnableVibration(true);
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~ControllerManagerBase()
    {
    }

    /// <summary>
    /// インプットのラベル
    /// </summary>
    /// <returns></returns>
    public GaUserInput<HumanInput.PlayerInputLabel> GetPlayerInput()
    {
        // Returns the player input object that Pce2Input exposes, without wrapping it; the
        // constructor calls Pce2Input.Create before any instance method can run.
        return Pce2Input.PlayerInput;
    }

    /// <summary>
    /// インプットのラベル
    /// </summary>
    /// <returns></returns>
    public GaUserInput<HumanInput.SystemInputLabel> GetSystemInput()
    {
        return Pce2Input.SystemInput;
    }

    /// <summary>
    /// アクティブのコントローラーインデックスを取得する.
    /// </summary>
    /// <returns>コントローラーインデックス</returns>
    public int GetActiveControllerIndex()
    {
        // Returns -1 until an index is set; in that state SetVibrate, StopVibrate and
        // SetLightBarType all return early.
        return _activeContollerIndex;
    }

    /// <summary>
    /// アクティブのコントローラー判定をするかどうか
    /// </summary>
    /// <param name="isSet">判定するかどうか</param>
    public virtual void SetActiveController(bool isSet)
    {
    }
    
    /// <summary>
    /// 使用可能コントローラインデックスを設定する.
    /// </summary>
    /// <param name="index">使用可能なコントローラインデックス</param>
    public virtual void SetActiveControllerIndex(int index)
    {
        // The index is stored before the loop so the comparison below uses the new value; with -1
        // no slot matches and every slot is switched off. When vibration is disabled the loop is
        // skipped and every slot stays off, as SetEnableVibration(false) left them, until
        // SetEnableVibration(true) reapplies the stored index.
        _activeContollerIndex = index;

        // バイブレーションを有効にしたら
        if(_isEnableVibration == true)
        {
            // 使用可能コントローラ以外のバイブレーションを無効にする
            for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; i++)
            {
                GaVController controller = GaUserInputStatic.GetController(i);
                // Every slot is rewritten, not only the old and new active ones. For example,
                // moving from slot 0 to slot 2 sets slot 2 to true and slots 0, 1, 3, 4 and 5 to
                // false. GaVController.SetUseVibration also stops any running vibration on a slot
                // whose flag changes.
                controller.SetUseVibration((_activeContollerIndex == i) ? (true) : (false));
            }
        }
    }

    /// <summary>
    /// コントローラーのIDを取得
    /// </summary>
    /// <returns></returns>
    public virtual UInt64 GetControllerId()
    {
        // The base returns 0; a subclass that can identify its device overrides this.
        return 0;
    }

    /// <summary>
    /// アクティブのコントローラーが有効かどうかを取得する
    /// </summary>
    /// <returns>判定しているかどうか</returns>
    public bool IsEnableActiveController()
    {
        // This flag gates only SetVibrate, StopVibrate and SetLightBarType; input reading does not
        // consult it.
        return _isActiveControllerEnable;
    }

    /// <summary>
    /// アクティブのコントローラーが有効かどうかを設定する
    /// </summary>
    /// <param name="isEnable">判定するかどうか</param>
    public void SetActiveControllerEnable(bool isEnable)
    {
        _isActiveControllerEnable = isEnable;
    }

    /// <summary>
    /// バイブ有効化
    /// </summary>
    /// <param name="m0p"></param>
    /// <param name="m1p"></param>
    public void SetVibrate(float m0p, float m1p)
    {
        // A disabled flag or an unset index (-1) drops the request without any effect.
        if (_isActiveControllerEnable == false || _activeContollerIndex == -1)
        {
            // コントローラーが使用不可の場合は処理を飛ばす
            return;
        }

        GaVController controller = GaUserInputStatic.GetController(_activeContollerIndex);
        // The powers are stored only if this slot's vibration flag is on; otherwise
        // GaVController.SetVibrationParam stops the slot, so the motors stay at 0 while vibration
        // is disabled.
        controller.SetVibrationParam(m0p, m1p);
    }

    /// <summary>
    /// バイブ停止
    /// </summary>
    public void StopVibrate()
    {
        if (_isActiveControllerEnable == false || _activeContollerIndex == -1)
        {
            // コントローラーが使用不可の場合は処理を飛ばす
            return;
        }

        GaVController controller = GaUserInputStatic.GetController(_activeContollerIndex);
        // Zeroes both motor powers on the active slot and marks it as having no pending vibration.
        controller.StopVibration();
    }

    /// <summary>
    /// バイブレーションを行うか設定する.
    /// </summary>
    /// <param name="isEnable">バイブレーションを行うか</param>
    public void SetEnableVibration(bool isEnable)
    {
        // The flag is stored first so that later SetActiveControllerIndex calls know whether to
        // turn the active slot back on.
        _isEnableVibration = isEnable;
        // The constructor calls this while the index is still -1, so even the true branch turns
        // every slot off until an active index is set.
        if (isEnable == false)
        {
            // 全コントローラのバイブレーションを無効にする
            for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; i++)
            {
                GaVController controller = GaUserInputStatic.GetController(i);
                controller.SetUseVibration(false);
            }
        }
        else
        {
            // 使用可能コントローラ以外のバイブレーションを無効にする
            for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; i++)
            {
                GaVController controller = GaUserInputStatic.GetController(i);
                // Same rule as SetActiveControllerIndex: only the slot equal to the active index
                // may vibrate.
                controller.SetUseVibration((_activeContollerIndex == i) ? (true) : (false));
            }
        }
    }

    /// <summary>
    /// DualShock4のLightBarを設定する
    /// </summary>
    /// <param name="type">設定するID</param>
    public void SetLightBarType(GaVController.LightBarType type)
    {
        if (_isActiveControllerEnable == false || _activeContollerIndex == -1)
        {
            // コントローラーが使用不可の場合は処理を飛ばす
            return;
        }

        GaVController controller = GaUserInputStatic.GetController(_activeContollerIndex);
        // Only the stored type on the slot changes here; GaVController keeps it for later reading
        // through GetLightBarType.
        controller.SetLightBarType(type);
    }

    /// <summary>
    /// 入力状態を設定する
    /// </summary>
    /// <param name="actionSet">状態</param>
    public virtual void SetActionSet(ActionSetName actionSet)
    {
    }

    /// <summary>
    /// 初期化する
    /// </summary>
    public virtual void Init()
    {
    }
}
