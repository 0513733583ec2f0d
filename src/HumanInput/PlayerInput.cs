using UnityEngine;
using XInputDotNetPure;

namespace HumanInput {
    /// <summary>
    /// キーボードのキーマップ
    /// </summary>
    internal enum GaKeyboardBit {
        /// <summary>
        /// Each bit is 1 shifted by the matching GaKeyboardPos value, so reordering GaKeyboardPos
        /// moves every bit. With 17 positions the highest, GA_KB_L_RIGHT2, is 1 &lt;&lt; 16 =
        /// 0x10000. An int allows at most shift 30 for a positive value.
        /// </summary>
        GA_KB_L_UP    = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_UP ),
        GA_KB_L_DOWN  = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_DOWN ),
        GA_KB_L_LEFT  = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_LEFT ),
        GA_KB_L_RIGHT = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_RIGHT ),

        GA_KB_ENTER   = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_ENTER ),
        GA_KB_SPACE   = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_SPACE ),
        GA_KB_ALT     = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_ALT ),
        GA_KB_CTRL    = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_CTRL ),
        GA_KB_BS      = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_BS ),
        GA_KB_ESC     = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_ESC ),
        GA_KB_SHIFT   = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_SHIFT ),

        GA_KB_R_UP    = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_R_UP ),
        GA_KB_R_LEFT  = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_R_LEFT ),

        GA_KB_L_UP2   = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_UP2 ),
        GA_KB_L_DOWN2 = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_DOWN2 ),
        GA_KB_L_LEFT2 = ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_LEFT2 ),
        GA_KB_L_RIGHT2= ( 1 << ( int )GaKeyboardPos.GA_SHIFT_KB_L_RIGHT2 ),

        /// <summary>
        /// Derived from the last bit: 0x10000 + 1 = 0x10001. It is not a count; the count is
        /// GaKeyboardPos.GA_DS_INPUT_NUM.
        /// </summary>
        GA_DS_EOL     = GA_KB_L_RIGHT2 + 1,
    }

    /// <summary>
    /// キーボードのシフト値
    /// </summary>
    internal enum GaKeyboardPos {
        /// <summary>
        /// Shift amounts for GaKeyboardBit. The order sets bit positions: UP is 0, RIGHT2 is 16.
        /// Add new keys before GA_DS_INPUT_NUM so the count stays right.
        /// </summary>
        GA_SHIFT_KB_L_UP,
        GA_SHIFT_KB_L_DOWN,
        GA_SHIFT_KB_L_LEFT,
        GA_SHIFT_KB_L_RIGHT,

        GA_SHIFT_KB_ENTER,
        GA_SHIFT_KB_SPACE,
        GA_SHIFT_KB_ALT,
        GA_SHIFT_KB_CTRL,
        GA_SHIFT_KB_BS,
        GA_SHIFT_KB_ESC,
        GA_SHIFT_KB_SHIFT,

        GA_SHIFT_KB_R_UP,
        GA_SHIFT_KB_R_LEFT,

        GA_SHIFT_KB_L_UP2,
        GA_SHIFT_KB_L_DOWN2,
        GA_SHIFT_KB_L_LEFT2,
        GA_SHIFT_KB_L_RIGHT2,

        /// <summary>
        /// Equals the number of keyboard entries above (17), because it follows them implicitly.
        /// </summary>
        GA_DS_INPUT_NUM,
    }

    /// <summary>
    /// ゲームパッドのキーマップ
    /// </summary>
    internal enum GaDualShockBit {
        /// <summary>
        /// Each bit is 1 &lt;&lt; GaDualShockPos. The 24 positions put GA_DS_L_RIGHT2 at 1 &lt;&lt;
        /// 23 = 0x800000.
        /// </summary>
        GA_DS_L_UP    = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_UP ),   // GDM 左十字ボタン 上
        GA_DS_L_DOWN  = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_DOWN ), // GDM 左十字ボタン 下
        GA_DS_L_LEFT  = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_LEFT ), // GDM 左十字ボタン 左
        GA_DS_L_RIGHT = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_RIGHT ),// GDM 左十字ボタン 右

        GA_DS_R_UP    = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_R_UP ),   // GDM 右ボタン 上,
        GA_DS_R_DOWN  = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_R_DOWN ), // GDM 右ボタン 下,
        GA_DS_R_LEFT  = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_R_LEFT ), // GDM 右ボタン 左
        GA_DS_R_RIGHT = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_R_RIGHT ),// GDM 右ボタン 右

        GA_DS_L1      = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L1 ),     // GDM L1 ショルダーボタン1,
        GA_DS_L2      = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L2 ),     // GDM L2 ショルダーボタン2,

        GA_DS_R1      = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_R1 ),     // GDM R1 ショルダーボタン1,
        GA_DS_R2      = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_R2 ),     // GDM R2 ショルダーボタン2,

        GA_DS_START   = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_START ),  // GDM スタートボタン,
        GA_DS_SELECT  = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_SELECT ), // GDM セレクトボタン,

        GA_DS_L3      = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L3 ),     // GDM 左アナログスティック押し込み
        GA_DS_R3      = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_R3 ),     // GDM 右アナログスティック押し込み,

        GA_DS_LS_MX   = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_LS_MX ),  // GDM 左アナログスティック X方向
        GA_DS_LS_MY   = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_LS_MY ),  // GDM 左アナログスティック Y方向
        GA_DS_RS_MX   = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_RS_MX ),  // GDM 右アナログスティック X方向,
        GA_DS_RS_MY   = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_RS_MY ),  // GDM 右アナログスティック Y方向,

        GA_DS_L_UP2   = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_UP2 ),  // 左スティック 上,
        GA_DS_L_DOWN2 = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_DOWN2 ),// 左スティック 下
        GA_DS_L_LEFT2 = ( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_LEFT2 ),// 左スティック 左
        GA_DS_L_RIGHT2 =( 1 << ( int )GaDualShockPos.GA_SHIFT_DS_L_RIGHT2),// 左スティック 右

        /// <summary>
        /// 0x800000 + 1. This is a value past the last bit, not a count of inputs.
        /// </summary>
        GA_DS_EOL     = GA_DS_L_RIGHT2 + 1,
    };

    /// <summary>
    /// ゲームパッドのシフト値
    /// </summary>
    internal enum GaDualShockPos {
        /// <summary>
        /// Shift amounts for GaDualShockBit. The declaration order fixes every bit, so insert new
        /// entries only before GA_DS_INPUT_NUM.
        /// </summary>
        GA_SHIFT_DS_L_UP,       // GDM 左十字ボタン 上
        GA_SHIFT_DS_L_DOWN,     // GDM 左十字ボタン 下
        GA_SHIFT_DS_L_LEFT,     // GDM 左十字ボタン 左
        GA_SHIFT_DS_L_RIGHT,    // GDM 左十字ボタン 右

        GA_SHIFT_DS_R_UP,       // GDM 右ボタン 上
        GA_SHIFT_DS_R_DOWN,     // GDM 右ボタン 下
        GA_SHIFT_DS_R_LEFT,     // GDM 右ボタン 左
        GA_SHIFT_DS_R_RIGHT,    // GDM 右ボタン 右

        GA_SHIFT_DS_L1,         // GDM L1 ショルダーボタン1
        GA_SHIFT_DS_L2,         // GDM L2 ショルダーボタン2

        GA_SHIFT_DS_R1,         // GDM R1 ショルダーボタン1
        GA_SHIFT_DS_R2,         // GDM R2 ショルダーボタン2

        GA_SHIFT_DS_START,      // GDM スタートボタン
        GA_SHIFT_DS_SELECT,     // GDM セレクトボタン

        GA_SHIFT_DS_L3,         // GDM 左アナログスティック押し込み,
        GA_SHIFT_DS_R3,         // GDM 右アナログスティック押し込み

        GA_SHIFT_DS_LS_MX,      // GDM 左アナログスティック X方向
        GA_SHIFT_DS_LS_MY,      // GDM 左アナログスティック Y方向
        GA_SHIFT_DS_RS_MX,      // GDM 右アナログスティック X方向
        GA_SHIFT_DS_RS_MY,      // GDM 右アナログスティック Y方向

        GA_SHIFT_DS_L_UP2,      // 左スティック 上,
        GA_SHIFT_DS_L_DOWN2,    // 左スティック 下
        GA_SHIFT_DS_L_LEFT2,    // 左スティック 左
        GA_SHIFT_DS_L_RIGHT2,   // 左スティック 右

        /// <summary>
        /// Implicitly 24, the number of inputs above. The aliases below come after it and take
        /// explicit values, so they do not change this count.
        /// </summary>
        GA_DS_INPUT_NUM,        // ゲームパッド入力値数
        /// <summary>
        /// Aliases share the value of L3 (14) and R3 (15). They add no bit and no count.
        /// </summary>
        GA_SHIFT_DS_LS_PUSH = GA_SHIFT_DS_L3,   // PS4でのL3は左アナログスティック押し込み
        GA_SHIFT_DS_RS_PUSH = GA_SHIFT_DS_R3,   // PS4でのR3は右アナログスティック押し込み
    }


    /// <summary>
    /// スチームコントローラーのキーマップ
    /// </summary>
    internal enum GaSteamControllerBit {
        /// <summary>
        /// Each bit is 1 &lt;&lt; GaSteamControllerPos, covering bits 0 to 9 for the ten inputs.
        /// </summary>
        GA_SC_L_UP    = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_L_UP ),   // GDM 左十字ボタン 上
        GA_SC_L_DOWN  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_L_DOWN ), // GDM 左十字ボタン 下
        GA_SC_L_LEFT  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_L_LEFT ), // GDM 左十字ボタン 左
        GA_SC_L_RIGHT = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_L_RIGHT ),// GDM 左十字ボタン 右

        GA_SC_R_BTN1  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_R_BTN1 ), // GDM
        GA_SC_R_BTN2  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_R_BTN2 ), // GDM
        GA_SC_R_BTN3  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_R_BTN3 ), // GDM
        GA_SC_R_BTN4  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_R_BTN4 ), // GDM
        GA_SC_R_BTN5  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_R_BTN5 ), // GDM
        GA_SC_R_BTN6  = ( 1 << ( int )GaSteamControllerPos.GA_SHIFT_SC_R_BTN6 ), // GDM

        /// <summary>
        /// The last bit (1 &lt;&lt; 9 = 512) plus 1, giving 513. It reuses the GA_DS_EOL name
        /// inside this enum.
        /// </summary>
        GA_DS_EOL     = GA_SC_R_BTN6 + 1,
    };

    /// <summary>
    /// スチームコントローラーのシフト値
    /// </summary>
    internal enum GaSteamControllerPos {
        /// <summary>
        /// Shift amounts for GaSteamControllerBit. The order fixes the bit positions.
        /// </summary>
        GA_SHIFT_SC_L_UP,       // GDM 左十字ボタン 上
        GA_SHIFT_SC_L_DOWN,     // GDM 左十字ボタン 下
        GA_SHIFT_SC_L_LEFT,     // GDM 左十字ボタン 左
        GA_SHIFT_SC_L_RIGHT,    // GDM 左十字ボタン 右

        GA_SHIFT_SC_R_BTN1,
        GA_SHIFT_SC_R_BTN2,
        GA_SHIFT_SC_R_BTN3,
        GA_SHIFT_SC_R_BTN4,
        GA_SHIFT_SC_R_BTN5,
        GA_SHIFT_SC_R_BTN6,

        /// <summary>
        /// Implicitly 10, the number of inputs above.
        /// </summary>
        GA_DS_INPUT_NUM,        // コントローラーの入力値総数
    }
}
