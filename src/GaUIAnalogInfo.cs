/// <summary>
/// 入力値ヘルパークラス
/// </summary>
public class GaUIAnalogInfo
{
    /// <summary>
    /// 上限値　デフォルト
    /// </summary>
    public const float DEFAULT_UPPERTHRESHOLD = 1.0f;

    /// <summary>
    /// 下限値デフォルト
    /// </summary>
    public const float DEFAULT_LOWERTHRESHOLD = 0.29f;

    /// <summary>
    /// スケール変換後の値
    /// </summary>
    public float _analog;

    /// <summary>
    /// スケール変換前の値
    /// </summary>
    public float _analogOriginal;

    /// <summary>
    /// 計算用スケール
    /// </summary>
    public float _scale;

    /// <summary>
    /// 有効値上限(これ以上はすべて上限で返される)
    /// </summary>
    public float _upperThreshold = DEFAULT_UPPERTHRESHOLD;

    /// <summary>
    /// 有効値下限(これ以下は無入力扱いになる)
    /// </summary>
    public float _lowerThreshold = DEFAULT_LOWERTHRESHOLD;

    /** @brief    コンストラクタ  */
    public GaUIAnalogInfo()
    {
        // Computing the scale from the defaults here lets SetAnalog work before any threshold
        // setter is called.
        CalcScale();
    }

    /** @brief    デストラクタ  */
    ~GaUIAnalogInfo()
    {
    }

    /** @brief    下限値をセット  */
    public void SetLowerThreshold(float v)
    {
        _lowerThreshold = v;
        CalcScale();
    }

    /** @brief    下限値取得  */
    public float GetLowerThreshold()
    {
        return _lowerThreshold;
    }

    /** @brief    上限値をセット  */
    public void SetUpperThreshold(float v)
    {
        _upperThreshold = v;
        CalcScale();
    }

    /** @brief    上限値取得  */
    public float GetUpperThreshold()
    {
        return _upperThreshold;
    }

    /** @brief    アナログ値格納  */
    public float SetAnalog(float v)
    {
        _analogOriginal = v;

        // Dead zone first, then rescale. With lower 0.29 and upper 1.0 the scale is 1/0.71 ≈
        // 1.408, so 0.5 gives 0.296, 0.2 gives 0 and -1.0 gives -1.0.
        float abs_v = System.Math.Abs(v) - _lowerThreshold;
        if (abs_v < 0)
        {
            abs_v = 0.0f;
        }
        else
        {
            abs_v *= _scale;
        }

        // 上限値超えたら上限値で返す
        if (abs_v > GaUIAnalogInfo.DEFAULT_UPPERTHRESHOLD)
        {
            abs_v = GaUIAnalogInfo.DEFAULT_UPPERTHRESHOLD;
        }
        if (v >= 0)
        {
            _analog = abs_v;
        }
        else
        {
            _analog = -abs_v;
        }

        return _analog;
    }

    /** @brief    内部値をクリア  */
    public void Clear()
    {
        _analogOriginal = 0.0f;
        _analog = 0.0f;
    }

    /** @brief    計算用スケールを計算  */
    public void CalcScale()
    {
        // Upper must stay above lower. Equal values give an infinite float scale, and a lower
        // value above upper flips the sign.
        _scale = 1.0f / (_upperThreshold - _lowerThreshold);
    }
}
