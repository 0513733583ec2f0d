/*
 * Drives the appearance gauge on the in-game UI. Each Update copies the controller's AppearRate
 * into the slider, picks the next item's icon, and swaps the gauge and arrow sprites with their
 * white versions in a blink that speeds up as the rate climbs from 0.7 to 0.95. When the slider
 * value reaches exactly 1, UpdateGaugeAlpha fades the whole gauge out over 30 frames, and fades it
 * back in once the value drops. That fade factor scales the alpha that SetAlphaAllObject applies.
 * The constructor gives each element its own material instance, and OnDestroy destroys those
 * instances.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フタ出現点滅コントローラ
/// </summary>
public class AppearDisplay : IngameGUIDisplay {
    //出現ゲージがあふれ始めてから一番マックスまで上がり切るまでのフレーム数
    private static readonly int _maxIconAlphaCount = 30;

    //各オブジェクト
    Slider _slider;
    Image _imageArrow;
    Image _imageIcon;
    Image _imageBack;
    Image _imageGauge;
    Text _text;


    //Assetから読み込んだ画像
    Sprite[] _fruitSprites;//キャラごとのフルーツリスト
    Sprite _powerCookieSprite;//パワーアイテム

    //出現ゲージを外す処理をいれて変更された描画枠
    //アルファ値
    int _gaugeAlphaCounter;
    //アルファ値のカウンタを割ったもの
    float _gaugeAlpha;
    //ゲージの開閉切り替え
    bool _isShowIcon;
    bool _isScoreAttack;
    Sprite _timeAttackFruit;//タイムアタック専用、きのみ（ヘルプ画像セット中に出し入れする用）


    /// <summary>
    /// 点滅に使用する画像を貰って作る
    /// </summary>
    public AppearDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll, DisplayGame.UIType uiType, Sprite appearGauge, Sprite appearGaugeWhite, Sprite appearGaugeArrow, Sprite appearGaugeArrowWhite) : base(mono, canvas, controll) {
        //出現ゲージ以下の変更
        _appearGauge = appearGauge;
        _appearGaugeWhite = appearGaugeWhite;
        _appearGaugeArrow = appearGaugeArrow;
        _appearGaugeArrowWhite = appearGaugeArrowWhite;

        _slider = FindComponentInObject<Slider>("AppearDisplay");
        _imageArrow = FindComponentInObject<Image>("AppearDisplay", "Arrow");
        // マテリアルのインスタンシエイト
        _imageArrow.material = GameObject.Instantiate<Material>(_imageArrow.material);


        _imageIcon = _imageArrow.rectTransform.GetChild(0).GetComponent<Image>();
        // マテリアルのインスタンシエイト
        _imageIcon.material = GameObject.Instantiate<Material>(_imageIcon.material);

        //変更枠
        //出現ゲージの内側
        _imageGauge = FindComponentInObject<Image>("AppearDisplay", "GaugeParts", "Gauge");
        // マテリアルのインスタンシエイト
        _imageGauge.material = GameObject.Instantiate<Material>(_imageArrow.material);


        //出現ゲージの外側
        _imageBack = FindComponentInObject<Image>("AppearDisplay", "GaugeParts", "Back");
        // マテリアルのインスタンシエイト
        _imageBack.material = GameObject.Instantiate<Material>(_imageBack.material);


        _imageGauge.sprite = _appearGauge;
        _imageArrow.sprite = _appearGaugeArrow;
        //変更枠終わり


        _text = FindComponentInObject<Text>("AppearDisplay", "Next");
        // マテリアルのインスタンシエイト
        _text.material = GameObject.Instantiate<Material>(_text.material);


        // A full counter gives a fade factor of 1, so the gauge starts fully visible.
        _gaugeAlphaCounter = _maxIconAlphaCount;
        _gaugeAlpha = 1.0f;
        //変更枠
        _isShowIcon = true;
        _isScoreAttack = (uiType == DisplayGame.UIType.ScoreAttack);
        // With the counter at 0, the first Update above the blink threshold computes a fresh
        // period before it divides by it.
        _blinkCounter = 0;
        _nowBlinkCount = _startBlinkCount;
        //変更枠終わり
    }


    //変更枠
    //点滅関連のパラメータ
    static readonly float _startBlinkRatio = 0.7f;     //この割合から点滅が始まる
    static readonly float _maxSpeedBlinkRatio = 0.95f; // この割合から点滅の間隔が変わらなくなる

    /// <summary>
    /// Here 0.95 - 0.7 = 0.25, the span of the rate over which the blink period shrinks.
    /// </summary>
    static readonly float _blickRatioDifference = _maxSpeedBlinkRatio - _startBlinkRatio; // 点滅開始から最速点滅までの差分
    /// <summary>
    /// Both counts are the length in frames of one whole blink cycle.
    /// </summary>
    static readonly int _startBlinkCount = 40;      // 1秒に約2回点滅
    static readonly int _maxSpeedBlinkCount = 10;   // 1秒に約10回点滅          

    int _blinkCounter = 0; //カウンター
    int _nowBlinkCount = 0;
    Sprite _appearGauge; //出現のゲージ
    Sprite _appearGaugeWhite;//出現のゲージ（白）
    Sprite _appearGaugeArrow;//放物線の固定部分
    Sprite _appearGaugeArrowWhite;//放物線の固定部分（白）


    //変更枠終わり



    public override void Update() {
        // The gauge stays hidden until the character assets have arrived, because the icon sprites
        // are only set in SetCharaAssetsInternal.
        SetIsDraw(IsLoadedCharaAssets);

        if (IsLoadedCharaAssets) {
            // In score attack the fruit index wraps: FruitNum 7 with 5 sprites shows sprite 2.
            // Other modes show the single time-attack fruit.
            _imageIcon.sprite = _controll.NextAppearItem == DisplayGame.Controll.NextAppearItemType.Fruit ? (_isScoreAttack ? _fruitSprites[_controll.FruitNum % _fruitSprites.Length] : _timeAttackFruit) : _powerCookieSprite;
        }
        //新しい値で倍率を決定
        _slider.value = _controll.AppearRate;


        //変更枠
        //MAXなのかどうかのフラグ
        bool isMax = false;

        if (_slider.value >= _startBlinkRatio) {
            if (_blinkCounter <= 0) {
                // The rate sets the period. At 0.825, t = 0.125 / 0.25 = 0.5, giving Lerp(40, 10,
                // 0.5) = 25 frames. Above 0.95, t is clamped to 1, giving 10 frames.
                _nowBlinkCount = (int)Mathf.Lerp(_startBlinkCount, _maxSpeedBlinkCount, Mathf.Min((_slider.value - _startBlinkRatio) / _blickRatioDifference, 1.0f));
                _blinkCounter = _nowBlinkCount;
            } else {
                // The counter counts down through the current period. A new period is only
                // computed once it hits 0.
                _blinkCounter--;
            }

            // Maxになったフラグを立てる
            isMax = (_blinkCounter / (_nowBlinkCount / 2)) != 0;
        }

        // The white sprites show while the counter is in the upper half of the period. With a
        // period of 25, 25 / 2 = 12, so counters from 12 to 25 are white and 0 to 11 are normal.
        _imageGauge.sprite = (isMax) ? _appearGaugeWhite : _appearGauge;
        _imageArrow.sprite = (isMax) ? _appearGaugeArrowWhite : _appearGaugeArrow;

        //変更枠おわり

        UpdateGaugeAlpha();
    }

    /// <summary>
    /// Every element's alpha is scaled by the fade factor. Elements are only enabled while
    /// _isShowIcon holds, and that flag comes from the last UpdateGaugeAlpha.
    /// </summary>
    public override void SetAlphaAllObject(float alpha, bool toEnable) {
        //変更枠
        SetAlpha(_imageArrow, alpha * _gaugeAlpha, toEnable && _isShowIcon);
        SetAlpha(_imageIcon, alpha * _gaugeAlpha, toEnable && _isShowIcon);
        SetAlpha(_imageBack, alpha * _gaugeAlpha, toEnable && _isShowIcon);
        SetAlpha(_imageGauge, alpha * _gaugeAlpha, toEnable && _isShowIcon);
        SetAlpha(_text, alpha * _gaugeAlpha, toEnable && _isShowIcon);

        //変更枠おわり
    }

    /// <summary>
    /// These are the per-instance materials assigned in the constructor.
    /// </summary>
    public override void OnDestroy() {
        // 生成したマテリアルの破棄
        GameObject.Destroy(_imageArrow.material);
        GameObject.Destroy(_imageIcon.material);
        GameObject.Destroy(_imageBack.material);
        GameObject.Destroy(_imageGauge.material);
        GameObject.Destroy(_text.material);
    }


    protected override void SetIsDraw(bool isDraw) {
        _imageArrow.enabled = isDraw;
        _imageIcon.enabled = isDraw;

        //変更枠
        _imageBack.enabled = isDraw;
        _imageGauge.enabled = isDraw;

        //変更枠おわり


        _text.enabled = isDraw;
    }

    protected override void SetCharaAssetsInternal(CharaDependentSettingParam def) {
        _fruitSprites = def.FruitIcons;
        _powerCookieSprite = def.PowerCookieIcon;

        //変更枠
        if (!_isScoreAttack) {
            // Only non-score-attack modes read _timeAttackFruit in Update.
            _timeAttackFruit = def.TimeAttackFruit;
        }
    }

    private void UpdateGaugeAlpha() {
        // The gauge only hides when the value equals 1.0 exactly.
        _isShowIcon = _slider.value != 1.0f;

        if (_isShowIcon && _gaugeAlphaCounter < _maxIconAlphaCount) {
            int value = _gaugeAlphaCounter + 1;
            // The counter moves one step per frame and stays within 0 to 30. A counter of 15 gives
            // a fade factor of 15 / 30 = 0.5.
            _gaugeAlphaCounter = value > _maxIconAlphaCount ? _maxIconAlphaCount : value;
        } else if (!_isShowIcon && _gaugeAlphaCounter > 0) {
            int value = _gaugeAlphaCounter - 1;
            _gaugeAlphaCounter = value < 0 ? 0 : value;
        }

        _gaugeAlpha = _gaugeAlphaCounter / (float)_maxIconAlphaCount;
    }
}
