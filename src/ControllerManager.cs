using UnityEngine;
using HumanInput;
using XInputDotNetPure;

// コントローラー管理クラス(Input Manager 版): slots 0-3 are joysticks 1-4, KEYBOARD_INDEX the keyboard.
public class ControllerManager : ControllerManagerBase
{
    // One axis: the bits set past ±AXIS_DIGITAL_THRESHOLD, and the bits whose analog value is the axis value.
    private struct AxisBits
    {
        public uint _negative;
        public uint _positive;
        public uint _analog;

        public AxisBits(GaDualShockBit negative, GaDualShockBit positive, GaDualShockBit analog)
        {
            _negative = (uint)negative;
            _positive = (uint)positive;
            _analog = (uint)analog;
        }

        public AxisBits(GaKeyboardBit negative, GaKeyboardBit positive, bool isAnalog)
        {
            _negative = (uint)negative;
            _positive = (uint)positive;
            _analog = isAnalog ? (_negative | _positive) : 0u;
        }
    }

    private const float AXIS_DIGITAL_THRESHOLD = 0.5f;

    // Button{slot}_n of a pad (A, B, X, Y, LB, RB, Back, Start, LS, RS).
    private static readonly uint[] _padButtonBitTbl =
    {
        (uint)GaDualShockBit.GA_DS_R_DOWN,  (uint)GaDualShockBit.GA_DS_R_RIGHT,
        (uint)GaDualShockBit.GA_DS_R_LEFT,  (uint)GaDualShockBit.GA_DS_R_UP,
        (uint)GaDualShockBit.GA_DS_L1,      (uint)GaDualShockBit.GA_DS_R1,
        (uint)GaDualShockBit.GA_DS_SELECT,  (uint)GaDualShockBit.GA_DS_START,
        (uint)GaDualShockBit.GA_DS_L3,      (uint)GaDualShockBit.GA_DS_R3,
    };

    // axis{slot}_n of a pad: left stick X/Y, right stick X/Y, cross key X/Y, L2, R2 (up and right positive).
    private static readonly AxisBits[] _padAxisBitTbl =
    {
        new AxisBits(GaDualShockBit.GA_DS_L_LEFT2, GaDualShockBit.GA_DS_L_RIGHT2, GaDualShockBit.GA_DS_LS_MX),
        new AxisBits(GaDualShockBit.GA_DS_L_DOWN2, GaDualShockBit.GA_DS_L_UP2, GaDualShockBit.GA_DS_LS_MY),
        new AxisBits(0, 0, GaDualShockBit.GA_DS_RS_MX),
        new AxisBits(0, 0, GaDualShockBit.GA_DS_RS_MY),
        new AxisBits(GaDualShockBit.GA_DS_L_LEFT, GaDualShockBit.GA_DS_L_RIGHT, 0),
        new AxisBits(GaDualShockBit.GA_DS_L_DOWN, GaDualShockBit.GA_DS_L_UP, 0),
        new AxisBits(0, GaDualShockBit.GA_DS_L2, 0),
        new AxisBits(0, GaDualShockBit.GA_DS_R2, 0),
    };

    // Button{KEYBOARD_INDEX}_n: keyboard bit n (GaKeyboardPos).
    private static readonly uint[] _keyboardButtonBitTbl =
    {
        0u, 0u, 0u, 0u,
        (uint)GaKeyboardBit.GA_KB_ENTER,  (uint)GaKeyboardBit.GA_KB_SPACE,
        (uint)GaKeyboardBit.GA_KB_ALT,    (uint)GaKeyboardBit.GA_KB_CTRL,
        (uint)GaKeyboardBit.GA_KB_BS,     (uint)GaKeyboardBit.GA_KB_ESC,
        (uint)GaKeyboardBit.GA_KB_SHIFT,  (uint)GaKeyboardBit.GA_KB_R_UP,
        (uint)GaKeyboardBit.GA_KB_R_LEFT,
    };

    // axis{KEYBOARD_INDEX}_n: the L pair X/Y (also analog, for the right-stick labels), then the L2 pair X/Y.
    private static readonly AxisBits[] _keyboardAxisBitTbl =
    {
        new AxisBits(GaKeyboardBit.GA_KB_L_LEFT, GaKeyboardBit.GA_KB_L_RIGHT, true),
        new AxisBits(GaKeyboardBit.GA_KB_L_DOWN, GaKeyboardBit.GA_KB_L_UP, true),
        new AxisBits(GaKeyboardBit.GA_KB_L_LEFT2, GaKeyboardBit.GA_KB_L_RIGHT2, false),
        new AxisBits(GaKeyboardBit.GA_KB_L_DOWN2, GaKeyboardBit.GA_KB_L_UP2, false),
    };

    // アクティブのコントローラー判定をするか
    private bool _isActiveCheck = false;

    // 最後に入力のあったコントローラーインデックス(-1 = なし)
    private int _lastInputIndex = -1;

    public ControllerManager()
    {
        Init();
        Pce2Input.MapKey();
    }

    // 初期化する
    public override void Init()
    {
        for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; i++)
        {
            GaUserInputStatic.GetController(i).Init();
        }
        GaUserInputStatic.GetController(KEYBOARD_INDEX).SetCategory(GaVController.Category.CATEGORY_KEYBOARD);
    }

    // 更新処理
    public override void Update()
    {
        string[] joysticks = Input.GetJoystickNames();
        for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; i++)
        {
            GaVController controller = GaUserInputStatic.GetController(i);
            controller.Clear();

            bool exist = (i == KEYBOARD_INDEX) ||
                         (i < KEYBOARD_INDEX && i < joysticks.Length && !string.IsNullOrEmpty(joysticks[i]));
            controller.SetExistController(exist);
            if (!exist)
            {
                continue;
            }

            if (i == KEYBOARD_INDEX)
            {
                ReadSlot(i, controller, _keyboardButtonBitTbl, _keyboardAxisBitTbl);
            }
            else
            {
                ReadSlot(i, controller, _padButtonBitTbl, _padAxisBitTbl);
            }

            if (controller.GetDigital() != 0)
            {
                _lastInputIndex = i;
            }
        }

        int active = GetActiveControllerIndex();
        if (_isActiveCheck && active >= 0)
        {
            // A lost controller is reported through IsEnableActiveController; only the active one drives the game.
            if (!GaUserInputStatic.GetController(active).IsExistController())
            {
                SetActiveControllerEnable(false);
            }
            for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; i++)
            {
                if (i != active)
                {
                    GaUserInputStatic.GetController(i).Clear();
                }
            }
        }

        Pce2Input.Update();

        // Each pad's motor values go to its XInput pad; a pad without vibration gets 0, 0, which stops it.
        for (int i = 0; i < KEYBOARD_INDEX; i++)
        {
            float m0p, m1p;
            GaUserInputStatic.GetController(i).GetVibrationParam(out m0p, out m1p);
            GamePad.SetVibration((PlayerIndex)i, m0p, m1p);
        }
    }

    // On, the controller that last had input (else the keyboard) is the only active one; off, all work.
    public override void SetActiveController(bool isSet)
    {
        _isActiveCheck = isSet;
        if (isSet)
        {
            int index = (_lastInputIndex >= 0) ? _lastInputIndex : KEYBOARD_INDEX;
            SetActiveControllerIndex(index);
            SetActiveControllerEnable(GaUserInputStatic.GetController(index).IsExistController());
        }
        else
        {
            SetActiveControllerIndex(-1);
            SetActiveControllerEnable(true);
        }
    }

    private void ReadSlot(int slot, GaVController controller, uint[] buttonBitTbl, AxisBits[] axisBitTbl)
    {
        for (int n = 0; n < buttonBitTbl.Length; n++)
        {
            uint bit = buttonBitTbl[n];
            if (bit != 0 && Input.GetButton(_buttonNameTbl[slot, n]))
            {
                controller.SetDigital(bit, 1);
                controller.SetAnalog(bit, 1.0f);
            }
        }

        for (int n = 0; n < axisBitTbl.Length; n++)
        {
            AxisBits axis = axisBitTbl[n];
            float value = Input.GetAxisRaw(_axisNameTbl[slot, n]);
            SetAxisBit(controller, axis._negative, -value);
            SetAxisBit(controller, axis._positive, value);
            // The analog bits take the signed value, which the labels split by sign.
            for (uint bit = 1; bit != 0 && bit <= axis._analog; bit <<= 1)
            {
                if ((axis._analog & bit) != 0)
                {
                    controller.SetAnalog(bit, value);
                }
            }
        }
    }

    private static void SetAxisBit(GaVController controller, uint bit, float amount)
    {
        if (bit == 0 || amount < AXIS_DIGITAL_THRESHOLD)
        {
            return;
        }
        controller.SetDigital(bit, 1);
        controller.SetAnalog(bit, amount);
    }
}
