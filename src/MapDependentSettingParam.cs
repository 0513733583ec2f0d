/*
 * Groups per-map UI assets: four gauge sprites, a list of text effects, nine TextParams slots for
 * individual on-screen texts, and a color array for score popups. Every value comes from the
 * inspector and is exposed only through a getter, with no fallback or validation. The list, array
 * and TextParams getters return the stored objects themselves rather than copies. So a caller that
 * changes them alters the asset's data for every other reader.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップごとに設定が必要なアセットへの参照や、色・演出などを設定できるScriptableObject。
/// </summary>
[CreateAssetMenu]
public class MapDependentSettingParam : ScriptableObject
{
    //------Unity上の画像参照------//
    [SerializeField] Sprite _bossGauge;
    /// <summary>ETCゲージの画像のアクセサ</summary>
    public Sprite BossGauge
    {
        // An unassigned sprite slot reads back as null; none of the four gauge getters substitutes
        // a default.
        get { return _bossGauge; }
    }

    [SerializeField] Sprite _bossGaugeBack;
    /// <summary>ETCゲージ背景の画像のアクセサ</summary>
    public Sprite BossGaugeBack
    {
        get { return _bossGaugeBack; }
    }

    [SerializeField] Sprite _itemGauge;
    /// <summary>アイテムゲージの画像のアクセサ</summary>
    public Sprite ItemGauge
    {
        get { return _itemGauge; }
    }

    [SerializeField] Sprite _itemGaugeBack;
    /// <summary>アイテムゲージ背景の画像のアクセサ</summary>
    public Sprite ItemGaugeBack
    {
        get { return _itemGaugeBack; }
    }

    //------テキスト演出の設定------//

    [SerializeField] List<TextEffectParams> _textEffectParams = new List<TextEffectParams>();
    /// <summary>テキスト設定のアクセサ</summary>
    public List<TextEffectParams> TextEffects
    {
        // Returns the serialized list by reference, so adding, removing or reordering entries
        // through it changes the asset itself.
        get { return _textEffectParams; }
    }

    //--各テキストの色・テキスト演出の番号を設定--//

    [SerializeField] TextParams _scoreType;
    /// <summary>スコアの設定値を返す</summary>
    public TextParams ScoreType
    {
        // Each TextParams getter hands back the shared instance; its index list is likewise the
        // stored list and can be modified by callers.
        get { return _scoreType; }
    }

    [SerializeField] TextParams _getFruitType;
    /// <summary>フルーツの設定値を返す</summary>
    public TextParams GetFruitType
    {
        get { return _getFruitType; }
    }

    [SerializeField] TextParams _timerType;
    /// <summary>タイマーの設定値を返す</summary>
    public TextParams TimerType
    {
        get { return _timerType; }
    }

    [SerializeField] TextParams _powerupNotifyType;
    /// <summary>コーヒー四角描写遅延の設定値を返す</summary>
    public TextParams PowerupNotifyType
    {
        get { return _powerupNotifyType; }
    }

    [SerializeField] TextParams _oneUPNotifyType;
    /// <summary>1UP通知の設定値を返す</summary>
    public TextParams OneUPNotifyType
    {
        get { return _oneUPNotifyType; }
    }

    [SerializeField] TextParams _shotStockAndEatCounterType;
    /// <summary>ショットストックと連続食いの描写遅延の設定値を返す</summary>
    public TextParams ShotStockAndEatCounterType
    {
        get { return _shotStockAndEatCounterType; }
    }

    [SerializeField] TextParams _startAndEndNotifyType;
    /// <summary>READY描写遅延の設定値を返す</summary>
    public TextParams StartAndEndNotifyType
    {
        get { return _startAndEndNotifyType; }
    }

    [SerializeField] TextParams _failedNotifyType;
    /// <summary>FAILED描写遅延の設定値を返す</summary>
    public TextParams FailedNotifyType
    {
        get { return _failedNotifyType; }
    }

    [SerializeField] TextParams _countDownNotifyType;
    /// <summary>Scoreカウントタイマーの設定値を返す</summary>
    public TextParams CountDownNotifyType
    {
        get { return _countDownNotifyType; }
    }

    //------エサを食べたときのスコア演出-----//

    [SerializeField] Color[] _eatEsaScoreColorPattern = null;
    /// <summary>エサを食べたときのスコアカラー演出の設定値を返す</summary>
    public Color[] EatEsaScoreColorPattern
    {
        // Initialized to null in code; whatever array the inspector holds is returned as is,
        // including one of length zero.
        get { return _eatEsaScoreColorPattern; }
    }

    //---------------------クラス定義---------------------//

    [System.Serializable]
    public class TextParams
    {
        /// <summary>
        /// Color defaults to all zeros, which is transparent black, if it is never set in the
        /// inspector.
        /// </summary>
        [SerializeField] Color _baseColor;
        /// <summary>
        /// An empty list is the default, so a slot with no indices gives zero iterations rather
        /// than null from this initializer.
        /// </summary>
        [SerializeField] List<int> _textEffectIndices = new List<int>();
        public Color BaseColor
        {
            get { return _baseColor; }
        }
        public List<int> TextEffectIndices
        {
            // Returns the stored list, not a copy.
            get { return _textEffectIndices; }
        }
    }
}
