/*
 * Holds dynamic-resolution thresholds: a 50 fps floor, 10 seconds of lowered resolution and a 5
 * second cooldown by default.
 */
using UnityEngine;

/// <summary> レンダリングの設定値格納クラス </summary>
[CreateAssetMenu(menuName = "Settings/RenderSettingParam", fileName = "RenderSettingParam")]
public class RenderSettingParam : ScriptableObject
{
    public float _wideFpsTime = 10.0f;          //!< リゾリューションをダウンし続ける時間
    public float _wideFpsCoolDownTime = 5.0f;   //!< 次に動的解像度を適用するまでのクールダウンタイム
    public float _resolutionDownFps = 50.0f;    //!< 一定時間下回ると発動
}
