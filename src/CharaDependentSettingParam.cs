/*
 * Holds per-character sprite assets for HUD elements, such as fruit, Pac-Man, boss, bomb and
 * power-cookie icons, the power-gauge parts, the ghost-eat number and the time-attack fruit with
 * its outline. The sprites are assigned in the Inspector and exposed read-only through
 * expression-bodied properties.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds an entry to the editor's Create menu so instances of this asset can be made
/// there.
/// </summary>
[CreateAssetMenu]
public class CharaDependentSettingParam : ScriptableObject
{
    /// <summary>
    /// フルーツアイコンのスプライト
    /// </summary>
    [SerializeField] private Sprite[] _fruitIcons;
    /// <summary>
    /// The getter hands out the serialized array itself, not a copy, so writing an element through
    /// it changes the data seen by every reader of this asset.
    /// </summary>
    public Sprite[] FruitIcons => _fruitIcons;

    /// <summary>
    /// パックマンのアイコンのスプライト
    /// </summary>
    [SerializeField] private Sprite _pacIcon;
    /// <summary>
    /// Each property only forwards its private serialized field. Other code can read the sprite but
    /// cannot reassign the field.
    /// </summary>
    public Sprite PacIcon => _pacIcon;

    /// <summary>
    /// ボスパックマンのアイコンのスプライト
    /// </summary>
    [SerializeField] private Sprite _bossPacIcon;
    public Sprite BossPacIcon => _bossPacIcon;

    /// <summary>
    /// 爆弾クッキーのアイコンのスプライト
    /// </summary>
    [SerializeField] private Sprite _bombIcon;
    public Sprite BombIcon => _bombIcon;

    /// <summary>
    /// パワークッキーのアイコンのスプライト
    /// </summary>
    [SerializeField] private Sprite _powerCookieIcon;
    public Sprite PowerCookieIcon => _powerCookieIcon;

    /// <summary>
    /// パワークッキーのゲージのスプライト
    /// </summary>
    [SerializeField] private Sprite _powerGauge;
    public Sprite PowerGauge => _powerGauge;

    /// <summary>
    /// 白ゲージのスプライト
    /// </summary>
    [SerializeField] private Sprite _powerGaugeWhite;
    public Sprite PowerGaugeWhite => _powerGaugeWhite;

    /// <summary>
    /// ゲージの中心に小さく表示されるアイコンのスプライト
    /// </summary>
    /// <remarks>
    /// パックマンのアイコンっぽいやつ
    /// </remarks>
    [SerializeField] private Sprite _powerGaugeCenterIcon;
    public Sprite PowerGaugeCenterIcon => _powerGaugeCenterIcon;

    /// <summary>
    /// ゴーストを食べれ数字アイコンのスプライト
    /// </summary>
    [SerializeField] private Sprite _eatEnemyIcon;
    public Sprite EatEnemyIcon => _eatEnemyIcon;

    /// <summary>
    /// タイムアタックのフルーツのスプライト
    /// </summary>
    [SerializeField] private Sprite _timeAttackFruit;
    public Sprite TimeAttackFruit => _timeAttackFruit;

    /// <summary>
    /// タイムアタックのフルーツのアウトライン(影)のスプライト
    /// </summary>
    [SerializeField] private Sprite _timeAttackFruitOutline;
    public Sprite TimeAttackFruitOutline => _timeAttackFruitOutline;
}
